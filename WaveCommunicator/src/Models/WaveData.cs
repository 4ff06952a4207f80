using System;

namespace WaveCommunicator.Models
{
    /// <summary>
    /// An alarm received from a Wave rule, queued until it is sent on. Type is SIA, Webhook or
    /// EvaLinkWebhook; Message is the rule's content, e.g. "BA001 {camera-guid}".
    /// </summary>
    public class WaveData
    {
        public string Type { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
        public string PassWord { get; set; } = string.Empty;
        public string CameraID { get; set; } = string.Empty;
        public string CameraName { get; set; } = string.Empty;
        public DateTime AddedDate { get; set; }
        public int SendRetries { get; set; }
    }

    /// <summary>An internal command, e.g. "RestartService.AlarmTransmitter".</summary>
    public class GenericData
    {
        public string message { get; set; } = string.Empty;
    }
}
