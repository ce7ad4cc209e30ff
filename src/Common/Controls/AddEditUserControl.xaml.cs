using WelnoVo.Common.Enums;
using WelnoVo.Common.Helpers;
using WelnoVo.Model;
using WelnoVo.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for AddEditUserControl.xaml
    /// </summary>
    public partial class AddEditUserControl : BaseUserControl
    {
        #region Class Members

        private UserViewModel myViewModel;

        #endregion /Class Members

        #region Constructor
        /// <summary>Initializes a new instance of the <see cref="AddEditUserControl"/> class.</summary>
        /// <param name="theUser">The user.</param>
        public AddEditUserControl(UserModel theUser) : base(string.Empty)
        {
            InitializeComponent();
            myViewModel = new UserViewModel(null, "User", theUser);
            DataContext = myViewModel;
            Registration();
        }

        /// <summary>
        /// Performs the AddEditUserControl event registration.
        /// </summary>
        private void Registration()
        {
            myViewModel.OnDisplayUpdateMessage += OnDisplayUpdateMessage;
            // StoryboardHelper's event is static, so it holds this control. The Unloaded handler
            // removes it so a closed control is not kept alive or called back.
            StoryboardHelper.OnStoryboardCompleted += OnUpdateMessageCompleted;
            Unloaded += (s, e) => StoryboardHelper.OnStoryboardCompleted -= OnUpdateMessageCompleted;
        }

        #endregion /Constructor

        #region Control Event Handling

        /// <summary>
        /// Called when displaying update message animation.
        /// </summary>
        /// <param name="theSender">The event sender.</param>
        /// <param name="theArgs">The event args.</param>
        public void  OnDisplayUpdateMessage(object theSender, RoutedEventArgs theArgs)
        {
            // Queued on the application dispatcher so the label is touched on the UI thread
            // whichever thread raises the event. The call returns before the animation starts.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Lifts the label above sibling content while it animates.
                // OnUpdateMessageCompleted puts it back to 0.
                Panel.SetZIndex(LabelUpdateMessage, 99);
                StoryboardHelper.CreateStoryboard(this, LabelUpdateMessage, LabelUpdateMessage);
            }));
        }

        /// <summary>
        /// Called when update message animation is completed.
        /// </summary>
        /// <param name="theSender">The event sender.</param>
        /// <param name="theArgs">The event args.</param>
        private void OnUpdateMessageCompleted(object theSender, EventArgs theArgs)
        {
            // Runs for every storyboard completion raised through StoryboardHelper, not only this
            // control's, because the sender is not checked.
            Panel.SetZIndex(LabelUpdateMessage, 0);
        }


        /// <summary>
        /// Refresh the parent window size.
        /// </summary>
        public override void RefreshParentWindowSize()
        {
            // Asks the host to maximize the window. Nothing happens when no host has set
            // SetWindowSize.
            SetWindowSize?.BeginInvoke(null, null, false, WindowState.Maximized, null, null);
        }

        /// <summary>
        /// Called when content is rendered. This event is usually raised only once in a 
        /// window instance. This is because you usually show the window only once, and 
        /// it is not shown again until the window instance is closed and a new window 
        /// instance is open.
        /// </summary>
        /// <param name="theSender">The event sender.</param>
        /// <param name="theArgs">The event args.</param>
        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
            RefreshParentWindowSize();
        }

        /// <summary>
        /// Handles the GotFocus event of the TextBox control.
        /// Select all text in the TextBox control when it gets focus.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // A direct cast, so this handler may only be wired to TextBox elements; anything else
            // throws InvalidCastException.
            TextBox textBox = (TextBox)sender;
            textBox.SelectAll();
        }

        /// <summary>
        /// Handles the PreviewMouseLeftButtonUp event of the TextBox control.
        /// Select all text in the TextBox control when the user clicks on it.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void TextBox_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Selects everything again on click, so clicking never leaves a bare caret. It also
            // means a click cannot place the caret inside the text.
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
            // Age is recomputed on every birthdate selection change, including clearing it.
            myViewModel.UpdateAge();
        }

        #region Mouse Handlers

        /// <summary>
        /// Listboxs the item on key up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        private void ListBoxItem_OnKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        /// <summary>
        /// Listboxs the item on mouse up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void ListBoxItem_OnMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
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
            // Marks the routed event handled so it stops here.
            theArgs.Handled = true;
            // Passing true as the sender tells OnClose the close comes from a save, so it reports
            // the result instead of prompting.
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
            // "is true" matches only a boxed bool true, which OnSave passes after saving. Any
            // other sender with a Result other than NO_CHANGE also reports the result before
            // closing.
            if (theSender is true || myViewModel.Result.Status != ResultStatus.NO_CHANGE)
            {
                SaveCallBack?.Invoke(myViewModel.Result, new EventArgs());
            }
            else if (!myViewModel.ConfirmCloseWithChanges())
            {
                // Leaves without base.OnClose so the control stays open when the user declines to
                // close.
                return;
            }
            base.OnClose(theSender, theArgs);
        }

        #endregion /Toolbar
    }
}
