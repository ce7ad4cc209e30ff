/*
 * Reads a JSON token as its text passed through GetDecodedString; a null token reads as null.
 */
using System;
using Newtonsoft.Json;

namespace WelnoVo.Common.Converters {
    public partial class CustomJsonDecodeHtmlStringConverter {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            return reader.Value == null ? null : GetDecodedString(reader.Value.ToString());
        }
    }
}
