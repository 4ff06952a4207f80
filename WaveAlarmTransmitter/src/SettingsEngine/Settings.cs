using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace SettingsEngine
{
    /// <summary>
    /// The settings file, settings.json in ApplicationData/&lt;applicationName&gt;/ (on Linux
    /// $XDG_CONFIG_HOME or ~/.config), with the login password hash and the licence check.
    /// </summary>
    public class Settings
    {
        public const int DefaultWebPort = 8080;

        /// <summary>
        /// The licence server's public key (ECDSA P-256). A key is valid only when the server signed
        /// this machine's hardware ID and the number of licences with its private key, which this
        /// program does not hold.
        /// </summary>
        private const string LicenseServerPublicKey = "MFkwEwYHKoZIzj0CAQYIKoZIzj0DAQcDQgAEYCcwroWGEPe/Cs6GCNJcr2xR8CjcQpxN/viS6tOfeL9Pw1Dg2bUi9qSMKGX7y9ANwdPUnqrEHJn2teendhO7JQ==";
        public const string HashPrefix = "PBKDF2";
        private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = true };
        private readonly string settingsFile;
        private readonly object fileLock = new();
        private AllSettings allSettings;

        public Settings(string applicationName, bool createNew)
        {
            SettingsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), applicationName);
            settingsFile = Path.Combine(SettingsFolder, "settings.json");
            if (createNew)
            {
                allSettings = new AllSettings();
                SaveSettings(allSettings);
            }
            else
            {
                allSettings = Read();
            }
        }

        public string SettingsFolder { get; }

        public AllSettings GetAllSettings(bool readFromDisk)
        {
            if (readFromDisk)
            {
                allSettings = Read();
            }
            return allSettings;
        }

        public bool SaveSettings(AllSettings settings)
        {
            try
            {
                lock (fileLock)
                {
                    Directory.CreateDirectory(SettingsFolder);
                    File.WriteAllText(settingsFile, JsonSerializer.Serialize(settings, JsonOptions));
                }
                allSettings = settings;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private AllSettings Read()
        {
            try
            {
                lock (fileLock)
                {
                    var read = JsonSerializer.Deserialize<AllSettings>(File.ReadAllText(settingsFile));
                    if (read?.Setting != null && read.AlarmTransmission != null)
                    {
                        return read;
                    }
                }
            }
            catch (Exception e) when (e is IOException or JsonException or UnauthorizedAccessException)
            {
            }
            throw new InvalidDataException("The settings file " + settingsFile + " could not be read");
        }

        /// <summary>A salted PBKDF2 hash of the password, in the form VerifyHash checks.</summary>
        public string CreateHash(string password)
        {
            var salt = RandomNumberGenerator.GetBytes(16);
            var hash = Rfc2898DeriveBytes.Pbkdf2(password, salt, 100000, HashAlgorithmName.SHA256, 32);
            return $"{HashPrefix}${Convert.ToBase64String(salt)}${Convert.ToBase64String(hash)}";
        }

        /// <summary>True when hashedPassword is a hash made by CreateHash from password, or is empty (the default password, admin) and password is admin.</summary>
        public bool VerifyHash(string hashedPassword, string password)
        {
            if (string.IsNullOrEmpty(hashedPassword))
            {
                return password == "admin";
            }
            var parts = (hashedPassword ?? string.Empty).Split('$');
            if (parts.Length != 3 || parts[0] != HashPrefix || password == null)
            {
                return false;
            }
            try
            {
                var salt = Convert.FromBase64String(parts[1]);
                var expected = Convert.FromBase64String(parts[2]);
                var hash = Rfc2898DeriveBytes.Pbkdf2(password, salt, 100000, HashAlgorithmName.SHA256, expected.Length);
                return CryptographicOperations.FixedTimeEquals(hash, expected);
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>This machine's hardware ID: a hash of its machine id, the same at every start.</summary>
        public string GetHWID()
        {
            var machineId = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(machineId));
            return string.Join("-", Enumerable.Range(0, 4).Select(i => Convert.ToHexString(hash, i * 2, 2)));
        }

        public bool IsLicenseKeyValid(string licenseKey)
        {
            return GetAmountOfLicenses(licenseKey) > 0;
        }

        /// <summary>
        /// The number of Wave servers a key licenses: a key is base64(hardwareID|count) "." base64
        /// of the licence server's signature over it; any other key, or one for another machine,
        /// licenses none.
        /// </summary>
        public int GetAmountOfLicenses(string licenseKey)
        {
            try
            {
                var parts = (licenseKey ?? string.Empty).Trim().Split('.');
                if (parts.Length != 2)
                {
                    return 0;
                }
                var payload = Convert.FromBase64String(parts[0]);
                using var key = ECDsa.Create();
                key.ImportSubjectPublicKeyInfo(Convert.FromBase64String(LicenseServerPublicKey), out _);
                if (!key.VerifyData(payload, Convert.FromBase64String(parts[1]), HashAlgorithmName.SHA256))
                {
                    return 0;
                }
                var fields = Encoding.UTF8.GetString(payload).Split('|');
                return fields.Length == 2 && fields[0] == GetHWID() && int.TryParse(fields[1], out var count) ? count : 0;
            }
            catch (Exception e) when (e is FormatException or CryptographicException)
            {
                return 0;
            }
        }

        public class AllSettings
        {
            public Setting Setting { get; set; } = new Setting();
            public List<AlarmTransmission> AlarmTransmission { get; set; } = new List<AlarmTransmission>();
        }

        public class Setting
        {
            /// <summary>The web login's password for user admin, plain or as CreateHash made it.</summary>
            public string LoginPassword { get; set; } = "admin";
            public int WebPort { get; set; } = DefaultWebPort;
            public string LicenseKey { get; set; } = string.Empty;
            public bool DebugMode { get; set; }
        }

        /// <summary>
        /// One receiving account: where its alarms go (Type "SIA", "WebHook" or "EvalinkWebhook"),
        /// the Wave system they come from, its cameras and its arm/disarm schedule.
        /// </summary>
        public class AlarmTransmission
        {
            public string Type { get; set; } = string.Empty;
            public string AccountName { get; set; } = string.Empty;
            /// <summary>The SIA account number; for Evalink, the webhook code.</summary>
            public string AccountNumber { get; set; } = string.Empty;
            /// <summary>The SIA receiver's address; for WebHook, the webhook URL template.</summary>
            public string PrimaryIP { get; set; } = string.Empty;
            /// <summary>The second SIA receiver's address; for WebHook, the poll URL.</summary>
            public string SecondaryIP { get; set; } = string.Empty;
            public string EncryptionKey { get; set; } = string.Empty;
            public int Port { get; set; }
            public string LinkType { get; set; } = string.Empty;
            public bool ShortLink { get; set; }
            public string UserGroup { get; set; } = string.Empty;
            public int Pollingtime { get; set; }
            public bool AlternativePolling { get; set; }
            /// <summary>Hours a link (and a temporary user) stays valid.</summary>
            public int LinkExpiration { get; set; }
            /// <summary>"Local" or "Cloud".</summary>
            public string WaveConnectionType { get; set; } = "Local";
            public string WaveServerIP { get; set; } = string.Empty;
            /// <summary>What the Wave connection is made to: the host of a local server or a cloud system id.</summary>
            public string WaveSystemID { get; set; } = string.Empty;
            public string WaveServerID { get; set; } = string.Empty;
            public string WaveUser { get; set; } = string.Empty;
            public string WavePassword { get; set; } = string.Empty;
            public List<WaveCamera> WaveCameraList { get; set; } = new List<WaveCamera>();
            public bool WeekdayDisarm { get; set; }
            public DateTime WeekdayDisarmTime { get; set; }
            public DateTime WeekdayArmTime { get; set; }
            public bool WeekendDisarm { get; set; }
            public DateTime WeekendDisarmTime { get; set; }
            public DateTime WeekendArmTime { get; set; }
            /// <summary>Extra weekend days, as DateTime.ToShortDateString writes them.</summary>
            public List<string> WeekendDays { get; set; } = new List<string>();
            /// <summary>Set by the override button: the next scheduled arming is skipped.</summary>
            public bool BlockNextArm { get; set; }
        }

        public class WaveCamera
        {
            public string CameraID { get; set; } = string.Empty;
            public string CameraName { get; set; } = string.Empty;
        }
    }
}
