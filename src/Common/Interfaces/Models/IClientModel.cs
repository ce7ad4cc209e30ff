/*
 * Client record: identity and names, birthdate, contact and address fields, orientation date, nine
 * yes/no flags, an image source and a creation date. Most properties carry a PropertyDisplayName
 * label and a SortOrder number; SortOrder runs 1 through 15 for the descriptive fields, then jumps
 * to 28 for CreateDate. The flags and ImageSource have no SortOrder and are marked
 * ColumnHeaderIgnore, and every flag is read and written in JSON through
 * CustomJsonBooleanConverter rather than Json.NET's default bool handling.
 */
using WelnoVo.Common.Converters;
using WelnoVo.Common.CustomAttributes;
using System;

namespace WelnoVo.Common.Interfaces.Models
{
    public interface IClientModel
    {
        #region Properties               

        #region ClientID

        /// <summary>
        /// The key field, labelled ID and first in sort order.
        /// </summary>
        [PropertyDisplayName("ID")]
        [SortOrder(1)]
        int ClientID { get; set; }

        #endregion

        #region FirstName

        [PropertyDisplayName("First Name")]
        [SortOrder(2)]
        string FirstName { get; set; }

        #endregion

        #region MiddleName

        [PropertyDisplayName("Middle Name")]
        [SortOrder(3)]
        string MiddleName { get; set; }

        #endregion

        #region LastName

        [PropertyDisplayName("Last Name")]
        [SortOrder(4)]
        string LastName { get; set; }

        #endregion

        #region Nickname

        [PropertyDisplayName("Nickname")]
        [SortOrder(5)]
        string Nickname { get; set; }

        #endregion

        #region Birthdate

        /// <summary>
        /// Nullable, so a client can exist with no birthdate recorded.
        /// </summary>
        [PropertyDisplayName("Birthdate")]
        [SortOrder(6)]
        DateTime? Birthdate { get; set; }

        #endregion

        #region Email

        /// <summary>
        /// Email has a sort number but no PropertyDisplayName, unlike every other numbered property
        /// here.
        /// </summary>
        [SortOrder(7)]
        string Email { get; set; }

        #endregion
        
        #region AddressLine1

        [PropertyDisplayName("Street Address Line 1")]
        [SortOrder(8)]
        string AddressLine1 { get; set; }

        #endregion

        #region AddressLine2

        [PropertyDisplayName("Street Address Line 2")]
        [SortOrder(9)]
        string AddressLine2 { get; set; }

        #endregion

        #region City

        [PropertyDisplayName("City")]
        [SortOrder(10)]
        string City { get; set; }

        #endregion

        #region State

        [PropertyDisplayName("State")]
        [SortOrder(11)]
        string State { get; set; }

        #endregion

        #region Zip

        [PropertyDisplayName("Zip")]
        [SortOrder(12)]
        string Zip { get; set; }

        #endregion
        
        #region PhoneNumber1

        /// <summary>
        /// The two phone numbers keep their label and sort number but are marked
        /// ColumnHeaderIgnore.
        /// </summary>
        [PropertyDisplayName("Phone Number 1")]
        [SortOrder(13)]
        [ColumnHeaderIgnore]
        string PhoneNumber1 { get; set; }

        #endregion

        #region PhoneNumber2

        [PropertyDisplayName("Phone Number 2")]
        [SortOrder(14)]
        [ColumnHeaderIgnore]
        string PhoneNumber2 { get; set; }

        #endregion

        #region OrientationCompleted

        /// <summary>
        /// Nullable, so the property may hold no date at all.
        /// </summary>
        [PropertyDisplayName("Orientation Completed")]
        [SortOrder(15)]
        DateTime? OrientationCompleted { get; set; }

        #endregion

        #region IsOnDisability

        /// <summary>
        /// First of the nine flags; each has a label, ColumnHeaderIgnore and the custom boolean
        /// converter, and none has a sort number.
        /// </summary>
        [PropertyDisplayName("Is On Disability")]
        [ColumnHeaderIgnore]
        [Newtonsoft.Json.JsonConverter(typeof(CustomJsonBooleanConverter))]
        bool IsOnDisability { get; set; }

        #endregion

        #region IsVeteran

        [PropertyDisplayName("Is Veteran")]
        [ColumnHeaderIgnore]
        [Newtonsoft.Json.JsonConverter(typeof(CustomJsonBooleanConverter))]
        bool IsVeteran { get; set; }

        #endregion

        #region UsingChurchMailing

        [PropertyDisplayName("Using ChurchMailing")]
        [ColumnHeaderIgnore]
        [Newtonsoft.Json.JsonConverter(typeof(CustomJsonBooleanConverter))]
        bool UsingChurchMailing { get; set; }

        #endregion

        #region HasHousing

        [PropertyDisplayName("Has Housing")]
        [ColumnHeaderIgnore]
        [Newtonsoft.Json.JsonConverter(typeof(CustomJsonBooleanConverter))]
        bool HasHousing { get; set; }

        #endregion

        #region HasEmployment

        [PropertyDisplayName("Has Employment")]
        [ColumnHeaderIgnore]
        [Newtonsoft.Json.JsonConverter(typeof(CustomJsonBooleanConverter))]
        bool HasEmployment { get; set; }

        #endregion

        #region IsInRehab

        [PropertyDisplayName("Is In Rehab")]
        [ColumnHeaderIgnore]
        [Newtonsoft.Json.JsonConverter(typeof(CustomJsonBooleanConverter))]
        bool IsInRehab { get; set; }

        #endregion

        #region CurrentlyIncarcerated

        [PropertyDisplayName("Currently Incarcerated")]
        [ColumnHeaderIgnore]
        [Newtonsoft.Json.JsonConverter(typeof(CustomJsonBooleanConverter))]
        bool CurrentlyIncarcerated { get; set; }

        #endregion

        #region NeedsTransportation

        [PropertyDisplayName("Needs Transportation")]
        [ColumnHeaderIgnore]
        [Newtonsoft.Json.JsonConverter(typeof(CustomJsonBooleanConverter))]
        bool NeedsTransportation { get; set; }

        #endregion       

        #region IsDeleted

        /// <summary>
        /// Treated like the other flags: same converter, same ColumnHeaderIgnore marker.
        /// </summary>
        [PropertyDisplayName("Is Deleted")]
        [ColumnHeaderIgnore]
        [Newtonsoft.Json.JsonConverter(typeof(CustomJsonBooleanConverter))]
        bool IsDeleted { get; set; }

        #endregion        
       
        #region ImageSource

        /// <summary>
        /// Also marked PropInfoIgnore, on top of ColumnHeaderIgnore, with no sort number.
        /// </summary>
        [PropertyDisplayName("Image")]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        string ImageSource { get; set; }

        #endregion

        #region CreateDate

        /// <summary>
        /// SortOrder 28 leaves a gap after 15, so this property sorts after all the numbered fields
        /// above.
        /// </summary>
        [PropertyDisplayName("Date Added")]
        [SortOrder(28)]
        DateTime CreateDate { get; set; }

        #endregion
      
        #endregion
    }
}
