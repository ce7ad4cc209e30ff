/*
 * Holds one logged activity against a client, with attributes giving each property a sort position
 * and column header for a general view, a check-in view and a client-note view. Stored values are
 * plain auto-properties. Several read-only properties are recomputed on each read: the user name
 * and type descriptions are looked up by ID in the App collections, and the dates are formatted as
 * text. The copy constructor uses reflection to copy every settable property not marked
 * PropInfoIgnore from a source instance. A null source is replaced by a default instance.
 */
using WelnoVo.Common.Converters;
using WelnoVo.Common.CustomAttributes;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace WelnoVo.Model
{
    [Serializable]
    public class ActivityLogModel : BaseModel<ActivityLogModel>, INotifyPropertyChanged
    {
        //===================================[ FIELDS ]===================================

        /*NONE*/

        //===================================[ PROPERTIES ]===================================
        #region Properties

        [SortOrder(1)]
        [CheckInSortOrder(16)]
        [ClientNoteSortOrder(10)]
        [PropertyDisplayName("ID")]
        [CheckInColumnHeader("Check-In ID")]
        [ClientNoteColumnHeader("Note ID")]

        public int ActivityLogID { get; set; }

        [SortOrder(2)]
        [CheckInSortOrder(18)]
        [ClientNoteSortOrder(11)]
        [PropertyDisplayName("System ID")]
        [CheckInColumnHeader("System ID")]
        public Guid SystemID { get; set; }

        [SortOrder(3)]
        [CheckInSortOrder(17)]
        [ClientNoteSortOrder(12)]
        [PropertyDisplayName("Session ID")]
        [CheckInColumnHeader("Session ID")]
        public int SessionID { get; set; }

        [SortOrder(4)]
        [PropertyDisplayName("User ID")]

        public int UserID { get; set; }

        /// <summary>
        /// Looked up by UserID in App.Users on every read. It is null when no user has that ID, so
        /// callers showing it must allow for a blank value.
        /// </summary>
        [SortOrder(4)]
        [CheckInSortOrder(12)]
        [ClientNoteSortOrder(9)]
        [PropertyDisplayName("User")]
        [CheckInColumnHeader("Checked-In By")]
        [ClientNoteColumnHeader("User")]
        public string UserFullName => App.Users.FirstOrDefault(x => x.UserID == UserID)?.FullUserIdentifierReverse;

        [SortOrder(5)]
        [CheckInSortOrder(1)]
        [ClientNoteSortOrder(1)]
        [PropertyDisplayName("Client ID")]
        [CheckInColumnHeader("Client ID")]
        [ClientNoteColumnHeader("Client ID")]
        public int ClientID { get; set; }

        [SortOrder(6)]
        [PropertyDisplayName("Event Type")]
        public int EventTypeID { get; set; }

        [SortOrder(7)]
        [PropertyDisplayName("Activity Type")]
        public int ActivityTypeID { get; set; }

        [SortOrder(8)]
        [CheckInSortOrder(11)]
        [ClientNoteSortOrder(10)]
        [PropertyDisplayName("Note")]
        [CheckInColumnHeader("Note")]
        [ClientNoteColumnHeader("Note")]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string Content { get; set; }

        [SortOrder(11)]
        [PropertyDisplayName("Actual Date")]
        [CheckInSortOrder(13)]
        [ClientNoteSortOrder(11)]
        [CheckInColumnHeader("Check-In Date")]
        [ClientNoteColumnHeader("Actual Date")]
        public DateTime ActualDate { get; set; }

        /// <summary>
        /// Derived from ActualDate each time it is read. It is excluded from JSON, XML and the
        /// reflection copy, so it never needs to be kept in step with ActualDate.
        /// </summary>
        [PropInfoIgnore]
        [JsonIgnore]
        [XmlIgnore]
        [CheckInSortOrder(14)]
        [ClientNoteSortOrder(12)]
        [CheckInColumnHeader("Check-In Date Formatted")]
        [ClientNoteColumnHeader("Actual Date Formatted")]
        public string ActualDateFormatted => ActualDate.ToString("ddd MM/dd/yy hh:mm:tt");

        [PropInfoIgnore]
        [JsonIgnore]
        [XmlIgnore]
        [CheckInSortOrder(14)]
        [ClientNoteSortOrder(12)]
        [CheckInColumnHeader("Check-In Date Formatted")]
        [ClientNoteColumnHeader("Actual Date Short Formatted")]
        public string ActualDateShortFormatted => ActualDate.ToString("ddd MM/dd/yy");

        [SortOrder(12)]
        [CheckInSortOrder(19)]
        [ClientNoteSortOrder(13)]
        [CheckInColumnHeader("Create Date")]
        [ClientNoteColumnHeader("Create Date")]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Derived only from CreateDate and never stored. The pattern gives the full weekday and
        /// month names and a 12-hour clock with an AM/PM designator.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        [PropertyDisplayName("Create Date")]
        [CheckInSortOrder(16)]
        [ClientNoteSortOrder(14)]
        [CheckInColumnHeader("Create Date Formatted")]
        [ClientNoteColumnHeader("Create Date Formatted")]
        public string CreateDateFormatted => CreateDate.ToString("dddd, MMMM dd, yyyy hh:mm tt");


        [PropInfoIgnore]
        [JsonIgnore]
        [XmlIgnore]
        [PropertyDisplayName("Event Type")]
        public string EventTypeFormatted
        {
            get
            {
                // Returns null when App.EventTypes has no entry whose EventTypeID matches this
                // record's EventTypeID.
                return App.EventTypes.FirstOrDefault(x => x.EventTypeID == EventTypeID)?.Description;
            }
        }

        [PropInfoIgnore]
        [JsonIgnore]
        [XmlIgnore]
        [CheckInSortOrder(11)]
        [ClientNoteSortOrder(5)]
        [PropertyDisplayName("Activity Type")]
        [CheckInColumnHeader("Category")]
        [ClientNoteColumnHeader("Category")]
        public string ActivityTypeFormatted
        {
            get
            {
                return App.ActivityTypes.FirstOrDefault(x => x.ActivityTypeID == ActivityTypeID)?.Description;
            }
        }


        [PropInfoIgnore]
        [JsonIgnore]
        [XmlIgnore]
        [CheckInSortOrder(11)]
        [ClientNoteSortOrder(5)]
        [PropertyDisplayName("Activity Type")]
        [CheckInColumnHeader("Category")]
        [ClientNoteColumnHeader("CategoryShort")]
        public string ActivityTypeShortFormatted
        {
            get
            {
                // Uses the same lookup as ActivityTypeFormatted, then shortens the result for
                // narrow columns.
                string temp = App.ActivityTypes.FirstOrDefault(x => x.ActivityTypeID == ActivityTypeID)?.Description;

                // Both a missing activity type and an empty description give an empty string here
                // rather than null.
                if (string.IsNullOrEmpty(temp))
                {
                    return string.Empty;
                }

                // Descriptions of 15 characters or more keep their first 15 characters and get
                // "..." appended. For example, a 20-character description becomes 15 characters
                // plus "...", 18 in all.
                if (temp.Length >= 15)
                {
                    return temp.Substring(startIndex: 0, length: 15) + "...";
                }

                return temp;
            }
        }


        [JsonIgnore]
        [XmlIgnore]
        [PropertyDisplayName("Actual Time Created")]
        [CheckInColumnHeader("Check-In Time")]
        public string ActualTimeCreated
        {
            get
            {
                // The "t" specifier is the short time pattern of the current culture, so the text
                // depends on the machine's regional settings. With no setter, the copy constructor
                // skips this property.
                return string.Format("{0:t}", ActualDate); ;
            }
        }

        #endregion // Properties
        //===================================[ CONSTRUCTORS ]===================================


        public ActivityLogModel()
        {
        }

        public ActivityLogModel(ActivityLogModel theActivityLogModelToCopy)
        {
            // Substituting a new default instance means a null source leaves this new object with
            // all default values instead of throwing.
            if (theActivityLogModelToCopy == null)
            {
                theActivityLogModelToCopy = new ActivityLogModel();
            }

            //===================================[ GET ALL PROPERTIES ]===================================
            var allProps = typeof(ActivityLogModel).GetProperties().Where(x => x.CanRead && x.CustomAttributes.All(y => !object.Equals(y.AttributeType.FullName, typeof(PropInfoIgnore).ToString()))).ToList();

            //===================================[ LOOP THROUGH PROPERTIES AND SET VALUES ]===================================
            foreach (System.Reflection.PropertyInfo userProp in allProps)
            {
                // Computed, getter-only properties fail this check and are skipped. Only the
                // stored auto-properties are copied. The PropInfoIgnore filter above matches the
                // attribute by comparing full type names.
                if (userProp.CanRead && userProp.CanWrite)
                {
                    object targetValue = userProp.GetValue(theActivityLogModelToCopy, null);
                    object thisValue = userProp.GetValue(this, null);
                    // A property is written only when the source value differs from this
                    // instance's current value. Properties that are still at their defaults in
                    // both objects are left untouched.
                    if (!object.Equals(targetValue, thisValue))
                    {
                        userProp.SetValue(this, targetValue);
                    }
                }
            }
        }

        //===================================[ METHODS ]===================================
    }
}
