namespace WaveAlarmTransmitter.Models.License
{
    /// <summary>The licence server's answer to an online activation.</summary>
    public class OnlineLicense
    {
        public bool Success { get; set; }
        public string LicenseKey { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
    }
}
