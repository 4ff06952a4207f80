using ArrivalNetLogging;
using Microsoft.Extensions.Hosting;
using static SettingsEngine.Settings;
using System;
using System.Threading;
using System.Threading.Tasks;
using WaveAlarmTransmitter.Logic;
using WaveCommunicator;

namespace WaveAlarmTransmitter.Services
{
	public class DeleteExpiredUsers : IHostedService
	{
		private CancellationTokenSource timerCancellation = new CancellationTokenSource();
		private Task backgroundTask;

		public async Task StartAsync(CancellationToken ct)
		{
			// The loop is started but not awaited, so host startup is not held up for days until
			// the first Monday.
			backgroundTask = RunScheduledDeleteUsersAsync(timerCancellation.Token);
			await Task.CompletedTask;
		}

		public async Task StopAsync(CancellationToken ct)
		{
			// Cancelling first wakes the pending delay so the awaited task below finishes
			// promptly.
			timerCancellation.Cancel();
			if (backgroundTask != null)
			{
				try
				{
					await backgroundTask; // Wait for the background task to complete gracefully
				}
				catch (OperationCanceledException)
				{
					// Expected exception when cancellation is requested
				}
			}
		}

		private async Task RunScheduledDeleteUsersAsync(CancellationToken token)
		{
			while (!token.IsCancellationRequested)
			{
				DateTime now = DateTime.Now;
				DayOfWeek targetDay = DayOfWeek.Monday;

				// calculate the next Monday at 3 AM
				int daysUntilTarget = (int)targetDay - (int)now.DayOfWeek;
				// Adding 7 before the modulo keeps the result in 0..6; from Wednesday, 1 - 3 = -2
				// becomes 5 days.
				daysUntilTarget = (daysUntilTarget + 7) % 7; // make sure it's not negative

				// if today is that day, but it's already past 3 AM, schedule it next week
				if (daysUntilTarget == 0 && now.TimeOfDay > new TimeSpan(3, 0, 0))
				{
					daysUntilTarget = 7;
				}

				// Local time is used, so across a daylight-saving change the delay can be an hour
				// off the wall-clock 3 AM.
				DateTime nextRun = now.Date.AddDays(daysUntilTarget).AddHours(3); // next Monday at 3 AM
				TimeSpan delay = nextRun - now;

				try
				{
					await Task.Delay(delay, token);
				}
				catch (TaskCanceledException)
				{
					break;
				}

				if (!token.IsCancellationRequested)
				{
					// Any failure in one run is logged so the weekly loop keeps going; the next
					// attempt is a week later.
					try
					{
						await DeleteUsers();
					}
					catch (Exception e)
					{
						Logger.LogMessage($"[ERROR] Deleting expired users failed: {e.Message}");
					}
				}
			}
		}

		private async Task DeleteUsers()
		{
			// One connection is opened per transmission entry in the shared settings; an exception
			// in one entry is logged and the run goes on with the rest.
			foreach (var alarmTransmitter in MainService.allSettings.AlarmTransmission)
			{
				try
				{
					using WaveEventHandler waveEventHandler = new WaveEventHandler(alarmTransmitter.WaveSystemID, alarmTransmitter.WaveUser, alarmTransmitter.WavePassword, 10, "nxvms.com");
					await CreateWave.DeleteExpiredTemporaryUsers(waveEventHandler);
				}
				catch (Exception e)
				{
					Logger.LogMessage($"[ERROR] Deleting expired users of account {alarmTransmitter.AccountName} failed: {e.Message}");
				}
			}
		}
	}
}
