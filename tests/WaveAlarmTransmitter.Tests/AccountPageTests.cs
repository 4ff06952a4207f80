/*
 * Each test starts its own WaveServer on a free port and writes one account pointing at it into
 * MainService's static settings. It then renders a settings page with bUnit and waits until the
 * page shows the server version and the Gate camera. Next it edits inputs and clicks buttons, and
 * reads the result back from storage through a new Settings object. Radzen applies changes
 * asynchronously, so every outcome is awaited with a timeout instead of asserted at once.
 */
using Bunit;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Radzen;
using SettingsEngine;
using Stubs;
using Wave_Alarm_Transmitter;
using WaveAlarmTransmitter.Services;
using Xunit;

namespace WaveAlarmTransmitter.Tests
{
    /// <summary>
    /// These tests share the static MainService settings, and xUnit does not run tests of one
    /// collection in parallel.
    /// </summary>
    [Collection("MainService")]
    public class AccountPageTests : IAsyncLifetime
    {
        private const string Gate = "{c1000000-0000-4000-8000-000000000001}";
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own server built from
        /// the unchanged seed file.
        /// </summary>
        private WebApplication wave = null!;

        public async Task InitializeAsync()
        {
            wave = WaveServer.Build(0, Path.Combine(AppContext.BaseDirectory, "wave-seed.json"));
            await wave.StartAsync();
        }

        public async Task DisposeAsync() => await wave.DisposeAsync();

        /// <summary>Fresh settings with one account of the type, on the Wave stand-in, with the Gate camera.</summary>
        private Settings.AlarmTransmission Account(string type, string name = "North")
        {
            TestSettings.Fresh();
            var account = new Settings.AlarmTransmission
            {
                Type = type, AccountName = name, AccountNumber = "1234", PrimaryIP = "127.0.0.1", Port = 12000,
                WaveSystemID = wave.Address(), WaveUser = "admin", WavePassword = "StandIn-Pass1",
                WaveCameraList = { new Settings.WaveCamera { CameraID = Gate, CameraName = "Gate" } }
            };
            // Stored uses Assert.Single, so the saved settings must hold this account and no
            // other.
            MainService.allSettings.AlarmTransmission.Add(account);
            MainService.settings.SaveSettings(MainService.allSettings);
            return account;
        }

        /// <summary>
        /// Reading through a new Settings object shows what was written to storage, not the
        /// in-memory MainService.allSettings.
        /// </summary>
        private static Settings.AlarmTransmission Stored() => Assert.Single(new Settings(Startup.applicationName, false).GetAllSettings(false).AlarmTransmission);

        /// <summary>
        /// Waits up to 10 seconds, because the version line and the Gate entry in Dropdown1 appear
        /// only after the page's calls to the server return.
        /// </summary>
        private static IRenderedComponent<T> RenderConnected<T>(BunitContext context) where T : IComponent
        {
            var page = context.Render<T>();
            page.WaitForAssertion(() =>
            {
                Assert.Contains("Connected to Server ver: 6.0.1.39873", page.Markup);
                Assert.Contains("Gate", page.Find("div.rz-dropdown:has(input[name=Dropdown1])").TextContent);
            }, TimeSpan.FromSeconds(10));
            return page;
        }

        /// <summary>Radzen's inputs hand their values on asynchronously, so each outcome is waited for.</summary>
        private static void Click<T>(IRenderedComponent<T> page, string text) where T : IComponent =>
            page.FindAll("button").First(b => b.TextContent.Contains(text)).Click();

        private static void Eventually<T>(IRenderedComponent<T> page, Action assertion) where T : IComponent =>
            page.WaitForAssertion(assertion, TimeSpan.FromSeconds(5));

        [Fact]
        public void SiaAccountIsLoadedEditedAndSaved()
        {
            Account("SIA");
            using var context = TestSettings.Context();
            var page = RenderConnected<Pages.SiaSettings>(context);
            Assert.Equal("North", page.Find("input[name=TxbAccountNumber]").GetAttribute("value"));

            page.Find("input[name=TxbPrimaryIPq]").Change("127.0.0.9");
            page.Find("input[name=TxbPort]").Change("12001");
            Click(page, "Save");
            // Saving leads to the /saving page with a returnUrl, so the test waits for that
            // navigation before reading storage.
            Eventually(page, () => Assert.EndsWith("/saving?returnUrl=/sia-settings", context.Services.GetRequiredService<NavigationManager>().Uri));
            var stored = Stored();
            Assert.Equal(("127.0.0.9", 12001, Gate), (stored.PrimaryIP, stored.Port, stored.WaveCameraList.Single().CameraID));
        }

        [Fact]
        public void WebhookAccountIsLoadedEditedAndSaved()
        {
            // The secondary URL is set after Account has saved, so it is saved again for the page
            // to load it.
            Account("WebHook").SecondaryIP = "http://127.0.0.1:8090/poll";
            MainService.settings.SaveSettings(MainService.allSettings);
            using var context = TestSettings.Context();
            var page = RenderConnected<Pages.WebhookSettings>(context);
            Assert.Equal("http://127.0.0.1:8090/poll", page.Find("input[name=Textbox0]").GetAttribute("value"));
            // The click goes to the enclosing .rz-switch element, and the rz-switch-checked class
            // on that element shows the new state.
            page.Find("input[name=Switch1]").Closest(".rz-switch")!.Click();
            Eventually(page, () => Assert.Contains("rz-switch-checked", page.Find("input[name=Switch1]").Closest(".rz-switch")!.ClassName));
            Click(page, "Save");
            // Stored reads storage anew on each call, and Eventually retries the whole tuple until
            // all three match.
            Eventually(page, () => Assert.Equal((true, "http://127.0.0.1:8090/poll", "WebHook"), (Stored().WeekendDisarm, Stored().SecondaryIP, Stored().Type)));
        }

        [Fact]
        public void EvalinkAccountIsLoadedEditedAndSaved()
        {
            Account("EvalinkWebhook");
            using var context = TestSettings.Context();
            var page = RenderConnected<Pages.EvalinkSettings>(context);
            Assert.Equal(wave.Address(), page.Find("input[name=TxbWaveServer]").GetAttribute("value"));
            page.Find("input[name=Switch0]").Closest(".rz-switch")!.Click();
            Eventually(page, () => Assert.Contains("rz-switch-checked", page.Find("input[name=Switch0]").Closest(".rz-switch")!.ClassName));
            Click(page, "Save");
            Eventually(page, () => Assert.Equal((true, "1234", Gate), (Stored().WeekdayDisarm, Stored().AccountNumber, Stored().WaveCameraList.Single().CameraID)));
        }

        [Fact]
        public void SaveRefusesAnEmptyNameAndANewAccountWithANameInUse()
        {
            Account("SIA");
            using var context = TestSettings.Context();
            var page = RenderConnected<Pages.SiaSettings>(context);
            var notifications = context.Services.GetRequiredService<NotificationService>().Messages;

            // Each Save below is refused for a different reason: an empty name, then the existing
            // name North, then a port that is not a number. Each check waits for the Detail of the
            // newest notification.
            Click(page, "New account");
            page.Find("input[name=TxbPort]").Change("12000");
            Click(page, "Save");
            Eventually(page, () => Assert.Equal("The account needs a name", notifications.LastOrDefault()?.Detail));
            page.Find("input[name=TxbAccountNumber]").Change("North");
            Click(page, "Save");
            Eventually(page, () => Assert.Equal("An account named North exists already", notifications.LastOrDefault()?.Detail));
            page.Find("input[name=TxbAccountNumber]").Change("South");
            page.Find("input[name=TxbPort]").Change("port");
            Click(page, "Save");
            Eventually(page, () => Assert.Equal("The SIA port must be a number from 1 to 65535", notifications.LastOrDefault()?.Detail));
            // Assert.Single inside Stored also proves that none of the refused accounts was
            // written.
            Assert.Equal("North", Stored().AccountName);
        }

        [Fact]
        public void ExtraWeekendDaysAreAddedOnceRemovedAndSavedAsTheSchedulerReadsThem()
        {
            Account("SIA");
            using var context = TestSettings.Context();
            var page = RenderConnected<Pages.SiaSettings>(context);
            // Two clicks add today only once, so the list holds a single item. The stored string
            // is today's ToShortDateString in the current culture.
            Click(page, "Add date");
            Click(page, "Add date");
            var today = DateTime.Today.ToShortDateString();
            Eventually(page, () => Assert.Single(page.FindAll("ul.rz-listbox-list li")));
            Click(page, "Save");
            Eventually(page, () => Assert.Equal(new[] { today }, Stored().WeekendDays));

            // Rendering again loads the saved date from settings before it is selected and
            // removed.
            page = RenderConnected<Pages.SiaSettings>(context);
            // The click is inside Eventually because Find throws until the list item has been
            // rendered.
            Eventually(page, () => page.Find("ul.rz-listbox-list li").Click());
            Eventually(page, () => Assert.Contains("rz-state-highlight", page.Find("ul.rz-listbox-list li").ClassName));
            Click(page, "Remove date");
            Eventually(page, () => Assert.Empty(page.FindAll("ul.rz-listbox-list li")));
            Click(page, "Save");
            Eventually(page, () => Assert.Empty(Stored().WeekendDays));
        }

        [Fact]
        public void ConnectionTypeSwitchesBetweenTheHostAndTheSystemRow()
        {
            Account("WebHook");
            using var context = TestSettings.Context();
            var page = RenderConnected<Pages.WebhookSettings>(context);
            // RowOf gives the style of the row around the named input, or an empty string when the
            // row has no style.
            string RowOf(string input) => page.Find($"[name={input}]").Closest("div.row")!.GetAttribute("style") ?? string.Empty;
            // With the account as created, the server host row shows and the Dropdown4 row is
            // hidden. Choosing "Cloud" in Dropdown3 swaps them.
            Assert.Equal(("", "display: none"), (RowOf("TxbWaveServer"), RowOf("Dropdown4")));
            page.FindAll("div.rz-dropdown:has(input[name=Dropdown3]) li").First(li => li.TextContent.Trim() == "Cloud").Click();
            Eventually(page, () => Assert.Equal(("display: none", ""), (RowOf("TxbWaveServer"), RowOf("Dropdown4"))));
        }
    }
}
