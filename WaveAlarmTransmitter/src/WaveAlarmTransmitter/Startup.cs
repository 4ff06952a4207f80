using System.Text;
using System.Text.Json.Nodes;
using ArrivalNetLogging;
using Radzen;
using SettingsEngine;
using WaveAlarmTransmitter;
using WaveAlarmTransmitter.Data;
using WaveAlarmTransmitter.Services;
using WaveCommunicator.Models;

namespace Wave_Alarm_Transmitter
{
    public class Startup
    {
        /// <summary>Names the folder of the settings file and the log.</summary>
        public static string applicationName = "WaveAlarmTransmitter";

        public static void ConfigureServices(IServiceCollection services)
        {
            services.AddRazorComponents().AddInteractiveServerComponents();
            services.AddRadzenComponents();
            services.AddScoped<LoginState>();
            services.AddHostedService<MainService>();
            services.AddHostedService<ArmDisarmService>();
            services.AddHostedService<DeleteExpiredUsers>();
        }

        public static void Configure(WebApplication app)
        {
            app.UseAntiforgery();
            app.MapStaticAssets();
            app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

            // The receiver: the rules that CreateWave makes on the Wave systems post here, with the
            // account's Wave user and password.
            app.MapPost("/api/sia", (HttpRequest request) => ReceiveAlarm(request, "SIA"));
            app.MapPost("/api/webhook", (HttpRequest request) => ReceiveAlarm(request, "Webhook"));
            app.MapPost("/api/evalink", (HttpRequest request) => ReceiveAlarm(request, "EvaLinkWebhook"));
            app.MapPost("/api/control", ReceiveButtonPress);
        }

        /// <summary>An alarm, e.g. "BA001 {camera-guid}", queued for MainService, which checks the rest.</summary>
        private static async Task<IResult> ReceiveAlarm(HttpRequest request, string type)
        {
            var message = (await new StreamReader(request.Body).ReadToEndAsync()).Trim();
            Logger.LogMessage($"[DEBUG] {type} alarm received: {message}");
            MainService.IncomingMessage(new WaveData { Type = type, Message = message, PassWord = BasicAuthPassword(request), AddedDate = DateTime.UtcNow });
            return Results.Ok();
        }

        /// <summary>A press of an arm, disarm or override button: {"account": ..., "control": "ARM"}.</summary>
        private static async Task<IResult> ReceiveButtonPress(HttpRequest request)
        {
            JsonNode press = null;
            try
            {
                press = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync());
            }
            catch (System.Text.Json.JsonException)
            {
            }
            var accountName = (string)press?["account"] ?? string.Empty;
            var account = MainService.allSettings.AlarmTransmission.FirstOrDefault(at => at.AccountName == accountName);
            if (account == null || account.WavePassword != BasicAuthPassword(request))
            {
                Logger.LogMessage($"[WARNING] A button press for account '{accountName}' was refused: unknown account or wrong credentials in the Wave rule");
                return Results.Unauthorized();
            }
            return await MainService.ControlWaveRules(accountName, (string)press["control"] ?? string.Empty) ? Results.Ok() : Results.BadRequest();
        }

        private static string BasicAuthPassword(HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            if (!header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }
            try
            {
                var credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim())).Split(':', 2);
                return credentials.Length == 2 ? credentials[1] : string.Empty;
            }
            catch (FormatException)
            {
                return string.Empty;
            }
        }
    }

    public class Program
    {
        public static async Task Main(string[] args)
        {
            // The web port and debug mode come from the settings file; until MainService has made
            // one, the defaults of a new file apply.
            Settings.Setting setting;
            try
            {
                setting = new Settings(Startup.applicationName, false).GetAllSettings(false).Setting;
            }
            catch (InvalidDataException)
            {
                setting = new Settings.Setting();
            }
            MainService.SetDebugMode(setting.DebugMode);

            var builder = WebApplication.CreateBuilder(args);
            // All interfaces, since the Wave servers post their alarms here.
            builder.WebHost.UseUrls($"http://*:{setting.WebPort}");
            // Radzen's scripts and themes are served from the build output in every environment.
            builder.WebHost.UseStaticWebAssets();
            Startup.ConfigureServices(builder.Services);
            var app = builder.Build();
            Startup.Configure(app);
            Logger.LogMessage($"[INFO] Web interface on port {setting.WebPort}");
            await app.RunAsync();
        }
    }
}
