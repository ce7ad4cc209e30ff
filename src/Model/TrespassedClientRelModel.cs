/*
 * Holds one client's trespass record: ids, the client's name parts, start, end and re-orientation
 * dates, a reason, and read-only properties that turn these into display text. The three name
 * properties and FullClientIdentifier keep their values in private fields and call
 * OnPropertyChanged on every set, so bound views see the change. The other settable properties are
 * auto-properties that raise no notification. The derived properties are computed each time they
 * are read, so they follow later changes to the dates or Reason. SortOrderAdvanced gives each
 * column a position and PropertyDisplayName its label.
 */
using WelnoVo.Common.Interfaces.Models;
using WelnoVo.Common.CustomAttributes;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

using WelnoVo.Common;
using WelnoVo.Common.Converters;

namespace WelnoVo.Model
{
    /// <summary>
    /// Represents the client trespass object.
    /// </summary>
    [Serializable]
    public class TrespassedClientRelModel : BaseModel<TrespassedClientRelModel>, ITrespassedClientRelModel, INotifyPropertyChanged
    {
        #region Private Members
        /// <summary>
        /// Backing fields for the four notifying properties; they are written only through those
        /// setters.
        /// </summary>
        private string myClientFirstName;
        private string myClientMiddleName;
        private string myClientLastName;
        private string myFullClientIdentifier;
        #endregion

        #region Constructors

        /// <summary>
        /// Basic class constructor.
        /// </summary>
        public TrespassedClientRelModel() { }

        /// <summary>
        /// Basic class constructor that assigns the passed object to itself.
        /// </summary>
        /// <param name="theTrespassedClientRel">The object to assign to this object.</param>
        public TrespassedClientRelModel(TrespassedClientRelModel theTrespassedClientRel) : base(theTrespassedClientRel) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Unique trespass record identifier.
        /// </summary>
        [SortOrderAdvanced(typeof(TrespassedClientRelModel), 6)]
        [PropertyDisplayName("Trespasssed ID")]
        public int TrespassedClientRelID { get; set; }

        /// <summary>
        /// Unique client identifier for the trespassed individual.
        /// </summary>
        [SortOrderAdvanced(typeof(TrespassedClientRelModel), 1)]
        [PropertyDisplayName("Client ID")]
        public int ClientID { get; set; }

        [XmlIgnore]
        [SortOrderAdvanced(typeof(TrespassedClientRelModel), 2)]
        [PropertyDisplayName("First Name")]
        public string ClientFirstName {
            get => myClientFirstName;
            set
            {
                myClientFirstName = value;
                // The name passed must match the property name for bound views to react to the
                // change.
                OnPropertyChanged("ClientFirstName");
            }
        }
        

        [XmlIgnore]
        [SortOrderAdvanced(typeof(TrespassedClientRelModel), 3)]
        [PropertyDisplayName("Middle Name")]
        public string ClientMiddleName
        {
            get => myClientMiddleName;
            set
            {
                myClientMiddleName = value;
                OnPropertyChanged("ClientMiddleName");
            }
        }

        [XmlIgnore]
        [SortOrderAdvanced(typeof(TrespassedClientRelModel), 4)]
        [PropertyDisplayName("Last Name")]
        public string ClientLastName
        {
            get => myClientLastName;
            set
            {
                myClientLastName = value;
                OnPropertyChanged("ClientLastName");
            }
        }

        /// <summary>
        /// Marked XmlIgnore, so it is left out of XML, but it still goes through JSON using the
        /// HTML-decoding converter.
        /// </summary>
        [XmlIgnore]
        [PropertyDisplayName("Full Client Identifier")]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string FullClientIdentifier
        {
            get => myFullClientIdentifier;
            set
            {
                myFullClientIdentifier = value;
                OnPropertyChanged("FullClientIdentifier");
            }
        }

        /// <summary>
        /// Auto-property with no OnPropertyChanged call, unlike the name properties above.
        /// </summary>
        [PropertyDisplayName("Issued By")]
        [SortOrderAdvanced(typeof(TrespassedClientRelModel), 14)]
        public string User { get; set; }

        [PropertyDisplayName("Start Date")]
        [SortOrderAdvanced(typeof(TrespassedClientRelModel), 7)]
        public DateTime TrespassedStartDate { get; set; }

        /// <summary>
        /// Recomputed on every read from TrespassedStartDate, using the full weekday, full month
        /// name, two-digit day and four-digit year in the current culture.
        /// </summary>
        [PropertyDisplayName("Start Date Formatted")]
        [SortOrderAdvanced(typeof(TrespassedClientRelModel), 8)]
        public string TrespassedStartDateFormatted { get { return TrespassedStartDate.ToString("dddd, MMMM dd, yyyy"); } }

        [PropertyDisplayName("End Date")]
        [SortOrderAdvanced(typeof(TrespassedClientRelModel), 9)]
        public DateTime TrespassedEndDate { get; set; }

        [PropertyDisplayName("End Date Formatted")]
        [SortOrderAdvanced(typeof(TrespassedClientRelModel), 10)]
        public string TrespassedEndDateFormatted { get { return TrespassedEndDate.ToString("dddd, MMMM dd, yyyy"); } }

        /// <summary>
        /// JSON values pass through the HTML-decoding converter, the same one FullClientIdentifier
        /// uses.
        /// </summary>
        [PropertyDisplayName("Reason")]
        [SortOrderAdvanced(typeof(TrespassedClientRelModel), 11)]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string Reason { get; set; }

        [JsonIgnore]
        [XmlIgnore]
        [PropInfoIgnore]
        [ColumnHeaderIgnore]
        public string ReasonTruncated {
            // A null Reason gives an empty string, because the null is joined to string.Empty. A
            // reason shorter than 15 characters comes back whole, while a 20-character reason
            // gives its first 15 characters plus "...". A reason of exactly 15 characters is not
            // shorter than 15, so it comes back whole with "..." added.
            get => ((Reason?.Length ?? 0) < 15 ? Reason : Reason.Substring(0, 15)) + ((Reason?.Length ?? 0) < 15 ? string.Empty : "...");
        }

        [PropertyDisplayName("Re-Orientation Date")]
        [SortOrderAdvanced(typeof(TrespassedClientRelModel), 12)]
        public Nullable<DateTime> ReOrientationDate { get; set; }

        [PropertyDisplayName("Re-Orientation Date Formatted")]
        [SortOrderAdvanced(typeof(TrespassedClientRelModel), 13)]
        public string ReOrientationDateFormatted { get
            {
                // With no re-orientation date, the formatted value is an empty string rather than
                // a formatted default date.
                if (!ReOrientationDate.HasValue) { return string.Empty; }
                return ReOrientationDate.Value.ToString("dddd, MMMM dd, yyyy");

            }
        }

        /// <summary>
        /// Indicator if the client is currently trespassed.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [PropInfoIgnore]
        [ColumnHeaderIgnore]
        public bool IsTrespassed { 
            get
            {
                // A null date counts as trespassed. A date equal to DateTime.MinValue also counts
                // as trespassed. Any other date, past or future, ends the trespass, because it is
                // never compared with the current time.
                if (ReOrientationDate.HasValue) { return ReOrientationDate.Equals(DateTime.MinValue); }
                return true;
            }
        }

        /// <summary>
        /// Indicates if the client is currently trespassed in string format.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [PropertyDisplayName("Is Currently Trespassed")]
        [SortOrderAdvanced(typeof(TrespassedClientRelModel), 5)]
        public string IsTrespassedFormatted
        {
            get
            {
                // Built from IsTrespassed, so it shows "Yes" for a null or DateTime.MinValue
                // re-orientation date and "No" for any other date.
                if (IsTrespassed) { return "Yes"; }
                return "No";
            }
        }

        /// <summary>
        /// Path to the give image.
        /// </summary>
        [XmlIgnore]
        [PropInfoIgnore]
        [SortOrder(10)]
        public string ImagePath { get; set; }

        [PropertyDisplayName("Create Date")]
        [SortOrderAdvanced(typeof(TrespassedClientRelModel), 15)]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Unlike the other formatted dates, this one adds a 12-hour time with an AM/PM designator.
        /// </summary>
        [PropertyDisplayName("Create Date Formatted")]
        [SortOrderAdvanced(typeof(TrespassedClientRelModel), 16)]
        public string CreateDateFormatted { get { return CreateDate.ToString("dddd, MMMM dd, yyyy hh:mm tt"); } }

        #endregion
    }
}
