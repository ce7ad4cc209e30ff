/*
 * Edits an activity type through an ActivityTypeViewModel set as DataContext. Save gives SaveAsync
 * a callback that closes with a true sender once it finishes. That close, or any close whose
 * result status is not NO_CHANGE, passes the result to SaveCallBack. Any other close goes ahead
 * only if ConfirmCloseWithChanges returns true.
 */
using System;
using System.Windows;
using WelnoVo.Common.Enums;
using WelnoVo.ViewModel;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for ActivitytypeControl.xaml
    /// </summary>
    public partial class ActivityTypeControl : BaseReportControl
    {
        private ActivityTypeViewModel myViewModel;

        public ActivityTypeControl(Model.ActivityTypeModel theActivityType)
        {
            InitializeComponent();

            myViewModel = new ActivityTypeViewModel(null, string.Empty, theActivityType);
            Init();
        }

        public override void Init()
        {
            DataContext = myViewModel;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        public override void RefreshParentWindowSize()
        {
            // Asks for the grid's rendered size plus 100 by 50, so a 400 by 300 grid requests 500
            // by 350; nothing is requested when no SetWindowSize handler is set.
            SetWindowSize?.BeginInvoke(gridMain.ActualWidth + 100, gridMain.ActualHeight + 50,
                false, WindowState.Normal, null, null);
        }

        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
            RefreshParentWindowSize();
        }

        public override void OnSave(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;
            
            Action closeWindow = () =>
            {
                OnClose(true, theArgs);
            };

            myViewModel.SaveAsync(closeWindow);
        }

        public override void OnClose(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;

            // A boxed true sender marks the close made by the save callback; any other sender,
            // null included, falls to the status check.
            if ((theSender as bool? == true) || myViewModel.Result.Status != ResultStatus.NO_CHANGE)
            {
                SaveCallBack?.Invoke(myViewModel.Result, new EventArgs());
            }
            else if (!myViewModel.ConfirmCloseWithChanges())
            {
                return;
            }

            base.OnClose(theSender, theArgs);
        }
    }
}
