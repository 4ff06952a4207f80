/*
 * Runs a background loop that wakes just after each minute boundary and reads every alarm
 * transmission setting. For each account whose weekday or weekend schedule applies, it compares
 * that minute with the account's disarm and arm times. On a match it connects to Wave with the
 * account's credentials and picks the v4 rule API or the older event-rule API from the reported
 * version. It then switches three comment-tagged rules and posts an ARM or DISARM event.
 * StartAsync launches the loop and StopAsync cancels it and waits for it to end.
 */
using ArrivalNetLogging;
using SettingsEngine;
using WaveCommunicator;
using WaveAlarmTransmitter.Services;
using Wave_API_Communicator.Models.HttpEvent;
using Wave_API_Communicator.Models;
using Microsoft.Extensions.Hosting;
using Wave_API_Communicator.Models.v4;
using static SettingsEngine.Settings;
// Models, HttpEvent and v4 each name an Event; the buttons' generic event is the HttpEvent one.
using Event = Wave_API_Communicator.Models.HttpEvent.Event;

public class ArmDisarmService : IHostedService
{
    /// <summary>
    /// Linked to the host's start token, so either host cancellation or StopAsync ends the loop; it
    /// and _backgroundTask are assigned together.
    /// </summary>
    private CancellationTokenSource? _cts;
    private Task? _backgroundTask;
    public Task StartAsync(CancellationToken cancellationToken)
    {
        _cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        // Not awaited, so host startup is not held up by the endless loop; StopAsync is where the
        // task is observed.
        _backgroundTask = StartAlarmSchedulerAsync(_cts.Token);
        return Task.CompletedTask;
    }

    public async Task StopAsync(CancellationToken cancellationToken)
    {
        if (_cts != null)
        {
            _cts.Cancel();
            try
            {
                // Cancellation surfaces here as the OperationCanceledException thrown by
                // Task.Delay and is ignored. Any other exception that escaped the loop, such as
                // one from reading settings, is logged here.
                await _backgroundTask!;
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                Logger.LogMessage($"[ERROR] Arm/Disarm Service stopped with exception: {ex}");
            }
        }
    }

    private async Task StartAlarmSchedulerAsync(CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            var now = DateTime.Now;
            // Example: at 10:15:42.300 nextMinute is 10:16:00 and delay is 17.700 s plus 50 ms.
            // The margin makes the wake land just past the boundary.
            var nextMinute = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0).AddMinutes(1);
            var delay = nextMinute - now + TimeSpan.FromMilliseconds(50);
            if (delay.TotalMilliseconds > 0)
                await Task.Delay(delay, token);

            now = DateTime.Now;
            // If the wake is more than a second off the target, for instance after a clock change,
            // the next boundary is recomputed from the real time and waited for once more.
            if (Math.Abs((now - nextMinute).TotalSeconds) > 1)
            {
                nextMinute = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0).AddMinutes(1);
                delay = nextMinute - now + TimeSpan.FromMilliseconds(50);
                if (delay.TotalMilliseconds > 0)
                    await Task.Delay(delay, token);
            }

            // Passes the computed boundary rather than DateTime.Now, so matching sees a whole
            // minute with zero seconds.
            await ProcessAlarmsAsync(nextMinute);
        }
    }

    private async Task ProcessAlarmsAsync(DateTime now)
    {
        // Process all alarms
        List<AlarmTransmission> allAlarms = MainService.GetAllSettings(false).AlarmTransmission;

        foreach (AlarmTransmission alarmTransmission in allAlarms)
        {
            // WeekendDays holds dates as strings and is matched against ToShortDateString. It
            // therefore depends on the current culture's short date format, and a listed date
            // counts as a weekend even on a weekday.
            bool isWeekend = now.DayOfWeek == DayOfWeek.Saturday || now.DayOfWeek == DayOfWeek.Sunday ||
                             alarmTransmission.WeekendDays.Contains(now.ToShortDateString());
            // Example: on a Saturday with WeekendDisarm false, the account is skipped even if
            // WeekdayDisarm is true.
            bool handleCondition = (alarmTransmission.WeekdayDisarm && !isWeekend) || (alarmTransmission.WeekendDisarm && isWeekend);

            if (handleCondition)
            {
                // A failing account is logged and skipped, so the others and the next minutes still run.
                try
                {
                    await HandleAlarmActions(alarmTransmission, now, isWeekend);
                }
                catch (Exception e)
                {
                    Logger.LogMessage($"[ERROR] Arming or disarming account {alarmTransmission.AccountName} failed: {e.Message}");
                }
            }
        }
    }

    private async Task HandleAlarmActions(AlarmTransmission alarmTransmission, DateTime now, bool isWeekend)
    {
        var disarmTime = isWeekend ? alarmTransmission.WeekendDisarmTime : alarmTransmission.WeekdayDisarmTime;
        var armTime = isWeekend ? alarmTransmission.WeekendArmTime : alarmTransmission.WeekdayArmTime;

        // Only hour and minute are compared. If disarm and arm times are equal, both blocks run in
        // the same minute, disarm first.
        if (now.Hour == disarmTime.Hour && now.Minute == disarmTime.Minute)
        {
            Logger.LogMessage($"[INFO] Disarming account {alarmTransmission.AccountName}");
            using (WaveEventHandler waveCommunicator = new(
               alarmTransmission.WaveSystemID,
               alarmTransmission.WaveUser,
               alarmTransmission.WavePassword))
            {
                string waveApiVersion = await waveCommunicator.GetApiVersion();
                // Any other version string takes the legacy branch.
                if (waveApiVersion.ToLower() == "v4")
                {
                    List<Rule> eventrules = await waveCommunicator.GetRulesv4Async("");
                    // The v4 helper takes an enable flag and the legacy one a disable flag, so the
                    // booleans are inverted between branches. Both leave the same state: disarming
                    // turns off the alarm rule and disarm button and turns on the arm button.
                    await DisableEnableRulev4(waveCommunicator, $"{alarmTransmission.AccountName}_ALARMRULE", false, eventrules);
                    await DisableEnableRulev4(waveCommunicator, $"{alarmTransmission.AccountName}_BUTTON_ARM", true, eventrules);
                    await DisableEnableRulev4(waveCommunicator, $"{alarmTransmission.AccountName}_BUTTON_DISARM", false, eventrules);
                    await waveCommunicator.CreateEventAsync(new Event { caption = $"{alarmTransmission.AccountName}_DISARM" });
                }
                else
                {

                    List<FullEvent> eventrules = await waveCommunicator.GetEventRulesAsync();
                    await DisableEnableRule(waveCommunicator, $"{alarmTransmission.AccountName}_ALARMRULE", true, eventrules);
                    await DisableEnableRule(waveCommunicator, $"{alarmTransmission.AccountName}_BUTTON_ARM", false, eventrules);
                    await DisableEnableRule(waveCommunicator, $"{alarmTransmission.AccountName}_BUTTON_DISARM", true, eventrules);
                    await waveCommunicator.CreateEventAsync(new Event { caption = $"{alarmTransmission.AccountName}_DISARM" });
                }

            }

        }

        if (now.Hour == armTime.Hour && now.Minute == armTime.Minute)
        {
            // Skips exactly one arm. The flag is cleared on the settings object and
            // MainService.SaveSettings is awaited, so the following scheduled arm proceeds.
            if (alarmTransmission.BlockNextArm)
            {
                Logger.LogMessage($"[INFO] Arming account {alarmTransmission.AccountName} was blocked");
                alarmTransmission.BlockNextArm = false;
                await MainService.SaveSettings();
                return;
            }
            Logger.LogMessage($"[INFO] Arming account {alarmTransmission.AccountName}");
            using (WaveEventHandler waveCommunicator = new(
               alarmTransmission.WaveSystemID,
               alarmTransmission.WaveUser,
               alarmTransmission.WavePassword))
            {
                string waveApiVersion = await waveCommunicator.GetApiVersion();
                if (waveApiVersion.ToLower() == "v4")
                {
                    List<Rule> eventrules = await waveCommunicator.GetRulesv4Async("");
                    // Arming is the mirror of disarming: alarm rule and disarm button on, arm
                    // button off.
                    await DisableEnableRulev4(waveCommunicator, $"{alarmTransmission.AccountName}_ALARMRULE", true, eventrules);
                    await DisableEnableRulev4(waveCommunicator, $"{alarmTransmission.AccountName}_BUTTON_ARM", false, eventrules);
                    await DisableEnableRulev4(waveCommunicator, $"{alarmTransmission.AccountName}_BUTTON_DISARM", true, eventrules);
                    await waveCommunicator.CreateEventAsync(new Event { caption = $"{alarmTransmission.AccountName}_ARM" });
                }
                else
                {

                    List<FullEvent> eventrules = await waveCommunicator.GetEventRulesAsync();
                    await DisableEnableRule(waveCommunicator, $"{alarmTransmission.AccountName}_ALARMRULE", false, eventrules);
                    await DisableEnableRule(waveCommunicator, $"{alarmTransmission.AccountName}_BUTTON_ARM", true, eventrules);
                    await DisableEnableRule(waveCommunicator, $"{alarmTransmission.AccountName}_BUTTON_DISARM", false, eventrules);
                    await waveCommunicator.CreateEventAsync(new Event { caption = $"{alarmTransmission.AccountName}_ARM" });
                }
            }
        }

    }
    /// <summary>
    /// Every event whose comment matches is toggled, so duplicates all change and no match changes
    /// nothing. The result is always true and the callers ignore it.
    /// </summary>
    private async Task<bool> DisableEnableRule(WaveEventHandler waveEventHandler, string comment, bool disable, List<FullEvent> fullEvents)
    {

        foreach (FullEvent fullEvent in fullEvents)
        {
            if (fullEvent.Event.comment == comment)
            {
                await waveEventHandler.SetRuleAsync(disable, fullEvent.Event.id);
            }
        }
        return true;
    }

    /// <summary>
    /// Same matching as the legacy helper, applied to v4 rules, with true meaning the rule is
    /// enabled.
    /// </summary>
    private static async Task<bool> DisableEnableRulev4(WaveEventHandler waveEventHandler, string comment, bool enable, List<Rule> rules)
    {

        foreach (Rule rule in rules)
        {
            if (rule.comment == comment)
            {
                await waveEventHandler.SetRule_v4Async(enable, rule.id);
            }
        }
        return true;
    }
}
