/*
 * Exercises check-out from group download to keys written on the remote and the event posted to
 * TES, including the cases that refuse a remote or update its firmware first. A helper downloads
 * the groups, keeps the chosen teams, starts the check-out and presses the remote's button.
 * Another helper rebuilds, from the TES sample data, the key records the remote should then hold.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quarolix.BLED112.CLARC;
using Quarolix.KeyCab.CLARC;
using Quarolix.KeyCab.Driver;
using Quarolix.KeyCab.Tes;
using Xunit;
using State = Quarolix.KeyCab.Driver.CheckOutProcess.State;

namespace Quarolix.KeyCab.Tests
{
	[Collection("stand-ins")]
	public class CheckOutTests
	{
		private readonly StandIns standIns;
		public CheckOutTests(StandIns standIns) { this.standIns = standIns; }

		private async Task<Recorder<CheckOutProcess.Progress>> CheckOut(string serial, string[] teams)
		{
			// Only groups whose TeamID is among the given teams are passed to the check-out.
			var groups = (await CheckOutProcess.DownloadGroups()).Where(g => teams.Contains(g.TeamID)).ToList();
			var progress = new Recorder<CheckOutProcess.Progress>();
			var checkOut = CheckOutProcess.CheckOut(groups, progress, new CancellationTokenSource(30000).Token);
			standIns.Press(serial);
			await checkOut;
			return progress;
		}

		private string[] KeyRecords(params string[] teams)
		{
			// Keeps TesData's team order, not the order of the teams argument, and only
			// CareLockACE locks; each key is the hex of KeyEntry.ToByteArray, with no dashes.
			return standIns.TesData.Where(t => teams.Contains((string)t["id"]))
				.SelectMany(t => ((ArrayList)t["locks"]).Cast<System.Collections.Generic.Dictionary<string, object>>())
				.Where(l => (string)l["DeviceType"] == DeviceType.CareLockACE)
				.Select(l => BitConverter.ToString(new KeyEntry((string)l["TBDNK"], (string)l["ValidFrom"], (string)l["ValidUntil"], (string)l["Address"]).ToByteArray()).Replace("-", ""))
				.ToArray();
		}

		[Fact]
		public async Task CheckOutFillsTheRemoteWithTheChosenTeamsCareLockKeysAndLogsIt()
		{
			var progress = await CheckOut("CLARC0001", new[] { "T1", "T2" });

			// Reports with a non-negative progress value are skipped when taking the last state.
			Assert.Equal(State.Done, progress.Reports.Last(r => r.progress < 0).state);
			Assert.DoesNotContain(progress.Reports, r => r.state == State.FirmwareUpdate);
			var keys = ((ArrayList)standIns.RemoteState("CLARC0001")["keys"]).Cast<string>().ToArray();
			Assert.Equal(3, keys.Length);
			// The remote's keys must match the expected records in content and in order.
			Assert.Equal(KeyRecords("T1", "T2"), keys);

			var logged = standIns.Posted("LockRemoteEvent").Single(e => (string)e["SerialNumber"] == "CLARC0001");
			Assert.Equal("CheckOut", logged["Event"]);
			Assert.Equal("2950", logged["BatteryLevel"]);
			Assert.Equal("0", logged["BatteryStatus"]);
			// LastCheckedOutBy holds the PersonnelID of the login made by the fixture, 1001.
			var remote = (await TESConnection.Current.GetListOfRemotesAsync(CancellationToken.None)).Single(r => r.SerialNumber == "CLARC0001");
			Assert.NotNull(remote.LastCheckedOut);
			Assert.Equal("1001", remote.LastCheckedOutBy);
		}

		[Fact]
		public async Task ARemoteWithOtherFirmwareIsUpdatedBeforeItGetsItsKeys()
		{
			var progress = await CheckOut("CLARC0002", new[] { "T3" });

			var states = progress.Reports.Select(r => r.state).Distinct().ToList();
			// IndexOf gives -1 for an absent state, so the check fails if FirmwareUpdate is
			// missing, comes first, or comes after DownloadingKeys; the message lists the states
			// seen.
			Assert.True(states.IndexOf(State.FirmwareUpdate) > 0 && states.IndexOf(State.FirmwareUpdate) < states.IndexOf(State.DownloadingKeys), string.Join(" ", states));
			Assert.Equal(State.Done, progress.Reports.Last(r => r.progress < 0).state);
			// CLARC0102 starts on 1.1.9 and must end on FirmwareHelper.Version.
			Assert.Equal(FirmwareHelper.Version, standIns.RemoteState("CLARC0002")["version"]);
			Assert.Equal(KeyRecords("T3"), ((ArrayList)standIns.RemoteState("CLARC0002")["keys"]).Cast<string>());
		}

		[Fact]
		public async Task ARemoteOtherThanTheUpdatedOneComingBackGetsNoKeys()
		{
			await TESConnection.Current.RegisterRemoteAsync("CLARC0102", new byte[] { 0xC0, 0xFF, 0xEE, 0x00, 0x01, 0x02 }, true, CancellationToken.None);
			var progress = new Recorder<CheckOutProcess.Progress>();
			var checkOut = CheckOutProcess.CheckOut(await CheckOutProcess.DownloadGroups(), progress, new CancellationTokenSource(30000).Token);
			standIns.Press("CLARC0102");
			// Once the update reaches 100, a different remote is pressed in place of the updated
			// one.
			StandIns.Until(() => progress.Reports.Any(r => r.state == State.FirmwareUpdate && r.progress == 100));
			standIns.Press("CLARC0003");
			await checkOut;

			// The check-out ends in Error, and neither remote gets keys or a check-out event.
			Assert.Equal(State.Error, progress.Reports.Last().state);
			foreach (var serial in new[] { "CLARC0102", "CLARC0003" })
			{
				Assert.Empty((ArrayList)standIns.RemoteState(serial)["keys"]);
				Assert.DoesNotContain(standIns.Posted("LockRemoteEvent"), e => (string)e["SerialNumber"] == serial);
			}

			// The updated remote still comes back: let it connect and go, so that it takes no later test's place.
			using (var dongle = new CarelockAceRemoteControlDongle())
			{
				dongle.Attach();
				await dongle.SetupAsync();
				Assert.Equal("CLARC0102", (await dongle.WaitForDevice(new CancellationTokenSource(15000).Token)).Serial);
				await dongle.DisconnectAllAsync();
			}
		}

		[Fact]
		public async Task ARemoteThatStillHoldsKeysMustBeCheckedInFirst()
		{
			// CLARC0004 still holds a key, so the check-out stops with ErrorAlreadyCheckedOut.
			var progress = await CheckOut("CLARC0004", new[] { "T1" });

			Assert.Equal(State.ErrorAlreadyCheckedOut, progress.Reports.Last().state);
			// Its single key is left as it was.
			Assert.Single((ArrayList)standIns.RemoteState("CLARC0004")["keys"]);
		}

		[Fact]
		public async Task BlockedAndUnknownRemotesAreRefusedAndTheWaitGoesOn()
		{
			// The token has no timeout here; each run ends only by the explicit cancel below.
			foreach (var (serial, refused) in new[] { ("CLARC0003", State.ErrorBlocked), ("CLARC0005", State.ErrorUnknown) })
			{
				var cancel = new CancellationTokenSource();
				var progress = new Recorder<CheckOutProcess.Progress>();
				var checkOut = CheckOutProcess.CheckOut(await CheckOutProcess.DownloadGroups(), progress, cancel.Token);
				standIns.Press(serial);
				StandIns.Until(() => progress.Reports.Any(r => r.state == refused));
				// Returning to WaitingForButton after the refusal shows the wait goes on; only
				// then is the run cancelled.
				StandIns.Until(() => progress.Reports.Last().state == State.WaitingForButton);
				cancel.Cancel();

				// Cancelling during the wait ends the check-out with OperationCanceledException,
				// and the refused remote has no keys.
				await Assert.ThrowsAnyAsync<OperationCanceledException>(() => checkOut);
				Assert.Empty((ArrayList)standIns.RemoteState(serial)["keys"]);
			}
		}
	}
}
