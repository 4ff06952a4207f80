// Stand-in for a Wave VMS server, which can't be had here. HTTPS on 127.0.0.1 with a certificate
// made at start, seeded from a JSON file (wave-seed.json); what is posted is kept in memory. It
// serves the REST, api and ec2 endpoints that WaveEventHandler calls for a local server, signs a
// user in with name and password and answers 401 without a token it issued. The REST API version
// of the seed (or --wave-api) decides which path the library takes: "v4", or v2 without it.
// POST /stub/raise, which the project never calls, plays the server raising an event: a camera's
// alarm ({"cameraId": ...}) or a soft-trigger button press ({"softTrigger": ..., "cameraId": ...});
// it runs the HTTP actions of the enabled rules that match and answers which it ran. A temporary
// user signs in only until its temporaryToken.endS.
using System.Net;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;

namespace Stubs;

/// <summary>
/// Every request first passes the middleware, which lets a request through only for the open paths
/// or for a bearer token found in the shared token set, and then logs the method, path and status.
/// All reads and writes of the seed go through Locked, a single lock on the seed object, and the
/// token set has its own lock. Rules saved through /ec2/saveEventRule or, on a v4 seed,
/// /rest/v4/events/rules are the ones /stub/raise later matches, and it sends their HTTP posts
/// after the seed lock is released.
/// </summary>
public static class WaveServer
{
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(10) };

    public static WebApplication Build(int port, string seedFile, string? apiVersion = null)
    {
        var seed = JsonNode.Parse(File.ReadAllText(seedFile))!.AsObject();
        if (apiVersion != null)
        {
            seed["system"]!["restApiVersion"] = apiVersion == "v4" ? "v4" : null;
        }
        var tokens = new HashSet<string>();
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port, l => l.UseHttps(Certificate())));
        var app = builder.Build();

        app.Use(async (ctx, next) =>
        {
            var path = ctx.Request.Path.Value ?? string.Empty;
            var open = path == "/rest/v2/system/info" || path.EndsWith("/login/sessions") || path == "/api/getNonce" || path.StartsWith("/stub/");
            var auth = ctx.Request.Headers.Authorization.ToString();
            bool signedIn;
            lock (tokens)
            {
                signedIn = auth.StartsWith("Bearer ") && tokens.Contains(auth.Substring(7));
            }
            if (open || signedIn)
            {
                await next();
            }
            else
            {
                ctx.Response.StatusCode = 401;
            }
            Console.WriteLine($"[wave] {ctx.Request.Method} {path}{ctx.Request.QueryString} -> {ctx.Response.StatusCode}");
        });

        JsonArray List(string name) => seed[name] as JsonArray ?? (JsonArray)(seed[name] = new JsonArray());
        IResult Locked(Func<IResult> handler)
        {
            lock (seed)
            {
                return handler();
            }
        }

        var rest = app.MapGroup("/rest/{v}");
        rest.MapGet("/system/info", () => Locked(() => Json(SystemInfo(seed))));
        rest.MapGet("/site/info", () => Locked(() => Json(SystemInfo(seed))));
        rest.MapPost("/login/sessions", (JsonObject body) => Locked(() =>
        {
            var user = List("users").OfType<JsonObject>().FirstOrDefault(u => (string?)u["name"] == (string?)body["username"]
                && (string?)u["password"] == (string?)body["password"] && (bool?)u["isEnabled"] != false
                && !((long?)u["temporaryToken"]?["endS"] < DateTimeOffset.UtcNow.ToUnixTimeSeconds()));
            if (user == null)
            {
                return Results.Json(new { error = "401", errorId = "unauthorized", errorString = "Wrong user name or password" }, statusCode: 401);
            }
            var token = "vms-" + Guid.NewGuid().ToString("N");
            lock (tokens)
            {
                tokens.Add(token);
            }
            // The answer says the session lasts 3600 seconds, but this stub never removes a token,
            // so each one it issues stays accepted until the process ends.
            return Results.Json(new { username = (string?)user["name"], token, ageS = 0, expiresInS = 3600 });
        }));
        // The nonce is new on each call, and nothing here keeps or checks it afterwards. The realm
        // is always "VMS".
        app.MapGet("/api/getNonce", () => Results.Json(new { error = "0", errorString = "", reply = new { nonce = Guid.NewGuid().ToString("N").Substring(0, 14), realm = "VMS" } }));

        rest.MapGet("/servers", () => Locked(() => Json(List("servers"))));
        rest.MapGet("/servers/{id}/info", (string id, HttpContext ctx) => Locked(() =>
        {
            var servers = List("servers").OfType<JsonObject>().Select(s => (JsonObject)s.DeepClone()).ToList();
            // "this" is the server that answers: it reports the port it is reached at.
            servers[0]["port"] = ctx.Connection.LocalPort;
            if (id == "*")
            {
                return Json(new JsonArray(servers.ToArray<JsonNode?>()));
            }
            var server = id == "this" ? servers[0] : servers.FirstOrDefault(s => Same(s["id"], id));
            return server == null ? Results.NotFound() : Json(server);
        }));

        rest.MapGet("/devices", (string? id) => Locked(() => Json(Where(List("devices"), d => id == null || Same(d["id"], id)))));
        rest.MapPatch("/devices/{id}", (string id, JsonObject body) => Locked(() => Find(List("devices"), id) is JsonObject d ? Json(Merge(d, body)) : Results.NotFound()));
        rest.MapGet("/devices/{id}/status", (string id) => Locked(() => Json(new JsonArray(List("devices").OfType<JsonObject>()
            .Where(d => id == "*" || Same(d["id"], id))
            .Select(d => (JsonNode)new JsonObject { ["id"] = (string?)d["id"], ["status"] = (string?)d["status"] ?? "Online" }).ToArray()))));
        rest.MapGet("/devices/{id}/footage", (string id, long? startTimeMs) => Locked(() => Json(new JsonArray(List("footage").OfType<JsonObject>()
            .Where(c => Same(c["deviceId"], id) && (long)c["startTimeMs"]! + (long)c["durationMs"]! >= (startTimeMs ?? 0))
            .OrderBy(c => (long)c["startTimeMs"]!)
            .Select(c => (JsonNode)new JsonObject { ["serverId"] = (string?)c["serverId"], ["startTimeMs"] = (long)c["startTimeMs"]!, ["durationMs"] = (long)c["durationMs"]! }).ToArray()))));
        rest.MapPost("/devices/{id}/bookmarks", (string id, JsonObject body) => Locked(() =>
        {
            if (Find(List("devices"), id) is not JsonObject device)
            {
                return Results.NotFound();
            }
            var bookmark = (JsonObject)body.DeepClone();
            bookmark["id"] = NewId();
            bookmark["deviceId"] = (string?)device["id"];
            bookmark["creationTimeMs"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            List("bookmarks").Add(bookmark);
            return Json(bookmark);
        }));
        rest.MapGet("/devices/{id}/bookmarks", (string id, long? creationStartTimeMs) => Locked(() =>
            Json(Where(List("bookmarks"), b => (id == "*" || Same(b["deviceId"], id)) && (long)b["creationTimeMs"]! >= (creationStartTimeMs ?? 0)))));

        rest.MapGet("/users", () => Locked(() => Json(new JsonArray(List("users").OfType<JsonObject>().Select(u =>
        {
            var copy = (JsonObject)u.DeepClone();
            copy.Remove("password");
            return (JsonNode)copy;
        }).ToArray()))));
        rest.MapPost("/users", (JsonObject body) => Locked(() => Json(Add(List("users"), body))));
        rest.MapDelete("/users/{id}", (string id) => Locked(() => Remove(List("users"), id)));
        rest.MapGet("/userGroups", () => Locked(() => Json(List("userGroups"))));
        // A GET on /userRoles returns the userGroups list for any version. Only the PATCH below
        // depends on the version.
        rest.MapGet("/userRoles", () => Locked(() => Json(List("userGroups"))));
        // A server before v4 keeps its groups under userRoles, a v4 one under userGroups.
        IResult PatchGroup(bool served, string id, JsonObject body) => Locked(() => served && Find(List("userGroups"), id) is JsonObject g ? Json(Merge(g, body)) : Results.NotFound());
        rest.MapPatch("/userGroups/{id}", (string v, string id, JsonObject body) => PatchGroup(v == "v4", id, body));
        rest.MapPatch("/userRoles/{id}", (string v, string id, JsonObject body) => PatchGroup(v != "v4", id, body));

        rest.MapGet("/layouts", () => Locked(() => Json(List("layouts"))));
        rest.MapGet("/layouts/{id}", (string id) => Locked(() => Find(List("layouts"), id) is JsonObject l ? Json(l) : Results.NotFound()));
        rest.MapPut("/layouts/{id}", (string id, JsonObject body) => Locked(() =>
        {
            if (Find(List("layouts"), id) is not JsonObject layout)
            {
                return Results.NotFound();
            }
            var layoutId = layout["id"]!.DeepClone();
            layout.Clear();
            Merge(layout, body)["id"] = layoutId;
            return Json(layout);
        }));
        rest.MapPost("/layouts/{id}/items", (string id, JsonObject body) => Locked(() =>
            Find(List("layouts"), id) is JsonObject l ? Json(Add(l["items"] as JsonArray ?? (JsonArray)(l["items"] = new JsonArray()), body)) : Results.NotFound()));
        rest.MapDelete("/layouts/{id}/items/{itemId}", (string id, string itemId) => Locked(() =>
            Find(List("layouts"), id)?["items"] is JsonArray items ? Remove(items, itemId) : Results.NotFound()));

        rest.MapGet("/webPages", () => Locked(() => Json(List("webPages"))));
        rest.MapPost("/webPages", (JsonObject body) => Locked(() => Json(Add(List("webPages"), body))));
        rest.MapGet("/videoWalls", () => Locked(() => Json(List("videoWalls"))));
        rest.MapGet("/licenses", () => Locked(() => Json(List("licenses"))));
        app.MapGet("/api/nvrNetworkBlock", () => Locked(() => Json(new JsonObject { ["error"] = "0", ["errorString"] = "", ["reply"] = List("nvrNetworkBlock").DeepClone() })));

        app.MapGet("/ec2/getEventRules", () => Locked(() => Json(List("ec2Rules"))));
        app.MapPost("/ec2/saveEventRule", (JsonObject body) => Locked(() =>
            // An id that is known switches or changes that rule; else the rule is new.
            Json(Find(List("ec2Rules"), (string?)body["id"]) is JsonObject rule ? Merge(rule, body) : Add(List("ec2Rules"), body))));
        app.MapPost("/ec2/removeEventRule", (JsonObject body) => Locked(() => Remove(List("ec2Rules"), (string?)body["ruleId"])));

        // REST API v4 rules exist only on a v4 server.
        bool V4(string v) => v == "v4" && (string?)seed["system"]?["restApiVersion"] == "v4";
        rest.MapGet("/events/rules", (string v, string? comment) => Locked(() =>
            V4(v) ? Json(Where(List("rules"), r => comment == null || (string?)r["comment"] == comment)) : Results.NotFound()));
        rest.MapPost("/events/rules", (string v, JsonObject body) => Locked(() => V4(v) ? Json(Add(List("rules"), body)) : Results.NotFound()));
        rest.MapPatch("/events/rules/{id}", (string v, string id, JsonObject body) => Locked(() =>
            V4(v) && Find(List("rules"), id) is JsonObject rule ? Json(Merge(rule, body)) : Results.NotFound()));
        rest.MapDelete("/events/rules/{id}", (string v, string id) => Locked(() => V4(v) ? Remove(List("rules"), id) : Results.NotFound()));

        // The event is only stored with a timestamp and logged. No rule runs for it here, since
        // only /stub/raise runs rule actions.
        app.MapPost("/api/createEvent", (JsonObject body) => Locked(() =>
        {
            var generic = (JsonObject)body.DeepClone();
            generic["timestampMs"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            List("events").Add(generic);
            Console.WriteLine($"[wave] generic event: {body.ToJsonString()}");
            return Json(new JsonObject { ["error"] = "0", ["errorString"] = "" });
        }));

        app.MapPost("/stub/raise", async (JsonObject body) =>
        {
            var camera = (string?)body["cameraId"];
            var trigger = (string?)body["softTrigger"];
            List<RuleAction> actions;
            lock (seed)
            {
                actions = MatchingActions(List("rules"), List("ec2Rules"), camera, trigger);
            }
            var ran = new JsonArray();
            foreach (var action in actions)
            {
                ran.Add(new JsonObject { ["rule"] = action.Rule, ["comment"] = action.Comment, ["url"] = action.Url, ["status"] = await Run(action) });
            }
            Console.WriteLine($"[wave] raised {body.ToJsonString()}: ran {ran.ToJsonString()}");
            return Json(ran);
        });
        return app;
    }

    private record RuleAction(string Rule, string Comment, string Url, string Content, string ContentType, string Login, string Password);

    /// <summary>
    /// The HTTP actions of the enabled rules that the event matches: a button press matches the
    /// soft triggers of its name, a camera's alarm the other rules that cover the camera.
    /// </summary>
    private static List<RuleAction> MatchingActions(JsonArray v4Rules, JsonArray ec2Rules, string? camera, string? trigger)
    {
        var actions = new List<RuleAction>();
        foreach (var rule in v4Rules.OfType<JsonObject>().Where(r => (bool?)r["disabled"] != true))
        {
            var ev = rule["event"];
            var devices = ev?["devices"];
            var covers = camera == null || (bool?)devices?["acceptAll"] != false || (devices?["ids"] as JsonArray ?? new JsonArray()).Any(i => Same(i, camera));
            var isTrigger = (string?)ev?["type"] == "softTrigger";
            var action = rule["action"];
            if (covers && (trigger != null ? isTrigger && (string?)ev?["triggerName"] == trigger : !isTrigger) && (string?)action?["type"] == "http")
            {
                actions.Add(new RuleAction((string?)rule["id"] ?? "", (string?)rule["comment"] ?? "", (string?)action?["url"] ?? "", (string?)action?["content"] ?? "",
                    (string?)action?["contentType"] ?? "text/plain", (string?)action?["auth"]?["login"] ?? "", (string?)action?["auth"]?["password"] ?? ""));
            }
        }
        foreach (var rule in ec2Rules.OfType<JsonObject>().Where(r => (bool?)r["disabled"] != true))
        {
            var ids = rule["eventResourceIds"] as JsonArray ?? new JsonArray();
            var covers = camera == null || ids.Count == 0 || ids.Any(i => Same(i, camera));
            var isTrigger = (string?)rule["eventType"] == "softwareTriggerEvent";
            var caption = (string?)Parse(rule["eventCondition"])?["caption"];
            var parameters = Parse(rule["actionParams"]);
            if (covers && (trigger != null ? isTrigger && caption == trigger : !isTrigger) && (string?)rule["actionType"] == "httpRequest"
                && Uri.TryCreate((string?)parameters?["url"], UriKind.Absolute, out var url))
            {
                // ec2 rules carry the credentials in the URL.
                var credentials = Uri.UnescapeDataString(url.UserInfo).Split(':', 2);
                var plainUrl = new UriBuilder(url) { UserName = "", Password = "" }.Uri.ToString();
                actions.Add(new RuleAction((string?)rule["id"] ?? "", (string?)rule["comment"] ?? "", plainUrl, (string?)parameters?["text"] ?? "",
                    (string?)parameters?["contentType"] ?? "text/plain", credentials[0], credentials.Length > 1 ? credentials[1] : ""));
            }
        }
        return actions;
    }

    private static async Task<string> Run(RuleAction action)
    {
        try
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, action.Url) { Content = new StringContent(action.Content, Encoding.UTF8, action.ContentType) };
            if (!string.IsNullOrEmpty(action.Login))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(action.Login + ":" + action.Password)));
            }
            using var response = await Http.SendAsync(request);
            return ((int)response.StatusCode).ToString();
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
    }

    private static JsonObject SystemInfo(JsonObject seed)
    {
        var info = (JsonObject)seed["system"]!.DeepClone();
        var api = (string?)info["restApiVersion"];
        info.Remove("restApiVersion");
        if (api != null)
        {
            info["restApiVersions"] = new JsonObject { ["min"] = "v1", ["max"] = api };
        }
        return info;
    }

    private static X509Certificate2 Certificate()
    {
        using var rsa = RSA.Create(2048);
        var request = new CertificateRequest("CN=Wave stand-in", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
        return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
    }

    private static IResult Json(JsonNode? node) => Results.Text(node?.ToJsonString() ?? "null", "application/json");

    private static JsonObject? Parse(JsonNode? text)
    {
        try
        {
            return JsonNode.Parse((string?)text ?? "") as JsonObject;
        }
        catch (Exception)
        {
            return null;
        }
    }

    private static string NewId() => "{" + Guid.NewGuid() + "}";

    /// <summary>Wave ids compare with or without their braces.</summary>
    private static bool Same(JsonNode? id, string? other) => (((string?)id) ?? "").Trim('{', '}').Equals((other ?? "").Trim('{', '}'), StringComparison.OrdinalIgnoreCase);

    private static JsonObject? Find(JsonArray list, string? id) => list.OfType<JsonObject>().FirstOrDefault(o => id != null && Same(o["id"], id));

    private static JsonArray Where(JsonArray list, Func<JsonObject, bool> keep) => new(list.OfType<JsonObject>().Where(keep).Select(o => o.DeepClone()).ToArray());

    private static JsonObject Merge(JsonObject target, JsonObject changes)
    {
        // An object keeps its id, whichever form of it the change names.
        foreach (var (key, value) in changes.Where(c => c.Key != "id"))
        {
            target[key] = value?.DeepClone();
        }
        return target;
    }

    private static JsonObject Add(JsonArray list, JsonObject body)
    {
        var added = (JsonObject)body.DeepClone();
        if (string.IsNullOrEmpty((string?)added["id"]))
        {
            added["id"] = NewId();
        }
        list.Add(added);
        return added;
    }

    private static IResult Remove(JsonArray list, string? id)
    {
        var found = Find(list, id);
        return found != null && list.Remove(found) ? Results.Ok() : Results.NotFound();
    }
}

public static class StandInAddress
{
    /// <summary>host:port that a started stand-in listens on, also when it was given port 0.</summary>
    public static string Address(this WebApplication app)
    {
        // The address is read from the running server, so this must be called after StartAsync.
        // For port 0, that is when the real port is known. Only the first bound address is used.
        return new Uri(app.Services.GetRequiredService<Microsoft.AspNetCore.Hosting.Server.IServer>()
            .Features.Get<Microsoft.AspNetCore.Hosting.Server.Features.IServerAddressesFeature>()!.Addresses.First()).Authority;
    }
}
