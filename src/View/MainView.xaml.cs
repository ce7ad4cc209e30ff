/*
 * Runs the main window: it builds a MainViewModel, sets it as the data context, places an
 * AdminToolsControl inside gridAdminTools, and subscribes handlers to view-model, application and
 * storyboard events. Most list-item handlers check the click count or key and whether an item is
 * selected, then pass a "View" or "Delete" command string to a helper reached through
 * ViewModelHelperModerator. "View" is queued through the dispatcher, while "Delete" runs at once.
 * The main search box swaps a placeholder string in and out of its text, and each of the four
 * mini-search handlers routes by TextBox name to one of five helpers. Closing the window removes
 * the application-level and storyboard subscriptions and then shows the login.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using WelnoVo.Common.Controls;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Helpers;
using WelnoVo.ViewModel;

namespace WelnoVo.View
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : Window
    {
        #region Private fields ---------------------------------------------------

        /// <summary>
        /// Created in Init and read by almost every handler below, so it must exist before
        /// RegisterEvents subscribes its methods and events.
        /// </summary>
        private MainViewModel myMainViewModel;

        /// Instance of other views
        private AdminToolsControl myAdminToolsControl;

        #endregion

        public MainView()
        {
            // This has to run before Init, because Init and SetOtherViews use XAML-named elements
            // such as gridAdminTools, which are null until the markup is loaded.
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// The order matters: the view model is built first (it gets this window and App.Version),
        /// then set as DataContext so bindings resolve against it, then child views are added, and
        /// event wiring comes last.
        /// </summary>
        void Init()
        {
            myMainViewModel = new MainViewModel(this, App.Version);

            this.DataContext = myMainViewModel;

            SetOtherViews();

            RegisterEvents();

        }

        /// <summary>
        /// App.NetworkStatusChangedEvent and StoryboardHelper.OnStoryboardCompleted are reached
        /// through type names, so they are static events. Those subscriptions keep this window and
        /// its view model reachable until UnregisterEvents removes them.
        /// </summary>
        private void RegisterEvents()
        {
            App.NetworkStatusChangedEvent += new EventHandler<NetworkStatusChangedEventArgs>(myMainViewModel.OnNetworkStatusChanged);
            myMainViewModel.UnselectAllClients += new EventHandler(UnselectAllClients);
            myMainViewModel.OnSetSelectedItem  += new EventHandler(OnSetSelectedItem);
            myMainViewModel.OnDisplayUpdateMessage += new RoutedEventHandler(OnDisplayUpdateMessage);
            StoryboardHelper.OnStoryboardCompleted += new EventHandler(OnUpdateMessageCompleted);
            // This is called only after the window's own handlers are attached, so any of the
            // events above that it raises already has a listener.
            myMainViewModel.RegisterPostInitDependencies();
        }

        private void SetOtherViews()
        {
            // The admin tools control is created once per window and becomes a child of
            // gridAdminTools in the visual tree.
            myAdminToolsControl = new AdminToolsControl();
            gridAdminTools.Children.Add(myAdminToolsControl);
        }

        /// <summary>
        /// Each line builds a new delegate, yet removal still works because delegate equality
        /// compares target and method. Only the two static-event subscriptions are removed here.
        /// </summary>
        private void UnregisterEvents()
        {
            App.NetworkStatusChangedEvent -= new EventHandler<NetworkStatusChangedEventArgs>(myMainViewModel.OnNetworkStatusChanged);
            StoryboardHelper.OnStoryboardCompleted -= new EventHandler(OnUpdateMessageCompleted);
        }

        /// <summary>
        /// The index to select arrives boxed in the sender rather than in the event args. For
        /// example, a boxed 3 selects row 3 and scrolls it into view, while null or any non-int
        /// sender falls back to row 0.
        /// </summary>
        private void OnSetSelectedItem(object theSender, EventArgs theArgs)
        {
            // Dispatcher.Invoke is synchronous, so the thread that raised the event waits until
            // the selection has been applied on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    lbClientSearchResults.SelectedIndex = (theSender as int?) ?? 0;
                    lbClientSearchResults.ScrollIntoView(lbClientSearchResults.SelectedItem);
                }
                catch (Exception theException)
                {
                    // The logged message repeats the same sender-to-index fallback, so it shows
                    // the index that was actually tried.
                    App.LogError(theException, $"Error attempting to set selected item index {((theSender as int?) ?? 0)}", false);
                }
            });
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Keyboard focus starts in the client search box once the window has loaded.
            tbSearchClients.Focus();
            
            btnRefreshAll.IsEnabled = true;

        }

        /// <summary>
        /// This clears the selection in all five side lists, so an earlier selection there does not
        /// stay highlighted next to a new client.
        /// </summary>
        private void UnselectAllClients(object theSender ,EventArgs theArgs)
        {
            // Setting SelectedIndex to -1 clears the single selected item.
            lbUnreadMessageItems.SelectedIndex = -1;
            lbClientVerbalWarningItems.SelectedIndex = -1;
            lbClientsTrespassedItems.SelectedIndex = -1;
            lbBanndClients.SelectedIndex = -1;
            lbClientsCheckedIn.SelectedIndex = -1;

            // UnselectAll also clears SelectedItems, which matters in case any of these lists
            // allows multiple selection.
            lbUnreadMessageItems.UnselectAll();
            lbClientVerbalWarningItems.UnselectAll();
            lbClientsTrespassedItems.UnselectAll();
            lbBanndClients.UnselectAll();
            lbClientsCheckedIn.UnselectAll();

        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The base closing logic runs first. After that the static subscriptions are removed
            // and the login is shown.
            base.OnClosing(e);
            UnregisterEvents();
            App.ShowLogin();
        }

        private void tbSearchClients_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Contains, rather than equality, means the box is cleared even if typed text was
            // appended to the placeholder, so a user would lose that text on click.
            if (string.IsNullOrEmpty(tbSearchClients.Text) ||
                tbSearchClients.Text.Contains("Search Client by ID or Name..."))
            {
                tbSearchClients.Text = string.Empty;
            }
        }

        private void tbSearchClients_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // This runs after the key has been processed. If the key emptied the box, for example
            // Backspace removing the last character, the placeholder is put back and the event is
            // marked handled.
            if (string.IsNullOrEmpty(tbSearchClients.Text))
            {
                tbSearchClients.Text = "Search Client by ID or Name...";
                e.Handled = true;
                return;
            }
        }

        private void tbSearchClients_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tab is let through unchanged, so moving focus with Tab does not wipe the
            // placeholder.
            if (e.Key == Key.Tab)
            {
                return;
            }

            // PreviewKeyDown tunnels before the text box inserts the typed character, so clearing
            // the placeholder here leaves only the new character. For example, typing "7" over the
            // placeholder gives "7".
            if (tbSearchClients.Text.Contains("Search Client by ID or Name..."))
            {
                tbSearchClients.Text = string.Empty;
                return;
            }
        }

        private void ClientSearchResultItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking a search result clears the side-list selections and switches to the general
            // client tab through TiClientGeneralIsSelected.
            UnselectAllClients(sender, e);
            myMainViewModel.TiClientGeneralIsSelected = true;
        }

        private void ClientSearchResultItem_OnKeyUp(object sender, KeyEventArgs e)
        {
        }

        private void tbSearchClients_LostFocus(object theSender, EventArgs theArgs)
        {
            // This checks the view model's SearchClientText rather than TextBox.Text, so the
            // decision follows the bound value.
            if (!string.IsNullOrEmpty(myMainViewModel.SearchClientText)) 
                return;

            // SkipSearch is true only while the placeholder is assigned and is reset right after,
            // so the flag covers just that one setter call.
            myMainViewModel.SkipSearch = true;
            myMainViewModel.SearchClientText = "Search Client by ID or Name...";
            myMainViewModel.SkipSearch = false;

        }

        private void ClientMessageItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Both a double-click and a selected message are needed. Otherwise the event is left
            // unhandled so it can keep routing.
            if (e.ClickCount != 2 ||
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientMessaging.SelectedClientMessage == null)
            {
                e.Handled = false;
                return;
            }

            // BeginInvoke queues the "View" command, so it runs after the current mouse event has
            // finished instead of inside it.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientMessaging.ProcessCmdMessage("View");
            }));

        }

        private void ClientMessageItem_OnKeyUp(object sender, KeyEventArgs e)
        {
            // While the view model is busy, every key is swallowed, so neither View nor Delete can
            // start a second operation.
            if (myMainViewModel.ViewModelIsBusy)
            {
                e.Handled = true;
                return;
            }

            // Return opens the selected message, queued the same way as a double-click.
            if (e.Key == Key.Return &&
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientMessaging.SelectedClientMessage != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientMessaging.ProcessCmdMessage("View");
                }));
                e.Handled = true;
                return;
            }

            // Delete needs a selected message and a selected search client whose ClientID is above
            // 0. With an ID of 0 the key falls through and is left unhandled.
            if (e.Key == Key.Delete &&
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientMessaging.SelectedClientMessage != null &&
                myMainViewModel.SelectedSearchClient.ClientID > 0)
            {
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientMessaging.ProcessCmdMessage("Delete");
                e.Handled = true;
                return;
            }

            // Keys other than Return and Delete, and keys whose conditions failed, keep routing.
            e.Handled = false;
        }

        private void UnreadMessageItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2)
            {
                e.Handled = false;
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
            }));
        }


        private void UnreadMessageItem_OnKeyUp(object sender, KeyEventArgs e)
        {

        }

        private void tbMiniSearch_MouseLeftButtonDown(object theSender, MouseButtonEventArgs theArgs)
        {
            // A sender that is not a TextBox is ignored.
            var myTextBox = theSender as TextBox;
            if (myTextBox == null) return;

            // Routing goes by the XAML name of the text box, and a name that matches no case does
            // nothing. Renaming a text box in markup requires the same change here and in the
            // three handlers below.
            switch (myTextBox.Name)
            {
                case "tbMiniSearchUnreadMessages":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientMessaging.TbMiniSearch_MouseLeftButtonDown(theSender, theArgs);
                    break;
                case "tbMiniSearchVerbalWarnings":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings.TbMiniSearch_MouseLeftButtonDown(theSender, theArgs);
                    break;
                case "tbMiniSearchTrespassed":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperTrespassedClients.TbMiniSearch_MouseLeftButtonDown(theSender, theArgs);
                    break;
                case "tbMiniSearchBanned":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperBannedClients.TbMiniSearch_MouseLeftButtonDown(theSender, theArgs);
                    break;
                case "tbMiniSearchCheckedIn":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientCheckIns.TbMiniSearch_MouseLeftButtonDown(theSender, theArgs);
                    break;
            }
        }

        /// <summary>
        /// This uses the same name-to-helper routing as the mouse handler above, here for key-up.
        /// </summary>
        private void tbMiniSearch_PreviewKeyUp(object theSender, KeyEventArgs theArgs)
        {
            var myTextBox = theSender as TextBox;
            if (myTextBox == null) return;

            switch (myTextBox.Name)
            {
                case "tbMiniSearchUnreadMessages":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientMessaging.TbMiniSearch_PreviewKeyUp(theSender, theArgs);
                    break;
                case "tbMiniSearchVerbalWarnings":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings.TbMiniSearch_PreviewKeyUp(theSender, theArgs);
                    break;
                case "tbMiniSearchTrespassed":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperTrespassedClients.TbMiniSearch_PreviewKeyUp(theSender, theArgs);
                    break;
                case "tbMiniSearchBanned":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperBannedClients.TbMiniSearch_PreviewKeyUp(theSender, theArgs);
                    break;
                case "tbMiniSearchCheckedIn":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientCheckIns.TbMiniSearch_PreviewKeyUp(theSender, theArgs);
                    break;
            }
        }

        /// <summary>
        /// This uses the same routing for preview key-down, so each helper sees keys before its
        /// text box does.
        /// </summary>
        private void tbMiniSearch_PreviewKeyDown(object theSender, KeyEventArgs theArgs)
        {
            var myTextBox = theSender as TextBox;
            if (myTextBox == null) return;

            switch (myTextBox.Name)
            {
                case "tbMiniSearchUnreadMessages":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientMessaging.TbMiniSearch_PreviewKeyDown(theSender, theArgs);
                    break;
                case "tbMiniSearchVerbalWarnings":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings.TbMiniSearch_PreviewKeyDown(theSender, theArgs);
                    break;
                case "tbMiniSearchTrespassed":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperTrespassedClients.TbMiniSearch_PreviewKeyDown(theSender, theArgs);
                    break;
                case "tbMiniSearchBanned":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperBannedClients.TbMiniSearch_PreviewKeyDown(theSender, theArgs);
                    break;
                case "tbMiniSearchCheckedIn":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientCheckIns.TbMiniSearch_PreviewKeyDown(theSender, theArgs);
                    break;
            }
        }

        /// <summary>
        /// This uses the same routing for lost focus, leaving each helper to handle its own text
        /// box.
        /// </summary>
        private void tbMiniSearch_LostFocus(object theSender, EventArgs theArgs)
        {
            var myTextBox = theSender as TextBox;
            if (myTextBox == null) return;

            switch (myTextBox.Name)
            {
                case "tbMiniSearchUnreadMessages":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientMessaging.TbMiniSearch_LostFocus(theSender, theArgs);
                    break;
                case "tbMiniSearchVerbalWarnings":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings.TbMiniSearch_LostFocus(theSender, theArgs);
                    break;
                case "tbMiniSearchTrespassed":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperTrespassedClients.TbMiniSearch_LostFocus(theSender, theArgs);
                    break;
                case "tbMiniSearchBanned":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperBannedClients.TbMiniSearch_LostFocus(theSender, theArgs);
                    break;
                case "tbMiniSearchCheckedIn":
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientCheckIns.TbMiniSearch_LostFocus(theSender, theArgs);
                    break;
            }
        }

        private void BannedClientItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2)
            {
                e.Handled = false;
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
            }));
        }

        private void BannedClientItem_OnKeyUp(object sender, KeyEventArgs e)
        {

        }

        private void TrespassedClientItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2)
            {
                e.Handled = false;
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
            }));
        }

        private void TrespassedClientItem_OnKeyUp(object sender, KeyEventArgs e)
        {

        }

        private void ClientVerbalWarningItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2)
            {
                e.Handled = false;
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
            }));
        }

        private void ClientVerbalWarningItem_OnKeyUp(object sender, KeyEventArgs e)
        {

        }

        private void VerbalWarningItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // This matches the message double-click, but it checks the verbal-warnings helper's
            // own selection.
            if (e.ClickCount != 2 ||
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings.SelectedClientVerbalWarning == null)
            {
                e.Handled = false;
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The null-conditional operator means a missing helper makes the queued action do
                // nothing instead of throwing.
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings?.ProcessCmdVerbalWarning("View");
            }));
        }

        private void VerbalWarningItem_OnKeyUp(object sender, KeyEventArgs e)
        {
            if (myMainViewModel.ViewModelIsBusy)
            {
                e.Handled = true;
                return;
            }

            // If the helper is null, ?. makes the whole comparison null, which compares as false
            // when tested against null, so Return falls through.
            if (e.Key == Key.Return &&
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings?.SelectedClientVerbalWarning != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings?.ProcessCmdVerbalWarning("View");
                }));
                e.Handled = true;
                return;
            }

            // Unlike messages and notes, Delete here checks the selected warning's own ClientID.
            // The lifted comparison null > 0 is false, so a missing helper blocks the delete.
            if (e.Key == Key.Delete &&
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings?.SelectedClientVerbalWarning != null &&
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings?.SelectedClientVerbalWarning.ClientID > 0)
            {
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings?.ProcessCmdVerbalWarning("Delete");
                e.Handled = true;
                return;
            }

            // Keys that match neither branch are passed on to other handlers.
            e.Handled = false;


        }

        private void ClientsCheckedInItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void ClientsCheckedInItem_OnKeyUp(object sender, KeyEventArgs e)
        {

        }

        private void ClientCheckInItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A double-click opens the selected check-in only when the check-ins helper has a
            // selection.
            if (e.ClickCount != 2 ||
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientCheckIns.SelectedClientCheckInItem == null)
            {
                e.Handled = false;
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientCheckIns?.ProcessCmdCheckIn("View");
            }));
        }

        private void ClientCheckInItem_OnKeyUp(object sender, KeyEventArgs e)
        {
            if (myMainViewModel.ViewModelIsBusy)
            {
                e.Handled = true;
                return;
            }

            // Return with a selected check-in queues "View" through the dispatcher, like the
            // double-click path.
            if (e.Key == Key.Return &&
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientCheckIns?.SelectedClientCheckInItem != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientCheckIns?.ProcessCmdCheckIn("View");
                }));
                e.Handled = true;
                return;
            }

            // As with verbal warnings, Delete checks the selected check-in's own ClientID above 0.
            // A null helper or a null selection blocks it through the lifted comparison.
            if (e.Key == Key.Delete &&
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientCheckIns?.SelectedClientCheckInItem != null &&
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientCheckIns?.SelectedClientCheckInItem.ClientID > 0)
            {
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientCheckIns?.ProcessCmdCheckIn("Delete");
                e.Handled = true;
                return;
            }

            e.Handled = false;
        }

        private void ClientNoteItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A double-click on a note needs a selected note. Here the helper is accessed without
            // ?., so a null helper would throw instead of being skipped.
            if (e.ClickCount != 2 ||
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientNotes.SelectedClientNote == null)
            {
                e.Handled = false;
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientNotes.ProcessCmdNote("View");
            }));
        }

        private void ClientNoteItem_OnKeyUp(object sender, KeyEventArgs e)
        {
            // While the view model is busy, keys are swallowed in the same way as in the other
            // item lists.
            if (myMainViewModel.ViewModelIsBusy)
            {
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Return &&
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientNotes.SelectedClientNote != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientNotes.ProcessCmdNote("View");
                }));
                e.Handled = true;
                return;
            }

            // Like messages, a note delete is gated on the selected search client's ClientID, not
            // on an ID inside the note.
            if (e.Key == Key.Delete &&
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientNotes.SelectedClientNote != null &&
                myMainViewModel.SelectedSearchClient.ClientID > 0)
            {
                myMainViewModel.ViewModelHelperModerator.ViewModelHelperClientNotes.ProcessCmdNote("Delete");
                e.Handled = true;
                return;
            }

            e.Handled = false;
        }

        private void ListBoxItem_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        

        public void OnDisplayUpdateMessage(object theSender, RoutedEventArgs theArgs)
        {
            // The work is queued on the UI dispatcher, so the view model can raise this event from
            // any thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The label text changes only when the sender is a BaseViewModel. Any other sender
                // still replays the animation with the label's existing content.
                var myVM = theSender as BaseViewModel;
                if (null != myVM)
                    LabelUpdateMessage.Content = myVM.UpdateMessage;
                // Z-index 99 lifts the label above its siblings while the storyboard plays, and
                // OnUpdateMessageCompleted puts it back to 0.
                Panel.SetZIndex(LabelUpdateMessage, 99);
                StoryboardHelper.CreateStoryboard(this, LabelUpdateMessage, LabelUpdateMessage);
            }));
        }

        private void OnUpdateMessageCompleted(object theSender, EventArgs theArgs)
        {
            // This runs whenever StoryboardHelper raises OnStoryboardCompleted, and it returns the
            // update label to the base layer.
            Panel.SetZIndex(LabelUpdateMessage, 0);
        }

        /// <summary>
        /// Double-clicking a search result opens the edit flow for the selected client through the
        /// view model.
        /// </summary>
        private void lbClientSearchResults_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            myMainViewModel.ProcessCmdEditClient();
        }
    }
}
