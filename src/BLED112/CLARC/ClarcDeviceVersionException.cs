/*
 * An exception that carries a device's reported firmware version, the expected version and the
 * device serial; its message names only the reported version.
 */
using System;

namespace Quarolix.BLED112.CLARC
{
    public class ClarcDeviceVersionException : Exception
    {
        public string DeviceVersion { get; private set; }
        public string ExpectedVersion { get; private set; }
        public string DeviceSerial { get; private set; }
        public ClarcDeviceVersionException(string device_version, string expected_version, string serial) :
            base("Carelock ACE Remote Control device did not have the expected version: " + device_version)
        {
            DeviceVersion = device_version;
            ExpectedVersion = expected_version;
            DeviceSerial = serial;
        }
    }
}
