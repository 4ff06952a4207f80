/*
 * Gives the Saving page an empty public constructor with no fields, state or logic.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System.Text.Json;
using WaveAlarmTransmitter;
using WaveCommunicator;

namespace WaveAlarmTransmitter.Pages;

public partial class Saving
{
    public Saving()
    {
    }
}
