/*
 * Runs the web app and its pages against real settings files. Whole-app tests use
 * WebApplicationFactory, while pages and layouts are rendered with bunit through
 * TestSettings.Context. Most tests first call TestSettings.Fresh, which points MainService's
 * static settings at a new file under a new name. The class is in the MainService collection so no
 * other test changes those statics at the same time. Assertions read the saved file back through a
 * new Settings instance, so they check what was written rather than what is in memory.
 */
using System.Security.Cryptography;
using System.Text;
using ArrivalNetLogging;
using ArrivalNetLogging.Data;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Testing;
using Radzen;
using SettingsEngine;
using Wave_Alarm_Transmitter;
using Microsoft.Extensions.DependencyInjection;
using WaveAlarmTransmitter.Services;
using WaveAlarmTransmitter.Shared;
using Xunit;

namespace WaveAlarmTransmitter.Tests
{
    [Collection("MainService")]
    public class WebAppTests
    {
        [Fact]
        public async Task AppStartsWithANewSettingsFileAndServesTheLoginPage()
        {
            // A fixed name, so the folder path can be built below. The config folder is new for
            // each test run, so the file is still created fresh.
            Startup.applicationName = "WaveAlarmTransmitter-start";
            await using var app = new WebApplicationFactory<Wave_Alarm_Transmitter.Program>();
            var page = await app.CreateClient().GetStringAsync("/login");
            Assert.Contains("_framework/blazor.web.js", page);
            Assert.Contains("Radzen.Blazor.js", page);
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WaveAlarmTransmitter-start");
            // A new settings file stores the default password plainly as admin.
            Assert.Equal("admin", new Settings("WaveAlarmTransmitter-start", false).GetAllSettings(false).Setting.LoginPassword);
            Assert.Contains("creating a new settings file", File.ReadAllText(Path.Combine(folder, "log.txt")));
        }

        [Fact]
        public async Task AppGoesOnWhenAnAccountsWaveHostCannotBeParsed()
        {
            var settings = TestSettings.Fresh();
            var all = settings.GetAllSettings(false);
            all.AlarmTransmission.Add(new Settings.AlarmTransmission { Type = "SIA", AccountName = "Typo", WaveSystemID = "wave server", WaveUser = "admin", WavePassword = "secret" });
            settings.SaveSettings(all);
            await using var app = new WebApplicationFactory<Wave_Alarm_Transmitter.Program>();
            var client = app.CreateClient();
            // Waits up to about ten seconds for the server count to fail on the bad host.
            for (var waited = 0; waited < 100 && !Logger.GetLogEvents().Any(e => e.LogText.StartsWith("[WARNING] Could not count the Wave servers in use")); waited++)
            {
                await Task.Delay(100);
            }
            Assert.Contains(Logger.GetLogEvents(), e => e.LogText.StartsWith("[WARNING] Could not count the Wave servers in use"));
            // The app still serves pages after that failure.
            Assert.Contains("Radzen.Blazor.js", await client.GetStringAsync("/login"));
        }

        private static (IRenderedComponent<LoginLayout> layout, NavigationManager nav, Data.LoginState state) RenderLogin(BunitContext context)
        {
            var layout = context.Render<LoginLayout>();
            // Both services come from the context, so they are the instances the layout itself
            // uses.
            return (layout, context.Services.GetRequiredService<NavigationManager>(), context.Services.GetRequiredService<Data.LoginState>());
        }

        [Fact]
        public async Task LoginOutcomes()
        {
            TestSettings.Fresh();
            using var context = TestSettings.Context(loggedIn: false);
            var (layout, nav, state) = RenderLogin(context);
            // With the default plain password, the page warns that login is not secure.
            Assert.Contains("Login is not secure", layout.Markup);

            await layout.InvokeAsync(() => layout.Instance.LoginEvent(new LoginArgs { Username = "admin", Password = "wrong" }));
            Assert.Equal(("Wrong password", false), (layout.Instance.passwordStatus, state.IsLoggedIn));
            await layout.InvokeAsync(() => layout.Instance.LoginEvent(new LoginArgs { Username = "root", Password = "admin" }));
            // A wrong user name and a wrong password give different messages.
            Assert.Equal(("Wrong username", false), (layout.Instance.passwordStatus, state.IsLoggedIn));
            // No stored password: the default admin is the only one, an empty password is wrong.
            MainService.allSettings.Setting.LoginPassword = string.Empty;
            await layout.InvokeAsync(() => layout.Instance.LoginEvent(new LoginArgs { Username = "admin", Password = string.Empty }));
            Assert.Equal(("Wrong password", false), (layout.Instance.passwordStatus, state.IsLoggedIn));

            await layout.InvokeAsync(() => layout.Instance.LoginEvent(new LoginArgs { Username = "admin", Password = "admin" }));
            Assert.True(state.IsLoggedIn);
            // With no account configured, a successful login goes to /settings.
            Assert.EndsWith("/settings", nav.Uri);

            // With a stored hash and an account, the login goes on to the SIA page.
            MainService.allSettings.Setting.LoginPassword = MainService.settings.CreateHash("N3w-Secret");
            MainService.allSettings.AlarmTransmission.Add(new Settings.AlarmTransmission { AccountName = "North", Type = "SIA" });
            using var second = TestSettings.Context(loggedIn: false);
            // A new render, so the layout reads the stored hash and drops the warning.
            var (again, nav2, state2) = RenderLogin(second);
            Assert.DoesNotContain("Login is not secure", again.Markup);
            var storedHash = MainService.allSettings.Setting.LoginPassword;
            // Typing the stored hash itself fails: a hash only ever verifies the password it was
            // made from.
            await again.InvokeAsync(() => again.Instance.LoginEvent(new LoginArgs { Username = "admin", Password = storedHash }));
            Assert.Equal(("Wrong password", false), (again.Instance.passwordStatus, state2.IsLoggedIn));
            await again.InvokeAsync(() => again.Instance.LoginEvent(new LoginArgs { Username = "admin", Password = "N3w-Secret" }));
            Assert.True(state2.IsLoggedIn);
            // With an account present, the login goes on to the SIA page.
            Assert.EndsWith("/sia-settings", nav2.Uri);
        }

        [Fact]
        public void PagesSendAVisitorWhoIsNotLoggedInToTheLogin()
        {
            TestSettings.Fresh();
            using var context = TestSettings.Context(loggedIn: false);
            context.Render<MainLayout>(p => p.Add(l => l.Body, b => b.AddContent(0, "page")));
            Assert.EndsWith("/login", context.Services.GetRequiredService<NavigationManager>().Uri);
        }

        [Fact]
        public void SettingsPageUpgradesThePasswordAndSavesPortAndKey()
        {
            var settings = TestSettings.Fresh();
            using var context = TestSettings.Context();
            var page = context.Render<Pages.Settings>();

            page.Find("input[name=Password1]").Change("N3w-Secret");
            page.FindAll("button").Single(b => b.TextContent.Contains("Upgrade")).Click();
            // Upgrade stores the typed password as a hash, checked below against the saved file.
            Assert.Contains("stored as a hash", page.Markup);
            var stored = new Settings(Startup.applicationName, false).GetAllSettings(false).Setting;
            Assert.True(settings.VerifyHash(stored.LoginPassword, "N3w-Secret"));

            page.Find("input[name=Textbox2]").Change("port");
            page.FindAll("button").Single(b => b.TextContent.Contains("Save")).Click();
            // A non-number port gives an error, and the saved port stays at the default.
            Assert.Contains("must be a number from 1 to 65535", page.Markup);
            Assert.Equal(Settings.DefaultWebPort, new Settings(Startup.applicationName, false).GetAllSettings(false).Setting.WebPort);

            page.Find("input[name=Textbox2]").Change("9090");
            page.Find("input[name=Textbox6]").Change("not-a-key");
            // The licence key is checked as soon as it changes, but an invalid key is still saved
            // below.
            Assert.Contains("The licence is not valid", page.Markup);
            page.FindAll("button").Single(b => b.TextContent.Contains("Save")).Click();
            stored = new Settings(Startup.applicationName, false).GetAllSettings(false).Setting;
            Assert.Equal((9090, "not-a-key"), (stored.WebPort, stored.LicenseKey));
            Assert.Contains("new web port is used after a restart", page.Markup);
        }

        /// <summary>
        /// With null the password box is left untouched; an empty string is typed as a password.
        /// </summary>
        private static Settings.Setting SaveOnSettingsPage(string password = null)
        {
            using var context = TestSettings.Context();
            var page = context.Render<Pages.Settings>();
            if (password != null)
            {
                page.Find("input[name=Password1]").Change(password);
            }
            page.FindAll("button").Single(b => b.TextContent.Contains("Save")).Click();
            return new Settings(Startup.applicationName, false).GetAllSettings(false).Setting;
        }

        [Fact]
        public async Task UpgradedHashStaysAHashAfterALoginAndASave()
        {
            var settings = TestSettings.Fresh();
            using (var context = TestSettings.Context())
            {
                var page = context.Render<Pages.Settings>();
                page.Find("input[name=Password1]").Change("NewPass1!");
                page.FindAll("button").Single(b => b.TextContent.Contains("Upgrade")).Click();
            }
            using var login = TestSettings.Context(loggedIn: false);
            var (layout, _, state) = RenderLogin(login);
            await layout.InvokeAsync(() => layout.Instance.LoginEvent(new LoginArgs { Username = "admin", Password = "NewPass1!" }));
            Assert.True(state.IsLoggedIn);

            // Saving without touching the box keeps the stored hash, and it still verifies.
            var stored = SaveOnSettingsPage();
            Assert.True(settings.VerifyHash(stored.LoginPassword, "NewPass1!"));
        }

        [Fact]
        public async Task AnEmptyPasswordSavedOnTheSettingsPageLetsAdminAdminLogIn()
        {
            TestSettings.Fresh();
            // An empty password is saved as empty, not hashed.
            Assert.Equal("", SaveOnSettingsPage("").LoginPassword);
            using var login = TestSettings.Context(loggedIn: false);
            var (layout, _, state) = RenderLogin(login);
            Assert.Contains("Login is not secure", layout.Markup);
            await layout.InvokeAsync(() => layout.Instance.LoginEvent(new LoginArgs { Username = "admin", Password = "admin" }));
            Assert.True(state.IsLoggedIn);
        }

        [Fact]
        public void SettingsFileRoundTripsAndACorruptOneIsRefused()
        {
            var settings = TestSettings.Fresh();
            var all = settings.GetAllSettings(false);
            all.AlarmTransmission.Add(new Settings.AlarmTransmission
            {
                AccountName = "North", Type = "SIA", Port = 12000, WeekendDays = { "24/12/2026" },
                WaveCameraList = { new Settings.WaveCamera { CameraID = "c1", CameraName = "Gate" } }
            });
            Assert.True(settings.SaveSettings(all));
            var read = new Settings(Startup.applicationName, false).GetAllSettings(false);
            var account = Assert.Single(read.AlarmTransmission);
            Assert.Equal(("North", 12000, "24/12/2026", "Gate"), (account.AccountName, account.Port, account.WeekendDays[0], account.WaveCameraList[0].CameraName));

            // A truncated JSON file must be refused rather than replaced with defaults.
            File.WriteAllText(Path.Combine(settings.SettingsFolder, "settings.json"), "{ \"Setting\": ");
            Assert.Throws<InvalidDataException>(() => new Settings(Startup.applicationName, false));
            // A name with no settings file, opened without create, also throws.
            Assert.Throws<InvalidDataException>(() => new Settings("never-made-" + Guid.NewGuid(), false));
        }

        [Fact]
        public void HashVerifiesOnlyItsOwnPassword()
        {
            var settings = TestSettings.Fresh();
            var hash = settings.CreateHash("s3cret");
            Assert.True(settings.VerifyHash(hash, "s3cret"));
            // Verification is case-sensitive.
            Assert.False(settings.VerifyHash(hash, "S3cret"));
            Assert.False(settings.VerifyHash("admin", "admin"));
            // A plain password or a malformed hash string gives false instead of throwing.
            Assert.False(settings.VerifyHash("PBKDF2$!!$!!", "admin"));
        }

        [Fact]
        public async Task LicenceKeysWithoutTheServersSignatureAreRefused()
        {
            var settings = TestSettings.Fresh();
            using var otherKey = ECDsa.Create(ECCurve.NamedCurves.nistP256);
            // A payload of the hardware id and a count of 5, signed with a fresh key that is not
            // the licence server's.
            var payload = Encoding.UTF8.GetBytes(settings.GetHWID() + "|5");
            var forged = Convert.ToBase64String(payload) + "." + Convert.ToBase64String(otherKey.SignData(payload, HashAlgorithmName.SHA256));
            // An empty key, a key of another form, the forged one and one with a cut-off signature
            // each count as zero licences.
            foreach (var key in new[] { "", "ABCD-EFGH-1234", forged, Convert.ToBase64String(payload) + ".AAAA" })
            {
                Assert.Equal(0, settings.GetAmountOfLicenses(key));
                Assert.False(settings.IsLicenseKeyValid(key));
            }
            // The hardware id stays the same across Settings instances.
            Assert.Equal(settings.GetHWID(), new Settings(Startup.applicationName, false).GetHWID());

            MainService.allSettings.Setting.LicenseKey = forged;
            Assert.Equal(("License is not valid", true, false), MainService.GetLicenseInfo("", true, false, new List<string> { "North" }));
            // With no licence server reachable, activation returns a message instead of throwing.
            Assert.Contains("No answer from the licence server", (await MainService.ActivateLicenseOnline(settings.GetHWID(), forged, Startup.applicationName)).Message);
        }

        [Fact]
        public void DebugLinesAreKeptOnlyInDebugMode()
        {
            TestSettings.Fresh();
            var mark = Guid.NewGuid().ToString("N");
            MainService.SetDebugMode(false);
            Logger.LogMessage("[DEBUG] hidden " + mark);
            Logger.LogMessage("[WARNING] shown " + mark);
            MainService.SetDebugMode(true);
            Logger.LogMessage("[DEBUG] shown " + mark);
            MainService.SetDebugMode(false);
            var lines = Logger.GetLogEvents().Select(e => e.LogText).Where(t => t.EndsWith(mark)).ToList();
            // Events are listed newest first, and the hidden debug line is in neither the list nor
            // the log file.
            Assert.Equal(new[] { "[DEBUG] shown " + mark, "[WARNING] shown " + mark }, lines);
            Assert.DoesNotContain("hidden " + mark, File.ReadAllText(Logger.LogFile));
        }

        [Fact]
        public void LogPageShowsTheNewestFirstColouredByLevel()
        {
            TestSettings.Fresh();
            Logger.LogMessage("[ERROR] first");
            Logger.LogMessage("[INFO] second");
            using var context = TestSettings.Context();
            var page = context.Render<Pages.Log>();
            var rows = page.FindAll("tbody tr");
            Assert.Contains("[INFO] second", rows[0].TextContent);
            Assert.Contains("[ERROR] first", rows[1].TextContent);
            // The first row is the newest, and the ERROR row has its level colour in its markup.
            Assert.Contains("#f8d7da", rows[1].InnerHtml);
        }

        [Fact]
        public async Task SavingRestartsPollingThenReturnsAndLoadingGoesOnToLogin()
        {
            TestSettings.Fresh();
            using var context = TestSettings.Context();
            var nav = context.Services.GetRequiredService<NavigationManager>();
            nav.NavigateTo("/saving?returnUrl=/sia-settings");
            context.Render<Pages.Saving>();
            // The Saving page restarts polling and then returns to returnUrl after a delay, so the
            // test waits 1.5 s.
            await Task.Delay(1500);
            Assert.EndsWith("/sia-settings", nav.Uri);

            context.Render<Pages.Loading>();
            // Loading always goes on to the login page.
            Assert.EndsWith("/login", nav.Uri);
        }
    }
}
