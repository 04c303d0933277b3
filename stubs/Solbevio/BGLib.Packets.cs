// Stand-in for the rest of Solbevio's BGLib (the vendor library is not served here). It completes
// the partial class in src/Solbevio/BGLib.cs with the BGAPI packet format (a 4-byte header: message
// type and high length bits, low length byte, class, command; then the payload) for the commands
// that BLEDongle and ServiceEnumerator send, and a parser, fed one byte at a time, that raises the
// responses and events it reads through NotifyEvent.
using System;
using System.Collections.Generic;
using System.Linq;
using Solbevio.BLE.Events.ATTClient;
using Solbevio.BLE.Events.Connection;
using Solbevio.BLE.Responses.ATTClient;
using Solbevio.BLE.Responses.Connection;
using Solbevio.BLE.Responses.GAP;
using Solbevio.BLE.Responses.System;

namespace Solbevio
{
    public delegate void LogEventHandler(object sender, DateTime time, string text);

    public partial class BGLib
    {
        private bool parserBusy;
        private bool bgapiPacketMode;
        private readonly List<byte> rx = new List<byte>();

        public event ProcedureCompletedEventHandler BLEEventATTClientProcedureCompleted;
        public event StatusEventHandler BLEEventConnectionStatus;
        public event DisconnectedEventHandler BLEEventConnectionDisconnected;
        public event ResultEventHandler<ReadByTypeEventArgs> BLEResponseATTClientReadByType;
        public event ResultEventHandler<ReadByHandleEventArgs> BLEResponseATTClientReadByHandle;
        public event ResultEventHandler<AttributeWriteEventArgs> BLEResponseATTClientAttributeWrite;
        public event ResultEventHandler<WriteCommandEventArgs> BLEResponseATTClientWriteCommand;
        public event DisconnectEventHandler BLEResponseConnectionDisconnect;
        public event SetModeEventHandler BLEResponseGAPSetMode;
        public event GetInfoEventHandler BLEResponseSystemGetInfo;

        public byte[] BLECommandSystemReset(byte boot_in_dfu) { return Packet(0, 0, boot_in_dfu); }
        public byte[] BLECommandSystemGetInfo() { return Packet(0, 8); }
        public byte[] BLECommandConnectionDisconnect(byte connection) { return Packet(3, 0, connection); }
        public byte[] BLECommandATTClientReadByGroupType(byte connection, ushort start, ushort end, byte[] uuid) { return Packet(4, 1, Range(connection, start, end, uuid)); }
        public byte[] BLECommandATTClientReadByType(byte connection, ushort start, ushort end, byte[] uuid) { return Packet(4, 2, Range(connection, start, end, uuid)); }
        public byte[] BLECommandATTClientReadByHandle(byte connection, ushort chrhandle) { return Packet(4, 4, connection, (byte)chrhandle, (byte)(chrhandle >> 8)); }
        public byte[] BLECommandATTClientAttributeWrite(byte connection, ushort atthandle, byte[] data) { return Packet(4, 5, Handle(connection, atthandle, data)); }
        public byte[] BLECommandATTClientWriteCommand(byte connection, ushort atthandle, byte[] data) { return Packet(4, 6, Handle(connection, atthandle, data)); }
        public byte[] BLECommandGAPSetMode(byte discover, byte connect) { return Packet(6, 1, discover, connect); }

        private static byte[] Range(byte connection, ushort start, ushort end, byte[] uuid)
        {
            return new[] { connection, (byte)start, (byte)(start >> 8), (byte)end, (byte)(end >> 8), (byte)uuid.Length }.Concat(uuid).ToArray();
        }

        private static byte[] Handle(byte connection, ushort handle, byte[] data)
        {
            return new[] { connection, (byte)handle, (byte)(handle >> 8), (byte)data.Length }.Concat(data).ToArray();
        }

        private byte[] Packet(byte class_id, byte command_id, params byte[] payload)
        {
            var packet = new byte[] { (byte)((payload.Length >> 8) & 0x07), (byte)payload.Length, class_id, command_id }.Concat(payload);
            // Packet mode (for UART links) puts the packet's length before it.
            return (bgapiPacketMode ? new[] { (byte)(payload.Length + 4) }.Concat(packet) : packet).ToArray();
        }

        /// <summary>
        /// Takes the next received byte; returns 1 when the byte cannot start a BLE packet and is
        /// dropped, else 0. A whole packet raises its response or event before this returns.
        /// </summary>
        public ushort Parse(byte ch)
        {
            // The first header byte holds the message type (bit 7), the technology (bits 3-6, zero
            // for BLE) and the high length bits.
            if (rx.Count == 0 && (ch & 0x78) != 0)
                return 1;
            rx.Add(ch);
            if (rx.Count < 4 || rx.Count < 4 + ((rx[0] & 0x07) << 8 | rx[1]))
                return 0;
            var packet = rx.ToArray();
            rx.Clear();
            parserBusy = true;
            try { Dispatch(packet); }
            finally { parserBusy = false; }
            return 0;
        }

        private void Dispatch(byte[] p)
        {
            int i = 4;
            byte U8() { return p[i++]; }
            ushort U16() { i += 2; return (ushort)(p[i - 2] | p[i - 1] << 8); }
            byte[] Bytes(int n) { i += n; return p.Skip(i - n).Take(n).ToArray(); }
            byte[] Array8() { return Bytes(U8()); }

            switch (((p[0] & 0x80) << 9) | p[2] << 8 | p[3])
            {
                case 0x10300: NotifyEvent(BLEEventConnectionStatus, new StatusEventArgs { connection = U8(), flags = U8(), address = Bytes(6), address_type = U8(), conn_interval = U16(), timeout = U16(), latency = U16(), bonding = U8() }); break;
                case 0x10304: NotifyEvent(BLEEventConnectionDisconnected, new DisconnectedEventArgs { connection = U8(), reason = U16() }); break;
                case 0x10401: NotifyEvent(BLEEventATTClientProcedureCompleted, new ProcedureCompletedEventArgs { connection = U8(), result = U16(), chrhandle = U16() }); break;
                case 0x10402: NotifyEvent(BLEEventATTClientGroupFound, new GroupFoundEventArgs { connection = U8(), start = U16(), end = U16(), uuid = Array8() }); break;
                case 0x10405: NotifyEvent(BLEEventATTClientAttributeValue, new AttributeValueEventArgs { connection = U8(), atthandle = U16(), type = U8(), value = Array8() }); break;
                case 0x0008: NotifyEvent(BLEResponseSystemGetInfo, new GetInfoEventArgs { major = U16(), minor = U16(), patch = U16(), build = U16(), ll_version = U16(), protocol_version = U8(), hw = U8() }); break;
                case 0x0300: NotifyEvent(BLEResponseConnectionDisconnect, new DisconnectEventArgs { connection = U8(), result = U16() }); break;
                case 0x0402: NotifyEvent(BLEResponseATTClientReadByType, new ReadByTypeEventArgs { connection = U8(), result = U16() }); break;
                case 0x0404: NotifyEvent(BLEResponseATTClientReadByHandle, new ReadByHandleEventArgs { connection = U8(), result = U16() }); break;
                case 0x0405: NotifyEvent(BLEResponseATTClientAttributeWrite, new AttributeWriteEventArgs { connection = U8(), result = U16() }); break;
                case 0x0406: NotifyEvent(BLEResponseATTClientWriteCommand, new WriteCommandEventArgs { connection = U8(), result = U16() }); break;
                case 0x0601: NotifyEvent(BLEResponseGAPSetMode, new SetModeEventArgs { result = U16() }); break;
            }
        }
    }
}
