/*
 * Tests firmware upload to a remote, a dongle reset into DFU mode followed by a dfu-util run, the
 * CRC routine and characteristic lookup. The dongle tests open their dongle objects in using
 * blocks, so each one closes its serial port before the next opens it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Quarolix.BLED112;
using Quarolix.BLED112.CLARC;
using Xunit;

namespace Quarolix.KeyCab.Tests
{
	[Collection("stand-ins")]
	public class BleTests
	{
		private readonly StandIns standIns;
		public BleTests(StandIns standIns) { this.standIns = standIns; }

		[Fact]
		public async Task FirmwareWithTheRightCrcAndVersionIsTakenAndADamagedImageRefused()
		{
			using (var dongle = new CarelockAceRemoteControlDongle())
			{
				dongle.Attach();
				await dongle.SetupAsync();
				// The wait starts before the button press, because Press only presses once
				// something is waiting for it; the token ends the wait after 15 s.
				var waiting = dongle.WaitForDevice(new CancellationTokenSource(15000).Token);
				standIns.Press("CLARC0101");
				await waiting;
				var service = await KeycabService.CreateAsync(dongle);

				// A 2048-byte zeroed image whose only content is the version text at offset 0x400.
				var image = new byte[2048];
				Encoding.ASCII.GetBytes("2.0.1").CopyTo(image, 0x400);
				var percent = new Recorder<int>();
				Assert.True(await service.UpdateFirmware(image, CancellationToken.None, percent));
				// Polls for up to 15 s until the 100 percent report has been recorded, rather than
				// checking the reports once.
				StandIns.Until(() => percent.Reports.Contains(100));

				// The remote starts the new image when it reboots, and comes back by itself.
				await service.Reboot();
				await dongle.SetupAsync();
				// The remote that reconnects after the reboot must report the version text it was
				// given at 0x400.
				var info = await dongle.WaitForDevice(new CancellationTokenSource(15000).Token);
				Assert.Equal("2.0.1", info.Version);

				service = await KeycabService.CreateAsync(dongle);
				var damaged = (byte[])image.Clone();
				// Zeroes bytes 0x400 to 0x7FF, wiping the version text, so this second upload must
				// return false.
				Array.Clear(damaged, 0x400, 0x400);
				Assert.False(await service.UpdateFirmware(damaged, CancellationToken.None, new Recorder<int>()));
				await dongle.DisconnectAllAsync();
			}
		}

		[Fact]
		public async Task ADongleResetIntoDfuTakesTheShippedFirmware()
		{
			var removed = new TaskCompletionSource<string>();
			var connected = new TaskCompletionSource<string>();
			using var devices = new DeviceEnumeration();
			devices.DongleRemoved += (s, e) => removed.TrySetResult(e.Port);
			devices.DongleConnected += (s, e) => connected.TrySetResult(e.Port);
			var port = Assert.Single(devices.ComPorts);

			using (var dongle = new BLEDongle())
			{
				dongle.Attach();
				Assert.Equal("1.3.1.30", await dongle.GetVersionAsync());
				await dongle.ResetAsync(true, CancellationToken.None);
			}
			// Task.Wait returns false after 15 s without the event, and the assertion message then
			// names the missing event.
			Assert.True(removed.Task.Wait(15000), "DongleRemoved");
			Assert.Equal(port, removed.Task.Result);
			Assert.Empty(devices.ComPorts);

			// Forward slashes keep the path intact when Mono splits the command line; exit code 0
			// means the dongle answered the upload with ok.
			var dfuUtil = Process.Start(new ProcessStartInfo("mono", "dfu-util-static.exe -D ../dongle-fw/out.bin -R")
			{
				WorkingDirectory = Path.Combine(Path.GetDirectoryName(typeof(StandIns).Assembly.Location), "BLE112/dfu-util"),
				UseShellExecute = false
			});
			dfuUtil.WaitForExit();
			Assert.Equal(0, dfuUtil.ExitCode);

			Assert.True(connected.Task.Wait(15000), "DongleConnected");
			Assert.Equal(port, connected.Task.Result);
			using (var dongle = new BLEDongle())
			{
				dongle.Attach();
				Assert.Equal(MainForm.DongleFirmwareVersion, await dongle.GetVersionAsync());
			}
		}

		[Fact]
		public void Crc16IsCcittFromTheGivenStart()
		{
			var data = Encoding.ASCII.GetBytes("123456789");
			// The same nine bytes give different results for start values 0xFFFF and 0x0000, so
			// the start value is used as given.
			Assert.Equal(0x29B1, KeycabService.crc16_compute(data, 0xFFFF));
			Assert.Equal(0x31C3, KeycabService.crc16_compute(data, 0x0000));
		}

		[Fact]
		public void HandleFindsACharacteristicByItsShortIdOnTheBase()
		{
			// Builds a 16-byte id that varies only in byte 12; byte 13 is fixed at 0x2A.
			byte[] Uuid(byte low) => new byte[] { 0x4A, 0x91, 0x93, 0x82, 0x95, 0x76, 0x1C, 0x80, 0xD2, 0x4F, 0x8F, 0x35, low, 0x2A, 0x35, 0xB4 };
			var characteristics = new ServiceEnumerator.CharacteristicCollection
			{
				new ServiceEnumerator.Characteristic { uuid = Uuid(0x25), value_handle = 3 },
				new ServiceEnumerator.Characteristic { uuid = Uuid(0x26), value_handle = 5 }
			};

			// The short id 0x2A26 is placed into the base's bytes 12 and 13, low byte first, so it
			// matches the entry built with 0x26 and returns handle 5; 0x2A27 matches neither entry
			// and gives null.
			Assert.Equal(5, characteristics.Handle(Uuid(0x00), 0x2A26).value_handle);
			Assert.Null(characteristics.Handle(Uuid(0x00), 0x2A27));
		}
	}
}
