/*
 * Discovers the GATT services and characteristics of one BLE connection through the dongle and
 * returns them as an awaitable task. Start subscribes to dongle events and asks for all primary
 * services, and each group-found event is stored in service_list. When that procedure completes, a
 * request for characteristic declarations follows, and each returned declaration becomes a
 * Characteristic tagged with the UUID of the service whose handle range contains it. The second
 * completion unsubscribes the handlers and completes the task, so per-run state lives in the
 * instance fields those handlers share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Solbevio.BLE.Responses.ATTClient;
using Solbevio.BLE.Events.ATTClient;
using Solbevio.BLE.Events.Connection;
using Solbevio.BLE.Responses.Connection;

namespace Quarolix.BLED112
{
    public class ServiceEnumerator : IDisposable
    {
        BLEDongle dongle;
        /// <summary>
        /// Selects what a procedure-completed event does: 0 means idle, 1 means service discovery
        /// and 2 means characteristic discovery.
        /// </summary>
        int phase;
        byte connection;
        TaskCompletionSource<CharacteristicCollection> tcs;

        List<GroupFoundEventArgs> service_list = new List<GroupFoundEventArgs>();

        CharacteristicCollection characteristic_list = new CharacteristicCollection();

        public ServiceEnumerator(BLEDongle dongle)
        {
            this.dongle = dongle;
            this.phase = 0;
        }

        public class CharacteristicCollection : List<Characteristic>
        {
            /// <summary>
            /// Writes the 16-bit uuid low byte first into bytes 12 and 13 of base_uuid, which
            /// changes the caller's array, then returns the one matching characteristic or null.
            /// For example, 0x2A19 sets byte 12 to 0x19 and byte 13 to 0x2A. Single throws if two
            /// entries match.
            /// </summary>
            public Characteristic Handle(byte[] base_uuid, ushort uuid)
            {
                base_uuid[12] = (byte)(uuid & 0xff);
                base_uuid[13] = (byte)(uuid >> 8);

                var matching = this.Where(n => n.uuid.SequenceEqual(base_uuid));

                if (matching.Any())
                {
                    return matching.Single();
                }

                return null;
            }
        }

        /// <summary>
        /// Returns a list of characteristics
        /// </summary>
        public static async Task<CharacteristicCollection> GetCharacteristicsAsync(BLEDongle dongle, byte connection)
        {
            using (ServiceEnumerator enumerator = new ServiceEnumerator(dongle))
            {
                return await enumerator.EnumerateAsync(connection);
            }
        }

        /// <summary>
        /// Returns a list of the attributes that belong to the connection
        /// </summary>
        public async Task<CharacteristicCollection> EnumerateAsync(byte connection)
        {
            this.connection = connection;
            this.tcs = new TaskCompletionSource<CharacteristicCollection>();

            Start();

            return await tcs.Task;
        }

        private void Start()
        {
            dongle.bglib.BLEEventATTClientGroupFound += bglib_BLEEventATTClientGroupFound;
            dongle.bglib.BLEEventATTClientProcedureCompleted += bglib_Phase1_BLEEventATTClientProcedureCompleted;
            dongle.bglib.BLEEventATTClientAttributeValue += bglib_Phase1_BLEEventATTClientAttributeValue;

            this.phase = 1;

            // The type bytes are 0x2800, the primary service UUID, in little-endian order, and the
            // search covers every handle from 0x0001 to 0xFFFF.
            dongle.Send(dongle.bglib.BLECommandATTClientReadByGroupType(connection, 0x0001, 0xFFFF, new byte[] { 0x00, 0x28 }));
        }

        private void Stop()
        {
            dongle.bglib.BLEEventATTClientGroupFound -= bglib_BLEEventATTClientGroupFound;
            dongle.bglib.BLEEventATTClientProcedureCompleted -= bglib_Phase1_BLEEventATTClientProcedureCompleted;
            dongle.bglib.BLEEventATTClientAttributeValue -= bglib_Phase1_BLEEventATTClientAttributeValue;
            this.phase = 0;

            // TrySetResult does not throw if the task was already completed.
            tcs.TrySetResult(characteristic_list);
        }

        void bglib_Phase1_BLEEventATTClientAttributeValue(object sender, AttributeValueEventArgs e)
        {
            // Declaration bytes are properties at offset 0, the value handle at offsets 1 and 2,
            // and the UUID from offset 3 on. Single throws unless exactly one stored service range
            // contains the handle.
            characteristic_list.Add(new Characteristic
            {
                uuid = e.value.Skip(3).ToArray(),
                properties = e.value[0],
                value_handle = BitConverter.ToUInt16(e.value, 1),
                service_uuid = service_list.Where(s => s.start <= e.atthandle && s.end >= e.atthandle).Single().uuid
            });
        }

        void bglib_Phase1_BLEEventATTClientProcedureCompleted(object sender, ProcedureCompletedEventArgs e)
        {
            // Completions that arrive while phase is 0 fall through both branches and are ignored.
            if (phase == 1)
            {
                // Fase 2

                this.phase = 2;

                // 0x2803 is the characteristic declaration type, and its results arrive through
                // the attribute-value handler.
                dongle.Send(dongle.bglib.BLECommandATTClientReadByType(connection, 0x0001, 0xFFFF, new byte[] { 0x03, 0x28 }));
            }
            else if (phase == 2)
            {
                Stop();
            }
        }

        void bglib_BLEEventATTClientGroupFound(object sender, GroupFoundEventArgs e)
        {
            service_list.Add(e);
        }

        public class Characteristic
        {
            public byte properties;
            public byte[] uuid;
            public byte[] service_uuid;
            public ushort value_handle;
        }

        /// <summary>
        /// Removes the same three handlers as Stop but leaves the task as it is.
        /// </summary>
        public void Dispose()
        {
            dongle.bglib.BLEEventATTClientGroupFound -= bglib_BLEEventATTClientGroupFound;
            dongle.bglib.BLEEventATTClientProcedureCompleted -= bglib_Phase1_BLEEventATTClientProcedureCompleted;
            dongle.bglib.BLEEventATTClientAttributeValue -= bglib_Phase1_BLEEventATTClientAttributeValue;
        }
    }
}
