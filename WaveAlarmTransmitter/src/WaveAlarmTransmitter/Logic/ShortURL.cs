/*
 * Shortens a link through a Yourls client, passing the expiration in minutes, and returns the
 * short URL; if the shorten call throws, the error message is logged and an empty string comes
 * back.
 */
using Yourls;

namespace WaveAlarmTransmitter.Logic
{
    internal class ShortURL
    {
        internal static async Task<string> Create(string link, string expirationTimeinMinutes)
        {
            var yourlsClient = new YourlsClient("linkhost.example/u", "YOURLS_SIGNATURE");
            string result = string.Empty;
            
            try
            {
                YourlsClient.urlResponse response = yourlsClient.Shorten(link, expirationTimeinMinutes);
                result = response.shorturl;
            }
            catch (Exception ex)
            {
                ArrivalNetLogging.Logger.LogMessage("[ERROR] Could not create a temporary link. Error " + ex.Message);
            }
            return result;
        }
    }
}
