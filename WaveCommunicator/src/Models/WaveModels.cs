using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

// Shapes of the Wave REST API answers and requests, named as the API names its JSON fields.
namespace Wave_API_Communicator.Models
{
    /// <summary>
    /// This is the answer of a sign-in. JSON fields it has no property for are skipped when it is
    /// read.
    /// </summary>
    public class LoginInfo
    {
        public string username { get; set; } = string.Empty;
        public string token { get; set; } = string.Empty;
        public long expiresInS { get; set; }
    }

    public class TokenResponse
    {
        public string access_token { get; set; } = string.Empty;
        public long expires_in { get; set; }
    }

    public class RestApiVersions
    {
        public string? min { get; set; }
        public string? max { get; set; }
    }

    public class SystemInfo
    {
        public string id { get; set; } = string.Empty;
        public string name { get; set; } = string.Empty;
        public string version { get; set; } = string.Empty;
        public string cloudId { get; set; } = string.Empty;
        public int protoVersion { get; set; }
        /// <summary>
        /// This stays null when the answer has no restApiVersions field, so check it before reading
        /// min or max.
        /// </summary>
        public RestApiVersions? restApiVersions { get; set; }
    }

    /// <summary>
    /// The properties capabilities and Capabilities differ only in case. JsonIgnore keeps the split
    /// list out of the JSON, so only the server's text is read and written, and after reading the
    /// list stays empty until something fills it.
    /// </summary>
    public class WaveDevices
    {
        public string id { get; set; } = string.Empty;
        public string name { get; set; } = string.Empty;
        public string logicalId { get; set; } = string.Empty;
        public string belongsToServer { get; set; } = string.Empty;
        /// <summary>The device's capability flags as the server sends them, e.g. "ptz|audio".</summary>
        public string? capabilities { get; set; }
        /// <summary>The flags of capabilities one by one, filled by Extract.DeviceCapabilities.</summary>
        [JsonIgnore]
        public List<string> Capabilities { get; set; } = new List<string>();
    }

    public class Roles
    {
        /// <summary>
        /// WhenWritingNull, here and below, leaves a null field out of a posted body instead of
        /// writing null. An object built for a POST without an id is therefore sent with no id
        /// field.
        /// </summary>
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? id { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? name { get; set; }
        public List<string> accessibleResources { get; set; } = new List<string>();
    }

    /// <summary>
    /// Example of NameEmail: an empty fullName, name "op1" and email "e" give "op1 (e)". A fullName
    /// of "Desk 2" with no e-mail gives "Desk 2".
    /// </summary>
    public class Users
    {
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? id { get; set; }
        public string name { get; set; } = string.Empty;
        public string fullName { get; set; } = string.Empty;
        public string email { get; set; } = string.Empty;
        /// <summary>
        /// When this is null it is left out of the body, so a user read from a list that has no
        /// password keeps null here.
        /// </summary>
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? password { get; set; }
        /// <summary>
        /// This defaults to true, so a user built here and posted without setting it is written as
        /// enabled.
        /// </summary>
        public bool isEnabled { get; set; } = true;
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public List<string>? groupIds { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? userRoleId { get; set; }
        /// <summary>"temporaryLocal" for a temporary user, whose sign-in ends at temporaryToken.endS.</summary>
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? type { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public TemporaryToken? temporaryToken { get; set; }

        /// <summary>What the pages' dropdowns show: the full name, else the login name, and the e-mail.</summary>
        [JsonIgnore]
        public string NameEmail => (string.IsNullOrEmpty(fullName) ? name : fullName) + (string.IsNullOrEmpty(email) ? string.Empty : " (" + email + ")");
    }

    public class TemporaryToken
    {
        public long startS { get; set; }
        public long endS { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? token { get; set; }
    }

    /// <summary>
    /// An event rule of the ec2 API (servers before REST API v4). eventCondition and actionParams
    /// are JSON texts inside the rule.
    /// </summary>
    public class Event
    {
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? id { get; set; }
        public string eventType { get; set; } = string.Empty;
        /// <summary>
        /// The lists start empty rather than null, so an unset list is written as [] and not null.
        /// </summary>
        public List<string> eventResourceIds { get; set; } = new List<string>();
        /// <summary>
        /// This and actionParams are JSON texts carried in string fields. They are serialized on
        /// their own before the rule is, and the rule then holds them as escaped strings.
        /// </summary>
        public string eventCondition { get; set; } = string.Empty;
        /// <summary>
        /// A rule built here is written with eventState "Undefined" unless it is set.
        /// </summary>
        public string eventState { get; set; } = "Undefined";
        public string actionType { get; set; } = string.Empty;
        public List<string> actionResourceIds { get; set; } = new List<string>();
        public string actionParams { get; set; } = string.Empty;
        public int aggregationPeriod { get; set; }
        public bool disabled { get; set; }
        public string comment { get; set; } = string.Empty;
        public string schedule { get; set; } = string.Empty;
    }

    /// <summary>
    /// This wraps the rule under a property named Event. The name is written as spelled, capital E
    /// included, unless the options set a naming policy.
    /// </summary>
    public class FullEvent
    {
        public Event Event { get; set; } = new Event();
    }

    public class Bookmark
    {
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? id { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? deviceId { get; set; }
        public string name { get; set; } = string.Empty;
        public string description { get; set; } = string.Empty;
        /// <summary>
        /// The end of a bookmark is startTimeMs + durationMs. For example, 60000 + 5000 ends at
        /// 65000 ms.
        /// </summary>
        public long startTimeMs { get; set; }
        public long durationMs { get; set; }
        public List<string> tags { get; set; } = new List<string>();
        public long creationTimeMs { get; set; }
    }

    public class Recordingchunks
    {
        public string serverId { get; set; } = string.Empty;
        /// <summary>
        /// A chunk starting at 1000 with durationMs 500 covers up to 1500 ms.
        /// </summary>
        public long startTimeMs { get; set; }
        public long durationMs { get; set; }
    }

    public class VideoWall
    {
        public string id { get; set; } = string.Empty;
        public string name { get; set; } = string.Empty;
    }

    public class WebPage
    {
        public string id { get; set; } = string.Empty;
        public string name { get; set; } = string.Empty;
        public string url { get; set; } = string.Empty;
    }

    /// <summary>The network block state of a recorder's built-in switch, as api/nvrNetworkBlock answers.</summary>
    public class WRNSwitchBlock
    {
        public string error { get; set; } = string.Empty;
        public string errorString { get; set; } = string.Empty;
        /// <summary>
        /// The reply is kept as a raw JsonElement because its shape is not fixed here. When the
        /// answer has no reply, its ValueKind is Undefined.
        /// </summary>
        public JsonElement reply { get; set; }
    }

    public class LicenseInfo
    {
        public string key { get; set; } = string.Empty;
        public string name { get; set; } = string.Empty;
        public string type { get; set; } = string.Empty;
        public int deviceCount { get; set; }
    }

    public class DeviceDiagnostic
    {
        public string id { get; set; } = string.Empty;
        public string status { get; set; } = string.Empty;
    }

    /// <summary>The answer of api/getNonce, which the media link's auth key is built from.</summary>
    public class NonceRealm
    {
        public NonceReply? reply { get; set; }
    }

    public class NonceReply
    {
        public string nonce { get; set; } = string.Empty;
        public string realm { get; set; } = string.Empty;
    }
}

namespace Wave_API_Communicator.Models.Layouts
{
    public class Layout
    {
        public string id { get; set; } = string.Empty;
        public string name { get; set; } = string.Empty;
        public List<Item> items { get; set; } = new List<Item>();
    }

    public class Item
    {
        /// <summary>
        /// A new item is posted with no id field, because a null id is not written.
        /// </summary>
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? id { get; set; }
        public string resourceId { get; set; } = string.Empty;
        public double left { get; set; }
        public double top { get; set; }
        public double right { get; set; }
        public double bottom { get; set; }
    }
}

namespace Wave_API_Communicator.Models.LayoutItem
{
    /// <summary>A layout item as it is posted to a layout.</summary>
    public class Item : Wave_API_Communicator.Models.Layouts.Item
    {
    }
}

namespace Wave_API_Communicator.Models.ServerInformation
{
    public class ServerInfo
    {
        public string id { get; set; } = string.Empty;
        public string name { get; set; } = string.Empty;
        public List<string> remoteAddresses { get; set; } = new List<string>();
        public int port { get; set; }
    }
}

namespace Wave_API_Communicator.Models.CloudSystem
{
    public class CloudServer
    {
        public string id { get; set; } = string.Empty;
        public string name { get; set; } = string.Empty;
    }
}

namespace Wave_API_Communicator.Models.HttpEvent
{
    /// <summary>A generic event, raised on the server through api/createEvent.</summary>
    public class Event
    {
        public string caption { get; set; } = string.Empty;
    }
}

namespace Wave_API_Communicator.Models.Rules
{
    /// <summary>The answer of ec2/saveEventRule: the saved rule, of which only its id is read.</summary>
    public class Rule
    {
        public string id { get; set; } = string.Empty;
    }
}

namespace Wave_API_Communicator.Models.v4
{
    /// <summary>An event rule of REST API v4: on an event, an action.</summary>
    public class Rule
    {
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? id { get; set; }
        public string comment { get; set; } = string.Empty;
        public bool disabled { get; set; }
        /// <summary>
        /// The property needs the @ prefix because event is a C# keyword. In the JSON the field is
        /// named "event".
        /// </summary>
        [JsonPropertyName("event")]
        public Event @event { get; set; } = new Event();
        public Action action { get; set; } = new Action();
    }

    public class Event
    {
        public string type { get; set; } = string.Empty;
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? eventTypeId { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? state { get; set; }
        public Devices devices { get; set; } = new Devices();
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? triggerName { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? triggerIcon { get; set; }
        /// <summary>
        /// Unlike devices, which is always written, users is left out of the body when null.
        /// </summary>
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public Users? users { get; set; }
    }

    public class Devices
    {
        /// <summary>
        /// A Devices built here is written with acceptAll true and an empty ids list unless both
        /// are set.
        /// </summary>
        public bool acceptAll { get; set; } = true;
        public List<string> ids { get; set; } = new List<string>();
    }

    public class Users
    {
        public bool acceptAll { get; set; } = true;
        public List<string> ids { get; set; } = new List<string>();
    }

    public class Action
    {
        public string type { get; set; } = string.Empty;
        public string url { get; set; } = string.Empty;
        public string content { get; set; } = string.Empty;
        public string contentType { get; set; } = string.Empty;
        public string method { get; set; } = string.Empty;
        /// <summary>
        /// Auth is always written, with empty strings when nothing is set.
        /// </summary>
        public Auth auth { get; set; } = new Auth();
    }

    public class Auth
    {
        public string authType { get; set; } = string.Empty;
        public string login { get; set; } = string.Empty;
        public string password { get; set; } = string.Empty;
    }
}
