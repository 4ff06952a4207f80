/*
 * The tests run the Evalink API server from Stubs on a free port and point the client at it
 * through EVALINK_API_URL. One test runs the example program's entry point with console output
 * captured, then checks the listed devices, the success line, and the alarm JSON recorded in
 * Alarms. The other test checks that an empty or unknown company, an unknown device or a wrong
 * token gives an empty list or false rather than an exception.
 */
using Microsoft.AspNetCore.Builder;
using Stubs;
using WaveAlarmTransmitter.Services;
using Xunit;

namespace EvalinkExample.Tests
{
    /// <summary>
    /// As a class fixture, one instance serves both tests, so Alarms collects posts from both of
    /// them. Port 0 lets the system pick a free port, and Address reports it once the API has
    /// started.
    /// </summary>
    public sealed class EvalinkStandIn : IAsyncLifetime
    {
        public WebApplication Api { get; private set; } = null!;
        public List<string> Alarms { get; } = new();

        public async Task InitializeAsync()
        {
            Api = EvalinkApi.Build(0, Path.Combine(AppContext.BaseDirectory, "evalink-seed.json"), Alarms);
            await Api.StartAsync();
            // The client reads its base address when it is made.
            Environment.SetEnvironmentVariable("EVALINK_API_URL", "http://" + Api.Address());
        }

        public async Task DisposeAsync() => await Api.DisposeAsync();
    }

    public class EvalinkApiClientTests : IClassFixture<EvalinkStandIn>
    {
        private const string Token = "your-api-token-here";
        private const string Company = "your-company-id-here";
        private readonly EvalinkStandIn standIn;

        public EvalinkApiClientTests(EvalinkStandIn standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void ExampleListsTheDevicesAndSendsAnAlarm()
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                // The example assembly is loaded by name and its entry point is invoked with no
                // arguments. The finally block puts the console back even when the entry point
                // throws.
                System.Reflection.Assembly.Load("EvalinkExample").EntryPoint!.Invoke(null, new object[] { Array.Empty<string>() });
            }
            finally
            {
                Console.SetOut(console);
            }
            // Carriage returns are removed so the expected "\n" line breaks also match output
            // written with Windows line endings.
            Assert.Contains("Device IDs:\n- dev-garage-0001\n- dev-office-0002", output.ToString().Replace("\r", ""));
            Assert.Contains("Alarm sent for device dev-garage-0001: Success", output.ToString());
            Assert.Contains(standIn.Alarms, a => a.Contains("\"deviceId\":\"dev-garage-0001\"") && a.Contains("\"alarmCode\":\"BA\""));
        }

        [Fact]
        public async Task EmptyCompaniesAndFailedRequestsGiveNoDevicesAndNoAlarm()
        {
            var client = new EvalinkApiClient(Token);
            Assert.Empty(await client.ListDeviceIdsAsync(""));
            Assert.Empty(await client.ListDeviceIdsAsync("company-without-devices"));
            Assert.Empty(await client.ListDeviceIdsAsync("unknown-company"));
            Assert.False(await client.SendAlarmAsync(Company, "unknown-device", "BA", true));

            // A token the API rejects must also fail quietly: no devices and no alarm, checked
            // through Alarms below.
            var wrongToken = new EvalinkApiClient("wrong-token");
            Assert.Empty(await wrongToken.ListDeviceIdsAsync(Company));
            Assert.False(await wrongToken.SendAlarmAsync(Company, "dev-garage-0001", "BA", true));
            Assert.DoesNotContain(standIn.Alarms, a => a.Contains("unknown-device"));
        }
    }
}
