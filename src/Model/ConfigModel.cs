/*
 * Holds the application's configuration settings, each tagged with a display label, an editable
 * flag and a sort position. The SortOrder numbers run from 1 to 15 and do not follow declaration
 * order, so anything ordering by them lists LocalVersion (6) and SystemVersion (7) before the
 * admin and enabled flags (10, 11). Only SystemIsAdmin and Enabled go through
 * CustomJsonBooleanConverter when serialized with Newtonsoft.Json; the other booleans use the
 * default handling.
 */
using WelnoVo.Common.Converters;
using WelnoVo.Common.CustomAttributes;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace WelnoVo.Model
{
    [Serializable]
    public class ConfigModel : BaseModel<ConfigModel>, INotifyPropertyChanged
    {
        /// <summary>
        /// Identity and licensing values are marked non-editable, as are the version and flag
        /// settings at sort orders 6, 7 and 10 to 12.
        /// </summary>
        [PropertyDisplayName("System ID"), AppConfigIsEditable(false), SortOrder(1)]
        public Guid SystemID { get; set; }

        [PropertyDisplayName("License Key"), AppConfigIsEditable(false), SortOrder(2)]
        public string LicenseKey { get; set; }

        [PropertyDisplayName("Customer Name"), AppConfigIsEditable(true), SortOrder(3)]
        public string CustomerName { get; set; }

        [PropertyDisplayName("Device Description"), AppConfigIsEditable(true), SortOrder(4)]
        public string DeviceDescription { get; set; }

        [PropertyDisplayName("Connection String"), AppConfigIsEditable(true), SortOrder(5)]
        public string ConnectionString { get; set; }

        [PropertyDisplayName("System Admin Enabled"), AppConfigIsEditable(false), SortOrder(10)]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool SystemIsAdmin { get; set; }

        [PropertyDisplayName("System Enabled"), AppConfigIsEditable(false), SortOrder(11)]
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public bool Enabled { get; set; }

        [PropertyDisplayName("Local Version"), AppConfigIsEditable(false), SortOrder(6)]
        public string LocalVersion { get; set; }

        [PropertyDisplayName("System Version"), AppConfigIsEditable(false), SortOrder(7)]
        public string SystemVersion { get; set; }

        [PropertyDisplayName("Is First Time Setup"), AppConfigIsEditable(false), SortOrder(12)]
        public bool IsFirstTimeSetup { get; set; }

        /// <summary>
        /// AdditionalInfoToDisplay carries the explanatory text for the three check-in settings,
        /// which hold sort orders 13 to 15.
        /// </summary>
        [PropertyDisplayName("Check-In Alert: Completed COVID Orientation"), AdditionalInfoToDisplay("A warning alert that displays at check-in, if the client has not completed COVID orientation."), AppConfigIsEditable(true), SortOrder(13)]
        public bool VerifyCovidOrientation { get; set; }

        [PropertyDisplayName("Check-In Alert: Has Housing"), AdditionalInfoToDisplay("A warning alert that displays at check-in, if the client is listed as having housing."), AppConfigIsEditable(true), SortOrder(14)]
        public bool CheckInAlertHasHousing { get; set; }

        /// <summary>
        /// This restriction is separate from the alert above, so housing can trigger a warning, a
        /// block, both or neither.
        /// </summary>
        [PropertyDisplayName("Check-In Restriction: Has Housing"), AdditionalInfoToDisplay("Restricts any clients who are listed as having housing from checking in."), AppConfigIsEditable(true), SortOrder(15)]
        public bool CheckInRestrictionHasHousing { get; set; }

        [PropertyDisplayName("Default State"), AppConfigIsEditable(true), SortOrder(8)]
        public string DefaultState { get; set; }

        /// <summary>
        /// An int with no default set here, so it is 0 until assigned.
        /// </summary>
        [PropertyDisplayName("Senior Citizen Age"), AppConfigIsEditable(true), SortOrder(9)]
        public int SeniorCitizenAge { get; set; }
    }
}
