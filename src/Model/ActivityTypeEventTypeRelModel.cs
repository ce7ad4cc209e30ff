/*
 * Stores the link between an activity type and an event type, with an IsDefault flag read through
 * a custom JSON boolean converter. It converts to and from ActivityTypeEventTypeRelDisplayModel.
 * The display model's description strings are dropped going this way.
 */
using WelnoVo.Common.Converters;
using WelnoVo.Common.CustomAttributes;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace WelnoVo.Model
{
    [Serializable]
    public class ActivityTypeEventTypeRelModel : BaseModel<ActivityTypeEventTypeRelModel>, INotifyPropertyChanged
    {
        //===================================[ FIELDS ]===================================

        /*NONE*/

        //===================================[ PROPERTIES ]===================================
        #region Properties

        [PropertyDisplayName("ActivityTypeEventTypeRel ID")]
        public int ID { get; set; }

        [PropertyDisplayName("ActivityType ID")]
        public int ActivityTypeID { get; set; }

        [PropertyDisplayName("EventType ID")]
        public int EventTypeID { get; set; }

        [PropertyDisplayName("Is Default")]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool IsDefault { get; set; }

        #endregion // Properties
        //===================================[ CONSTRUCTORS ]===================================

        public ActivityTypeEventTypeRelModel()
        {
        }

        /// <summary>
        /// Copies only the three IDs and the flag. A null display model throws a
        /// NullReferenceException at the first assignment, because the code makes no null check.
        /// </summary>
        public ActivityTypeEventTypeRelModel(ActivityTypeEventTypeRelDisplayModel theDisplayModel)
        {
            ID = theDisplayModel.ID;
            ActivityTypeID = theDisplayModel.ActivityTypeID;
            EventTypeID = theDisplayModel.EventTypeID;
            IsDefault = theDisplayModel.IsDefault;
        }

        //===================================[ METHODS ]===================================
    }
}
