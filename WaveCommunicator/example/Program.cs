// Example of the Wave client library: connects to a Wave server and prints what it reads.
// Usage: dotnet run --project WaveCommunicator/example -- <host[:port]> <user> <password>
using WaveCommunicator;

if (args.Length < 3)
{
    Console.WriteLine("Usage: WaveExample <host[:port]> <user> <password>");
    return 1;
}

using var wave = new WaveEventHandler(args[0], args[1], args[2]);
wave.OnWaveLogMessage = message =>
{
    if (!message.StartsWith("[DEBUG]"))
    {
        Console.WriteLine(message);
    }
    return Task.CompletedTask;
};

Console.WriteLine($"REST API version: {await wave.GetApiVersion()}");
var servers = await wave.GetServersInfoAsync() ?? new();
foreach (var server in servers)
{
    Console.WriteLine($"Server: {server.name} {server.id}");
}
foreach (var camera in await wave.GetDevicesAsync(sortByName: true))
{
    Console.WriteLine($"Camera: {camera.name} (logical id {camera.logicalId}) on server {camera.belongsToServer}");
}
foreach (var user in await wave.GetUsersAsync() ?? new())
{
    Console.WriteLine($"User: {user.NameEmail}");
}
return servers.Count > 0 ? 0 : 2;
