// Stand-in for BLE112\dfu-util\dfu-util-static.exe, the dfu-util that flashes a BLED112 in its
// firmware update (DFU) mode. "-D FILE -R" loads FILE into the dongle stand-in, which is in DFU mode
// after KeyCab has reset it and then restarts with FILE's version. It fails, with a message, on a
// file it cannot read or when no dongle is in DFU mode. Mono splits the command line like a shell
// and so drops its backslashes: "..\dongle-fw\out.bin" arrives as "..dongle-fwout.bin", a link that
// the build leaves beside this program.
using System;
using System.IO;
using System.Net.Sockets;

static class Program
{
	static int Main(string[] args)
	{
		int index = Array.IndexOf(args, "-D");
		string file = index >= 0 && index + 1 < args.Length ? args[index + 1].Replace('\\', '/') : null;
		if (file == null || !File.Exists(file))
		{
			Console.WriteLine("dfu-util: Cannot open file " + file);
			return 1;
		}

		var folder = Environment.GetEnvironmentVariable("KEYCAB_PORTS") ?? Path.Combine(Path.GetTempPath(), "keycab-ports");
		var marker = Path.Combine(folder, "dfu");
		if (!File.Exists(marker))
		{
			Console.WriteLine("dfu-util: No DFU capable USB device available");
			return 1;
		}

		using (var client = new TcpClient("127.0.0.1", int.Parse(File.ReadAllText(marker))))
		{
			var stream = client.GetStream();
			new StreamWriter(stream) { AutoFlush = true }.WriteLine("dfu " + Convert.ToBase64String(File.ReadAllBytes(file)));
			var answer = new StreamReader(stream).ReadLine();
			Console.WriteLine("dfu-util: " + answer);
			return answer.StartsWith("ok") ? 0 : 1;
		}
	}
}
