/*
 * Holds one client record as plain stored fields, read-only derived text fields and attributes
 * that set column headers, display names, sort order, extra filter columns and JSON conversion for
 * each property. The constructor taking a ClientModelExtended copies matching properties onto the
 * new instance by reflection. ClientType and EthnicityFormatted look up the static App.ClientTypes
 * and App.Ethnicities lists each time they are read, so their text depends on those lists being
 * loaded at that moment.
 */
using System.Linq;
using WelnoVo.Common.Interfaces.Models;
using WelnoVo.Common;
using WelnoVo.Common.CustomAttributes;
using Newtonsoft.Json;
using WelnoVo.Common.Converters;
using System;

namespace WelnoVo.Model
{
    [Serializable]
    public class ClientModel : BaseModel<ClientModel>, IClientModel
    {
        public ClientModel() { }

        /// <summary>
        /// Copies each readable, writable ClientModelExtended property that lacks PropInfoIgnore
        /// onto this instance, read and set through the same PropertyInfo. Get-only members such as
        /// ClientType or FamilyCount fail the CanWrite test and are skipped, since they are
        /// recomputed from the stored fields.
        /// </summary>
        public ClientModel(ClientModelExtended theClientModel)
        {
            // A null argument is swapped for a new default ClientModelExtended, so the loop still
            // runs and the result carries that object's default values instead of throwing.
            if (theClientModel == null)
            {
                theClientModel = new ClientModelExtended();
            }

            // The ignore check compares attribute type names as strings, and Type.ToString returns
            // the full name, so an attribute counts only if its full type name matches
            // PropInfoIgnore's.
            foreach (var property in typeof(ClientModelExtended).GetProperties().Where(x => x.CanRead && x.CustomAttributes.All(y => !Equals(y.AttributeType.FullName, typeof(PropInfoIgnore).ToString()))).ToList())
            {
                if (property.CanRead && property.CanWrite)
                {
                    var objectVal = property.GetValue(theClientModel, null);
                    var beforeVal = property.GetValue(this, null);
                    // Assigns only when the source value differs from this instance's current one.
                    // For example, FirstName "Ann" against null is set, while 0 against 0 is left
                    // alone.
                    if (!Equals(objectVal, beforeVal))
                    {
                        property.SetValue(this, objectVal);
                    }
                    
                }
            }
        }

        [ColumnHeaderName("ClientID")]
        [PropertyDisplayName("Client ID")]
        [SortOrder(0)]
        public int ClientID { get; set; }

        [ColumnHeaderName("ClientTypeID")]
        public int ClientTypeID { get; set; }

        /// <summary>
        /// Falls back to "Client" when App.ClientTypes is null or holds no entry with this
        /// ClientTypeID. For example, ClientTypeID 7 with no matching type reads as "Client".
        /// </summary>
        [ColumnHeaderName("ClientType")]
        [PropertyDisplayName("ClientType")]
        [SortOrder(1)]
        public string ClientType => App.ClientTypes?.FirstOrDefault(x => x.ClientTypeID.Equals(ClientTypeID))?.Description ?? "Client";

        [ColumnHeaderName("FirstName")]
        [PropertyDisplayName("First Name")]
        [SortOrder(2)]
        public string FirstName { get; set; }

        [ColumnHeaderName("MiddleName")]
        [PropertyDisplayName("Middle Name")]
        [SortOrder(3)]
        public string MiddleName { get; set; }

        [ColumnHeaderName("LastName")]
        [PropertyDisplayName("Last Name")]
        [SortOrder(4)]
        public string LastName { get; set; }

        [ColumnHeaderName("Nickname")]
        [PropertyDisplayName("Nickname")]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        [SortOrder(5)]
        public string Nickname { get; set; }

        [PropertyDisplayName("Birthdate")]
        [SortOrder(6)]
        public DateTime? Birthdate { get; set; }

        [ColumnHeaderIgnore]
        public int GenderID { get; set; }

        /// <summary>
        /// Maps GenderID 1 to "Male" and 2 to "Female". Any other value, including the default 0,
        /// gives an empty string.
        /// </summary>
        [PropertyDisplayName("Gender")]
        [SortOrder(7)]
        public string GenderFormatted => GenderID == 1 ? "Male" : GenderID == 2 ? "Female" : string.Empty;

        [ColumnHeaderIgnore]
        public int EthnicityID { get; set; }

        /// <summary>
        /// Zero or a negative ID gives an empty string without touching App.Ethnicities. Otherwise
        /// First requires App.Ethnicities to be set and to hold an entry with this EthnicityID, or
        /// the read throws.
        /// </summary>
        [PropertyDisplayName("Race")]
        [SortOrder(8)]
        public string EthnicityFormatted => EthnicityID > 0 ? App.Ethnicities.First(x => x.EthnicityID == EthnicityID).Name : string.Empty;

        /// <summary>
        /// String properties that carry CustomJsonDecodeHtmlStringConverter are read and written
        /// through that converter instead of Newtonsoft's default string handling.
        /// </summary>
        [SortOrder(9)]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string Email { get; set; }

        [PropertyDisplayName("Address Line 1")]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        [SortOrder(10)]
        public string AddressLine1 { get; set; }

        [PropertyDisplayName("Address Line 2")]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        [SortOrder(11)]
        public string AddressLine2 { get; set; }

        [PropertyDisplayName("City")]
        [SortOrder(12)]
        public string City { get; set; }

        [PropertyDisplayName("State")]
        [SortOrder(13)]
        public string State { get; set; }

        [PropertyDisplayName("Zip")]
        [SortOrder(14)]
        public string Zip { get; set; }

        [PropertyDisplayName("PhoneNumber 1")]
        [SortOrder(15)]
        [ColumnHeaderIgnore]
        public string PhoneNumber1 { get; set; }

        [PropertyDisplayName("PhoneNumber 2")]
        [SortOrder(16)]
        [ColumnHeaderIgnore]
        public string PhoneNumber2 { get; set; }

        [PropertyDisplayName("Referral Source")]
        [SortOrder(17)]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string SourceOfBusiness { get; set; }

        [PropertyDisplayName("Locker")]
        [SortOrder(18)]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string Locker { get; set; }

        /// <summary>
        /// Sums the four age-range counts on every read and is never stored. For example, counts 2,
        /// 1, 0 and 1 give a family count of 4.
        /// </summary>
        [SortOrder(19)]
        [PropertyDisplayName("Family Count")]
        public int FamilyCount => AgeRange1 + AgeRange2 + AgeRange3 + AgeRange4 ;
        
        /// <summary>
        /// The four AgeRange counts feed FamilyCount, so changing one changes the total shown for
        /// the household.
        /// </summary>
        [SortOrder(20)]
        [PropertyDisplayName("Ages 0-17")]
        public int AgeRange1 { get; set; }
        
        [SortOrder(21)]
        [PropertyDisplayName("Ages 18-49")]
        public int AgeRange2 { get; set; }
        
        [SortOrder(22)]
        [PropertyDisplayName("Ages 50-59")]
        public int AgeRange3 { get; set; }
        
        [SortOrder(23)]
        [PropertyDisplayName("Ages 60+")]
        public int AgeRange4 { get; set; }
        
        
        [ColumnHeaderName("Orientation Date")]
        [PropertyDisplayName("Orientation Date")]
        [SortOrder(24)]
        public DateTime? OrientationCompleted { get; set; }

        [PropertyDisplayName("Covid Orientation Date")]
        [SortOrder(26)]
        public DateTime? CovidOrientationDate { get; set; }

        /// <summary>
        /// Each bool flag below pairs an OtherFilterColumn label with a display name and is
        /// excluded from generated column headers. CustomJsonBooleanConverter reads and writes it
        /// instead of Newtonsoft's default bool handling.
        /// </summary>
        [PropertyDisplayName("Is On Disability")]
        [ColumnHeaderIgnore]
        [OtherFilterColumn("Is On Disability")]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool IsOnDisability { get; set; }

        [PropertyDisplayName("Is Veteran")]
        [ColumnHeaderIgnore]
        [OtherFilterColumn("Is Veteran")]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool IsVeteran { get; set; }

        [PropertyDisplayName("Using Church Mailing")]
        [ColumnHeaderIgnore]
        [OtherFilterColumn("Using Church Mailing")]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool UsingChurchMailing { get; set; }


        /// <summary>
        /// HasHousing, IsLivingInVehicle and HasEmployment all share SortOrder 99, so their order
        /// among themselves is not set by this attribute.
        /// </summary>
        [SortOrder(99)]
        [ColumnHeaderName("Has Housing")]
        [PropertyDisplayName("Has Housing")]
        [ColumnHeaderIgnore]
        [OtherFilterColumn("Has Housing")]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool HasHousing { get; set; }

        /// <summary>
        /// Turns the flag into "Yes" or "No" text for display and is excluded from column headers.
        /// It has no setter, so JSON input cannot fill it directly.
        /// </summary>
        [ColumnHeaderIgnore]
        public string HasHousingFormatted => !this.HasHousing ? "No" : "Yes";


        [SortOrder(99)]
        [ColumnHeaderName("Is Living In Vehicle")]
        [PropertyDisplayName("Is Living In Vehicle")]
        [ColumnHeaderIgnore]
        [OtherFilterColumn("Is Living In Vehicle")]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool IsLivingInVehicle { get; set; }

        /// <summary>
        /// Gives "Yes" only while IsLivingInVehicle is true, and "No" otherwise.
        /// </summary>
        [ColumnHeaderIgnore]
        public string IsLivingInVehicleFormatted => !this.IsLivingInVehicle ? "No" : "Yes";

        [SortOrder(99)]
        [ColumnHeaderName("Has Employment")]
        [PropertyDisplayName("Has Employment")]
        [ColumnHeaderIgnore]
        [OtherFilterColumn("Has Employment")]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool HasEmployment { get; set; }

        /// <summary>
        /// Gives "Yes" only while HasEmployment is true, and "No" otherwise.
        /// </summary>
        [ColumnHeaderIgnore]
        public string HasEmploymentFormatted => !this.HasEmployment ? "No" : "Yes";

        [PropertyDisplayName("Is In Rehab")]
        [ColumnHeaderIgnore]
        [OtherFilterColumn("Is In Rehab")]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool IsInRehab { get; set; }

        [PropertyDisplayName("Currently Incarcerated")]
        [ColumnHeaderIgnore]
        [OtherFilterColumn("Currently Incarcerated")]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool CurrentlyIncarcerated { get; set; }

        [PropertyDisplayName("Needs Transportation")]
        [ColumnHeaderIgnore]
        [OtherFilterColumn("Needs Transportation")]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool NeedsTransportation { get; set; }

        [PropertyDisplayName("Is On Medicaid")]
        [ColumnHeaderIgnore]
        [OtherFilterColumn("Is On Medicaid")]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool IsOnMedicaid { get; set; }

        /// <summary>
        /// The Medicaid number is kept as free text, separate from the IsOnMedicaid flag. Nothing
        /// here ties the two together, so either can be set without the other.
        /// </summary>
        [PropertyDisplayName("Medicaid #")]
        [ColumnHeaderIgnore]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string MedicaidID { get; set; }

        [PropertyDisplayName("Is On Food Stamps")]
        [ColumnHeaderIgnore]
        [OtherFilterColumn("Is On Food Stamps")]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool IsOnFoodStamps { get; set; }

        [PropertyDisplayName("Is Registered For SWSN")]
        [ColumnHeaderIgnore]
        [OtherFilterColumn("Is Registered For SWSN")]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool IsSWSNRegistered { get; set; }

        [PropertyDisplayName("Is Deceased")]
        [ColumnHeaderIgnore]
        [OtherFilterColumn("Is Deceased")]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool IsDeceased { get; set; }

        /// <summary>
        /// Gives "Yes" only while IsDeceased is true, and "No" otherwise.
        /// </summary>
        [ColumnHeaderIgnore]
        public string IsDeceasedFormatted => !this.IsDeceased ? "No" : "Yes";

        //those two flags have to stay public and decorated, otherwise the json being returned from API does bot fill them
        [OtherFilterColumn("Is Deleted")]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Gives "Yes" only while IsDeleted is true, and "No" otherwise.
        /// </summary>
        [ColumnHeaderIgnore]
        public string IsDeletedFormatted => !this.IsDeleted ? "No" : "Yes";

        /// <summary>
        /// Unlike IsDeleted, this flag has an attribute that leaves it out of generated column
        /// headers, and it has no OtherFilterColumn label.
        /// </summary>
        [ColumnHeaderIgnore]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool IsInactive { get; set; }

        [ColumnHeaderIgnore]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public double InactiveDayCount { get; set; }

        /// <summary>
        /// Excluded from column headers but still has a display name of "Image".
        /// </summary>
        [PropertyDisplayName("Image")]
        [ColumnHeaderIgnore]
        public string ImageSource { get; set; }

        /// <summary>
        /// CreateDate is not nullable, so a record that never receives a value keeps
        /// DateTime.MinValue rather than null.
        /// </summary>
        [ColumnHeaderName("DateAdded")]
        [PropertyDisplayName("Create Date")]
        [SortOrder(30)]
        public DateTime CreateDate { get; set; }
    }
}
