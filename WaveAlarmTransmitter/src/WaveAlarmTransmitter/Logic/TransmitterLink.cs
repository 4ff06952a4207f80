/*
 * Creates an alarm transmission link according to its link type. For "Remote camera" it posts a
 * form to a PHP script and returns the response body. The form carries the Wave credentials,
 * system, server and camera details, a playback start position, the current local time and the
 * link expiration. Other link types, and any failure, yield an empty string, with failures logged
 * as a warning.
 */
using SettingsEngine;
using System.Net.Http;
using WaveCommunicator.Models;

namespace WaveAlarmTransmitter.Logic
{
    public class TransmitterLink
    {
        public static async Task<string> Create(Settings.AlarmTransmission alarmTransmission, string systemID, string serverName, WaveData waveData, int preAlarmSeconds)
        {
            try
            {
                switch (alarmTransmission.LinkType)
                {
                    // Local camera needs no request here, so it leaves the switch and reaches the
                    // empty-string return.
                    case "Local camera":

                        break;
                    case "Remote camera":
                        DateTime now = DateTime.Now;
                        // Starts playback preAlarmSeconds before now, so the footage opens just
                        // before the alarm.
                        now = now.AddSeconds(-preAlarmSeconds);
                        // The shifted time is converted to UTC before DateCalculations.Epoch turns
                        // it into the startpos value.
                        string startPos = DateCalculations.Epoch(now.ToUniversalTime()).ToString();
                        using (HttpClient client = new HttpClient())
                        {
                            var values = new FormUrlEncodedContent(new[]
                            {
                        new KeyValuePair<string, string>("username", alarmTransmission.WaveUser),
                        new KeyValuePair<string, string>("password", alarmTransmission.WavePassword),
                        new KeyValuePair<string, string>("systemID", systemID),
                        new KeyValuePair<string, string>("servername",serverName),
                        new KeyValuePair<string, string>("cameraID", waveData.CameraID),
                        new KeyValuePair<string, string>("cameraname", waveData.CameraName),
                        new KeyValuePair<string, string>("startpos", startPos),
                        new KeyValuePair<string, string>("added", $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}"),
                        new KeyValuePair<string, string>("expiration", alarmTransmission.LinkExpiration.ToString())
                    });

                            var url = "https://www.linkhost.example/php_scripts/createalarmtransmitterlink.php";

                            var response = await client.PostAsync(url, values);
                            // A non-success status throws, which the catch below turns into a
                            // logged warning and an empty result.
                            response.EnsureSuccessStatusCode();

                            var mediaId = await response.Content.ReadAsStringAsync();
                            return mediaId;
                        }
                }
            }
            catch (Exception)
            {
                // The exception details are not written to the log.
                ArrivalNetLogging.Logger.LogMessage("[WARNING] Could not create a remote link");
            }
            return string.Empty;
        }
    }
}
