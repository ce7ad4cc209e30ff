/*
 * Backs a login window with bindable properties for its title, validation text, pin-error
 * visibility, product key, register button and test-mode toggle, plus login and register commands.
 * The login command runs LoginAsync, which checks the license, then either logs in a fixed test
 * user or checks system expiry and the pin through SystemDataController. Every failed attempt
 * writes a numbered audit entry, shows the pin error, stops the spinner and closes the popup. The
 * register command opens a registration popup, and its result refreshes the product key and
 * register button and then loads system type data.
 */
using WelnoVo.Model;

using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WelnoVo.Common.Enums;
using WelnoVo.Common;
using System.Windows.Input;
using WelnoVo.Common.Controllers;

namespace WelnoVo.ViewModel
{
    public class LoginViewModel : BaseViewModel
    {

        /// <summary>
        /// Counts failed attempts for this view model only, and is used just to number audit
        /// entries.
        /// </summary>
        private int myLoginAttemptCount;
        private string myValidationMsg;
        private Visibility myPinValidationVisibility;
        private string myProductKey;

        private ICommand myCmdLogin;
        private ICommand myCmdRegister;

        public string LoginTitle =>  App.ApplicationName;
        public string ValidationMsg
        {
            get => myValidationMsg;
            set
            {
                myValidationMsg = value;
                OnPropertyChanged("ValidationMsg");
            }
        }

        public string WindowIcon => "../Images/welnovo_icon.ic";

        public string BgImageSource => string.Empty;

        public Visibility PinValidationVisibility
        {
            get => myPinValidationVisibility;
            set
            {
                myPinValidationVisibility = value;
                OnPropertyChanged("PinValidationVisibility");
            }
        }

        /// <summary>
        /// ToLower makes the check case-insensitive, so "DEV" or "Dev" also show the test-mode
        /// control.
        /// </summary>
        public Visibility ShowTestModeControl => App.BuildMode.ToLower().Equals("dev") ? Visibility.Visible : Visibility.Collapsed;

        public bool UseTestData
        {
            get => App.UseTestData;
            set
            {
                App.UseTestData = value;
                OnPropertyChanged("UseTestData");
            }
        }

        

        public string ProductKey
        {
            get => myProductKey;
            set
            {
                myProductKey = value;
                OnPropertyChanged("ProductKey");
            }
        }

        /// <summary>
        /// An empty SystemID means the product is unregistered, so only then is the register button
        /// shown; Hidden keeps its layout space.
        /// </summary>
        public Visibility RegisterVisibility => App.AppConfig.SystemID.Equals(Guid.Empty) ? Visibility.Visible : Visibility.Hidden;

        public string Password { get; set; }

        public ICommand CmdLogin
        {
            // Created on first access and cached, so bindings share one command unless the setter
            // replaces it.
            get => myCmdLogin ?? (myCmdLogin = new Updater<PasswordBox>(x => ProcessCommandLogin(x)));
            set => myCmdLogin = value;
        }

        public ICommand CmdRegister
        {
            // The PasswordBox parameter is ignored; registration needs no input from the window.
            get => myCmdRegister ?? (myCmdRegister = new Updater<PasswordBox>(x => ProcessCommandRegister()));
            set => myCmdRegister = value;
        }

        public LoginViewModel(Window theWindow, string theWindowTitle) : base(theWindow, theWindowTitle)
        {
            StandardInitialize();
        }

        #region Standard UI functions

        private void StandardInitialize()
        {
            StartStopWaitSpinner(false);
           
            // The pin error stays hidden until the first failed attempt.
            PinValidationVisibility = Visibility.Hidden;
            SetProductKey();
        }

        private void SetProductKey()
        {
            ProductKey = App.AppConfig.SystemID.ToString();
        }

        public void ProcessCommandRegister()
        {
            App.ShowPopup(Views.PRODUCT_REGISTRATION, null, OnProductRegistrationResult, null);
        }

        private void ProductRegistrationResult(object theObject)
        {
            ProductKey = App.AppConfig.SystemID.ToString();
            // RegisterVisibility is computed from SystemID and has no setter, so the change is
            // announced by hand.
            OnPropertyChanged("RegisterVisibility");
            App.LoadSystemTypeData(OnTypesLoaded);
        }

        

        private void LoadTypes()
        {
            App.InitializeSystemData = false;
            App.ShowPopup(Views.LOADING_TYPES_POPUP, null, OnTypesLoaded, null);
        }

        private void TypesLoaded(object theResult)
        {
        }

        private async void ProcessCommandLogin(PasswordBox thePasswordBox)
        {
            // A false result covers a missing license, an expired system, an empty pin, an unknown
            // pin and a failed lookup.
            if (!await LoginAsync(thePasswordBox).ConfigureAwait(false))
                App.ClosePopup();
        }

        private async Task<bool> LoginAsync(PasswordBox thePasswordBox)
        {
            StartStopWaitSpinner(true);

            // The license check comes first, so without a SystemID no credentials are examined.
            if (App.AppConfig.SystemID.Equals(Guid.Empty))
            {
                ValidationMsg = "Invalid License";
                InvalidLogin();
                return false;
            }

            // Test mode skips both the expiry check and the pin lookup and logs in a fixed user.
            if (App.UseTestData)
            {
                App.LoginSuccessful(new UserModel
                {
                    UserID = 99,
                    Username = "TestUser",
                    FirstName = "Test",
                    LastName = "User99"
                });

                return true;
            }

            var theUserModel = await ValidateLogin(thePasswordBox).ConfigureAwait(false);

            if (theUserModel != null)
            {
                App.LoginSuccessful(theUserModel);
                return true;
            }

            InvalidLogin();
            return false;
        }

        private void InvalidLogin()
        {
            // Pre-increment numbers the first failure as #1, the second as #2, and so on.
            App.AddAuditEntry("Invalid Login", $"[Attempt #{++myLoginAttemptCount}]");

            PinValidationVisibility = Visibility.Visible;
            StartStopWaitSpinner(false);
        }

        private async Task<UserModel> ValidateLogin(PasswordBox thePasswordBox)
        {
            // Expiry is checked before the pin, so an expired system rejects every pin.
            if (await SystemDataController.Instance.CheckSystemExpired())
            {
                ValidationMsg = "Disabled";
                return null;
            }

            if (!IsPasswordValid(thePasswordBox))
            {
                ValidationMsg = "Invalid Pin";
                // Clears the rejected input and returns focus so the user can retype at once.
                thePasswordBox.Password = string.Empty;
                thePasswordBox.Focus();
                return null;
            }

            var theModel = new UserModel();

            try
            {
                // Set before the lookup so the message is already in place if it returns null or
                // throws.
                ValidationMsg = "Invalid Pin";

                theModel.Pin = thePasswordBox.Password;
                
                return await SystemDataController.Instance.GetUserByPinAsync(theModel.Pin).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The exception is logged rather than rethrown, so the caller sees null and treats
                // it as an invalid login.
                App.LogError(ex, "Oops! Something unexpected happened. Let's try that again.", false);
            }
            return null;
        }

        private bool IsPasswordValid(PasswordBox thePasswordBox)
        {
            // Only rejects empty or whitespace-only input; the actual pin is judged by the lookup.
            return !string.IsNullOrWhiteSpace(thePasswordBox.Password);
        }

        #endregion

        #region delegates
        /// <summary>
        /// Adapts the event-handler signature to the single-argument method by passing the sender
        /// along.
        /// </summary>
        private void OnTypesLoaded(object theSender, EventArgs theArgs)
        {
            TypesLoaded(theSender);
        }

        /// <summary>
        /// Same adapter pattern for the registration popup result.
        /// </summary>
        private void OnProductRegistrationResult(object theSender, EventArgs theArgs)
        {
            ProductRegistrationResult(theSender);
        }
        #endregion

    }
}
