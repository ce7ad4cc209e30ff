/*
 * Carries the activity type to event type relation for display, adding the two description strings
 * beside the IDs. It can be built empty, copied from another display model through the base
 * constructor, or filled from an ActivityTypeEventTypeRelModel by SetProperties. SetProperties
 * copies each property whose name and type match on the relation model. The relation model has no
 * description properties, so both descriptions stay null after that conversion until set
 * elsewhere.
 */
using WelnoVo.Common.CustomAttributes;
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace WelnoVo.Model
{
    public class ActivityTypeEventTypeRelDisplayModel : BaseModel<ActivityTypeEventTypeRelDisplayModel>, INotifyPropertyChanged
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

        [PropertyDisplayName("ActivityType Description")]
        public string ActivityTypeDescription { get; set; }

        [PropertyDisplayName("EventType Description")]
        public string EventTypeDescription { get; set; }

        /// <summary>
        /// An ID of zero or less shows as "NEW", marking a relation not yet saved. For example, 0
        /// gives "NEW" and 7 gives "7".
        /// </summary>
        [XmlIgnore]
        public string IDFormatted => (ID > 0) ? $"{ID}" : "NEW";

        [PropertyDisplayName("Is Default")]
        public bool IsDefault { get; set; }
        #endregion // Properties
        //===================================[ CONSTRUCTORS ]===================================

        public ActivityTypeEventTypeRelDisplayModel()
        {
        }

        public ActivityTypeEventTypeRelDisplayModel(ActivityTypeEventTypeRelModel theActivityTypeEventTypeRel)
        {
            SetProperties(theActivityTypeEventTypeRel);
        }

        public ActivityTypeEventTypeRelDisplayModel(ActivityTypeEventTypeRelDisplayModel theActivityTypeEventTypeRelDisplayModel) : base(theActivityTypeEventTypeRelDisplayModel)
        {
        }

        //===================================[ METHODS ]===================================

        private void SetProperties(ActivityTypeEventTypeRelModel theModel)
        {
            // A null relation model is swapped for a default one. Every matched property then
            // stays at its default on this new instance.
            if (theModel == null)
            {
                theModel = new ActivityTypeEventTypeRelModel();
            }

            //===================================[ GET ALL PROPERTIES ]===================================
            var allProps = typeof(ActivityTypeEventTypeRelDisplayModel).GetProperties().Where(x => x.CanRead && x.CustomAttributes.All(y => !object.Equals(y.AttributeType.FullName, typeof(PropInfoIgnore).ToString()))).ToList();

            //===================================[ LOOP THROUGH PROPERTIES AND SET VALUES ]===================================
            foreach (System.Reflection.PropertyInfo theProp in allProps)
            {
                // The source property must match by name, be readable and have exactly the same
                // type. A display property with no such counterpart, like either description, is
                // skipped and keeps its current value.
                System.Reflection.PropertyInfo sourceProp = theModel.GetType().GetProperties().FirstOrDefault(x => x.Name == theProp.Name && x.CanRead && x.PropertyType == theProp.PropertyType);
                // IDFormatted has no setter, so CanWrite excludes it even though it is readable.
                if (theProp.CanRead && theProp.CanWrite && sourceProp != null)
                {
                    object targetValue = sourceProp.GetValue(theModel, null);
                    object thisValue = theProp.GetValue(this, null);
                    if (!object.Equals(targetValue, thisValue))
                    {
                        theProp.SetValue(this, targetValue);
                    }
                }
            }
        }
    }
}
