using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using Quarolix.KeyCab.Properties;
using Quarolix.KeyCab.Tes;
using Xunit;

namespace Quarolix.KeyCab.Tests
{
	/// <summary>
	/// The TES and dongle stand-ins from stubs/, started once for the tests that need them, on the
	/// sample data plus three remotes for this run: CLARC0100 with log records, CLARC0101 for firmware,
	/// CLARC0102 with older firmware; the dongle has older firmware. TESConnection is connected and
	/// logged in as anna.
	/// </summary>
	public sealed class StandIns : IDisposable
	{
		public static readonly JavaScriptSerializer Json = new JavaScriptSerializer();
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "keycab-tests-" + Guid.NewGuid().ToString("N"));
		public readonly List<Dictionary<string, object>> TesData;
		private readonly List<Process> processes = new List<Process>();
		private readonly int control;

		public static readonly string[] RunLogs =
		{
			"40E7276A0100000000A1140001000000", // 1781000000 open (1) lock A10000000001
			"44E7276A6400540B0001140003000000", // close: 100 mA, 2900 mV, result 0, code 1, 20 C
			"80E7276A0200000000A2140002000000", // 1781000064 open (2) lock A20000000002
			"9EE7276A000000000000000000000000", // time-out
			"C0E7276A0300000000A3140001000000", // open lock A30000000003
			"C2E7276A000000000000000004000000", // a new start: the open above has no answer
			"00E8276A0400000000A4140002000000", // 1781000192 open (2) lock A40000000004
			"03E8276A5A00400B0200FB0003000000"  // close: 90 mA, 2880 mV, result 2, code 0, -5 C
		};

		public StandIns()
		{
			var root = Path.GetDirectoryName(typeof(StandIns).Assembly.Location);
			while (!Directory.Exists(Path.Combine(root, "stubs")))
				root = Path.GetDirectoryName(root.TrimEnd('/'));
			var stubs = Path.Combine(root, "stubs");
			Directory.CreateDirectory(Folder);

			var remotes = Json.Deserialize<Dictionary<string, object>>(File.ReadAllText(Path.Combine(stubs, "dongle/remotes.json")));
			var list = (ArrayList)remotes["remotes"];
			list.Add(Remote("CLARC0100", "C0FFEE000100", RunLogs));
			list.Add(Remote("CLARC0101", "C0FFEE000101", new string[0]));
			list.Add(Remote("CLARC0102", "C0FFEE000102", new string[0], "1.1.9"));
			File.WriteAllText(Path.Combine(Folder, "remotes.json"), Json.Serialize(remotes));

			var tesPort = FreePort();
			control = FreePort();
			Environment.SetEnvironmentVariable("KEYCAB_PORTS", Path.Combine(Folder, "ports"));
			Start(stubs, $"tes/tes_server.py tes/tes.json --port {tesPort} --out {Folder}/posted.json");
			Start(stubs, $"dongle/dongle.py {Folder}/remotes.json --control {control} --state {Folder}/state.json --version 1.3.1.30");
			Until(() => File.Exists(Path.Combine(Folder, "ports/ttyBLED112.port")));
			TesData = ((ArrayList)Json.Deserialize<Dictionary<string, object>>(File.ReadAllText(Path.Combine(stubs, "tes/tes.json")))["teams"]).Cast<Dictionary<string, object>>().ToList();

			var connected = new TaskCompletionSource<bool>();
			TESConnection.Current.ConnectionEvent += (s, up) => { if (up) connected.TrySetResult(true); };
			Settings.Default.PrimaryGateway = "127.0.0.1";
			Settings.Default.PrimaryGatewayPort = tesPort.ToString();
			TESConnection.Current.Start();
			Assert.True(connected.Task.Wait(10000), "TES stand-in reached");
			Assert.True(TESConnection.Current.Login("anna", "north1").Result);
		}

		private static Dictionary<string, object> Remote(string serial, string address, string[] logs, string version = "1.3.0")
		{
			return new Dictionary<string, object> { ["serial"] = serial, ["version"] = version, ["battery_mV"] = 2800, ["battery_low"] = true, ["address"] = address, ["keys"] = new string[0], ["logs"] = logs };
		}

		private void Start(string stubs, string arguments)
		{
			processes.Add(Process.Start(new ProcessStartInfo("python3", arguments) { WorkingDirectory = stubs, UseShellExecute = false }));
		}

		private static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public static void Until(Func<bool> condition, int ms = 15000)
		{
			var clock = Stopwatch.StartNew();
			while (!condition())
			{
				Assert.True(clock.ElapsedMilliseconds < ms, "timed out");
				Thread.Sleep(50);
			}
		}

		/// <summary>Presses the remote's button, once something waits for it.</summary>
		public void Press(string serial)
		{
			using (var client = new TcpClient("127.0.0.1", control))
			{
				var stream = client.GetStream();
				new StreamWriter(stream) { AutoFlush = true }.WriteLine("press " + serial);
				Assert.Equal("ok", new StreamReader(stream).ReadLine());
			}
		}

		/// <summary>The remote as the dongle stand-in holds it now.</summary>
		public Dictionary<string, object> RemoteState(string serial)
		{
			var state = Json.Deserialize<Dictionary<string, object>>(File.ReadAllText(Path.Combine(Folder, "state.json")));
			return ((ArrayList)state["remotes"]).Cast<Dictionary<string, object>>().Single(r => (string)r["serial"] == serial);
		}

		/// <summary>What TES has kept of one kind of post: LockMessage, LockRemoteEvent, RegisterLockRemote or remotes.</summary>
		public List<Dictionary<string, object>> Posted(string kind)
		{
			var path = Path.Combine(Folder, "posted.json");
			if (!File.Exists(path))
				return new List<Dictionary<string, object>>();
			return ((ArrayList)Json.Deserialize<Dictionary<string, object>>(File.ReadAllText(path))[kind]).Cast<Dictionary<string, object>>().ToList();
		}

		public void Dispose()
		{
			foreach (var process in processes)
			{
				process.Kill();
				process.WaitForExit();
			}
		}
	}

	[CollectionDefinition("stand-ins")]
	public class StandInsCollection : ICollectionFixture<StandIns> { }

	/// <summary>Keeps every progress report, from whatever thread it comes.</summary>
	public class Recorder<T> : IProgress<T>
	{
		private readonly List<T> reports = new List<T>();
		public void Report(T value) { lock (reports) reports.Add(value); }
		public List<T> Reports { get { lock (reports) return reports.ToList(); } }
	}
}
