/*
 * Rebuilds lock events from raw downloaded log records. FromDownloadedLogs reads fixed offsets
 * from each record and runs a small state machine on the event byte: types 1 and 2 open a pending
 * LogEntry, type 3 completes it with battery and temperature readings, type 0 closes it as timed
 * out, and type 4 drops it. Only closed entries reach Logs, so an entry still pending when the
 * input ends is lost. LogEntry.ToString lists every public property by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quarolix.KeyCab.CLARC
{
    public class LogCollection
    {
        public IEnumerable<LogEntry> Logs { get; private set; }

        /// <summary>
        /// Private so instances come only from the two factories, which always set Logs.
        /// </summary>
        private LogCollection() { }

        /// <summary>Create a blank log collector.</summary>
        public static LogCollection Empty()
        {
            return new LogCollection()
            {
                Logs = new List<LogEntry>()
            };
        }

        /// <summary>Create a log collection from the result of a USB download or file open.</summary>
        /// <param name="logs">Base64 decoded log entry arrays.</param>
        public static LogCollection FromDownloadedLogs(IEnumerable<byte[]> logs)
        {
            LogEntry current_log = null;

            List<LogEntry> processed = new List<LogEntry>();
            // Each record must hold at least 13 bytes; a shorter one throws and aborts the whole
            // conversion.
            foreach (var log in logs)
            {
                // BitConverter reads multi-byte fields in host byte order.
                var event_time = BitConverter.ToUInt32(log, 0);
                var battery_draw = BitConverter.ToUInt16(log, 4);
                var battery_status = BitConverter.ToUInt16(log, 6);
                byte result_code = log[8];
                byte battery_code = log[9];
                var temperature = (sbyte)log[10];
                var event_type = log[12];
                // Bytes 4 through 9, taken in reverse order, give the device address.
                var addr = log.Skip(4).Take(6).Reverse().ToArray();

                // For example, types 1 then 3 yield one entry with Result 0; 1, 1, 3 yield one
                // entry for the second start; 2 then 0 yield one entry with Result 1; 1, 4, 3
                // yield nothing.
                switch (event_type)
                {
                    case 0:
                        // A timeout with no pending entry is ignored.
                        if (current_log != null)
                        {
                            current_log.Result = 1; // Timed out
                            processed.Add(current_log);
                            current_log = null;
                        }
                        break;

                    case 1:
                        // A new start replaces any pending entry without storing it.
                        current_log = new LogEntry()
                        {
                            DeviceAddress = addr,
                            Event = 1,
                            LockTime = unix_to_date(event_time)
                        };
                        break;

                    case 2:
                        current_log = new LogEntry()
                        {
                            DeviceAddress = addr,
                            Event = 0,
                            LockTime = unix_to_date(event_time)
                        };
                        break;

                    case 3:
                        // A completion with no pending start is ignored.
                        if (current_log != null)
                        {
                            current_log.Result = 0; //Normal
                            current_log.BatteryStatus = battery_status;
                            current_log.BatteryCode = battery_code;
                            current_log.CurrentDraw = battery_draw;
                            current_log.ResultCode = result_code;
                            current_log.Temperature = temperature;
                            processed.Add(current_log);
                            current_log = null;
                        }
                        break;

                    // New log started, no response
                    case 4:
                        current_log = null;
                        break;



                }
            }

            return new LogCollection()
            {
                Logs = processed
            };
        }

        /// <summary>
        /// The result has Unspecified kind, so 86400 reads as midnight one day after the epoch with
        /// no time zone attached.
        /// </summary>
        private static DateTime unix_to_date(uint unixtime)
        {
            DateTime unixstart = new DateTime(1970, 1, 1, 0, 0, 0, 0);

            return unixstart.AddSeconds(unixtime);
        }
    }

    public class LogEntry
    {
        public DateTime LockTime { get; set; }
        public byte[] DeviceAddress { get; set; }
        public byte Event { get; set; }
        
        public byte Result { get; set; }

        public byte ResultCode { get; set; }

        public int BatteryStatus { get; set; }
        public byte BatteryCode { get; set; }
        public int CurrentDraw { get; set; }
        
        public int Temperature { get; set; }


        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Each value is written with its own ToString, so DeviceAddress prints as its type
            // name rather than its bytes, and a trailing ", " follows the last property.
            foreach (var property in GetType().GetProperties())
            {
                sb.Append(property.Name);
                sb.Append(" = ");
                sb.Append(property.GetValue(this).ToString());
                sb.Append(", ");
            }

            return sb.ToString();
        }
    }
}
