/*
 * Converts between dates and a JSON integer count of seconds since 1970-01-01 UTC. Reading 90
 * gives 1970-01-01 00:01:30 +00:00, and writing drops any fractional seconds.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Mirilix.Licensing.Client.Converters
{
    public class SecondEpochConverter : DateTimeConverterBase
    {
        private static readonly DateTimeOffset _epoch =
            new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writes whole seconds since the epoch, the format that ReadJson expects.
            var date = value is DateTimeOffset ? (DateTimeOffset)value : (DateTime)value;
            writer.WriteValue((long)(date - _epoch).TotalSeconds);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null gives null instead of a date.
            if (reader.Value == null) return null;
            return _epoch.AddSeconds((long)reader.Value);
        }
    }
}
