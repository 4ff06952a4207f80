using static SettingsEngine.Settings;

namespace SIA_Sender
{
    public class SIAHandler
    {
        public Task<string> Sendmessage(AlarmTransmission alarmTransmission, string datasetMessage, string cameraName) => throw new NotImplementedException("issue 5");

        public Task StartPolling(AlarmTransmission alarmTransmission, CancellationTokenSource cancellationTokenSource) => throw new NotImplementedException("issue 5");
    }
}
