/*
 * Gives the Log page an empty constructor that sets up nothing.
 */
using Radzen;
using Radzen.Blazor;
using ArrivalNetLogging.Data;

namespace WaveAlarmTransmitter.Pages;

public partial class Log
{
    public Log()
    {
    }
}
