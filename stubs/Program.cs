// Starts the stand-ins for the hosts that can't be had here (see README, "Stand-ins"):
//   --wave-port 7001 --wave-seed wave-seed.json [--wave-api v4|v2]   Wave VMS server (HTTPS)
using Stubs;

var settings = new ConfigurationBuilder().AddCommandLine(args).Build();
var wave = WaveServer.Build(int.Parse(settings["wave-port"] ?? "7001"),
    settings["wave-seed"] ?? Path.Combine(AppContext.BaseDirectory, "wave-seed.json"), settings["wave-api"]);
await wave.StartAsync();
Console.WriteLine($"Wave VMS stand-in listening on {string.Join(", ", wave.Urls)}");
await wave.WaitForShutdownAsync();
