using System;
using System.ComponentModel;
using System.Xml.Serialization;

using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common;

using WelnoVo.Common.Interfaces.Models;
using Newtonsoft.Json;

namespace WelnoVo.Model
{
    [Serializable]
    public class StateModel : BaseModel<StateModel>, INotifyPropertyChanged
    {
        #region Constructors

        public StateModel() { }

        public StateModel(StateModel theState) : base(theState) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// The identifier of the state this id.
        /// </summary>
        [PropertyDisplayName("State ID")]
        public int StateID { get; set; }

        /// <summary>
        /// The name of the state.
        /// </summary>
        [PropertyDisplayName("Name")]
        public string Name { get; set; }

        /// <summary>
        /// The staded code for the state.
        /// </summary>
        [PropertyDisplayName("Code")]
        public string Code { get; set; }
    }
    #endregion
}
