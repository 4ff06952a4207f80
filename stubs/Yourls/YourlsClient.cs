// Stand-in for the YOURLS client library, which no package serves: the members ShortURL calls,
// asking a YOURLS server's API (yourls-api.php) for a short link that expires after a number of
// minutes (the expiry plugin's clock mode).
using System.Net.Http;
using System.Text.Json;

namespace Yourls
{
    public class YourlsClient
    {
        private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(10) };
        private readonly string host;
        private readonly string signature;

        /// <param name="host">The YOURLS server and path, without scheme, e.g. "example.org/u".</param>
        /// <param name="signature">The API signature token.</param>
        public YourlsClient(string host, string signature)
        {
            this.host = host;
            this.signature = signature;
        }

        public urlResponse Shorten(string url, string expirationInMinutes)
        {
            var request = $"https://{host}/yourls-api.php?signature={Uri.EscapeDataString(signature)}&action=shorturl&format=json"
                + $"&url={Uri.EscapeDataString(url)}&expiry=clock&age={Uri.EscapeDataString(expirationInMinutes)}&mod=min";
            using var response = Http.GetAsync(request).GetAwaiter().GetResult();
            var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            var answer = JsonSerializer.Deserialize<urlResponse>(body) ?? throw new InvalidDataException("Empty answer from " + host);
            if (string.IsNullOrEmpty(answer.shorturl))
            {
                throw new InvalidDataException(answer.message ?? "No short link in the answer of " + host);
            }
            return answer;
        }

        public class urlResponse
        {
            public string status { get; set; }
            public string message { get; set; }
            public string shorturl { get; set; }
        }
    }
}
