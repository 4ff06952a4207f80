/*
 * Wraps the REST API of a video management server. The server is reached either directly by host
 * and port or, when the configured name contains a GUID, through a cloud relay host. The
 * constructor builds one HttpClient with a base address. Most public methods then build an
 * endpoint from the negotiated API version, send it through GetDataFromApiAsync, and turn the
 * reply into a model through GetApiResult and JsonHelper. GetDataFromApiAsync holds the retry
 * policy, signs in again on a 401 through UpdateLoginInfoInternal, and keeps a preferred host that
 * later requests start from. The bearer token, cached API version, preferred host and device list
 * are instance state shared by all calls, and layout edits run as a change, then a re-read, an
 * optimize step and a PUT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Wave_API_Communicator;
using Wave_API_Communicator.Logic;
using Wave_API_Communicator.Models;

namespace WaveCommunicator
{
    /// <summary>
    /// One instance serves one server or cloud system, and which kind it is gets decided once in
    /// the constructor. The instance owns the main HttpClient and releases it on Dispose.
    /// </summary>
    public class WaveEventHandler : IDisposable
    {
        /// <summary>
        /// Holds the last session returned by the direct-server sign-in. Only its token and
        /// lifetime are copied into tokenresponse, which is what requests actually use.
        /// </summary>
        private LoginInfo? loginInfo;
        /// <summary>
        /// Set in the constructor when a GUID is found in the server name. It selects cloud token
        /// sign-in over local session sign-in, and it enables the relay-host fallback during
        /// retries.
        /// </summary>
        private bool isCloudConnection;
        /// <summary>
        /// Becomes true only when CheckEssentialParameters finds server name, user name and
        /// password all non-empty. No code here sets it back to false.
        /// </summary>
        public bool isSettingsvalid;
        /// <summary>
        /// After construction this holds the bare GUID string for cloud systems. For direct servers
        /// it holds the host:port or URL form that the base address was built from.
        /// </summary>
        private string computerName = string.Empty;
        internal string userName = string.Empty;
        internal string password = string.Empty;
        private bool _disposed = false;

        /// <summary>
        /// Lets numbers arrive as JSON strings and writes them as strings. In this class only the
        /// cloud systems list and the cloud token reply are read with these options; every other
        /// call uses default serializer settings.
        /// </summary>
        private JsonSerializerOptions JSONoptions = new JsonSerializerOptions
        {
            NumberHandling =
                JsonNumberHandling.AllowReadingFromString |
                JsonNumberHandling.WriteAsString
        };
        /// <summary>
        /// Replaced in the constructor when the settings are valid. If they are not, this default
        /// client keeps a null BaseAddress, so every API call fails early with the "base address is
        /// null" result.
        /// </summary>
        internal HttpClient client = new HttpClient();
        /// <summary>
        /// Legacy endpoint whose reply feeds the digest value placed in media links by
        /// GetCameraLinkAsync.
        /// </summary>
        private string nonceURL = "api/getNonce";
        /// <summary>
        /// Cache for GetApiVersion. An empty value means the version has not been resolved yet;
        /// once set, it is kept for the life of the instance.
        /// </summary>
        private string apiVersion = string.Empty;

        /// <summary>
        /// Shared bearer token for every request built in GetDataFromApiAsync and for the request
        /// in GetCloudSystemsAsync. Only UpdateLoginInfoInternal replaces or refills it.
        /// </summary>
        private TokenResponse tokenresponse = new TokenResponse();

        //---------------------------------------------------------------------
        // Cloud URL Optimization Variables
        //---------------------------------------------------------------------
        private string _originalRelayHost;   // original/safe host (e.g. "id.relay.vmsproxy.com")
        /// <summary>
        /// The host each request attempt is built from, including the port for direct servers. It
        /// moves to a redirect target or back to the generic relay host, and it is read and written
        /// only under _hostLock.
        /// </summary>
        private string _currentBestHost;     // current preferred host
        /// <summary>
        /// Guards _currentBestHost, because concurrent calls and the retry callback may read and
        /// write it at the same time.
        /// </summary>
        private readonly object _hostLock = new object();  // thread-safe updates

        private string domain = string.Empty;
        /// <summary>
        /// Used for the HttpClient timeout at construction, for the Polly timeout of each call, and
        /// for the cancellation sources of the cloud calls.
        /// </summary>
        internal int timeoutInSeconds = 10;
        /// <summary>
        /// Receives every log line. When it is unset, LogMessage drops messages silently.
        /// </summary>
        public Func<string, Task>? OnWaveLogMessage { get; set; }
        /// <summary>
        /// Device cache written by GetDevicesAsync, including its server filtering and name
        /// sorting, and read by GetDeviceLogicIDAsync.
        /// </summary>
        private List<WaveDevices> waveDevices = new List<WaveDevices>();
        /// <summary>
        /// Replaced by a new self-cancelling source on each cloud token or cloud systems call, so
        /// it only ever refers to the most recent one.
        /// </summary>
        public CancellationTokenSource cancellationToken = new CancellationTokenSource();

        public WaveEventHandler(string computerName, string userName, string password, int defaultTimeoutSeconds = 10, string domain = "nxvms.com")
        {
            this.computerName = computerName;
            this.userName = userName;
            this.password = password;
            this.domain = domain;
            // Must run before the client below is built, because that client reads
            // timeoutInSeconds for its Timeout.
            SetTimeout(defaultTimeoutSeconds);

            // When the server name or any credential is missing, no client with a base address is
            // built, and the instance can only produce failure results and log messages.
            if (CheckEssentialParameters())
            {

                // Allows only TLS 1.2 and judges server certificates with
                // ServerCertificate.Validate. GetCloudSystemsAsync repeats the same settings for
                // its own client.
                var sslOptions = new SslClientAuthenticationOptions
                {
                    EnabledSslProtocols = System.Security.Authentication.SslProtocols.Tls12,
                    RemoteCertificateValidationCallback = ServerCertificate.Validate
                };

                // Redirects are followed automatically. This is what lets GetDataFromApiAsync see
                // the final host of a reply and adopt it as the preferred host.
                var handler = new SocketsHttpHandler
                {
                    SslOptions = sslOptions,         
                    AllowAutoRedirect = true,
                    MaxAutomaticRedirections = 10
                };

                client = new HttpClient(handler)
                {
                    Timeout = TimeSpan.FromSeconds(timeoutInSeconds)
                };

                // A GUID anywhere in the server name marks a cloud system. The name is then
                // replaced by the bare GUID, which later serves as the token scope and to rebuild
                // the generic relay host.
                var guid = GuidFunctions.ExtractGuid(this.computerName);
                if (guid != Guid.Empty)
                {
                    isCloudConnection = true;

                    // Initialize URL optimizer variables
                    _originalRelayHost = guid + ".relay.vmsproxy.com";
                    _currentBestHost = _originalRelayHost;

                    // The relay host is used both as the fixed base address and as the first seed
                    // host; only the seed host moves later.
                    client.BaseAddress = new Uri($"https://{guid}.relay.vmsproxy.com");
                    this.computerName = guid.ToString();
                }
                else
                {
                    isCloudConnection = false;
                    if (!this.computerName.Contains(":"))
                    {
                        this.computerName = this.computerName + ":7001";
                    }
                    if (this.computerName.Contains("https://"))
                    {
                        client.BaseAddress = new Uri(this.computerName);
                    }
                    else
                    {
                        client.BaseAddress = new Uri("https://" + this.computerName);
                    }
                    _originalRelayHost = $"{client.BaseAddress.Host}:{client.BaseAddress.Port}";
                    _currentBestHost = _originalRelayHost;
                }
            }
            else
            {
                LogMessage("[WARNING] No Wave server has been defined in the configuration");
            }
        }

        /// <summary>
        /// Computes grid coordinates for a new layout item and returns the same item object. The
        /// layout is normalised first. An empty layout is forced to First, because the Max calls in
        /// Last need at least one item. First places a one-cell item at left -1, just before column
        /// 0. Last places it one column right of the largest left value, on the largest top value,
        /// and the two maxima may come from different items. Example: lefts 0, 1, 2 with tops 0, 0,
        /// 1 give left 3, top 1, right 4, bottom 2. Any other position leaves the coordinates as
        /// they were.
        /// </summary>
        public static Wave_API_Communicator.Models.LayoutItem.Item AddLayoutLogic(Wave_API_Communicator.Models.Layouts.Layout layout, Wave_API_Communicator.Models.LayoutItem.Item item, InsertPosition position)
        {
            Optimize.Normalize(layout);
            if (layout.items.Count == 0)
            {
                position = InsertPosition.First;
            }

            switch (position)
            {
                case InsertPosition.First:
                    item.left = -1;
                    item.top = 0;
                    item.right = 0;
                    item.bottom = 1;
                    break;
                case InsertPosition.Last:
                    item.left = Convert.ToInt32(layout.items.Max(i => i.left)) + 1;
                    item.top = Convert.ToInt32(layout.items.Max(i => i.top));
                    item.right = item.left + 1;
                    item.bottom = item.top + 1;
                    break;
            }
            return item;
        }

        /// <summary>
        /// Add a device to a layout
        /// </summary>
        /// <param name="layout"></param>
        /// <param name="waveDevice"></param>
        /// <param name="position"> 
        /// Position has two options:
        /// First: Insert the device at the top left corner of the layout
        /// Last: Insert the device at the bottom right corner of the layout
        /// </param> 
        /// <returns></returns>
        public async Task<bool> AddLayout(Wave_API_Communicator.Models.Layouts.Layout layout, WaveDevices waveDevice, InsertPosition position)
        {
            // Posts a new item for the device, then reads the layout back, runs it through
            // Optimize.Layout and writes it with SetLayoutAsync. Only the POST decides the return
            // value; the re-read and save results are not checked. The passed layout should hold
            // the current items, because AddLayoutLogic places the new item from them.
            var endpoint = "rest/" + await GetApiVersion() + "/layouts/" + layout.id + "/items";

            var item = new Wave_API_Communicator.Models.LayoutItem.Item();
            item.resourceId = waveDevice.id;
            item = AddLayoutLogic(layout, item, position);

            string? jsonContent = JsonSerializer.Serialize(item);
            var response = await GetDataFromApiAsync(endpoint, HttpMethod.Post, jsonContent);            
            layout = Optimize.Layout(await GetLayoutAsync(layout.id));
            await SetLayoutAsync(layout);

            return response.Success;
        }

        public Uri GetServerIP()
        {
            // Returns the configured base address, not the preferred host that requests actually
            // go to. It is null when the constructor found the settings incomplete.
            return client.BaseAddress;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        //This should allow the disposal of the client
        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing because of _disposed. Only the main client is released
            // here; the per-call cloud clients dispose themselves through using.
            if (!_disposed)
            {
                if (disposing)
                {
                    client?.Dispose();
                }
                _disposed = true;
            }
        }

        /// <summary>
        /// Resolves the REST version once and caches it. It asks rest/v2/system/info and uses
        /// restApiVersions.max when present. Otherwise a protoVersion starting with "51" means "v2"
        /// and anything else means "v1". Example: no restApiVersions and protoVersion 5107 gives
        /// "v2". When no system info comes back, for instance because the server is unreachable,
        /// "v1" is chosen and kept until a new instance is made.
        /// </summary>
        public async Task<string> GetApiVersion()
        {
            if (string.IsNullOrEmpty(this.apiVersion))
            {
                var systemInfo = await GetSystemInfoAsyncV2();
                if (systemInfo != null)
                {
                    if (systemInfo.restApiVersions?.max != null)
                    {
                        this.apiVersion = systemInfo.restApiVersions.max;
                    }
                    else if (systemInfo.protoVersion.ToString().Substring(0, 2) == "51")
                    {
                        this.apiVersion = "v2";
                    }
                    else
                    {
                        this.apiVersion = "v1";
                    }
                }
                else
                {
                    this.apiVersion = "v1";
                }

            }
            return this.apiVersion;
        }

        /// <summary>
        /// The central request path. HTTP and network failures are returned as an ApiResult instead
        /// of thrown, and Success is set only for a 2xx reply. Each attempt builds a fresh request
        /// from the preferred host plus endPoint and the current token, so a token refreshed or a
        /// host switched during a retry applies to the next attempt. A non-empty jsonContent is
        /// sent as an application/json body whatever the method is.
        /// </summary>
        private async Task<ApiResult> GetDataFromApiAsync(
            string endPoint,
            HttpMethod method,
            string jsonContent = "")
        {

            // Logs the base address host, which can differ from the preferred host the request is
            // actually sent to.
            LogMessage("[DEBUG] Grabbing data from API: " + (this.client.BaseAddress?.Host ?? "Unknown Host") + " " + endPoint);
            

            // Both guards return before any policy is built. The second guard is what an instance
            // with missing settings always hits.
            if (string.IsNullOrEmpty(endPoint))
            {
                return new ApiResult
                {
                    Success = false,
                    ErrorMessage = "Exception: empty endpoint",
                    ServerAddress = this.computerName
                };
            }

            if (client.BaseAddress == null)
            {
                return new ApiResult
                {
                    Success = false,
                    ErrorMessage = "Exception: base address is null",
                    ServerAddress = this.computerName
                };
            }

            // The ServerAddress in every result is the fixed base address host, even when the
            // request went to a redirect or relay host.
            var ServerAddress = this.client.BaseAddress?.Host;

            // WrapAsync below puts this policy outside the retry policy, so one timeout span
            // applies to the whole retried execution rather than to each attempt.
            var timeoutPolicy = Polly.Policy.TimeoutAsync<HttpResponseMessage>(TimeSpan.FromSeconds(timeoutInSeconds));


            // Retries on transport exceptions, on TaskCanceledException (which HttpClient raises
            // when its own Timeout expires), and on 401, 408, 500, 502, 503 and 504 replies. Other
            // statuses, such as 404, return at once. Two retries allow at most three attempts. A
            // 401 waits 10 ms before the next attempt; any other failure waits 2^n seconds, that
            // is 2 s and then 4 s.
            var retryPolicy = Polly.Policy
                .Handle<HttpRequestException>()
                .Or<TaskCanceledException>()
                .OrResult<HttpResponseMessage>(r =>
                    r.StatusCode == System.Net.HttpStatusCode.RequestTimeout ||
                    r.StatusCode == System.Net.HttpStatusCode.InternalServerError ||
                    r.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable ||
                    r.StatusCode == System.Net.HttpStatusCode.BadGateway ||
                    r.StatusCode == System.Net.HttpStatusCode.Unauthorized ||
                    r.StatusCode == System.Net.HttpStatusCode.GatewayTimeout)
                    .WaitAndRetryAsync(
                        retryCount: 2,
                        sleepDurationProvider: (retryAttempt, outcome, context) =>
                            (outcome.Result is HttpResponseMessage resp && resp.StatusCode == System.Net.HttpStatusCode.Unauthorized) 
                            ? TimeSpan.FromMilliseconds(10) 
                            : TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)),

                        onRetryAsync: async (outcome, timespan, retryCount, context) =>
                        {
                            // --- if we got 401, refresh token and retry ---
                            // The sign-in's own 401 means wrong credentials: signing in again from
                            // there would never end.
                            if (outcome.Result?.StatusCode == System.Net.HttpStatusCode.Unauthorized && !endPoint.EndsWith("/login/sessions"))
                            {
                                // A request sent before any sign-in carries no Authorization
                                // header. If the server answers it with 401, this branch is where
                                // the first sign-in actually happens.
                                LogMessage("[DEBUG] Token expired (401), refreshing...");
                                // For direct servers the sign-in itself runs through
                                // GetDataFromApiAsync with its own retry policy, so a refresh can
                                // add its own attempts and waits inside this callback.
                                await UpdateLoginInfoInternal(); // must return a fresh token
                            }
                            
                            // Fallback applies only to cloud connections, and only after a
                            // transport exception or a 5xx result. A 401, or a timeout with no
                            // response, does not trigger it. The best host, which each attempt
                            // builds its request from, changes only when it is not already the
                            // generic relay host.
                            if (isCloudConnection && (outcome.Exception is HttpRequestException || (outcome.Result != null && (int)outcome.Result.StatusCode >= 500)))
                                {
                                    // For cloud systems the name field already holds the bare
                                    // GUID, so this rebuilds the generic relay host from it. After
                                    // the switch, a later redirect can move the preferred host
                                    // away again.
                                    var mainGuid = GuidFunctions.ExtractGuid(this.computerName);
                                    var genericRelayHost = $"{mainGuid}.relay.vmsproxy.com";
                                    lock (_hostLock)
                                    {
                                        if (_currentBestHost != genericRelayHost)
                                        {
                                            LogMessage("[DEBUG] Request failed (" + (outcome.Exception?.Message ?? outcome.Result.StatusCode.ToString()) + "). Falling back to generic relay: " + genericRelayHost);
                                            _currentBestHost = genericRelayHost;
                                        }
                                    }
                                }
                                        
                                    
                            // logging
                            if (outcome.Exception != null)
                                LogMessage($"[DEBUG] Retry {retryCount} due to exception: {outcome.Exception.Message}");
                            else if (outcome.Result != null)
                                LogMessage($"[DEBUG] Retry {retryCount} due to {(int)outcome.Result.StatusCode} {outcome.Result.ReasonPhrase}");
                            // The response of a retried attempt is discarded: release its connection.
                            outcome.Result?.Dispose();
                                    
                            await Task.CompletedTask;
                        });


            var combinedPolicy = Polly.Policy.WrapAsync(timeoutPolicy, retryPolicy);

            try
            {
                // The reply is disposed when the method returns, after its body has been copied
                // into ApiResult.Content.
                using var response = await combinedPolicy.ExecuteAsync(async () =>
                {
                    // read once (thread-safe) — don't mutate currently-running item
                    string? seedHost;
                    lock (_hostLock)
                    {
                        // Taking one copy per attempt keeps the request URI and the log line on
                        // the same host, even if another call changes the preferred host
                        // meanwhile.
                        seedHost = _currentBestHost;
                    }

                    var requestUriForThisAttempt = new Uri(new Uri("https://" + seedHost), endPoint);

                    // create a new request message for this attempt
                    using var req = new HttpRequestMessage(method, requestUriForThisAttempt);
                    // The header is added only when a token exists. After a failed sign-in the
                    // token is null or empty, and requests go out unauthenticated.
                    if (!string.IsNullOrEmpty(tokenresponse.access_token))
                    {
                        req.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", tokenresponse.access_token);
                        LogMessage($"[DEBUG] Requesting {method} {requestUriForThisAttempt} with token (using host: {seedHost})");
                    }
                    else
                    {
                        LogMessage($"[DEBUG] Requesting without Authorization header");
                    }
                    req.Headers.Add("Accept", "application/json");
                    if (!string.IsNullOrEmpty(jsonContent))
                    {
                        // StringContent sets its own text/plain type with a charset; it is
                        // replaced by a bare application/json type, so no charset parameter is
                        // sent.
                        var content = new System.Net.Http.StringContent(jsonContent, Encoding.UTF8);
                        content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
                        req.Content = content;
                    }

                    // send using this.client (base client)
                    var respMsg = await client.SendAsync(req);

                    // ----------------------
                    // CHECK FOR REDIRECT & UPDATE OPTIMIZED HOST (thread-safe)
                    // ----------------------
                    var finalUri = respMsg.RequestMessage?.RequestUri;
                    // With automatic redirects, the handler rewrites RequestMessage.RequestUri to
                    // the last URI it followed, so its host shows where the server finally sent
                    // the request.
                    if (finalUri != null)
                    {
                        var returnedHost = finalUri.Host;
                        // Only update if it's a vmsproxy host and different from what we seeded
                        if (returnedHost.EndsWith(".vmsproxy.com", StringComparison.OrdinalIgnoreCase) &&
                            !string.Equals(returnedHost, seedHost, StringComparison.OrdinalIgnoreCase))
                        {
                            // Write it under lock so future requests use it
                            lock (_hostLock)
                            {
                                // Example: a request seeded with the generic relay host that is
                                // redirected to another host in the same proxy domain makes that
                                // host the seed for every later attempt and call.
                                _currentBestHost = returnedHost;
                            }
                            LogMessage("[DEBUG] Redirect detected → optimized proxy host: " + returnedHost + ". Will use it for future requests.");
                        }
                    }
                    // -------------------

                    return respMsg;
                });

                // Any status the retries did not cover, or the last one after retries ran out
                // (such as 404 or a final 401), becomes a failure. Its message holds the reason
                // phrase and the endpoint, and GetApiResult later matches on that text.
                if (response != null && response.IsSuccessStatusCode)
                {
                    return new ApiResult
                    {
                        Success = true,
                        Content = await response.Content.ReadAsStringAsync(),
                        ServerAddress = ServerAddress
                    };
                }

                // If response is null or not success
                return new ApiResult
                {
                    Success = false,
                    ErrorMessage = "Error: " + response?.ReasonPhrase + " - from " + endPoint,
                    StatusCode = (int?)response?.StatusCode,
                    ServerAddress = ServerAddress
                };
            }
            catch (HttpRequestException ex)
            {
                // Exceptions that escape the retries are sorted by type. The "Network error" and
                // "Request timeout" prefixes are the text GetApiResult matches on.
                return new ApiResult
                {
                    Success = false,
                    ErrorMessage = "Network error: " + ex.Message,
                    ServerAddress = ServerAddress
                };
            }
            catch (TaskCanceledException ex)
            {
                return new ApiResult
                {
                    Success = false,
                    ErrorMessage = "Request timeout: " + ex.Message,
                    ServerAddress = ServerAddress
                };
            }
            catch (Exception ex)
            {
                return new ApiResult
                {
                    Success = false,
                    ErrorMessage = "Exception: " + ex.Message,
                    ServerAddress = ServerAddress
                };
            }
        }

        /// <summary>
        /// Returns the body of a successful result. For every failure it logs at most one warning
        /// and returns an empty string, which callers pass on to JSON deserialization. The checks
        /// run in order: 401, 500, "Network error", "timeout" (which matches the "Request timeout"
        /// prefix), "Not Implemented", and finally a catch-all. The last two stay silent when the
        /// message names nvrNetworkBlock. Example: a 501 on that endpoint logs nothing, while a 501
        /// elsewhere logs the unsupported-command warning; a 503 falls to the catch-all.
        /// </summary>
        private string GetApiResult(ApiResult apiResult)
        {
            if (apiResult.Success)
            {
                return apiResult.Content;
            }
            else
            {
                var ip = apiResult.ServerAddress;

                // authorization error
                if (apiResult.StatusCode == 401)
                {
                    LogMessage("[WARNING] Authorization failed on " + ip + ". Please check your credentials.");
                }
                // server problems/crash
                else if (apiResult.StatusCode == 500)
                {
                    LogMessage("[WARNING] The server, " + ip + ", encountered an error. Please try again later.");
                }
                // network issues
                else if (apiResult.ErrorMessage.Contains("Network error"))
                {
                    LogMessage("[WARNING] Network error on " + ip + ". Message " + apiResult.ErrorMessage);
                }
                else if (apiResult.ErrorMessage.Contains("timeout"))
                {
                    LogMessage("[WARNING] The request timed out connecting to Wave server " + ip);
                }
                // server doesn't support endpoint
                else if (apiResult.ErrorMessage.Contains("Not Implemented") & !apiResult.ErrorMessage.Contains("nvrNetworkBlock"))
                {
                    LogMessage("[WARNING] Server " + ip + " does not support this command: " + apiResult.ErrorMessage);
                }
                // catch all
                else if (!apiResult.ErrorMessage.Contains("nvrNetworkBlock"))
                {
                    LogMessage("[WARNING] Unhandled error occurred on server " + ip + ", " + apiResult.ErrorMessage);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// A null bookmark is serialized as the JSON literal null and still sent. cameraID goes
        /// into the path exactly as given.
        /// </summary>
        public async Task<bool> CreateBookmarkAsync(Bookmark? bookmark, string cameraID)
        {
            var jsonContent = JsonSerializer.Serialize(bookmark);
            var endPoint = "rest/" + await GetApiVersion() + "/devices/" + cameraID + "/bookmarks";
            var response = await GetDataFromApiAsync(endPoint, HttpMethod.Post, jsonContent);
            return response.Success;
        }

        /// <summary>
        /// Create a generic event
        /// </summary>
        /// <param name="httpEvent"></param>
        /// <returns></returns>
        public async Task<bool> CreateEventAsync(Wave_API_Communicator.Models.HttpEvent.Event httpEvent)
        {
            // A legacy path outside the versioned REST tree, so no version lookup happens here.
            var endpoint = "api/createEvent";
            string jsonContent = JsonSerializer.Serialize(httpEvent);
            var response = await GetDataFromApiAsync(endpoint, HttpMethod.Post, jsonContent);
            return response.Success;
        }

        /// <summary>
        /// Uses the legacy rule endpoint, which does not depend on the negotiated version. The id
        /// in the reply is passed through Clean.Brackets before it is returned.
        /// </summary>
        public async Task<string> CreateRuleAsync(Wave_API_Communicator.Models.Event? waveEvent)
        {
            var jsonContent = JsonSerializer.Serialize(waveEvent);
            var endpoint = "ec2/saveEventRule";
            var result = GetApiResult(await GetDataFromApiAsync(endpoint, HttpMethod.Post, jsonContent));
            var response = JsonHelper.DeserializeJson<Wave_API_Communicator.Models.Rules.Rule>(result);
            response.id = Clean.Brackets(response.id);
            return response.id;
        }

        /// <param name="rule"></param>
        /// <returns></returns>
        public async Task<string> CreateRulev4Async(Wave_API_Communicator.Models.v4.Rule rule)
        {
            // Posts to the versioned rules endpoint and returns the id taken from the rule the
            // server sends back.
            var jsonContent = JsonSerializer.Serialize(rule);
            var endPoint = "rest/" + await GetApiVersion() + "/events/rules";
            var response = await GetDataFromApiAsync(endPoint, HttpMethod.Post, jsonContent);
            var responseRule = JsonHelper.DeserializeJson<Wave_API_Communicator.Models.v4.Rule>(GetApiResult(response));
            return responseRule.id;
        }

        /// <summary>
        /// Create a user
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public async Task<Users?> CreateUserAsync(Users? user)
        {
            // Returns the user as the server sends it back after creation, not the object that was
            // passed in.
            var jsonContent = JsonSerializer.Serialize(user);
            var endpoint = "rest/" + await GetApiVersion() + "/users";
            var response = await GetDataFromApiAsync(endpoint, HttpMethod.Post, jsonContent);
            return JsonHelper.DeserializeJson<Users>(GetApiResult(response));
        }

        /// <summary>
        /// Create a web page
        /// </summary>
        /// <param name="name">The display name for the Web Page</param>
        /// <param name="url">The URL that should be loaded</param>
        /// <param name="parentId">(Optional) The ID of the parent resource</param>
        /// <returns></returns>
        public async Task<bool> CreateWebPageAsync(string name, string url, string parentId = "")
        {
            string jsonContent = string.Empty;
            // Without a parent, the parentId property is left out of the JSON entirely rather than
            // sent empty.
            if (string.IsNullOrEmpty(parentId))
            {
                var webPageCreation = new
                {
                    name = name,
                    url = url,
                };
                jsonContent = JsonSerializer.Serialize(webPageCreation);
            }
            else
            {
                var webPageCreation = new
                {
                    parentId = parentId,
                    name = name,
                    url = url
                };
                jsonContent = JsonSerializer.Serialize(webPageCreation);
            }
            var endPoint = "/rest/" + await GetApiVersion() + "/webPages";
            var response = await GetDataFromApiAsync(endPoint, HttpMethod.Post, jsonContent);
            return response.Success;
        }

        public async Task<bool> DeleteEventRuleAsync(string RuleID)
        {
            // The legacy removal takes the id in a POST body, not in the path.
            var id = Clean.Brackets(RuleID);

            var idJson = new { ruleId = id };
            var jsonContent = JsonSerializer.Serialize(idJson);
            var endPoint = "ec2/removeEventRule";
            var response = await GetDataFromApiAsync(endPoint, HttpMethod.Post, jsonContent);
            return response.Success;
        }

        public async Task<bool> DeleteEventRulev4Async(string RuleID)
        {
            // The versioned deletion puts the id, after Clean.Brackets, directly in the path.
            var id = Clean.Brackets(RuleID);
            var endPoint = "/rest/" + await GetApiVersion() + "/events/rules/" + id;
            var response = await GetDataFromApiAsync(endPoint, HttpMethod.Delete, "");
            return response.Success;
        }

        public async Task<bool> DeleteUserAsync(string UserID)
        {
            // The user id goes into the path unchanged.
            var endPoint = "rest/" + await GetApiVersion() + "/users/" + UserID;
            var response = await GetDataFromApiAsync(endPoint, HttpMethod.Delete, "");
            return response.Success;
        }

        public async Task<List<LicenseInfo>> GetLicenses()
        {
            var endpoint = "rest/" + await GetApiVersion() + "/licenses";
            var result = await GetDataFromApiAsync(endpoint, HttpMethod.Get, "");
            return JsonHelper.DeserializeJson<List<LicenseInfo>>(GetApiResult(result));
        }


        /// <summary>
        /// Returns all servers connected to an on-Prem VMS
        /// </summary>
        /// <returns></returns>
        public async Task<List<SystemInfo>> GetAllServersInfoAsync()
        {
            // The "*" server segment asks for the info of every server in one request.
            var endpoint = "rest/" + await GetApiVersion() + "/servers/*/info";
            var result = await GetDataFromApiAsync(endpoint, HttpMethod.Get, "");
            return JsonHelper.DeserializeJson<List<SystemInfo>>(GetApiResult(result));
        }

        /// <summary>
        /// Gets the bookmarks of all cameras
        /// </summary>
        /// <param name="startTimeMs">Start time in milliseconds since 1 Jan 1970 UTC</param>
        /// <returns></returns>
        public async Task<List<Bookmark>> GetBookmarksAsync(long startTimeMs)
        {
            // The "*" device segment covers every camera; the server filters by creation time from
            // startTimeMs onward.
            var endPoint = $"rest/{await GetApiVersion()}/devices/*/bookmarks?creationStartTimeMs={startTimeMs}";
            var result = await GetDataFromApiAsync(endPoint, HttpMethod.Get, "");
            return JsonHelper.DeserializeJson<List<Bookmark>>(GetApiResult(result));
        }

        /// <param name="cameraId">Takes the camera's ID</param>
        /// <param name="linkType">Takes one of these strings: "Local camera", "Local client", "Remote camera", "Remote client"</param>
        /// <returns></returns>
        public async Task<string> GetCameraLinkAsync(string cameraId, string linkType)
        {
            // Three requests (site info, server info and nonce) run before linkType is checked, so
            // an unknown type still costs them and then returns an empty string. Local links use
            // the address FindLocalIP picks from the server's remoteAddresses, plus the server's
            // port. Remote links use the cloud id instead. Camera links carry a digest value
            // computed from the nonce; client links carry Base64 of "user:password".
            var systemInfo = await GetSystemInfoAsync();
            var serverinfo = await GetServerInfoAsync();
            var waveServerIP = $"{FindLocalIP.GetLocalIPv4Address(serverinfo.remoteAddresses)}:{serverinfo.port}";
            var cloudID = systemInfo.cloudId;

            // The start position is five seconds before now. timeToStartVideo feeds the client
            // links, and its product with 1000 feeds the camera links.
            long timeToStartVideo = Date2Unix(DateTime.UtcNow.AddSeconds(-5));
            long timeToStartVideoWeb = timeToStartVideo * 1000;
            var auth_basic = Convert.ToBase64String(Encoding.UTF8.GetBytes(this.userName + ":" + this.password));
            var nonce = JsonHelper.DeserializeJson<Wave_API_Communicator.Models.NonceRealm>(GetApiResult(await GetDataFromApiAsync(this.nonceURL, HttpMethod.Get, "")));
            var auth = Digest.Calculate(nonce, this.userName, this.password, "");
            if (linkType == "Local camera")
            {
                return $"https://{waveServerIP}/media/{cameraId}.webm?stream=0&pos={timeToStartVideoWeb}&auth={auth}";
            }
            else if (linkType == "Local client")
            {
                return $"hanwha-vms://{waveServerIP}/client/view?resources={cameraId}&timestamp={timeToStartVideo}&auth={auth_basic}";
            }
            else if (linkType == "Remote camera")
            {
                return $"https://{cloudID}.relay.vmsproxy.com/media/{cameraId}.webm?pos={timeToStartVideoWeb}&auth={auth}";
            }
            else if (linkType == "Remote client")
            {
                return $"hanwha-vms://wavevms.com/client/{cloudID}/view?resources={cameraId}&timestamp={timeToStartVideo}&auth={auth_basic}";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Lists the systems of the cloud account. For a cloud instance the token is fetched
        /// without a system scope. For a direct server, UpdateLoginInfoInternal signs in locally
        /// instead, and that session token is what gets sent. The request uses its own client with
        /// the same TLS settings, so it bypasses the retry policy and the preferred host.
        /// </summary>
        public async Task<List<Wave_API_Communicator.Models.CloudSystem.CloudServer>?> GetCloudSystemsAsync(bool sortByName = false)
        {
            await UpdateLoginInfoInternal(true);

            var sslOptions = new SslClientAuthenticationOptions
            {
                EnabledSslProtocols = System.Security.Authentication.SslProtocols.Tls12,
                RemoteCertificateValidationCallback = ServerCertificate.Validate
            };

            var handler = new SocketsHttpHandler
            {
                SslOptions = sslOptions,
            };

            using var cloudClient = new HttpClient(handler);
            cloudClient.DefaultRequestHeaders.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", tokenresponse.access_token);

            var endPoint = "https://" + this.domain + "/api/systems/";

            try
            {
                // Replaces the shared cancellationToken field, so this call stays cancellable
                // through it until a later cloud call replaces it again.
                cancellationToken = new CancellationTokenSource(new TimeSpan(0, 0, this.timeoutInSeconds));
                var systems = new List<Wave_API_Communicator.Models.CloudSystem.CloudServer>();

                using (var httpresponse = await cloudClient.GetAsync(endPoint, cancellationToken.Token))
                {
                    if (httpresponse.IsSuccessStatusCode)
                    {
                        systems = System.Text.Json.JsonSerializer.Deserialize<List<Wave_API_Communicator.Models.CloudSystem.CloudServer>>(await httpresponse.Content.ReadAsStringAsync(), JSONoptions);
                    }
                    else if (httpresponse.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        // On a 401 the request is sent once more, with the same token, to the URI
                        // the first try ended on after redirects. Only a success fills the list;
                        // any other result leaves it empty without a warning.
                        var retryUri = httpresponse.RequestMessage?.RequestUri;
                        if (retryUri != null)
                        {
                            using (var retryResponse = await cloudClient.GetAsync(retryUri, cancellationToken.Token))
                            {
                                if (retryResponse.IsSuccessStatusCode)
                                {
                                    systems = System.Text.Json.JsonSerializer.Deserialize<List<Wave_API_Communicator.Models.CloudSystem.CloudServer>>(await retryResponse.Content.ReadAsStringAsync(), JSONoptions);
                                }
                            }
                        }
                    }
                    else
                    {
                        LogMessage("[WARNING] Problem to login to Wave " + httpresponse.ReasonPhrase);
                    }

                    if (systems != null && sortByName)
                    {
                        // Null entries and null names sort as empty strings, so they come first.
                        systems = systems.OrderBy(n => n?.name ?? string.Empty).ToList();
                        return systems;
                    }

                    // A null deserialization result becomes an empty list. Every failure path,
                    // including exceptions, also ends in an empty list, so callers never get null
                    // from here.
                    return systems ?? new List<Wave_API_Communicator.Models.CloudSystem.CloudServer>();
                }

            }
            catch (Exception ex)
            {
                LogMessage("[WARNING] Problem to get Wave version " + ex.Message);
            }

            return new List<Wave_API_Communicator.Models.CloudSystem.CloudServer>();
        }

        public async Task<List<DeviceDiagnostic>> GetDeviceDiagnosticsAsync()
        {
            // The "*" device segment returns the status of every device in one reply.
            var endpoint = "rest/" + await GetApiVersion() + "/devices/*/status";
            var response = await GetDataFromApiAsync(endpoint, HttpMethod.Get);
            return JsonHelper.DeserializeJson<List<DeviceDiagnostic>>(GetApiResult(response));
        }

        public async Task<string> GetDeviceLogicIDAsync(string deviceID)
        {
            // The cache is fetched only when empty, so the search runs on whatever the last
            // GetDevicesAsync call left there, which may be filtered to one server or one device.
            if (waveDevices.Count == 0)
            {
                await GetDevicesAsync();
            }

            foreach (var device in waveDevices)
            {
                // Matching is by substring, so an id with or without braces can match. The first
                // hit wins, and no match returns an empty string.
                if (device?.id?.Contains(deviceID) == true)
                {
                    return device.logicalId;
                }
            }
            return string.Empty;
        }

        public async Task<string> GetDeviceNameAsync(string deviceID)
        {
            // The id query narrows the reply on the server, but the call still replaces the shared
            // device cache with that one-device result.
            var devices = await GetDevicesAsync("", false, deviceID);
            return devices.Count != 0 ? devices[0].name : string.Empty;
        }

        public async Task<List<WaveDevices>> GetDevicesAsync(string serverID = "", bool sortByName = false, string DeviceID = "")
        {
            // Always fetches afresh and overwrites the shared cache. That lasting effect matters
            // to GetDeviceLogicIDAsync.
            var endPoint = "rest/" + await GetApiVersion() + "/devices";
            if (!string.IsNullOrEmpty(DeviceID))
            {
                endPoint = endPoint + "?id=" + DeviceID;
            }
            var result = await GetDataFromApiAsync(endPoint, HttpMethod.Get, "");
            waveDevices = JsonHelper.DeserializeJson<List<WaveDevices>>(GetApiResult(result));
            if (!string.IsNullOrEmpty(serverID))
            {

                var serverDevices = new List<WaveDevices>();
                foreach (var device in waveDevices)
                {
                    // Both sides go through Clean.Brackets, so an id written with braces and one
                    // without can match.
                    if (Clean.Brackets(device.belongsToServer) == Clean.Brackets(serverID))
                    {
                        serverDevices.Add(device);
                    }
                }
                // The filtered list replaces the cache contents in place, so the cache then holds
                // only this server's devices.
                waveDevices.Clear();
                waveDevices.AddRange(serverDevices);
            }


            if (sortByName)
            {
                this.waveDevices = waveDevices.OrderBy(d => d.name).ToList();
            }


            // The result comes from Extract.DeviceCapabilities applied to the cache after
            // filtering and sorting.
            return Extract.DeviceCapabilities(waveDevices);
        }

        /// <summary>
        /// Send a filter when looking for ACS / Soft Triggers / Alarm events and actions
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public async Task<List<FullEvent>> GetEventRulesAsync(string filter = "")
        {
            var endPoint = "ec2/getEventRules";
            var result = await GetDataFromApiAsync(endPoint, HttpMethod.Get, "");
            // The filter is not sent to the server. The complete rule list from the legacy
            // endpoint is filtered locally by GetFullEvent.GetFullEvents.
            return GetFullEvent.GetFullEvents(JsonHelper.DeserializeJson<List<Wave_API_Communicator.Models.Event>>(GetApiResult(result)), filter);
        }

        public async Task<List<Wave_API_Communicator.Models.v4.Rule>> GetRulesv4Async(string CommentFilter = "")
        {
            var endpoint = "rest/" + await GetApiVersion() + "/events/rules";

            var auth = new { username = this.userName, password = this.password };
            var jsonContent = JsonSerializer.Serialize(auth);

            if (!string.IsNullOrEmpty(CommentFilter))
            {
                // The filter is URL-escaped and sent as the comment query parameter, so the server
                // does this filtering. An empty filter fetches every rule.
                CommentFilter = Uri.EscapeDataString(CommentFilter);
                endpoint = endpoint + "?comment=" + CommentFilter;
            }

            var response = await GetDataFromApiAsync(endpoint, HttpMethod.Get, jsonContent);
            return JsonHelper.DeserializeJson<List<Wave_API_Communicator.Models.v4.Rule>>(GetApiResult(response));
        }

        /// <summary>
        /// Builds the event object only; nothing is sent. An empty device list leaves the devices
        /// selector as the model created it. A non-empty list turns acceptAll off and names the
        /// ids.
        /// </summary>
        public Wave_API_Communicator.Models.v4.Event CreateAnalyticRuleEventv4(string eventTypeId, List<string> deviceIDs, string type = "analytics", string state = "instant")
        {
            var analyticsEvent = new Wave_API_Communicator.Models.v4.Event();
            analyticsEvent.type = type;
            analyticsEvent.eventTypeId = eventTypeId;
            analyticsEvent.state = state;
            if (deviceIDs.Count > 0)
            {
                analyticsEvent.devices.acceptAll = false;
                analyticsEvent.devices.ids = deviceIDs;
            }
            return analyticsEvent;
        }

        /// <summary>
        /// This creates an event for a "Soft Trigger" / "Software Button" (Generic Event in the UI)
        /// </summary>
        /// <param name="buttonName">The name of the button</param>
        /// <param name="deviceIDs">(Optional) Provide a list of device IDs</param>
        /// <param name="userIDs">(Optional) Provide a List of User IDs</param>
        /// <returns></returns>
        public Wave_API_Communicator.Models.v4.Event CreateButtonRuleEventv4(string buttonName, List<string> deviceIDs, List<string> userIDs, string triggerIcon)
        {
            // Builds the event object only; nothing is sent. A users selector is created only when
            // userIDs is non-empty; otherwise users stays as the model sets it. Devices follow the
            // same rule as in CreateAnalyticRuleEventv4.
            Wave_API_Communicator.Models.v4.Event triggerEvent = new Wave_API_Communicator.Models.v4.Event();
            triggerEvent.type = "softTrigger";
            triggerEvent.triggerName = buttonName;
            triggerEvent.triggerIcon = triggerIcon;

            if (deviceIDs.Count > 0)
            {
                triggerEvent.devices.acceptAll = false;
                triggerEvent.devices.ids = deviceIDs;
            }

            if (userIDs.Count > 0)
            {
                triggerEvent.users = new Wave_API_Communicator.Models.v4.Users();
                triggerEvent.users.acceptAll = false;
                triggerEvent.users.ids = userIDs;
            }
            return triggerEvent;
        }

        public Wave_API_Communicator.Models.v4.Action CreateHttpRequestRuleActionv4(string username, string password, string url, string content)
        {
            // Builds an HTTP POST action with basic authentication and a JSON body type; nothing
            // is sent here. The credentials are the given ones, not the handler's own.
            return new Wave_API_Communicator.Models.v4.Action
            {
                auth = new Wave_API_Communicator.Models.v4.Auth
                {
                    authType = "authBasic",
                    login = username,
                    password = password
                },
                url = url,
                content = content,
                contentType = "application/json",
                @method = "POST",
                @type = "http"
            };
        }

        private async Task<LoginInfo?> GetLogin()
        {
            // The path ends in "/login/sessions", and GetDataFromApiAsync checks that ending to
            // skip the token refresh on this call's own 401.
            var endpoint = "rest/" + await GetApiVersion() + "/login/sessions";
            var auth = new { username = this.userName, password = this.password };
            var jsonContent = JsonSerializer.Serialize(auth);
            var response = await GetDataFromApiAsync(endpoint, HttpMethod.Post, jsonContent);
            
            var result = JsonHelper.DeserializeJson<LoginInfo?>(GetApiResult(response));            
            return result;
        }

        public async Task<List<Recordingchunks>?> GetRecordingChunksListAsync(string DeviceID, DateTime StartTime)
        {
            long StartTimeMs = Date2Unix(StartTime);
            // DeviceID goes through Clean.Brackets, and _orderBy asks the server for chunks in
            // start-time order.
            var endpoint = string.Format("/rest/{0}/devices/{1}/footage?startTimeMs={2}&_orderBy=startTimeMs", await GetApiVersion(), Clean.Brackets(DeviceID), StartTimeMs);
            var response = await GetDataFromApiAsync(endpoint, HttpMethod.Get, "");
            return JsonHelper.DeserializeJson<List<Recordingchunks>>(GetApiResult(response));

        }

        /// <summary>
        /// Get the list of user roles available on the Wave server
        /// </summary>
        /// <returns></returns>
        public async Task<List<Roles>?> GetRolesAsync()
        {
            var apiVersion = await GetApiVersion();
            var usergroupVariant = "userGroups";
            List<Roles> roles = new List<Roles>();

            // Only when the cached version is exactly "v2" are roles read from userRoles, with the
            // built-in roles from DefaultRoles.Get placed ahead of the server's list. Any other
            // version, for example "v3" taken from restApiVersions.max, reads userGroups and adds
            // nothing.
            if (apiVersion == "v2")
            {
                usergroupVariant = "userRoles";
                roles.AddRange(DefaultRoles.Get());
            }
            var endpoint = "rest/" + await GetApiVersion() + "/" + usergroupVariant;

            roles.AddRange(JsonHelper.DeserializeJson<List<Roles>>(GetApiResult(await GetDataFromApiAsync(endpoint, HttpMethod.Get, ""))));

            return roles;
        }

        /// <summary>
        /// Get the server's ID
        /// </summary>
        /// <param name="id">Default value is "this"</param>
        /// <returns></returns>
        public async Task<string> GetServerIDAsync(string id = "this")
        {
            // "this" asks for the server the instance is connected to. The returned id goes
            // through Clean.Brackets, and when no info comes back the result is an empty string.
            var endpoint = "rest/" + await GetApiVersion() + "/servers/" + id + "/info";
            var serverInfo = JsonHelper.DeserializeJson<Wave_API_Communicator.Models.ServerInformation.ServerInfo>(GetApiResult(await GetDataFromApiAsync(endpoint, HttpMethod.Get, "")));
            if (serverInfo != null)
            {
                return Clean.Brackets(serverInfo.id);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets a list of layouts on the Wave Server
        /// </summary>
        /// <returns></returns>
        public async Task<List<Wave_API_Communicator.Models.Layouts.Layout>> GetLayoutsAsync()
        {
            var endPoint = "rest/" + await GetApiVersion() + "/layouts";
            var result = await GetDataFromApiAsync(endPoint, HttpMethod.Get, "");
            return JsonHelper.DeserializeJson<List<Wave_API_Communicator.Models.Layouts.Layout>>(GetApiResult(result));
        }

        /// <summary>
        /// Get the Layout by the Layout guid ID
        /// </summary>
        /// <param name="layoutID"></param>
        /// <returns></returns>
        public async Task<Wave_API_Communicator.Models.Layouts.Layout> GetLayoutAsync(string layoutID)
        {
            var endPoint = "rest/" + await GetApiVersion() + "/layouts/" + layoutID;
            var result = await GetDataFromApiAsync(endPoint, HttpMethod.Get, "");
            return JsonHelper.DeserializeJson<Wave_API_Communicator.Models.Layouts.Layout>(GetApiResult(result));
        }

        /// <summary>
        /// Get the ServerInfo from the server this equipment is connected to
        /// </summary>
        /// <param name="id">Default value is "this", this is the server your provided IP address connected to</param>
        /// <returns></returns>
        public async Task<Wave_API_Communicator.Models.ServerInformation.ServerInfo?> GetServerInfoAsync(string id = "this")
        {
            var endpoint = $"rest/{await GetApiVersion()}/servers/{id}/info";
            var result = await GetDataFromApiAsync(endpoint, HttpMethod.Get, "");
            return JsonHelper.DeserializeJson<Wave_API_Communicator.Models.ServerInformation.ServerInfo>(GetApiResult(result));
        }

        /// <summary>
        /// Gets all servers information on the VMS
        /// </summary>
        /// <param name="id">Default value is "this", this is the server your provided IP address connected to</param>
        /// <returns></returns>
        public async Task<List<Wave_API_Communicator.Models.ServerInformation.ServerInfo>?> GetServersInfoAsync(string id = "this")
        {
            var endpoint = "rest/" + await GetApiVersion() + "/servers/";
            var result = await GetDataFromApiAsync(endpoint, HttpMethod.Get);
            return JsonHelper.DeserializeJson<List<Wave_API_Communicator.Models.ServerInformation.ServerInfo>>(GetApiResult(result));
        }

        public async Task<SystemInfo> GetSystemInfoAsync()
        {
            // Reads site info under the negotiated version.
            var endpoint = $"rest/{await GetApiVersion()}/site/info";
            var response = await GetDataFromApiAsync(endpoint, HttpMethod.Get, "");
            var result = GetApiResult(response);
            return JsonHelper.DeserializeJson<SystemInfo>(result);
        }

        public async Task<SystemInfo> GetSystemInfoAsyncV2()
        {
            // The version is fixed to v2 here because GetApiVersion calls this method to learn the
            // version; asking GetApiVersion here would call back into itself.
            var endpoint = "rest/v2/system/info";
            var response = await GetDataFromApiAsync(endpoint, HttpMethod.Get, "");
            var result = GetApiResult(response);
            return JsonHelper.DeserializeJson<SystemInfo>(result);
        }

        public async Task<SystemInfo> GetSystemInfoAsyncV3()
        {
            // Same data path as GetSystemInfoAsyncV2, but under the negotiated version.
            var endpoint = $"rest/{await GetApiVersion()}/system/info";
            var response = await GetDataFromApiAsync(endpoint, HttpMethod.Get, "");
            var result = GetApiResult(response);
            return JsonHelper.DeserializeJson<SystemInfo>(result);
        }

        /// <summary>
        /// Gets the list of users on the server
        /// </summary>
        /// <param name="sortByName">If true, the list of users will be sorted by their fullname</param>
        /// <returns></returns>
        public async Task<List<Users>?> GetUsersAsync(bool sortByName = true)
        {
            var endPoint = "rest/" + await GetApiVersion() + "/users";

            var users = JsonHelper.DeserializeJson<List<Users>>(GetApiResult(await GetDataFromApiAsync(endPoint, HttpMethod.Get, "")));
            // Sorting uses fullName and is on by default.
            if (sortByName)
            {
                users = users.OrderBy(d => d.fullName).ToList();
            }
            return users;
        }

        public async Task<List<VideoWall>?> GetVideoWallsAsync()
        {
            var endpoint = "/rest/" + await GetApiVersion() + "/videoWalls";
            var response = await GetDataFromApiAsync(endpoint, HttpMethod.Get, "");
            return JsonHelper.DeserializeJson<List<VideoWall>>(GetApiResult(response));
        }


        /// <summary>
        /// Requests an OAuth2 token with the password grant from the cloud domain. It uses a fresh
        /// default HttpClient, outside the retry policy and the TLS settings of the main client.
        /// With a system id, the scope names that cloud system; with an empty id no scope is sent,
        /// which is how GetCloudSystemsAsync asks. Every failure is logged and returns an empty
        /// TokenResponse rather than null, so callers store a token with no access value.
        /// </summary>
        private async Task<TokenResponse?> GetWaveCloudToken(string systemID)
        {
            using var client = new HttpClient();
            var endPoint = "https://" + this.domain + "/cdb/oauth2/token";

            var formParameters = new Dictionary<string, string>
                {
                    { "grant_type", "password" },
                    { "response_type", "token" },
                    { "username", userName },
                    { "password", password }
                };

            if (!string.IsNullOrEmpty(systemID))
            {
                formParameters.Add("scope", "cloudSystemId=" + systemID);
            }

            // Replaces the shared cancellationToken field, with the same lifetime as in
            // GetCloudSystemsAsync.
            cancellationToken = new CancellationTokenSource(new TimeSpan(0, 0, this.timeoutInSeconds));
            var formContent = new FormUrlEncodedContent(formParameters);

            try
            {
                // Send the request
                using var response = await client.PostAsync(endPoint, formContent, cancellationToken.Token);

                if (response.IsSuccessStatusCode)
                {
                    var rawResponse = await response.Content.ReadAsStringAsync();
                    var result = JsonSerializer.Deserialize<TokenResponse>(rawResponse, JSONoptions);
                    
                    if (result != null)
                    {
                        LogMessage("[DEBUG] Successfully retrieved Wave Cloud token for systemID: " + systemID);
                        LogMessage($"[DEBUG] Token response: expires_in={result.expires_in}");
                        return result;
                    }
                    else
                    {
                        LogMessage("[DEBUG] Failed to deserialize Wave Cloud token response");
                    }
                }
                // Also reached when a success reply could not be deserialized, so that case logs
                // two lines.
                LogMessage($"[WARNING] Failed to login to Wave Cloud: {response.ReasonPhrase} (Status: {response.StatusCode})");
            }
            catch (HttpRequestException httpEx)
            {
                LogMessage("[WARNING] Network error while getting Wave Cloud token: " + httpEx.Message);
            }
            catch (TaskCanceledException canceledEx)
            {
                LogMessage("[WARNING] Timeout while getting Wave Cloud token: " + canceledEx.Message);
            }
            catch (Exception ex)
            {
                LogMessage("[WARNING] Unexpected error while getting Wave Cloud token: " + ex.Message);
            }

            return new TokenResponse();
        }

        public async Task<List<WebPage>?> GetWebPagesAsync()
        {
            var endpoint = "/rest/" + await GetApiVersion() + "/webPages";
            var response = await GetDataFromApiAsync(endpoint, HttpMethod.Get, "");
            return JsonHelper.DeserializeJson<List<WebPage>>(GetApiResult(response));
        }

        /// <summary>
        /// Gets the WRN Switch Status
        /// </summary>
        /// <returns></returns>
        public async Task<WRNSwitchBlock?> GetWRNSwitchStatusAsync()
        {
            // GetApiResult matches this endpoint name in failure text, so unsupported or otherwise
            // unexpected replies here log nothing. Auth, server-error, network and timeout
            // failures still log a warning.
            var endpoint = "api/nvrNetworkBlock";
            var response = await GetDataFromApiAsync(endpoint, HttpMethod.Get, "");
            return JsonHelper.DeserializeJson<WRNSwitchBlock>(GetApiResult(response));
        }

        public async Task<bool> RemoveItemFromLayout(string LayoutId, string ItemID)
        {
            // Item ids go into the path unchanged.
            var endpoint = "rest/" + await GetApiVersion() + "/layouts/" + LayoutId + "/items/" + ItemID;
            var response = await GetDataFromApiAsync(endpoint, HttpMethod.Delete, "");
            return response.Success;
        }

        public async Task<bool> RemoveDeviceFromLayout(Wave_API_Communicator.Models.Layouts.Layout layout, string DeviceID)
        {
            // Deletes each item showing the device, one request per item, comparing resourceId
            // exactly with DeviceID; the results of the deletions are ignored. The layout is then
            // read back, optimized and saved, and the method returns true in every case.
            foreach (Wave_API_Communicator.Models.Layouts.Item item in layout.items)
            {
                if (item.resourceId == DeviceID)
                {
                    await RemoveItemFromLayout(layout.id, item.id);
                }
            }
            layout = await GetLayoutAsync(layout.id);
            layout = Optimize.Layout(layout);
            await SetLayoutAsync(layout);
            return true;
        }

        public async Task<bool> RemoveAllDevicesFromLayout(Wave_API_Communicator.Models.Layouts.Layout layout)
        {
            // Sends one delete per item of the passed layout, with no re-read or optimize step
            // afterwards, and returns true whatever the replies were.
            foreach (Wave_API_Communicator.Models.Layouts.Item item in layout.items)
            {
                await RemoveItemFromLayout(layout.id, item.id);
            }
            return true;
        }

        public async Task<bool> SaveDeviceToRoleAsync(string RoleID, List<string> DeviceID)
        {
            // On v2 the groups are userRoles, as in GetRolesAsync.
            var apiVersion = await GetApiVersion();
            var endpoint = "rest/" + apiVersion + (apiVersion == "v2" ? "/userRoles/" : "/userGroups/") + RoleID;
            // Only accessibleResources is set, and PATCH sends nothing else.
            Roles role = new Roles() { accessibleResources = DeviceID };
            var jsonContent = JsonSerializer.Serialize(role);
            var response = await GetDataFromApiAsync(endpoint, HttpMethod.Patch, jsonContent);
            return response.Success;
        }

        public async Task<bool> SetRuleAsync(bool Disabled, string RuleId)
        {
            // Uses the same legacy save endpoint as CreateRuleAsync, with only id and disabled in
            // the body; Disabled true turns the rule off.
            RuleId = Clean.Brackets(RuleId);
            var jsonDisabled = new { id = RuleId, disabled = Disabled };
            var jsonContent = JsonSerializer.Serialize(jsonDisabled);
            var endpoint = "ec2/saveEventRule";
            var response = await GetDataFromApiAsync(endpoint, HttpMethod.Post, jsonContent);
            return response.Success;
        }

        /// <summary>
        /// This saves item's size/position in the layout
        /// </summary>
        /// <param name="layout"></param>
        /// <returns></returns>
        public async Task<bool> SetLayoutAsync(Wave_API_Communicator.Models.Layouts.Layout layout)
        {
            // PUT sends the whole layout, so the server receives every item with the sizes and
            // positions held in the passed object.
            var endPoint = "/rest/" + await GetApiVersion() + "/layouts/" + layout.id;
            var jsonLayout = JsonSerializer.Serialize(layout);
            var response = await GetDataFromApiAsync(endPoint, HttpMethod.Put, jsonLayout);
            return response.Success;
        }

        public async Task<bool> SetRule_v4Async(bool Enabled, string RuleId)
        {
            RuleId = Clean.Brackets(RuleId);

            // Enabled is inverted into the disabled flag: Enabled true sends disabled false.
            var jsonDisabled = new
            {
                id = RuleId,
                disabled = !Enabled
            };

            var jsonContent = JsonSerializer.Serialize(jsonDisabled);
            var endpoint = "/rest/" + await GetApiVersion() + "/events/rules/" + RuleId;
            var response = await GetDataFromApiAsync(endpoint, HttpMethod.Patch, jsonContent);
            return response.Success;
        }

        public async Task<bool> SetRecordingAsync(bool Active, string DeviceID)
        {
            var endpoint = "/rest/" + await GetApiVersion() + "/devices/" + DeviceID;
            // Active goes unchanged into disableRecordingWithEvents under recording; the body
            // holds only that nested field.
            var jsonActive = new { recording = new { disableRecordingWithEvents = Active } };
            var jsonContent = JsonSerializer.Serialize(jsonActive);
            var response = await GetDataFromApiAsync(endpoint, HttpMethod.Patch, jsonContent);
            return response.Success;
        }


        private bool CheckEssentialParameters()
        {
            // Checked in this order. Any empty value returns false at once and leaves
            // isSettingsvalid false.
            if (string.IsNullOrEmpty(this.computerName))
            {
                return false;
            }

            if (string.IsNullOrEmpty(this.password))
            {
                return false;
            }

            if (string.IsNullOrEmpty(this.userName))
            {
                return false;
            }

            this.isSettingsvalid = true;
            return true;
        }

        private long Date2Unix(DateTime vdate)
        {
            // Subtraction ignores Kind, so the result is true epoch milliseconds only for UTC
            // input. Fractions of a millisecond are truncated.
            return (long)(vdate - DateTime.UnixEpoch).TotalMilliseconds;
        }



        /// <summary>
        /// Declared async void, so callers continue without waiting for the handler, and a message
        /// can be handled after later code has already run.
        /// </summary>
        private async void LogMessage(string logMessage)
        {
            if (OnWaveLogMessage != null)
            {
                await OnWaveLogMessage.Invoke(logMessage);
            }
        }

        public Wave_API_Communicator.Models.Layouts.Layout OptimizeLayout(Wave_API_Communicator.Models.Layouts.Layout layout)
        {
            // Works on the object locally and sends nothing; call SetLayoutAsync to store the
            // result.
            return Optimize.Layout(layout);
        }

        public void SetTimeout(int timeout)
        {
            // Affects later retry-policy timeouts and cloud cancellation sources only. The main
            // client's Timeout was fixed when it was built.
            this.timeoutInSeconds = timeout;
        }

        /// <summary>
        /// Refreshes the shared token. Cloud instances get an OAuth token scoped to the system
        /// GUID, unless GetAllSystems asks for an unscoped one. Direct servers sign in with
        /// GetLogin and copy the session token and its expiresInS into tokenresponse. A failed
        /// direct sign-in leaves a null token and zero lifetime, so later requests go out without
        /// an Authorization header.
        /// </summary>
        private async Task UpdateLoginInfoInternal(bool GetAllSystems = false)
        {
            if (isCloudConnection)
            {
                if (GetAllSystems)
                {
                    tokenresponse = await GetWaveCloudToken(string.Empty);
                }
                else
                {
                    tokenresponse = await GetWaveCloudToken(this.computerName);
                }
            }
            else
            {
                loginInfo = await GetLogin();
                tokenresponse.access_token = loginInfo?.token;
                tokenresponse.expires_in = loginInfo?.expiresInS ?? 0;
            }
        }

    }
}
