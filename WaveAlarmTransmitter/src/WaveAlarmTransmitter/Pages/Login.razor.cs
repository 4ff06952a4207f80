/*
 * Gives the Login page an empty public constructor that holds no state or logic.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System.Text.Json;
using WaveAlarmTransmitter;
using WaveCommunicator;

namespace WaveAlarmTransmitter.Pages;

public partial class Login
{ 
    public Login()
    {
    }
}
