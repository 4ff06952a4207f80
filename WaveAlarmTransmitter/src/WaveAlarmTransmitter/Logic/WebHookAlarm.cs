using ArrivalNetLogging;
using static SettingsEngine.Settings;

namespace WaveAlarmTransmitter.Logic
{
    public static class WebHookAlarm
    {
        private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>POSTs to the webhook URL, which carries the alarm in its query.</summary>
        /// <returns>An [INFO] text when the webhook accepted it, else a [WARNING] one with the reason.</returns>
        public static async Task<string> Send(string url)
        {
            try
            {
                using var response = await Http.PostAsync(url, new StringContent(string.Empty));
                return response.IsSuccessStatusCode
                    ? $"[INFO] Webhook accepted with {(int)response.StatusCode}"
                    : $"[WARNING] Webhook answered {(int)response.StatusCode} {response.ReasonPhrase}";
            }
            catch (Exception e) when (e is HttpRequestException or TaskCanceledException or InvalidOperationException or UriFormatException)
            {
                return "[WARNING] Webhook could not be reached: " + e.Message;
            }
        }
    }

    public class WebhookPolling
    {
        /// <summary>
        /// Every Pollingtime minutes, from now until cancelled: the poll URL of a WebHook account,
        /// the Evalink webhook of an EvalinkWebhook account.
        /// </summary>
        public async Task StartPolling(AlarmTransmission alarmTransmission, CancellationTokenSource cancellationTokenSource)
        {
            var url = alarmTransmission.Type == "EvalinkWebhook"
                ? $"https://talos.evalink.io/api/webhook-integration/incoming/{alarmTransmission.AccountNumber}?header=attachment.message:Polling"
                : alarmTransmission.SecondaryIP;
            while (!cancellationTokenSource.IsCancellationRequested)
            {
                var reply = await WebHookAlarm.Send(url);
                var delivered = reply.StartsWith("[INFO]");
                Logger.LogMessage($"{(delivered ? "[DEBUG]" : "[WARNING]")} Webhook polling of {alarmTransmission.AccountName}: {reply.Substring(reply.IndexOf(']') + 2)}");
                try
                {
                    await Task.Delay(TimeSpan.FromMinutes(alarmTransmission.Pollingtime), cancellationTokenSource.Token);
                }
                catch (TaskCanceledException)
                {
                    return;
                }
            }
        }
    }
}
