using ArrivalNetLogging;
using Radzen;
using SettingsEngine;
using WaveAlarmTransmitter;
using WaveAlarmTransmitter.Data;
using WaveAlarmTransmitter.Services;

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
