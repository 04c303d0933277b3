using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Solbevio.BLE.Events.Connection;

namespace Quarolix.BLED112.CLARC
{
    public class CarelockAceRemoteControlDongle : BLEDongle
    {
        public CarelockAceRemoteControlDongle()
        {
            NewConnection += BLEDongle_NewConnection;
        }

        protected override void Dispose(bool disposing)
        {
            NewConnection -= BLEDongle_NewConnection;

            base.Dispose(disposing);
        }

        /// <summary>The link the last remote arrived on, where KeycabService.CreateAsync finds it.</summary>
        public byte Connection { get; private set; }

        private void BLEDongle_NewConnection(object sender, StatusEventArgs args)
        {
            Connection = args.connection;
        }

        /// <summary>
        /// Completes with the first connection that reports both a serial number and a firmware
        /// version. A cancelled token makes the awaited task throw TaskCanceledException, and a
        /// failed read throws its exception.
        /// </summary>
        public async Task<ClarcDeviceInfo> WaitForDevice(CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<ClarcDeviceInfo>();

            // Async void lambda: an exception from a read is handed to this task, so that it does
            // not escape to the event source. Every connection arriving while subscribed runs this
            // handler, so reads can overlap.
            EventHandler<StatusEventArgs> handler = async (s, args) =>
            {
                try
                {
                    var info = new InformationService(this);
                    string serialNo = await info.GetSerialnumber(args.connection);

                    string fwRev = await info.GetFwRev(args.connection);

                    var battery = await info.GetBattery(args.connection);

                    // Battery state alone is not enough to accept a device; drop the link and restart
                    // the scan so another connection can raise NewConnection.
                    if (fwRev == null || serialNo == null)
                    {
                        await DisconnectAsync(args.connection);
                        await SetupAsync();
                        return;
                    }

                    // TrySetResult so a second connection finishing after the first, or after
                    // cancellation, is ignored.
                    tcs.TrySetResult(new ClarcDeviceInfo()
                    {
                        Serial = serialNo,
                        Version = fwRev,
                        BatteryLevel = battery.level_mV,
                        BatteryLow = battery.is_low,
                        BtAddr = args.address.Reverse().ToArray()
                    });
                }
                catch (Exception x)
                {
                    tcs.TrySetException(x);
                }
            };

            try
            {
                NewConnection += handler;
                using (cancellationToken.Register(() => tcs.TrySetCanceled()))
                {
                    return await tcs.Task;
                }
            }
            finally
            {
                // Unsubscribe on every exit path so later connections do not complete an abandoned
                // task.
                NewConnection -= handler;
            }
        }



    }
}
