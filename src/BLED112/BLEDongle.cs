using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solbevio;
using Solbevio.BLE.Events.Connection;
using Solbevio.BLE.Responses.ATTClient;
using Solbevio.BLE.Responses.GAP;
using Solbevio.BLE.Responses.System;

namespace Quarolix.BLED112
{
    /// <summary>
    /// A BLED112 dongle on its serial port. Commands go out as BGLib packets; a reader thread feeds
    /// every byte received to BGLib's parser, whose responses and events complete the waits here.
    /// </summary>
    public class BLEDongle : IDisposable
    {
        public BGLib bglib = new BGLib();

        /// <summary>Raised, on the reader thread, for each link a remote makes with the dongle.</summary>
        public event EventHandler<StatusEventArgs> NewConnection;

        private SerialPort port;
        private Thread reader;
        private readonly HashSet<byte> connections = new HashSet<byte>();
        // A link runs one ATT procedure at a time; its values and result code are gathered here.
        private readonly Dictionary<byte, Procedure> procedures = new Dictionary<byte, Procedure>();
        // Waits for one response or event, by name, such as "info" or "disconnected 0".
        private readonly Dictionary<string, TaskCompletionSource<object>> waits = new Dictionary<string, TaskCompletionSource<object>>();

        private class Procedure
        {
            public readonly List<byte[]> values = new List<byte[]>();
            public readonly TaskCompletionSource<ushort> result = new TaskCompletionSource<ushort>(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        public BLEDongle()
        {
            bglib.BLEEventConnectionStatus += (s, e) =>
            {
                lock (connections) connections.Add(e.connection);
                NewConnection?.Invoke(this, e);
            };
            bglib.BLEEventConnectionDisconnected += (s, e) =>
            {
                lock (connections) connections.Remove(e.connection);
                Finish(e.connection, e.reason);
                Complete("disconnected " + e.connection, e);
            };
            bglib.BLEEventATTClientAttributeValue += (s, e) =>
            {
                var procedure = Find(e.connection);
                procedure?.values.Add(e.value);
                // A read by handle ends with its value (type 0); a read by type ends with procedure completed.
                if (e.type == 0) procedure?.result.TrySetResult(0);
            };
            bglib.BLEEventATTClientProcedureCompleted += (s, e) => Finish(e.connection, e.result);
            bglib.BLEResponseATTClientReadByType += OnAttributeResponse;
            bglib.BLEResponseATTClientReadByHandle += OnAttributeResponse;
            bglib.BLEResponseATTClientAttributeWrite += OnAttributeResponse;
            // A write without response is done once the dongle has taken it.
            bglib.BLEResponseATTClientWriteCommand += (s, e) => Finish(e.connection, e.result);
            bglib.BLEResponseConnectionDisconnect += (s, e) => { if (e.result != 0) Complete("disconnected " + e.connection, e); };
            bglib.BLEResponseGAPSetMode += (s, e) => Complete("setmode", e);
            bglib.BLEResponseSystemGetInfo += (s, e) => Complete("info", e);
        }

        /// <summary>
        /// Opens the first BLED112 that DeviceEnumeration finds. With none attached the port stays
        /// unset, and the first command throws NullReferenceException.
        /// </summary>
        public void Attach()
        {
            var name = DeviceEnumeration.FindSolbevioDevices().FirstOrDefault();
            if (name == null)
                return;
            port = new SerialPort(name, 115200) { ReadTimeout = 100 };
            port.Open();
            port.DiscardInBuffer();
            reader = new Thread(Read) { IsBackground = true, Name = "BLED112 " + name };
            reader.Start(port);
        }

        private void Read(object state)
        {
            var serial = (SerialPort)state;
            var buffer = new byte[256];
            while (serial.IsOpen)
            {
                int count;
                try { count = serial.Read(buffer, 0, buffer.Length); }
                catch (TimeoutException) { continue; }
                catch (Exception) { return; }

                for (int i = 0; i < count; i++)
                {
                    try { bglib.Parse(buffer[i]); }
                    catch (Exception x) { Trace.TraceError(x.ToString()); }
                }
            }
        }

        public void Send(byte[] packet)
        {
            lock (bglib) port.Write(packet, 0, packet.Length);
        }

        /// <summary>
        /// Makes the dongle discoverable and connectable, so that the next remote whose button is
        /// pressed connects and raises NewConnection.
        /// </summary>
        public async Task SetupAsync()
        {
            var response = (SetModeEventArgs)await RequestAsync("setmode", bglib.BLECommandGAPSetMode(2, 2));
            if (response.result != 0)
                throw new IOException(string.Format("The dongle refused to become connectable: 0x{0:X4}", response.result));
        }

        /// <summary>The dongle's firmware version, as major.minor.patch.build.</summary>
        public async Task<string> GetVersionAsync()
        {
            var info = (GetInfoEventArgs)await RequestAsync("info", bglib.BLECommandSystemGetInfo());
            return string.Format("{0}.{1}.{2}.{3}", info.major, info.minor, info.patch, info.build);
        }

        /// <summary>
        /// Restarts the dongle, in its firmware update (DFU) mode when dfu is set. It leaves the
        /// serial port as it restarts, so no answer comes.
        /// </summary>
        public Task ResetAsync(bool dfu, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            Send(bglib.BLECommandSystemReset((byte)(dfu ? 1 : 0)));
            return Task.CompletedTask;
        }

        public async Task DisconnectAsync(byte connection)
        {
            await RequestAsync("disconnected " + connection, bglib.BLECommandConnectionDisconnect(connection));
        }

        public async Task DisconnectAllAsync()
        {
            byte[] open;
            lock (connections) open = connections.ToArray();
            foreach (var connection in open)
                await DisconnectAsync(connection);
        }

        /// <summary>Every value of the attributes of this type on the link, in handle order.</summary>
        public async Task<IEnumerable<byte[]>> AttributesReadByTypeAsync(byte connection, byte[] uuid)
        {
            return (await RunAsync(connection, bglib.BLECommandATTClientReadByType(connection, 0x0001, 0xFFFF, uuid))).values;
        }

        public async Task<byte[]> ReadAsync(byte connection, ushort handle)
        {
            var procedure = await RunAsync(connection, bglib.BLECommandATTClientReadByHandle(connection, handle));
            return procedure.values.FirstOrDefault() ?? throw Failed("Reading", handle, procedure);
        }

        /// <summary>Writes the value, acknowledged by the remote unless withoutResponse.</summary>
        public async Task WriteAsync(byte connection, ushort handle, byte[] data, bool withoutResponse = false)
        {
            var procedure = await RunAsync(connection, withoutResponse
                ? bglib.BLECommandATTClientWriteCommand(connection, handle, data)
                : bglib.BLECommandATTClientAttributeWrite(connection, handle, data));
            if (procedure.result.Task.Result != 0)
                throw Failed("Writing", handle, procedure);
        }

        private static IOException Failed(string what, ushort handle, Procedure procedure)
        {
            return new IOException(string.Format("{0} attribute 0x{1:X4} failed: 0x{2:X4}", what, handle, procedure.result.Task.Result));
        }

        private async Task<Procedure> RunAsync(byte connection, byte[] command)
        {
            var procedure = new Procedure();
            lock (procedures) procedures[connection] = procedure;
            try
            {
                Send(command);
                await procedure.result.Task;
                return procedure;
            }
            finally
            {
                lock (procedures) procedures.Remove(connection);
            }
        }

        private Procedure Find(byte connection)
        {
            lock (procedures) return procedures.TryGetValue(connection, out var procedure) ? procedure : null;
        }

        private void Finish(byte connection, ushort result)
        {
            Find(connection)?.result.TrySetResult(result);
        }

        private void OnAttributeResponse(object sender, ResultEventArgs e)
        {
            // A refused command starts no procedure, so its result code ends the wait.
            if (e.result != 0)
                Finish(e.connection, e.result);
        }

        private async Task<object> RequestAsync(string answer, byte[] command)
        {
            var wait = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (waits) waits[answer] = wait;
            Send(command);
            return await wait.Task;
        }

        private void Complete(string answer, object value)
        {
            TaskCompletionSource<object> wait;
            lock (waits)
            {
                if (!waits.TryGetValue(answer, out wait))
                    return;
                waits.Remove(answer);
            }
            wait.TrySetResult(value);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The reader is waited for, so that it cannot read from a port opened after this one.
                port?.Close();
                reader?.Join();
            }
        }
    }
}
