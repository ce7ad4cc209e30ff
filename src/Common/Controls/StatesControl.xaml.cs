using System.Windows;
using System.Windows.Controls;
using WelnoVo.ViewModel;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for StatesControl.xaml: the states tab of the System Settings
    /// </summary>
    public partial class StatesControl : BaseUserControl
    {
        public StatesControl(Window theWindow) : base(Constants.ControlDescriptions.STATES)
        {
            InitializeComponent();
            var theViewModel = new StatesViewModel(theWindow, Constants.ControlDescriptions.STATES);
            theViewModel.OnSetZIndex += (s, e) => Dispatcher.Invoke(() => Panel.SetZIndex(waitSpinner, (int)s));
            DataContext = theViewModel;
        }
    }
}
