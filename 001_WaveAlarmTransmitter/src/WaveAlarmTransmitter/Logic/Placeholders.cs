using WaveCommunicator;
using Wave_API_Communicator.Models;
using static SettingsEngine.Settings;

namespace WaveAlarmTransmitter.Logic
{
    public class WebhookPolling
    {
        public Task StartPolling(AlarmTransmission alarmTransmission, CancellationTokenSource cancellationTokenSource) => throw new NotImplementedException("issue 5");
    }

    public static class WebHookAlarm
    {
        public static Task<string> Send(string url) => throw new NotImplementedException("issue 5");
    }

    public static class CreateWave
    {
        public static Task Bookmark(string[] message, string response, DateTime timestamp, WaveEventHandler waveCommunicator, string cameraId, AlarmTransmission alarmTransmission, int sendRetries) => throw new NotImplementedException("issue 5");
        public static Task<string> CreateTemporaryWaveLink(WaveEventHandler waveCommunicator, AlarmTransmission alarmTransmission, string cloudID, string cameraID) => throw new NotImplementedException("issue 5");
        public static Task<bool> CreateRules(string SIAType, List<WaveDevices> devices, string waveServer, string waveUserName, string wavePassword, string accountName, string endpoint) => throw new NotImplementedException("issue 6");
        public static Task<bool> OverrideButton(List<WaveDevices> devices, string waveServer, string waveUserName, string wavePassword, string accountName, List<string> users) => throw new NotImplementedException("issue 6");
        public static Task<bool> ArmDisarmButton(List<WaveDevices> devices, string waveServer, string waveUserName, string wavePassword, string accountName, List<string> users, bool inverted) => throw new NotImplementedException("issue 6");
        public static Task DeleteExpiredTemporaryUsers(WaveEventHandler waveEventHandler) => throw new NotImplementedException("issue 6");
    }

    public static class WaveRules
    {
        public static Task<bool> ControlRules(string accountName, string controlType, AllSettings allSettings) => throw new NotImplementedException("issue 6");
    }
}
