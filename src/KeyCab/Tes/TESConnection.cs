using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Quarolix.KeyCab.CLARC;
using Quarolix.KeyCab.Properties;

namespace Quarolix.KeyCab.Tes
{
	/// <summary>
	/// The link to the TES server: TCP to the primary gateway, else the secondary one, kept up in the
	/// background. A request goes out as Request.GetBytes(), and TES answers the requests in the order
	/// they were sent: each reply frame answers the oldest request still unanswered.
	/// </summary>
	class TESConnection
	{
		public static TESConnection Current { get; } = new TESConnection();

		/// <summary>A line for each message sent or received.</summary>
		public static event Action<string> Log;

		/// <summary>Raised with true when the link is made and with false when it is lost.</summary>
		public event EventHandler<bool> ConnectionEvent;

		public enum LogRemoteAction
		{
			CheckIn,
			CheckOut
		}

		private const int RETRY_MS = 2000;

		private readonly SemaphoreSlim exchange = new SemaphoreSlim(1);
		private NetworkStream stream;
		private readonly ConcurrentQueue<TaskCompletionSource<Response>> replies = new ConcurrentQueue<TaskCompletionSource<Response>>();
		private string personnelID;
		private int started;

		/// <summary>Starts keeping the link up; later calls do nothing.</summary>
		public void Start()
		{
			if (Interlocked.Exchange(ref started, 1) == 0)
				Task.Run(KeepConnected);
		}

		private async Task KeepConnected()
		{
			while (true)
			{
				var client = await ConnectAsync(Settings.Default.PrimaryGateway, Settings.Default.PrimaryGatewayPort)
					?? await ConnectAsync(Settings.Default.SecondaryGateway, Settings.Default.SecondaryGatewayPort);
				if (client == null)
				{
					await Task.Delay(RETRY_MS);
					continue;
				}

				using (client)
				{
					stream = client.GetStream();
					ConnectionEvent?.Invoke(this, true);
					try
					{
						var pending = new List<byte>();
						var buffer = new byte[4096];
						int count;
						while ((count = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
							foreach (var xml in Unframe(pending, buffer, count))
							{
								Log?.Invoke("TES <- " + xml);
								// A request whose caller has stopped waiting takes its reply all the same.
								if (replies.TryDequeue(out var reply))
									reply.TrySetResult(Response.FromXml(XElement.Parse(xml)));
							}
					}
					catch (Exception) { }
					stream = null;
					while (replies.TryDequeue(out var reply))
						reply.TrySetException(new IOException("The link to TES was lost."));
					ConnectionEvent?.Invoke(this, false);
				}
			}
		}

		private static async Task<TcpClient> ConnectAsync(string host, string port)
		{
			if (string.IsNullOrEmpty(host))
				return null;
			var client = new TcpClient();
			try
			{
				await client.ConnectAsync(host, int.Parse(port));
				return client;
			}
			catch (Exception)
			{
				client.Close();
				return null;
			}
		}

		/// <summary>
		/// Adds the bytes read to the pending frame and returns the XML of each frame they complete:
		/// 0x02, base64 of the SttCipher message, 0x03. Bytes outside a frame are dropped.
		/// </summary>
		private static IEnumerable<string> Unframe(List<byte> pending, byte[] buffer, int count)
		{
			var messages = new List<string>();
			for (int i = 0; i < count; i++)
			{
				// A frame in progress is kept with its 0x02 in front.
				if (buffer[i] == 0x02)
					pending.Clear();
				else if (pending.Count == 0)
					continue;
				else if (buffer[i] == 0x03)
				{
					var message = SttCipher.DecryptMessage(Convert.FromBase64String(Encoding.ASCII.GetString(pending.ToArray(), 1, pending.Count - 1)));
					messages.Add(Encoding.UTF8.GetString(message));
					pending.Clear();
					continue;
				}
				pending.Add(buffer[i]);
			}
			return messages;
		}

		private async Task<Response> ExchangeAsync(Request request, CancellationToken cancellationToken)
		{
			await exchange.WaitAsync(cancellationToken);
			try
			{
				var link = stream ?? throw new IOException("There is no link to TES.");
				var reply = new TaskCompletionSource<Response>(TaskCreationOptions.RunContinuationsAsynchronously);
				Log?.Invoke("TES -> " + request);
				var bytes = request.GetBytes();
				// Once queued, the request goes out whole, so that its reply finds it.
				replies.Enqueue(reply);
				await link.WriteAsync(bytes, 0, bytes.Length);
				using (cancellationToken.Register(() => reply.TrySetCanceled()))
					return await reply.Task;
			}
			finally
			{
				exchange.Release();
			}
		}

		private async Task PostAsync(Post post, CancellationToken cancellationToken)
		{
			if (!(await ExchangeAsync(post, cancellationToken) is Ack))
				throw new IOException("TES did not accept " + post);
		}

		private async Task<T> RequestDataAsync<T>(string type, string key, string value, CancellationToken cancellationToken) where T : Response
		{
			var response = await ExchangeAsync(new RequestData { Type = type, Key = key, Value = value }, cancellationToken);
			return response as T ?? throw new IOException("TES did not answer " + type);
		}

		/// <summary>True when TES accepts the user; the PersonnelID it gives goes into every post.</summary>
		public async Task<bool> Login(string user, string password, CancellationToken cancellationToken = default)
		{
			var response = await ExchangeAsync(new MELoginRequest { Username = user, Password = password }, cancellationToken) as MELoginResponse;
			if (response?.Status != "OK")
				return false;
			personnelID = response.PersonnelID;
			return true;
		}

		public async Task<IEnumerable<TeamListResponse.Team>> GetTeamsAsync(CancellationToken cancellationToken)
		{
			return (await RequestDataAsync<TeamListResponse>("TeamList", "PersonnelID", personnelID, cancellationToken)).Teams.ToList();
		}

		public async Task<IEnumerable<LockInfoResponse.Lock>> GetLocksAsync(string teamID, CancellationToken cancellationToken)
		{
			return (await RequestDataAsync<LockInfoResponse>("LockInfoList", "TeamID", teamID, cancellationToken)).Locks.ToList();
		}

		public async Task<IEnumerable<RemoteListResponse.RemoteInfo>> GetListOfRemotesAsync(CancellationToken cancellationToken)
		{
			return (await RequestDataAsync<RemoteListResponse>("RemoteList", "PersonnelID", personnelID, cancellationToken)).RemoteInfoList.ToList();
		}

		public async Task PostLogsAsync(LogCollection logs, CancellationToken cancellationToken)
		{
			foreach (var log in logs.Logs)
			{
				await PostAsync(new PostLockMessage
				{
					PersonnelID = personnelID,
					LockTime = log.LockTime,
					DeviceAddress = Hex(log.DeviceAddress),
					Event = log.Event.ToString(),
					Result = log.Result.ToString(),
					ResultCode = log.ResultCode.ToString(),
					BatteryStatus = log.BatteryStatus.ToString(),
					BatteryCode = log.BatteryCode.ToString(),
					CurrentDraw = log.CurrentDraw.ToString(),
					Temperature = log.Temperature.ToString()
				}, cancellationToken);
			}
		}

		public async Task LogRemoteAsync(string serial, bool result, bool batteryLow, uint batteryLevel, LogRemoteAction action, CancellationToken cancellationToken)
		{
			await PostAsync(new PostLockRemoteEvent
			{
				SerialNumber = serial,
				Event = action.ToString(),
				Result = result ? "1" : "0",
				PersonnelID = personnelID,
				BatteryStatus = batteryLow ? "1" : "0",
				BatteryLevel = batteryLevel.ToString()
			}, cancellationToken);
		}

		public async Task RegisterRemoteAsync(string serial, byte[] bluetoothAddress, bool register, CancellationToken cancellationToken)
		{
			await PostAsync(new PostRegisterLockRemote
			{
				SerialNumber = serial,
				Bluetooth = Hex(bluetoothAddress),
				PersonnelID = personnelID,
				Event = register ? "1" : "0"
			}, cancellationToken);
		}

		private static string Hex(byte[] bytes)
		{
			return string.Concat(bytes.Select(b => b.ToString("X2")));
		}
	}
}
