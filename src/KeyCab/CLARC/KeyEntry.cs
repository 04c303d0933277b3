/*
 * Packs a lock key into the 32-byte record returned by ToByteArray: 16 key bytes, then valid-from
 * and valid-until as 4-byte epoch-second counts, then the 6-byte address, with the last two bytes
 * left zero. The public constructor parses these from strings and turns any failure into IsValid
 * being false instead of throwing, so callers must check IsValid or expect an empty array from
 * ToByteArray. DebugKey skips parsing and supplies the raw bytes directly.
 */
using System;
using System.Linq;

namespace Quarolix.KeyCab.CLARC
{
    public class KeyEntry
    {
        /// <summary>Whether this key is valid.</summary>
        public bool IsValid = false;

        public byte[] key;
        public byte[] valid_from;
        public byte[] valid_to;
        public byte[] addr;

        public DateTime validfrom_date;
        public DateTime validuntil_date;

        // Used for tools
        private KeyEntry() { }

        /// <summary>
        /// Returns a new, already valid entry on each read; validfrom_date and validuntil_date keep
        /// their default values.
        /// </summary>
        public static KeyEntry DebugKey
        {
            get
            {
                return new KeyEntry()
                {
                    addr = new byte[] { 0x39, 0x4E, 0x02, 0x88, 0xE2, 0x18 },
                    key = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 },
                    valid_from = new byte[] { 0x00, 0x00, 0x00, 0x00 },
                    valid_to = new byte[] { 0xFF, 0xFF, 0xFF, 0x7F },
                    IsValid = true
                };
            }
        }

        /// <summary>Create a new key entry from correctly-formtted variables.</summary>
        /// <param name="TBDNK">Base64 key.</param>
        /// <param name="ValidFrom">DateTime, expressed as "yyyyMMddHHmmss".</param>
        /// <param name="ValidUntil">DateTime, expressed as "yyyyMMddHHmmss".</param>
        /// <param name="Address">Hex string.</param>
        public KeyEntry(string TBDNK, string ValidFrom, string ValidUntil, string Address)
        {
            try
            {
                byte[] bin_key = Convert.FromBase64String(TBDNK);

                // A shorter key throws here and is caught below; a longer one is cut to its first
                // 16 bytes.
                if (bin_key.Length < 16)
                {
                    throw new ArgumentException("TBDNK");
                }

                this.key = bin_key.Take(16).ToArray();

                DateTime START_OF_TIME = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

                validfrom_date = System.DateTime.ParseExact(ValidFrom, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
                // ParseExact leaves the kind Unspecified, so ToUniversalTime treats the string as
                // local time; at UTC+2, 10:00 becomes 08:00 UTC before the seconds are counted.
                validfrom_date = validfrom_date.ToUniversalTime();
                TimeSpan validfrom_seconds = (validfrom_date - START_OF_TIME);
                uint validfrom_raw = (uint)validfrom_seconds.TotalSeconds;
                // The second count is cut to uint and stored in host byte order.
                this.valid_from = BitConverter.GetBytes(validfrom_raw);

                validuntil_date = System.DateTime.ParseExact(ValidUntil, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
                validuntil_date = validuntil_date.ToUniversalTime();
                uint validuntil_raw = (uint)(validuntil_date - START_OF_TIME).TotalSeconds;
                this.valid_to = BitConverter.GetBytes(validuntil_raw);

                // Checked after the dates, so an address failure leaves the date fields set even
                // though IsValid ends false.
                if (Address.Length != 12)
                {
                    throw new ArgumentException("Address");
                }

                this.addr = new byte[6];
                // Pairs are stored reversed: "0A0B0C0D0E0F" gives addr {0x0F, 0x0E, 0x0D, 0x0C,
                // 0x0B, 0x0A}; a non-hex pair throws and is caught.
                this.addr[5] = Convert.ToByte(Address.Substring(0, 2), 16);
                this.addr[4] = Convert.ToByte(Address.Substring(2, 2), 16);
                this.addr[3] = Convert.ToByte(Address.Substring(4, 2), 16);
                this.addr[2] = Convert.ToByte(Address.Substring(6, 2), 16);
                this.addr[1] = Convert.ToByte(Address.Substring(8, 2), 16);
                this.addr[0] = Convert.ToByte(Address.Substring(10, 2), 16);

                this.IsValid = true;

            }
            catch (Exception)
            {
                // Catches every exception, including one from a null argument, so the constructor
                // never throws.
                this.IsValid = false;
            }


        }

        public byte[] ToByteArray()
        {
            if (this.IsValid)
            {
                byte[] ret = new byte[32];
                Array.Copy(this.key, 0, ret, 0, 16);
                Array.Copy(this.valid_from, 0, ret, 16, 4);
                Array.Copy(this.valid_to, 0, ret, 20, 4);
                Array.Copy(this.addr, 0, ret, 24, 6);
                return ret;
            }
            else
            {
                // Invalid entries yield a zero-length array, which callers can test by length.
                return new byte[] { };
            }
        }
    }
}
