/*
 * Holds one age range with an ID, name and description, whose display order is set by
 * SortOrderAdvanced positions 1 to 3. An IsChecked flag is kept for selection. Unlike the other
 * models here, it does not derive from BaseModel and has no copy constructor.
 */
using WelnoVo.Common.CustomAttributes;
using System;

namespace WelnoVo.Model
{
    [Serializable]
    public class AgeRangeModel
    {
        //===================================[ FIELDS ]===================================

        /*NONE*/

        //===================================[ PROPERTIES ]===================================
        #region Properties

        [PropertyDisplayName("Age Range ID")]
        [SortOrderAdvanced(typeof(AgeRangeModel), 1)]
        public int AgeRangeID { get; set; }

        [PropertyDisplayName("Name")]
        [SortOrderAdvanced(typeof(AgeRangeModel), 2)]
        public string Name { get; set; }

        [PropertyDisplayName("Description")]
        [SortOrderAdvanced(typeof(AgeRangeModel), 3)]
        public string Description { get; set; }

        /// <summary>
        /// IsChecked is marked ColumnHeaderIgnore and carries no sort position, unlike the three
        /// descriptive properties.
        /// </summary>
        [ColumnHeaderIgnore]
        public bool IsChecked { get; set; }

        #endregion // Properties
        //===================================[ CONSTRUCTORS ]===================================

        public AgeRangeModel()
        {
        }

        //===================================[ METHODS ]===================================
    }
}
