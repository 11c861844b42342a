using System;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Core.Application.MarkupList.Filter;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Windows.Dialogs.BatchSummary
{
    /// <summary>
    /// Writes a filter condition of a summary configuration as its test, the kind of its value and
    /// the value's text, the way filter sets store them, so that dates, colors, numbers and
    /// measurements read back as the same kind of value.
    /// </summary>
    public class FilterConditionConverter : JsonConverter<FilterCondition>
    {
        public override void WriteJson(JsonWriter writer, FilterCondition value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            string text = FilterSetColumnConfig.SerializeFilterValue(value.Value, out int valueType);

            writer.WriteStartObject();
            writer.WritePropertyName("Test");
            writer.WriteValue((int)value.Test);
            writer.WritePropertyName("Type");
            writer.WriteValue(valueType);
            writer.WritePropertyName("Value");
            writer.WriteValue(value.Value == null ? null : text);
            writer.WriteEndObject();
        }

        public override FilterCondition ReadJson(JsonReader reader, Type objectType, FilterCondition existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            JObject item = JObject.Load(reader);
            var test = (MarkupFilterTestEnum)item.Value<int>("Test");
            var valueType = item.Value<int?>("Type") ?? 0;
            object value = FilterSetColumnConfig.DeserializeFilterValue(valueType, item.Value<string>("Value"));

            return new FilterCondition(test, value);
        }
    }
}
