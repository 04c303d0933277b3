/*
 * Reads a firmware image from the CLARC folder beside the assembly once, during type
 * initialization, and derives its version text from it.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;

namespace Quarolix.KeyCab.CLARC
{
    class FirmwareHelper
    {
        private static byte[] GetFirmware()
        {
            Assembly thisAssembly = Assembly.GetAssembly(typeof(FirmwareHelper));
            string path = Path.GetDirectoryName(thisAssembly.Location);
            string combinedPath = Path.Combine(path, "CLARC");
            string[] filenames = Directory.GetFiles(combinedPath, "CareLock ACE Remote Control*.bin");
            // First throws when no file matches the pattern.
            return File.ReadAllBytes(filenames.First());
        }

        private static string GetFirmwareVersion(byte[] fw)
        {
            // Version text runs from offset 0x400 up to the first zero byte; an image shorter than
            // that yields an empty string.
            var bytes = fw.Skip(0x400).TakeWhile(b => b != 0).ToArray();
            return Encoding.ASCII.GetString(bytes);
        }

        private static byte[] _firmware = GetFirmware();
        /// <summary>
        /// Must follow _firmware: static initializers run in textual order, so Firmware would
        /// otherwise still be null here.
        /// </summary>
        private static string _version = GetFirmwareVersion(Firmware);

        public static byte[] Firmware { get { return _firmware; } }
        public static string Version { get { return _version; } }
    }
}
