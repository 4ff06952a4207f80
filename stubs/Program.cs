// Starts the stand-ins for the hosts that can't be had here (see README, "Stand-ins"):
//   --wave-port 7001 --wave-seed wave-seed.json [--wave-api v4|v2]   Wave VMS server (HTTPS)
//   --sia-port 12000 [--sia-key <32, 48 or 64 hex digits>]             SIA DC-09 receiver (TCP)
//   --webhook-port 8090                                                webhook receiver (HTTP)
//   --evalink-port 8091 --evalink-seed evalink-seed.json               Evalink API (HTTP)
using Stubs;

var settings = new ConfigurationBuilder().AddCommandLine(args).Build();
var wave = WaveServer.Build(int.Parse(settings["wave-port"] ?? "7001"),
    settings["wave-seed"] ?? Path.Combine(AppContext.BaseDirectory, "wave-seed.json"), settings["wave-api"]);
var webhook = WebhookReceiver.Build(int.Parse(settings["webhook-port"] ?? "8090"));
var evalink = EvalinkApi.Build(int.Parse(settings["evalink-port"] ?? "8091"),
    settings["evalink-seed"] ?? Path.Combine(AppContext.BaseDirectory, "evalink-seed.json"));
using var sia = new SiaReceiver(int.Parse(settings["sia-port"] ?? "12000"), settings["sia-key"]);
await wave.StartAsync();
await webhook.StartAsync();
await evalink.StartAsync();
Console.WriteLine($"Wave VMS stand-in listening on {string.Join(", ", wave.Urls)}");
Console.WriteLine($"Webhook receiver stand-in listening on {string.Join(", ", webhook.Urls)}");
Console.WriteLine($"Evalink API stand-in listening on {string.Join(", ", evalink.Urls)}");
Console.WriteLine($"SIA DC-09 receiver stand-in listening on 127.0.0.1:{sia.Port}{(settings["sia-key"] == null ? "" : " (with key)")}");
await wave.WaitForShutdownAsync();
