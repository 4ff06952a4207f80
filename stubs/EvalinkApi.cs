// Stand-in for the Evalink API, which can't be had here: plain HTTP on 127.0.0.1, seeded from
// evalink-seed.json (the API token, companies and their devices). GET
// /device-service/devices/search/findByCompanyId?companyId= answers the company's devices as
// _embedded.devices; POST /alarms keeps and logs an alarm of a known company and device. A
// request without the token is answered 401, an unknown company or device 404.
using System.Net;
using System.Text.Json.Nodes;

namespace Stubs;

public static class EvalinkApi
{
    public static WebApplication Build(int port, string seedFile, List<string>? alarms = null)
    {
        var seed = JsonNode.Parse(File.ReadAllText(seedFile))!.AsObject();
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
        var app = builder.Build();
        app.Use(async (ctx, next) =>
        {
            if (ctx.Request.Headers.Authorization.ToString() != "Bearer " + (string?)seed["token"])
            {
                ctx.Response.StatusCode = 401;
            }
            else
            {
                await next();
            }
            Console.WriteLine($"[evalink] {ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> {ctx.Response.StatusCode}");
        });
        JsonObject? Company(string? id) => seed["companies"]!.AsArray().OfType<JsonObject>().FirstOrDefault(c => (string?)c["id"] == id);

        app.MapGet("/device-service/devices/search/findByCompanyId", (string? companyId) =>
            Company(companyId) is JsonObject company
                ? Results.Text(new JsonObject { ["_embedded"] = new JsonObject { ["devices"] = company["devices"]!.DeepClone() } }.ToJsonString(), "application/json")
                : Results.NotFound());
        app.MapPost("/alarms", (JsonObject alarm) =>
        {
            var company = Company((string?)alarm["companyId"]);
            if (company == null || !company["devices"]!.AsArray().Any(d => (string?)d?["id"] == (string?)alarm["deviceId"]))
            {
                return Results.NotFound();
            }
            if (alarms != null)
            {
                lock (alarms)
                {
                    alarms.Add(alarm.ToJsonString());
                }
            }
            Console.WriteLine($"[evalink] alarm {alarm["alarmCode"]} zone {alarm["alarmZone"]} for device {alarm["deviceId"]} of {company["name"]}: {alarm.ToJsonString()}");
            return Results.Created("/alarms/" + Guid.NewGuid(), alarm);
        });
        return app;
    }
}
