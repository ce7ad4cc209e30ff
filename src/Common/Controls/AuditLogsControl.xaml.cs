/*
 * Lists audit logs in lbAuditLogs with an AuditLogsViewModel as DataContext. The control hands the
 * view model delegates that read the selected items and select or clear every item, plus handlers
 * for its update message and select-all events. Once content is rendered, it requests a maximized
 * window and then awaits InitAsync, logging any failure. The search box holds a "Search..."
 * placeholder that is cleared on typing or clicking and restored when the box empties.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Helpers;
using WelnoVo.Model;
using WelnoVo.ViewModel;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for AuditLogsControl.xaml
    /// </summary>
    public partial class AuditLogsControl : BaseUserControl
    {
        private AuditLogsViewModel myViewModel;

        public AuditLogsControl() : base("")
        {
            InitializeComponent();
            myViewModel = new AuditLogsViewModel(null, "Audit Logs");
            myViewModel.OnDisplayUpdateMessage += OnDisplayUpdateMessage;
            myViewModel.GetSelectedAuditLogs = GetSelectedItems;
            myViewModel.SelectAllLogs = SelectAllLogs;
            myViewModel.SelectUnselectAll += SelectUnselectAll;
            DataContext = myViewModel;

            StoryboardHelper.OnStoryboardCompleted += OnUpdateMessageCompleted;
            Unloaded += (s, e) => StoryboardHelper.OnStoryboardCompleted -= OnUpdateMessageCompleted;
        }

        public override void RefreshParentWindowSize()
        {
            // Only the maximized state is requested; no width or height is passed.
            SetWindowSize?.BeginInvoke(null, null, false, WindowState.Maximized, null, null);
        }

        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
            InitViewModel();

        }

        private async Task InitViewModel()
        {
            try
            {
                // StartNew queues the resize request as a task, and ConfigureAwait(false) lets
                // InitAsync continue away from the UI thread.
                await Task.Factory.StartNew(() =>
                {
                    RefreshParentWindowSize();
                }).ConfigureAwait(false);

                await myViewModel.InitAsync();
            }
            catch (Exception ex)
            {
                // A failure in either step is logged through App.LogError rather than passed to
                // the caller.
                App.LogError(ex, "Error loading the audit logs.", true);
            }
        }

        public void OnDisplayUpdateMessage(object theSender, RoutedEventArgs theArgs)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Panel.SetZIndex(LabelUpdateMessage, 99);
                StoryboardHelper.CreateStoryboard(this, LabelUpdateMessage, LabelUpdateMessage);
            });
        }

        private void OnUpdateMessageCompleted(object theSender, EventArgs theArgs)
        {
            Panel.SetZIndex(LabelUpdateMessage, 0);
        }

        private List<AuditLogModel> GetSelectedItems()
        {
            List<AuditLogModel> results = new List<AuditLogModel>();
            // SelectedItems is untyped, so each item is cast with as, and one that isn't an
            // AuditLogModel is added as null; an empty selection returns an empty list.
            foreach(var item in lbAuditLogs.SelectedItems)
            {
                results.Add(item as AuditLogModel);
            }

            return results;
        }

        private void SelectUnselectAll(object theSender, BoolChangedEventArgs theArgs)
        {
            if (theArgs.BoolValue)
            {
                lbAuditLogs.SelectAll();
            }
            else
            {
                lbAuditLogs.UnselectAll();
            }
        }

        private void SelectAllLogs(bool theSelectAll)
        {
            if (theSelectAll)
            {
                lbAuditLogs.SelectAll();
            }
            else
            {
                lbAuditLogs.UnselectAll();
            }
        }

        #region Events

        private void tbSearch_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A click clears the box only when it is empty or still shows the placeholder, so
            // typed search text survives the click.
            if (!string.IsNullOrEmpty(tbSearch.Text) && !tbSearch.Text.Contains("Search..."))
                return;

            tbSearch.Text = string.Empty;
        }

        private void tbSearch_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (string.IsNullOrEmpty(tbSearch.Text))
            {
                tbSearch.Text = "Search...";
                e.Handled = true;
            }
        }

        private void tbSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tab is let through, so moving focus out of the box leaves the placeholder in place.
            if (e.Key == Key.Tab)
                return;

            if (tbSearch.Text.Contains("Search..."))
                tbSearch.Text = string.Empty;
        }

        private void ListBoxItem_OnKeyUp(object sender, KeyEventArgs e)
        {
        }

        private void ListBoxItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion

        public override async void OnSave(object theSender, RoutedEventArgs theArgs)
        {
        }


    }
}
