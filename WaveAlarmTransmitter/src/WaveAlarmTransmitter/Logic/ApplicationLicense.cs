/*
 * Sends this machine's hardware ID, a licence key and the application name to the licence server
 * as one JSON object, and turns the answer into an OnlineLicense. No answer (null or empty), a
 * JSON null, or unreadable JSON each still return an OnlineLicense carrying only a Message, not an
 * exception.
 */
using System.Text.Json;
using WaveAlarmTransmitter.Models.License;
using WaveAlarmTransmitter.Services;

namespace WaveAlarmTransmitter.Logic
{
    public static class ApplicationLicense
    {
        private const string LicenseServerUrl = "https://www.linkhost.example/php_scripts/activatelicense.php";

        /// <summary>
        /// Asks the licence server for the key of this hardware ID. The key it answers with is
        /// checked like any other, against the server's signature.
        /// </summary>
        public static async Task<OnlineLicense> ActivateLicenseOnline(string HardwareID, string Licensekey, string ApplicationName)
        {
            // The anonymous object's property names become the JSON field names: hardwareID,
            // licenseKey and applicationName.
            var request = JsonSerializer.Serialize(new { hardwareID = HardwareID, licenseKey = Licensekey, applicationName = ApplicationName });
            var answer = await MainService.GetData(LicenseServerUrl, request);
            if (string.IsNullOrEmpty(answer))
            {
                return new OnlineLicense { Message = "No answer from the licence server, the licence was not activated" };
            }
            try
            {
                // Field names match ignoring case; a literal null answer deserializes to null,
                // which the ?? replaces.
                return JsonSerializer.Deserialize<OnlineLicense>(answer, new JsonSerializerOptions { PropertyNameCaseInsensitive = true })
                    ?? new OnlineLicense { Message = "The licence server sent an empty answer" };
            }
            catch (JsonException)
            {
                return new OnlineLicense { Message = "The licence server's answer could not be read" };
            }
        }
    }
}
