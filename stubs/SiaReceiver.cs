// Stand-in for the SIA DC-09 alarm receiver of an alarm receiving centre, which can't be had here:
// TCP on 127.0.0.1. Each message's CRC and length are checked and, when it is encrypted ("*" id),
// it is decrypted with the receiver's key (AES-CBC, zero IV, hex, "pad|" before the data after its
// "["); the message is logged and
// answered with ACK, or with NAK when it is bad. The webhook receiver stand-in is below.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Stubs;

public sealed class SiaReceiver : IDisposable
{
    private readonly TcpListener listener;
    private readonly byte[]? key;
    private readonly CancellationTokenSource stop = new();

    public SiaReceiver(int port, string? keyHex)
    {
        key = string.IsNullOrEmpty(keyHex) ? null : Convert.FromHexString(keyHex);
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        _ = AcceptAsync();
    }

    public int Port { get; }

    /// <summary>What each accepted message carried: its id, sequence number, account and data.</summary>
    public List<string> Received { get; } = new();

    private async Task AcceptAsync()
    {
        while (!stop.IsCancellationRequested)
        {
            TcpClient client;
            try
            {
                client = await listener.AcceptTcpClientAsync(stop.Token);
            }
            catch (Exception)
            {
                return;
            }
            _ = Task.Run(async () =>
            {
                using (client)
                {
                    var stream = client.GetStream();
                    var frame = new List<byte>();
                    var buffer = new byte[1024];
                    int read;
                    while (!frame.Contains((byte)'\r') && (read = await stream.ReadAsync(buffer)) > 0)
                    {
                        frame.AddRange(buffer.Take(read));
                    }
                    await stream.WriteAsync(Encoding.UTF8.GetBytes(Answer(Encoding.UTF8.GetString(frame.ToArray()))));
                }
            });
        }
    }

    /// <summary>ACK for a good message, NAK for a bad one.</summary>
    private string Answer(string frame)
    {
        var text = frame.Trim('\n', '\r');
        var timestamp = DateTime.UtcNow.ToString("_HH:mm:ss,MM-dd-yyyy", CultureInfo.InvariantCulture);
        try
        {
            var body = text.Substring(8);
            var bytes = Encoding.UTF8.GetBytes(body);
            if (Convert.ToInt32(text.Substring(0, 4), 16) != Crc16(bytes) || text[4] != '0' || Convert.ToInt32(text.Substring(5, 3), 16) != bytes.Length)
            {
                throw new InvalidDataException("CRC or length does not match");
            }
            var id = body.Split('"')[1];
            var rest = body.Substring(id.Length + 2);
            var seq = rest.Substring(0, 4);
            var account = rest.Substring(rest.IndexOf('#') + 1, rest.IndexOf('[') - rest.IndexOf('#') - 1);
            var data = rest.Substring(rest.IndexOf('['));
            if (id.StartsWith('*'))
            {
                if (key == null)
                {
                    throw new InvalidDataException("encrypted, but the receiver has no key");
                }
                var plain = Encoding.UTF8.GetString(Aes(key).DecryptCbc(Convert.FromHexString(data.Trim('[', ']')), new byte[16], PaddingMode.None));
                data = "[" + plain.Substring(plain.IndexOf('|') + 1);
                // This regex checks only the form of the decrypted timestamp, not its value, so an
                // old or replayed message is still ACKed; a DC-09 receiver also NAKs an encrypted
                // message whose timestamp lies too far from its own clock.
                if (!Regex.IsMatch(data, @"\]_\d\d:\d\d:\d\d,\d\d-\d\d-\d{4}$"))
                {
                    throw new InvalidDataException("does not decrypt with the receiver's key");
                }
            }
            var line = $"{id.TrimStart('*')} {seq} #{account} {data}";
            lock (Received)
            {
                Received.Add(line);
            }
            Console.WriteLine($"[sia] {(id.StartsWith('*') ? "encrypted " : "")}message ACKed: {line}");
            // The encrypted ACK always uses the same pad "PAD0000000", where DC-09 fills the pad
            // with random characters. That pad, "|]" and the 20-character timestamp make 32 bytes,
            // two whole AES blocks, which is why encryption with PaddingMode.None works.
            var ack = id.StartsWith('*')
                ? $"\"*ACK\"{seq}R0L0#{account}[{Convert.ToHexString(Aes(key!).EncryptCbc(Encoding.UTF8.GetBytes("PAD0000000|]" + timestamp), new byte[16], PaddingMode.None))}]"
                : $"\"ACK\"{seq}R0L0#{account}[]{timestamp}";
            return Frame(ack);
        }
        catch (Exception e) when (e is InvalidDataException or FormatException or ArgumentException or IndexOutOfRangeException or CryptographicException)
        {
            Console.WriteLine($"[sia] bad message NAKed ({e.Message}): {text}");
            return Frame($"\"NAK\"0000R0L0A0[]{timestamp}");
        }
    }

    private static Aes Aes(byte[] key)
    {
        var aes = System.Security.Cryptography.Aes.Create();
        aes.Key = key;
        return aes;
    }

    private static string Frame(string body) => $"\n{Crc16(Encoding.UTF8.GetBytes(body)):X4}0{Encoding.UTF8.GetByteCount(body):X3}{body}\r";

    /// <summary>CRC-16/ARC, reflected polynomial 0xA001.</summary>
    private static int Crc16(byte[] bytes)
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

    public void Dispose()
    {
        stop.Cancel();
        listener.Stop();
    }
}

/// <summary>
/// Stand-in for a webhook receiver: plain HTTP on 127.0.0.1; logs every request it receives
/// (method, path, query, body) and answers 200.
/// </summary>
public static class WebhookReceiver
{
    public static WebApplication Build(int port, List<string>? received = null)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
        var app = builder.Build();
        app.Run(async ctx =>
        {
            var body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
            var line = $"{ctx.Request.Method} {Uri.UnescapeDataString(ctx.Request.Path + ctx.Request.QueryString)} {body}".TrimEnd();
            if (received != null)
            {
                lock (received)
                {
                    received.Add(line);
                }
            }
            Console.WriteLine($"[webhook] {line}");
        });
        return app;
    }
}
