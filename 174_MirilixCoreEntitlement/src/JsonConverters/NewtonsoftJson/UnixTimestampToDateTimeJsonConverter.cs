/*
 * Turns integer Unix-second timestamps in JSON into DateTime values and refuses to write them.
 */
using System;
using Newtonsoft.Json;

namespace Mirilix.Core.Entitlement.JsonConverters.NewtonsoftJson
{
	public class UnixTimestampToDateTimeJsonConverter : JsonConverter<DateTime>
	{
		public override DateTime ReadJson(JsonReader reader, Type objectType, DateTime existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Integer)
			{
				// FromUnixTimeSeconds yields UTC, and .DateTime drops the offset, so the result
				// has Kind Unspecified while holding the UTC value; 86400 becomes one day after
				// the epoch.
				return DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(reader.Value)).DateTime;
			}

			// Strings, floats and null throw.
			throw new JsonException();
		}

		public override void WriteJson(JsonWriter writer, DateTime value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}
	}
}
