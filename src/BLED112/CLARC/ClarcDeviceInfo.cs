/*
 * A plain holder for what WaitForDevice reads from a remote: serial number, firmware version,
 * battery level and low flag, and the reversed connection address, with a one-line text form.
 */
using Solbevio.BLE.Events.System;
using System;
using System.Linq;
using System.Text;

namespace Quarolix.BLED112.CLARC
{
    public class ClarcDeviceInfo
    {
        public string Version { get; set; }
        public string Serial { get; set; }
        public uint BatteryLevel { get; set; }
        public bool BatteryLow { get; set; }
        public byte[] BtAddr { get; set; }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(Serial);
            sb.Append(" - ");
            // BtAddr must be set before this is called; each byte becomes two uppercase hex
            // digits, so {0x01, 0xAB} gives "01AB".
            sb.Append(BtAddr.Aggregate("", (a, b) => a + b.ToString("X2")));
            sb.Append(" - ");
            sb.Append(Version);
            sb.Append(" - ");
            sb.AppendFormat("{0} mV", BatteryLevel);
            if (BatteryLow)
            {
                sb.Append(" - Low");
            }

            return sb.ToString();
        }
    }
}
