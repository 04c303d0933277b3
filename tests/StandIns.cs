using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using AeroWizard;
using Quarolix.KeyCab.Properties;
using Quarolix.KeyCab.Tes;
using Xunit;

namespace Quarolix.KeyCab.Tests
{
	/// <summary>
	/// The TES and dongle stand-ins from stubs/, started once for the tests that need them, on the
	/// sample data plus four remotes for this run: CLARC0100 with log records, CLARC0101 for firmware,
	/// CLARC0102 with older firmware, CLARC0103 with a damaged (short) log record; the dongle has older
	/// firmware. TESConnection is connected and logged in as anna.
	/// </summary>
	public sealed class StandIns : IDisposable
	{
		public static readonly JavaScriptSerializer Json = new JavaScriptSerializer();
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "keycab-tests-" + Guid.NewGuid().ToString("N"));
		public readonly List<Dictionary<string, object>> TesData;
		private readonly List<Process> processes = new List<Process>();
		private readonly int control;
		private readonly string stubs, tes;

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
			stubs = Path.Combine(root, "stubs");
			Directory.CreateDirectory(Folder);

			var remotes = Json.Deserialize<Dictionary<string, object>>(File.ReadAllText(Path.Combine(stubs, "dongle/remotes.json")));
			var list = (ArrayList)remotes["remotes"];
			list.Add(Remote("CLARC0100", "C0FFEE000100", RunLogs));
			list.Add(Remote("CLARC0101", "C0FFEE000101", new string[0]));
			list.Add(Remote("CLARC0102", "C0FFEE000102", new string[0], "1.1.9"));
			list.Add(Remote("CLARC0103", "C0FFEE000103", new[] { RunLogs[0], "44E7276A64" }));
			File.WriteAllText(Path.Combine(Folder, "remotes.json"), Json.Serialize(remotes));

			var tesPort = FreePort();
			control = FreePort();
			Environment.SetEnvironmentVariable("KEYCAB_PORTS", Path.Combine(Folder, "ports"));
			Start(tes = $"tes/tes_server.py tes/tes.json --port {tesPort} --out {Folder}/posted.json");
			Start($"dongle/dongle.py {Folder}/remotes.json --control {control} --state {Folder}/state.json --version 1.3.1.30");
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

		private void Start(string arguments)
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

		/// <summary>Runs the action while the TES stand-in is stopped; then starts it again, and waits for the link.</summary>
		public void WithoutTes(Action action)
		{
			var down = new TaskCompletionSource<bool>();
			var up = new TaskCompletionSource<bool>();
			EventHandler<bool> watch = (s, connected) => (connected ? up : down).TrySetResult(true);
			TESConnection.Current.ConnectionEvent += watch;
			try
			{
				var process = processes.Single(p => p.StartInfo.Arguments == tes);
				process.Kill();
				process.WaitForExit();
				processes.Remove(process);
				Assert.True(down.Task.Wait(10000), "TES link lost");
				action();
				Start(tes);
				Assert.True(up.Task.Wait(10000), "TES link back");
			}
			finally
			{
				TESConnection.Current.ConnectionEvent -= watch;
			}
		}

		/// <summary>Runs the action with no dongle to be found: the ports folder is an empty one.</summary>
		public void WithoutDongle(Action action)
		{
			var ports = Environment.GetEnvironmentVariable("KEYCAB_PORTS");
			Directory.CreateDirectory(Path.Combine(Folder, "none"));
			Environment.SetEnvironmentVariable("KEYCAB_PORTS", Path.Combine(Folder, "none"));
			try
			{
				action();
			}
			finally
			{
				Environment.SetEnvironmentVariable("KEYCAB_PORTS", ports);
			}
		}

		[DllImport("libc")]
		private static extern int readlink(string path, byte[] buffer, int size);

		private static string Link(string path)
		{
			var buffer = new byte[256];
			int count = readlink(path, buffer, buffer.Length);
			return count < 0 ? null : Encoding.UTF8.GetString(buffer, 0, count);
		}

		/// <summary>Whether this process holds the dongle's pseudo-terminal open.</summary>
		public bool DongleOpen()
		{
			var terminal = Link(Path.Combine(Folder, "ports/ttyBLED112"));
			return Directory.GetFileSystemEntries("/proc/self/fd").Any(fd => Link(fd) == terminal);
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

	/// <summary>Keeps every progress report, from whatever thread it comes, and hands it to Then.</summary>
	public class Recorder<T> : IProgress<T>
	{
		private readonly List<T> reports = new List<T>();
		public Action<T> Then = value => { };
		public void Report(T value) { lock (reports) reports.Add(value); Then(value); }
		public List<T> Reports { get { lock (reports) return reports.ToList(); } }
	}

	/// <summary>
	/// Shows a wizard as KeyCab does, on this thread, where its awaits come back while Until pumps
	/// the messages. A message box that it shows is closed at once, and its caption kept.
	/// </summary>
	public sealed class WizardRun : IDisposable
	{
		private readonly SynchronizationContext previous = SynchronizationContext.Current;
		private readonly System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };
		public readonly Form Form;
		public readonly WizardControl Wizard;
		public readonly List<string> MessageBoxes = new List<string>();

		public WizardRun(Form form)
		{
			SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
			Form = form;
			Wizard = form.Controls.OfType<WizardControl>().Single();
			closer.Tick += (s, e) =>
			{
				foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f != Form).ToList())
				{
					MessageBoxes.Add(box.Text);
					box.Close();
				}
			};
			closer.Start();
			form.Show();
		}

		public string Page { get { return Wizard.SelectedPage.Text; } }

		public void Until(Func<bool> condition, int ms = 15000)
		{
			StandIns.Until(() => { Application.DoEvents(); return condition(); }, ms);
		}

		public void Dispose()
		{
			closer.Dispose();
			if (!Form.IsDisposed)
				Form.Close();
			Application.DoEvents();
			SynchronizationContext.SetSynchronizationContext(previous);
		}
	}
}
