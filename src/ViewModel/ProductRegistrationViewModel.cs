/*
 * Registers the product from a key the user types: the key is checked locally, then sent through
 * SystemDataController along with the machine name, app version and current time. A null or
 * disabled result clears the stored licence key and shows the validation indicator. An enabled
 * result is copied into App.AppConfig and saved to the XML config file, a message box confirms it,
 * and the window closes.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Service;
using WelnoVo.Model;
using System;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Input;

namespace WelnoVo.ViewModel
{
    public class ProductRegistrationViewModel : BaseViewModel
    {

        public EventHandler   SetTbKeyCaretIndex;
        public Func<int>      GetTbKeyCaretIndex;
        #region Fields

        private string       myKey;
        private Visibility   myKeyValidateVisibility;

        private ICommand     myCmdRegister;
        #endregion


        #region Properties

        public string           Title                   { get { return App.ApplicationName; } }

        public string           KeyText                 { get { return myKey;                       } set { myKey                       = value; OnPropertyChanged("KeyText");                  } }
        public Visibility       KeyValidateVisibility   { get { return myKeyValidateVisibility;     } set { myKeyValidateVisibility     = value; OnPropertyChanged("KeyValidateVisibility");    } }

        /// <summary>
        /// Built lazily on first read and reused after that; assigning through the setter replaces
        /// it.
        /// </summary>
        public ICommand         CmdRegister             { get { return myCmdRegister ?? (myCmdRegister = new Updater<object>(x => ProcessCommandRegister())); } set { myCmdRegister = value; } }

        #endregion

        #region Constructors

        /// <summary>
        /// Starts with the indicator hidden and an empty key, so a register attempt before anything
        /// is typed fails the length check.
        /// </summary>
        public ProductRegistrationViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle)
        {
            KeyValidateVisibility = Visibility.Hidden;
            KeyText               = string.Empty;
        }

        #endregion

        #region Command Execution
        /// <summary>
        /// Because this is async void, the command call returns at the await, and nothing upstream
        /// sees when it completes.
        /// </summary>
        public async void ProcessCommandRegister()
        {
            if (!KeyTextIsValid())
                return;

            SystemModel lModel = new SystemModel()
            {
                LicenseKey      = KeyText,
                DeviceDescription = Environment.MachineName,
                LocalVersion    = App.VersionNumber,
                RegistrationDate= DateTime.Now,
            };
            SystemModel lSavedSystemModel = await SystemDataController.Instance.RegisterSystem(lModel);

            // A null response and a disabled system are handled alike, and the licence key that
            // KeyTextIsValid stored is cleared again.
            if (lSavedSystemModel == null || !lSavedSystemModel.Enabled)
            {
                App.AppConfig.LicenseKey = string.Empty;
                KeyValidateVisibility    = Visibility.Visible;
                return;
            }

            App.AppConfig.SystemID          = lSavedSystemModel.SystemID;
            App.AppConfig.LicenseKey        = lSavedSystemModel.LicenseKey;
            App.AppConfig.CustomerName      = lSavedSystemModel.CustomerName;
            App.AppConfig.DeviceDescription = lSavedSystemModel.DeviceDescription;
            App.AppConfig.SystemIsAdmin     = lSavedSystemModel.IsAdmin;
            App.AppConfig.LocalVersion      = lSavedSystemModel.LocalVersion;
            App.AppConfig.SystemVersion     = lSavedSystemModel.SystemVersion;
            App.AppConfig.ConnectionString  = lSavedSystemModel.ConnectionString;
            App.AppConfig.IsFirstTimeSetup  = false;
            App.AppConfig.Enabled           = true;

            // Written only after every AppConfig field is set, so the saved file holds the
            // complete registered state.
            XMLService.Instance.WriteDataModelToXmlFile(App.FILE_PATH_APP_CONFIG, App.AppConfig);

            KeyValidateVisibility = Visibility.Hidden;
            App.ShowMessageBox("Product Registered", (string) $"Congratulations!\n\nThis product ('{lSavedSystemModel.CustomerName}') has been registered and is now enabled.", MessageBoxImage.Information, MessageBoxButton.OK);

            CloseWindow();
        }

        #endregion

        #region Helper Functions

        private bool KeyTextIsValid()
        {
            // Only the length is checked: a 9- or 11-character key is rejected here, while any 10
            // characters go on to the server.
            if (string.IsNullOrEmpty(KeyText) || KeyText.Length != 10)
            {
                App.ShowMessageBox("Invalid Key", "The product key entered is invalid.\n\nPlease enter a valid key and try again.", MessageBoxImage.Error, MessageBoxButton.OK);
                return false;
            }
            // The key is stored before the server answers, and ProcessCommandRegister clears it if
            // the registration is rejected.
            App.AppConfig.LicenseKey = KeyText;
            return true;
        }

        #endregion

    }
}
