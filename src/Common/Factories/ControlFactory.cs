/*
 * Lazily created singleton that maps a SystemSettingsControls value to a new settings tab control
 * bound to the given window; each call creates a fresh control.
 */
using System;
using System.Windows;
using WelnoVo.Common.Controls;
using WelnoVo.Common.Enums;

namespace WelnoVo.Common.Factories
{
    /// <summary>
    ///     Creates the controls of the System Settings tabs
    /// </summary>
    public class ControlFactory
    {
        private static readonly Lazy<ControlFactory> myInstance = new Lazy<ControlFactory>(() => new ControlFactory());
        public static ControlFactory Instance => myInstance.Value;

        /// <summary>
        /// Private, so Instance is the only way to get one.
        /// </summary>
        private ControlFactory() { }

        /// <summary>
        ///     The control of the settings tab, or null where the value has none
        /// </summary>
        public BaseUserControl GetControl(SystemSettingsControls theControl, Window theWindow)
        {
            // As coded, CLIENT_TYPES gives ActivityAndEventTypesControl, DEMOGRAPHICS gives
            // EthnicitiesControl and GEOGRAPHY gives StatesControl. Any other value, including one
            // cast from an unknown int, gives null, which callers have to handle.
            switch (theControl)
            {
                case SystemSettingsControls.APPLICATION_SETTINGS:
                    return new ApplicationSettingsControl(theWindow);
                case SystemSettingsControls.CLIENT_TYPES:
                    return new ActivityAndEventTypesControl(theWindow);
                case SystemSettingsControls.DONATION_TYPES:
                    return new DonationTypesControl(theWindow);
                case SystemSettingsControls.DEMOGRAPHICS:
                    return new EthnicitiesControl(theWindow);
                case SystemSettingsControls.GEOGRAPHY:
                    return new StatesControl(theWindow);
                default:
                    return null;
            }
        }
    }
}
