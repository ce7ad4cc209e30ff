/*
 * Backs a window that edits the application's config. On construction it fills its bindable
 * properties from the matching read/write properties of App.AppConfig, using reflection on a
 * worker task. Save checks the fields, asks the user to confirm, then copies each property back
 * into App.AppConfig. It then writes the config to the XML file and records an audit entry with
 * the before and after values. Restore Defaults refills the properties from app settings and the
 * machine name but does not save them. Both long operations show the wait spinner while they run.
 */
using WelnoVo.Common.Service;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WelnoVo.Common.ExtensionMethods;

namespace WelnoVo.ViewModel
{
    /// <summary>
    /// View model that holds an editable copy of the config, so changes reach App.AppConfig only
    /// when SaveAsync runs.
    /// </summary>
    internal class ApplicationSettingsViewModel : BaseViewModel
    {
        #region Private Fields

        /// <summary>
        /// Backing fields for the bound properties. All of them except myIsSelected and the two
        /// command fields mirror a ConfigModel property of the same name.
        /// </summary>
        private bool myIsSelected;
        private Guid mySystemID;
        private string myLicenseKey;
        private string myCustomerName;
        private string myDeviceDescription;
        private string myConnectionString;
        private bool mySystemIsAdmin;
        private bool myEnabled;
        private string myLocalVersion;
        private string mySystemVersion;
        private bool myIsFirstTimeSetup;
        private bool myVerifyCovidOrientation;
        private bool myCheckInAlertHasHousing;
        private bool myCheckInRestrictionHasHousing;
        private string myDefaultState;
        private string mySeniorCitizenAge;
        private ICommand myCmdRestoreDefaults;
        private ICommand myCmdSave;

        #endregion

        #region Constructors

        /// <summary>
        /// Main view model constructor that is tied to a presenting page/window
        /// </summary>
        /// <param name="theWindow">Presenting page/window</param>
        /// <param name="theTitle">Window title</param>
        public ApplicationSettingsViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle)
        {
            // Starts the load without waiting, so the constructor returns before the properties
            // are filled.
            Init();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Fixed header text exposed for binding; it is not part of the config.
        /// </summary>
        public string HeaderAppConfig => "App Config";

        public string HeaderActionCategories => "Notes & Check-Ins";

        /// <summary>
        /// UI selection state only; SaveAsync does not copy it into App.AppConfig.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return myIsSelected;
            }
            set
            {
                myIsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Each setter raises change notification with a literal name, so renaming a property also
        /// means changing the string or the binding stops updating.
        /// </summary>
        public Guid SystemID
        {
            get
            {
                return mySystemID;
            }
            set
            {
                mySystemID = value;
                OnPropertyChanged("SystemID");
            }
        }

        public string LicenseKey
        {
            get
            {
                return myLicenseKey;
            }
            set
            {
                myLicenseKey = value;
                OnPropertyChanged("LicenseKey");
            }
        }

        public string CustomerName
        {
            get
            {
                return myCustomerName;
            }
            set
            {
                myCustomerName = value;
                OnPropertyChanged("CustomerName");
            }
        }

        public string DeviceDescription
        {
            get
            {
                return myDeviceDescription;
            }
            set
            {
                myDeviceDescription = value;
                OnPropertyChanged("DeviceDescription");
            }
        }

        public string ConnectionString
        {
            get
            {
                return myConnectionString;
            }
            set
            {
                myConnectionString = value;
                OnPropertyChanged("ConnectionString");
            }
        }

        public bool SystemIsAdmin
        {
            get
            {
                return mySystemIsAdmin;
            }
            set
            {
                mySystemIsAdmin = value;
                OnPropertyChanged("SystemIsAdmin");
            }
        }

        public bool Enabled
        {
            get
            {
                return myEnabled;
            }
            set
            {
                myEnabled = value;
                OnPropertyChanged("Enabled");
            }
        }

        public string LocalVersion
        {
            get
            {
                return myLocalVersion;
            }
            set
            {
                myLocalVersion = value;
                OnPropertyChanged("LocalVersion");
            }
        }

        public string SystemVersion
        {
            get
            {
                return mySystemVersion;
            }
            set
            {
                mySystemVersion = value;
                OnPropertyChanged("SystemVersion");
            }
        }

        public bool IsFirstTimeSetup
        {
            get
            {
                return myIsFirstTimeSetup;
            }
            set
            {
                myIsFirstTimeSetup = value;
                OnPropertyChanged("IsFirstTimeSetup");
            }
        }

        public bool VerifyCovidOrientation
        {
            get
            {
                return myVerifyCovidOrientation;
            }
            set
            {
                myVerifyCovidOrientation = value;
                OnPropertyChanged("VerifyCovidOrientation");
            }
        }

        public bool CheckInAlertHasHousing
        {
            get
            {
                return myCheckInAlertHasHousing;
            }
            set
            {
                myCheckInAlertHasHousing = value;
                OnPropertyChanged("CheckInAlertHasHousing");
            }
        }

        public bool CheckInRestrictionHasHousing
        {
            get
            {
                return myCheckInRestrictionHasHousing;
            }
            set
            {
                myCheckInRestrictionHasHousing = value;
                OnPropertyChanged("CheckInRestrictionHasHousing");
            }
        }

        /// <summary>
        /// The load, the user's edits and Restore Defaults all pass through this setter, so each
        /// value is reformatted the same way before validation.
        /// </summary>
        public string DefaultState
        {
            get
            {
                return myDefaultState;
            }
            set
            {
                // Reformatting happens before storage. RequiredFieldsValidated then compares this
                // formatted value exactly and case-sensitively against App.States names.
                myDefaultState = value.FormatStartUpperCase();
                OnPropertyChanged("DefaultState");
            }
        }

        /// <summary>
        /// Kept as a string so the box can hold invalid text such as "6a" without a binding error.
        /// On load the config's int is turned into text, and SaveAsync parses it back with
        /// int.Parse.
        /// </summary>
        public string SeniorCitizenAge
        {
            get
            {
                return mySeniorCitizenAge;
            }
            set
            {
                mySeniorCitizenAge = value;
                OnPropertyChanged("SeniorCitizenAge");
            }
        }

        /// <summary>
        /// Restore Default Values command
        /// </summary>
        public ICommand CmdRestoreDefaults
        {
            // Created on first read and cached in the field. The lambda ignores the command
            // parameter.
            get => myCmdRestoreDefaults ?? (myCmdRestoreDefaults = new Updater<object>(param => ProcessRestoreDefaults()));
            set => myCmdRestoreDefaults = value;
        }

        /// <summary>
        /// Save command
        /// </summary>
        public ICommand CmdSave
        {
            // ProcessCmdSaveAsync runs synchronously. It only starts SaveAsync after validation
            // and confirmation pass.
            get => myCmdSave ?? (myCmdSave = new Updater<object>(param => ProcessCmdSaveAsync()));
            set => myCmdSave = value;
        }

        #endregion

        #region Operations

        /// <summary>
        /// Initialization processing
        /// </summary>
        public void Init()
        {
            #pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
            // Fire-and-forget: RefreshAllDataAsync catches and logs its own exceptions, so nothing
            // needs to await it here.
            RefreshAllDataAsync();
            #pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
        }

        /// <summary>
        /// Loads App Process Info Data
        /// </summary>
        /// <returns></returns>
        private async Task RefreshAllDataAsync()
        {

            // Any exception from the reflection copy reaches the catch below because the task is
            // awaited inside this try.
            try
            {
                //Start Wait Cursor
                StartStopWaitSpinner(true);

                //Loads All data for App Config
                await Task.Factory.StartNew(() =>
                {
                    //Copy from App.AppConfig Data
                    List<System.Reflection.PropertyInfo> propList = typeof(ConfigModel)
                        .GetProperties().ToList();

                    // Only properties that exist on ConfigModel are walked, so a view model
                    // property with no ConfigModel counterpart keeps its default value.
                    foreach (var propInfo in propList)
                    {
                        //Save off Any Read/Write Properties
                        if (propInfo.CanRead && propInfo.CanWrite)
                        {

                            // Matches by exact, case-sensitive name. A ConfigModel property with
                            // no same-named public property here is skipped.
                            var findPropInfo = typeof(ApplicationSettingsViewModel).GetProperties().ToList().FirstOrDefault(x => x.Name.Equals(propInfo.Name));

                            if (findPropInfo != null)
                            {
                                // Int values are converted to text because the matching view model
                                // property is a string. For example, a SeniorCitizenAge of 65
                                // becomes "65".
                                if (Equals(propInfo.PropertyType, typeof(int)))
                                {
                                    findPropInfo.SetValue(this, propInfo.GetValue(App.AppConfig).ToString());
                                }
                                else
                                {
                                    // Every other type is assigned as is. If the two property
                                    // types differ, SetValue throws, the loop stops partway, and
                                    // the exception is logged by the catch below.
                                    findPropInfo.SetValue(this, propInfo.GetValue(App.AppConfig));
                                }
                            }
                        }

                    }

                    //Sleeps thread for a second, mainly so the wait cursor has a chance to display
                    Thread.Sleep(1000);

                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The false flag is passed for load failures, while SaveAsync passes true for save
                // failures.
                App.LogError(ex, "Error refreshing application settings.", false);
            }
            finally
            {
                //Stop Wait Cursor
                StartStopWaitSpinner(false);
            }
        }

        /// <summary>
        /// Process for Default button click
        /// </summary>
        private void ProcessRestoreDefaults()
        {
            #pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
            // Fire-and-forget, so the command returns as soon as the restore task starts.
            RestoreDefaultValuesAsync();
            #pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
        }

        /// <summary>
        /// Processing executed for Save menu option/button. 
        /// </summary>
        private void ProcessCmdSaveAsync()
        {
            // Validation runs first so the confirmation prompt is only shown for data that
            // SaveAsync can convert. int.Parse in SaveAsync relies on this check.
            if (!RequiredFieldsValidated())
            {
                return;
            }

            // The dialog offers OK and Cancel. Any result other than Cancel continues to the save.
            MessageBoxResult helpResult = App.ShowMessageBox("STOP!!!", "If done improperly, making app config changes can destabilize the system.\n\nAre you sure you want to continue?", MessageBoxImage.Warning, MessageBoxButton.OKCancel);

            if (helpResult == MessageBoxResult.Cancel)
            {
                // The cancel path shows a notice and writes an audit entry. The edited values stay
                // in the view model but are not applied to App.AppConfig.
                App.ShowMessageBox("Canceled!", "You have chosen wisely.\n\nChanges NOT saved.", MessageBoxImage.Information, MessageBoxButton.OK);
                App.AddAuditEntry("App Config Changes Aborted.", "User canceled process.");
                return;
            }

            #pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
            // Not awaited. SaveAsync reports its own success, logs its own errors and stops the
            // spinner.
            SaveAsync();
            #pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
        }

        /// <summary>
        /// Saves App Config changes to file
        /// </summary>
        /// <returns></returns>
        private async Task SaveAsync()
        {
            //Start Wait Cursor
            StartStopWaitSpinner(true);

            // The whole copy-and-write runs on a worker task. Exceptions thrown inside it surface
            // at the await below, where they are logged.
            Task saveTask = Task.Factory.StartNew(() =>
            {
                //Sleeps thread for a second and a half, mainly so the wait cursor has a chance to display
                Thread.Sleep(1500);

                // Snapshot of the config before any field changes. Its ToString becomes the
                // "before" text in the audit entry.
                ConfigModel oldAppConfig = new ConfigModel();
                oldAppConfig.CopyFrom(App.AppConfig);

                // App.AppConfig is changed field by field before the file write. If the write
                // throws, the in-memory config already holds the new values while the file does
                // not.
                App.AppConfig.SystemID = SystemID;
                App.AppConfig.LicenseKey = LicenseKey;
                App.AppConfig.CustomerName = CustomerName;
                App.AppConfig.DeviceDescription = DeviceDescription;
                App.AppConfig.ConnectionString = ConnectionString;
                App.AppConfig.SystemIsAdmin = SystemIsAdmin;
                App.AppConfig.Enabled = Enabled;
                App.AppConfig.LocalVersion = LocalVersion;
                App.AppConfig.SystemVersion = SystemVersion;
                App.AppConfig.IsFirstTimeSetup = IsFirstTimeSetup;
                App.AppConfig.VerifyCovidOrientation = VerifyCovidOrientation;
                App.AppConfig.CheckInAlertHasHousing = CheckInAlertHasHousing;
                App.AppConfig.CheckInRestrictionHasHousing = CheckInRestrictionHasHousing;
                App.AppConfig.DefaultState = DefaultState;
                // Safe to parse here only because RequiredFieldsValidated has already rejected
                // text that int.TryParse cannot read.
                App.AppConfig.SeniorCitizenAge = int.Parse(SeniorCitizenAge);

                // Write App Config XML File
                XMLService.Instance.WriteDataModelToXmlFile<ConfigModel>(App.FILE_PATH_APP_CONFIG, App.AppConfig);
                // The audit is written only after the XML write returns. A failed write skips it
                // and goes to the catch.
                App.AddAuditEntry("App Config Changes Made.", oldAppConfig.ToString(), App.AppConfig.ToString());

            });

            try
            {
                // Awaiting here is what rethrows a failure from inside the task, so
                // DisplayUpdateMessage is skipped on error.
                await saveTask.ConfigureAwait(false);

                // Reached only when the task finished without an exception.
                DisplayUpdateMessage("Changes saved!");
            }
            catch (Exception ex)
            {
                // Save failures pass true, while load failures in RefreshAllDataAsync pass false.
                App.LogError(ex, "Error saving application settings.", true);
            }
            finally
            {
                //Stop Wait Cursor
                StartStopWaitSpinner(false);
            }
        }

        /// <summary>
        /// Checks required fields for data entry errors a before attempting to save
        /// </summary>
        /// <returns></returns>
        private bool RequiredFieldsValidated()
        {
            // Collects one line per failing field, so the user sees every problem in one message
            // instead of one at a time.
            StringBuilder bldErrorFields = new StringBuilder();

            // IsNullOrEmpty only: a value of spaces passes this check.
            if (string.IsNullOrEmpty(CustomerName))
            {
                bldErrorFields.AppendLine("Customer Name");
            }

            if (string.IsNullOrEmpty(DeviceDescription))
            {
                bldErrorFields.AppendLine("Device Description");
            }

            if (string.IsNullOrEmpty(ConnectionString))
            {
                bldErrorFields.AppendLine("Connection String");
            }

            // Check Valid State
            if (!App.States.Any(x => x.Name.Equals(DefaultState)))
                bldErrorFields.AppendLine("Default State ('" + DefaultState + "' is not a valid state.)");

            // Check Senior Citizen Age
            if (string.IsNullOrEmpty(SeniorCitizenAge) || !SeniorCitizenAge.IsNumericOnly() || !int.TryParse(SeniorCitizenAge, out _))
                bldErrorFields.AppendLine("Senior Citizen Age (Must be numeric only)");

            // The warning is shown only when at least one field failed. A valid form produces no
            // dialog.
            if (!string.IsNullOrEmpty(bldErrorFields.ToString()))
            {
                // These strings frame the field list in the warning message shown below.
                string strIntroErrMsg = "The following fields are empty and/or invalid.";
                string strErrorMsgClosing = "Please make the necessary corretions and try saving again.";
                App.ShowMessageBox("Changes Not Saved!", $"{strIntroErrMsg}\n\n{bldErrorFields}\n{strErrorMsgClosing}",
                    MessageBoxImage.Warning, MessageBoxButton.OK);
            }

            // True means the builder stayed empty, so every check passed. For example, an empty
            // CustomerName plus a SeniorCitizenAge of "abc" adds two lines and returns false.
            return string.IsNullOrEmpty(bldErrorFields.ToString());
        }

        /// <summary>
        /// Loads App Config with original values
        /// </summary>
        /// <returns></returns>
        private async Task RestoreDefaultValuesAsync()
        {
            //Start Wait Cursor
            StartStopWaitSpinner(true);

            // The properties are set from a worker task, so each setter raises its change
            // notification off the calling thread.
            await Task.Factory.StartNew(() =>
            {
                //Sleeps thread for a second and a half, mainly so the wait cursor has a chance to display
                Thread.Sleep(1500);

                // Only the view model properties are set. App.AppConfig and the file change only
                // when the user then saves.
                CustomerName = XMLService.Instance.GetAppSettings("CUSTOMER_NAME");
                // Uses the current computer's name as the device description, replacing whatever
                // was loaded.
                DeviceDescription = Environment.MachineName;
                // The customer-name setting followed by the literal text "Web{0}" is stored
                // unformatted; the placeholder is kept as part of the value.
                ConnectionString = XMLService.Instance.GetAppSettings("CUSTOMER_NAME") + "Web{0}";
                Enabled = true;
                SystemIsAdmin = true;
                IsFirstTimeSetup = false;
                // bool.Parse accepts only "True" or "False" in any letter case, optionally padded
                // with whitespace. Other text throws, and this method has no catch.
                VerifyCovidOrientation = bool.Parse(XMLService.Instance.GetAppSettings("VERIFY_COVID_ORIENTATION"));
                CheckInAlertHasHousing = bool.Parse(XMLService.Instance.GetAppSettings("CHECK_IN_ALERT_HAS_HOUSING"));
                CheckInRestrictionHasHousing = bool.Parse(XMLService.Instance.GetAppSettings("CHECK_IN_RESTRICTIONS_HAS_HOUSING"));
                DefaultState = XMLService.Instance.GetAppSettings("DEFAULT_STATE");
                // Stored as raw text. It is checked only when the user tries to save.
                SeniorCitizenAge = XMLService.Instance.GetAppSettings("SENIOR_CITIZEN_AGE");

            }).ConfigureAwait(false);

            // Shown after the task completes, and the message states that the restored values
            // still need saving.
            DisplayUpdateMessage("Defaults restored! Changes unsaved.");

            //Stop Wait Cursor
            StartStopWaitSpinner(false);
        }
        #endregion
    }
}
