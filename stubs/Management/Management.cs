// Stand-in for WMI's System.Management, which does not run under Mono, with only what
// DeviceEnumeration uses. The Win32_SerialPort instances are the ports that the dongle stand-in
// registers: one "*.port" file each, of "Name=Value" lines, in the folder $KEYCAB_PORTS (else
// keycab-ports in the temporary folder). A watcher raises EventArrived with EventType 2 when such
// a file appears and 3 when one goes, as Win32_DeviceChangeEvent does for a device's arrival and
// removal.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace System.Management
{
	public class PropertyData
	{
		public string Name { get; internal set; }
		public object Value { get; internal set; }
	}

	public class PropertyDataCollection : IEnumerable
	{
		private readonly Dictionary<string, PropertyData> properties = new Dictionary<string, PropertyData>();

		public PropertyData this[string name]
		{
			get { return properties.TryGetValue(name, out var property) ? property : null; }
		}

		internal void Add(string name, object value) { properties[name] = new PropertyData { Name = name, Value = value }; }

		public IEnumerator GetEnumerator() { return properties.Values.GetEnumerator(); }
	}

	public class ManagementBaseObject : IDisposable
	{
		public void Dispose() { }
		public PropertyDataCollection Properties { get; } = new PropertyDataCollection();
		public object this[string name] { get { return Properties[name]?.Value; } }
	}

	public class ManagementObject : ManagementBaseObject { }

	public class ManagementObjectCollection : List<ManagementObject>, IDisposable
	{
		public void Dispose() { }
	}

	public class ManagementObjectSearcher : IDisposable
	{
		public void Dispose() { }
		/// <summary>Every query is taken as one for Win32_SerialPort, the only class this stand-in has.</summary>
		public ManagementObjectSearcher(string query) { }

		internal static string[] PortFiles()
		{
			var folder = Environment.GetEnvironmentVariable("KEYCAB_PORTS") ?? Path.Combine(Path.GetTempPath(), "keycab-ports");
			return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.port") : new string[0];
		}

		public ManagementObjectCollection Get()
		{
			var ports = new ManagementObjectCollection();
			foreach (var file in PortFiles())
			{
				var port = new ManagementObject();
				foreach (var line in File.ReadAllLines(file).Where(l => l.Contains('=')))
					port.Properties.Add(line.Substring(0, line.IndexOf('=')), line.Substring(line.IndexOf('=') + 1));
				ports.Add(port);
			}
			return ports;
		}
	}

	public class WqlEventQuery
	{
		public WqlEventQuery(string query) { }
	}

	public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

	public class EventArrivedEventArgs : EventArgs
	{
		public ManagementBaseObject NewEvent { get; internal set; }
	}

	public class ManagementEventWatcher : IDisposable
	{
		private Timer timer;
		private string[] known;

		public ManagementEventWatcher(WqlEventQuery query) { }

		public event EventArrivedEventHandler EventArrived;

		public void Start()
		{
			known = ManagementObjectSearcher.PortFiles();
			timer = new Timer(_ => Poll(), null, 300, 300);
		}

		private void Poll()
		{
			var now = ManagementObjectSearcher.PortFiles();
			var arrived = now.Except(known).Any();
			var removed = known.Except(now).Any();
			known = now;
			if (arrived) Raise(2);
			if (removed) Raise(3);
		}

		private void Raise(ushort eventType)
		{
			var change = new ManagementBaseObject();
			change.Properties.Add("EventType", eventType);
			EventArrived?.Invoke(this, new EventArrivedEventArgs { NewEvent = change });
		}

		public void Stop() { timer?.Dispose(); }

		public void Dispose() { Stop(); }
	}
}
