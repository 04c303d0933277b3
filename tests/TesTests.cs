/*
 * Checks the TES connection: login refusal and acceptance, that a late reply to a cancelled
 * request is not taken as the answer to the next request, and that a registered remote shows up in
 * the remote list and in the posted registrations.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quarolix.KeyCab.Tes;
using Xunit;

namespace Quarolix.KeyCab.Tests
{
	[Collection("stand-ins")]
	public class TesTests
	{
		private readonly StandIns standIns;
		public TesTests(StandIns standIns) { this.standIns = standIns; }

		[Fact]
		public async Task LoginIsRefusedForAWrongPasswordAndAcceptedForTheRightOne()
		{
			// A wrong password gives false; the right one then gives true on the same connection.
			Assert.False(await TESConnection.Current.Login("anna", "wrong"));
			Assert.True(await TESConnection.Current.Login("anna", "north1"));

			// The accepted login's PersonnelID goes into the requests that follow.
			var teams = await TESConnection.Current.GetTeamsAsync(CancellationToken.None);
			Assert.Equal(new[] { "T1", "T2", "T3" }, teams.Select(t => t.TeamID));
		}

		[Fact]
		public async Task AReplyToACancelledRequestDoesNotAnswerTheNextOne()
		{
			var cancel = new CancellationTokenSource();
			var nextSent = new ManualResetEventSlim();
			Action<string> log = line =>
			{
				// A line logged on sending while the token is already cancelled signals that the
				// next request has gone out.
				if (line.StartsWith("TES -> ") && cancel.IsCancellationRequested)
					nextSent.Set();
				else if (line.StartsWith("TES <- ") && !cancel.IsCancellationRequested)
				{
					// The teams' reply has come: its caller stops waiting, and another request goes out before it is handed on.
					cancel.Cancel();
					// Blocks the thread that logged the reply for up to 5 s, so the reply is
					// handed on only after the next request has been sent.
					nextSent.Wait(5000);
				}
			};
			TESConnection.Log += log;
			try
			{
				await Assert.ThrowsAnyAsync<OperationCanceledException>(() => TESConnection.Current.GetTeamsAsync(cancel.Token));
				// The remote list must be the answer to this request, shown by its containing
				// CLARC0001, not the teams reply that arrived late.
				var remotes = await TESConnection.Current.GetListOfRemotesAsync(new CancellationTokenSource(5000).Token);
				Assert.Contains(remotes, r => r.SerialNumber == "CLARC0001");
			}
			finally
			{
				TESConnection.Log -= log;
			}
		}

		[Fact]
		public async Task RegisteredRemoteJoinsTheRemoteList()
		{
			var before = await TESConnection.Current.GetListOfRemotesAsync(CancellationToken.None);
			Assert.DoesNotContain(before, r => r.SerialNumber == "CLARC0006");

			await TESConnection.Current.RegisterRemoteAsync("CLARC0006", new byte[] { 0xC0, 0xFF, 0xEE, 0x00, 0x00, 0x06 }, true, CancellationToken.None);

			var after = await TESConnection.Current.GetListOfRemotesAsync(CancellationToken.None);
			Assert.Contains(after, r => r.SerialNumber == "CLARC0006" && !r.IsBlocked);
			var registration = standIns.Posted("RegisterLockRemote").Single(p => (string)p["SerialNumber"] == "CLARC0006");
			// The six address bytes are posted as twelve uppercase hex digits, and the PersonnelID
			// is that of the accepted login.
			Assert.Equal("C0FFEE000006", registration["Bluetooth"]);
			Assert.Equal("1001", registration["PersonnelID"]);
		}
	}
}
