using Wave_API_Communicator.Logic;

namespace WaveAlarmTransmitter.Logic
{
    public static class Validate
    {
        /// <summary>True when the text holds two letters A-Z, as an alarm's event code does (e.g. "BA").</summary>
        public static bool ContainsTwoUpperCaseLetters(string text)
        {
            return text != null && text.Count(c => c >= 'A' && c <= 'Z') >= 2;
        }

        /// <summary>The GUID in the text, with or without braces; Guid.Empty when there is none.</summary>
        public static Guid ExtractGuid(string text)
        {
            return GuidFunctions.ExtractGuid(text);
        }
    }

    public static class DateCalculations
    {
        /// <summary>Milliseconds since 1 January 1970 UTC.</summary>
        public static long Epoch(DateTime utcTime)
        {
            return new DateTimeOffset(DateTime.SpecifyKind(utcTime, DateTimeKind.Utc)).ToUnixTimeMilliseconds();
        }
    }
}
