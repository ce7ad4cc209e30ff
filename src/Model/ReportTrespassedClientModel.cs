/*
 * Builds one flat report row for a trespassed client from a client model and a trespass record.
 * The constructor first uses reflection to copy every readable and writable ClientModelExtended
 * property not marked PropInfoIgnore from the client onto this instance. It then assigns the six
 * trespass fields by hand. Null inputs do not throw: a null client yields fresh
 * ClientModelExtended defaults, and a null record leaves the trespass fields at their type
 * defaults.
 */
using WelnoVo.Common.Interfaces.Models;
using WelnoVo.Common.CustomAttributes;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

using WelnoVo.Common;
using WelnoVo.Common.Converters;

namespace WelnoVo.Model
{
    public class ReportTrespassedClientModel : ClientModelExtended, ITrespassedClientRelModel
    {
        #region Constructors

        /// <summary>
        /// Builds the report model from a client and its trespass record.
        /// </summary>
        public ReportTrespassedClientModel(ClientModelExtended theClientModel, TrespassedClientRelModel theTrespassedClientRelModel)
        {
            // Client data is copied before the trespass fields, so the trespass assignments are
            // the last writes made to this instance.
            SetDefaultClientModelData(theClientModel);
            SetDefaultTrespassedClientRelModelData(theTrespassedClientRelModel);
        }

        #endregion

        #region Private Methods

        private void SetDefaultClientModelData(ClientModelExtended theClientModel)
        {
            #region Check Model(s)

            //Check if the client model is null and create a new client model if so.
            if(theClientModel == null)
            {
                // An empty model stands in so the reflection loop never reads properties from a
                // null target, which would throw; the row then takes that model's default values.
                theClientModel = new ClientModelExtended();
            }

            #endregion

            #region Set Data On 'this'

            //Set up the default data.
            foreach (PropertyInfo theProperty in typeof(ClientModelExtended).GetProperties().Where(x => x.CanRead && x.CustomAttributes.All(y => !object.Equals(y.AttributeType.FullName, typeof(PropInfoIgnore).ToString()))).ToList())
            {
                //Check for valid property attributes.
                if (theProperty.CanRead && theProperty.CanWrite)
                {
                    //Try to get the objects' data.
                    object theClientModelData = theProperty.GetValue(theClientModel, null);
                    // The list comes from typeof(ClientModelExtended), not from this subclass, so
                    // the properties declared in this class are not part of the copy.
                    object theExistingModelData = theProperty.GetValue(this, null);

                    //Safety check.
                    if (!object.Equals(theClientModelData, theExistingModelData))
                    {
                        // object.Equals treats two nulls as equal, so only values that differ
                        // reach the setter.
                        theProperty.SetValue(this, theClientModelData);
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// On null this returns early, leaving TrespassedClientRelID at 0, both trespass dates at
        /// DateTime.MinValue and the other three fields null.
        /// </summary>
        private void SetDefaultTrespassedClientRelModelData(TrespassedClientRelModel theTrespassedRel)
        {
            #region Check Model(s)

            //Check if there is no TrespassedClientRelModel data to set.
            if(theTrespassedRel == null) { return; }

            #endregion

            #region Set 'this' Data

            //Copy the necessary data.
            TrespassedClientRelID = theTrespassedRel.TrespassedClientRelID;
            TrespassedStartDate = theTrespassedRel.TrespassedStartDate;
            TrespassedEndDate = theTrespassedRel.TrespassedEndDate;
            Reason = theTrespassedRel.Reason;
            ReOrientationDate = theTrespassedRel.ReOrientationDate;
            ImagePath = theTrespassedRel.ImagePath;

            #endregion
        }

        #endregion

        #region Public Methods
        [PropertyDisplayName("ID")]
        [SortOrder(1)]
        public int TrespassedClientRelID { get; set; }

        [PropertyDisplayName("Trespassed Start Date")]
        [SortOrder(3)]
        public DateTime TrespassedStartDate { get; set; }

        [PropertyDisplayName("Trespassed End Date")]
        [SortOrder(4)]
        public DateTime TrespassedEndDate { get; set; }

        [PropertyDisplayName("Trespassed Reason")]
        [SortOrder(5)]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string Reason { get; set; }

        /// <summary>
        /// Nullable, so a missing re-orientation date stays null instead of falling back to
        /// DateTime.MinValue like the start and end dates.
        /// </summary>
        [PropertyDisplayName("Trespassed Re-Orientation Date")]
        [SortOrder(6)]
        public Nullable<DateTime> ReOrientationDate { get; set; }

        /// <summary>
        /// This carries the same PropInfoIgnore attribute the client copy loop filters on, and
        /// XmlIgnore keeps the image path out of XML serialization.
        /// </summary>
        [XmlIgnore]
        [PropInfoIgnore]
        public string ImagePath { get; set; }

        #endregion
    }
}
