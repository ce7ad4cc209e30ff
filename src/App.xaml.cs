/*
 * Holds the program's shared state in static members and drives its start-up, login and window
 * flow. At start-up the error handlers are hooked, the config file is read or first written, a
 * session number is drawn and network watching starts, all before the login window opens. A
 * successful login sets the current user and a new session, loads the cached system lists behind a
 * busy popup when needed, and then swaps the login window for the main window. ShowPopup and
 * ShowView turn a screen name into a popup or window on the UI thread, so any thread may call
 * them. Errors go to an XML log whose file name is formatted with the day, and audit entries go to
 * the audit logger; both carry the version, system, session and user.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using WelnoVo.Common;
using WelnoVo.Common.Controls;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Loggers;
using WelnoVo.Common.Service;
using WelnoVo.Common.Services;
using WelnoVo.Common.Utilities.Popups;
using WelnoVo.Common.Windows;
using WelnoVo.Model;
using WelnoVo.Repository;
using WelnoVo.View;
using WelnoVo.View.V3;
using WelnoVo.ViewModel;

namespace WelnoVo
{
    /// <summary>
    ///     Starts the program and holds what every part of it shares: services, cached system data, settings, paths,
    ///     logging, the session and the network status.
    /// </summary>
    public partial class App : Application
    {
        #region Services
        /// <summary>
        /// Each of these properties reads its type's Instance at the time of the call and holds
        /// nothing of its own. There is one property per model type, so a caller picks the typed
        /// helper by name instead of spelling out the generic type.
        /// </summary>
        public static RESTfulService RESTfulService => RESTfulService.Instance;
        public static HTTPHelperService<object> HTTPHelperService => HTTPHelperService<object>.Instance;
        public static HTTPHelperService<ActivityLogModel> ActivityLogHTTPHelperService => HTTPHelperService<ActivityLogModel>.Instance;
        public static HTTPHelperService<ActivityTypeEventTypeRelModel> ActivityTypeEventTypeHttpHelperService => HTTPHelperService<ActivityTypeEventTypeRelModel>.Instance;
        public static HTTPHelperService<ActivityTypeModel> ActivityTypeHttpHelperService => HTTPHelperService<ActivityTypeModel>.Instance;
        public static HTTPHelperService<AuditLogModel> AuditLogHTTPHelperService => HTTPHelperService<AuditLogModel>.Instance;
        public static HTTPHelperService<ClientMessageModel> ClientMessageHTTPHelperService => HTTPHelperService<ClientMessageModel>.Instance;
        public static HTTPHelperService<ClientTypeModel> ClientTypeHttpHelperService => HTTPHelperService<ClientTypeModel>.Instance;
        public static HTTPHelperService<DonationModel> DonationHTTPHelperService => HTTPHelperService<DonationModel>.Instance;
        public static HTTPHelperService<DonationTypeModel> DonationTypeHTTPHelperService => HTTPHelperService<DonationTypeModel>.Instance;
        public static HTTPHelperService<DonorDonationModel> DonorDonationHTTPHelperService => HTTPHelperService<DonorDonationModel>.Instance;
        public static HTTPHelperService<DonorModel> DonorHTTPHelperService => HTTPHelperService<DonorModel>.Instance;
        public static HTTPHelperService<EthnicityModel> EthnicityHTTPHelperService => HTTPHelperService<EthnicityModel>.Instance;
        public static HTTPHelperService<EventTypeModel> EventTypeHttpHelperService => HTTPHelperService<EventTypeModel>.Instance;
        public static HTTPHelperService<StateModel> StatesHttpHelperService => HTTPHelperService<StateModel>.Instance;
        public static HTTPHelperService<SystemModel> SystemHTTPHelperService => HTTPHelperService<SystemModel>.Instance;
        public static HTTPHelperService<UserModel> UserHTTPHelperService => HTTPHelperService<UserModel>.Instance;
        public static HTTPHelperService<VolunteerModel> VolunteerHTTPHelperService => HTTPHelperService<VolunteerModel>.Instance;
        public static HTTPHelperService<VolunteerTimeClockModel> VolunteerTimeClockHTTPHelperService => HTTPHelperService<VolunteerTimeClockModel>.Instance;
        public static HTTPHelperService<ClientModelExtended> ClientHTTPHelperService => HTTPHelperService<ClientModelExtended>.Instance;
        public static HTTPHelperService<BannedClientRelModel> BannedClientHTTPHelperService => HTTPHelperService<BannedClientRelModel>.Instance;
        public static HTTPHelperService<TrespassedClientRelModel> TrespassedClientHTTPHelperService => HTTPHelperService<TrespassedClientRelModel>.Instance;
        public static HTTPHelperService<ClientVerbalWarningRelModel> ClientVerbalWarningHTTPHelperService => HTTPHelperService<ClientVerbalWarningRelModel>.Instance;
        #endregion

        #region System Data
        /// <summary>
        /// These caches are plain static lists that RefreshClientsAsync and RefreshUsers replace as
        /// whole objects rather than filling in place. They start empty, so a read before any load
        /// gets an empty list, not null. Nothing locks them, so a reader that holds an old
        /// reference keeps that old list after a refresh.
        /// </summary>
        public static List<ClientModelExtended> Clients { get; set; } = new List<ClientModelExtended>();
        public static List<ClientTypeModel> ClientTypes { get; set; } = new List<ClientTypeModel>();
        public static List<EventTypeModel> EventTypes { get; set; } = new List<EventTypeModel>();
        public static List<ActivityTypeModel> ActivityTypes { get; set; } = new List<ActivityTypeModel>();
        public static List<ActivityTypeEventTypeRelModel> ActivityTypeEventTypeRels { get; set; } = new List<ActivityTypeEventTypeRelModel>();
        public static List<StateModel> States { get; set; } = new List<StateModel>();
        public static List<UserModel> Users { get; set; } = new List<UserModel>();
        public static List<EthnicityModel> Ethnicities { get; set; } = new List<EthnicityModel>();
        public static List<DonationTypeModel> DonationTypes { get; set; } = new List<DonationTypeModel>();
        public static List<TrespassedClientRelModel> TrespassedClientRels { get; set; } = new List<TrespassedClientRelModel>();
        public static List<BannedClientRelModel> BannedClientRels { get; set; } = new List<BannedClientRelModel>();
        /// <summary>
        /// Keyed by ClientID. Each value holds every message for that client, as grouped in
        /// RefreshClientsAsync.
        /// </summary>
        public static ConcurrentDictionary<int, List<ClientMessageModel>> ClientMessages { get; set; } = new ConcurrentDictionary<int, List<ClientMessageModel>>();

        /// <summary>
        ///     True once the system lists and the clients are loaded
        /// </summary>
        public static bool SystemDataInitialized { get; private set; }

        /// <summary>
        ///     Whether App loads the system data itself at login
        /// </summary>
        public static bool InitializeSystemData { get; set; } = true;

        public static bool UseTestData { get; set; }

        /// <summary>
        ///     Reloads the clients and the trespasses, bans and messages that go with them
        /// </summary>
        public static async Task RefreshClientsAsync()
        {
            try
            {
                // No null fallback here, unlike the three loads below. A null result makes Any()
                // throw, which the catch logs, and in that case nothing in the cache changes.
                var theClients = await ClientRepo.Instance.GetAllClients_SummaryOnlyAsync().ConfigureAwait(false);
                // An empty result is still stored, so Clients becomes empty. The audit entry
                // records the connection status at that moment, to help tell an empty server apart
                // from a lost connection.
                if (!theClients.Any())
                    AddAuditEntry("No Clients Found", $"App.RefreshClientsAsync() [Connection status: {IsConnected}]");
                // Each cache is assigned as soon as its own load finishes. If a later load throws,
                // the earlier caches already hold new data while the later ones keep their old
                // lists.
                Clients = theClients;

                // ConfigureAwait(false) lets the rest of the method run on a pool thread. The
                // caches are then replaced off the UI thread, which is why whole new lists are
                // assigned instead of existing ones being edited.
                TrespassedClientRels = await TrespassedRepo.Instance.GetAllAsync().ConfigureAwait(false) ?? new List<TrespassedClientRelModel>();
                BannedClientRels = await BannedRepo.Instance.GetAllAsync().ConfigureAwait(false) ?? new List<BannedClientRelModel>();

                var theMessages = await ClientMessageRepo.Instance.GetAllAsync().ConfigureAwait(false) ?? new List<ClientMessageModel>();
                // Groups the flat message list by client. For example, messages a and b for client
                // 7 and c for client 9 give {7: [a, b], 9: [c]}. An empty list gives an empty
                // dictionary.
                ClientMessages = new ConcurrentDictionary<int, List<ClientMessageModel>>(theMessages.GroupBy(x => x.ClientID).ToDictionary(x => x.Key, x => x.ToList()));
            }
            catch (Exception ex)
            {
                LogError(ex, "Error refreshing the clients.");
            }
        }

        /// <summary>
        /// async void: the caller gets control back at the first await and cannot wait for the new
        /// list. Users is replaced later, and only if the load does not throw.
        /// </summary>
        public static async void RefreshUsers()
        {
            try
            {
                Users = await UserRepo.Instance.GetAllAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogError(ex, "Error refreshing the users.");
            }
        }
        #endregion

        #region Config, Paths, Version and URLs
        /// <summary>
        /// Never null. It starts as a default model, and LoadAppConfig falls back to a new model
        /// when reading the file gives null. AddAuditEntry reads SystemID from it without a null
        /// check for this reason.
        /// </summary>
        public static ConfigModel AppConfig { get; private set; } = new ConfigModel();

        /// <summary>
        /// The other paths below are built from this one, and static initializers run in the order
        /// they are written. Moving it below a field that uses it would make that Path.Combine
        /// receive null.
        /// </summary>
        public static readonly string DIRECTORY_APPLICATION_DATA = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WelnoVo");
        public static readonly string FILE_PATH_APP_CONFIG = Path.Combine(DIRECTORY_APPLICATION_DATA, Constants.Uri.URI_APP_CONFIG_XML);
        public static readonly string DIRECTORY_ERROR_LOGS = Path.Combine(DIRECTORY_APPLICATION_DATA, GetAppSetting(Constants.AppSettingsKeys.FILE_PATH_ERROR_LOGS, "ErrorLogs"));
        public static readonly string DIRECTORY_AUDIT_LOGS = Path.Combine(DIRECTORY_APPLICATION_DATA, GetAppSetting(Constants.AppSettingsKeys.FILE_PATH_AUDIT_LOGS, "AuditLogs"));
        /// <summary>
        /// The file name is later used as a format string by LogError, which fills {0} with the
        /// day, such as the month name, a two-digit day and a four-digit year joined by
        /// underscores. A name with no {0} puts every day in the same file.
        /// </summary>
        public static readonly string FILE_PATH_ERROR_LOG = Path.Combine(DIRECTORY_ERROR_LOGS, GetAppSetting(Constants.AppSettingsKeys.FILE_NAME_ERROR_LOG, Constants.Uri.URI_ERROR_LOG_XML));
        public static readonly string FILE_PATH_AUDIT_LOG = Path.Combine(DIRECTORY_AUDIT_LOGS, GetAppSetting(Constants.AppSettingsKeys.FILE_NAME_AUDIT_LOG, Constants.Uri.URI_AUDIT_LOG_TXT));
        public static readonly string DIRECTORY_DEFAULT_REPORTS = Path.Combine(DIRECTORY_APPLICATION_DATA, "Reports");
        public static readonly string DIRECTORY_DEFAULT_IMPORT = Path.Combine(DIRECTORY_APPLICATION_DATA, "Import");
        public static readonly string DIRECTORY_DEFAULT_IMAGES_UPLOAD = Path.Combine(DIRECTORY_APPLICATION_DATA, "Images", "Upload");
        public static readonly string DIRECTORY_DEFAULT_IMAGES_DOWNLOAD = Path.Combine(DIRECTORY_APPLICATION_DATA, "Images", "Download");

        /// <summary>
        /// Builds a new list on every read, with the application data folder first and its
        /// subfolders after it.
        /// </summary>
        public static List<string> SystemDirectories => new List<string> { DIRECTORY_APPLICATION_DATA, DIRECTORY_ERROR_LOGS, DIRECTORY_AUDIT_LOGS, DIRECTORY_DEFAULT_REPORTS, DIRECTORY_DEFAULT_IMPORT, DIRECTORY_DEFAULT_IMAGES_UPLOAD, DIRECTORY_DEFAULT_IMAGES_DOWNLOAD };

        /// <summary>
        /// Read on each access, so a setting with no entry falls back to the title constant.
        /// </summary>
        public static string ApplicationName => GetAppSetting(Constants.AppSettingsKeys.APPLICATION_NAME, Constants.APP_TITLE);
        public static string VersionNumber => Assembly.GetExecutingAssembly().GetName().Version.ToString();
        public static string Version => $"{ApplicationName} v{VersionNumber}";
        /// <summary>
        ///     Empty for a build that is shipped; "Dev" only in a developer's own build, where test data may stand in for the server
        /// </summary>
        public static string BuildMode => string.Empty;

        /// <summary>
        ///     The customer's server; formatted anew on each read, since registration changes the connection string
        /// </summary>
        public static string DatabaseServerAddress => string.Format(GetAppSetting(Constants.AppSettingsKeys.DATABASE_SERVER_ADDRESS, "{0}"), AppConfig.ConnectionString);
        /// <summary>
        /// The setting name suggests a connection string for a base server, as distinct from the
        /// customer address above. When the key is missing, the fallback is the same default that
        /// ConfigModel uses.
        /// </summary>
        public static string BaseServerConnectionString => GetAppSetting(Constants.AppSettingsKeys.BASE_SERVER_CONNECTIONSTRING, Constants.AppConfigDefaults.CONNECTION_STRING);
        /// <summary>
        /// An empty string means no base URL is set. The same holds for the other image and
        /// installer URLs below.
        /// </summary>
        public static string ClientImageSourceURLBase => GetAppSetting(Constants.AppSettingsKeys.CLIENT_IMAGE_SOURCE_URL_BASE, string.Empty);
        public static string UserImageSourceURLBase => GetAppSetting(Constants.AppSettingsKeys.USER_IMAGE_SOURCE_URL_BASE, string.Empty);
        public static string VolunteerImageSourceURLBase => GetAppSetting(Constants.AppSettingsKeys.VOLUNTEER_IMAGE_SOURCE_URL_BASE, string.Empty);
        public static string DonorImageSourceURLBase => GetAppSetting(Constants.AppSettingsKeys.DONOR_IMAGE_SOURCE_URL_BASE, string.Empty);
        public static string InstallerURL => GetAppSetting(Constants.AppSettingsKeys.INSTALLER_URL, string.Empty);

        /// <summary>
        /// AppSettings returns null only when the key is missing. A key that is present but empty
        /// gives an empty string, not the default.
        /// </summary>
        private static string GetAppSetting(string theKey, string theDefault)
        {
            return ConfigurationManager.AppSettings[theKey] ?? theDefault;
        }

        /// <summary>
        ///     Reads AppConfig.xml; on the first run writes it with the defaults of App.config
        /// </summary>
        private static void LoadAppConfig()
        {
            // First run only. The file is written once from the App.config values, and after that
            // its own contents win, even if App.config changes.
            if (!File.Exists(FILE_PATH_APP_CONFIG))
            {
                // The customer name also seeds the connection string. For example, the name "Acme"
                // gives "AcmeWeb{0}", whose {0} remains for a later format.
                var theCustomerName = GetAppSetting(Constants.AppSettingsKeys.CUSTOMER_NAME, Constants.AppConfigDefaults.CUSTOMER_NAME);
                // bool.Parse accepts only "true" or "false" in any case, and int.Parse accepts
                // only digits with an optional sign. Any other setting makes the call throw before
                // the file is written, so the next start tries again.
                XMLService.Instance.WriteDataModelToXmlFile(FILE_PATH_APP_CONFIG, new ConfigModel
                {
                    CustomerName = theCustomerName,
                    DeviceDescription = Environment.MachineName,
                    ConnectionString = theCustomerName + "Web{0}",
                    IsFirstTimeSetup = true,
                    VerifyCovidOrientation = bool.Parse(GetAppSetting(Constants.AppSettingsKeys.VERIFY_COVID_ORIENTATION, "false")),
                    CheckInAlertHasHousing = bool.Parse(GetAppSetting(Constants.AppSettingsKeys.CHECK_IN_ALERT_HAS_HOUSING, "false")),
                    CheckInRestrictionHasHousing = bool.Parse(GetAppSetting(Constants.AppSettingsKeys.CHECK_IN_RESTRICTIONS_HAS_HOUSING, "false")),
                    DefaultState = GetAppSetting(Constants.AppSettingsKeys.DEFAULT_STATE, Constants.DEFAULT_STATE),
                    SeniorCitizenAge = int.Parse(GetAppSetting(Constants.AppSettingsKeys.SENIOR_CITIZEN_AGE, Constants.SENIOR_AGE.ToString()))
                });
            }

            // Runs on every start, including the first, so AppConfig always comes from the file as
            // it was written.
            AppConfig = XMLService.Instance.ReadDataModelFromXmlFile<ConfigModel>(FILE_PATH_APP_CONFIG) ?? new ConfigModel();
        }
        #endregion

        #region Logging
        /// <summary>
        /// Guards myIsLogging and the read, add and write of the day's log file, so two threads
        /// cannot both read the same list and lose one of the entries.
        /// </summary>
        private static readonly object myLogLock = new object();
        private static bool myIsLogging;

        /// <summary>
        ///     Appends the error to today's error log; a fatal one is also shown to the user
        /// </summary>
        public static void LogError(Exception exc, string description, bool isFatal = false)
        {
            // C# locks can be re-entered on the same thread. A nested call from XMLService passes
            // the lock and is turned away by the flag, while a call from another thread waits
            // here.
            lock (myLogLock)
            {
                // XMLService and FileService log their own failures: do not log while logging
                if (!myIsLogging)
                {
                    myIsLogging = true;
                    try
                    {
                        // Any {0} in the configured file path becomes the current day, so each day
                        // can get its own file.
                        var theFilePath = string.Format(FILE_PATH_ERROR_LOG, DateTime.Now.ToString("MMMM_dd_yyyy"));
                        // The whole day's list is read, extended and written back. The cost grows
                        // with the number of entries already in that file.
                        var theLogs = File.Exists(theFilePath) ? XMLService.Instance.ReadDataModelListFromXmlFile<ErrorLogModel>(theFilePath, Constants.XML_ROOT_ERROR_LOG) : new List<ErrorLogModel>();
                        theLogs.Add(new ErrorLogModel
                        {
                            ErrorLogID = theLogs.Count + 1,
                            VersionNumber = VersionNumber,
                            SystemID = AppConfig?.SystemID ?? Guid.Empty,
                            SessionID = SessionID,
                            UserID = CurrentUser?.UserID ?? 0,
                            ErrorMessage = description,
                            ExceptionMessage = exc?.Message,
                            StackTrace = exc?.StackTrace,
                            CreateDate = DateTime.Now
                        });
                        XMLService.Instance.WriteDataModelToXmlFile(theFilePath, theLogs);
                    }
                    catch (Exception)
                    {
                        // Nowhere left to log to
                    }
                    finally
                    {
                        myIsLogging = false;
                    }
                }
            }

            // Runs after the lock is released, so other threads can log while the message box
            // waits for the user.
            if (isFatal)
            {
                ShowMessageBox("Error", description, MessageBoxImage.Error);
            }
        }

        /// <summary>
        ///     Writes an entry to today's audit log
        /// </summary>
        public static void AddAuditEntry(string title, string description, string data = null)
        {
            // The return value of AddEntry is discarded. No check here shows whether the entry was
            // written.
            _ = AuditLogger.Instance.AddEntry(new AuditLogModel
            {
                AuditLogID = Guid.NewGuid().ToString(),
                SystemVersion = VersionNumber,
                SystemID = AppConfig.SystemID,
                SessionID = SessionID,
                UserID = CurrentUser?.UserID ?? 0,
                UserFullName = CurrentUser == null ? Constants.GENERAL_USERNAME : $"{CurrentUser.FirstName} {CurrentUser.LastName}",
                Description = title,
                DescriptionBefore = description,
                DescriptionAfter = data,
                CreateDate = DateTime.Now
            });
        }
        #endregion

        #region Messages and Closing
        /// <summary>
        ///     Shows a message box on the UI thread and waits for the user's answer
        /// </summary>
        public static MessageBoxResult ShowMessageBox(string title, string message, MessageBoxImage theImage = MessageBoxImage.Information, MessageBoxButton theButton = MessageBoxButton.OK)
        {
            // With no running Application there is no dispatcher to show a box on, so None is
            // returned.
            if (Current == null)
                return MessageBoxResult.None;

            // Invoke blocks the calling thread until the user answers. On the UI thread it runs
            // the call directly.
            return Current.Dispatcher.Invoke(() => CustomMessageBox.Show(GetActiveWindow(), message, title, theButton, theImage));
        }

        private static Window GetActiveWindow()
        {
            // Falls back to MainWindow when no window is active, for example while the program
            // sits in the background. The result can be null if there is no MainWindow either.
            return Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive) ?? Current.MainWindow;
        }

        /// <summary>
        ///     The "please wait" popup that is open, if any
        /// </summary>
        private static Window myBusyPopup;

        /// <summary>
        ///     Closes the "please wait" popup if one is open
        /// </summary>
        public static void ClosePopup()
        {
            // Runs on the UI thread because the popup belongs to that thread. Closing also fires
            // the popup's own Closed handler, which clears the field as well.
            Current?.Dispatcher.Invoke(() =>
            {
                myBusyPopup?.Close();
                myBusyPopup = null;
            });
        }

        private static bool myIsClosing;

        /// <summary>
        ///     Ends the program, showing the message first if there is one
        /// </summary>
        public static void CloseApp(string theMessage = null, int theExitCode = 0)
        {
            // A second call after closing has begun returns at once. This matters because shutting
            // down closes the login window, whose Closed handler calls CloseApp again.
            if (Current == null || myIsClosing)
                return;

            Current.Dispatcher.Invoke(() =>
            {
                // Set before the message box and Shutdown, so ShowLogin and the login's Closed
                // handler see it while the program is closing.
                myIsClosing = true;

                if (!string.IsNullOrEmpty(theMessage))
                    ShowMessageBox(ApplicationName, theMessage);

                // Stops the network watcher before Shutdown ends the dispatcher.
                myNetCommsService?.Stop();
                Current.Shutdown(theExitCode);
            });
        }
        #endregion

        #region Network
        private static NetCommsService myNetCommsService;

        /// <summary>
        /// Until the first status event, this only reflects whether any network interface is up,
        /// with no internet check.
        /// </summary>
        public static bool IsConnected { get; private set; } = NetworkInterface.GetIsNetworkAvailable();

        /// <summary>
        /// Empty until the first status event.
        /// </summary>
        public static string ConnectionStatus { get; private set; } = string.Empty;

        public static event EventHandler<NetworkStatusChangedEventArgs> NetworkStatusChangedEvent;

        private static void OnNetworkStatusChanged(object theSender, NetworkStatusChangedEventArgs theArgs)
        {
            // Both must hold. A machine on a local network with no internet access counts as
            // disconnected, and ConnectionStatus reads "Disconnected".
            IsConnected = theArgs.IsConnected && theArgs.IsConnectedToInternet;
            ConnectionStatus = IsConnected ? $"Connected - {theArgs.NetworkDisplayName}" : "Disconnected";
            // The status fields are set on the network service's own thread. Subscribers are then
            // called on the UI thread with BeginInvoke, so the network thread does not wait for
            // them.
            Current?.Dispatcher.BeginInvoke(new Action(() => NetworkStatusChangedEvent?.Invoke(theSender, theArgs)));
        }
        #endregion

        #region Session
        public static UserModel CurrentUser { get; private set; }

        /// <summary>
        /// Drawn at start-up and drawn again at each login, so the entries of each session share
        /// one number.
        /// </summary>
        public static int SessionID { get; private set; }

        public static bool SystemEnabled { private get; set; }
        #endregion

        #region Windows and Popups
        /// <summary>
        ///     Opens the screen of the view for the argument, and calls the result handler with what it saved
        /// </summary>
        public static void ShowPopup(Views view, object theArgument = null, EventHandler theResult = null, Action theCloseCallBack = null)
        {
            // Invoke marshals to the UI thread and waits. Screens shown through ShowControl are
            // modal, so the caller is blocked until they close, while windows shown through
            // ShowWindow return at once.
            Current.Dispatcher.Invoke(() =>
            {
                switch (view)
                {
                    // The only non-modal popup here. It stays open until the loading view closes
                    // it or ClosePopup is called.
                    case Views.LOADING_TYPES_POPUP:
                        ShowBusyPopup(new StatusBarControl(new StatusBarLoadingTypesViewModel(null, "Loading System Data")), "Loading System Data", theResult);
                        break;
                    // Unlike the other dialogs, theResult is attached to the close of the popup,
                    // so it runs whether or not the user registered.
                    case Views.PRODUCT_REGISTRATION:
                        // The registration never calls back itself: its result is the popup closing
                        ShowControl(new ProductRegistrationControl(), "Product Registration", null, theCloseCallBack, false, theOnClosed: theResult);
                        break;
                    case Views.VOLUNTEERS:
                        ShowWindow(new VolunteersView(), theResult);
                        break;
                    case Views.VOLUNTEER:
                        ShowControl(new VolunteerControl(theArgument as VolunteerModel), "Volunteer", theResult, theCloseCallBack);
                        break;
                    // The `when` patterns require this exact tuple type. A null or any other
                    // argument skips the case and ends in the default branch, which logs an error
                    // and shows nothing.
                    case Views.ADD_EDIT_TIME_CLOCK_ENTRY when theArgument is Tuple<VolunteerModel, VolunteerTimeClockModel> theEntry:
                        ShowControl(new TimeClockEntryControl(theEntry.Item1, theEntry.Item2), "Time Clock Entry", theResult, theCloseCallBack);
                        break;
                    case Views.UPDATE_VOLUNTEER_PASSWORD:
                        ShowControl(new UpdateVolunteerPasswordControl(theArgument as VolunteerModel), "Update Volunteer Password", theResult, theCloseCallBack);
                        break;
                    // As with product registration, theResult runs on close, whatever was done
                    // inside.
                    case Views.MANAGE_USERS:
                        // Users are saved in their own popup: the caller hears of the list when it closes
                        ShowControl(new UsersControl(), "Users", null, theCloseCallBack, false, theOnClosed: theResult);
                        break;
                    case Views.ADD_EDIT_USER:
                        ShowControl(new AddEditUserControl(theArgument as UserModel), "User", theResult, theCloseCallBack);
                        break;
                    case Views.DONORS:
                        ShowWindow(new DonorsView(), theResult);
                        break;
                    case Views.DONOR:
                        ShowControl(new DonorControl(theArgument as DonorModel), "Donor", theResult, theCloseCallBack);
                        break;
                    case Views.DONATION:
                        // A hard cast, unlike the pattern cases. Any argument other than this
                        // tuple type throws, and a null argument throws at Item1.
                        var theDonorDonation = (Tuple<DonorModel, DonationModel>)theArgument;
                        ShowControl(new DonationControl(theDonorDonation.Item1, theDonorDonation.Item2), "Donation", theResult, theCloseCallBack);
                        break;
                    case Views.DONATION_TYPE:
                        ShowControl(new DonationTypeControl(theArgument as DonationTypeModel), "Donation Type", theResult, theCloseCallBack);
                        break;
                    case Views.REPORTS:
                        // A null argument, or one that is not a ReportType, opens the clients
                        // report.
                        ShowWindow(new ReportsView(theArgument as ReportType? ?? ReportType.CLIENTS), theResult);
                        break;
                    case Views.SYSTEM_SETTINGS:
                        ShowWindow(new SystemSettingsView(), theResult);
                        break;
                    case Views.APPLICATION_ERROR_LOGS:
                        // No Save button: these log views only display data.
                        ShowControl(new ApplicationErrorLogsControl(), "Application Error Logs", theResult, theCloseCallBack, false);
                        break;
                    case Views.AUDIT_LOGS:
                        ShowControl(new AuditLogsControl(), "Audit Logs", theResult, theCloseCallBack, false);
                        break;
                    case Views.ACTIVITY_TYPE:
                        ShowControl(new ActivityTypeControl(theArgument as ActivityTypeModel), "Activity Type", theResult, theCloseCallBack);
                        break;
                    case Views.ETHNICITY:
                        ShowControl(new EthnicityControl(theArgument as EthnicityModel), "Race", theResult, theCloseCallBack);
                        break;
                    case Views.STATE:
                        ShowControl(new StateControl(theArgument as StateModel), "State", theResult, theCloseCallBack);
                        break;
                    case Views.ACTIVITY_LOG_POPUP:
                        ShowControl(new ActivityLogControl(theArgument as ActivityLogModel), "Activity Log", theResult, theCloseCallBack);
                        break;
                    // The client comes from the cached Clients list. If that list is not loaded or
                    // lacks the ID, the control gets null for the client.
                    case Views.ADD_EDIT_CHECK_IN when theArgument is ActivityLogModel theCheckIn:
                        ShowControl(new ClientCheckInControl(Clients.FirstOrDefault(x => x.ClientID == theCheckIn.ClientID), theCheckIn), "Client Check-In", theResult, theCloseCallBack);
                        break;
                    case Views.ADD_EDIT_NOTE:
                        ShowControl(new ClientNoteControl(theArgument as ActivityLogModel), "Client Note", theResult, theCloseCallBack);
                        break;
                    case Views.CLIENT_MESSAGE when theArgument is Tuple<ClientMessageModel, ClientModelExtended> theMessage:
                        ShowControl(new ClientMessageControl(theMessage.Item1, theMessage.Item2), "Client Message", theResult, theCloseCallBack);
                        break;
                    case Views.CLIENT_MESSAGES:
                        ShowControl(new ClientMessagesControl(), "Unread Client Messages", theResult, theCloseCallBack, false);
                        break;
                    case Views.ADD_EDIT_BANNED when theArgument is Tuple<ClientModelExtended, BannedClientRelModel> theBan:
                        ShowControl(new ClientBannedControl(theBan.Item1, theBan.Item2), "Banned", theResult, theCloseCallBack);
                        break;
                    case Views.ADD_EDIT_TRESPASSED when theArgument is Tuple<ClientModelExtended, TrespassedClientRelModel> theTrespass:
                        ShowControl(new ClientTrespassedControl(theTrespass.Item1, theTrespass.Item2), "Trespassed", theResult, theCloseCallBack);
                        break;
                    case Views.VERBAL_WARNING when theArgument is Tuple<ClientVerbalWarningRelModel, ClientModelExtended> theWarning:
                        ShowControl(new ClientVerbalWarningControl(theWarning.Item1, theWarning.Item2), "Verbal Warning", theResult, theCloseCallBack);
                        break;
                    case Views.CLIENT_IMPORT:
                        // Same popup as the other editors, with the Save button relabelled
                        // "Import".
                        ShowControl(new ImportControl(), "Import Clients", theResult, theCloseCallBack, theSaveBtnText: "Import");
                        break;
                    case Views.CLIENT_ADMIN:
                        ShowWindow(new ClientAdminView(), theResult);
                        break;
                    default:
                        // LogError accepts a null exception, so an unknown screen is only logged
                        // and no error is shown to the user.
                        LogError(null, $"There is no screen for {view}.");
                        break;
                }
            });
        }

        /// <summary>
        ///     Opens a client's screen on the given tab; the save callback gets the saved client, the close callback is
        ///     called when the screen closes through its Save or Close button
        /// </summary>
        public static void ShowView(Views view, ClientModelExtended theClient = null, Action<ClientModelExtended> theSaveCallback = null, Action theCloseCallBack = null, PartnerTabItem theTabItem = PartnerTabItem.GENERAL)
        {
            // Only the client editor is handled here. The client, the callbacks and the starting
            // tab are passed straight to it.
            Current.Dispatcher.Invoke(() =>
            {
                switch (view)
                {
                    case Views.ADDEDITCLIENT:
                        ShowWindow(new AddEditClientView(theClient, theSaveCallback, theCloseCallBack, theTabItem));
                        break;
                    default:
                        LogError(null, $"There is no screen for {view}.");
                        break;
                }
            });
        }

        /// <summary>
        ///     Shows the control in a popup with a Close button and, if asked for, a Save button, and waits for it to close
        /// </summary>
        private static void ShowControl(BaseUserControl theControl, string theTitle, EventHandler theResult, Action theCloseCallBack, bool theShowSaveButton = true, string theSaveBtnText = "Save", EventHandler theOnClosed = null)
        {
            // Save-button results go through BasePopupView's CallBack, while theOnClosed below is
            // raised only when the window closes.
            var thePopup = new BasePopupView(new BasePopupViewParams
            {
                UserControl = theControl,
                PopupTitle = theTitle,
                ShowSaveButton = theShowSaveButton,
                SaveBtnText = theSaveBtnText,
                ShowCloseButton = true,
                CallBack = theResult,
                CloseCallBack = theCloseCallBack
            });
            if (theOnClosed != null)
                thePopup.Closed += (s, e) => theOnClosed(thePopup, EventArgs.Empty);

            // The owner keeps the popup above the window that opened it. Ownership must be set
            // before ShowDialog.
            thePopup.Owner = GetActiveWindow();
            // Modal: control returns only after the popup closes, which is why ShowPopup's Invoke
            // blocks its caller.
            thePopup.ShowDialog();
        }

        /// <summary>
        ///     Shows a popup without buttons that closes itself, or through ClosePopup
        /// </summary>
        private static void ShowBusyPopup(BaseUserControl theControl, string theTitle, EventHandler theResult)
        {
            var thePopup = new BasePopupView(new BasePopupViewParams { UserControl = theControl, PopupTitle = theTitle, CallBack = theResult, ResizeMode = ResizeMode.NoResize });
            // Clears the field however the popup closes, so ClosePopup does nothing once it is
            // gone.
            thePopup.Closed += (s, e) => myBusyPopup = null;
            thePopup.Owner = GetActiveWindow();
            myBusyPopup = thePopup;
            // Show, not ShowDialog, so ShowPopup returns while the loading popup keeps running.
            thePopup.Show();
        }

        /// <summary>
        ///     Opens a window; the result handler, if any, is called when it closes
        /// </summary>
        private static void ShowWindow(Window theWindow, EventHandler theResult = null)
        {
            if (theResult != null)
                theWindow.Closed += (s, e) => theResult(theWindow, EventArgs.Empty);

            theWindow.Owner = GetActiveWindow();
            theWindow.Show();
        }

        /// <summary>
        ///     Loads the system lists and the clients, and calls the handler when all is loaded
        /// </summary>
        public static void LoadSystemTypeData(EventHandler theOnLoaded)
        {
            // The handler runs when the loading popup reports back through its CallBack.
            ShowPopup(Views.LOADING_TYPES_POPUP, null, (s, e) =>
            {
                // True only if all seven lists hold at least one item. theOnLoaded is called
                // either way, so login goes on, and a later login with the flag still false loads
                // the lists again.
                SystemDataInitialized = ClientTypes.Any() && EventTypes.Any() && ActivityTypes.Any() && ActivityTypeEventTypeRels.Any() && States.Any() && Ethnicities.Any() && DonationTypes.Any();
                theOnLoaded?.Invoke(s, e);
            });
        }

        /// <summary>
        ///     Opens the login window; not while the program is closing
        /// </summary>
        public static void ShowLogin()
        {
            if (myIsClosing)
                return;

            // BeginInvoke queues the window and returns, so ShowLogin does not wait on the UI
            // thread.
            Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var theLogin = new LoginView();
                // Closing the login window, rather than logging in, ends the program
                theLogin.Closed += (s, e) => { if (Current.MainWindow == theLogin) CloseApp(); };
                Current.MainWindow = theLogin;
                theLogin.Show();
            }));
        }

        /// <summary>
        ///     Starts the user's session: loads the system data if it is not loaded yet, then opens the main window
        /// </summary>
        public static void LoginSuccessful(UserModel theUser)
        {
            Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Runs inside BeginInvoke, so the session fields change on the UI thread.
                CurrentUser = theUser;
                // Random.Next excludes its upper bound, so IDs run from 1 to int.MaxValue minus 1,
                // and the start-up session is replaced.
                SessionID = new Random().Next(1, int.MaxValue);
                // Written after CurrentUser is set, so the entry carries this user's name and ID.
                AddAuditEntry("Login Successful", $"{theUser.FirstName} {theUser.LastName} ({theUser.UserID})");

                // Loading can be turned off through InitializeSystemData. Once loaded, the lists
                // are reused for later logins in the same run.
                if (InitializeSystemData && !SystemDataInitialized)
                    LoadSystemTypeData((s, e) => ShowMainWindow());
                else
                    ShowMainWindow();
            }));
        }

        private static void ShowMainWindow()
        {
            Current.Dispatcher.Invoke(() =>
            {
                // Taken before MainWindow is replaced, so the old window can be closed afterwards.
                var theLogin = Current.MainWindow;
                var theMainWindow = new MainWindow();
                // Must come before closing the login window. Otherwise its Closed handler would
                // still see it as MainWindow and end the program.
                Current.MainWindow = theMainWindow;
                theMainWindow.Show();
                theLogin?.Close();

                // The login's wait cursor ends here
                System.Windows.Input.Mouse.OverrideCursor = null;
            });
        }
        #endregion

        #region Start-Up
        private void OnAppStartup(object theSender, StartupEventArgs theArgs)
        {
            // All three handlers are hooked first, so failures in the start-up steps below are
            // logged. Setting Handled keeps the program running after a UI-thread exception.
            DispatcherUnhandledException += (s, e) => { LogError(e.Exception, "Unhandled exception."); e.Handled = true; };
            // This event only reports the exception; it cannot keep the process alive.
            AppDomain.CurrentDomain.UnhandledException += (s, e) => LogError(e.ExceptionObject as Exception, "Unhandled exception.");
            // SetObserved marks the task exception as handled once it has been logged.
            TaskScheduler.UnobservedTaskException += (s, e) => { LogError(e.Exception, "Unobserved task exception."); e.SetObserved(); };

            // Runs before LoadAppConfig, which may write its file into DIRECTORY_APPLICATION_DATA
            // on the first run.
            FileService.Instance.CreateSystemDirectories();
            LoadAppConfig();
            // Gives log and audit entries written before login a session number other than 0.
            // Login replaces it.
            SessionID = new Random().Next(1, int.MaxValue);

            myNetCommsService = new NetCommsService();
            // The callback is set before Start so the first status change reaches
            // OnNetworkStatusChanged.
            myNetCommsService.OnNetworkStatusChanged = OnNetworkStatusChanged;
            myNetCommsService.Start();

            // The login window is the last start-up step. Closing it without logging in ends the
            // program.
            ShowLogin();
        }

        private void OnAppExit(object theSender, ExitEventArgs theArgs)
        {
            // The null check covers an exit that comes before OnAppStartup has created the
            // service.
            myNetCommsService?.Stop();
        }
        #endregion
    }
}
