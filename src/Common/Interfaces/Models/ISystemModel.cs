/*
 * System record keyed by a Guid, holding a license key, customer name and device description,
 * admin and enabled flags, and two version strings.
 */
using System;

namespace WelnoVo.Common.Interfaces.Models
{
    public interface ISystemModel
    {       
        #region Properties        
        #region SystemID

        Guid SystemID { get; set; }

        #endregion

        #region LicenseKey

        string LicenseKey { get; set; }

        #endregion

        #region CustomerName

        string CustomerName { get; set; }

        #endregion

        #region DeviceDescription

        string DeviceDescription { get; set; }
        #endregion

        #region IsAdmin

        bool IsAdmin { get; set; }

        #endregion

        #region Enabled

        bool Enabled { get; set; }

        #endregion

        #region LocalVersion

        /// <summary>
        /// LocalVersion and SystemVersion are kept as plain strings, not Version objects.
        /// </summary>
        string LocalVersion { get; set; }

        #endregion

        #region SystemVersion

        string SystemVersion { get; set; }

        #endregion

        #endregion
    }

}
