/*
 * Code-behind for the window that adds or edits a client. The constructor builds an
 * AddEditClientViewModel from the client and callbacks, makes it the DataContext, selects the
 * starting tab and queues the building of the message-list columns. Mouse and key handlers on the
 * notes, messages, warnings, trespass, ban and check-in lists pass "View" or "Delete" commands to
 * helper objects reached through the view model's ViewModelHelperModerator, usually queued on the
 * dispatcher. Two view-model events change z-order: the update-message label is raised while its
 * storyboard plays, and the wait spinner takes an integer carried in the event's sender.
 */
namespace WelnoVo.View
{
    using Common.Controls;
    using Common.CustomAttributes;
    using Common.Enums;
    using Common.Helpers;
    using Common.Sorters;

    using Model;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    using ViewModel;

    /// <summary>
    /// Interaction logic for AddEditClientView.xaml
    /// </summary>
    public partial class AddEditClientView : Window
    {
        #region PrivateFields
        /// <summary>
        /// Created once in the constructor; every handler below reads it and its helper moderator
        /// without a null check.
        /// </summary>
        private AddEditClientViewModel myViewModel;
        #endregion

        #region PublicConstructors
        public AddEditClientView(ClientModelExtended theClient, Action<ClientModelExtended> theSaveCallback,
            Action closeCallBack = null, PartnerTabItem selectedPartnerTabItem = PartnerTabItem.GENERAL)
        {
            // Must run before the later steps, because they touch named elements such as tcTabs,
            // tbFirstName and lvClientMessages.
            this.InitializeComponent();

            this.myViewModel = new AddEditClientViewModel(this, App.ApplicationName, theClient, theSaveCallback,
                closeCallBack, selectedPartnerTabItem);
            this.DataContext = this.myViewModel;
            // The same tab value is also passed to the view model above, so the selected tab and
            // the view model start out agreeing.
            this.SetSelectedTabControlItem(selectedPartnerTabItem);
            this.BuildMessageColumnHeaders();

            this.myViewModel.OnDisplayUpdateMessage += this.OnDisplayUpdateMessage;

            this.tbFirstName.Focus();
            this.tbFirstName.SelectAll();

            // subscribe to storyboardhelper events
            StoryboardHelper.OnStoryboardCompleted += this.OnUpdateMessageCompleted;
            // OnStoryboardCompleted is a static event, so without this removal it would keep a
            // reference to the closed window and keep calling its handler.
            this.Closed += (s, e) => StoryboardHelper.OnStoryboardCompleted -= this.OnUpdateMessageCompleted;

            // subscribe to view model z-index events
            this.myViewModel.OnSetZIndex += this.OnSetZIndex;
        }
        #endregion

        #region PrivateMethods
        /// <summary>
        /// The enum value minus one is used as the tab index, so a value of 1 selects the first
        /// TabItem. A value of 0, or one past the tab count, gives an index outside the tab
        /// collection.
        /// </summary>
        private void SetSelectedTabControlItem(PartnerTabItem selectedPartnerTabItem)
        {
            ((TabItem) this.tcTabs.Items[(int)selectedPartnerTabItem - 1]).IsSelected = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // no-op
        }

        /// <summary>
        /// Selecting on focus handles keyboard entry. The mouse-up handler below repeats it because
        /// a click that gives focus would otherwise place the caret and drop the selection.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        private void TextBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        /// <summary>
        /// Displays the update message.
        /// </summary>
        /// <param name="theSender">The sender.</param>
        /// <param name="theArgs">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        public void OnDisplayUpdateMessage(object theSender, RoutedEventArgs theArgs)
        {
            // do this to show on as window is loading
            Application.Current.Dispatcher.BeginInvoke((Action) (() =>
            {
                // put the UpdateMessage element on top so the user can see it
                System.Windows.Controls.Panel.SetZIndex(this.LabelUpdateMessage, 99);

                // When this storyboard finishes, StoryboardHelper raises its static completion
                // event, which reaches OnUpdateMessageCompleted through the constructor's
                // subscription.
                StoryboardHelper.CreateStoryboard(this, this.LabelUpdateMessage, this.LabelUpdateMessage);
            }));
        }

        /// <summary>
        /// Called when [update message completed].
        /// </summary>
        /// <param name="theSender">The sender.</param>
        /// <param name="theArgs">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnUpdateMessageCompleted(object theSender, EventArgs theArgs)
        {
            // Puts the label back at 0 so it no longer covers other controls. This runs for any
            // completion raised through StoryboardHelper, not just this window's.
            Panel.SetZIndex(this.LabelUpdateMessage, 0);
        }

        private void OnSelectedBirthdateChanged(object theSender, SelectionChangedEventArgs eventArgs)
        {
            // Recomputes the age shown for the client whenever the birthdate selection changes.
            myViewModel.UpdateAge();
        }

        /// <summary>
        /// Sets the ZINDEX
        /// </summary>
        /// <param name="theSender">Custom value from passed in via EventHandler call</param>
        private void OnSetZIndex(object theSender, EventArgs theArgs)
        {
            // The z-index travels in the sender object, not in the args. For example, a sender of
            // 100 gives "100", which parses to 100.
            int zIndex;
            if (!int.TryParse(theSender?.ToString(), out zIndex))
            {
                // A null sender yields a null string, which TryParse rejects, so the spinner's
                // z-index is left unchanged.
                return;
            }

            // Invoke runs the change on the UI thread and blocks the raising thread until it is
            // done.
            Application.Current.Dispatcher.Invoke((Action)(() => Panel.SetZIndex(this.waitSpinner, zIndex)));
        }
        #endregion

        #region ClientNoteMethods
        private void ClientNoteItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only the second click of a double-click opens a note, and only if one is selected.
            // Any other click is left unhandled so normal list selection still happens.
            if (e.ClickCount != 2 || this.myViewModel.ViewModelHelperModerator.ViewModelHelperClientNotes
                .SelectedClientNote == null)
            {
                e.Handled = false;
                return;
            }

            // Queued, so the command runs after this mouse handler has returned.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.myViewModel.ViewModelHelperModerator.ViewModelHelperClientNotes.ProcessCmdNote("View");
            }));
        }

        private void ClientNoteItem_OnMouseDoubleClick(object sender, MouseButtonEventArgs args)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.myViewModel.ViewModelHelperModerator.ViewModelHelperClientNotes.ProcessCmdNote("View");
            }));
        }

        private void ClientNoteItem_OnKeyUp(object sender, KeyEventArgs e)
        {
            // While the view model is busy, the key is swallowed so neither Return nor Delete can
            // start a second command.
            if (this.myViewModel.ViewModelIsBusy)
            {
                e.Handled = true;
                return;
            }

            // Return opens the selected note. Delete, below, also needs a ClientID above zero, so
            // notes of a client without an ID cannot be deleted from the keyboard.
            if (e.Key == Key.Return && this.myViewModel.ViewModelHelperModerator.ViewModelHelperClientNotes
                .SelectedClientNote !=
                null)
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    this.myViewModel.ViewModelHelperModerator.ViewModelHelperClientNotes.ProcessCmdNote("View");
                }));
                e.Handled = true;
            }
            else if (e.Key == Key.Delete &&
                     this.myViewModel.ViewModelHelperModerator.ViewModelHelperClientNotes.SelectedClientNote != null &&
                     this.myViewModel.Client.ClientID > 0)
            {
                // Unlike "View", delete runs at once rather than being queued on the dispatcher.
                this.myViewModel.ViewModelHelperModerator.ViewModelHelperClientNotes.ProcessCmdNote("Delete");
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }
        #endregion

        #region Message Methods
        /// <summary>
        /// Each readable ClientMessageModel property marked with ColumnHeaderName becomes a column.
        /// Attributes are matched by comparing the attribute's full type name with the
        /// ColumnHeaderName type's name. The work is queued, so it runs after the constructor
        /// returns.
        /// </summary>
        protected void BuildMessageColumnHeaders()
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                GridView clientMessageGrid = new GridView();
                List<PropertyInfo> clientMessageProperties =
                    typeof(ClientMessageModel).GetProperties().Where(x => x.CanRead && x.CustomAttributes.Any(
                        y => Equals(y.AttributeType.FullName,
                            typeof(ColumnHeaderName).ToString()))).ToList();
                // Column order is set by CustomSort, not by the order in which reflection returns
                // the properties.
                clientMessageProperties.Sort(new CustomSort<PropertyInfo>());
                foreach (PropertyInfo prop in clientMessageProperties)
                {
                    string szHeaderName = ((ColumnHeaderName)prop.GetCustomAttribute(typeof(ColumnHeaderName)))
                        .HeaderName;
                    clientMessageGrid.Columns.Add(this.GetGridViewColumn(szHeaderName, prop));
                }

                clientMessageGrid.AllowsColumnReorder = true;
                this.lvClientMessages.View = clientMessageGrid;
            }));
        }

        /// <summary>
        /// Binds the column to the property by name and shows the attribute's header. It is
        /// virtual, so a subclass can supply different columns.
        /// </summary>
        protected virtual GridViewColumn GetGridViewColumn(string theHeaderName, PropertyInfo thePropInfo)
        {
            return new GridViewColumn
            {
                DisplayMemberBinding = new Binding(thePropInfo.Name),
                Header = theHeaderName
            };
        }

        private void ClientMessageItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Same rule as for notes: only a second click with a selected message opens it.
            if (e.ClickCount != 2 || this.myViewModel.ViewModelHelperModerator.ViewModelHelperClientMessaging
                .SelectedClientMessage == null)
            {
                e.Handled = false;
                return;
            }

            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.myViewModel.ViewModelHelperModerator.ViewModelHelperClientMessaging.ProcessCmdMessage("View");
            }));
        }

        private void ClientMessageItem_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.myViewModel.ViewModelHelperModerator.ViewModelHelperClientMessaging.ProcessCmdMessage("View");
            }));
        }

        private void ClientMessageItem_OnKeyUp(object sender, KeyEventArgs e)
        {
            // Same key rules as the notes list: swallowed while busy, Return opens, Delete needs a
            // selected message and a ClientID above zero.
            if (this.myViewModel.ViewModelIsBusy)
            {
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Return && this.myViewModel.ViewModelHelperModerator.ViewModelHelperClientMessaging
                .SelectedClientMessage !=
                null)
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    this.myViewModel.ViewModelHelperModerator.ViewModelHelperClientMessaging
                        .ProcessCmdMessage("View");
                }));
                e.Handled = true;
            }
            else if (e.Key == Key.Delete &&
                     this.myViewModel.ViewModelHelperModerator.ViewModelHelperClientMessaging
                         .SelectedClientMessage != null &&
                     this.myViewModel.Client.ClientID > 0)
            {
                this.myViewModel.ViewModelHelperModerator.ViewModelHelperClientMessaging
                    .ProcessCmdMessage("Delete");
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }
        #endregion

        /// <summary>
        /// This list and the three below open their item on any double-click; these handlers make
        /// no selection check before calling the helper.
        /// </summary>
        private void ClientVerbalWarningItem_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.myViewModel.ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings
                    .ProcessCmdVerbalWarning("View");
            }));
        }

        private void ClientTrespassedItem_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.myViewModel.ViewModelHelperModerator.ViewModelHelperTrespassedClients.ProcessCmdTrespassed(
                    "View");
            }));
        }

        private void ClientBannedItem_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.myViewModel.ViewModelHelperModerator.ViewModelHelperBannedClients.ProcessCmdBanned("View");
            }));
        }

        #region CheckInMethods
        private void ClientCheckInItem_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.myViewModel.ViewModelHelperModerator.ViewModelHelperClientCheckIns.ProcessCmdCheckIn("View");
            }));
        }
        #endregion CheckInMethods

        #region EtinicityMethods
        private void EthnicityInfo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // show definition
            System.Text.StringBuilder definition = new System.Text.StringBuilder();
            // The text is a fixed heading, then one "- Name: Description" entry per item in
            // App.Ethnicities, each followed by a blank line, then a source line. An empty
            // collection leaves only the heading and source.
            definition.AppendLine($"As defined by the National Institute of Health (NIH):").AppendLine();

            foreach (EthnicityModel item in App.Ethnicities)
            {
                definition.AppendLine($"- {item.Name}: {item.Description}").AppendLine();
            }

            definition.AppendLine($"Source: https://grants.nih.gov/grants/guide/notice-files/not-od-15-089.html");

            App.ShowMessageBox("Definitions for Racial and Ethnic Categories",
                definition.ToString(),
                MessageBoxImage.Asterisk,
                MessageBoxButton.OK);
        }
        #endregion EtinicityMethods

        /// <summary>
        /// Opens the check-in report popup with null for both remaining arguments, so nothing from
        /// this window's client is passed to it.
        /// </summary>
        public void labelViewAllCheckins_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            // show all checkins
            App.ShowPopup(Views.REPORTS, ReportType.CHECK_INS, null, null);
        }
    }
}
