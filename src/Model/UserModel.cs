/*
 * Holds one user's identity, address and contact details, login counters and permission flags as
 * settable properties, plus several read-only strings computed from them for display. Stored
 * properties carry display-name and sort-order attributes, while the computed strings are excluded
 * from JSON and XML serialization and marked with the ignore attributes, so only the stored values
 * round-trip. The boolean flags are written and read through CustomJsonBooleanConverter rather
 * than the default JSON handling.
 */
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.Converters;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace WelnoVo.Model
{
    [Serializable]
    public class UserModel : BaseModel<UserModel>, INotifyPropertyChanged
    {
        public UserModel() { }

        /// <summary>
        /// Any copying of values from theUserModel happens in the BaseModel constructor; this body
        /// adds nothing of its own.
        /// </summary>
        public UserModel(UserModel theUserModel) : base(theUserModel)
        {

        }

        /// <summary>
        /// Joins the number and the computed full name with one space, e.g. UserID 7 and FullName
        /// "Ann Lee" give "7 Ann Lee".
        /// </summary>
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public string FullUserIdentifier => $"{UserID} {FullName}";

        /// <summary>
        /// Same parts in the other order with the ID in parentheses, e.g. "Ann Lee (7)".
        /// </summary>
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public string FullUserIdentifierReverse => $"{FullName} ({UserID})";

        /// <summary>
        /// The middle name gets its trailing space only when it is non-empty, so "Ann", null, "Lee"
        /// gives "Ann Lee" and "Ann", "Marie", "Lee" gives "Ann Marie Lee"; a null or empty first
        /// name still leaves the leading space, as in " Lee".
        /// </summary>
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public string FullName => $"{FirstName} {(!string.IsNullOrEmpty(MiddleName) ? $"{MiddleName} " : MiddleName)}{LastName}";

        //Columns

        [PropertyDisplayName("User ID")]
        [SortOrderAdvanced(typeof(UserModel), 1)]
        public int UserID { get; set; }

        [PropertyDisplayName("Pin")]
        [SortOrderAdvanced(typeof(UserModel), 2)]
        public string Pin { get; set; }

        [PropertyDisplayName("Username")]
        [SortOrderAdvanced(typeof(UserModel), 3)]
        public string Username { get; set; }

        //Info
        [PropertyDisplayName("First Name")]
        [SortOrderAdvanced(typeof(UserModel), 3)]
        public string FirstName { get; set; }

        [PropertyDisplayName("Middle Name")]
        [SortOrderAdvanced(typeof(UserModel), 4)]
        public string MiddleName { get; set; }

        [PropertyDisplayName("Last Name")]
        [SortOrderAdvanced(typeof(UserModel), 5)]
        public string LastName { get; set; }

        /// <summary>
        /// Nullable, so an unknown birthdate stays null instead of taking the DateTime default.
        /// </summary>
        [PropertyDisplayName("Birthdate")]
        [SortOrderAdvanced(typeof(UserModel), 6)]
        public DateTime? Birthdate { get; set; }

        [PropertyDisplayName("Address 1")]
        [SortOrderAdvanced(typeof(UserModel), 7)]
        public string AddressLine1 { get; set; }

        [PropertyDisplayName("Address 2")]
        [SortOrderAdvanced(typeof(UserModel), 8)]
        public string AddressLine2 { get; set; }

        [PropertyDisplayName("City")]
        [SortOrderAdvanced(typeof(UserModel), 9)]
        public string City { get; set; }

        [PropertyDisplayName("State")]
        [SortOrderAdvanced(typeof(UserModel), 10)]
        public string State { get; set; }

        [PropertyDisplayName("Zip")]
        [SortOrderAdvanced(typeof(UserModel), 11)]
        public string Zip { get; set; }

        [PropertyDisplayName("Phone Number 1")]
        [SortOrderAdvanced(typeof(UserModel), 12)]
        public string PhoneNumber1 { get; set; }

        [PropertyDisplayName("Phone Number 2")]
        [SortOrderAdvanced(typeof(UserModel), 13)]
        public string PhoneNumber2 { get; set; }

        [PropertyDisplayName("Email")]
        [SortOrderAdvanced(typeof(UserModel), 14)]
        public string Email { get; set; }

        //Login Group

        [PropertyDisplayName("Failed Login Attempts")]
        [SortOrderAdvanced(typeof(UserModel), 15)]
        public int FailedLoginAttempts { get; set; }

        [PropertyDisplayName("Max Login Attempts")]
        [SortOrderAdvanced(typeof(UserModel), 16)]
        public int MaxLoginAttempts { get; set; }

        /// <summary>
        /// Serialized through the custom converter, like every permission flag below it.
        /// </summary>
        [PropertyDisplayName("Enabled")]
        [SortOrderAdvanced(typeof(UserModel), 17)]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool Enabled { get; set; }

        [PropertyDisplayName("Is Admin")]
        [SortOrderAdvanced(typeof(UserModel), 18)]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool IsAdmin { get; set; }

        /// <summary>
        /// Returns an empty string for non-admins, so a bound display shows nothing rather than
        /// "False".
        /// </summary>
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public string IsAdminFormatted => IsAdmin ? "Is Admin" : string.Empty;

        [PropertyDisplayName("Can Edit Clients")]
        [SortOrderAdvanced(typeof(UserModel), 19)]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool CanEditClients { get; set; }

        [PropertyDisplayName("Can Delete Clients")]
        [SortOrderAdvanced(typeof(UserModel), 20)]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool CanDeleteClients { get; set; }

        [PropertyDisplayName("Can Add Client Messages")]
        [SortOrderAdvanced(typeof(UserModel), 21)]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool CanAddClientMessage { get; set; }

        [PropertyDisplayName("Can Delete Client Messages")]
        [SortOrderAdvanced(typeof(UserModel), 22)]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool CanDeleteClientMessage { get; set; }

        [PropertyDisplayName("Can Add/Edit Check-Ins/Notes")]
        [SortOrderAdvanced(typeof(UserModel), 21)]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool CanAddEditActivityLogs { get; set; }

        [PropertyDisplayName("Can Delete Check-Ins/Notes")]
        [SortOrderAdvanced(typeof(UserModel), 21)]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool CanDeleteActivityLogs { get; set; }

        /// <summary>
        /// Kept out of column headers but, unlike the computed properties, still serialized.
        /// </summary>
        [PropertyDisplayName("Image")]
        [ColumnHeaderIgnore]
        public string ImageSource { get; set; }

        /// <summary>
        /// Not nullable, so a user whose date was never set carries DateTime.MinValue.
        /// </summary>
        [PropertyDisplayName("Date Added To System")]
        [SortOrderAdvanced(typeof(UserModel), 23)]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Full weekday and month names, two-digit day, 12-hour clock with an AM/PM designator; the
        /// format is applied with the current culture, so names and the designator follow the
        /// thread's culture.
        /// </summary>
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        [PropInfoIgnore]
        public string CreateDateFormatted => CreateDate.ToString("dddd, MMMM dd, yyyy hh:mm tt");
    }
}
