/*
 * Holds one volunteer's clock-in and clock-out record and derives display values from it:
 * formatted timestamps, an elapsed duration, punch-state flags and a multi-line summary. The only
 * inputs are the stored TimeIn, TimeOut, notes and CreateDate. Every computed member is worked out
 * again on each read, so none can go stale. A missing clock-out is recognised throughout as either
 * null or DateTime.MinValue.
 */
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.Converters;
using WelnoVo.Common.Interfaces.Models;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace WelnoVo.Model
{
    public class VolunteerTimeClockModel : BaseModel<VolunteerTimeClockModel>, IVolunteerTimeClockModel, INotifyPropertyChanged
    {
        public VolunteerTimeClockModel() { }

        /// <summary>
        /// Copying is left wholly to the base constructor; no property is set here.
        /// </summary>
        public VolunteerTimeClockModel(VolunteerTimeClockModel theTimeClockEntry) : base(theTimeClockEntry)
        {
                
        }

        [SortOrderAdvanced(typeof(VolunteerTimeClockModel), 1)]
        [PropertyDisplayName("Entry ID")]
        public int TimeClockID { get; set; }

        [SortOrderAdvanced(typeof(VolunteerTimeClockModel), 2)]
        [PropertyDisplayName("Volunteer ID")]
        public int VolunteerID { get; set; }

        [ColumnHeaderIgnore]
        public string FullVolunteerIdentifier => $"{VolunteerID} {FirstName} {LastName}";

        [SortOrderAdvanced(typeof(VolunteerTimeClockModel), 3)]
        [TimeClockEntryReportColumnHeader("Is Paid Worker")]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool IsPaidWorker { get; set; }

        [SortOrderAdvanced(typeof(VolunteerTimeClockModel), 4)]
        [TimeClockEntryReportColumnHeader("First Name")]
        public string FirstName { get; set; }

        [SortOrderAdvanced(typeof(VolunteerTimeClockModel), 5)]
        [TimeClockEntryReportColumnHeader("Last Name")]
        public string LastName { get; set; }

        [SortOrderAdvanced(typeof(VolunteerTimeClockModel), 6)]
        [PropertyDisplayName("Time In")]
        public DateTime TimeIn { get; set; }

        [SortOrderAdvanced(typeof(VolunteerTimeClockModel), 7)]
        [PropertyDisplayName("Time In Formatted")]
        public string TimeInFormatted => TimeIn.ToString("dddd, MMMM dd, yyyy hh:mm:ss tt");

        [SortOrderAdvanced(typeof(VolunteerTimeClockModel), 8)]
        [PropertyDisplayName("Time Out")]
        public DateTime? TimeOut { get; set; }

        [SortOrderAdvanced(typeof(VolunteerTimeClockModel), 9)]
        [PropertyDisplayName("Time Out Formatted")]
        public string TimeOutFormatted => TimeOut == null || TimeOut.Equals(DateTime.MinValue) ? string.Empty : TimeOut.Value.ToString("dddd, MMMM dd, yyyy hh:mm:ss tt");

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public TimeSpan? Duration => (TimeOut == null || TimeOut.Equals(DateTime.MinValue) ? DateTime.Now : TimeOut.Value) - TimeIn;

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        [PropInfoIgnore]
        [SortOrderAdvanced(typeof(VolunteerTimeClockModel), 10)]
        [PropertyDisplayName("Duration")]
        public string DurationFormatted { get { return $@"{Duration:dd\.hh\:mm}"; } }

        [SortOrderAdvanced(typeof(VolunteerTimeClockModel), 11)]
        [PropertyDisplayName("Punch IN Note")]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string TimeInNote { get; set; }

        [SortOrderAdvanced(typeof(VolunteerTimeClockModel), 12)]
        [PropertyDisplayName("Punch OUT Note")]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string TimeOutNote { get; set; }

        [SortOrderAdvanced(typeof(VolunteerTimeClockModel), 13)]
        [PropertyDisplayName("Date Created")]
        public DateTime CreateDate { get; set; }

        [SortOrderAdvanced(typeof(VolunteerTimeClockModel), 14)]
        [PropertyDisplayName("Date Created Formatted")]
        public string CreateDateFormatted => CreateDate.ToString("dddd, MMMM dd, yyyy hh:mm:ss tt");

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        [PropInfoIgnore]
        public bool IsPunchedIn {
            get
            {
                // Punched in means TimeIn holds anything other than the default DateTime, which is
                // MinValue.
                return !TimeIn.Equals(DateTime.MinValue);
            }
        }

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        [PropInfoIgnore]
        public bool IsPunchedOut
        {
            get
            {
                // A null TimeOut makes the ?. chain null, and ?? turns that into false; MinValue
                // makes Equals true, which is negated to false; any other time gives true.
                return !TimeOut?.Equals(DateTime.MinValue) ?? false;
            }
        }

        /// <summary>
        /// CreateDate is passed in raw, so it uses DateTime's default formatting rather than the
        /// long pattern of CreateDateFormatted; an open entry shows an empty Time Out and a live
        /// duration.
        /// </summary>
        public string EntryDescription => string.Format(
                "EntryID: {0}\n\nTimeIn: {1}\nTimeIn Note: {2}\n\nTime Out:{3}\nTimeOut Note: {4}\n\nDuration: {5} (DD.HH:MM)\nCreate Date: {6}",
                    TimeClockID,
                    TimeInFormatted,
                    TimeInNote,
                    TimeOutFormatted,
                    TimeOutNote,
                    DurationFormatted,
                    CreateDate);
    }
}
