/*
 * Code-behind for the main window. It creates a MainViewModelV3 as the data context and attaches
 * handlers to App, StoryboardHelper and view-model events. It passes search-box keys and
 * result-list clicks to the view model, and most hamburger-menu clicks to App.ShowPopup with a
 * view constant and an optional argument. When the view model raises OnDisplayUpdateMessage, an
 * update label is raised and animated, and the storyboard's completion lowers it again. Closing
 * the window detaches the App and StoryboardHelper handlers and then shows the login screen.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WelnoVo.Common.Controls;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Helpers;
using WelnoVo.Model;
using WelnoVo.ViewModel;
using Clipboard = System.Windows.Clipboard;
using MenuItem = System.Windows.Controls.MenuItem;
using Image = System.Windows.Controls.Image;
using ListBox = System.Windows.Controls.ListBox;
using ListView = System.Windows.Controls.ListView;

namespace WelnoVo.View.V3
{
    public partial class MainWindow
    {
        /// <summary>
        /// Assigned in Init from the constructor; every handler below dereferences it, so none can
        /// run before Init has finished.
        /// </summary>
        private MainViewModelV3 _viewModel;

        public MainWindow()
        {
            InitializeComponent();
            // Runs after InitializeComponent so that named elements such as LabelUpdateMessage and
            // waitSpinner already exist when events start arriving.
            Init();
        }

        private void Init()
        {
            // The view model receives the window itself along with App.Version.
            _viewModel = new MainViewModelV3(this, App.Version);
            DataContext = _viewModel;

            RegisterEvents();
        }

        private void RegisterEvents()
        {
            // App and StoryboardHelper expose static events, so they keep this window's handlers
            // until UnregisterEvents removes them on closing.
            App.NetworkStatusChangedEvent += _viewModel.OnNetworkStatusChanged;
            _viewModel.OnDisplayUpdateMessage += OnDisplayUpdateMessage;
            StoryboardHelper.OnStoryboardCompleted += OnUpdateMessageCompleted;

            // Called only after the handlers above are attached.
            _viewModel.RegisterPostInitDependencies();
        }

        private void UnregisterEvents()
        {
            App.NetworkStatusChangedEvent -= _viewModel.OnNetworkStatusChanged;
            StoryboardHelper.OnStoryboardCompleted -= OnUpdateMessageCompleted;
        }

        #region Search Tools

        private void tbSearchClients_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) { }

        private void tbSearchClients_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Restores the placeholder once a key release leaves the box empty, for example after
            // backspacing over the last character.
            if (string.IsNullOrEmpty(tbSearchClients.Text))
            {
                tbSearchClients.Text    = "Search Client by ID or Name...";
                e.Handled               = true;
                return;
            }
        }

        private void tbSearchClients_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tab passes through untouched, so focus can move away without clearing the
            // placeholder.
            if(e.Key == Key.Tab) return;

            // While the placeholder shows, the first other key only clears the box and returns, so
            // a Return pressed here clears the text without starting a search.
            if (tbSearchClients.Text.Contains("Search Client by ID or Name..."))
            {
                tbSearchClients.Text = string.Empty;
                return;
            }

            // Return searches with whatever text is currently in the box.
            if (e.Key == Key.Return) _viewModel.SearchClients();
        }
 
        private void ClientSearchResultItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
          
        }

        private void ClientSearchResultItem_OnKeyUp(object sender, KeyEventArgs e) { }

        private void tbSearchClients_LostFocus(object theSender, EventArgs theArgs)
        {
            
        }

        #endregion SearchTools

        private void OnClientsLoaded_EventHandler(object theSender, EventArgs theArgs)
        {
            
        }

        #region WelnoVo Events

        public void OnDisplayUpdateMessage(object theSender, RoutedEventArgs theArgs)
        {
            // BeginInvoke queues the work on the UI dispatcher and returns at once, so the view
            // model may raise this event from any thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Z-index 99 lifts the label above its sibling panel children while it animates;
                // OnUpdateMessageCompleted puts it back to 0.
                Panel.SetZIndex(LabelUpdateMessage, 99);
                StoryboardHelper.CreateStoryboard(this, LabelUpdateMessage, LabelUpdateMessage);
            }));
        }

        private void OnUpdateMessageCompleted(object theSender, EventArgs theArgs)
        {
            Panel.SetZIndex(LabelUpdateMessage, 0);
        }

        private void OnSetZIndex(object theSender, EventArgs theArgs)
        {
            // The z-index travels in the sender's string form: a sender of 5 or "5" yields 5,
            // while a null or non-numeric sender returns with no change.
            if (!int.TryParse(theSender?.ToString(), out int zIndex)) return;

            // Invoke blocks until the spinner's z-index has been set on the UI thread.
            Application.Current.Dispatcher.Invoke(() => Panel.SetZIndex(waitSpinner, zIndex));
        }

        #endregion

        #region UI Events

        private void ListBoxItem_LostFocus(object sender, RoutedEventArgs e)
        {
           
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
           
        }

        private void lbClientSearchResults_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking a result and pressing Return in the result list both open the same
            // edit path.
            _viewModel.ProcessCmdEditClient();
        }

        private void lvClientSearchResult_PreviewKeyDown(object sender, KeyEventArgs args)
        {
            if (args.Key != Key.Return) return;

            _viewModel.ProcessCmdEditClient();
        }

        private void Button_ClickClientDetails(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps a single child in the area, which then shows the currently
            // selected search client.
            gridSelectedClientView.Children.Clear();
            gridSelectedClientView.Children.Add(new ClientDetailsControl(_viewModel.SelectedSearchClient));
        }

        private void Button_ClickClientContacts(object sender, RoutedEventArgs e)
        {
            gridSelectedClientView.Children.Clear();
        }

        private void cbByNickname_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;

            _viewModel.SearchClients();
        }

        #endregion UI Events

        #region HamburgerMenu Events

        public void miUnreadClientMessages_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            App.ShowPopup(Views.CLIENT_MESSAGES);
        }

        public void miReports_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            App.ShowPopup(Views.REPORTS, ReportType.CLIENTS);
        }

        public void miCheckIns_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            App.ShowPopup(Views.REPORTS, ReportType.CHECK_INS);
        }

        public void miAddNewClient_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            // Adding a client goes through the view model's menu command with a tab constant
            // instead of a popup.
            _viewModel.CmdBtnMenu.Execute(Common.Constants.Tabs.ADDNEWCLIENT);
        }

        public void miDonors_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            App.ShowPopup(Views.DONORS);
        }

        public void miDonationsAdd_PreviewMouseLeftButtonup(object sender, MouseButtonEventArgs args)
        {
            // A single DateTime.Now value is shared, so DonationDate and CreateDate are identical;
            // the popup receives it paired with a new, empty DonorModel.
            var aDate = DateTime.Now;
            var donation = new DonationModel
            {
                DonationDate = aDate,
                CreateDate = aDate
            };
            App.ShowPopup(Views.DONATION, Tuple.Create(new DonorModel(), donation));
        }

        public void miDonationsView_PreviewMouseLeftButtonup(object sender, MouseButtonEventArgs args)
        {
            App.ShowPopup(Views.REPORTS, ReportType.DONATIONS);
        }

        public void miUsers_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            App.ShowPopup(Views.MANAGE_USERS);
        }

        public void miVolunteers_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            App.ShowPopup(Views.VOLUNTEERS);
        }

        public void miErrorLogs_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            App.ShowPopup(Views.APPLICATION_ERROR_LOGS);
        }

        public void miAuditLogs_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            App.ShowPopup(Views.AUDIT_LOGS);
        }

        public void miCheckForUpdates_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            Common.Utilities.Updater.Instance.UpgradeSystemAsync(true);
        }

        public void miSystemSettings_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            App.ShowPopup(Views.SYSTEM_SETTINGS);
        }

        public void miLogOut_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            _viewModel.CloseWindow();
        }

        public void miExit_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            App.CloseApp(string.Empty, 0);
        }

        private void gridSystemInfoFooter_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Right-clicking the footer copies one space-separated line of the session values; an
            // empty value leaves two adjacent spaces in the line.
            Clipboard.SetText($"{_viewModel.DeviceDescription} {_viewModel.SystemID} {_viewModel.SessionID} {_viewModel.Username} {_viewModel.UserID} {_viewModel.IsAdmin} {_viewModel.ConnectionStatus}");
        }

        #endregion HamburgerMenu Events

        #region Window Override Events

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The base Closing event is raised first; e.Cancel is not checked, so the cleanup and
            // the login screen follow in every case.
            base.OnClosing(e);

            UnregisterEvents();
            // Runs after the handlers are detached, so the closing window stops receiving App
            // network and storyboard events before the login screen opens.
            App.ShowLogin();
        }

        #endregion Window Override Events
    }
}
