using ArrivalNetLogging.Data;
using Wave_Alarm_Transmitter;

namespace ArrivalNetLogging
{
    /// <summary>
    /// The application's log: lines start with [INFO], [DEBUG], [WARNING] or [ERROR]; [DEBUG]
    /// lines are kept only in debug mode. Each line goes to the console, to log.txt beside the
    /// settings file and to the recent events that the Log page shows.
    /// </summary>
    public static class Logger
    {
        public const int RecentEventCount = 500;
        private static readonly object LogLock = new();
        private static readonly LinkedList<LogEvent> RecentEvents = new();
        private static bool debugMode;

        public static string LogFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Startup.applicationName, "log.txt");

        public static void SetDebugMode(bool debug)
        {
            debugMode = debug;
        }

        public static void LogMessage(string message)
        {
            if (message.StartsWith("[DEBUG]") && !debugMode)
            {
                return;
            }
            var logEvent = new LogEvent { TimeStamp = DateTime.Now, LogText = message };
            lock (LogLock)
            {
                RecentEvents.AddFirst(logEvent);
                if (RecentEvents.Count > RecentEventCount)
                {
                    RecentEvents.RemoveLast();
                }
                Console.WriteLine($"{logEvent.TimeStamp:yyyy-MM-dd HH:mm:ss} {message}");
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogFile)!);
                    File.AppendAllText(LogFile, $"{logEvent.TimeStamp:yyyy-MM-dd HH:mm:ss} {message}{Environment.NewLine}");
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>The recent events, newest first.</summary>
        public static List<LogEvent> GetLogEvents()
        {
            lock (LogLock)
            {
                return RecentEvents.ToList();
            }
        }
    }
}

namespace ArrivalNetLogging.Data
{
    public class LogEvent
    {
        public DateTime TimeStamp { get; set; }
        public string LogText { get; set; } = string.Empty;
    }
}
