/*
 * Backs the main window: it filters the app-wide client list by search text, tracks the selected
 * client, and exposes that client's status text, icons and colors for binding. It also switches
 * between the dashboard and admin-tools panels. Typing into SearchClientText runs
 * StartSearchAsync, which filters App.Clients on a worker thread and publishes the result and a
 * selection index on the UI dispatcher. Setting SelectedSearchClient to a client with a positive
 * ID passes it to the ViewModelHelperModerator and loads its per-client helper data, while
 * myIsLoadingViewModelHelpers holds back overlapping loads. Add, edit and delete go through App
 * dialogs and ClientsController, then patch the client lists and rerun the search. ViewModelIsBusy
 * makes a full reload skip while a delete or another reload is running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using WelnoVo.Common;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Helpers;
using WelnoVo.Common.Controllers;
using WelnoVo.Model;
using WelnoVo.ViewModel.Helpers;
using Views = WelnoVo.Common.Enums.Views;

namespace WelnoVo.ViewModel
{
    /// <summary>
    /// The constructor runs Init. RegisterPostInitDependencies is a separate, later step that wires
    /// the moderator's update-message event once construction is done.
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        #region Member Variables
        /// <summary>
        /// Last connection state seen by OnNetworkStatusChanged. Each new notification is compared
        /// with it so that the no-network check runs only on a change. Volatile, so reads see the
        /// latest write across threads.
        /// </summary>
        private volatile bool myIsConnected;
        /// <summary>
        /// Serializes OnNetworkStatusChanged so that the compare of myIsConnected with each
        /// notification and its store of the new value are not interleaved.
        /// </summary>
        private readonly object myLock = new object();
        /// <summary>
        /// Selection index that StartSearchAsync restores when a search does not settle on index 0.
        /// UpdateClientsAsync saves the current index here, and ProcessDeletedClientAsync stores
        /// the value returned by GetClientIDAfter.
        /// </summary>
        private int mySelectedSearchClientIndexCache;
        #endregion

        #region Public Data Members

        #region EventHandler
        /// <summary>
        /// Raised by OnClientSelected, with the helper that reported a selection as the sender.
        /// </summary>
        public EventHandler UnselectAllClients;

        /// <summary>
        /// Raised by UpdateClientsAsync with the saved client's position in ClientSearchItems as
        /// the sender, so the view can select that row.
        /// </summary>
        public EventHandler OnSetSelectedItem;
        #endregion

        public Guid SystemID => App.AppConfig.SystemID;

        public int SessionID => App.SessionID;

        public int UserID => App.CurrentUser.UserID;

        public string Username => App.CurrentUser.FirstName + " " + App.CurrentUser.LastName;

        /// <summary>
        /// The admin flag rendered as the text Yes or No for display.
        /// </summary>
        public string IsAdmin => App.CurrentUser.IsAdmin ? "Yes" : "No";

        public string DeviceDescription => App.AppConfig.DeviceDescription;
        #endregion

        #region Private Members
        private ObservableCollection<ClientModelExtended> myClientSearchItems;

        private ClientModelExtended mySelectedSearchClient;

        private int mySelectedSearchClientIndex;

        /// <summary>
        /// When true, assigning SearchClientText only stores and announces the text, without
        /// running a search.
        /// </summary>
        public bool SkipSearch;

        private string mySearchClientText;

        private bool myLoadSelectedClientSpinnerEnabled;

        private Visibility myLoadSelectedClientWaitVisibility;

        private bool myTiClientGeneralIsSelected;

        #region Color Members
        private Brush myDashboardBtnBgColor;

        private Brush myDashboardBtnFgColor;

        private Brush myCheckInBtnBgColor;
        
        private Brush myCheckInBtnFgColor;

        private Brush myAddNewClientBtnBgColor;

        private Brush myAddNewClientBtnFgColor;

        private Brush mySendMessageBtnBgColor;

        private Brush mySendMessageBtnFgColor;

        private Brush myAddNoteBtnBgColor;

        private Brush myAddNoteBtnFgColor;

        private Brush myAdminToolsBtnBgColor;

        private Brush myAdminToolsBtnFgColor;
        #endregion

        private ViewModelHelperModerator myViewModelHelperModerator;

        /// <summary>
        /// Selection flags read by the matching *TabVisibility properties and written by the
        /// SetTab...UI methods.
        /// </summary>
        private bool myDashboardTabSelected;
        private bool myCheckInTabSelected;
        private bool myAddNewClientTabSelected;
        private bool mySendMessageTabSelected;
        private bool myAddNoteTabSelected;
        private bool myAdminToolsTabSelected;
        private bool myCheckInEnabled;
        
        /// <summary>
        /// True from the start of a selected-client load until it ends. While it is set,
        /// SetSelectedClient does not start a load for another positive-ID client.
        /// </summary>
        private bool myIsLoadingViewModelHelpers;

        /// <summary>
        /// Backs RefreshAllIsEnabled; CmdRefresh clears it before each refresh.
        /// </summary>
        private bool myRefreshAllIsEnabled;
        #endregion

        #region Public Properties
        public ObservableCollection<ClientModelExtended> ClientSearchItems
        {
            get => myClientSearchItems;
            // Replacing the collection also re-announces ClientsFoundHeader, whose count is read
            // from it.
            set
            {
                myClientSearchItems = value;
                OnPropertyChanged("ClientSearchItems");
                OnPropertyChanged("ClientsFoundHeader");
            }
        }

        public ClientModelExtended SelectedSearchClient
        {
            // Never returns null: with nothing selected, a fresh empty client is returned on every
            // read. This lets the status properties below read members without null checks.
            get => mySelectedSearchClient ?? (new ClientModelExtended());
            set
            {
                mySelectedSearchClient = value;
                OnPropertyChanged("SelectedSearchClient");
                // A null client or one with an ID of zero or below is stored and announced, but it
                // does not reach the helpers and no load starts.
                if (mySelectedSearchClient == null || mySelectedSearchClient.ClientID <= 0)
                {
                    return;
                }
                // The moderator must hold the new client before SetSelectedClient starts loading
                // its helper data.
                SetViewModelHelpersSelectedSearchClient();
                SetSelectedClient();
            }
        }

        /// <summary>
        /// The trailing fallback turns a null FullClientIdentifier into an empty string.
        /// </summary>
        public string SelectedSearchClientTitle => ((SelectedSearchClient != null && SelectedSearchClient.ClientID > 0) ? SelectedSearchClient.FullClientIdentifier : "No Client Selected") ?? string.Empty;

        public int SelectedSearchClientIndex
        {
            get => mySelectedSearchClientIndex;
            set
            {
                mySelectedSearchClientIndex = value;
                OnPropertyChanged("SelectedSearchClientIndex");
            }
        }

        public string SearchClientText
        {
            get => mySearchClientText;
            set
            {
                mySearchClientText = value;
                OnPropertyChanged("SearchClientText");
                // Every assignment, the placeholder text included, reruns the search unless
                // SkipSearch is set. The search treats the placeholder like empty text and lists
                // all clients.
                if (SkipSearch)
                {
                    return;
                }

                SearchClients(SearchClientText);
            }
        }
        
        /// <summary>
        /// With no collection yet, the interpolated count is empty and the text reads " Clients
        /// Found".
        /// </summary>
        public string ClientsFoundHeader => $"{ClientSearchItems?.Count} Clients Found";

        /// <summary>
        /// Padded with spaces for a tab header. The number is the sum of the four age-range counts;
        /// for example, 2, 1, 0 and 3 give "   Family (6)   ".
        /// </summary>
        public string FamilyHeader => $"   Family ({GetSelectedSearchClientFamilyCount()})   ";

        public Visibility IsClientSelected
        {
            get
            {
                // Any nonzero ID, a negative one included, counts as selected here. The edit and
                // delete checks below require an ID above zero.
                return SelectedSearchClient?.ClientID != 0 ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// This property and ClientStatusVisibility are exact opposites: the warning area shows for
        /// a banned or trespassed client, and the status area shows otherwise.
        /// </summary>
        public Visibility WarningStatusVisibility => SelectedSearchClient.IsBanned || SelectedSearchClient.IsTrespassed ? Visibility.Visible : Visibility.Hidden;

        public Visibility ClientStatusVisibility  => SelectedSearchClient.IsBanned || SelectedSearchClient.IsTrespassed ? Visibility.Hidden : Visibility.Visible;

        public string ClientStatusImagePath 
        {
            get
            {
                // Checks run in priority order and the first match wins; for example, an inactive
                // client with one verbal warning gets the warning icon. The last check is reached
                // only for an ID of zero or below with no warnings, and there ClientStatusContent
                // always returns Unknown Status. A hidden status area (banned or trespassed) gives
                // an empty path.
                if(ClientStatusVisibility == Visibility.Visible)
                { 
                    if (SelectedSearchClient.VerbalWarningCount > 0)
                    {
                        return "../Images/warning_small.png";
                    }

                    if (SelectedSearchClient.IsDeleted)
                    {
                        return "../Images/questionmarks2.png";
                    }

                    if (SelectedSearchClient.IsInactive || SelectedSearchClient.IsDeceased)
                    {
                        return "../Images/inactive_logo_small.png";
                    }

                    if (SelectedSearchClient.ClientID > 0)
                    {
                        return "../Images/checkmark_small.png";
                    }

                    if (ClientStatusContent.Equals("Unknown Status"))
                    {
                        return "../Images/questionmarks2_green.png";
                    }
                }
                
                return string.Empty;
            }
        }

        public Brush ClientStatusBgColor => Brushes.Transparent;

        public Brush ClientStatusForeground
        {
            get
            {
                // Warnings, deletion and death show black, inactivity shows gray, and everything
                // else shows green. The order only matters when flags overlap.
                if (SelectedSearchClient.VerbalWarningCount > 0)
                {
                    return Brushes.Black;
                }

                if (SelectedSearchClient.IsDeleted || SelectedSearchClient.IsDeceased )
                {
                    return Brushes.Black;
                }

                if (SelectedSearchClient.IsInactive )
                {
                    return Brushes.Gray;
                }

                return Brushes.Green;
            }
        }

        /// <summary>
        /// Plain concatenation of the App base URL and the client's ImageSource value.
        /// </summary>
        public string SelectedSearchClientImageSource => App.ClientImageSourceURLBase + SelectedSearchClient.ImageSource;

        public string WarningImagePath
        {
            get
            {
                // Banned takes precedence over trespassed. For a client who is neither, the status
                // icon path is reused.
                if (SelectedSearchClient.IsBanned)
                {
                    return "../Images/banned_small_white.png";
                }

                if (SelectedSearchClient.IsTrespassed)
                {
                    return "../Images/trespassed_small.png";
                }

                return ClientStatusImagePath;
            }
        }

        public string ClientStatusContent
        {
            get
            {
                // The priority order differs from ClientStatusImagePath: verbal warnings win, then
                // an ID of zero or below reads Unknown Status before the deleted, inactive and
                // deceased flags are checked. For example, an inactive client with
                // InactiveDayCount 12 and no warnings reads "Inactive (12 Days)".
                if (SelectedSearchClient.VerbalWarningCount > 0)
                {
                    return $"Has {SelectedSearchClient.VerbalWarningCount} verbal warning(s)...";
                }

                if (SelectedSearchClient.ClientID <= 0)
                {
                    return "Unknown Status";
                }

                if (SelectedSearchClient.IsDeleted)
                {
                    return "Deleted";
                }

                if (SelectedSearchClient.IsInactive)
                {
                    return $"Inactive ({SelectedSearchClient.InactiveDayCount} Days)";
                }

                if (SelectedSearchClient.IsDeceased)
                {
                    return "Is Deceased";
                }

                return "Is in good standing!";
            }
        }

        public Visibility UnreadMessagesVisibility => SelectedSearchClient.HasUnreadMessages ? Visibility.Visible : Visibility.Hidden;

        /// <summary>
        /// Same icon as UnreadMessagesIconPath when there is unread mail, and a white variant
        /// otherwise.
        /// </summary>
        public string MessagesIconPath => SelectedSearchClient.HasUnreadMessages ? "../Images/mail_small.png" : "../Images/mail_small_white.png";

        public string UnreadMessagesIconPath => "../Images/mail_small.png";

        public bool LoadSelectedClientSpinnerEnabled
        {
            get => myLoadSelectedClientSpinnerEnabled;
            set
            {
                myLoadSelectedClientSpinnerEnabled = value;
                OnPropertyChanged("LoadSelectedClientSpinnerEnabled");
            }
        }

        public Visibility LoadSelectedClientWaitVisibility
        {
            get => myLoadSelectedClientWaitVisibility;
            set
            {
                myLoadSelectedClientWaitVisibility = value;
                OnPropertyChanged("LoadSelectedClientWaitVisibility");
            }
        }

        public bool TiClientGeneralIsSelected
        {
            get => myTiClientGeneralIsSelected;
            set
            {
                myTiClientGeneralIsSelected = value;
                OnPropertyChanged("TiClientGeneralIsSelected");
            }
        }

        #region Tabs Colors

        /// <summary>
        /// Each tab button has a background and foreground brush pair set by its SetTab...UI
        /// method. These setters store and announce without comparing old and new values.
        /// </summary>
        public Brush DashboardBtnBgColor
        {
            get => myDashboardBtnBgColor;
            set
            {
                myDashboardBtnBgColor = value;
                OnPropertyChanged("DashboardBtnBgColor");
            }
        }

        public Brush DashboardBtnFgColor
        {
            get => myDashboardBtnFgColor;
            set
            {
                myDashboardBtnFgColor = value;
                OnPropertyChanged("DashboardBtnFgColor");
            }
        }

        public Brush CheckInBtnBgColor
        {
            get => myCheckInBtnBgColor;
            set
            {
                myCheckInBtnBgColor = value;
                OnPropertyChanged("CheckInBtnBgColor");
            }
        }

        public Brush CheckInBtnFgColor
        {
            get => myCheckInBtnFgColor;
            set
            {
                myCheckInBtnFgColor = value;
                OnPropertyChanged("CheckInBtnFgColor");
            }
        }

        public Brush AddNewClientBtnBgColor
        {
            get => myAddNewClientBtnBgColor;
            set
            {
                myAddNewClientBtnBgColor = value;
                OnPropertyChanged("AddNewClientBtnBgColor");
            }
        }

        public Brush AddNewClientBtnFgColor
        {
            get => myAddNewClientBtnFgColor;
            set
            {
                myAddNewClientBtnFgColor = value;
                OnPropertyChanged("AddNewClientBtnFgColor");
            }
        }

        public Brush SendMessageBtnBgColor
        {
            get => mySendMessageBtnBgColor;
            set
            {
                mySendMessageBtnBgColor = value;
                OnPropertyChanged("SendMessageBtnBgColor");
            }
        }

        public Brush SendMessageBtnFgColor
        {
            get => mySendMessageBtnFgColor;
            set
            {
                mySendMessageBtnFgColor = value;
                OnPropertyChanged("SendMessageBtnFgColor");
            }
        }

        public Brush AddNoteBtnBgColor
        {
            get => myAddNoteBtnBgColor;
            set
            {
                myAddNoteBtnBgColor = value;
                OnPropertyChanged("AddNoteBtnBgColor");
            }
        }

        public Brush AddNoteBtnFgColor
        {
            get => myAddNoteBtnFgColor;
            set
            {
                myAddNoteBtnFgColor = value;
                OnPropertyChanged("AddNoteBtnFgColor");
            }
        }

        public Brush AdminToolsBtnBgColor
        {
            get => myAdminToolsBtnBgColor;
            set
            {
                myAdminToolsBtnBgColor = value;
                OnPropertyChanged("AdminToolsBtnBgColor");
            }
        }

        public Brush AdminToolsBtnFgColor
        {
            get => myAdminToolsBtnFgColor;
            set
            {
                myAdminToolsBtnFgColor = value;
                OnPropertyChanged("AdminToolsBtnFgColor");
            }
        }
        #endregion


        /// <summary>
        /// Created once in Init. Registration, LoadTab, SetDefaultDates and the loads all
        /// dereference it without null checks, so it must be set before any of them run.
        /// </summary>
        public ViewModelHelperModerator ViewModelHelperModerator
        {
            get => myViewModelHelperModerator;
            set
            {
                myViewModelHelperModerator = value;
                OnPropertyChanged("ViewModelHelperModerator");
            }
        }

        /// <summary>
        /// Hidden rather than Collapsed, so a hidden panel keeps its layout space.
        /// </summary>
        public Visibility DashboardTabVisibility => !myDashboardTabSelected ? Visibility.Hidden : Visibility.Visible;

        public Visibility CheckInTabVisibility => !myCheckInTabSelected ? Visibility.Hidden : Visibility.Visible;

        public Visibility AddNewClientTabVisibility => !myAddNewClientTabSelected ? Visibility.Hidden : Visibility.Visible;

        public Visibility SendMessageTabVisibility => !mySendMessageTabSelected ? Visibility.Hidden : Visibility.Visible;

        public Visibility AddNoteTabVisibility => !myAddNoteTabSelected ? Visibility.Hidden : Visibility.Visible;

        public Visibility AdminToolsVisibility => !myAdminToolsTabSelected ? Visibility.Hidden : Visibility.Visible;

        /// <summary>
        /// Depends only on the logged-in user's admin flag, not on which tab is selected. Init
        /// announces it once at start.
        /// </summary>
        public Visibility AdminToolsTabVisibility => App.CurrentUser.IsAdmin ? Visibility.Visible : Visibility.Hidden;

        public string ConnectionStatus => App.ConnectionStatus;

        /// <summary>
        /// Green when App reports a connection, red otherwise. Re-announced from
        /// OnNetworkStatusChanged.
        /// </summary>
        public Brush BgColorConnectionStatus => App.IsConnected ? Brushes.Green : Brushes.Red;

        public bool EditClientEnabled
        {
            get
            {
                // Requires a client with an ID above zero, a connection, initialized system data
                // and the CanEditClients permission. The null-conditional comparison is false when
                // there is no client. ProcessCmdEditClient itself also admits admins who lack that
                // permission.
                return SelectedSearchClient?.ClientID > 0 && App.IsConnected && App.SystemDataInitialized && App.CurrentUser.CanEditClients;
            }
        }

        public bool DeleteClientEnabled
        {
            get
            {
                // Same conditions as EditClientEnabled, but with the CanDeleteClients permission.
                return SelectedSearchClient?.ClientID > 0 && App.IsConnected && App.SystemDataInitialized && App.CurrentUser.CanDeleteClients;
            }
        }

        /// <summary>
        /// Admins or users who can edit clients may refresh or add once connected and once system
        /// data is initialized.
        /// </summary>
        public bool RefreshClientsIsEnabled => App.IsConnected && App.SystemDataInitialized && (App.CurrentUser.IsAdmin || App.CurrentUser.CanEditClients);
        
        public bool AddClientEnabled => App.IsConnected && App.SystemDataInitialized && (App.CurrentUser.IsAdmin || App.CurrentUser.CanEditClients);

        public bool CheckInEnabled
        {
            get => myCheckInEnabled;
            set
            {
                myCheckInEnabled = value;
                OnPropertyChanged("CheckInEnabled");
            }
        }

        /// <summary>
        /// Set by LoadAllDataAsync and by the delete command. LoadAllDataAsync returns at once
        /// while it is true.
        /// </summary>
        public bool ViewModelIsBusy { get; private set; }

        public bool RefreshAllIsEnabled 
        {
            get => myRefreshAllIsEnabled;
            set
            {
                myRefreshAllIsEnabled = value;
                OnPropertyChanged("RefreshAllIsEnabled");
            }
        }

        #endregion

        #region Command Properties
        
        #region cmdRefresh    
        /// <summary>
        /// Each command is created on first read and then reused; its setter swaps in another
        /// command.
        /// </summary>
        ICommand myCmdRefresh = null;

        public ICommand CmdRefresh
        {
            get
            {
                return myCmdRefresh ?? (myCmdRefresh = new Updater<string>(theCommand =>
                {
                    // Disables the refresh control before the refresh starts.
                    RefreshAllIsEnabled = false;
                    ProcessCmndRefresh(theCommand);
                }));
            }
            set
            {
                myCmdRefresh = value;
            }
        }
        #endregion

        #region cmdBtnMenu
        ICommand myCmdBtnMenu = null;

        public ICommand CmdBtnMenu
        {
            get
            {
                return myCmdBtnMenu ?? (myCmdBtnMenu = new Updater<string>(x =>
                {
                    ProcessCmdBtnMenu(x);
                }));
            }
            set
            {
                myCmdBtnMenu = value;
            }
        }
        #endregion
        
        #region cmdClearSearchText
        ICommand myCmdClearSearchText = null;

        public ICommand CmdClearSearchText
        {
            get
            {
                return myCmdClearSearchText ?? (myCmdClearSearchText = new Updater<object>(x =>
                {
                    ProcessCmdClearSearchText();
                }));
            }
            set
            {
                myCmdClearSearchText = value;
            }
        }
        #endregion

        #region cmdEditClient
        ICommand myCmdEditClient = null;

        public ICommand CmdEditClient
        {
            get
            {
                return myCmdEditClient ?? (myCmdEditClient = new Updater<object>(x =>
                {
                    ProcessCmdEditClient();
                }));
            }
            set
            {
                myCmdEditClient = value;
            }
        }
        #endregion

        #region cmdDeleteClient
        ICommand myCmdDeleteClient = null;

        public ICommand CmdDeleteClient
        {
            get
            {
                // Takes the client to delete from the command parameter rather than from
                // SelectedSearchClient.
                return myCmdDeleteClient ?? (myCmdDeleteClient = new Updater<ClientModelExtended>(x =>
                {
                    ProcessCmdDeleteClient(x);
                }));
            }
            set
            {
                myCmdDeleteClient = value;
            }
        }
        #endregion
        
        #region cmdLogOut
        ICommand myCmdLogOut = null;

        public ICommand CmdLogOut
        {
            get
            {
                return myCmdLogOut ?? (myCmdLogOut = new Updater<object>(x =>
                {
                    ProcessCommandLogOut();
                }));
            }
            set
            {
                myCmdLogOut = value;
            }
        }
        #endregion

        #region cmdExit
        ICommand myCmdExit = null;

        public ICommand CmdExit
        {
            get
            {
                return myCmdExit ?? (myCmdExit = new Updater<object>(x =>
                {
                    ProcessCommandExit();
                }));
            }
            set
            {
                myCmdExit = value;
            }
        }
        #endregion
        
        #endregion

        #region Constructor
        /// <summary>
        /// Init runs inside the constructor, so the helpers, default dates and the first data load
        /// all start before the caller holds the instance.
        /// </summary>
        public MainViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle)
        {
            Init();
        }

        private void Init()
        {
            // Announced up front because AdminToolsTabVisibility has no setter and depends on the
            // logged-in user.
            OnPropertyChanged("AdminToolsTabVisibility");
            // Starts with the selected-client spinner off and its wait overlay hidden.
            StartStopWaitLoadSelectedClientData(false);

            // The moderator must exist before everything below, because the tab switch,
            // SetDefaultDates, the data load and Registration all reach helpers through it. It
            // receives SetSelectedSearchClientAsync and UpdateSelectedClientStatus as callbacks,
            // and UpdateProperties as the hook for refreshing the main view.
            ViewModelHelperModerator = new ViewModelHelperModerator(null, null, SetSelectedSearchClientAsync, UpdateSelectedClientStatus, null)
                {
                    UpdateMainViewProperties = UpdateProperties
                };
            
            ProcessCmdBtnMenu("Dashboard");

            // Assigning an empty client goes through the setter but stops at its ID check, so no
            // helper load starts.
            SelectedSearchClient = new ClientModelExtended();
            SetDefaultDates();
            // Not awaited: the load continues in the background while the rest of Init runs.
            LoadAllData();
            // Setting the placeholder itself runs a search that lists all clients. The empty
            // search right after runs the same filter again, and with empty text StartSearchAsync
            // picks index 0 whenever any client exists. Both searches run on the thread pool and
            // can finish in either order.
            SearchClientText = "Search Client by ID or Name...";
            SearchClients(string.Empty);
            SelectedSearchClientIndex = 0;

            TiClientGeneralIsSelected = true;
            
            // Hooks the helpers' selection events only after the moderator and its helpers exist.
            Registration();
        }

        private void Registration()
        {
            // All five helpers report selections through the same handler, which forwards them as
            // UnselectAllClients.
            ViewModelHelperModerator.ViewModelHelperClientMessaging.OnClientSelected += OnClientSelected;
            ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings.OnClientSelected += OnClientSelected;
            ViewModelHelperModerator.ViewModelHelperTrespassedClients.OnClientSelected += OnClientSelected;
            ViewModelHelperModerator.ViewModelHelperBannedClients.OnClientSelected += OnClientSelected;
            ViewModelHelperModerator.ViewModelHelperClientCheckIns.OnClientSelected += OnClientSelected;
        }

        public override void RegisterPostInitDependencies()
        {
            // Subscribing before forwarding means any update message raised during the moderator's
            // own registration is received.
            ViewModelHelperModerator.OnDisplayUpdateMessage += OnDisplayUpdateMessage;
            ViewModelHelperModerator.RegisterPostInitDependencies();
        }
        #endregion

        #region Private Functions
        private void LoadTab(string theSelectedTab)
        {
            // Every known tab except AdminTools keeps the dashboard panel visible and hides admin
            // tools; those entries only add a dialog on top of the dashboard. SendMessage and
            // AddNote do nothing more unless a client with a positive ID is selected, and CheckIn
            // depends on the helper's AddCheckInEnabled. An unknown name changes nothing.
            switch (theSelectedTab)
            {
                case "Dashboard":
                    SetTabDashboardUI(true);
                    SetTabAdminToolsUI(false);
                    break;

                case "CheckIn":
                    SetTabDashboardUI(true);
                    SetTabAdminToolsUI(false);
                    if (ViewModelHelperModerator.ViewModelHelperClientCheckIns.AddCheckInEnabled)
                        ViewModelHelperModerator.ViewModelHelperClientCheckIns.ProcessCmdCheckIn("AddNew");
                    break;

                case "AddNewClient":
                    SetTabDashboardUI(true);
                    SetTabAdminToolsUI(false);
                    ProcessCmdAddClient();
                    break;

                case "SendMessage":
                    SetTabDashboardUI(true);
                    SetTabAdminToolsUI(false);
                    if (SelectedSearchClient.ClientID > 0)
                        ViewModelHelperModerator.ViewModelHelperClientMessaging.ProcessCmdMessage("AddNew");
                    break;

                case "AddNote":
                    SetTabDashboardUI(true);
                    SetTabAdminToolsUI(false);
                    if (SelectedSearchClient.ClientID > 0)
                        ViewModelHelperModerator.ViewModelHelperClientNotes.ProcessCmdNote("AddNew");
                    break;

                case "AdminTools":
                    SetTabDashboardUI(false);
                    SetTabAdminToolsUI(true);
                    break;
            }
        }

        private void ProcessCmdClearSearchText()
        {
            // Returning early avoids a redundant search, since assigning SearchClientText reruns
            // it.
            if (SearchClientText.Equals("Search Client by ID or Name..."))
            {
                return;
            }

            SearchClientText = "Search Client by ID or Name...";
        }

        private void ProcessCmndRefresh(string theCommand)
        {
            // All goes through LoadAllData and its busy check. Each other key reloads one helper
            // list without awaiting it, and an unknown key does nothing.
            switch (theCommand)
            {
                case "All":
                    LoadAllData();
                    break;

                case "UnreadMessages":
                    ViewModelHelperModerator.ViewModelHelperClientMessaging.LoadClientsWithUnreadMessagesAsync();
                    break;

                case "VerbalWarnings":
                    ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings.LoadClientsWithVerbalWarningsAsync();
                    break;

                case "Trespassed":
                    ViewModelHelperModerator.ViewModelHelperTrespassedClients.LoadTrespassedClientsAsync();
                    break;

                case "Banned":
                    ViewModelHelperModerator.ViewModelHelperBannedClients.LoadBannedClientsAsync();
                    break;
            }
        }

        private void ProcessCmdBtnMenu(string theTabSelection)
        {
            LoadTab(theTabSelection);
        }

        public void ProcessCmdEditClient()
        {
            // Offline, nothing opens. Admins pass even without CanEditClients. With no client
            // selected, the getter's empty client is what ShowView receives.
            if (!App.IsConnected || (!App.CurrentUser.IsAdmin && !App.CurrentUser.CanEditClients))
            {
                return;
            }
            
            // AddEditClientSaveResult receives the saved client, both here and for new clients.
            App.ShowView(Views.ADDEDITCLIENT, SelectedSearchClient, AddEditClientSaveResult);
        }

        /// <summary>
        /// async void so that it can serve as a command action, which is why exceptions are caught
        /// here. ViewModelIsBusy stays true for the whole delete, so a LoadAllDataAsync started
        /// meanwhile returns at once.
        /// </summary>
        public async void ProcessCmdDeleteClient(ClientModelExtended theClientModel)
        {
            ViewModelIsBusy = true;
            try
            {
                await DeleteClientAsync(theClientModel);
            }
            catch (Exception ex)
            {
                App.LogError(ex, $"An error occurred deleting the client: {ex.Message}", true);
            }
            finally
            {
                ViewModelIsBusy = false;
            }
        }

        private void ProcessCmdAddClient()
        {
            if (!App.IsConnected || (!App.CurrentUser.IsAdmin && !App.CurrentUser.CanEditClients))
            {
                return;
            }

            // A null client asks ShowView for a new record; the same save callback handles both
            // adds and edits.
            App.ShowView(Views.ADDEDITCLIENT, null, AddEditClientSaveResult);
        }
        
        private void ProcessCommandLogOut()
        {
            CloseWindow();
        }

        private void ProcessCommandExit()
        {
            App.CloseApp();
        }

        private void LoadAllData()
        {
            // Starts LoadAllDataAsync without awaiting it; errors are logged inside that method.
            LoadAllDataAsync();
        }

        private async Task LoadAllDataAsync()
        {
            // A reload requested while another reload or a delete is running is dropped, not
            // queued.
            if (ViewModelIsBusy)
            {
                return;
            }

            ViewModelIsBusy = true;

            try
            {
                // Clients are refreshed before the search so that the search filters the new
                // App.Clients. With ConfigureAwait(false), later steps may continue off the UI
                // thread, which is why the search publishes its results through the dispatcher.
                await App.RefreshClientsAsync().ConfigureAwait(false);

                await StartSearchAsync(SearchClientText).ConfigureAwait(false);

                // The five helper lists load concurrently. WhenAll completes once all of them have
                // finished, and a failure surfaces as an exception caught below.
                await Task.WhenAll(new List<Task>{
                    ViewModelHelperModerator.ViewModelHelperClientMessaging.LoadClientsWithUnreadMessagesAsync(),
                    ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings.LoadClientsWithVerbalWarningsAsync(),
                    ViewModelHelperModerator.ViewModelHelperTrespassedClients.LoadTrespassedClientsAsync(),
                    ViewModelHelperModerator.ViewModelHelperBannedClients.LoadBannedClientsAsync(),
                    ViewModelHelperModerator.ViewModelHelperClientCheckIns.LoadCheckedInClientsAsync()
                }).ConfigureAwait(false);

                // Re-announces every property derived from the selected client once all lists are
                // loaded.
                UpdateProperties();
            }
            catch (Exception ex)
            {
                App.LogError(ex, $"An error occurred loading the clients: {ex.Message}", true);
            }
            finally
            {
                ViewModelIsBusy = false;
            }
        }
        
        private int GetSelectedSearchClientFamilyCount()
        {
            // This branch is never taken through the getter, which returns an empty client instead
            // of null.
            if (SelectedSearchClient == null)
            {
                return 0;
            }

            return SelectedSearchClient.AgeRange1 +
                   SelectedSearchClient.AgeRange2 +
                   SelectedSearchClient.AgeRange3 +
                   SelectedSearchClient.AgeRange4;
        }

        /// <summary>
        /// Contains no await, so it finishes synchronously. Putting the client's full name into
        /// SearchClientText reruns the search, unless SkipSearch is set, and narrows the list to
        /// clients whose identifier contains that name.
        /// </summary>
        private async Task SetSelectedSearchClientAsync(ClientModelExtended theSelectedClient)
        {
            SearchClientText = theSelectedClient.FullName;
        }
        
        private void SetViewModelHelpersSelectedSearchClient()
        {
            ViewModelHelperModerator.SelectedSearchClient = SelectedSearchClient;
        }

        private void LoadSelectedClient()
        {
            // Not awaited; errors are logged inside LoadViewModelHelpersAsync.
            LoadViewModelHelpersAsync();
        }

        private async Task LoadViewModelHelpersAsync()
        {
            // Captured before awaiting so it can be compared with the selection once the load
            // ends.
            var theClient = SelectedSearchClient;
            StartStopWaitLoadSelectedClientData(true);
            try
            {
                // The moderator also receives LoadViewModelHelperCallback, which clears the
                // spinner and the loading flag just as the finally block below does.
                await ViewModelHelperModerator.LoadViewModelHelpers(theClient, LoadViewModelHelperCallback).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                App.LogError(ex, $"An error occurred loading the selected client: {ex.Message}", true);
            }
            finally
            {
                // Cleared even on failure; otherwise SetSelectedClient would hold back every later
                // positive-ID client.
                StartStopWaitLoadSelectedClientData(false);
                myIsLoadingViewModelHelpers = false;
            }

            // a client selected while this one loaded is loaded now
            if (SelectedSearchClient.ClientID > 0 && SelectedSearchClient.ClientID != theClient.ClientID)
            {
                SetSelectedClient();
            }
        }

        private void LoadViewModelHelperCallback()
        {
            // Clearing the flag here lets SetSelectedClient start a new load even before
            // LoadViewModelHelpersAsync returns.
            UpdateProperties();
            StartStopWaitLoadSelectedClientData(false);
            myIsLoadingViewModelHelpers = false;
        }

        private void UpdateProperties()
        {
            // Announces every property derived from SelectedSearchClient or App state. A new
            // derived property must be added here to refresh along with them.
            OnPropertyChanged("SelectedSearchClientTitle");
            OnPropertyChanged("SelectedSearchClientImageSource");
            OnPropertyChanged("WarningStatusVisibility");
            OnPropertyChanged("WarningImagePath");
            OnPropertyChanged("ClientStatusVisibility");
            OnPropertyChanged("ClientStatusContent");
            OnPropertyChanged("ClientStatusImagePath");
            OnPropertyChanged("ClientStatusBgColor");
            OnPropertyChanged("ClientStatusForeground");
            OnPropertyChanged("UnreadMessagesIconPath");
            OnPropertyChanged("UnreadMessagesVisibility");
            OnPropertyChanged("IsClientSelected");
            OnPropertyChanged("EditClientEnabled");
            OnPropertyChanged("DeleteClientEnabled");
            OnPropertyChanged("AddClientEnabled");
            OnPropertyChanged("FamilyHeader");
        }

        private void UpdateSelectedClientStatus(object theSender, EventArgs theArgs)
        {
            // Reloads helper data for the current selection directly, skipping the
            // myIsLoadingViewModelHelpers check that SetSelectedClient applies. The call is not
            // awaited.
            LoadViewModelHelpersAsync();
        }

        private void SearchClients(string theSearch)
        {
            StartSearchAsync(theSearch);
        }

        private async Task StartSearchAsync(string theSearchText)
        {
            // Filtering runs on a thread-pool thread. The awaited task completes once the filter
            // and the synchronous dispatcher call inside it have both finished.
            await Task.Factory.StartNew(() => 
            {
                var filterdClients = new List<ClientModelExtended>();

                // theSearchText must not be null. Empty text, whitespace or the placeholder lists
                // every client. Otherwise the match is a case-insensitive substring test on
                // FullClientIdentifier; for example, "smi" matches any identifier containing
                // "Smith".
                if (string.IsNullOrEmpty(theSearchText.Trim()) || theSearchText.Contains("Search Client by ID or Name..."))
                {
                    // This is App.Clients itself, not a copy; the ObservableCollection below
                    // copies its items.
                    filterdClients = App.Clients;

                }
                else
                {
                    var searchText = theSearchText.ToLower().Trim();
                    filterdClients = App.Clients.Where(x => x.FullClientIdentifier.ToLower().Contains(searchText)).ToList();
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The bound collection is replaced on the UI thread, sorted by FullName.
                    ClientSearchItems = new ObservableCollection<ClientModelExtended>(filterdClients.OrderBy(x => x.FullName));

                    // Index 0 and a reset cache when exactly one client matches, or when any
                    // client matches an empty search. Otherwise the view first gets -1, clearing
                    // its selection, then the cached index; for example, after an edit at row 4
                    // the cache is 4 and row 4 is selected again. Whitespace-only text lists
                    // everyone but still takes the second path.
                    if ((ClientSearchItems.Count == 1) ||
                         (ClientSearchItems.Count > 0 && string.IsNullOrEmpty(theSearchText)))
                    {
                        SelectedSearchClientIndex = 0;
                        mySelectedSearchClientIndexCache = 0;
                    }
                    else
                    {
                        SelectedSearchClientIndex = -1;
                        SelectedSearchClientIndex = mySelectedSearchClientIndexCache;
                    }
                });
            });
        }

        private void OnClientSelected(object theSender, EventArgs theArgs)
        {
            // Ignores a null sender or one whose text form is empty.
            if (theSender == null || string.IsNullOrEmpty(theSender.ToString()))
            {
                return;
            }

            UnselectAllClients?.Invoke(theSender, theArgs);
        }
        
        private void StartStopWaitLoadSelectedClientData(bool theStart)
        {
            // The spinner and the wait overlay always switch together.
            LoadSelectedClientSpinnerEnabled = theStart;
            LoadSelectedClientWaitVisibility = theStart ? Visibility.Visible : Visibility.Hidden;
        }

        private void SetSelectedClient()
        {
            // While a load runs, a load for another positive-ID client is not started;
            // LoadViewModelHelpersAsync checks afterwards whether the selection moved and loads it
            // then. A client with an ID of zero or below passes this check.
            if (myIsLoadingViewModelHelpers && (SelectedSearchClient.ClientID > 0))
            {
                return;
            }

            // Set before the load starts, so a selection that arrives during the load is held
            // back.
            myIsLoadingViewModelHelpers = true;

            LoadSelectedClient();
        }

        private void SetDefaultDates()
        {
            // Both check-in date filters are set before the first data load, which Init starts
            // right after this.
            ViewModelHelperModerator.ViewModelHelperClientCheckIns.SetTodayCheckInFromDate();
            ViewModelHelperModerator.ViewModelHelperClientCheckIns.SetTodayCheckInToDate();
        }

        private void SetTabDashboardUI(bool theIsSelected)
        {
            // A selected tab gets a white background with steel-blue text, an unselected one a
            // transparent background with white text; the panel visibility is then re-announced.
            myDashboardTabSelected = theIsSelected;
            DashboardBtnBgColor = theIsSelected ? Brushes.White : Brushes.Transparent;
            DashboardBtnFgColor = theIsSelected ? Brushes.SteelBlue : Brushes.White;
            OnPropertyChanged("DashboardTabVisibility");
        }

        private void SetTabCheckInUI(bool theIsSelected)
        {
            myCheckInTabSelected = theIsSelected;
            CheckInBtnBgColor = theIsSelected ? Brushes.White : Brushes.Transparent;
            CheckInBtnFgColor = theIsSelected ? Brushes.SteelBlue : Brushes.White;
            OnPropertyChanged("CheckInVisibility");
        }

        private void SetTabAddNewClientUI(bool theIsSelected)
        {
            myAddNewClientTabSelected = theIsSelected;
            AddNewClientBtnBgColor = theIsSelected ? Brushes.White : Brushes.Transparent;
            AddNewClientBtnFgColor = theIsSelected ? Brushes.SteelBlue : Brushes.White;
            OnPropertyChanged("AddNewClientVisibility");
        }

        private void SetTabSendMessageUI(bool theIsSelected)
        {
            mySendMessageTabSelected = theIsSelected;
            SendMessageBtnBgColor = theIsSelected ? Brushes.White : Brushes.Transparent;
            SendMessageBtnFgColor = theIsSelected ? Brushes.SteelBlue : Brushes.White;
            OnPropertyChanged("SendMessageVisibility");
        }

        private void SetTabAddNoteUI(bool theIsSelected)
        {
            myAddNoteTabSelected = theIsSelected;
            AddNoteBtnBgColor = theIsSelected ? Brushes.White : Brushes.Transparent;
            AddNoteBtnFgColor = theIsSelected ? Brushes.SteelBlue : Brushes.White;
            OnPropertyChanged("AddNoteVisibility");
        }

        private void SetTabAdminToolsUI(bool theIsSelected)
        {
            myAdminToolsTabSelected = theIsSelected;
            AdminToolsBtnBgColor = theIsSelected ? Brushes.White : Brushes.Transparent;
            AdminToolsBtnFgColor = theIsSelected ? Brushes.SteelBlue : Brushes.White;
            OnPropertyChanged("AdminToolsVisibility");
        }

        public void OnNetworkStatusChanged(object theSender, NetworkStatusChangedEventArgs theStatusChangedArgs)
        {
            // The property announcements run on every notification. The network check runs only
            // when IsConnected differs from the last value seen. myIsConnected starts false, so a
            // first notification of false shows nothing, while a first notification of true calls
            // VerifyHasNetworkConnection, which returns without a dialog if App.IsConnected is
            // true.
            lock (myLock)
            {
                OnPropertyChanged("ConnectionStatus");
                OnPropertyChanged("CloudMenuIsEnabled");
                OnPropertyChanged("AddClientEnabled");
                OnPropertyChanged("DeleteClientEnabled");
                OnPropertyChanged("EditClientEnabled");
                OnPropertyChanged("AddClientMessageEnabled");
                OnPropertyChanged("DeleteClientMessageEnabled");
                OnPropertyChanged("BgColorConnectionStatus");

                if (myIsConnected != theStatusChangedArgs.IsConnected)
                {
                    VerifyHasNetworkConnection();
                }

                // Stored after the comparison, so the next notification is compared with this one.
                myIsConnected = theStatusChangedArgs.IsConnected;
            }
        }
        private void VerifyHasNetworkConnection()
        {
            // Decides from App.IsConnected, not from the event arguments.
            if (App.IsConnected)
            {
                return;
            }

            App.ShowMessageBox("No Network Connection",
                                $"An internet connection could not be detected.\n\nPlease check your network connection and try again.",
                                MessageBoxImage.Asterisk,
                                MessageBoxButton.OK);
        }

        private void AddEditClientSaveResult(ClientModelExtended theClient)
        {

            // The save result is queued on the UI dispatcher, and UpdateClientsAsync is started
            // there without being awaited.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateClientsAsync(theClient);
            }));
        }

        private async Task UpdateClientsAsync(ClientModelExtended theClientToUpdate)
        {
            // A null result leaves both lists and the selection unchanged.
            if (theClientToUpdate == null)
            {
                return;
            }

            // Saved so that the search below reselects the same row when it does not settle on
            // index 0.
            mySelectedSearchClientIndexCache = SelectedSearchClientIndex;

            // An entry with the same ID is removed and the saved instance added, so App.Clients
            // ends up holding the new object. No match means a new client.
            var clientToUpdate = App.Clients.FirstOrDefault(x => x.ClientID == theClientToUpdate.ClientID);

            if (clientToUpdate != null)
            {
                App.Clients.Remove(clientToUpdate);
                DisplayUpdateMessage($"{theClientToUpdate.FullName} Was Successfully Updated.");
            }
            else
            {
                DisplayUpdateMessage($"{theClientToUpdate.FullName} Was Successfully Added.");
            }

            // After the removal this adds the saved client. If another entry with the same ID is
            // still present, nothing is added.
            if (!App.Clients.Any(x => x.ClientID == theClientToUpdate.ClientID))
            {
                App.Clients.Add(theClientToUpdate);
            }

            // The search reuses the current text, so the saved client is listed only if it
            // matches.
            await StartSearchAsync(SearchClientText).ConfigureAwait(false);

            var theSavedClient = ClientSearchItems.FirstOrDefault(x => x.ClientID == theClientToUpdate.ClientID);

            // the saved client is not listed when it does not match the search text
            if (theSavedClient == null)
            {
                return;
            }

            // Its position in the list sorted by FullName is sent; for example, 3 when it sorts
            // fourth.
            var theIndex = ClientSearchItems.IndexOf(theSavedClient);
            
            OnSetSelectedItem?.Invoke(theIndex, new EventArgs());
        }

        private async Task DeleteClientAsync(ClientModelExtended theClientToDelete)
        {
            // Only admins or users with CanDeleteClients, and only while online; otherwise nothing
            // happens and no message is shown.
            if (!App.IsConnected || (!App.CurrentUser.IsAdmin && !App.CurrentUser.CanDeleteClients))
            {
                return;
            }

            if (!UserConfirmsDeleteClient(theClientToDelete))
            {
                return;
            }

            await ClientsController.Instance.DeleteClientAsync(theClientToDelete.ClientID);

            // Success is judged by fetching the client again: a null result means it is gone.
            var deletedClient = await ClientsController.Instance.GetClientAsync(theClientToDelete.ClientID);

            await ProcessDeletedClientAsync(theClientToDelete, deletedClient == null).ConfigureAwait(false);

            // ProcessCmdDeleteClient also clears this in its finally block, which covers the early
            // returns above.
            ViewModelIsBusy = false;
        }

        private bool UserConfirmsDeleteClient(ClientModelExtended theClientToDelete)
        {
            var result = App.ShowMessageBox("Delete Client",
                                            $"Are you sure you want to delete the following client?\n\n" +
                                            $"{theClientToDelete.FullClientIdentifier}\n\n" +
                                            $"This cannot be undone.",
                                            MessageBoxImage.Question,
                                            MessageBoxButton.YesNo);

            // Any result other than Yes cancels the delete.
            return (result == MessageBoxResult.Yes);
        }

        private async Task ProcessDeletedClientAsync(ClientModelExtended theClientToDelete, bool theWasDeleted)
        {
            // On failure only the error box appears, and both lists stay as they were.
            if (!theWasDeleted)
            { 
                App.ShowMessageBox("Oops, that's not right",
                                    $"Client was not deleted. Try that again.\n\n" +
                                            $"If the problem persists, check the application error logs and contact tech support.",
                                            MessageBoxImage.Error, MessageBoxButton.OK);
                return;
            }
                
            // The audit entry records the client's ToString text before any list is changed.
            App.AddAuditEntry("Client DELETED", theClientToDelete.ToString(), "No Data");

            DisplayUpdateMessage($"{theClientToDelete.FullName} was successfully deleted.");

            // Must run before DeleteFromClientCache, because it looks up the deleted client's
            // position in the list that still contains it.
            mySelectedSearchClientIndexCache = GetClientIDAfter(theClientToDelete);

            DeleteFromClientCache(theClientToDelete);

            // App.Clients is reloaded before the empty search, so the search lists the clients
            // that remain.
            await App.RefreshClientsAsync().ConfigureAwait(false);
            
            // An empty search selects index 0 whenever any client is listed.
            SearchClients(string.Empty);
        }

        private int GetClientIDAfter(ClientModelExtended theClient)
        {
            // Picks the neighbor of the given client in the current search list and returns its
            // ClientID, or -1. With 5 items: at index 2 it returns the ID at index 3; at index 4,
            // the last, it returns the ID at index 3. As the only item, index 0 becomes -1 and -1
            // is returned. A client missing from a non-empty list leaves the index at 0, so the
            // first item's ID is returned.
            var count = myClientSearchItems.Count;
            int originalIndex = myClientSearchItems.IndexOf(theClient);
            int index = 0;

            if ((originalIndex == 0) && (count == 1))
            {
                index = originalIndex -= 1;
            }
            else if (originalIndex == (count - 1))
            {
                index = originalIndex -= 1;
            }
            else if (originalIndex >= 0 && count >= originalIndex)
            {
                index = originalIndex += 1;
            }

            return index != -1 ? myClientSearchItems[index].ClientID : index;
        }

        private void DeleteFromClientCache(ClientModelExtended theUpdatedClient)
        {
            // Compares by ClientID, so a different instance of the same client is still found and
            // removed.
            if (myClientSearchItems.All(x => x.ClientID != theUpdatedClient.ClientID))
            {
                return;
            }

            var client = myClientSearchItems.FirstOrDefault(x => x.ClientID == theUpdatedClient.ClientID);

            if (client == null)
            {
                return;
            }

            // Removing from the ObservableCollection updates the bound list itself; the
            // notification after it re-announces the property as well.
            myClientSearchItems.Remove(client);
            OnPropertyChanged("ClientSearchItems");
            // Started without awaiting; ProcessDeletedClientAsync then awaits its own refresh.
            App.RefreshClientsAsync();
        }
        #endregion
    }
}
