using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Radzen;
using Radzen.Blazor;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using WaveCommunicator.NextGenerationCommunication;
using WaveCommunicator.GenericCommunication;
using WaveCommunicator.NextGenerationCommunication.Enums;
using WaveCommunicator.NextGenerationCommunication.Response;
using WaveAlarmTransmitter.Shared;
using WaveAlarmTransmitter.HelperClasses;
using static Radzen.ButtonSize;
using WaveAlarmTransmitter.Helpers;

namespace WaveAlarmTransmitter.Pages
{
    
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry", Justification = "Duplicated in Settings.razor for compiler errors in Visual Studio.")]
    [Layout(typeof(MainLayout))]
    [Route("/settings")]

    public partial class Settings : SettingsComponent
    { }
}
