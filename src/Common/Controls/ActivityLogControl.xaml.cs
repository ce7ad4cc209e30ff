/*
 * Shows one activity log in a user control, bound through an ActivityLogViewModel built around the
 * log that is passed in. It asks the host window for a size worked out from the header and log
 * box. Once content renders it requests that size and focuses the log box. Save waits for the view
 * model before the base save runs, and close goes ahead only when the view model agrees.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WelnoVo.ViewModel;

namespace WelnoVo.Common.Controls {
    /// <summary>
    /// Interaction logic for ActivityLogControl.xaml
    /// </summary>
    public partial class ActivityLogControl : BaseUserControl {
        private ActivityLogViewModel myActivityLogViewModel;

        public ActivityLogControl(Model.ActivityLogModel theActivityLog) : base("") {
            InitializeComponent();
            myActivityLogViewModel = new ActivityLogViewModel(null, null, theActivityLog);
            DataContext = myActivityLogViewModel;
        }

        public override void RefreshParentWindowSize() {
            // The request pads width by 100 and height by 200, so a 600-wide header with 50+300
            // height asks for 700 by 550; nothing is sent when no SetWindowSize handler is set.
            SetWindowSize?.BeginInvoke(gridHeader.ActualWidth + 100, gridHeader.ActualHeight + tbLogContent.ActualHeight + 200, false, WindowState.Normal, null, null);
        }

        public override void OnSizeChanged(object theSender, SizeChangedEventArgs theArgs) {
            // The log box tracks 90% of the new width, so 800 gives 720; marking the event handled
            // stops it travelling further.
            tbLogContent.Width = theArgs.NewSize.Width * .9;
            theArgs.Handled = true;
        }

        public override void OnContentRendered(object theSender, EventArgs theArgs) {
            RefreshParentWindowSize();
            tbLogContent.Focus();
            tbLogContent.Select(tbLogContent.Text.Length + 1, 1);
        }

        public override async void OnSave(object theSender, RoutedEventArgs theArgs) {
            await myActivityLogViewModel.SaveChanges(SaveCallBack);
            base.OnSave(theSender, theArgs);
        }

        public override void OnClose(object theSender, RoutedEventArgs theArgs) {
            // A false result from the view model keeps the control open by skipping the base
            // close.
            if (!myActivityLogViewModel.Close()) {
                return;
            }

            base.OnClose(theSender, theArgs);
        }
    }
}
