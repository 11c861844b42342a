/*
 * Reads JSON booleans that arrive either as true/false literals or as the strings "true"/"false"
 * in any letter case, and writes them back as literals.
 */
using System;
using Newtonsoft.Json;

namespace Mirilix.Core.Entitlement.JsonConverters.NewtonsoftJson
{
	public class BooleanJsonConverter : JsonConverter<bool>
	{
		public override bool ReadJson(JsonReader reader, Type objectType, bool existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Boolean)
			{
				return (bool) reader.Value;
			}
			else if(reader.TokenType == JsonToken.String)
			{
				var valueString = reader.Value.ToString();

				if (valueString.Equals("true", StringComparison.CurrentCultureIgnoreCase))
				{
					return true;
				}
				else if (valueString.Equals("false", StringComparison.CurrentCultureIgnoreCase))
				{
					return false;
				}
			}

			// Numbers, null and any other string, such as "yes" or "1", throw JsonException, so
			// the whole deserialization fails.
			throw new JsonException();
		}

		public override void WriteJson(JsonWriter writer, bool value, JsonSerializer serializer)
		{
			writer.WriteValue(value);
		}
	}
}
