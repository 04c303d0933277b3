using Quarolix.BLED112.CLARC;
using Quarolix.KeyCab.CLARC;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Quarolix.KeyCab;

public class CheckInProcess
{
	[DebuggerStepThrough]
	public static async Task CheckIn(
		IProgress<CheckInProgress>? progress = null,
		CancellationToken cancellationToken = default)
	{
		progress?.Report(new CheckInProgress(CheckInState.WaitingForButton));
		try
		{
			ClarcDeviceInfo deviceInfo;
			KeycabService? service;
			LogCollection logs;

			using (var dongle = new CarelockAceRemoteControlDongle())
			{
				// Set up dongle to have correct characteristics:
				dongle.Attach();
				await dongle.SetupAsync();

				// Wait for a remote control to report its status:
				deviceInfo = await dongle.WaitForDevice(cancellationToken);

				// Connect to the remote control:
				cancellationToken.ThrowIfCancellationRequested();
				service = await KeycabService.CreateAsync(dongle);

				if (service == null)
				{
					// A failed connection is reported as Error but still reaches the disconnect
					// below.
					progress?.Report(new CheckInProgress(CheckInState.Error));
				}
				// Download log records:
				else if (await service.HasKeysOrLogs())
				{
					progress?.Report(new CheckInProgress(CheckInState.DownloadingLogs));
					logs = await DownloadLogs(service);

					// Post logs to TES, and erase remote control only once TES has them:
					progress?.Report(new CheckInProgress(CheckInState.Erasing));
					await Tes.TESConnection.Current.PostLogsAsync(
						logs, cancellationToken);
					var eraseAllTask = service.EraseAll();

					// Show progress meter while waiting for the erase to
					// finish:
					const int TASK_TIME_MS = 5000;
					int progressActual = 50;
					// The meter runs from 50 to 98 in steps of 2, which is 25 passes. Each pass
					// waits at most 200 ms (5000 / 25), so about 5 s in all. Once the erase
					// finishes, WhenAny returns at once and the remaining steps are reported without
					// delay.
					while (progressActual < 100)
					{
						// WhenAny does not throw when a task faults. Failures from erasing
						// surface only at the await below.
						await Task.WhenAny(
							eraseAllTask, Task.Delay(TASK_TIME_MS / 25));
						progress?.Report(new CheckInProgress(CheckInState.Erasing, progressActual));
						progressActual += 2;
					}
					// Only OperationCanceledException is caught, so any other failure here escapes
					// CheckIn.
					await eraseAllTask;

					// The logs are posted:
					progress?.Report(new CheckInProgress(CheckInState.Uploading));

					// Metrics: log remote-unit check-in details:
					await Tes.TESConnection.Current.LogRemoteAsync(
						deviceInfo.Serial,
						true,
						deviceInfo.BatteryLow,
						deviceInfo.BatteryLevel,
						Tes.TESConnection.LogRemoteAction.CheckIn,
						cancellationToken);

					progress?.Report(new CheckInProgress(CheckInState.Done));
				}
				else
				{
					progress?.Report(new CheckInProgress(CheckInState.Done));
				}

				// This disconnect is skipped when an exception leaves the block first.
				await dongle.DisconnectAllAsync();
			}
		}
		catch (OperationCanceledException)
		{
			// Cancellation is reported as Error and not rethrown.
			progress?.Report(new CheckInProgress(CheckInState.Error));
		}
	}

	private static async Task<LogCollection> DownloadLogs(
		KeycabService? service)
	{
		try
		{
			// This download cannot be cancelled by the caller's token.
			var bytes = await service!.DownloadLogs(
				CancellationToken.None, new Progress<int>());
			var logs = LogCollection.FromDownloadedLogs(bytes);

			Trace.TraceInformation("Downloaded logs from remote:");
			Trace.Indent();
			foreach (var log in logs.Logs)
			{
				Trace.TraceInformation(log.ToString());
			}
			Trace.Unindent();
			Trace.Flush();

			return logs;
		}
		catch (Exception)
		{
			// A failed download is passed on, so that the check-in neither posts nor erases and
			// the logs stay on the remote.
			throw;
		}
	}

	public enum CheckInState
	{
		WaitingForButton = 0,
		DownloadingLogs,
		Erasing,
		Uploading,
		Done,
		Error
	};

	public struct CheckInProgress
	{
		public CheckInState state;
		public int progress;
		public CheckInProgress(
			CheckInState state, int? progress = null)
		{
			this.state = state;
			if (!progress.HasValue)
			{
				// -1 means the state carries no percentage. Given values are clamped to 0..100.
				this.progress = -1;
			}
			else if (progress < 0)
			{
				this.progress = 0;
			}
			else if (progress > 100)
			{
				this.progress = 100;
			}
			else
			{
				this.progress = progress ?? -1;
			}
		}
	}
}
