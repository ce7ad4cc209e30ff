/*
 * Holds one logged error with its version, system, session and user context. It sits outside the
 * BaseModel hierarchy and is marked Serializable. Columns are ordered by the plain SortOrder
 * attribute, positions 1 to 10. Message and stack-trace strings pass through the HTML-decoding
 * JSON converter.
 */
using WelnoVo.Common.Converters;
using WelnoVo.Common.CustomAttributes;
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace WelnoVo.Model
{
    [Serializable]
    public class ErrorLogModel
    {
        [SortOrder(1)]
        [PropertyDisplayName("ID")]
        public int ErrorLogID { get; set; }
        [SortOrder(2)]
        [PropertyDisplayName("Version Number")]
        public string VersionNumber { get; set; }
        [SortOrder(3)]
        [PropertyDisplayName("System ID")]
        public Guid SystemID { get; set; }
        [SortOrder(4)]
        [PropertyDisplayName("Session ID")]
        public int SessionID { get; set; }
        [SortOrder(5)]
        [PropertyDisplayName("User ID")]
        public int UserID { get; set; }
        /// <summary>
        /// ErrorMessage is labeled "Display Message", while ExceptionMessage takes the label "Error
        /// Message".
        /// </summary>
        [SortOrder(6)]
        [PropertyDisplayName("Display Message")]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string ErrorMessage { get; set; }
        [SortOrder(7)]
        [PropertyDisplayName("Error Message")]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string ExceptionMessage { get; set; }
        [SortOrder(8)]
        [PropertyDisplayName("Stack Trace")]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string StackTrace { get; set; }
        [SortOrder(9)]
        [PropertyDisplayName("Data Added To System")]
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// Excluded from JSON, XML and property-info handling, so only the raw CreateDate is
        /// serialized.
        /// </summary>
        [PropInfoIgnore]
        [JsonIgnore]
        [XmlIgnore]
        [SortOrder(10)]
        [PropertyDisplayName("Date Added To System")]
        public string CreateDateFormatted => this.CreateDate.ToString("dddd, MMMM dd, yyyy hh:mm tt");
        /// <summary>
        /// Leaves out SystemID, SessionID, UserID and CreateDate. ID 7 with VersionNumber "x"
        /// begins "ErrorLogID:7(vx),ErrorMessage:".
        /// </summary>
        public override string ToString()
        {
            return $"ErrorLogID:{this.ErrorLogID}(v{this.VersionNumber}),ErrorMessage:{this.ErrorMessage},ExceptionMessage:{this.ExceptionMessage},StackTrace:{this.StackTrace}"; ;
        }
    }
}
