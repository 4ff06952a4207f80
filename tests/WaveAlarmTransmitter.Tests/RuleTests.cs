/*
 * Creates Wave alarm rules and soft-trigger buttons and switches them, against a stub Wave server
 * speaking either the v4 or the v2 API. Rules reads back whatever the stub holds and reduces both
 * API shapes to one tuple, so each theory asserts the same way for both versions. Arming and
 * disarming are driven by pressing buttons on the stub, which calls back into the app. They are
 * also driven by calling ArmDisarmService's private scheduling step through reflection with chosen
 * times. These tests change MainService statics, hence the shared collection.
 */
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Reflection;
using ArrivalNetLogging;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc.Testing;
using SettingsEngine;
using Stubs;
using Wave_Alarm_Transmitter;
using Wave_API_Communicator.Models;
using WaveAlarmTransmitter.Logic;
using WaveAlarmTransmitter.Services;
using WaveCommunicator;
using Xunit;

namespace WaveAlarmTransmitter.Tests
{
    [Collection("MainService")]
    public class RuleTests
    {
        private const string Password = "StandIn-Pass1";
        private static readonly WaveDevices Gate = new() { id = "{c1000000-0000-4000-8000-000000000001}", logicalId = "1" };
        private static readonly WaveDevices CarPark = new() { id = "{c1000000-0000-4000-8000-000000000002}", logicalId = "2" };

        private static async Task<WebApplication> StartWave(string api)
        {
            var wave = WaveServer.Build(0, Path.Combine(AppContext.BaseDirectory, "wave-seed.json"), api);
            await wave.StartAsync();
            return wave;
        }

        /// <summary>
        /// The caller disposes the returned handler.
        /// </summary>
        private static WaveEventHandler Connect(WebApplication wave) => new(wave.Address(), "admin", Password);

        /// <summary>Each rule or button by comment: (disabled, content, login, url).</summary>
        private static async Task<Dictionary<string, List<(bool disabled, string content, string login, string url)>>> Rules(WebApplication wave)
        {
            using var handler = Connect(wave);
            // v4 returns each rule's action as fields. The older API keeps it as a JSON string
            // with the credentials inside the URL, so the two branches unpack differently.
            if (await handler.GetApiVersion() == "v4")
            {
                return (await handler.GetRulesv4Async()).GroupBy(r => r.comment)
                    .ToDictionary(g => g.Key, g => g.Select(r => (r.disabled, r.action.content, r.action.auth.login, r.action.url)).ToList());
            }
            return (await handler.GetEventRulesAsync()).GroupBy(r => r.Event.comment).ToDictionary(g => g.Key, g => g.Select(r =>
            {
                var action = System.Text.Json.JsonDocument.Parse(r.Event.actionParams).RootElement;
                var url = new Uri(action.GetProperty("url").GetString()!);
                // The login comes from the URL's user info, and the URL is rebuilt without it, so
                // both branches yield the same url.
                return (r.Event.disabled, action.GetProperty("text").GetString()!, url.UserInfo, $"{url.Scheme}://{url.Authority}{url.AbsolutePath}");
            }).ToList());
        }

        [Theory]
        [InlineData("v4")]
        [InlineData("v2")]
        public async Task RulesCarryTheirCommentContentAndAuth(string api)
        {
            await using var wave = await StartWave(api);
            // Rules are grouped by comment: BA makes the account's alarm rule per camera and TA
            // its technical rule.
            Assert.True(await CreateWave.CreateRules("BA", new List<WaveDevices> { Gate, CarPark }, wave.Address(), "admin", Password, "North", "http://127.0.0.1:8080/api/sia"));
            Assert.True(await CreateWave.CreateRules("TA", new List<WaveDevices> { Gate }, wave.Address(), "admin", Password, "North", "http://127.0.0.1:8080/api/sia"));
            var rules = await Rules(wave);
            // v4 stores only the login, while v2 embeds login:password in the URL, so the expected
            // login differs.
            var login = api == "v4" ? "admin" : "admin:" + Password;
            // One rule per camera, numbered from 001 in list order, with the code followed by the
            // braced camera id as content.
            Assert.Equal(new[] { (false, "BA001 " + Gate.id, login, "http://127.0.0.1:8080/api/sia"), (false, "BA002 " + CarPark.id, login, "http://127.0.0.1:8080/api/sia") }, rules["North_ALARMRULE"]);
            Assert.Equal((false, "TA001 " + Gate.id), (rules["North_TECHNICALRULE"][0].disabled, rules["North_TECHNICALRULE"][0].content));
            // A wrong password makes CreateRules return false rather than throw.
            Assert.False(await CreateWave.CreateRules("BA", new List<WaveDevices> { Gate }, wave.Address(), "admin", "wrong", "North", "http://127.0.0.1:8080/api/sia"));
        }

        /// <summary>
        /// Asks the OS for a free loopback port and releases it. The app must listen on a known
        /// port because the button URLs point at it.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Weekday: disarm at 18:00, arm at 07:00. Weekend: disarm at 08:00, arm at 09:00.
        /// </summary>
        private static Settings.AlarmTransmission Account(WebApplication wave) => new()
        {
            Type = "SIA", AccountName = "North", WaveSystemID = wave.Address(), WaveUser = "admin", WavePassword = Password,
            WeekdayDisarm = true, WeekdayDisarmTime = new DateTime(2026, 1, 1, 18, 0, 0), WeekdayArmTime = new DateTime(2026, 1, 1, 7, 0, 0),
            WeekendDisarmTime = new DateTime(2026, 1, 1, 8, 0, 0), WeekendArmTime = new DateTime(2026, 1, 1, 9, 0, 0)
        };

        private static async Task Press(WebApplication wave, string button)
        {
            // The callback accepts whatever certificate the stub presents over HTTPS. The stub
            // runs the named button's action and reports the status it got.
            var ran = await new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, _, _, _) => true })
                .PostAsJsonAsync($"https://{wave.Address()}/stub/raise", new { softTrigger = button });
            Assert.Contains("\"status\":\"200\"", await ran.Content.ReadAsStringAsync());
        }

        [Theory]
        [InlineData("v4")]
        [InlineData("v2")]
        public async Task ButtonPressesArmDisarmAndOverrideTheNextArming(string api)
        {
            await using var wave = await StartWave(api);
            Startup.applicationName = "WaveAlarmTransmitter-" + Guid.NewGuid().ToString("N");
            var settings = new Settings(Startup.applicationName, true);
            var all = settings.GetAllSettings(false);
            all.Setting.WebPort = FreePort();
            all.AlarmTransmission.Add(Account(wave));
            settings.SaveSettings(all);
            await using var app = new WebApplicationFactory<Wave_Alarm_Transmitter.Program>();
            // Kestrel listens on the saved WebPort so the stub can reach /api/control over real
            // TCP; the in-memory test server alone can't be called from outside.
            app.UseKestrel(all.Setting.WebPort);
            app.StartServer();

            var cameras = new List<WaveDevices> { Gate };
            Assert.True(await MainService.CreateRules("BA", cameras, wave.Address(), "admin", Password, "North", $"http://127.0.0.1:{all.Setting.WebPort}/api/sia"));
            Assert.True(await MainService.CreateArmDisarmButton(cameras, wave.Address(), "admin", Password, "North", new List<string>(), false));
            Assert.True(await MainService.CreateOverrideButton(cameras, wave.Address(), "admin", Password, "North", new List<string>()));
            // Disabled flags of the alarm rule, the ARM button and the DISARM button, in that
            // order.
            async Task<(bool, bool, bool)> Disabled()
            {
                var rules = await Rules(wave);
                return (rules["North_ALARMRULE"][0].disabled, rules["North_BUTTON_ARM"][0].disabled, rules["North_BUTTON_DISARM"][0].disabled);
            }
            // Armed: the alarm rule is on, ARM is disabled and DISARM is enabled.
            Assert.Equal((false, true, false), await Disabled());
            Assert.Equal($"http://127.0.0.1:{all.Setting.WebPort}/api/control", (await Rules(wave))["North_BUTTON_DISARM"][0].url);

            // Disarming turns all three flags over, and arming restores them.
            await Press(wave, "North_BUTTON_DISARM");
            Assert.Equal((true, false, true), await Disabled());
            await Press(wave, "North_BUTTON_ARM");
            Assert.Equal((false, true, false), await Disabled());

            // A press with another password changes nothing.
            using var client = app.CreateClient();
            client.DefaultRequestHeaders.Authorization = new("Basic", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("admin:wrong")));
            // A wrong Basic password gets 401 and leaves every rule as it was.
            Assert.Equal(HttpStatusCode.Unauthorized, (await client.PostAsJsonAsync("/api/control", new { account = "North", control = "DISARM" })).StatusCode);
            Assert.Equal((false, true, false), await Disabled());

            // Override: the next scheduled arming is skipped, the one after it arms.
            await Press(wave, "North_BUTTON_OVERRIDE");
            // Override sets BlockNextArm in the saved file, read here through a new Settings
            // instance.
            Assert.True(new Settings(Startup.applicationName, false).GetAllSettings(false).AlarmTransmission[0].BlockNextArm);
            var scheduler = new ArmDisarmService();
            var tuesday = new DateTime(2026, 12, 15);
            // 18:00 on a weekday is the disarm time, so the rules switch to disarmed.
            await Schedule(scheduler, tuesday.AddHours(18));
            Assert.Equal((true, false, true), await Disabled());
            // 07:00 next day would arm, but BlockNextArm skips it and is then cleared.
            await Schedule(scheduler, tuesday.AddDays(1).AddHours(7));
            Assert.Equal((true, false, true), await Disabled());
            Assert.False(new Settings(Startup.applicationName, false).GetAllSettings(false).AlarmTransmission[0].BlockNextArm);
            // The next 07:00 arms as normal.
            await Schedule(scheduler, tuesday.AddDays(2).AddHours(7));
            Assert.Equal((false, true, false), await Disabled());
        }

        private static async Task Schedule(ArmDisarmService scheduler, DateTime minute)
        {
            // The private step takes the minute to act on, so the test picks the time instead of
            // waiting on the clock. If the method is renamed, GetMethod returns null and the call
            // throws.
            await (Task)typeof(ArmDisarmService).GetMethod("ProcessAlarmsAsync", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(scheduler, new object[] { minute })!;
        }

        [Fact]
        public async Task ExtraWeekendDaysUseTheWeekendTimes()
        {
            await using var wave = await StartWave("v4");
            // Fresh loads MainService.allSettings, which the scheduling step reads.
            TestSettings.Fresh();
            // An account whose host was typed with a space fails alone; the next one still disarms.
            var typo = Account(wave);
            typo.AccountName = "Typo";
            // A host with a space can't be turned into a server address; its error is logged and
            // must not stop the next account.
            typo.WaveSystemID = "wave server";
            typo.WeekendDisarm = true;
            // The extra weekend day is stored as a short date string in the current culture's
            // format.
            typo.WeekendDays.Add(new DateTime(2026, 12, 24).ToShortDateString());
            MainService.allSettings.AlarmTransmission.Add(typo);
            var account = Account(wave);
            account.AccountName = "Holiday";
            // With weekday disarming off, only an extra weekend day can bring a disarm at 08:00.
            account.WeekdayDisarm = false;
            account.WeekendDisarm = true;
            account.WeekendDays.Add(new DateTime(2026, 12, 24).ToShortDateString());
            MainService.allSettings.AlarmTransmission.Add(account);
            // The day before the extra day is an ordinary weekday, so Holiday is not disarmed.
            await Schedule(new ArmDisarmService(), new DateTime(2026, 12, 23, 8, 0, 0));
            Assert.DoesNotContain(Logger.GetLogEvents().Take(5), e => e.LogText == "[INFO] Disarming account Holiday");
            await Schedule(new ArmDisarmService(), new DateTime(2026, 12, 24, 8, 0, 0));
            // Take(5) looks only at the first five log entries.
            Assert.Contains(Logger.GetLogEvents().Take(5), e => e.LogText == "[INFO] Disarming account Holiday");
            Assert.Contains(Logger.GetLogEvents(), e => e.LogText.StartsWith("[ERROR] Arming or disarming account Typo failed"));
        }

        [Fact]
        public async Task OnlyExpiredTemporaryUsersAreDeleted()
        {
            await using var wave = await StartWave("v4");
            using var handler = Connect(wave);
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // Expired a minute ago; the other temporary user is valid for another hour.
            await handler.CreateUserAsync(new Users { name = "expired", type = "temporaryLocal", temporaryToken = new TemporaryToken { startS = now - 7200, endS = now - 60 } });
            await handler.CreateUserAsync(new Users { name = "valid", type = "temporaryLocal", temporaryToken = new TemporaryToken { startS = now, endS = now + 3600 } });
            // Not a temporary user, so it must stay whatever its token fields are.
            await handler.CreateUserAsync(new Users { name = "staff", fullName = "Staff" });
            await CreateWave.DeleteExpiredTemporaryUsers(handler);
            var names = (await handler.GetUsersAsync(false))!.Select(u => u.name).ToList();
            Assert.DoesNotContain("expired", names);
            Assert.Contains("valid", names);
            Assert.Contains("staff", names);
            // The total includes the users from the seed file, which must survive as well.
            Assert.Equal(5, names.Count);
        }
    }
}
