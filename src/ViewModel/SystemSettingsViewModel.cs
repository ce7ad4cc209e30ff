using System.Windows;

namespace WelnoVo.ViewModel
{
    /// <summary>
    ///     The System Settings window: each of its tabs has a view model of its own
    /// </summary>
    public class SystemSettingsViewModel : BaseViewModel
    {
        public SystemSettingsViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle)
        {
        }
    }
}
