/*
 * Holds one volunteer record as settable properties and adds read-only text rebuilt from them on
 * every read: identifier strings, a full name, a one-line address and formatted birth and creation
 * dates. The copy constructor hands its argument to BaseModel, and the empty constructor leaves
 * every property at its default. PropertyDisplayName labels each member and SortOrderAdvanced
 * ranks members 1 through 24. ColumnHeaderIgnore hides members from column headers, while
 * JsonIgnore, XmlIgnore and PropInfoIgnore drop them from the matching serializer or from
 * reflection-based property copies.
 */
using WelnoVo.Common.Interfaces.Models;
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.Utilities;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

using WelnoVo.Common;
using WelnoVo.Common.Converters;

namespace WelnoVo.Model
{
    /// <summary>
    /// Model that represents the volunteer.
    /// </summary>
    [Serializable]
    public class VolunteerModel : BaseModel<VolunteerModel>, INotifyPropertyChanged
    {
        #region Constructors

        /// <summary>
        /// Empty constructor if a null model is desired.
        /// </summary>
        public VolunteerModel() { }

        /// <summary>
        /// Default constructor that assigns a populated volunteer model to this one.
        /// </summary>
        public VolunteerModel(VolunteerModel theVolunteerModel) : base(theVolunteerModel) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Built from FullName, so VolunteerID 42 with FirstName "F", no middle name and LastName
        /// "L" reads "42 F L".
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public string FullVolunteerIdentifier { get { return string.Format("{0} {1}", VolunteerID, FullName); } }

        /// <summary>
        /// Same parts with the name first and the ID in parentheses, so the example above reads "F
        /// L (42)".
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public string FullVolunteerIdentifierReverse { get { return string.Format("{0} ({1})", FullName, VolunteerID); } }

        /// <summary>
        /// The middle name and its trailing space are added only when MiddleName is non-empty. So
        /// "F", null, "L" gives "F L", and middle "M" gives "F M L"; a null FirstName leaves a
        /// leading space, " L". Unlike the other derived names, it has no JsonIgnore, so Json.NET
        /// writes it when serializing.
        /// </summary>
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public string FullName { get { return FirstName + " " + (!String.IsNullOrEmpty(MiddleName) ? MiddleName + " " : MiddleName) + LastName; } }

        /// <summary>
        /// Unique volunteer identifier.
        /// </summary>
        [PropertyDisplayName("Volunteer ID")]
        [SortOrderAdvanced(typeof(VolunteerModel), 1)]
        public int VolunteerID { get; set; }

        [PropertyDisplayName("Username")]
        [SortOrderAdvanced(typeof(VolunteerModel), 2)]
        public string Username { get; set; }

        [PropertyDisplayName("IsPaidWorker")]
        [SortOrderAdvanced(typeof(VolunteerModel), 3)]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool IsPaidWorker { get; set; }

        [ColumnHeaderIgnore]
        [PropertyDisplayName("Password")]
        [SortOrderAdvanced(typeof(VolunteerModel), 4)]
        public string Password { get; set; }

        [PropertyDisplayName("First Name")]
        [SortOrderAdvanced(typeof(VolunteerModel), 5)]
        public string FirstName { get; set; }

        [PropertyDisplayName("Middle Name")]
        [SortOrderAdvanced(typeof(VolunteerModel), 6)]
        public string MiddleName { get; set; }

        [PropertyDisplayName("Last Name")]
        [SortOrderAdvanced(typeof(VolunteerModel), 7)]
        public string LastName { get; set; }

        [PropertyDisplayName("Birthdate")]
        [SortOrderAdvanced(typeof(VolunteerModel), 8)]
        public Nullable<DateTime> Birthdate { get; set; }

        [PropertyDisplayName("Birthdate Formatted")]
        [SortOrderAdvanced(typeof(VolunteerModel), 9)]
        public string BirthdateFormatted
        {
            get
            {
                // Null and DateTime.MinValue both yield an empty string. Otherwise the date is
                // written as full weekday name, full month name, two-digit day and four-digit
                // year, in the current culture since no format provider is passed.
                return (Birthdate != null && Birthdate != DateTime.MinValue) ? Birthdate?.ToString("dddd, MMMM dd, yyyy") : string.Empty;
            }
        }

        [PropertyDisplayName("Address 1")]
        [SortOrderAdvanced(typeof(VolunteerModel), 10)]
        public string AddressLine1 { get; set; }

        [PropertyDisplayName("Address 2")]
        [SortOrderAdvanced(typeof(VolunteerModel), 11)]
        public string AddressLine2 { get; set; }

        [PropertyDisplayName("City")]
        [SortOrderAdvanced(typeof(VolunteerModel), 12)]
        public string City { get; set; }

        [PropertyDisplayName("State")]
        [SortOrderAdvanced(typeof(VolunteerModel), 13)]
        public string State { get; set; }

        [PropertyDisplayName("Zip")]
        [SortOrderAdvanced(typeof(VolunteerModel), 14)]
        public string Zip { get; set; }

        /// <summary>
        /// Parts are joined with fixed separators and no empty checks. So AddressLine1 "L1",
        /// AddressLine2 null, City "C", State "S" and Zip "Z" give "L1 , C, S Z".
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public string FullAddress { get { return AddressLine1 + " " + AddressLine2 + ", " + City + ", " + State + " " + Zip; } }

        [PropertyDisplayName("Phone Number 1")]
        [SortOrderAdvanced(typeof(VolunteerModel), 15)]
        public string PhoneNumber1 { get; set; }

        [PropertyDisplayName("Phone Number 2")]
        [SortOrderAdvanced(typeof(VolunteerModel), 16)]
        public string PhoneNumber2 { get; set; }

        [PropertyDisplayName("Email")]
        [SortOrderAdvanced(typeof(VolunteerModel), 17)]
        public string Email { get; set; }

        [PropertyDisplayName("Association")]
        [SortOrderAdvanced(typeof(VolunteerModel), 18)]
        public string Association { get; set; }

        [PropertyDisplayName("Description Of Services")]
        [SortOrderAdvanced(typeof(VolunteerModel), 19)]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string ServiceDescription { get; set; }

        [PropertyDisplayName("Failed Login Attempts")]
        [SortOrderAdvanced(typeof(VolunteerModel), 20)]
        public int FailedLoginAttempts { get; set; }

        [PropertyDisplayName("Max Login Attempts")]
        [SortOrderAdvanced(typeof(VolunteerModel), 21)]
        public int MaxLoginAttempts { get; set; }

        [PropertyDisplayName("Enabled")]
        [SortOrderAdvanced(typeof(VolunteerModel), 22)]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool Enabled { get; set; }

        /// <summary>
        /// The Id of the volunteer image.
        /// </summary>
        [PropertyDisplayName("Image")]
        [ColumnHeaderIgnore]
        public string ImageSource { get; set; }

        /// <summary>
        /// Not nullable, so an unset value is DateTime.MinValue, and CreateDateFormatted still
        /// formats it instead of returning an empty string as BirthdateFormatted does.
        /// </summary>
        [PropertyDisplayName("Create Date")]
        [SortOrderAdvanced(typeof(VolunteerModel), 23)]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Uses the birthdate layout plus a 12-hour hour and minute and the AM/PM designator, again
        /// in the current culture.
        /// </summary>
        [PropertyDisplayName("Create Date Formatted")]
        [SortOrderAdvanced(typeof(VolunteerModel), 24)]
        public string CreateDateFormatted { get { return CreateDate.ToString("dddd, MMMM dd, yyyy hh:mm tt"); } }

        #endregion
    }
}
