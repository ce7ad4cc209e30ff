/*
 * Binds a StateViewModel for one state. On render it asks for a window the size of the content
 * plus a margin and focuses the name box. On save it runs the view model's save, whose completion
 * calls OnClose with true as the sender.
 */
using System;
using System.Windows;
using WelnoVo.Common.Enums;
using WelnoVo.Model;
using WelnoVo.ViewModel;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for StateControl.xaml: the popup that adds or edits a state
    /// </summary>
    public partial class StateControl : BaseUserControl
    {
        private StateViewModel myViewModel;

        public StateControl(StateModel theState) : base("")
        {
            InitializeComponent();
            myViewModel = new StateViewModel(null, Description, theState);
            DataContext = myViewModel;
        }

        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
            SetWindowSize?.BeginInvoke(gridMain.ActualWidth + 100, gridMain.ActualHeight + 100, false, WindowState.Normal, null, null);
            tbName.Focus();
        }

        public override void OnSave(object theSender, RoutedEventArgs theArgs)
        {
            _ = myViewModel.SaveAsync(() => OnClose(true, theArgs));
        }

        public override void OnClose(object theSender, RoutedEventArgs theArgs)
        {
            // A true sender marks a finished save. Otherwise the result's status decides: with no
            // change the user must confirm cancelling, or the window stays open.
            if ((theSender as bool?) == true || myViewModel.Result.Status != ResultStatus.NO_CHANGE)
            {
                SaveCallBack?.Invoke(myViewModel.Result, EventArgs.Empty);
            }
            else if (!myViewModel.CancelConfirmed())
            {
                return;
            }

            base.OnClose(theSender, theArgs);
        }
    }
}
