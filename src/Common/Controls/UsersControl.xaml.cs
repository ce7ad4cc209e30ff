using WelnoVo.Model;
using WelnoVo.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for UsersControl.xaml
    /// </summary>
    public partial class UsersControl : BaseUserControl
    {
        #region Class Members

        private UsersViewModel myViewModel;

        #endregion /Class Members

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="UsersControl"/> class.
        /// </summary>
        public UsersControl() : base(string.Empty)
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Performs the UsersControl initialization.
        /// </summary>
        private void Init()
        {
            myViewModel = new UsersViewModel(null, string.Empty);
            DataContext = myViewModel;
            Registration();
        }

        /// <summary>
        /// Performs the UsersControl event registration.
        /// </summary>
        private void Registration()
        {
            // The view model pulls the current selection and pushes selection changes through
            // these callbacks instead of binding to the ListBox.
            myViewModel.GetSelectedUsers += GetSelectedUsers;
            myViewModel.OnSetSelectedItem += OnSetSelectedItem;
        }

        #endregion /Constructor

        #region Data Retrieval
        /// <summary>
        /// Returns an empty list when nothing is selected. Order follows lbUsers.SelectedItems, and
        /// each entry is a new UserModel built from the list item rather than the item itself.
        /// </summary>
        private List<UserModel> GetSelectedUsers()
        {
            var theSelectedUsers = new List<UserModel>();
            foreach (var theItem in lbUsers.SelectedItems)
            {
                theSelectedUsers.Add(new UserModel(theItem as UserModel));
            }
            return theSelectedUsers;
        }
        #endregion /Data Retrieval

        #region Control Event Handling

        /// <summary>
        /// Refresh the parent window size.
        /// </summary>
        public override void RefreshParentWindowSize()
        {
            SetWindowSize?.BeginInvoke(null, null, false, WindowState.Maximized, null, null);
        }

        /// <summary>
        /// Called when content is rendered.
        /// </summary>
        /// <param name="theSender">The event sender.</param>
        /// <param name="theArgs">The event args.</param>
        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
            RefreshParentWindowSize();
            // Focus goes to the search box after rendering so typing starts a search at once.
            tbSearchUsers.Focus();
        }


        /// <summary>
        /// Handles the GotFocus event of the TextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            textBox.SelectAll();
        }

        /// <summary>
        /// Handles the PreviewMouseLeftButtonUp event of the TextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void TextBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            textBox.SelectAll();
        }

        /// <summary>
        /// Handles the SelectedDateChanged event of the Birthdate control.
        /// Updates the age based on the new birthdate.
        /// </summary>
        /// <param name="theSender">The event sender.</param>
        /// <param name="eventArgs">The event args.</param>
        private void OnSelectedBirthdateChanged(object theSender, SelectionChangedEventArgs eventArgs)
        {
            myViewModel.UpdateAge();
        }  

        /// <summary>
        /// Handles the OnSetSelectedItem event of the view model.
        /// Assumes tuple is a (UserModel, index) pair and performs item selection and scrolling action.
        /// </summary>
        /// <param name="theSender">The sender.</param>
        /// <param name="theArgs">The instance containing the event data.</param>
        private void OnSetSelectedItem(object theSender, EventArgs theArgs)
        {
            // Invoke is synchronous, so the thread that raised OnSetSelectedItem waits until the
            // selection and scroll are applied.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // The view model is expected to pass a (UserModel, index) tuple as the sender.
                    // Anything else is ignored silently.
                    var theSelectedItem = theSender as Tuple<UserModel, int>;
                    if (theSelectedItem is null)
                    { 
                        return;
                    }
                    lbUsers.SelectedIndex = theSelectedItem.Item2;
                    // SelectedItem is assigned after SelectedIndex, so when the tuple's index and
                    // item disagree, the item decides the final selection.
                    lbUsers.SelectedItem = theSelectedItem.Item1; // set and traverse to the selected item in the ListBox
                    lbUsers.ScrollIntoView(theSelectedItem.Item1);
                }
                catch (Exception ex)
                {
                    // Failures are logged and swallowed so a stale index or item never propagates
                    // to the view model's caller.
                    App.LogError(ex, $"Error attempting to set selected user index {(theSender as Tuple<UserModel, int>)?.Item2}: {ex.Message}", false);
                }
            }));
        }

        #region Mouse Handlers

        /// <summary>
        /// Listboxs the item on key up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void ListBoxItem_OnKeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Listboxs the item on mouse up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void ListBoxItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        private void lbUsers_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking the list edits the current selection, same as Return in the search
            // box.
            myViewModel.ProcessCmdEditUser();           
        }

        private void tbSearchUsers_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Return opens the editor for the selection and is left unhandled.
            if (e.Key == Key.Return)
            {
                myViewModel.ProcessCmdEditUser();
            }
            else
            {
                // Every other key is marked handled here so no later key-up handler receives it.
                e.Handled = true;
            }
        }

        #endregion /Mouse Handlers

        #endregion /Control Event Handling

        #region Toolbar

        /// <summary>
        /// Save the current user information.
        /// </summary>
        /// <param name="theSender">The event sender.</param>
        /// <param name="theArgs">The event args.</param>
        public override void OnSave(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;
            // Passing true as the sender lets OnClose skip the unsaved-changes prompt after
            // saving.
            myViewModel.SaveAsync(() => OnClose(true, theArgs));
        }

        /// <summary>
        /// Close current user information.
        /// </summary>
        /// <param name="theSender">The event sender.</param>
        /// <param name="theArgs">The event args.</param>
        public override void OnClose(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;
            // Only the save path reports to SaveCallBack, and it passes null because this list has
            // no single result.
            if (theSender is true)
            {
                SaveCallBack?.Invoke(null, new EventArgs());
            }
            else if (!myViewModel.ConfirmCloseWithChanges())
            {
                // Declining the prompt keeps the control open.
                return;
            }
            base.OnClose(theSender, theArgs);
        }


        #endregion /Toolbar
    }
}
