/*
 * A Json.NET converter for string-assignable types that writes strings HTML-encoded, logging the
 * error and writing the raw value if encoding throws. A private helper decodes text up to four
 * times, falling back to the original input on failure.
 */
using System;
using System.Reflection;
using System.Web;
using Newtonsoft.Json;

namespace WelnoVo.Common.Converters {
    public partial class CustomJsonDecodeHtmlStringConverter : JsonConverter {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            try {
                // Values whose runtime type is not exactly string write nothing at all.
                if (value.GetType() != typeof(string)) {
                    return;
                }

                writer.WriteValue(HttpUtility.HtmlEncode(value));
            } catch (Exception e) {
                App.LogError(e, string.Format("Error encoding {0}", value));
                writer.WriteValue(value);
            }
        }

        public override bool CanConvert(Type objectType) {
            return typeof(string).GetTypeInfo().IsAssignableFrom(objectType.GetTypeInfo());
        }

        private string GetDecodedString(string theEncodedString) {
            var result = theEncodedString;
            var iterations = 0;
            try {
                // Four passes undo stacked encoding: "&amp;amp;lt;" becomes "&amp;lt;", then
                // "&lt;", then "<", and the fourth pass leaves it as is.
                for (iterations = 0; iterations < 4; iterations++) {
                    result = HttpUtility.HtmlDecode(result);
                }
            } catch (Exception e) {
                App.LogError(e, string.Format("Error decoding '{0}'. Iteration #{1}", theEncodedString, iterations));
                // Any failure returns the untouched input, not a partly decoded one.
                return theEncodedString;
            }

            return result;
        }
    }
}
