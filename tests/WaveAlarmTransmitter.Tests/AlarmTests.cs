using System.Net.Http.Headers;
using System.Text;
using ArrivalNetLogging;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc.Testing;
using SettingsEngine;
using SIA_Sender;
using Stubs;
using Wave_Alarm_Transmitter;
using WaveAlarmTransmitter.Logic;
using WaveAlarmTransmitter.Services;
using Xunit;

namespace WaveAlarmTransmitter.Tests
{
    public class SenderTests
    {
        /// <summary>
        /// 32 hex digits given both to the receiver and to the account in the encrypted cases, so
        /// the receiver can read and acknowledge the frame.
        /// </summary>
        private const string Key = "000102030405060708090A0B0C0D0E0F";
        /// <summary>
        /// Tail that every SIA frame must end with: an underscore, then a time as two-digit pairs,
        /// a comma and a two-two-four digit date at the very end of the frame.
        /// </summary>
        private const string Timestamp = @"_\d\d:\d\d:\d\d,\d\d-\d\d-\d{4}$";

        /// <summary>
        /// Builds one SIA account aimed at the given port on 127.0.0.1. With no key given, the
        /// frame goes unencrypted, as the first test checks. An empty secondary leaves no fallback
        /// receiver.
        /// </summary>
        private static Settings.AlarmTransmission Sia(int port, string key = "", string primary = "127.0.0.1", string secondary = "") =>
            new() { Type = "SIA", AccountName = "North", AccountNumber = "1234", PrimaryIP = primary, SecondaryIP = secondary, Port = port, EncryptionKey = key, Pollingtime = 1 };

        [Fact]
        public async Task SiaMessageReachesTheReceiverPlainAndEncrypted()
        {
            // One handler serves both blocks, so its counter carries on and the second send is
            // numbered 0002.
            var handler = new SIAHandler();
            // Port 0 lets the OS pick a port, which receiver.Port reads back; a null key makes the
            // receiver expect plain frames.
            using (var receiver = new SiaReceiver(0, null))
            {
                // The body carries its own ][ separators, and the handler wraps it as
                // [#account|body], so the account number appears both before and inside the
                // brackets.
                Assert.StartsWith("[INFO] SIA message 0001 acknowledged by 127.0.0.1", await handler.Sendmessage(Sia(receiver.Port), "NBA001][Vhttps://link.example/v", "Gate"));
                // Assert.Single also proves that exactly one frame arrived for one send.
                Assert.Matches(@"^SIA-DCS 0001 #1234 \[#1234\|NBA001\]\[Vhttps://link.example/v\]" + Timestamp, Assert.Single(receiver.Received));
            }
            using (var receiver = new SiaReceiver(0, Key))
            {
                Assert.StartsWith("[INFO] SIA message 0002 acknowledged", await handler.Sendmessage(Sia(receiver.Port, Key), "NBA002][V", "Gate"));
                Assert.Matches(@"^SIA-DCS 0002 #1234 \[#1234\|NBA002\]\[V\]" + Timestamp, Assert.Single(receiver.Received));
            }
        }

        [Fact]
        public async Task SecondaryReceiverIsUsedWhenThePrimaryIsDownAndANakIsAWarning()
        {
            using var receiver = new SiaReceiver(0, Key);
            var handler = new SIAHandler();
            // The receiver listens on 127.0.0.1 only, so 127.0.0.2 refuses the connection.
            Assert.StartsWith("[INFO] SIA message 0001 acknowledged by 127.0.0.1", await handler.Sendmessage(Sia(receiver.Port, Key, "127.0.0.2", "127.0.0.1"), "NBA001][V", "Gate"));
            // With no secondary, a refused primary is reported as a warning naming that address
            // rather than thrown. The counter still moves on to 0002 although nothing was
            // delivered.
            Assert.StartsWith("[WARNING] SIA message 0002 was not acknowledged: 127.0.0.2", await handler.Sendmessage(Sia(receiver.Port, Key, "127.0.0.2"), "NBA001][V", "Gate"));
            // This key differs from the receiver's, so the connection succeeds but the answer is
            // NAK, reported with host:port.
            var nak = await handler.Sendmessage(Sia(receiver.Port, "0F0E0D0C0B0A09080706050403020100"), "NBA001][V", "Gate");
            Assert.Equal($"[WARNING] SIA message 0003 was not acknowledged: 127.0.0.1:{receiver.Port} answered NAK", nak);
            // A key that is not hex of an accepted length is refused with a message instead of an
            // exception.
            Assert.Contains("must be 32, 48 or 64 hex digits", await handler.Sendmessage(Sia(receiver.Port, "xyz"), "NBA001][V", "Gate"));
            // Only the acknowledged first frame is in Received, so neither the NAK'd frame nor the
            // refused-key attempt was recorded.
            Assert.Single(receiver.Received);
        }

        /// <summary>
        /// Starts a web app on a free port that records each request as "METHOD path?query" in the
        /// returned list. The caller owns the app and must dispose it.
        /// </summary>
        private static async Task<(WebApplication app, List<string> received)> StartWebhookReceiver()
        {
            var received = new List<string>();
            var app = WebhookReceiver.Build(0, received);
            await app.StartAsync();
            return (app, received);
        }

        [Fact]
        public async Task WebhookIsPostedAndAFailureIsAWarning()
        {
            var (app, received) = await StartWebhookReceiver();
            await using (app)
            {
                // A 200 answer counts as accepted, and the status code is part of the INFO line.
                Assert.StartsWith("[INFO] Webhook accepted with 200", await WebHookAlarm.Send($"http://{app.Address()}/alarm?camera=Gate"));
                Assert.Equal("POST /alarm?camera=Gate", Assert.Single(received));
                // Once stopped, the same address refuses connections, so the next send returns a
                // warning instead of throwing.
                await app.StopAsync();
                Assert.StartsWith("[WARNING] Webhook could not be reached", await WebHookAlarm.Send($"http://{app.Address()}/alarm"));
                // An empty URL also ends in a warning, not an exception.
                Assert.StartsWith("[WARNING]", await WebHookAlarm.Send(string.Empty));
            }
        }

        /// <summary>
        /// Checks every 100 ms for up to 100 tries, about ten seconds. It then asserts once more,
        /// so a timeout fails the test instead of passing quietly.
        /// </summary>
        private static async Task WaitFor(Func<bool> condition)
        {
            for (var waited = 0; !condition() && waited < 100; waited++)
            {
                await Task.Delay(100);
            }
            Assert.True(condition());
        }

        [Fact]
        public async Task PollingSendsAtOnceAndStopsWhenCancelled()
        {
            using var receiver = new SiaReceiver(0, null);
            var (webhook, received) = await StartWebhookReceiver();
            await using (webhook)
            {
                // One token source serves all three loops, so a single Cancel must end every one
                // of them.
                var stop = new CancellationTokenSource();
                // Plain SIA polling, SIA polling with AlternativePolling, and webhook polling,
                // which takes its URL from SecondaryIP.
                var polls = new[]
                {
                    new SIAHandler().StartPolling(Sia(receiver.Port), stop),
                    new SIAHandler().StartPolling(new Settings.AlarmTransmission { AccountNumber = "77", PrimaryIP = "127.0.0.1", Port = receiver.Port, AlternativePolling = true, Pollingtime = 1 }, stop),
                    new WebhookPolling().StartPolling(new Settings.AlarmTransmission { Type = "WebHook", SecondaryIP = $"http://{webhook.Address()}/poll", Pollingtime = 1 }, stop)
                };
                // Each loop sends once at start, so two SIA frames and one webhook post are
                // expected without waiting for a later poll.
                await WaitFor(() => receiver.Received.Count == 2 && received.Count == 1);
                // Plain polling sends a NULL frame with empty brackets.
                Assert.Contains(receiver.Received, m => System.Text.RegularExpressions.Regex.IsMatch(m, @"^NULL 0001 #1234 \[\]" + Timestamp));
                // AlternativePolling sends a SIA-DCS frame with an NTX0 event instead. Each new
                // handler also numbers from 0001.
                Assert.Contains(receiver.Received, m => m.StartsWith("SIA-DCS 0001 #77 [#77|NTX0]"));
                Assert.Equal("POST /poll", received[0]);
                stop.Cancel();
                // WaitAll returns false if any loop is still running five seconds after the
                // cancel.
                Assert.True(Task.WaitAll(polls, TimeSpan.FromSeconds(5)));
            }
        }
    }

    public class WaveRecordTests
    {
        [Fact]
        public async Task BookmarkSaysWhatWasSentAndTheTemporaryLinkSignsInAsANewUser()
        {
            // The stub Wave server loads its cameras, users and groups from wave-seed.json next to
            // the test binaries.
            await using var wave = WaveServer.Build(0, Path.Combine(AppContext.BaseDirectory, "wave-seed.json"));
            await wave.StartAsync();
            using var handler = new WaveCommunicator.WaveEventHandler(wave.Address(), "admin", "StandIn-Pass1");
            var account = new Settings.AlarmTransmission { AccountName = "North", WaveSystemID = wave.Address(), UserGroup = "{f1000000-0000-4000-8000-000000000002}", LinkExpiration = 2 };
            var alarmTime = DateTime.UtcNow;
            // The arguments are the message tokens, the send result, the alarm time, the camera id
            // without braces, the account and a retry count of 2. That count ends up in the
            // description.
            await CreateWave.Bookmark(new[] { "BA001", "{c1000000-0000-4000-8000-000000000001}" }, "[WARNING] no ACK", alarmTime, handler, "c1000000-0000-4000-8000-000000000001", account, 2);
            var bookmark = Assert.Single(await handler.GetBookmarksAsync(0));
            Assert.Equal(("Alarm BA001 failed", "North: [WARNING] no ACK (retries: 2)"), (bookmark.name, bookmark.description));
            // The bookmark starts five seconds before the alarm: Epoch gives milliseconds, so 5000
            // ms are subtracted.
            Assert.Equal(DateCalculations.Epoch(alarmTime) - 5000, bookmark.startTimeMs);

            // The first id becomes the relay host name, and the second the media file the link
            // opens.
            var link = await CreateWave.CreateTemporaryWaveLink(handler, account, "c0ffee00-1234-4cde-8f00-0123456789ab", "c1000000-0000-4000-8000-000000000001");
            Assert.StartsWith("https://c0ffee00-1234-4cde-8f00-0123456789ab.relay.vmsproxy.com/media/c1000000-0000-4000-8000-000000000001.webm?pos=", link);
            var user = Assert.Single((await handler.GetUsersAsync(false))!, u => u.type == "temporaryLocal");
            Assert.Equal(new[] { account.UserGroup }, user.groupIds);
            // LinkExpiration 2 gives a token ending two hours after creation, 7200 seconds; the
            // lower bound allows ten seconds of test run time.
            Assert.InRange(user.temporaryToken!.endS - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 7190, 7200);
            // The auth value is URL-escaped Base64 beginning "username:", so it is unescaped and
            // decoded to tie it to the new temporary user.
            var auth = Uri.UnescapeDataString(link.Substring(link.IndexOf("&auth=") + 6));
            Assert.StartsWith(user.name + ":", Encoding.UTF8.GetString(Convert.FromBase64String(auth)));
        }
    }

    [Collection("MainService")]
    public class ReceiverTests
    {
        /// <summary>
        /// A camera id present in the stub server's seed data.
        /// </summary>
        private const string Gate = "c1000000-0000-4000-8000-000000000001";

        [Fact]
        public async Task ReceivedAlarmsAreCheckedForFormatPasswordCameraAndLicence()
        {
            await using var wave = WaveServer.Build(0, Path.Combine(AppContext.BaseDirectory, "wave-seed.json"));
            await wave.StartAsync();
            // A new application name gives the app its own settings file, so accounts saved by
            // earlier tests can't leak in.
            Startup.applicationName = "WaveAlarmTransmitter-" + Guid.NewGuid().ToString("N");
            var settings = new Settings(Startup.applicationName, true);
            var all = settings.GetAllSettings(false);
            // A camera that the Wave system does not have: no Wave server is in use, so no licence is needed.
            all.AlarmTransmission.Add(new Settings.AlarmTransmission
            {
                Type = "SIA", AccountName = "North", WaveSystemID = wave.Address(), WaveUser = "admin", WavePassword = "StandIn-Pass1",
                WaveCameraList = { new Settings.WaveCamera { CameraID = "d0000000-0000-4000-8000-00000000000a" } }
            });
            settings.SaveSettings(all);

            await using var app = new WebApplicationFactory<Wave_Alarm_Transmitter.Program>();
            // CreateClient starts the app, which reads the settings file saved above.
            var client = app.CreateClient();
            // Posts raw text with Basic auth as admin. Bad messages and bad passwords still get a
            // success status, so their outcome shows only in the log.
            async Task Post(string path, string body, string password)
            {
                using var request = new HttpRequestMessage(HttpMethod.Post, path) { Content = new StringContent(body) };
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:" + password)));
                Assert.True((await client.SendAsync(request)).IsSuccessStatusCode);
            }
            bool Logged(string text) => Logger.GetLogEvents().Any(e => e.LogText.Contains(text));
            // The only account's camera is unknown to Wave, so the count of servers in use must
            // settle at zero before any alarm is posted.
            await WaitForCount(0);

            // No GUID in the body.
            await Post("/api/sia", "hello", "StandIn-Pass1");
            // A GUID is present but the first token is rejected.
            await Post("/api/sia", "12 {" + Gate + "}", "StandIn-Pass1");
            // Gate is not yet in any account's camera list.
            await Post("/api/sia", $"BA001 {{{Gate}}}", "StandIn-Pass1");
            // A listed camera, but the wrong password.
            await Post("/api/sia", "BA003 {d0000000-0000-4000-8000-00000000000a}", "wrong");
            await WaitFor(() => Logged("Invalid message format or GUID: hello") && Logged("wrong format and will not be transmitted: 12 {")
                && Logged("CameraID from incoming message is not in any transmission setting")
                && Logged("Wrong credentials is used in the Wave alarm rule"));

            // A first token too short for the account number throws while sending: the alarm is kept for a retry.
            var shortToken = new WaveCommunicator.Models.WaveData { Type = "SIA", Message = "BA01 {d0000000-0000-4000-8000-00000000000a}", PassWord = "StandIn-Pass1", AddedDate = DateTime.UtcNow };
            // Goes straight into MainService without HTTP. The object is updated in place, so its
            // retry count and AddedDate can be watched.
            MainService.IncomingMessage(shortToken);
            // A kept alarm shows one retry and an AddedDate moved past the current time.
            await WaitFor(() => shortToken.SendRetries == 1 && shortToken.AddedDate > DateTime.UtcNow);

            // Now a camera of the Wave system: one server in use, and no licence.
            MainService.allSettings.AlarmTransmission[0].WaveCameraList.Add(new Settings.WaveCamera { CameraID = Gate });
            // Saving makes the service count the Wave servers again, now one, and no licence key
            // covers it.
            await MainService.SaveSettings();
            await WaitForCount(1);
            await Post("/api/sia", $"BA001 {{{Gate}}}", "StandIn-Pass1");
            await WaitFor(() => Logged("You don't have enough licenses, alarms will not be sent"));
        }

        private static async Task WaitForCount(int servers)
        {
            await WaitFor(() => MainService.GetUsedLicenses() == servers);
        }

        private static async Task WaitFor(Func<bool> condition)
        {
            for (var waited = 0; !condition() && waited < 150; waited++)
            {
                await Task.Delay(100);
            }
            // On a timeout, the first 30 log lines with their times go into the failure message.
            Assert.True(condition(), string.Join("\n", Logger.GetLogEvents().Take(30).Select(e => e.TimeStamp.ToString("HH:mm:ss.fff ") + e.LogText)));
        }
    }
}
