using Quarolix.BLED112.CLARC;
using Quarolix.KeyCab.CLARC;
using Quarolix.KeyCab.Tes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Quarolix.KeyCab.Driver;

public class CheckOutProcess
{
	/// <summary>A line of text for each step of a check-out.</summary>
	public static event Action<string>? Log;

	/// <summary>The teams of the logged-in user.</summary>
	public static async Task<IEnumerable<TeamListResponse.Team>> DownloadGroups(
		CancellationToken cancellationToken = default)
	{
		Log?.Invoke("Downloading the user's teams");
		return await TESConnection.Current.GetTeamsAsync(cancellationToken);
	}

	/// <summary>
	/// Waits for a remote's button, checks it with TES and the remote itself, brings its firmware
	/// up to date, and fills it with the keys of the groups' CareLock ACE locks.
	/// </summary>
	public static async Task CheckOut(
		IEnumerable<TeamListResponse.Team> groups,
		IProgress<Progress>? progress = null,
		CancellationToken cancellationToken = default)
	{
		using var dongle = new CarelockAceRemoteControlDongle();
		try
		{
			dongle.Attach();
			var (deviceInfo, service) = await WaitForKnownRemote(dongle, progress, cancellationToken);

			if (service == null)
			{
				Report(progress, State.Error);
				return;
			}
			if (await service.HasKeysOrLogs())
			{
				// Its keys and logs must be checked in before it can go out again.
				Report(progress, State.ErrorAlreadyCheckedOut);
				return;
			}

			if (deviceInfo.Version != FirmwareHelper.Version)
			{
				Report(progress, State.FirmwareUpdate, 0);
				var updated = await service.UpdateFirmware(FirmwareHelper.Firmware, cancellationToken,
					new Progress<int>(p => Report(progress, State.FirmwareUpdate, p)));
				await service.Reboot();

				// The remote comes back by itself after its reboot; only the one TES cleared may go on.
				var cleared = deviceInfo.Serial;
				await dongle.SetupAsync();
				deviceInfo = await dongle.WaitForDevice(cancellationToken);
				service = await KeycabService.CreateAsync(dongle);
				if (!updated || service == null || deviceInfo.Serial != cleared || deviceInfo.Version != FirmwareHelper.Version)
				{
					Report(progress, State.Error);
					return;
				}
			}

			Report(progress, State.DownloadingKeys, 0);
			var keys = new List<KeyEntry>();
			var teams = groups.ToList();
			for (int i = 0; i < teams.Count; i++)
			{
				var locks = await TESConnection.Current.GetLocksAsync(teams[i].TeamID, cancellationToken);
				keys.AddRange(locks
					.Where(l => l.DeviceType == DeviceType.CareLockACE)
					.Select(l => new KeyEntry(l.TBDNK, l.ValidFrom, l.ValidUntil, l.Address)));
				Report(progress, State.DownloadingKeys, (i + 1) * 100 / teams.Count);
			}
			var collection = new KeyCollection(keys);

			Report(progress, State.TransferingKeys, 0);
			var transferred = await service.TransferKeys(collection.ToByteArray(), cancellationToken,
				new Progress<int>(p => Report(progress, State.TransferingKeys, p)));
			if (!transferred)
			{
				Report(progress, State.Error);
				return;
			}

			Report(progress, State.LoggingCheckout);
			await TESConnection.Current.LogRemoteAsync(
				deviceInfo.Serial,
				true,
				deviceInfo.BatteryLow,
				deviceInfo.BatteryLevel,
				TESConnection.LogRemoteAction.CheckOut,
				cancellationToken);

			Report(progress, State.Done);
		}
		catch (System.IO.IOException)
		{
			// The link to the remote or to TES failed.
			Report(progress, State.Error);
		}
		finally
		{
			await dongle.DisconnectAllAsync();
		}
	}

	/// <summary>
	/// Waits for button presses until a remote comes that TES lists and has not blocked, and
	/// connects to its service.
	/// </summary>
	private static async Task<(ClarcDeviceInfo, KeycabService?)> WaitForKnownRemote(
		CarelockAceRemoteControlDongle dongle,
		IProgress<Progress>? progress,
		CancellationToken cancellationToken)
	{
		while (true)
		{
			Report(progress, State.WaitingForButton);
			await dongle.SetupAsync();
			var deviceInfo = await dongle.WaitForDevice(cancellationToken);

			var remotes = await TESConnection.Current.GetListOfRemotesAsync(cancellationToken);
			var remote = remotes.Where(r => r.SerialNumber == deviceInfo.Serial).ToList();
			if (remote.Any(r => r.IsBlocked))
				Report(progress, State.ErrorBlocked);
			else if (!remote.Any())
				Report(progress, State.ErrorUnknown);
			else
				return (deviceInfo, await KeycabService.CreateAsync(dongle));

			await dongle.DisconnectAllAsync();
		}
	}

	private static void Report(IProgress<Progress>? progress, State state, int value = -1)
	{
		Log?.Invoke(value < 0 ? state.ToString() : $"{state} {value}%");
		progress?.Report(new Progress(state, value));
	}

	public enum State
	{
		WaitingForButton = 0,
		ErrorBlocked,
		ErrorUnknown,
		ErrorAlreadyCheckedOut,
		FirmwareUpdate,
		DownloadingKeys,
		TransferingKeys,
		LoggingCheckout,
		Done,
		Error
	};

	public struct Progress
	{
		public State state;
		/// <summary>0 to 100, or -1 where the state has no percentage.</summary>
		public int progress;

		public Progress(State state, int progress = -1)
		{
			this.state = state;
			this.progress = progress;
		}
	}
}
