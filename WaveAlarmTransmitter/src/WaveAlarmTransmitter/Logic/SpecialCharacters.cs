/*
 * Cleans text either by keeping only ASCII letters and digits, or by deleting curly braces, where
 * CleanBrackets returns null or empty input unchanged.
 */
using System.Text.RegularExpressions;

namespace WaveAlarmTransmitter.Logic
{
    internal class SpecialCharacters
    {
        public static string Remove(string str)
        {
            // Example: "ab-1 c!" becomes "ab1c".
            var rgx = new Regex("[^a-zA-Z0-9]");
            return rgx.Replace(str, "");
        }
        public static string CleanBrackets(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            // Remove both curly braces
            value = value.Replace("{", "")
                         .Replace("}", "");

            return value;
        }
    }
}
