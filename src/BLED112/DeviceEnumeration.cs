/*
 * Keeps a live list of COM port names for serial ports whose WMI description matches a fixed
 * string. The constructor scans once, then a WMI device-change watcher rescans on each arrival or
 * removal event. Each rescan is compared with the previous list, and the DongleRemoved and
 * DongleConnected events are raised per port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Collections.ObjectModel;

namespace Quarolix.BLED112
{
    class DongleEventArgs : EventArgs
    {
        public string Port { get; private set; }
        public DongleEventArgs(string com_port)
        {
            Port = com_port;
        }
    }

    class DeviceEnumeration : IDisposable
    {
        public DeviceEnumeration()
        {
            // The first scan runs before the watcher starts, so ports already present never raise
            // DongleConnected.
            ComPorts = new ObservableCollection<string>(FindSolbevioDevices());

            var query = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent");
            watcher = new ManagementEventWatcher(query);
            watcher.EventArrived += new EventArrivedEventHandler(EventArrived);
            watcher.Start();
        }

        private ManagementEventWatcher watcher;
        public event EventHandler<DongleEventArgs> DongleConnected;
        public event EventHandler<DongleEventArgs> DongleRemoved;

        /// <summary>
        /// Any exception from stopping or disposing the watcher is swallowed, including on a second
        /// call, when watcher is already null.
        /// </summary>
        public void Dispose()
        {
            try
            {
                watcher.Stop();
                watcher.Dispose();
                watcher = null;
            }
            catch (Exception)
            {
            }
        }

        private void EventArrived(object sender, EventArrivedEventArgs e)
        {
            // A missing or non-ushort EventType becomes 0, and the event is ignored.
            var eventType = (e.NewEvent.Properties["EventType"].Value as ushort?) ?? 0;
            if (eventType == 2 || // arrived
                eventType == 3) // removed
            {
                var new_ports = FindSolbevioDevices();
                // The snapshot is needed because ComPorts changes inside the loops. With prev
                // {COM3, COM4} and new {COM4, COM5}, COM3 is removed first and then COM5 is added.
                var prev_ports = ComPorts.ToArray();

                foreach (var port in prev_ports)
                {
                    if (!new_ports.Contains(port))
                    {
                        ComPorts.Remove(port);
                        if (DongleRemoved != null) DongleRemoved(this, new DongleEventArgs(port));
                    }
                }

                foreach (var port in new_ports)
                {
                    if (!prev_ports.Contains(port))
                    {
                        ComPorts.Add(port);
                        if (DongleConnected != null) DongleConnected(this, new DongleEventArgs(port));
                    }
                }
            }
        }

        public ObservableCollection<string> ComPorts { get; private set; }

        public static IEnumerable<string> FindSolbevioDevices()
        {
            using var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_SerialPort");
            using var ports = searcher.Get();
            var list = new List<string>(ports.Count);

            foreach (var p in ports)
            {
                using var pc = p;
                string dev_desc = pc["Description"] as string;
                string com_port = pc["DeviceID"] as string;
                // A port is kept only if its description matches exactly and its Binary property
                // is non-null.
                bool is_usb_device = pc["Binary"] == null;
                if (dev_desc == "Solbevio Bluetooth Low Energy" && !is_usb_device)
                {
                    list.Add(com_port);
                }
            }

            return list;
        }

        /// <summary>
        /// Lazily yields one dictionary per serial port, mapping each non-null WMI property name to
        /// its value as a string.
        /// </summary>
        public static IEnumerable<Dictionary<string, string>> SerialPortProperties()
        {
            var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_SerialPort");
            var ports = searcher.Get();

            foreach (var p in ports)
            {
                var properties = p.Properties;
                var with_value = from pd in properties.Cast<PropertyData>()
                                 where pd.Value != null
                                 select pd;

                yield return with_value.ToDictionary(pd => pd.Name, pd => pd.Value.ToString());
            }
        }
    }
}
