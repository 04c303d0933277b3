using System.Collections.Generic;
using System.Linq;
using System.Text;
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
			Assert.False(await TESConnection.Current.Login("anna", "wrong"));
			Assert.True(await TESConnection.Current.Login("anna", "north1"));

			// The accepted login's PersonnelID goes into the requests that follow.
			var teams = await TESConnection.Current.GetTeamsAsync(CancellationToken.None);
			Assert.Equal(new[] { "T1", "T2", "T3" }, teams.Select(t => t.TeamID));
		}

		[Fact]
		public void FramesAreReadAcrossReadsAndBytesOutsideThemDropped()
		{
			var request = new RequestData { Type = "RemoteList", Key = "PersonnelID", Value = "1001" };
			var frame = request.GetBytes();
			Assert.Equal(0x02, frame[0]);
			Assert.Equal(0x03, frame[frame.Length - 1]);

			var bytes = new byte[] { 0x41, 0x03 }.Concat(frame).Concat(frame).ToArray();
			var pending = new List<byte>();
			var first = TESConnection.Unframe(pending, bytes.Take(frame.Length).ToArray(), frame.Length);
			Assert.Empty(first);
			var rest = bytes.Skip(frame.Length).ToArray();
			var messages = TESConnection.Unframe(pending, rest, rest.Length).ToList();

			Assert.Equal(2, messages.Count);
			Assert.All(messages, m => Assert.Equal(request.ToString(), System.Xml.Linq.XElement.Parse(m).ToString(System.Xml.Linq.SaveOptions.DisableFormatting)));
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
			Assert.Equal("C0FFEE000006", registration["Bluetooth"]);
			Assert.Equal("1001", registration["PersonnelID"]);
		}
	}
}
