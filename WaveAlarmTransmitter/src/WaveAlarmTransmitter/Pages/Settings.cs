using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Radzen;
using Radzen.Blazor;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using WaveAlarmTransmitter.Shared;
using static Radzen.ButtonSize;

namespace WaveAlarmTransmitter.Pages
{
    
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry", Justification = "Duplicated in Settings.razor for compiler errors in Visual Studio.")]
    [Layout(typeof(MainLayout))]
    [Route("/settings")]

    public partial class Settings : SettingsComponent
    { }
}
