using System.Globalization;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using ArrivalNetLogging;
using static SettingsEngine.Settings;

namespace SIA_Sender
{
    /// <summary>
    /// Sends SIA DC-09 messages over TCP to an account's alarm receiver: the SIA DCS data that
    /// MainService builds ("[#acct|NBA001][V...]"), framed with CRC, length, sequence number and
    /// timestamp, AES-encrypted when the account has a key. PrimaryIP is tried first, then
    /// SecondaryIP; only the receiver's ACK counts as delivered.
    /// </summary>
    public class SIAHandler
    {
        private static readonly TimeSpan ReplyTimeout = TimeSpan.FromSeconds(10);
        private int sequence;

        /// <returns>An [INFO] text when a receiver acknowledged the alarm, else a [WARNING] one.</returns>
        public async Task<string> Sendmessage(AlarmTransmission alarmTransmission, string datasetMessage, string cameraName)
        {
            var reply = await SendAsync(alarmTransmission, "SIA-DCS", $"[#{alarmTransmission.AccountNumber}|{datasetMessage}]");
            Logger.LogMessage($"[DEBUG] SIA alarm of camera {cameraName}: {reply}");
            return reply;
        }

        /// <summary>
        /// Sends the supervision message (a NULL message, or a TX test event with "Alternative
        /// polling (TX)") now and every Pollingtime minutes, until cancelled.
        /// </summary>
        public async Task StartPolling(AlarmTransmission alarmTransmission, CancellationTokenSource cancellationTokenSource)
        {
            while (!cancellationTokenSource.IsCancellationRequested)
            {
                var reply = alarmTransmission.AlternativePolling
                    ? await SendAsync(alarmTransmission, "SIA-DCS", $"[#{alarmTransmission.AccountNumber}|NTX0]")
                    : await SendAsync(alarmTransmission, "NULL", "[]");
                var delivered = reply.StartsWith("[INFO]");
                Logger.LogMessage($"{(delivered ? "[DEBUG]" : "[WARNING]")} SIA polling of {alarmTransmission.AccountName}: {reply.Substring(reply.IndexOf(']') + 2)}");
                try
                {
                    await Task.Delay(TimeSpan.FromMinutes(alarmTransmission.Pollingtime), cancellationTokenSource.Token);
                }
                catch (TaskCanceledException)
                {
                    return;
                }
            }
        }

        private async Task<string> SendAsync(AlarmTransmission at, string id, string data)
        {
            byte[] key = null;
            if (!string.IsNullOrWhiteSpace(at.EncryptionKey))
            {
                try
                {
                    key = Convert.FromHexString(at.EncryptionKey.Trim());
                }
                catch (FormatException)
                {
                }
                if (key == null || (key.Length != 16 && key.Length != 24 && key.Length != 32))
                {
                    return $"[WARNING] The encryption key of {at.AccountName} must be 32, 48 or 64 hex digits";
                }
            }
            var seq = (Interlocked.Increment(ref sequence) - 1) % 9999 + 1;
            var frame = Frame(id, seq, at.AccountNumber, data, key, DateTime.UtcNow);
            var failures = new List<string>();
            foreach (var host in new[] { at.PrimaryIP, at.SecondaryIP }.Where(h => !string.IsNullOrWhiteSpace(h)))
            {
                try
                {
                    var answer = await ExchangeAsync(host.Trim(), at.Port, frame);
                    if (answer == "ACK")
                    {
                        return $"[INFO] SIA message {seq:D4} acknowledged by {host}:{at.Port}";
                    }
                    failures.Add($"{host}:{at.Port} answered {answer}");
                }
                catch (Exception e) when (e is SocketException or IOException or OperationCanceledException)
                {
                    failures.Add($"{host}:{at.Port} {(e is OperationCanceledException ? "did not answer in time" : e.Message)}");
                }
            }
            return $"[WARNING] SIA message {seq:D4} was not acknowledged: " + (failures.Count == 0 ? "no receiver address" : string.Join("; ", failures));
        }

        /// <summary>
        /// One DC-09 frame: LF, CRC, 0LLL, then "id"seq R0 L0 #acct [data] timestamp, CR. Encrypted,
        /// the id gets a "*" and what follows the data's "[", timestamp included, travels AES-CBC
        /// encrypted (zero IV) in hex, behind random padding and a "|".
        /// </summary>
        internal static string Frame(string id, int seq, string account, string data, byte[] key, DateTime utc)
        {
            var timestamp = utc.ToString("_HH:mm:ss,MM-dd-yyyy", CultureInfo.InvariantCulture);
            var body = key == null
                ? $"\"{id}\"{seq:D4}R0L0#{account}{data}{timestamp}"
                : $"\"*{id}\"{seq:D4}R0L0#{account}[{Encrypt(key, data.Substring(1) + timestamp)}]";
            var bytes = Encoding.UTF8.GetBytes(body);
            return $"\n{Crc16(bytes):X4}0{bytes.Length:X3}{body}\r";
        }

        private static string Encrypt(byte[] key, string text)
        {
            var length = Encoding.UTF8.GetByteCount(text) + 1;
            const string padChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            var pad = new string(Enumerable.Range(0, (16 - length % 16) % 16).Select(_ => padChars[RandomNumberGenerator.GetInt32(padChars.Length)]).ToArray());
            using var aes = Aes.Create();
            aes.Key = key;
            return Convert.ToHexString(aes.EncryptCbc(Encoding.UTF8.GetBytes(pad + "|" + text), new byte[16], PaddingMode.None));
        }

        /// <summary>CRC-16/ARC (polynomial 0x8005, reflected), as DC-09 uses it.</summary>
        internal static int Crc16(byte[] bytes)
        {
            var crc = 0;
            foreach (var b in bytes)
            {
                crc ^= b;
                for (var bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
                }
            }
            return crc;
        }

        /// <summary>Sends the frame and reads the receiver's answer: "ACK", "NAK", "DUH", or what else came.</summary>
        private static async Task<string> ExchangeAsync(string host, int port, string frame)
        {
            using var timeout = new CancellationTokenSource(ReplyTimeout);
            using var client = new TcpClient();
            await client.ConnectAsync(host, port, timeout.Token);
            var stream = client.GetStream();
            await stream.WriteAsync(Encoding.UTF8.GetBytes(frame), timeout.Token);
            var answer = new List<byte>();
            var buffer = new byte[256];
            while (!answer.Contains((byte)'\r'))
            {
                var read = await stream.ReadAsync(buffer, timeout.Token);
                if (read == 0)
                {
                    break;
                }
                answer.AddRange(buffer.Take(read));
            }
            var text = Encoding.UTF8.GetString(answer.ToArray()).Trim('\n', '\r');
            var quoted = text.Split('"');
            if (text.Length < 9 || quoted.Length < 3 || Crc16(Encoding.UTF8.GetBytes(text.Substring(8))) != Convert.ToInt32(text.Substring(0, 4), 16))
            {
                return text.Length == 0 ? "nothing" : "a message with a wrong CRC";
            }
            return quoted[1].TrimStart('*');
        }
    }
}
