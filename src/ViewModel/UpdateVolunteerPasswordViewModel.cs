/*
 * Sets a new password for an existing volunteer. The two password boxes are reached only through
 * the four delegates the view assigns, so this model reads and clears them without keeping the
 * text. Saving first checks that both boxes match, then that the password is valid. Only then does
 * it send the volunteer with the new password to the controller.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace WelnoVo.ViewModel
{
    public class UpdateVolunteerPasswordViewModel : BaseViewModel
    {
        /// <summary>
        /// Getter and setter pairs for the password box and the confirmation box. Until the view
        /// sets them they are null, and every use goes through ?.Invoke.
        /// </summary>
        public Func<string> GetPassword;
        public Action<string> SetPassword;
        public Func<string> GetPasswordConfirm;
        public Action<string> SetPasswordConfirm;

        #region Properties

        public VolunteerModel Volunteer { get; }

        public string Title => $"New password for {Volunteer.FullVolunteerIdentifier} (8 letters and numbers):";

        /// <summary>
        /// A single typed character in either box counts as a change.
        /// </summary>
        public override bool HasChanges => !string.IsNullOrEmpty(GetPassword?.Invoke()) || !string.IsNullOrEmpty(GetPasswordConfirm?.Invoke());

        public IResult<VolunteerModel> Result { get; }

        #endregion Properties

        #region Construction

        public UpdateVolunteerPasswordViewModel(Window theWindow, string theTitle, VolunteerModel theVolunteer)
            : base(theWindow, theTitle)
        {
            Volunteer = new VolunteerModel(theVolunteer);
            Result = CommonFactory.Instance.CreateResultObject<VolunteerModel>();
        }

        #endregion Construction

        #region Methods

        /// <summary>
        /// Saves the new password if both boxes hold the same valid password
        /// </summary>
        public async Task SaveAsync(Action theCallback)
        {
            string password = GetPassword?.Invoke();

            // If neither getter is set, both sides are null and this check passes. The null
            // password then fails PasswordValidated.
            if (password != GetPasswordConfirm?.Invoke())
            {
                App.ShowMessageBox("Passwords Do Not Match", "The password and its confirmation are not the same.\n\nPlease re-enter and try again", MessageBoxImage.Error);
                // A mismatch clears only the confirmation box and keeps the first entry.
                SetPasswordConfirm?.Invoke(string.Empty);
                return;
            }

            if (!PasswordValidated(password))
            {
                // An invalid password clears both boxes, so the user starts over.
                SetPassword?.Invoke(string.Empty);
                SetPasswordConfirm?.Invoke(string.Empty);
                return;
            }

            Volunteer.Password = password;
            // IsNew is passed as false, so this always updates an existing volunteer. Any non-null
            // result counts as success.
            await SaveResultAsync(Result, false, () => VolunteerController.Instance.UpdatePasswordAsync(Volunteer), x => x != null, "Volunteer Password", Volunteer.FullVolunteerIdentifier, theCallback);
        }

        /// <summary>
        /// A volunteer's password is 8 letters and numbers; tells the user when it is not
        /// </summary>
        public static bool PasswordValidated(string thePassword)
        {
            // For example, "abc12345" passes, while "abc123" (six characters) or null fails and
            // shows the message below.
            if (thePassword?.Length == 8 && thePassword.IsAlphaNumericOnly())
                return true;

            App.ShowMessageBox("Invalid Password", "The password must be 8 characters long and cannot contain special characters.\n\nPlease re-enter and try again", MessageBoxImage.Error);
            return false;
        }

        #endregion Methods
    }
}
