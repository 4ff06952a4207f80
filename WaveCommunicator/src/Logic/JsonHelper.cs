using System;
using System.Collections;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Wave_API_Communicator.Logic
{
    public static class JsonHelper
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            NumberHandling = JsonNumberHandling.AllowReadingFromString
        };

        /// <summary>
        /// Reads an API answer. An empty or unreadable answer gives an empty list where a list is
        /// asked for, so callers can iterate it, and null for any other type.
        /// </summary>
        public static T DeserializeJson<T>(string? json)
        {
            if (!string.IsNullOrWhiteSpace(json))
            {
                try
                {
                    var result = JsonSerializer.Deserialize<T>(json, Options);
                    if (result != null)
                    {
                        return result;
                    }
                }
                catch (JsonException)
                {
                }
            }
            if (typeof(IList).IsAssignableFrom(typeof(T)) && !typeof(T).IsArray)
            {
                return Activator.CreateInstance<T>();
            }
            return default!;
        }
    }
}
