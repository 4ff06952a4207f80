using System.Runtime.CompilerServices;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Radzen;
using SettingsEngine;
using Wave_Alarm_Transmitter;
using WaveAlarmTransmitter.Data;
using WaveAlarmTransmitter.Services;
using Xunit;

namespace WaveAlarmTransmitter.Tests
{
    /// <summary>MainService keeps its settings in static fields, so the tests that use them run one at a time.</summary>
    [CollectionDefinition("MainService")]
    public class MainServiceCollection
    {
    }

    public static class TestSettings
    {
        /// <summary>Settings files and logs go to a folder of the test run's own.</summary>
        [ModuleInitializer]
        internal static void UseTemporaryConfigFolder()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "wat-tests-" + Guid.NewGuid().ToString("N")));
        }

        /// <summary>A new settings file under a new application name, loaded into MainService.</summary>
        public static Settings Fresh()
        {
            Startup.applicationName = "WaveAlarmTransmitter-" + Guid.NewGuid().ToString("N");
            MainService.settings = new Settings(Startup.applicationName, true);
            MainService.allSettings = MainService.settings.GetAllSettings(false);
            return MainService.settings;
        }

        /// <summary>A bunit context with the services the app registers for its pages.</summary>
        public static BunitContext Context(bool loggedIn = true)
        {
            var context = new BunitContext();
            context.JSInterop.Mode = JSRuntimeMode.Loose;
            context.Services.AddRadzenComponents();
            var login = new LoginState();
            login.SetLogin(loggedIn, "admin", "admin");
            context.Services.AddSingleton(login);
            return context;
        }
    }
}
