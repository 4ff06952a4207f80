using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text.Json;
using ArrivalNetLogging;
using Wave_API_Communicator.Logic;
using Wave_API_Communicator.Models;
using WaveAlarmTransmitter.Services;
using WaveCommunicator;
using static SettingsEngine.Settings;
using V4 = Wave_API_Communicator.Models.v4;

namespace WaveAlarmTransmitter.Logic
{
    /// <summary>
    /// What this app creates on a Wave system: the rules that post alarms to the receiver, the
    /// arm/disarm and override buttons, bookmarks and temporary users. v4 servers get v4 rules,
    /// older ones ec2 rules.
    /// </summary>
    public static class CreateWave
    {
        /// <summary>The SIA event code of alarm rules; any other code makes technical rules.</summary>
        public const string AlarmCode = "BA";
        /// <summary>The SIA event code of technical rules (a camera disconnected).</summary>
        public const string TechnicalCode = "TA";

        /// <summary>
        /// One rule per camera whose HTTP action posts "&lt;SIAType&gt;&lt;zone&gt; {camera-guid}" to the
        /// endpoint with the account's Wave user and password; the zone is the camera's logical id.
        /// Alarm rules react to motion and carry the comment the schedule switches,
        /// &lt;Account&gt;_ALARMRULE; technical rules react to a lost camera and stay on.
        /// </summary>
        public static async Task<bool> CreateRules(string SIAType, List<WaveDevices> selectedWaveDevices, string waveServer, string waveUserName, string wavePassword, string accountName, string endpoint)
        {
            var technical = SIAType != AlarmCode;
            var comment = accountName + (technical ? "_TECHNICALRULE" : "_ALARMRULE");
            using var wave = Connect(waveServer, waveUserName, wavePassword);
            var v4 = await IsV4(wave);
            var created = selectedWaveDevices.Count > 0;
            for (var n = 0; n < selectedWaveDevices.Count; n++)
            {
                var device = selectedWaveDevices[n];
                var zone = int.TryParse(device.logicalId, out var logicalId) ? logicalId : n + 1;
                var content = $"{SIAType}{zone:D3} {device.id}";
                var devices = new List<string> { device.id };
                created &= v4
                    ? await CreateRule(wave, comment, false, technical ? wave.CreateAnalyticRuleEventv4(null, devices, "deviceDisconnected", "instant") : wave.CreateAnalyticRuleEventv4(null, devices, "motion", "started"),
                        endpoint, waveUserName, wavePassword, content)
                    : await CreateRule(wave, new Event { eventType = technical ? "cameraDisconnectEvent" : "cameraMotionEvent", eventResourceIds = devices, eventState = technical ? "Undefined" : "Active", comment = comment },
                        endpoint, waveUserName, wavePassword, content);
            }
            Logger.LogMessage($"{(created ? "[INFO]" : "[WARNING]")} {(technical ? "Technical" : "Alarm")} rules for {accountName} on {selectedWaveDevices.Count} cameras {(created ? "created" : "not all created")}");
            return created;
        }

        /// <summary>
        /// The soft-trigger buttons &lt;Account&gt;_BUTTON_ARM and &lt;Account&gt;_BUTTON_DISARM on the
        /// cameras, for the users, posting to the control endpoint. The system is taken as armed,
        /// so the arm button starts disabled; inverted, the disarm button does.
        /// </summary>
        public static async Task<bool> ArmDisarmButton(List<WaveDevices> selectedWaveDevices, string waveServer, string waveUserName, string wavePassword, string accountName, List<string> users, bool inverted)
        {
            using var wave = Connect(waveServer, waveUserName, wavePassword);
            var created = await CreateButton(wave, selectedWaveDevices, users, accountName, "ARM", "_lock_locked", !inverted, waveUserName, wavePassword)
                & await CreateButton(wave, selectedWaveDevices, users, accountName, "DISARM", "_lock_unlocked", inverted, waveUserName, wavePassword);
            Logger.LogMessage($"{(created ? "[INFO]" : "[WARNING]")} Arm/disarm buttons for {accountName} {(created ? "created" : "not created")}");
            return created;
        }

        /// <summary>The button &lt;Account&gt;_BUTTON_OVERRIDE, whose press skips the next scheduled arming.</summary>
        public static async Task<bool> OverrideButton(List<WaveDevices> selectedWaveDevices, string waveServer, string waveUserName, string wavePassword, string accountName, List<string> users)
        {
            using var wave = Connect(waveServer, waveUserName, wavePassword);
            var created = await CreateButton(wave, selectedWaveDevices, users, accountName, "OVERRIDE", "_bell_off", false, waveUserName, wavePassword);
            Logger.LogMessage($"{(created ? "[INFO]" : "[WARNING]")} Override button for {accountName} {(created ? "created" : "not created")}");
            return created;
        }

        /// <summary>
        /// Where the buttons post: the control endpoint, on the web port, at the address this
        /// machine reaches the Wave server from; when that can't be told (a cloud system), at its
        /// LAN address (the first private IPv4 address of its interfaces, else the first IPv4 one).
        /// </summary>
        public static string ControlEndpoint(WaveEventHandler wave)
        {
            string address;
            try
            {
                // A UDP socket sends nothing when it connects; it only picks the route.
                using var probe = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                probe.Connect(wave.GetServerIP().Host, wave.GetServerIP().Port);
                address = ((IPEndPoint)probe.LocalEndPoint!).Address.ToString();
            }
            catch (SocketException)
            {
                address = FindLocalIP.GetLocalIPv4Address(NetworkInterface.GetAllNetworkInterfaces()
                    .Where(i => i.OperationalStatus == OperationalStatus.Up)
                    .SelectMany(i => i.GetIPProperties().UnicastAddresses)
                    .Select(a => a.Address.ToString()).ToList());
            }
            return $"http://{address}:{MainService.allSettings.Setting.WebPort}/api/control";
        }

        private static async Task<bool> CreateButton(WaveEventHandler wave, List<WaveDevices> devices, List<string> users, string accountName, string control, string icon, bool disabled, string waveUserName, string wavePassword)
        {
            var name = $"{accountName}_BUTTON_{control}";
            var content = JsonSerializer.Serialize(new { account = accountName, control });
            var deviceIds = devices.Select(d => d.id).ToList();
            if (await IsV4(wave))
            {
                return await CreateRule(wave, name, disabled, wave.CreateButtonRuleEventv4(name, deviceIds, users ?? new List<string>(), icon), ControlEndpoint(wave), waveUserName, wavePassword, content);
            }
            var condition = JsonSerializer.Serialize(new { caption = name, description = icon, inputPortId = Guid.NewGuid().ToString(), metadata = new { instigators = users ?? new List<string>() } });
            return await CreateRule(wave, new Event { eventType = "softwareTriggerEvent", eventResourceIds = deviceIds, eventCondition = condition, disabled = disabled, comment = name },
                ControlEndpoint(wave), waveUserName, wavePassword, content);
        }

        private static async Task<bool> CreateRule(WaveEventHandler wave, string comment, bool disabled, V4.Event waveEvent, string url, string user, string password, string content)
        {
            var rule = new V4.Rule { comment = comment, disabled = disabled, @event = waveEvent, action = wave.CreateHttpRequestRuleActionv4(user, password, url, content) };
            rule.action.contentType = "text/plain";
            try
            {
                return !string.IsNullOrEmpty(await wave.CreateRulev4Async(rule));
            }
            catch (NullReferenceException)
            {
                return false;
            }
        }

        /// <summary>An ec2 rule's HTTP action carries the credentials in its URL.</summary>
        private static async Task<bool> CreateRule(WaveEventHandler wave, Event rule, string url, string user, string password, string content)
        {
            var uri = new Uri(url);
            var urlWithLogin = $"{uri.Scheme}://{Uri.EscapeDataString(user)}:{Uri.EscapeDataString(password)}@{uri.Authority}{uri.PathAndQuery}";
            rule.actionType = "httpRequest";
            rule.actionParams = JsonSerializer.Serialize(new { url = urlWithLogin, text = content, contentType = "text/plain", httpMethod = "POST", authType = "authBasic" });
            try
            {
                return !string.IsNullOrEmpty(await wave.CreateRuleAsync(rule));
            }
            catch (NullReferenceException)
            {
                return false;
            }
        }

        /// <summary>A bookmark on the camera at the alarm's time, saying whether it was sent, with the reply and the retries.</summary>
        public static async Task Bookmark(string[] message, string response, DateTime timestamp, WaveEventHandler waveCommunicator, string cameraId, AlarmTransmission alarmTransmission, int sendRetries)
        {
            var sent = response.Contains("INFO") && !response.Contains("WARNING");
            var bookmark = new Bookmark
            {
                name = $"Alarm {message[0]} {(sent ? "sent" : "failed")}",
                description = $"{alarmTransmission.AccountName}: {response} (retries: {sendRetries})",
                startTimeMs = DateCalculations.Epoch(timestamp) - 5000,
                durationMs = 30000,
                tags = new List<string> { "AlarmTransmitter", sent ? "sent" : "failed" }
            };
            if (!await waveCommunicator.CreateBookmarkAsync(bookmark, cameraId))
            {
                Logger.LogMessage($"[WARNING] Could not create a bookmark on camera {cameraId}");
            }
        }

        /// <summary>
        /// A temporary Wave user in the account's user group that expires after the link
        /// expiration, and a link to the camera that signs in as that user.
        /// </summary>
        public static async Task<string> CreateTemporaryWaveLink(WaveEventHandler waveCommunicator, AlarmTransmission alarmTransmission, string cloudID, string cameraID)
        {
            var name = "alarm-" + Guid.NewGuid().ToString("N").Substring(0, 10);
            var password = Convert.ToBase64String(RandomNumberGenerator.GetBytes(18));
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var user = await waveCommunicator.CreateUserAsync(new Users
            {
                name = name,
                fullName = $"Alarm link {alarmTransmission.AccountName}",
                password = password,
                type = "temporaryLocal",
                groupIds = new List<string> { alarmTransmission.UserGroup },
                temporaryToken = new TemporaryToken { startS = now, endS = now + alarmTransmission.LinkExpiration * 3600L }
            });
            if (user == null)
            {
                Logger.LogMessage($"[WARNING] Could not create a temporary user for {alarmTransmission.AccountName}");
                return string.Empty;
            }
            using var asUser = Connect(alarmTransmission.WaveSystemID, name, password);
            return await asUser.GetCameraLinkAsync(cameraID, "Remote camera");
        }

        /// <summary>Deletes the temporary users whose time has passed, and no others.</summary>
        public static async Task DeleteExpiredTemporaryUsers(WaveEventHandler waveEventHandler)
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            foreach (var user in (await waveEventHandler.GetUsersAsync(false)).Where(u => u.temporaryToken != null && u.temporaryToken.endS < now))
            {
                var deleted = await waveEventHandler.DeleteUserAsync(user.id);
                Logger.LogMessage($"{(deleted ? "[INFO]" : "[WARNING]")} Expired temporary user {user.name} {(deleted ? "deleted" : "could not be deleted")}");
            }
        }

        internal static WaveEventHandler Connect(string waveServer, string waveUserName, string wavePassword)
        {
            var wave = new WaveEventHandler(waveServer, waveUserName, wavePassword, 10, "nxvms.com");
            wave.OnWaveLogMessage = message =>
            {
                Logger.LogMessage(message);
                return Task.CompletedTask;
            };
            return wave;
        }

        internal static async Task<bool> IsV4(WaveEventHandler wave)
        {
            return (await wave.GetApiVersion()).ToLower() == "v4";
        }
    }

    public static class WaveRules
    {
        /// <summary>
        /// A button press: ARM or DISARM switches the account's rules and buttons at once, as the
        /// schedule does; OVERRIDE skips the next scheduled arming.
        /// </summary>
        public static async Task<bool> ControlRules(string AccountName, string ControlType, AllSettings allSettings)
        {
            var account = allSettings.AlarmTransmission.FirstOrDefault(at => at.AccountName == AccountName);
            if (account == null || (ControlType != "ARM" && ControlType != "DISARM" && ControlType != "OVERRIDE"))
            {
                Logger.LogMessage($"[WARNING] Button press {ControlType} for unknown account {AccountName} ignored");
                return false;
            }
            if (ControlType == "OVERRIDE")
            {
                account.BlockNextArm = true;
                await MainService.SaveSettings();
                Logger.LogMessage($"[INFO] The next arming of {AccountName} will be skipped");
                return true;
            }
            Logger.LogMessage($"[INFO] {(ControlType == "ARM" ? "Arming" : "Disarming")} account {AccountName} by button");
            using var wave = CreateWave.Connect(account.WaveSystemID, account.WaveUser, account.WavePassword);
            await Switch(wave, AccountName, ControlType == "ARM");
            return true;
        }

        /// <summary>
        /// Armed: the alarm rules and the disarm button on, the arm button off; disarmed, the
        /// other way round. A generic event &lt;Account&gt;_ARM or _DISARM tells the Wave system.
        /// </summary>
        public static async Task Switch(WaveEventHandler wave, string accountName, bool arm)
        {
            var enabled = new Dictionary<string, bool>
            {
                [accountName + "_ALARMRULE"] = arm,
                [accountName + "_BUTTON_ARM"] = !arm,
                [accountName + "_BUTTON_DISARM"] = arm
            };
            if (await CreateWave.IsV4(wave))
            {
                foreach (var rule in (await wave.GetRulesv4Async("")).Where(r => enabled.ContainsKey(r.comment)))
                {
                    await wave.SetRule_v4Async(enabled[rule.comment], rule.id);
                }
            }
            else
            {
                foreach (var rule in (await wave.GetEventRulesAsync()).Where(r => enabled.ContainsKey(r.Event.comment)))
                {
                    await wave.SetRuleAsync(!enabled[rule.Event.comment], rule.Event.id);
                }
            }
            await wave.CreateEventAsync(new Wave_API_Communicator.Models.HttpEvent.Event { caption = accountName + (arm ? "_ARM" : "_DISARM") });
        }
    }
}
