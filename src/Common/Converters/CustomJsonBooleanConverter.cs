/*
 * Json.NET converter for bool properties: reading yields true for 1 or any casing of true and
 * false for everything else, while writing emits ints and bools as themselves.
 */
using Newtonsoft.Json;
using System;

namespace WelnoVo.Common.Converters {
    public class CustomJsonBooleanConverter : JsonConverter {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            if (value.GetType() == typeof(Int32)) {
                writer.WriteValue((int) value);
                return;
            }

            if (value.GetType() == typeof(bool)) {
                writer.WriteValue((bool) value);
                return;
            }

            writer.WriteValue(value);
        }

        public override object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer) {
            // For example "1", 1 and "TRUE" read as true; 0, "yes" and null read as false.
            return reader.Value != null && (reader.Value.ToString() == "1" || reader.Value.ToString().ToLower() == "true");
        }

        public override bool CanConvert(Type objectType) {
            return objectType == typeof(bool);
        }
    }
}
