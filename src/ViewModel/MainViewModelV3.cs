/*
 * Main-window view model that shows the signed-in user, a client search box with its result list,
 * the selected client's status text, images and brushes, the tab button colours, and the commands.
 * Each assignment to SearchClientText filters App.Clients on a background task, and the results
 * are published on the UI thread. Selecting a client with a positive ID hands it to
 * ViewModelHelperModerator and loads the helper panels for it behind a wait spinner. Init wires
 * the moderator callbacks, subscribes to helper selection events and starts LoadAllData, which
 * ViewModelIsBusy guards. Add, edit and delete run through App views and ClientsController, then
 * search again and restore a selection index from mySelectedSearchClientIndexCache.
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
using WelnoVo.Common.Controllers;
using WelnoVo.Model;
using WelnoVo.ViewModel.Helpers;
namespace WelnoVo.ViewModel {
	/// <summary>
	/// Most read-only properties below are computed on each get, so the view sees new values only
	/// when their names are raised, mostly from UpdateProperties and OnNetworkStatusChanged.
	/// </summary>
	public class MainViewModelV3 : BaseViewModel {
		/// <summary>
		/// These read from App on every get and raise no change notification of their own.
		/// </summary>
		public Guid SystemID => App.AppConfig.SystemID;
		public int SessionID => App.SessionID;
		public int UserID => App.CurrentUser.UserID;
		public string Username => $"{App.CurrentUser.FirstName} {App.CurrentUser.LastName}";
		public string IsAdmin => App.CurrentUser.IsAdmin ? "Yes" : "No";
		public String DeviceDescription => App.AppConfig.DeviceDescription;
		/// <summary>
		/// Last connection state seen by OnNetworkStatusChanged. It starts false, so the first
		/// event that reports a connection counts as a change.
		/// </summary>
		private volatile bool myIsConnected;
		/// <summary>
		/// Makes concurrent OnNetworkStatusChanged calls run one at a time.
		/// </summary>
		private readonly object myLock = new();
		/// <summary>
		/// Result index to reselect after a search that does not return exactly one client.
		/// UpdateClientsAsync stores the current index here, ProcessDeletedClientAsync stores the
		/// neighbour's index, and a single-result search resets it to 0.
		/// </summary>
		private int mySelectedSearchClientIndexCache;
		/// <summary>
		/// OnClientSelected raises this with the helper that reported the selection as sender.
		/// </summary>
		public EventHandler UnselectAllClients;
		/// <summary>
		/// UpdateClientsAsync raises this with the saved client's list index, boxed, as the sender.
		/// </summary>
		public EventHandler OnSetSelectedItem;

		/// <summary>
		/// Replaced with an empty collection at the start of every search, then set to the same
		/// instance as ClientSearchItems once results are published.
		/// </summary>
		private ObservableCollection<ClientModelExtended> myAllClients;
		public ObservableCollection<ClientModelExtended> AllClients {
			get => myAllClients;
			set {
				myAllClients = value;
				OnPropertyChanged("AllClients");
			}
		}

		private ObservableCollection<ClientModelExtended> myClientSearchItems;
		public ObservableCollection<ClientModelExtended> ClientSearchItems {
			get => myClientSearchItems;
			set {
				myClientSearchItems = value;
				OnPropertyChanged("ClientSearchItems");
				// ClientsFoundHeader is built from the item count, so it is raised together with
				// the list.
				OnPropertyChanged("ClientsFoundHeader");
			}
		}

		private ClientModelExtended mySelectedSearchClient;
		public ClientModelExtended SelectedSearchClient {
			// Never returns null. With no selection, each get builds a new empty client, so the
			// status properties can dereference it without checks.
			get => mySelectedSearchClient ?? new ClientModelExtended();
			set {
				mySelectedSearchClient = value;
				OnPropertyChanged("SelectedSearchClient");
				// A null client or one with a non-positive ID only raises the change. Helpers are
				// neither updated nor reloaded, which is how Init sets its empty client.
				if (mySelectedSearchClient == null || mySelectedSearchClient.ClientID <= 0) {
					return;
				}

				SetSelectedClient();
			}
		}

		/// <summary>
		/// Shows the reversed identifier only for a client with a positive ID. The trailing ??
		/// turns a null identifier into an empty string.
		/// </summary>
		public String SelectedSearchClientTitle => (SelectedSearchClient is not null && SelectedSearchClient.ClientID > 0
			? SelectedSearchClient.FullClientIdentifierReverse
			: "No Client Selected") ?? string.Empty;

		private int mySelectedSearchClientIndex;
		public int SelectedSearchClientIndex {
			get => mySelectedSearchClientIndex;
			set {
				mySelectedSearchClientIndex = value;
				OnPropertyChanged("SelectedSearchClientIndex");
			}
		}

		/// <summary>
		/// While true, assigning SearchClientText stores and notifies but does not search.
		/// </summary>
		public bool SkipSearch;
		private string mySearchClientText;
		public string SearchClientText {
			get => mySearchClientText;
			set {
				mySearchClientText = value;
				OnPropertyChanged("SearchClientText");
				if (SkipSearch) {
					return;
				}

				// Every assignment searches, including the placeholder text. StartSearchAsync then
				// clears AllClients and stops early.
				SearchClients(SearchClientText);
			}
		}

		public bool SearchByNickname { get; set; }

		public bool SearchExactMatch { get; set; }

		/// <summary>
		/// With 3 results this reads "3 Clients Found". A null list leaves the count blank.
		/// </summary>
		public string ClientsFoundHeader => string.Format("{0} Clients Found", ClientSearchItems?.Count);
		/// <summary>
		/// Sums the four age-range counts, e.g. 1 + 2 + 0 + 1 gives "   Family (4)   ".
		/// </summary>
		public string FamilyHeader => string.Format("   Family ({0})   ", GetSelectedSearchClientFamilyCount());

		/// <summary>
		/// Hidden only when the ID is exactly 0. The getter never returns null, so the ?. never
		/// short-circuits.
		/// </summary>
		public Visibility IsClientSelected =>
			SelectedSearchClient?.ClientID == 0 ? Visibility.Hidden : Visibility.Visible;

		/// <summary>
		/// The warning image and the normal status image are complementary: banned or trespassed
		/// shows this one and hides the other.
		/// </summary>
		public Visibility WarningStatusVisibility => SelectedSearchClient.IsBanned || SelectedSearchClient.IsTrespassed
			? Visibility.Visible
			: Visibility.Hidden;

		public Visibility ClientStatusVisibility =>
			SelectedSearchClient.IsBanned || SelectedSearchClient.IsTrespassed
				? Visibility.Hidden
				: Visibility.Visible;

		/// <summary>
		/// Checks run in priority order: hidden status gives no image, then verbal warnings,
		/// deleted, inactive or deceased, a positive ID (checkmark), and finally the unknown-status
		/// icon. For an empty client with ID 0 and no flags, every earlier test fails and
		/// ClientStatusContent returns "Unknown Status", so the green question marks are chosen.
		/// </summary>
		public String ClientStatusImagePath {
			get {
				if (ClientStatusVisibility != Visibility.Visible) {
					return string.Empty;
				}

				if (SelectedSearchClient.VerbalWarningCount > 0) {
					return "../Images/warning_small.png";
				}

				if (SelectedSearchClient.IsDeleted) {
					return "../Images/questionmarks2.png";
				}

				return (SelectedSearchClient.IsInactive || SelectedSearchClient.IsDeceased)
					? "../Images/inactive_logo_small.png"
					: SelectedSearchClient.ClientID > 0
					? "../Images/checkmark_small.png"
					: ClientStatusContent.Equals("Unknown Status")
					? "../Images/questionmarks2_green.png"
					: string.Empty;
			}
		}

		public Brush ClientStatusBgColor => Brushes.Transparent;
		/// <summary>
		/// Warnings, deleted and deceased use black, inactive uses dark grey, and everything else
		/// uses green, including the empty client.
		/// </summary>
		public Brush ClientStatusForeground {
			get {
				return SelectedSearchClient.VerbalWarningCount > 0
					? Brushes.Black
					: SelectedSearchClient.IsDeleted || SelectedSearchClient.IsDeceased
					? Brushes.Black
					: SelectedSearchClient.IsInactive ? Brushes.DarkGray : Brushes.Green;
			}
		}

		/// <summary>
		/// String concatenation treats a null ImageSource as empty, which leaves only the base URL.
		/// </summary>
		public String SelectedSearchClientImageSource => App.ClientImageSourceURLBase + SelectedSearchClient.ImageSource;

		/// <summary>
		/// Banned wins over trespassed. The fallback applies only when neither flag is set, so it
		/// is then the normal status image.
		/// </summary>
		public String WarningImagePath {
			get {
				if (SelectedSearchClient.IsBanned) {
					return "../Images/banned_small_white.png";
				}

				return SelectedSearchClient.IsTrespassed ? "../Images/trespassed_small.png" : ClientStatusImagePath;
			}
		}

		/// <summary>
		/// Priority order: verbal warnings, then a non-positive ID, deleted, inactive, deceased,
		/// and good standing. An inactive client with InactiveDayCount 45 reads "Inactive (45
		/// Days)". Inactive is tested before deceased here, while the image groups the two
		/// together.
		/// </summary>
		public String ClientStatusContent {
			get {
				if (SelectedSearchClient.VerbalWarningCount > 0) {
					return "Has " + SelectedSearchClient.VerbalWarningCount + " verbal warning(s)...";
				}

				if (SelectedSearchClient.ClientID <= 0) {
					return "Unknown Status";
				}

				if (SelectedSearchClient.IsDeleted) {
					return "Deleted";
				}

				return SelectedSearchClient.IsInactive
					? "Inactive (" + SelectedSearchClient.InactiveDayCount + " Days)"
					: SelectedSearchClient.IsDeceased ? "Is Deceased" : "Is in good standing!";
			}
		}

		public string BannedIconPath => "../Images/banned_icon_white.png";
		public string CheckInsIconPath => "../Images/check_in_icon_white.png";
		public string ContactInfoIconPath => "../Images/contact_info_icon_white.png";
		public string DetailsIconPath => "../Images/details_icon_white.png";
		public string FamilyInfoIconPath => "../Images/family_icon_white.png";
		public string GenealInfoIconPath => "../Images/info_icon_white.png";

		public Visibility UnreadMessagesVisibility => SelectedSearchClient.HasUnreadMessages
			? Visibility.Visible
			: Visibility.Hidden;

		public String MessagesIconPath => SelectedSearchClient.HasUnreadMessages
			? "../Images/mail_small.png"
			: "../Images/mail_small_white.png";

		public string NotesIconPath => "../Images/notes_icon_white.png";
		public String TrespassedIconPath => "../Images/trespassed_icon_white.png";
		public String UnreadMessagesIconPath => "../Images/mail_small.png";
		public String VerbalWarningIconPath => "../Images/caution_icon_white.png";

		private bool myLoadSelectedClientSpinnerEnabled;
		/// <summary>
		/// This flag and LoadSelectedClientWaitVisibility are always set as a pair by
		/// StartStopWaitLoadSelectedClientData.
		/// </summary>
		public bool LoadSelectedClientSpinnerEnabled {
			get => myLoadSelectedClientSpinnerEnabled;
			set {
				myLoadSelectedClientSpinnerEnabled = value;
				OnPropertyChanged("LoadSelectedClientSpinnerEnabled");
			}
		}

		private Visibility myLoadSelectedClientWaitVisibility;
		public Visibility LoadSelectedClientWaitVisibility {
			get => myLoadSelectedClientWaitVisibility;
			set {
				myLoadSelectedClientWaitVisibility = value;
				OnPropertyChanged("LoadSelectedClientWaitVisibility");
			}
		}

		private bool myTiClientGeneralIsSelected;
		public bool TiClientGeneralIsSelected {
			get => myTiClientGeneralIsSelected;
			set {
				myTiClientGeneralIsSelected = value;
				OnPropertyChanged("TiClientGeneralIsSelected");
			}
		}

		private Visibility myShowCheckIns;
		public Visibility ShowCheckIns {
			get => myShowCheckIns;
			set {
				myShowCheckIns = value;
				OnPropertyChanged("ShowCheckIns");
			}
		}

		private Visibility myShowClientDetails;
		public Visibility ShowClientDetails {
			get => myShowClientDetails;
			set {
				myShowClientDetails = value;
				OnPropertyChanged("ShowClientDetails");
			}
		}

		private Brush myDashboardBtnBgColor;
		public Brush DashboardBtnBgColor {
			get => myDashboardBtnBgColor;
			set {
				myDashboardBtnBgColor = value;
				OnPropertyChanged("DashboardBtnBgColor");
			}
		}

		private Brush myDashboardBtnFgColor;
		public Brush DashboardBtnFgColor {
			get => myDashboardBtnFgColor;
			set {
				myDashboardBtnFgColor = value;
				OnPropertyChanged("DashboardBtnFgColor");
			}
		}

		/// <summary>
		/// Each *TabSelected flag is written only by its SetTab...UI method, which sets the flag
		/// before raising a visibility name.
		/// </summary>
		private bool myDashboardTabSelected;
		public Visibility DashboardTabVisibility => myDashboardTabSelected ? Visibility.Visible : Visibility.Hidden;

		private Brush myCheckInBtnBgColor;
		public Brush CheckInBtnBgColor {
			get => myCheckInBtnBgColor;
			set {
				myCheckInBtnBgColor = value;
				OnPropertyChanged("CheckInBtnBgColor");
			}
		}

		private Brush myCheckInBtnFgColor;
		public Brush CheckInBtnFgColor {
			get => myCheckInBtnFgColor;
			set {
				myCheckInBtnFgColor = value;
				OnPropertyChanged("CheckInBtnFgColor");
			}
		}

		private bool myCheckInTabSelected;
		public Visibility CheckInTabVisibility => myCheckInTabSelected ? Visibility.Visible : Visibility.Hidden;

		private Brush myAddNewClientBtnBgColor;
		public Brush AddNewClientBtnBgColor {
			get => myAddNewClientBtnBgColor;
			set {
				myAddNewClientBtnBgColor = value;
				OnPropertyChanged("AddNewClientBtnBgColor");
			}
		}

		private Brush myAddNewClientBtnFgColor;
		public Brush AddNewClientBtnFgColor {
			get => myAddNewClientBtnFgColor;
			set {
				myAddNewClientBtnFgColor = value;
				OnPropertyChanged("AddNewClientBtnFgColor");
			}
		}

		private bool myAddNewClientTabSelected;
		public Visibility AddNewClientTabVisibility => myAddNewClientTabSelected ? Visibility.Visible : Visibility.Hidden;

		private Brush mySendMessageBtnBgColor;
		public Brush SendMessageBtnBgColor {
			get => mySendMessageBtnBgColor;
			set {
				mySendMessageBtnBgColor = value;
				OnPropertyChanged("SendMessageBtnBgColor");
			}
		}

		private Brush mySendMessageBtnFgColor;
		public Brush SendMessageBtnFgColor {
			get => mySendMessageBtnFgColor;
			set {
				mySendMessageBtnFgColor = value;
				OnPropertyChanged("SendMessageBtnFgColor");
			}
		}

		private bool mySendMessageTabSelected;
		public Visibility SendMessageTabVisibility => mySendMessageTabSelected ? Visibility.Visible : Visibility.Hidden;

		private Brush myAddNoteBtnBgColor;
		public Brush AddNoteBtnBgColor {
			get => myAddNoteBtnBgColor;
			set {
				myAddNoteBtnBgColor = value;
				OnPropertyChanged("AddNoteBtnBgColor");
			}
		}

		private Brush myAddNoteBtnFgColor;
		public Brush AddNoteBtnFgColor {
			get => myAddNoteBtnFgColor;
			set {
				myAddNoteBtnFgColor = value;
				OnPropertyChanged("AddNoteBtnFgColor");
			}
		}

		private bool myAddNoteTabSelected;
		public Visibility AddNoteTabVisibility => myAddNoteTabSelected ? Visibility.Visible : Visibility.Hidden;

		private Brush myAdminToolsBtnBgColor;
		public Brush AdminToolsBtnBgColor {
			get => myAdminToolsBtnBgColor;
			set {
				myAdminToolsBtnBgColor = value;
				OnPropertyChanged("AdminToolsBtnBgColor");
			}
		}

		private Brush myAdminToolsBtnFgColor;
		public Brush AdminToolsBtnFgColor {
			get => myAdminToolsBtnFgColor;
			set {
				myAdminToolsBtnFgColor = value;
				OnPropertyChanged("AdminToolsBtnFgColor");
			}
		}

		private bool myAdminToolsTabSelected;
		/// <summary>
		/// AdminToolsVisibility follows the selected tab. AdminToolsTabVisibility follows the
		/// user's admin flag and is raised once in Init.
		/// </summary>
		public Visibility AdminToolsVisibility => myAdminToolsTabSelected ? Visibility.Visible : Visibility.Hidden;
		public Visibility AdminToolsTabVisibility => App.CurrentUser.IsAdmin ? Visibility.Visible : Visibility.Hidden;

		/// <summary>
		/// OnNetworkStatusChanged re-raises these two.
		/// </summary>
		public String ConnectionStatus => App.ConnectionStatus;
		public Brush BgColorConnectionStatus => App.IsConnected ? Brushes.Green : Brushes.Red;
		/// <summary>
		/// Needs a client with a positive ID, a connection, initialized system data and the edit
		/// right. A null client makes the lifted comparison false.
		/// </summary>
		public bool EditClientEnabled => SelectedSearchClient?.ClientID > 0 &&
		                                         App.IsConnected &&
		                                         App.SystemDataInitialized &&
		                                         App.CurrentUser.CanEditClients;

		public bool DeleteClientEnabled => SelectedSearchClient?.ClientID > 0 &&
		                                           App.IsConnected &&
		                                           App.SystemDataInitialized &&
		                                           App.CurrentUser.CanDeleteClients;

		/// <summary>
		/// Refresh and add accept either admin or the edit right and do not need a selected client.
		/// </summary>
		public bool RefreshClientsIsEnabled => App.IsConnected &&
		                                               App.SystemDataInitialized &&
		                                               (App.CurrentUser.IsAdmin || App.CurrentUser.CanEditClients);

		public bool AddClientEnabled => App.IsConnected &&
		                                       App.SystemDataInitialized &&
		                                       (App.CurrentUser.IsAdmin || App.CurrentUser.CanEditClients);

		private bool myCheckInEnabled;
		public bool CheckInEnabled {
			get => myCheckInEnabled;
			set {
				myCheckInEnabled = value;
				OnPropertyChanged("CheckInEnabled");
			}
		}

		/// <summary>
		/// Set by LoadAllDataAsync and ProcessCmdDeleteClient. While it is true, LoadAllDataAsync
		/// returns at once, so a refresh requested during a load or a delete is dropped. It raises
		/// no change notification.
		/// </summary>
		public bool ViewModelIsBusy { get; private set; }

		/// <summary>
		/// CmdRefresh clears this before dispatching a refresh.
		/// </summary>
		private bool myRefreshAllIsEnabled;
		public bool RefreshAllIsEnabled {
			get => myRefreshAllIsEnabled;
			set {
				myRefreshAllIsEnabled = value;
				OnPropertyChanged("RefreshAllIsEnabled");
			}
		}

		private ViewModelHelperModerator myViewModelHelperModerator;
		public ViewModelHelperModerator ViewModelHelperModerator {
			get => myViewModelHelperModerator;
			set {
				myViewModelHelperModerator = value;
				OnPropertyChanged("ViewModelHelperModerator");
			}
		}

		private bool myIsLoadingViewModelHelpers;
		private ICommand myCmdShowCheckIns;
		public ICommand CmdShowCheckIns {
			// Each command is built lazily on first get through ??= and can be replaced through
			// its setter. The show commands ignore their parameter.
			get => myCmdShowCheckIns ??= new Updater<string>(command => {
				ProcessCmdShowCheckIn();
			});
			set => myCmdShowCheckIns = value;
		}

		private ICommand myCmdShowClientDetails;
		public ICommand CmdShowClientDetails {
			get => myCmdShowClientDetails ??= new Updater<string>(command => {
				ProcessCmdShowClientDetails();
			});
			set => myCmdShowClientDetails = value;
		}


		private ICommand myCmdRefresh;
		public ICommand CmdRefresh {
			// The parameter chooses the list to reload: "All", "UnreadMessages", "VerbalWarnings",
			// "Trespassed" or "Banned".
			get => myCmdRefresh ??= new Updater<String>(theCommand => {
				RefreshAllIsEnabled = false;
				ProcessCmndRefresh(theCommand);
			});
			set => myCmdRefresh = value;
		}

		private ICommand myCmdBtnMenu;
		public ICommand CmdBtnMenu {
			// The parameter is the tab name that LoadTab switches on.
			get => myCmdBtnMenu ??= new Updater<String>(x => {
				ProcessCmdBtnMenu(x);
			});
			set => myCmdBtnMenu = value;
		}

		private ICommand myCmdClearSearchText;
		public ICommand CmdClearSearchText {
			get => myCmdClearSearchText ??= new Updater<Object>(x => {
				ProcessCmdClearSearchText();
			});
			set => myCmdClearSearchText = value;
		}

		private ICommand myCmdEditClient;
		public ICommand CmdEditClient {
			get => myCmdEditClient ??= new Updater<Object>(x => {
				ProcessCmdEditClient();
			});
			set => myCmdEditClient = value;
		}

		private ICommand myCmdDeleteClient;
		public ICommand CmdDeleteClient {
			// Deletes the client passed as the command parameter, not SelectedSearchClient.
			get => myCmdDeleteClient ??= new Updater<ClientModelExtended>(x => {
				ProcessCmdDeleteClient(x);
			});
			set => myCmdDeleteClient = value;
		}

		private ICommand myCmdShowClientAdmin;
		public ICommand CmdShowClientAdmin {
			get => myCmdShowClientAdmin ??= new Updater<Object>(x => {
				App.ShowPopup(WelnoVo.Common.Enums.Views.CLIENT_ADMIN);
			});
			set => myCmdShowClientAdmin = value;
		}

		private ICommand myCmdImportClients;
		public ICommand CmdImportClients {
			get => myCmdImportClients ??= new Updater<Object>(x => {
				// The handler given to ShowPopup reloads all data when the popup raises it.
				App.ShowPopup(WelnoVo.Common.Enums.Views.CLIENT_IMPORT, null, (s, e) => LoadAllData());
			});
			set => myCmdImportClients = value;
		}

		private ICommand myCmdLogOut;
		public ICommand CmdLogOut {
			get => myCmdLogOut ??= new Updater<Object>(x => {
				ProcessCommandLogOut();
			});
			set => myCmdLogOut = value;
		}

		private ICommand myCmdExit;
		public ICommand CmdExit {
			get => myCmdExit ??= new Updater<Object>(x => {
				ProcessCommandExit();
			});
			set => myCmdExit = value;
		}

		public MainViewModelV3(Window theWindow, string theTitle) : base(theWindow, theTitle) {
			Init();
		}

		/// <summary>
		/// The moderator has to exist before anything below touches it. It receives
		/// SetSelectedSearchClientAsync and UpdateSelectedClientStatus as callbacks, and
		/// UpdateProperties is attached afterwards.
		/// </summary>
		private void Init() {
			OnPropertyChanged("AdminToolsTabVisibility");
			StartStopWaitLoadSelectedClientData(false);
			ViewModelHelperModerator = new ViewModelHelperModerator(
				null, null
				, SetSelectedSearchClientAsync
				, UpdateSelectedClientStatus
				, null);
			ViewModelHelperModerator.UpdateMainViewProperties = UpdateProperties;
			ProcessCmdShowClientDetails();
			ProcessCmdBtnMenu("Dashboard");

			// An empty client only notifies, because its ID is not positive.
			SelectedSearchClient = new ClientModelExtended();
			// The placeholder triggers a search that clears AllClients and returns early.
			SearchClientText = "Search Client by ID or Name...";
			SelectedSearchClientIndex = 0;
			TiClientGeneralIsSelected = true;
			// Registration reads helpers from the moderator, so it runs after the moderator is
			// created. LoadAllData is started last and is not awaited.
			Registration();
			LoadAllData();
		}

		private void Registration() {
			// The same handler listens to all five helpers, so any helper's selection is forwarded
			// as UnselectAllClients.
			ViewModelHelperModerator.ViewModelHelperClientMessaging
				.OnClientSelected += OnClientSelected;
			ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings
				.OnClientSelected += OnClientSelected;
			ViewModelHelperModerator.ViewModelHelperTrespassedClients
				.OnClientSelected += OnClientSelected;
			ViewModelHelperModerator.ViewModelHelperBannedClients
				.OnClientSelected += OnClientSelected;
			ViewModelHelperModerator.ViewModelHelperClientCheckIns
				.OnClientSelected += OnClientSelected;
		}

		public override void RegisterPostInitDependencies() {
			// Subscribes to the moderator's update messages before the moderator registers its own
			// dependencies.
			ViewModelHelperModerator.OnDisplayUpdateMessage += OnDisplayUpdateMessage;
			ViewModelHelperModerator.RegisterPostInitDependencies();
		}

		/// <summary>
		/// Every tab except AdminTools keeps the dashboard shown and admin tools hidden. CheckIn,
		/// AddNewClient, SendMessage and AddNote also start an action on the dashboard: a check-in
		/// only if the helper allows it, and a message or note only for a client with a positive
		/// ID. An unknown tab name does nothing.
		/// </summary>
		private void LoadTab(String theSelectedTab) {
			switch (theSelectedTab) {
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

		private void ProcessCmdShowClientDetails() {
			// The details view and the check-ins view are mutually exclusive. Each show method
			// sets one visible and the other hidden.
			ShowClientDetailsView(true);
			ShowChecKIns(false);
		}

		public void ProcessCmdShowCheckIn() {
			ShowChecKIns(true);
			ShowClientDetailsView(false);
		}

		public void ShowChecKIns(bool show) {
			ShowCheckIns = show ? Visibility.Visible : Visibility.Hidden;
		}

		public void ShowClientDetailsView(bool show) {
			ShowClientDetails = show ? Visibility.Visible : Visibility.Hidden;
		}

		private void ProcessCmdClearSearchText() {
			// Already showing the placeholder returns early, so no extra search runs.
			if (SearchClientText.Equals("Search Client by ID or Name...")) {
				return;
			}

			SearchClientText = "Search Client by ID or Name...";
		}

		private void ProcessCmndRefresh(String theCommand) {
			// Single-list reloads are started without awaiting them, and an unknown name does
			// nothing.
			switch (theCommand) {
				case "All": LoadAllData(); break;
				case "UnreadMessages": ViewModelHelperModerator.ViewModelHelperClientMessaging
					.LoadClientsWithUnreadMessagesAsync(); break;
				case "VerbalWarnings": ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings
					.LoadClientsWithVerbalWarningsAsync(); break;
				case "Trespassed":
					ViewModelHelperModerator.ViewModelHelperTrespassedClients.LoadTrespassedClientsAsync(); break;
				case "Banned": ViewModelHelperModerator.ViewModelHelperBannedClients
					.LoadBannedClientsAsync();
					break;
			}
		}

		private void ProcessCmdBtnMenu(String theTabSelection) {
			LoadTab(theTabSelection);
		}
		public void ProcessCmdEditClient() {
			// Admin or the edit right is enough here. The view gets the selected client and calls
			// AddEditClientSaveResult with the saved client.
			if (!App.IsConnected)
				return;
			if (!App.CurrentUser.IsAdmin && !App.CurrentUser.CanEditClients)
				return;
			App.ShowView(WelnoVo.Common.Enums.Views.ADDEDITCLIENT, SelectedSearchClient, AddEditClientSaveResult);
		}

		/// <summary>
		/// An async void entry point, so errors from DeleteClientAsync are caught and logged here.
		/// The busy flag stays set for the whole delete.
		/// </summary>
		public async void ProcessCmdDeleteClient(ClientModelExtended theClientModel) {
			ViewModelIsBusy = true;
			try {
				await DeleteClientAsync(theClientModel);
			} catch (Exception ex) {
				App.LogError(ex, $"An error occurred deleting the client: {ex.Message}", true);
			} finally {
				ViewModelIsBusy = false;
			}
		}

		private void ProcessCmdAddClient() {
			if (!App.IsConnected)
				return;
			if (!App.CurrentUser.IsAdmin && !App.CurrentUser.CanEditClients)
				return;
			// Passing null as the model opens the same view for a new client.
			App.ShowView(WelnoVo.Common.Enums.Views.ADDEDITCLIENT, null, AddEditClientSaveResult);
		}

		private void ProcessCommandLogOut() {
			CloseWindow();
		}

		private void ProcessCommandExit() {
			App.CloseApp();
		}

		private void LoadAllData() {
			// Fire-and-forget: LoadAllDataAsync catches and logs its own errors.
			LoadAllDataAsync();
		}

		/// <summary>
		/// Refreshes App's client list first, then runs the five helper list loads concurrently,
		/// then raises the main properties. With ConfigureAwait(false), the code after the awaits
		/// can run on a thread-pool thread.
		/// </summary>
		private async Task LoadAllDataAsync() {
			if (ViewModelIsBusy) {
				return;
			}

			ViewModelIsBusy = true;
			try {
				await App.RefreshClientsAsync().ConfigureAwait(false);
				await Task.WhenAll(new List<Task> {
					ViewModelHelperModerator.ViewModelHelperClientMessaging
						.LoadClientsWithUnreadMessagesAsync(),
					ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings
						.LoadClientsWithVerbalWarningsAsync(),
					ViewModelHelperModerator.ViewModelHelperTrespassedClients.LoadTrespassedClientsAsync(),
					ViewModelHelperModerator.ViewModelHelperBannedClients.LoadBannedClientsAsync(),
					ViewModelHelperModerator.ViewModelHelperClientCheckIns.LoadCheckedInClientsAsync()
				}).ConfigureAwait(false);
				UpdateProperties();
			} catch (Exception ex) {
				App.LogError(ex, $"An error occurred loading the clients: {ex.Message}", true);
			} finally {
				ViewModelIsBusy = false;
			}
		}

		/// <summary>
		/// The SelectedSearchClient getter never returns null, so the family count is always the
		/// sum of the four age ranges.
		/// </summary>
		private int GetSelectedSearchClientFamilyCount() {
			if (SelectedSearchClient == null) {
				return 0;
			}

			return SelectedSearchClient.AgeRange1 +
			       SelectedSearchClient.AgeRange2 +
			       SelectedSearchClient.AgeRange3 +
			       SelectedSearchClient.AgeRange4;
		}

		/// <summary>
		/// Moderator callback: it puts the client's full name into the search box, and the setter
		/// then searches for that name. The method has no await, so it runs synchronously.
		/// </summary>
		private async Task SetSelectedSearchClientAsync(ClientModelExtended theSelectedClient) {
			SearchClientText = theSelectedClient.FullName;
		}

		private void SetViewModelHelpersSelectedSearchClient() {
			ViewModelHelperModerator.SelectedSearchClient = SelectedSearchClient;
		}

		private void LoadSelectedClient() {
			UpdateProperties();
		}

		private async Task LoadViewModelHelpersAsync() {
			// Shows the spinner before asking the moderator to load the helpers for the current
			// client. LoadViewModelHelperCallback hides it again.
			StartStopWaitLoadSelectedClientData(true);
			await ViewModelHelperModerator.LoadViewModelHelpers(SelectedSearchClient,
				LoadViewModelHelperCallback).ConfigureAwait(false);
		}

		private void LoadViewModelHelperCallback() {
			UpdateProperties();
			StartStopWaitLoadSelectedClientData(false);
			myIsLoadingViewModelHelpers = false;
		}

		private void UpdateProperties() {
			// Raises only these six names. The status text, image and FamilyHeader properties are
			// not raised here.
			OnPropertyChanged("SelectedSearchClientTitle");
			OnPropertyChanged("SelectedSearchClientImageSource");
			OnPropertyChanged("IsClientSelected");
			OnPropertyChanged("EditClientEnabled");
			OnPropertyChanged("DeleteClientEnabled");
			OnPropertyChanged("AddClientEnabled");
		}

		private void UpdateSelectedClientStatus(object theSender, EventArgs theArgs) {
			// Moderator callback that reloads the helper panels for the current client. The load
			// is not awaited.
			LoadViewModelHelpersAsync();
		}

		private void SearchClients(string theSearch) {
			StartSearchAsync(theSearch);
		}

		public void SearchClients() {
			// Null search text becomes empty, which StartSearchAsync treats as no search.
			SearchClients(SearchClientText ?? string.Empty);
		}

		/// <summary>
		/// A client matches by ID or name, or by nickname; an exact match is the whole ID, name or nickname.
		/// </summary>
		private bool IsSearchMatch(ClientModelExtended theClient, string theSearchText) {
			// The caller passes lower-cased, trimmed text, and each candidate is lower-cased and
			// skipped when null. A non-exact search for "smi" matches the full name "John Smith".
			// An exact search for "42" matches client ID 42 but not 142.
			var theValues = SearchByNickname
				? new[] { theClient.Nickname }
				: new[] { theClient.ClientID.ToString(), theClient.FullName, theClient.FullClientIdentifier };
			return theValues.Any(x => x != null && (SearchExactMatch ? x.ToLower() == theSearchText : x.ToLower().Contains(theSearchText)));
		}

		/// <summary>
		/// Runs on a task. AllClients is cleared first. Blank text, or text containing the
		/// placeholder, returns before ClientSearchItems changes. Matches are taken from
		/// App.Clients and published on the UI thread through Dispatcher.Invoke, sorted by full
		/// name.
		/// </summary>
		private async Task StartSearchAsync(String theSearchText) {
			await Task.Factory.StartNew(() => {
				AllClients = new ObservableCollection<ClientModelExtended>();
				List<ClientModelExtended> filterdClients = new();
				if (String.IsNullOrEmpty(theSearchText.Trim()) ||
				    theSearchText.Contains("Search Client by ID or Name...")) {
					return;
				}

				string searchText = theSearchText.ToLower().Trim();
				filterdClients = App.Clients.Where(x => IsSearchMatch(x, searchText)).ToList();
				Application.Current.Dispatcher.Invoke(() => {
					ClientSearchItems = new ObservableCollection<ClientModelExtended>(
						filterdClients.OrderBy(x => x.FullName));
					// Exactly one result selects it and resets the cache. Otherwise the index
					// passes through -1, which clears the bound selection, before the cached index
					// is reapplied. For example, 5 results with a cache of 2 go to -1 and then 2.
					if (ClientSearchItems.Count == 1 ||
					    ClientSearchItems.Count > 0 && String.IsNullOrEmpty(theSearchText)) {
						SelectedSearchClientIndex = 0;
						mySelectedSearchClientIndexCache = 0;
					} else {
						SelectedSearchClientIndex = -1;
						SelectedSearchClientIndex = mySelectedSearchClientIndexCache;
					}

					AllClients = ClientSearchItems;
				});
			});
		}

		private void OnClientSelected(object theSender, EventArgs theArgs) {
			// Ignores a null sender or one whose ToString is empty. Anything else is forwarded
			// unchanged.
			if (theSender == null ||
			    String.IsNullOrEmpty(theSender.ToString())) {
				return;
			}

			UnselectAllClients?.Invoke(theSender, theArgs);
		}

		private void StartStopWaitLoadSelectedClientData(Boolean theStart) {
			LoadSelectedClientSpinnerEnabled = theStart;
			LoadSelectedClientWaitVisibility = theStart ? Visibility.Visible : Visibility.Hidden;
		}

		private void SetSelectedClient() {
			// Notifies first so the header updates at once, then hands the client to the moderator
			// and starts the helper load without awaiting it.
			UpdateProperties();
			SetViewModelHelpersSelectedSearchClient();
			LoadViewModelHelpersAsync();
		}

		/// <summary>
		/// Sets the check-in helper's date range to today at both ends.
		/// </summary>
		private void SetDefaultDates() {
			ViewModelHelperModerator.ViewModelHelperClientCheckIns.SetTodayCheckInFromDate();
			ViewModelHelperModerator.ViewModelHelperClientCheckIns.SetTodayCheckInToDate();
		}

		private void SetTabDashboardUI(bool theIsSelected) {
			// A selected button gets a white background with steel-blue text, and an unselected
			// one is transparent with white text. The flag is set before its visibility name is
			// raised, so the getter reads the new state.
			myDashboardTabSelected = theIsSelected;
			DashboardBtnBgColor = theIsSelected ? Brushes.White : Brushes.Transparent;
			DashboardBtnFgColor = theIsSelected ? Brushes.SteelBlue : Brushes.White;
			OnPropertyChanged("DashboardTabVisibility");
		}

		private void SetTabCheckInUI(bool theIsSelected) {
			myCheckInTabSelected = theIsSelected;
			CheckInBtnBgColor = theIsSelected ? Brushes.White : Brushes.Transparent;
			CheckInBtnFgColor = theIsSelected ? Brushes.SteelBlue : Brushes.White;
			OnPropertyChanged("CheckInVisibility");
		}

		private void SetTabAddNewClientUI(bool theIsSelected) {
			myAddNewClientTabSelected = theIsSelected;
			AddNewClientBtnBgColor = theIsSelected ? Brushes.White : Brushes.Transparent;
			AddNewClientBtnFgColor = theIsSelected ? Brushes.SteelBlue : Brushes.White;
			OnPropertyChanged("AddNewClientVisibility");
		}

		private void SetTabSendMessageUI(bool theIsSelected) {
			mySendMessageTabSelected = theIsSelected;
			SendMessageBtnBgColor = theIsSelected ? Brushes.White : Brushes.Transparent;
			SendMessageBtnFgColor = theIsSelected ? Brushes.SteelBlue : Brushes.White;
			OnPropertyChanged("SendMessageVisibility");
		}

		private void SetTabAddNoteUI(bool theIsSelected) {
			myAddNoteTabSelected = theIsSelected;
			AddNoteBtnBgColor = theIsSelected ? Brushes.White : Brushes.Transparent;
			AddNoteBtnFgColor = theIsSelected ? Brushes.SteelBlue : Brushes.White;
			OnPropertyChanged("AddNoteVisibility");
		}

		private void SetTabAdminToolsUI(bool theIsSelected) {
			myAdminToolsTabSelected = theIsSelected;
			AdminToolsBtnBgColor = theIsSelected ? Brushes.White : Brushes.Transparent;
			AdminToolsBtnFgColor = theIsSelected ? Brushes.SteelBlue : Brushes.White;
			OnPropertyChanged("AdminToolsVisibility");
		}

		public void OnNetworkStatusChanged(object theSender,
			NetworkStatusChangedEventArgs theStatusChangedArgs) {
			// The message check runs only when the reported state differs from the last event's.
			// It reads App.IsConnected, not the event args, so it warns only if App itself reports
			// no connection.
			lock (myLock) {
				OnPropertyChanged("ConnectionStatus");
				OnPropertyChanged("CloudMenuIsEnabled");
				OnPropertyChanged("AddClientEnabled");
				OnPropertyChanged("DeleteClientEnabled");
				OnPropertyChanged("EditClientEnabled");
				OnPropertyChanged("AddClientMessageEnabled");
				OnPropertyChanged("DeleteClientMessageEnabled");
				OnPropertyChanged("BgColorConnectionStatus");
				if (myIsConnected != theStatusChangedArgs.IsConnected) {
					VerifyHasNetworkConnection();
				}

				// Stored after the comparison so that the next event compares against this one.
				myIsConnected = theStatusChangedArgs.IsConnected;
			}
		}

		private void VerifyHasNetworkConnection() {
			if (!App.IsConnected) {
				App.ShowMessageBox("No Network Connection",
					"An internet connection could not be detected.\n\nPlease check your network connection and try " +
					"again.",
					MessageBoxImage.Information, MessageBoxButton.OK);
			}
		}

		private void AddEditClientSaveResult(ClientModelExtended theClient) {
			// BeginInvoke queues the update on the UI thread after the current work. The returned
			// task is not awaited.
			Application.Current.Dispatcher.BeginInvoke(new Action(() => {
				UpdateClientsAsync(theClient);
			}));
		}

		/// <summary>
		/// A null client returns without changes. The current index is cached so the new search can
		/// reselect it. An existing entry with the same ID is removed and the saved client added
		/// back, which picks "Updated" or "Added" for the message.
		/// </summary>
		private async Task UpdateClientsAsync(ClientModelExtended theClientToUpdate) {
			if (theClientToUpdate == null) {
				return;
			}

			mySelectedSearchClientIndexCache = SelectedSearchClientIndex;
			ClientModelExtended existingClient =
				App.Clients.FirstOrDefault(x => x.ClientID == theClientToUpdate.ClientID);
			if (existingClient != null) {
				App.Clients.Remove(existingClient);
				DisplayUpdateMessage(theClientToUpdate.FullName +
				                     " Was Successfully Updated.");
			} else {
					DisplayUpdateMessage(theClientToUpdate.FullName +
				                     " Was Successfully Added.");
			}

			// Adds the saved client only when no entry with its ID remains in App.Clients.
			if (!App.Clients.Any(x => x.ClientID == theClientToUpdate.ClientID)) {
				App.Clients.Add(theClientToUpdate);
			}

			await StartSearchAsync(SearchClientText).ConfigureAwait(false);
			// the saved client is not listed when it does not match the search text, or before any search
			ClientModelExtended theSavedClient = ClientSearchItems?.FirstOrDefault(x => x.ClientID == theClientToUpdate.ClientID);
			if (theSavedClient == null) {
				return;
			}

			// The saved client's position in the sorted results is sent, boxed, as the sender of
			// OnSetSelectedItem.
			int theTargetItem = ClientSearchItems.IndexOf(theSavedClient);
			OnSetSelectedItem?.Invoke(theTargetItem,new System.EventArgs());
		}

		/// <summary>
		/// Stops unless connected, permitted and confirmed. After the delete, the client is fetched
		/// again by ID, and a null result counts as a successful delete.
		/// </summary>
		private async Task DeleteClientAsync(ClientModelExtended theClientToDelete) {
			if (!App.IsConnected)
				return;
			if (!App.CurrentUser.IsAdmin && !App.CurrentUser.CanDeleteClients)
				return;
			if (!UserConfirmsDeleteClient(theClientToDelete)) {
				return;
			}

			await ClientsController.Instance.DeleteClientAsync(theClientToDelete.ClientID);
			ClientModelExtended existingClient =
				await ClientsController.Instance.GetClientAsync(theClientToDelete.ClientID);
			await ProcessDeletedClientAsync(theClientToDelete, existingClient == null).ConfigureAwait(false);
			ViewModelIsBusy = false;
		}

		private bool UserConfirmsDeleteClient(ClientModelExtended theClientToDelete) {
			// Only a Yes answer confirms. Any other result cancels the delete.
			return App.ShowMessageBox("Delete Client",
					"Are you sure you want to delete the following client?\n\n" +
					theClientToDelete.FullClientIdentifier + "\n\n" +
					"This cannot be undone.",
					MessageBoxImage.Question, MessageBoxButton.YesNo) ==
				MessageBoxResult.Yes;
		}

		/// <summary>
		/// On failure it only shows an error. On success it writes an audit entry and a message,
		/// picks the neighbouring client's ID before removing the deleted one from the results,
		/// caches that neighbour's new index, refreshes App.Clients and searches again so the
		/// neighbour is reselected. Deleting B from [A, B, C] gives C, which sits at index 1 after
		/// the removal, so the cache becomes 1.
		/// </summary>
		private async Task ProcessDeletedClientAsync(ClientModelExtended theClientToDelete,
			Boolean theWasDeleted) {
			if (!theWasDeleted) {
				App.ShowMessageBox("Oops, that's not right",
					"Client was not deleted. Try that again.\n\n" +
					"If the problem persists, check the application error logs and contact tech support.",
					MessageBoxImage.Error, MessageBoxButton.OK);
				return;
			}

			App.AddAuditEntry("Client DELETED",
				theClientToDelete.ToString(),
				"No Data");
			DisplayUpdateMessage(theClientToDelete.FullName +
			                     " was successfully deleted.");
			int clientIDAfter = GetClientIDAfter(theClientToDelete);
			DeleteFromClientCache(theClientToDelete);
			// If no neighbour exists (ID -1), FirstOrDefault returns null and IndexOf gives -1, so
			// no client is reselected.
			mySelectedSearchClientIndexCache = myClientSearchItems.IndexOf(myClientSearchItems.FirstOrDefault(x => x.ClientID == clientIDAfter));
			await App.RefreshClientsAsync().ConfigureAwait(false);
			SearchClients();
		}

		/// <summary>
		/// Traces: the only item (index 0, count 1) gives -1. The last item picks the previous one,
		/// so C in [A, B, C] gives B. Any other item picks the next one, so A gives B. A client
		/// that is not in the list has index -1, leaves newIndex at 0 and returns the first
		/// result's ID.
		/// </summary>
		private int GetClientIDAfter(ClientModelExtended theClient) {
			int clientCount = myClientSearchItems.Count;
			int theTargetIndex = myClientSearchItems.IndexOf(theClient);
			int newIndex = 0;
			if (theTargetIndex == 0 && clientCount == 1) {
				newIndex = theTargetIndex -= 1;
			} else if (theTargetIndex == clientCount - 1) {
				newIndex = theTargetIndex -= 1;
			} else if (theTargetIndex >= 0 && clientCount >= theTargetIndex) {
				newIndex = theTargetIndex += 1;
			}

			return newIndex == -1 ? newIndex : myClientSearchItems[newIndex].ClientID;
		}


		/// <summary>
		/// Removes the deleted client from the results by ID and raises ClientSearchItems directly,
		/// which does not re-raise ClientsFoundHeader. It then starts an App client refresh without
		/// awaiting it.
		/// </summary>
		private void DeleteFromClientCache(ClientModelExtended theUpdatedClient) {
			if (!myClientSearchItems.Any(x => x.ClientID == theUpdatedClient.ClientID)) {
				return;
			}

			ClientModelExtended editClient =
				myClientSearchItems.FirstOrDefault(x => x.ClientID == theUpdatedClient.ClientID);
			if (editClient == null) {
				return;
			}

			myClientSearchItems.Remove(editClient);
			OnPropertyChanged("ClientSearchItems");
			App.RefreshClientsAsync();
		}
	}
}
