/*
 * Hosts a WaveServer built from the wave-seed.json file in the test output folder, on a port
 * chosen at start-up, in either the v4 or the v2 API flavour. StartAsync must finish before
 * Address or Connect is used, since the address comes from the started app. Connect gives each
 * test a client signed in as the seeded user, with an optional log list, and DisposeAsync stops
 * and disposes the host.
 */
using Microsoft.AspNetCore.Builder;
using Stubs;

namespace WaveCommunicator.Tests
{
    /// <summary>The Wave stand-in on a free port, seeded as a v4 server or as a v2 one.</summary>
    public sealed class WaveStandIn : IAsyncDisposable
    {
        public const string User = "admin";
        public const string Password = "StandIn-Pass1";
        private readonly WebApplication app;

        private WaveStandIn(WebApplication app, string address)
        {
            this.app = app;
            Address = address;
        }

        /// <summary>host:port, as the library takes it.</summary>
        public string Address { get; }

        public static async Task<WaveStandIn> StartAsync(string apiVersion)
        {
            // Port 0 lets the operating system pick a free port, so the v4 and v2 servers can run
            // side by side.
            var app = WaveServer.Build(0, Path.Combine(AppContext.BaseDirectory, "wave-seed.json"), apiVersion);
            await app.StartAsync();
            return new WaveStandIn(app, app.Address());
        }

        public WaveEventHandler Connect(string password = Password, List<string>? log = null)
        {
            var wave = new WaveEventHandler(Address, User, password);
            wave.OnWaveLogMessage = message =>
            {
                // Several log messages can arrive together, so each one is added to the shared
                // list under a lock on that list; when no list is given, nothing is recorded.
                lock (log ?? new List<string>())
                {
                    log?.Add(message);
                }
                return Task.CompletedTask;
            };
            return wave;
        }

        public async ValueTask DisposeAsync()
        {
            await app.StopAsync();
            await app.DisposeAsync();
        }
    }
}
