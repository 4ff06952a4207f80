using ArrivalNetLogging;
using ArrivalNetLogging.Data;
using Microsoft.AspNetCore.Components;
using Radzen;
using Radzen.Blazor;
using WaveAlarmTransmitter.Services;
using WaveCommunicator.Models;

namespace WaveAlarmTransmitter.Pages
{
    /// <summary>The login page's own part is its title; LoginLayout holds the form.</summary>
    public class LoginComponent : ComponentBase
    {
    }

    public class LogComponent : ComponentBase
    {
        protected IEnumerable<LogEvent> logEventsPage = new List<LogEvent>();
        protected RadzenDataGrid<LogEvent> datagrid0;

        protected override void OnInitialized()
        {
            logEventsPage = Logger.GetLogEvents();
        }

        /// <summary>Colours each row by the level its text starts with.</summary>
        protected void Datagrid0CellRender(DataGridCellRenderEventArgs<LogEvent> args)
        {
            var text = args.Data.LogText;
            var color = text.StartsWith("[ERROR]") ? "#f8d7da" : text.StartsWith("[WARNING]") ? "#fff3cd" : text.StartsWith("[DEBUG]") ? "#e9ecef" : "#d1e7dd";
            args.Attributes.Add("style", $"background-color: {color}");
        }
    }

    /// <summary>Waits until the service has loaded the settings, then goes on to the login.</summary>
    public class LoadingComponent : ComponentBase
    {
        [Inject] protected NavigationManager NavManager { get; set; }
        protected string infoText = string.Empty;

        protected override async Task OnInitializedAsync()
        {
            while (MainService.allSettings == null)
            {
                infoText = "The service is loading its settings, please wait...";
                StateHasChanged();
                await Task.Delay(500);
            }
            NavManager.NavigateTo("/login");
        }
    }

    /// <summary>
    /// Restarts the service's polling with the saved settings, then goes back to the page that
    /// saved (?returnUrl=/sia-settings).
    /// </summary>
    public class SavingComponent : ComponentBase
    {
        [Inject] protected NavigationManager NavManager { get; set; }
        [SupplyParameterFromQuery] public string returnUrl { get; set; }

        protected override async Task OnInitializedAsync()
        {
            MainService.IncomingMessage(new GenericData { message = "RestartService.AlarmTransmitter" });
            await Task.Delay(1000);
            NavManager.NavigateTo(string.IsNullOrEmpty(returnUrl) ? "/settings" : returnUrl);
        }
    }
}
