/*
 * Changes a volunteer's password through UpdateVolunteerPasswordViewModel. A PasswordBox's
 * Password is not a bindable dependency property, so the control gives the view model getter and
 * setter delegates for both password boxes instead of data binding. Save and close follow the same
 * pattern as the other editors: the save callback closes with true as sender, which reports the
 * view model's result to the host. A cancel with no change needs the user's confirmation before
 * the base close runs.
 */
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Interfaces;
using WelnoVo.Model;
using WelnoVo.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for UpdateVolunteerPasswordControl.xaml
    /// </summary>
    public partial class UpdateVolunteerPasswordControl : BaseUserControl
    {
        #region Fields

        private UpdateVolunteerPasswordViewModel myViewModel;

        #endregion

        #region Constructors

        public UpdateVolunteerPasswordControl(VolunteerModel theVolunteer)
            : base("")
        {
            InitializeComponent();
            myViewModel = new UpdateVolunteerPasswordViewModel(null, "Update Password", theVolunteer);
            this.DataContext = myViewModel;
            // Must run after InitializeComponent, because the delegates read pwBox and
            // pwBoxConfirm, which exist only once the XAML is loaded.
            Registration();
        }

        private void Registration()
        {
            // The view model reads and writes both boxes only through these four delegates.
            myViewModel.GetPassword = GetPassword;
            myViewModel.SetPassword = SetPassword;
            myViewModel.GetPasswordConfirm = GetPasswordConfirm;
            myViewModel.SetPasswordConfirm = SetPasswordConfirm;
        }

        private string GetPassword()
        {
            return pwBox.Password;
        }

        private void SetPassword(string thePassword)
        {
            pwBox.Password = thePassword;
        }

        private string GetPasswordConfirm()
        {
            return pwBoxConfirm.Password;
        }

        private void SetPasswordConfirm(string thePassword)
        {
            pwBoxConfirm.Password = thePassword;
        }

        #endregion

        #region Methods

        public override void RefreshParentWindowSize()
        {
            // A fixed 500 by 300 window; unlike the other controls this invokes SetWindowSize
            // directly, so it must not be null here.
            SetWindowSize(500, 300, false, WindowState.Normal);
        }

        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
            RefreshParentWindowSize();
        }

        public override void OnSave(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;

            // OnClose with sender true runs only when the view model invokes the callback after
            // its save.
            myViewModel.SaveAsync(() => OnClose(true, theArgs));
        }

        public override void OnClose(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;

            // Either a save-driven close or a changed result status passes the result to
            // SaveCallBack and then closes.
            if (theSender is true || myViewModel.Result.Status != ResultStatus.NO_CHANGE)
            {
                SaveCallBack?.Invoke(myViewModel.Result, new EventArgs());
            }
            else if (!myViewModel.ConfirmCloseWithChanges())
            {
                // Declining the confirmation keeps the dialog open and skips the base close.
                return;
            }

            base.OnClose(theSender, theArgs);
        }

        #endregion
    }
}
