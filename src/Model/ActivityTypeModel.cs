/*
 * Describes an activity type by ID and description and flags whether it is third party. That flag
 * is read from JSON through a custom boolean converter and shown as "Yes" or "No". A second
 * constructor copies another instance through the base class.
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
    public class ActivityTypeModel : BaseModel<ActivityTypeModel>, INotifyPropertyChanged
    {
        //===================================[ FIELDS ]===================================

        /*NONE*/

        //===================================[ PROPERTIES ]===================================
        #region Properties

        [PropertyDisplayName("ActivityType ID")]
        public int ActivityTypeID { get; set; }

        [PropertyDisplayName("Description")]
        public string Description { get; set; }

        [PropertyDisplayName("Is 3rd Party")]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool Is3rdParty { get; set; }

        /// <summary>
        /// The text is derived from Is3rdParty on each read and is marked XmlIgnore, so only the
        /// boolean itself goes to XML.
        /// </summary>
        [XmlIgnore]
        public string Is3rdPartyFormatted
        {
            get
            {
                if (Is3rdParty)
                {
                    return "Yes";
                }
                else
                {
                    return "No";
                }
            }
        }
        #endregion // Properties
        //===================================[ CONSTRUCTORS ]===================================

        public ActivityTypeModel()
        {
        }

        /// <summary>
        /// Passes the source to the BaseModel copy constructor, so the copying rules are those of
        /// BaseModel.
        /// </summary>
        public ActivityTypeModel(ActivityTypeModel theActivityType) : base(theActivityType)
        {// Used to copy
        }

        //===================================[ METHODS ]===================================
    }
}
