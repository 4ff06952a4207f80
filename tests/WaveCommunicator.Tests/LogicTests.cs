/*
 * Unit tests for the library's pure helpers, each checked without a server: GUID extraction and
 * brace cleaning, JSON parsing that tolerates empty or broken answers, layout placement and
 * packing, media digests, event filtering and choosing a LAN address. Each test builds its input
 * inline and asserts exact outputs, so each expected value records a rule of the helper under
 * test.
 */
using Wave_API_Communicator;
using Wave_API_Communicator.Logic;
using Wave_API_Communicator.Models;
using WaveCommunicator;
using Xunit;
using LayoutModel = Wave_API_Communicator.Models.Layouts;

namespace WaveCommunicator.Tests
{
    public class LogicTests
    {
        [Fact]
        public void GuidIsFoundInRelayNamesAndBracesAreCleaned()
        {
            var id = "3f2504e0-4f89-11d3-9a0c-0305e82c3301";
            // A GUID is found inside a relay host name and inside a text with a prefix and braces,
            // but an address:port with no GUID gives Guid.Empty rather than an exception.
            Assert.Equal(Guid.Parse(id), GuidFunctions.ExtractGuid("https://" + id + ".relay.vmsproxy.com"));
            Assert.Equal(Guid.Parse(id), GuidFunctions.ExtractGuid("BA001 {" + id + "}"));
            Assert.Equal(Guid.Empty, GuidFunctions.ExtractGuid("192.0.2.7:7001"));
            Assert.Equal(id, Clean.Brackets("{" + id + "}"));
        }

        [Fact]
        public void EmptyOrBrokenAnswersGiveNullObjectsAndEmptyLists()
        {
            // Empty or non-JSON answers give null when the target is an object and an empty list
            // when it is a list, so callers can enumerate results without a null check.
            Assert.Null(JsonHelper.DeserializeJson<SystemInfo>(""));
            Assert.Null(JsonHelper.DeserializeJson<LoginInfo?>("<html>"));
            Assert.Empty(JsonHelper.DeserializeJson<List<WaveDevices>>(""));
            Assert.Empty(JsonHelper.DeserializeJson<List<Users>>("not json"));
            // protoVersion arrives as the string "5107" and is read as the number 5107, while the
            // nested restApiVersions.max stays a string.
            var info = JsonHelper.DeserializeJson<SystemInfo>("{\"name\":\"Site\",\"protoVersion\":\"5107\",\"restApiVersions\":{\"max\":\"v4\"}}");
            Assert.Equal(("Site", 5107, "v4"), (info.name, info.protoVersion, info.restApiVersions!.max));
        }

        /// <summary>
        /// Builds a layout of unit-sized cells, one per given top-left corner, so each item spans
        /// exactly one grid column and one grid row.
        /// </summary>
        private static LayoutModel.Layout Layout(params (double left, double top)[] cells)
        {
            var layout = new LayoutModel.Layout { id = "l" };
            foreach (var (left, top) in cells)
            {
                layout.items.Add(new LayoutModel.Item { left = left, top = top, right = left + 1, bottom = top + 1 });
            }
            return layout;
        }

        [Fact]
        public void AddLayoutPlacesFirstAndLastOnTheNormalisedGrid()
        {
            // The cells (5,2) and (6,2) normalise to columns 0..1 on row 0, so First puts the new
            // unit cell one column to the left at (-1,0) to (0,1).
            var first = WaveEventHandler.AddLayoutLogic(Layout((5, 2), (6, 2)), new Wave_API_Communicator.Models.LayoutItem.Item(), InsertPosition.First);
            Assert.Equal((-1d, 0d, 0d, 1d), (first.left, first.top, first.right, first.bottom));

            // Shifted by -1,-1 first: lefts 0..2, tops 0..1.
            var last = WaveEventHandler.AddLayoutLogic(Layout((1, 1), (2, 1), (3, 2)), new Wave_API_Communicator.Models.LayoutItem.Item(), InsertPosition.Last);
            // After the shift the cells lie at lefts 0..2 and tops 0..1, so Last puts the item one
            // column past the largest left (3) on the lowest row (1), giving (3,1) to (4,2).
            Assert.Equal((3d, 1d, 4d, 2d), (last.left, last.top, last.right, last.bottom));

            var intoEmpty = WaveEventHandler.AddLayoutLogic(Layout(), new Wave_API_Communicator.Models.LayoutItem.Item(), InsertPosition.Last);
            // With no items to normalise, Last still yields (-1,0), the same spot First gives on a
            // one-row grid.
            Assert.Equal((-1d, 0d), (intoEmpty.left, intoEmpty.top));
        }

        [Fact]
        public void OptimizedLayoutPacksItemsInReadingOrder()
        {
            // The cells sort by top and then by left into (-1,0), (0,0), (4,3), and the expected
            // result packs them two per row: (0,0), (1,0), then (0,1) on the next row.
            var layout = Optimize.Layout(Layout((4, 3), (-1, 0), (0, 0)));
            Assert.Equal(new[] { (0d, 0d), (1d, 0d), (0d, 1d) }, layout.items.Select(i => (i.left, i.top)));
        }

        [Fact]
        public void MediaDigestFollowsTheNonceAndRealm()
        {
            var nonce = new NonceRealm { reply = new NonceReply { nonce = "5f3a1c", realm = "VMS" } };
            // The digest depends on the nonce and realm in the reply as well as the user and
            // password, so a different nonce gives a different string.
            Assert.Equal("YWRakR03FLDyRDSmUgQcXMJhItIlZRY4FSYqWBDvXMHjWtC2WXV8TnDfJSX2", Digest.Calculate(nonce, "Admin", "secret", ""));
            // With no nonce reply there is nothing to sign, so the result is an empty string and
            // not an exception.
            Assert.Equal(string.Empty, Digest.Calculate(null, "Admin", "secret", ""));
        }

        [Fact]
        public void FullEventsAreFilteredByEventOrActionType()
        {
            var events = new List<Event>
            {
                new Event { id = "1", eventType = "softwareTriggerEvent", actionType = "httpRequest" },
                new Event { id = "2", eventType = "cameraMotionEvent", actionType = "httpRequest" },
                new Event { id = "3", eventType = "cameraMotionEvent", actionType = "bookmark" }
            };
            // An empty filter returns every event, in input order.
            Assert.Equal(new[] { "1", "2", "3" }, GetFullEvent.GetFullEvents(events, "").Select(e => e.Event.id));
            // "SoftwareTrigger" matches the eventType "softwareTriggerEvent" even though the case
            // and the suffix differ.
            Assert.Equal(new[] { "1" }, GetFullEvent.GetFullEvents(events, "SoftwareTrigger").Select(e => e.Event.id));
            // The filter also matches actionType: "httpRequest" picks events 1 and 2 while
            // skipping the bookmark event.
            Assert.Equal(new[] { "1", "2" }, GetFullEvent.GetFullEvents(events, "httpRequest").Select(e => e.Event.id));
        }

        [Fact]
        public void LanAddressIsPreferredOverOtherIPv4AndIPv6()
        {
            Assert.Equal("172.20.0.4", FindLocalIP.GetLocalIPv4Address(new List<string> { "fe80::1", "203.0.113.9", "172.20.0.4", "192.168.1.2" }));
            Assert.Equal("172.32.0.1", FindLocalIP.GetLocalIPv4Address(new List<string> { "fe80::1", "172.32.0.1", "203.0.113.9" }));
            // A list that holds only IPv6 addresses gives an empty string.
            Assert.Equal(string.Empty, FindLocalIP.GetLocalIPv4Address(new List<string> { "fe80::1" }));
        }
    }
}
