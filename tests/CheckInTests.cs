/*
 * Runs check-ins against remotes with known contents and checks the states reported, the records
 * posted to TES and what stays on each remote. Most cases go through a helper that starts the
 * check-in, presses the button and returns the distinct states. A last test feeds hand-built
 * 16-byte records to LogCollection to show how opens and closes are paired.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quarolix.KeyCab.CLARC;
using Xunit;
using State = Quarolix.KeyCab.CheckInProcess.CheckInState;

namespace Quarolix.KeyCab.Tests
{
	[Collection("stand-ins")]
	public class CheckInTests
	{
		private readonly StandIns standIns;
		public CheckInTests(StandIns standIns) { this.standIns = standIns; }

		/// <summary>
		/// The check-in is started before the press so that something is waiting for the button;
		/// the 30 s token bounds the whole run.
		/// </summary>
		private async Task<State[]> CheckIn(string serial)
		{
			var progress = new Recorder<CheckInProcess.CheckInProgress>();
			var checkIn = CheckInProcess.CheckIn(progress, new CancellationTokenSource(30000).Token);
			standIns.Press(serial);
			await checkIn;
			// Distinct keeps each state at its first appearance, so the array gives the order in
			// which states were entered.
			return progress.Reports.Select(r => r.state).Distinct().ToArray();
		}

		[Fact]
		public async Task CheckInPostsTheRemotesLogsThenErasesIt()
		{
			var states = await CheckIn("CLARC0100");

			Assert.Equal(new[] { State.WaitingForButton, State.DownloadingLogs, State.Erasing, State.Uploading, State.Done }, states);
			// Joins the nine fields of each posted LockMessage with spaces so that each record can
			// be compared as one string.
			var messages = standIns.Posted("LockMessage").Select(m => string.Join(" ", new[] { "LockTime", "DeviceAddress", "Event", "Result", "ResultCode", "BatteryStatus", "BatteryCode", "CurrentDraw", "Temperature" }.Select(k => m[k]))).ToArray();
			// CLARC0100 holds eight records but yields three messages: the open of A30000000003 is
			// followed by a new start and is dropped.
			Assert.Equal(new[]
			{
				"20260609101320 A10000000001 1 0 0 2900 1 100 20",
				"20260609101424 A20000000002 0 1 0 0 0 0 0",
				"20260609101632 A40000000004 0 0 2 2880 0 90 -5"
			}, messages);
			var checkedIn = standIns.Posted("LockRemoteEvent").Single(e => (string)e["SerialNumber"] == "CLARC0100");
			Assert.Equal("CheckIn", checkedIn["Event"]);
			Assert.Equal("1", checkedIn["BatteryStatus"]);
			// After a successful check-in, both the remote's keys and its logs are empty.
			Assert.Empty((ArrayList)standIns.RemoteState("CLARC0100")["keys"]);
			Assert.Empty((ArrayList)standIns.RemoteState("CLARC0100")["logs"]);
		}

		[Fact]
		public async Task ARemoteThatHoldsNothingGoesStraightToDone()
		{
			Assert.Equal(new[] { State.WaitingForButton, State.Done }, await CheckIn("CLARC0005"));
			Assert.DoesNotContain(standIns.Posted("LockRemoteEvent"), e => (string)e["SerialNumber"] == "CLARC0005");
		}

		[Fact]
		public async Task LogsThatDoNotReachTesStayOnTheRemote()
		{
			// Cancelled while the logs go to TES:
			var cancel = new CancellationTokenSource();
			// Then runs inside Report, so the token is cancelled as soon as the Erasing state is
			// reported, before the check-in can go on.
			var progress = new Recorder<CheckInProcess.CheckInProgress> { Then = r => { if (r.state == State.Erasing) cancel.Cancel(); } };
			var checkIn = CheckInProcess.CheckIn(progress, cancel.Token);
			standIns.Press("CLARC0004");
			await checkIn;
			Assert.Equal(State.Error, progress.Reports.Last().state);
			// Both of CLARC0004's log records are still on the remote after the cancelled run.
			Assert.Equal(2, ((ArrayList)standIns.RemoteState("CLARC0004")["logs"]).Count);

			// A log record that cannot be read:
			await Assert.ThrowsAnyAsync<ArgumentException>(() => CheckIn("CLARC0103"));
			Assert.Equal(2, ((ArrayList)standIns.RemoteState("CLARC0103")["logs"]).Count);
			// The failure happens before anything is posted, so TES gets no check-in event for the
			// remote.
			Assert.DoesNotContain(standIns.Posted("LockRemoteEvent"), e => (string)e["SerialNumber"] == "CLARC0103");
		}

		[Fact]
		public void LogsPairAnOpenWithItsCloseOrTimeOutAndDropTheRest()
		{
			// Record layout: a little-endian time in bytes 0 to 3, the given middle bytes from
			// byte 4, and the type at byte 12.
			byte[] Record(uint time, byte type, params byte[] middle)
			{
				var record = new byte[16];
				BitConverter.GetBytes(time).CopyTo(record, 0);
				middle.CopyTo(record, 4);
				record[12] = type;
				return record;
			}

			var logs = LogCollection.FromDownloadedLogs(new[]
			{
				Record(10, 3, 1, 0, 2, 0, 3, 4, 5),             // a close with nothing open
				Record(20, 1, 6, 5, 4, 3, 2, 1),                // an open that the next open replaces
				Record(30, 2, 0x0C, 0x0B, 0x0A, 9, 8, 7),
				Record(40, 9),                                  // an unknown type
				Record(50, 3, 0x78, 0, 0xAC, 0x0D, 7, 2, 0xF6)  // 120 mA, 3500 mV, result 7, code 2, -10 C
			}).Logs.ToList();

			// Only the open at 20 after the ignored close, then replaced by the open at 30, pairs
			// with the close at 50; the unknown type is dropped.
			var log = Assert.Single(logs);
			// LockTime comes from the open, as seconds since 1970: 30 s, not the close's 50.
			Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 30), log.LockTime);
			// The six address bytes of the open are stored in reverse: 0x0C, 0x0B, 0x0A, 9, 8, 7
			// becomes 7, 8, 9, 0x0A, 0x0B, 0x0C.
			Assert.Equal(new byte[] { 7, 8, 9, 0x0A, 0x0B, 0x0C }, log.DeviceAddress);
			Assert.Equal(0, log.Event);
			Assert.Equal(0, log.Result);
			// From the close's bytes: 0x78, 0x00 is 120; 0xAC, 0x0D is 0x0DAC = 3500; 7 and 2
			// follow; 0xF6 read as signed is -10.
			Assert.Equal(new[] { 120, 3500, 7, 2, -10 }, new[] { log.CurrentDraw, log.BatteryStatus, log.ResultCode, log.BatteryCode, log.Temperature });
		}
	}
}
