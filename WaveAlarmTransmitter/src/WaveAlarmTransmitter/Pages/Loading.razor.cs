/*
 * Gives the Loading page an empty public constructor that sets no state and runs no logic.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System.Text.Json;
using WaveAlarmTransmitter;
using WaveCommunicator;

namespace WaveAlarmTransmitter.Pages;

public partial class Loading
{
    public Loading()
    {
    }
}
