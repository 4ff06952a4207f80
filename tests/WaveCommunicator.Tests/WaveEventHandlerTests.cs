/*
 * Integration tests that drive WaveEventHandler against two locally hosted Wave servers, one
 * seeded as REST v4 and one as v2. The servers start once through a class fixture, so every test
 * in the class shares their state. Because of this, tests that create rules, bookmarks or layout
 * items either remove them again or look them up by a unique comment. Each test opens its own
 * client through WaveStandIn.Connect and disposes it, and the v2 server covers the older paths for
 * roles and rules.
 */
using Wave_API_Communicator;
using Wave_API_Communicator.Logic;
using Wave_API_Communicator.Models;
using Xunit;
using V4 = Wave_API_Communicator.Models.v4;

namespace WaveCommunicator.Tests
{
    /// <summary>
    /// Class fixture that starts one v4 server and one v2 server before the first test in the class
    /// runs and stops both after the last one.
    /// </summary>
    public sealed class WaveServers : IAsyncLifetime
    {
        public WaveStandIn V4 { get; private set; } = null!;
        public WaveStandIn V2 { get; private set; } = null!;

        public async Task InitializeAsync()
        {
            V4 = await WaveStandIn.StartAsync("v4");
            V2 = await WaveStandIn.StartAsync("v2");
        }

        public async Task DisposeAsync()
        {
            await V4.DisposeAsync();
            await V2.DisposeAsync();
        }
    }

    /// <summary>
    /// All tests receive the same WaveServers instance, so seeded data such as the Gate and Back
    /// Door cameras and the single layout is shared, along with any changes a test leaves behind.
    /// </summary>
    public class WaveEventHandlerTests : IClassFixture<WaveServers>
    {
        private const string Gate = "{c1000000-0000-4000-8000-000000000001}";
        private const string BackDoor = "{c1000000-0000-4000-8000-000000000003}";
        private readonly WaveServers servers;

        public WaveEventHandlerTests(WaveServers servers)
        {
            this.servers = servers;
        }

        [Fact]
        public void ExamplePrintsWhatTheServerHoldsAndWarnsOnAWrongPassword()
        {
            // Runs the WaveExample program in-process by invoking its entry point with address,
            // user and password as its arguments.
            var example = System.Reflection.Assembly.Load("WaveExample").EntryPoint!;
            var output = new StringWriter();
            var console = Console.Out;
            // Console output is redirected to capture what the example prints, and the finally
            // block restores it so that a failing assertion does not leave later output captured.
            Console.SetOut(output);
            try
            {
                Assert.Equal(0, example.Invoke(null, new object[] { new[] { servers.V4.Address, WaveStandIn.User, WaveStandIn.Password } }));
                // With a wrong password the example returns exit code 2 instead of 0 and prints
                // the authorization warning that is checked below.
                Assert.Equal(2, example.Invoke(null, new object[] { new[] { servers.V4.Address, WaveStandIn.User, "wrong" } }));
            }
            finally
            {
                Console.SetOut(console);
            }
            var text = output.ToString();
            Assert.Contains("REST API version: v4", text);
            Assert.Contains("Server: Server South {a1000000-0000-4000-8000-000000000002}", text);
            Assert.Contains("Camera: Back Door (logical id 3) on server {a1000000-0000-4000-8000-000000000002}", text);
            Assert.Contains("User: Site Administrator (admin@example.com)", text);
            Assert.Contains("[WARNING] Authorization failed on 127.0.0.1. Please check your credentials.", text);
        }

        [Fact]
        public async Task SignsInAfterA401AndStopsOnAWrongPassword()
        {
            var log = new List<string>();
            using (var wave = servers.V4.Connect(log: log))
            {
                // The client starts without a session, so its first request gets a 401 and it
                // signs in before the three devices come back, which the log line below confirms.
                Assert.Equal(3, (await wave.GetDevicesAsync()).Count);
            }
            Assert.Contains(log, l => l.Contains("Token expired (401)"));

            var badLog = new List<string>();
            using var wrong = servers.V4.Connect("wrong", badLog);
            var started = DateTime.UtcNow;
            Assert.Empty(await wrong.GetDevicesAsync());
            // A wrong password must end with an empty list within five seconds rather than in a
            // long retry loop.
            Assert.True(DateTime.UtcNow - started < TimeSpan.FromSeconds(5));
            // The short delay gives the warning time to reach the log before it is checked.
            await Task.Delay(100);
            Assert.Contains(badLog, l => l.StartsWith("[WARNING] Authorization failed") && l.Contains("check your credentials"));
        }

        [Fact]
        public async Task DevicesAreFilteredByServerAndById()
        {
            using var wave = servers.V4.Connect();
            // Filters by server id, given without braces, and sorts by name, so only the north
            // server's two cameras are returned, in alphabetical order.
            var north = await wave.GetDevicesAsync("a1000000-0000-4000-8000-000000000001", sortByName: true);
            Assert.Equal(new[] { "Car Park", "Gate" }, north.Select(d => d.name));
            Assert.Equal(new[] { "motion", "ptz" }, north[0].Capabilities);
            // The lookups by id take the id without braces, and the logical id comes back as a
            // string.
            Assert.Equal("Back Door", await wave.GetDeviceNameAsync(Clean.Brackets(BackDoor)));
            Assert.Equal("3", await wave.GetDeviceLogicIDAsync(Clean.Brackets(BackDoor)));
        }

        [Fact]
        public async Task UsersAreSortedByFullNameAndV2RolesStartWithTheBuiltInOnes()
        {
            using var wave = servers.V4.Connect();
            // Users come back sorted by full name, and the v4 server returns only its own roles.
            Assert.Equal(new[] { "Alarm Operator", "Bob Guard", "Site Administrator" }, (await wave.GetUsersAsync())!.Select(u => u.fullName));
            Assert.Equal(new[] { "Alarm Centre", "Guards" }, (await wave.GetRolesAsync())!.Select(r => r.name));

            using var v2 = servers.V2.Connect();
            Assert.Equal("v2", await v2.GetApiVersion());
            var roles = (await v2.GetRolesAsync())!.Select(r => r.name).ToList();
            // On v2 the list begins with the built-in roles from DefaultRoles, in their order,
            // followed by the server's own roles.
            Assert.Equal(DefaultRoles.Get().Select(r => r.name).Concat(new[] { "Alarm Centre", "Guards" }), roles);

            // Device access is saved on the role, under userRoles on v2.
            var centre = (await v2.GetRolesAsync())!.Single(r => r.name == "Alarm Centre");
            Assert.True(await v2.SaveDeviceToRoleAsync(centre.id!, new List<string> { BackDoor }));
            // The saved access is read back from the role's accessibleResources, with the braces
            // kept.
            Assert.Equal(new[] { BackDoor }, (await v2.GetRolesAsync())!.Single(r => r.name == "Alarm Centre").accessibleResources);
            Assert.True(await wave.SaveDeviceToRoleAsync(centre.id!, new List<string>()));
        }

        [Fact]
        public async Task V4RuleIsCreatedFoundSwitchedAndDeleted()
        {
            using var wave = servers.V4.Connect();
            // The rule is found again only by its unique comment, so it cannot be mixed up with
            // seeded rules.
            var rule = new V4.Rule
            {
                comment = "Test_ALARMRULE",
                @event = wave.CreateAnalyticRuleEventv4("motion", new List<string> { Gate }),
                action = wave.CreateHttpRequestRuleActionv4("operator", "pw", "http://localhost:1/alarm", "BA001 " + Gate)
            };
            var id = await wave.CreateRulev4Async(rule);
            var found = Assert.Single(await wave.GetRulesv4Async("Test_ALARMRULE"));
            // A new rule starts enabled, and because it names the Gate camera it does not accept
            // all devices.
            Assert.Equal((id, false, false), (found.id, found.disabled, found.@event.devices.acceptAll));

            // The first argument enables the rule: false disables it and true enables it again,
            // and each change is read back from the server.
            Assert.True(await wave.SetRule_v4Async(false, id));
            Assert.True(Assert.Single(await wave.GetRulesv4Async("Test_ALARMRULE")).disabled);
            Assert.True(await wave.SetRule_v4Async(true, id));
            Assert.False(Assert.Single(await wave.GetRulesv4Async("Test_ALARMRULE")).disabled);

            Assert.True(await wave.DeleteEventRulev4Async(id));
            // After deletion the lookup by comment finds nothing, which leaves the shared server
            // as it was.
            Assert.Empty(await wave.GetRulesv4Async("Test_ALARMRULE"));
        }

        [Fact]
        public async Task Ec2RuleIsSavedAndSwitched()
        {
            using var wave = servers.V2.Connect();
            var id = await wave.CreateRuleAsync(new Event { comment = "Ec2_ALARMRULE", eventType = "cameraMotionEvent", actionType = "httpRequest" });
            // The v2 rule id is returned without braces.
            Assert.DoesNotContain("{", id);
            Assert.True(await wave.SetRuleAsync(true, id));
            // On this path passing true leaves the rule disabled, as this assertion reads it back
            // through the httpRequest filter.
            var rule = Assert.Single(await wave.GetEventRulesAsync("httpRequest"), e => e.Event.comment == "Ec2_ALARMRULE");
            Assert.True(rule.Event.disabled);
            Assert.True(await wave.DeleteEventRuleAsync(id));
            Assert.DoesNotContain(await wave.GetEventRulesAsync(), e => e.Event.comment == "Ec2_ALARMRULE");
        }

        [Fact]
        public async Task BookmarkIsCreatedOnAKnownCameraOnly()
        {
            using var wave = servers.V4.Connect();
            // Querying from one second before the bookmark is created makes sure the new bookmark
            // falls inside the time window.
            var since = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 1000;
            Assert.True(await wave.CreateBookmarkAsync(new Bookmark { name = "Alarm BA001", description = "sent", startTimeMs = since, durationMs = 30000 }, Clean.Brackets(Gate)));
            // An unknown camera id gives false rather than an exception.
            Assert.False(await wave.CreateBookmarkAsync(new Bookmark { name = "Alarm" }, "no-such-camera"));
            var bookmark = Assert.Single(await wave.GetBookmarksAsync(since), b => b.name == "Alarm BA001");
            // The camera id was sent without braces but comes back with them.
            Assert.Equal(Gate, bookmark.deviceId);
        }

        [Fact]
        public async Task DeviceIsAddedToAndRemovedFromALayout()
        {
            using var wave = servers.V4.Connect();
            // The seed holds exactly one layout, so it is the one this test modifies.
            var layout = Assert.Single(await wave.GetLayoutsAsync());
            var backDoor = (await wave.GetDevicesAsync("", false, BackDoor))[0];
            // Adding at First and reading back shows the whole layout renormalised: Back Door
            // lands at (0,0), Gate moves to (1,0) and the third camera to (0,1).
            Assert.True(await wave.AddLayout(layout, backDoor, InsertPosition.First));

            layout = await wave.GetLayoutAsync(layout.id);
            Assert.Equal(new[] { (BackDoor, 0d, 0d), (Gate, 1d, 0d), ("{c1000000-0000-4000-8000-000000000002}", 0d, 1d) },
                layout.items.Select(i => (i.resourceId, i.left, i.top)));

            // Removing the device restores the two original items, so later tests see the layout
            // as it was seeded.
            Assert.True(await wave.RemoveDeviceFromLayout(layout, BackDoor));
            layout = await wave.GetLayoutAsync(layout.id);
            Assert.DoesNotContain(layout.items, i => i.resourceId == BackDoor);
            Assert.Equal(2, layout.items.Count);
        }

        [Fact]
        public async Task LocalCameraLinkPointsAtTheServersLanAddress()
        {
            using var wave = servers.V4.Connect();
            var link = await wave.GetCameraLinkAsync("c1000000-0000-4000-8000-000000000001", "Local camera");
            // A local link points at the server's own address over https, for stream 0 at a
            // position passed as pos.
            Assert.StartsWith($"https://{servers.V4.Address}/media/c1000000-0000-4000-8000-000000000001.webm?stream=0&pos=", link);
            // The auth value is URL-escaped Base64, and its decoded text begins with the user name
            // followed by a colon.
            var auth = Uri.UnescapeDataString(link.Substring(link.IndexOf("&auth=") + 6));
            Assert.StartsWith("admin:", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(auth)));
            // A link type the client does not know gives an empty string.
            Assert.Equal(string.Empty, await wave.GetCameraLinkAsync("c1", "unknown type"));
        }
    }
}
