/*
 * Reads device details over a BLE connection by asking the dongle for attributes that match fixed
 * 16-byte UUIDs, one UUID per property. The text getters decode the first returned value as ASCII
 * and return null when nothing comes back. The battery and temperature getters decode binary
 * integers and return zero values instead. Each getter takes a connection handle and awaits its
 * own read, so calls need no set order.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Quarolix.BLED112.CLARC
{
    public class InformationService
    {
        /// <summary>
        /// Set only by the constructor and used by every getter, so a null dongle makes each call
        /// throw.
        /// </summary>
        private BLEDongle dongle = null;

        /// <summary>
        /// Each array is passed as the attribute type to read, and the code only uses it to pick
        /// which value comes back.
        /// </summary>
        private readonly byte[] UUID_INFORMATION_SERIALNUMBER = { 0x4A, 0x91, 0x93, 0x82, 0x95, 0x76, 0x1C, 0x80, 0xD2, 0x4F, 0x8F, 0x35, 0x25, 0x2A, 0x35, 0xB4 };
        private readonly byte[] UUID_INFORMATION_HW_REV = { 0x4A, 0x91, 0x93, 0x82, 0x95, 0x76, 0x1C, 0x80, 0xD2, 0x4F, 0x8F, 0x35, 0x27, 0x2A, 0x35, 0xB4 };
        private readonly byte[] UUID_INFORMATION_FW_REV = { 0x4A, 0x91, 0x93, 0x82, 0x95, 0x76, 0x1C, 0x80, 0xD2, 0x4F, 0x8F, 0x35, 0x26, 0x2A, 0x35, 0xB4 };
        private readonly byte[] UUID_INFORMATION_SW_REV = { 0x4A, 0x91, 0x93, 0x82, 0x95, 0x76, 0x1C, 0x80, 0xD2, 0x4F, 0x8F, 0x35, 0x28, 0x2A, 0x35, 0xB4 };

        private readonly byte[] UUID_INFORMATION_MODEL = { 0x4A, 0x91, 0x93, 0x82, 0x95, 0x76, 0x1C, 0x80, 0xD2, 0x4F, 0x8F, 0x35, 0x24, 0x2A, 0x35, 0xB4 };
        private readonly byte[] UUID_INFORMATION_BATTERY = { 0x4A, 0x91, 0x93, 0x82, 0x95, 0x76, 0x1C, 0x80, 0xD2, 0x4F, 0x8F, 0x35, 0x19, 0x2A, 0x35, 0xB4 };
        private readonly byte[] UUID_INFORMATION_TEMP = { 0x4A, 0x91, 0x93, 0x82, 0x95, 0x76, 0x1C, 0x80, 0xD2, 0x4F, 0x8F, 0x35, 0x1C, 0x2A, 0x35, 0xB4 };


        public InformationService(BLEDongle dongle)
        {
            this.dongle = dongle;
        }

        public async Task<string> GetSerialnumber(byte connection)
        {
            // Only the first matching value is used, and any further matches are ignored.
            var val = await dongle.AttributesReadByTypeAsync(connection, UUID_INFORMATION_SERIALNUMBER);

            if (val.Any())
            {
                // ASCII decoding turns any byte above 0x7F into '?'.
                return Encoding.ASCII.GetString(val.First());
            }
            else
            {
                return null;
            }
        }

        public async Task<string> GetHwRev(byte connection)
        {
            var val = await dongle.AttributesReadByTypeAsync(connection, UUID_INFORMATION_HW_REV);

            if (val.Any())
            {
                return Encoding.ASCII.GetString(val.First());
            }
            else
            {
                return null;
            }
        }

        public async Task<string> GetSwRev(byte connection)
        {
            var val = await dongle.AttributesReadByTypeAsync(connection, UUID_INFORMATION_SW_REV);

            if (val.Any())
            {
                return Encoding.ASCII.GetString(val.First());
            }
            else
            {
                return null;
            }
        }

        public async Task<string> GetModel(byte connection)
        {
            var val = await dongle.AttributesReadByTypeAsync(connection, UUID_INFORMATION_MODEL);

            if (val.Any())
            {
                return Encoding.ASCII.GetString(val.First());
            }
            else
            {
                return null;
            }
        }

        public async Task<string> GetFwRev(byte connection)
        {
            var val = await dongle.AttributesReadByTypeAsync(connection, UUID_INFORMATION_FW_REV);

            if (val.Any())
            {
                return Encoding.ASCII.GetString(val.First());
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Filled by GetBattery from the first five bytes of the returned value.
        /// </summary>
        public struct BatteryState
        {
            public UInt32 level_mV;
            public bool is_low;
        }

        public async Task<BatteryState> GetBattery(byte connection)
        {
            var val = await dongle.AttributesReadByTypeAsync(connection, UUID_INFORMATION_BATTERY);

            if (val.Any())
            {
                byte[] data = val.First();
                // BitConverter reads in the host's byte order, which is little-endian on usual
                // hosts. For example, the bytes E4 0C 00 00 01 give a level of 3300 and is_low
                // true. The value needs at least five bytes, or this read or the next one throws.
                UInt32 level = BitConverter.ToUInt32(data, 0);
                byte low = data[4];

                return new BatteryState() { level_mV = level, is_low = low != 0 };
            }
            else
            {
                // An empty read gives a level of 0 and false, which matches a device that reports
                // exactly those values.
                return new BatteryState() { level_mV = 0, is_low = false };
            }
        }

        public async Task<int> GetTemp(byte connection)
        {
            var val = await dongle.AttributesReadByTypeAsync(connection, UUID_INFORMATION_TEMP);

            if (val.Any())
            {
                byte[] data = val.First();
                // Reads the first four bytes as a signed 32-bit integer in host byte order. A
                // value shorter than four bytes throws.
                int temp = BitConverter.ToInt32(data, 0);

                return temp;
            }
            else
            {
                // Zero also stands for no reply, so it can't be told apart from a real reading of
                // zero.
                return 0;
            }
        }
    }
}
