/*
 * Models a race entry on BaseModel<EthnicityModel>, with its ID labeled "Race ID" and a selection
 * flag.
 */
using WelnoVo.Common.CustomAttributes;
using System;
using System.ComponentModel;

namespace WelnoVo.Model
{
    // Race
    [Serializable]
    public class EthnicityModel : BaseModel<EthnicityModel>, INotifyPropertyChanged
    {
        [PropertyDisplayName("Race ID")]
        [SortOrderAdvanced(typeof(EthnicityModel), 1)]
        public int EthnicityID { get; set; }
        [PropertyDisplayName("Name")]
        [SortOrderAdvanced(typeof(EthnicityModel), 2)]
        public string Name { get; set; }
        [PropertyDisplayName("Description")]
        [SortOrderAdvanced(typeof(EthnicityModel), 3)]
        public string Description { get; set; }

        /// <summary>
        /// Has no display name or sort position, and ColumnHeaderIgnore keeps it out of column
        /// headers.
        /// </summary>
        [ColumnHeaderIgnore]
        public bool IsChecked { get; set; }

        public EthnicityModel()
        {
        }

        public EthnicityModel(EthnicityModel theEthnicityModel) : base(theEthnicityModel) { }



        /// <summary>
        /// ID 3 with Name "X" gives "3 X".
        /// </summary>
        public string FullIdentifier => $"{EthnicityID} {Name}";

    }
}
