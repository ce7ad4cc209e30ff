/*
 * Hosts the error-log list box for a view model and gives that view model two delegates, so it can
 * read the list box's current selection and select or clear every row. When the view model raises
 * its update-message event, the update label is raised above its sibling elements and a storyboard
 * is started on it through the application dispatcher. When the shared storyboard-completed event
 * fires, the label drops back to z-index 0. The constructor subscribes to that static event and
 * removes the handler on Unloaded, so the static event does not keep a reference to the control.
 */
using WelnoVo.Common.Helpers;
using WelnoVo.Model;
using WelnoVo.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for ApplicationErrorLogsControl.xaml
    /// </summary>
    public partial class ApplicationErrorLogsControl : BaseUserControl
    {
        private ApplicationErrorLogsViewModel myApplicationErrorLogsViewModel;


        public ApplicationErrorLogsControl()
            :base(string.Empty)
        {
            InitializeComponent();

            myApplicationErrorLogsViewModel = new ApplicationErrorLogsViewModel(null, "Application Error Logs");
            myApplicationErrorLogsViewModel.OnDisplayUpdateMessage += OnDisplayUpdateMessage;
            // The view model pulls the current selection through this delegate rather than holding
            // the list box itself.
            myApplicationErrorLogsViewModel.GetSelectedErrorLogs = GetSelectedItems;
            myApplicationErrorLogsViewModel.SelectAllLogs = SelectAllLogs;

            this.DataContext = myApplicationErrorLogsViewModel;

            StoryboardHelper.OnStoryboardCompleted += this.OnUpdateMessageCompleted;
            this.Unloaded += (s, e) => StoryboardHelper.OnStoryboardCompleted -= this.OnUpdateMessageCompleted;
        }

        public override void RefreshParentWindowSize()
        {
            // Requests a maximized parent window and passes no width or height.
            SetWindowSize?.BeginInvoke(null,null, false, WindowState.Maximized, null, null);
        }

        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
            this.RefreshParentWindowSize();
        }

        public void OnDisplayUpdateMessage(object theSender, RoutedEventArgs theArgs)
        {
            // Need the UI thread to update
            App.Current.Dispatcher.Invoke(() =>
            {
                // Move this above the other column items
                System.Windows.Controls.Panel.SetZIndex(LabelUpdateMessage, 99);

                // Setup animation
                StoryboardHelper.CreateStoryboard(this, LabelUpdateMessage, LabelUpdateMessage);
            });
        }

        /// <summary>
        /// Runs for every completion raised through the shared helper, not only for this label's
        /// storyboard.
        /// </summary>
        private void OnUpdateMessageCompleted(object theSender, EventArgs theArgs)
        {
            // Move this back below the other column items
            System.Windows.Controls.Panel.SetZIndex(LabelUpdateMessage, 0);
        }

        private List<ErrorLogModel> GetSelectedItems()
        {
            var selectedItems = new List<ErrorLogModel>();
            // Any selected entry that is not an ErrorLogModel is added as null by the 'as' cast.
            foreach (var item in this.lbAppErrorLogs.SelectedItems)
            {
                // add the items in the listbox to our list
                selectedItems.Add(item as ErrorLogModel);
            }
            return selectedItems;
        }

        private void SelectAllLogs(bool theSelectAll)
        {
            // If true is given, then we want to select "all logs"
            if (theSelectAll)
            {
                // This changes the list box selection, which is what GetSelectedItems later reads.
                this.lbAppErrorLogs.SelectAll();
            }
            // Else if false we are unselecting "all logs"
            else
            {
                this.lbAppErrorLogs.UnselectAll();
            }
        }

        private void ListBoxItem_OnKeyUp(object sender, KeyEventArgs e)
        {

        }

        private void ListBoxItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        public override async void OnSave(object theSender, RoutedEventArgs theArgs)
        {
        }
    }
}
