/*
 * Backs the popup that adds or edits one user. The view binds to a UserModel built from the given
 * user. The given user is kept to detect changes and to describe the user on save. A user whose
 * UserID is zero or less is added, otherwise updated. Either way, the PIN, first name and last
 * name must be filled in first.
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
    public class UserViewModel : BaseViewModel
    {
        #region Class Members

        // Used to track changes
        private UserModel myOriginalUser;

        #endregion /Class Members

        #region Properties

        /// <summary>
        /// Compares the edited user with the user passed to the constructor.
        /// </summary>
        public override bool HasChanges => !User.NonHashEquals(myOriginalUser);

        /// <summary>
        /// The entered/edited user
        /// </summary>
        public UserModel User { get; }

        /// <summary>
        /// A new user has no identifier yet, so the title falls back to "New User".
        /// </summary>
        public string Title => IsNew ? "New User" : User.FullUserIdentifier;

        public DateTime? Birthdate
        {
            get => User.Birthdate;
            set
            {
                User.Birthdate = value;
                // Age is derived from Birthdate, so setting the date here also raises Age.
                UpdateAge();
            }
        }

        public string Age => User.Birthdate.GetAgeDisplayFormatted(displayFormat: "{0} years old{1}", futureDateText: string.Empty);

        private bool IsNew => User.UserID <= 0;

        public IResult<UserModel> Result { get; }

        #endregion /Properties

        #region Constructor

        public UserViewModel(Window theWindow, string theTitle, UserModel theUser)
            : base(theWindow, theTitle)
        {
            myOriginalUser = theUser;
            User = new UserModel(theUser);
            Result = CommonFactory.Instance.CreateResultObject<UserModel>();
        }

        #endregion /Constructor

        #region Methods

        public void UpdateAge()
        {
            OnPropertyChanged(nameof(Age));
        }

        /// <summary>
        /// Saves the user if the PIN and the names are filled in
        /// </summary>
        public async Task SaveAsync(Action theCallback)
        {
            // Only null or empty strings are refused, so a value of spaces passes.
            if (string.IsNullOrEmpty(User.Pin) || string.IsNullOrEmpty(User.FirstName) || string.IsNullOrEmpty(User.LastName))
            {
                App.ShowMessageBox("Required Data Missing", "Oops, it looks like one or more of the following fields are missing data.\n\n\t- Pin\n\t- First Name\n\t- Last Name\n\nUser not saved.", MessageBoxImage.Information);
                return;
            }

            // The save counts as successful only when the returned user has a UserID above zero.
            await SaveResultAsync(Result, IsNew, () => IsNew ? SystemDataController.Instance.AddUserAsync(User) : SystemDataController.Instance.UpdateUserAsync(User),
                x => x?.UserID > 0, "User", myOriginalUser.ToString(), theCallback);
        }

        #endregion /Methods
    }
}
