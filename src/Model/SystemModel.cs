using WelnoVo.Common;
using WelnoVo.Common.Converters;
using WelnoVo.Common.Interfaces.Models;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace WelnoVo.Model
{
    /// <summary>
    /// The model associated with the system.
    /// </summary>
    [Serializable]
    public class SystemModel : BaseModel<SystemModel>, ISystemModel, INotifyPropertyChanged
    {
        #region Constructors

        public SystemModel() { }

        /// <param name="theSystemModel">The new SystemModel.</param>
        public SystemModel(SystemModel theSystemModel) : base(theSystemModel) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Unique System identifier.
        /// </summary>
        public Guid SystemID { get; set; }

        /// <summary>
        /// License key used loging into WelnoVo.
        /// </summary>
        public string LicenseKey { get; set; }

        /// <summary>
        /// The customer name.
        /// </summary>
        public string CustomerName { get; set; }

        public string DeviceDescription { get; set; }

        /// <summary>
        /// The current used database schema.
        /// </summary>
        public string DatabaseName { get; set; }

        /// <summary>
        /// Indicates if the user is and Administrator.
        /// </summary>
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool IsAdmin { get; set; }

        /// <summary>
        /// Indicates wheter the account is active or disabled.
        /// </summary>
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool Enabled { get; set; }

        /// <summary>
        /// The current version WelnoVo system.
        /// </summary>
        public string LocalVersion { get; set; }

        /// <summary>
        /// The current version WelnoVo system.
        /// </summary>
        public string SystemVersion { get; set; }

        /// <summary>
        /// The database connection string.
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// Date the information was updated.
        /// </summary>
        public Nullable<DateTime> DateUpdated { get; set; }

        /// <summary>
        /// The date the license is set to expire.
        /// </summary>
        public Nullable<DateTime> ExpirationDate { get; set; }

        /// <summary>
        /// The registration date.
        /// </summary>
        public Nullable<DateTime> RegistrationDate { get; set; }

        #endregion
    }
}
