#nullable enable
using WelnoVo.Common;
using WelnoVo.Common.Controllers;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Model;
using WelnoVo.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using WelnoVo.Common.Enums;

namespace WelnoVo.ViewModel
{
    /// <summary>
    /// Drives the add/edit client window. Edits go to Client and are compared against a snapshot to
    /// detect changes. Saving adds or updates through ClientsController, then closes and reports
    /// the result to the caller.
    /// </summary>
    public class AddEditClientViewModel : BaseViewModel
    {
        /// <summary>
        /// Receives the client as it stands after a save, or the unchanged client when there was
        /// nothing to save.
        /// </summary>
        private Action<ClientModelExtended> mySaveCallback;
        private Action? _closeCallBack;
        private PartnerTabItem _selectedPartnerTabItem;

        private ClientModelExtended myCachedClient;
        private ClientModelExtended myClient;
        private List<string> myClientTypes;
        private string mySelectedClientType;
        private List<string> myEthnicities;
        private string mySelectedEthnicity;
        private List<string> myStates;
        private string myNewClientNote;
        private string myClientDataRowDef;
        private string myOrientationCompletedDisplayDate;
        private string myCovidOrientationCompletedDisplayDate;
        private string myCreateDateDisplayDate;
        private ViewModelHelperModerator myViewModelHelperModerator;

        private Mode myMode;

        public enum Mode
        {
            ADD,
            EDIT
        }

        /// <summary>
        /// Compares against the snapshot taken in LoadClientCache. Defaults applied before that
        /// snapshot, such as nulled dates and today's Add Date, don't count as changes.
        /// </summary>
        public override bool HasChanges { get => !Client.NonHashEquals(myCachedClient); }

        #region Top Grid Banner Stuff

        public Brush ClientTitleBgColor
        {
            get
            {
                // Order sets precedence. A client who is both banned and trespassed shows red.
                // Active verbal warnings return Transparent before the deleted and deceased
                // checks, so a deleted client with warnings gets no gray.
                if (Client.IsBanned) { return Brushes.Red; }
                if (Client.IsTrespassed) { return Brushes.Gold; }
                if (Client.HasActiveVerbalWarnings) { return Brushes.Transparent; }
                if (Client.IsDeleted || Client.IsDeceased) { return Brushes.LightGray; }
                if (Client.IsInactive) { return Brushes.DarkGray; }

                return Brushes.Transparent;
            }
        }

        public string StatusImageLeft
        {
            get
            {
                if (Client.IsBanned || Client.IsTrespassed || Client.HasActiveVerbalWarnings || Client.IsInactive)
                {
                    return "../Images/warning_small.png";
                }
                return string.Empty;
            }
        }

        public string StatusImageRight
        {
            get
            {
                if (Client.IsBanned || Client.IsTrespassed || Client.HasActiveVerbalWarnings || Client.IsInactive)
                {
                    return "../Images/warning_small.png";
                }
                // Any client that is not deleted and has no warning flags gets the checkmark,
                // deceased clients included.
                if (!Client.IsDeleted)
                {
                    return "../Images/checkmark.png";
                }
                return string.Empty;
            }
        }

        public string ClientStatus
        {
            get
            {
                // Deceased is checked first here but last-but-one in ClientTitleBgColor. A
                // deceased, banned client reads "Is Deceased" on a red banner.
                if (Client.IsDeceased) { return "Is Deceased"; }
                if (Client.IsBanned) { return "Banned"; }
                if (Client.IsTrespassed) { return "Trespassed"; }
                if (Client.HasActiveVerbalWarnings) { return "Verbal Warning"; }
                if (Client.IsDeleted) { return "Is Deleted"; }
                if (Client.IsInactive) { return "Is Inactive"; }

                return "In Good Standing";
            }
        }

        public Brush ClientStatusForeground
        {
            get
            {
                if (Client.IsDeceased) { return Brushes.LightGray; }
                if (Client.IsBanned) { return Brushes.Red; }
                if (Client.IsTrespassed) { return Brushes.Gold; }
                if (Client.HasActiveVerbalWarnings) { return Brushes.White; }
                if (Client.IsDeleted) { return Brushes.LightGray; }
                if (Client.IsInactive) { return Brushes.DarkGray; }

                return Brushes.White;
            }
        }

        public string GbHeader
        {
            get => Client?.FullClientIdentifier ?? "";
        }

        #endregion

        private bool IsAddMode { get => myMode == Mode.ADD; }

        public ClientModelExtended Client
        {
            get => myClient;
            set
            {
                myClient = value;
                OnPropertyChanged(nameof(Client));

                //We want to update all our properties that deal with specific client variables
                OnPropertyChanged(nameof(GbHeader));
                // These getters are all derived from Client, so replacing Client must re-raise
                // each one.
                OnPropertyChanged(nameof(ClientTitleBgColor));
                OnPropertyChanged(nameof(StatusImageLeft));
                OnPropertyChanged(nameof(StatusImageRight));
                OnPropertyChanged(nameof(ClientStatus));
                OnPropertyChanged(nameof(ClientStatusForeground));
                OnPropertyChanged(nameof(NewClientNoteVisibility));
                OnPropertyChanged(nameof(HasUnreadMessages));
            }
        }

        public List<string> ClientTypes
        {
            get => myClientTypes;
            set
            {
                myClientTypes = value;
                OnPropertyChanged(nameof(ClientTypes));
            }
        }

        public string SelectedClientType
        {
            get => mySelectedClientType;
            set
            {
                mySelectedClientType = value;
                OnPropertyChanged(nameof(SelectedClientType));
                ProcessSelectedClientType();
            }
        }

        public string FirstName
        {
            get => Client.FirstName;
            set
            {
                Client.FirstName = value;
                OnPropertyChanged(nameof(FirstName));
                // The header is built from FullClientIdentifier, so it is re-read after a name
                // edit.
                OnPropertyChanged(nameof(GbHeader));
            }
        }

        public string MiddleName
        {
            get => Client.MiddleName;
            set
            {
                Client.MiddleName = value;
                OnPropertyChanged(nameof(MiddleName));
                OnPropertyChanged(nameof(GbHeader));
            }
        }

        public string LastName
        {
            get => Client.LastName;
            set
            {
                Client.LastName = value;
                OnPropertyChanged(nameof(LastName));
                OnPropertyChanged(nameof(GbHeader));
            }
        }

        public List<string> Ethnicities
        {
            get => myEthnicities;
            set
            {
                myEthnicities = value;
                OnPropertyChanged(nameof(Ethnicities));
            }
        }

        public string SelectedEthnicity
        {
            get => mySelectedEthnicity;
            set
            {
                mySelectedEthnicity = value;
                OnPropertyChanged(nameof(SelectedEthnicity));
                ProcessSelectedEthnicity();
            }
        }

        public string ClientImageSourceText
        {
            get => Client?.ImageSource;
            set
            {
                Client.ImageSource = value;
                OnPropertyChanged(nameof(ClientImageSourceText));
                // ClientImageSource is derived from ImageSource, so it must be re-raised too.
                OnPropertyChanged(nameof(ClientImageSource));
            }
        }

        public string ClientImageSource
        {
            get => GetImageSource();
        }

        public string MedicaidID
        {
            get => Client.MedicaidID;
            set
            {
                // Null is ignored. Other input is stored upper-cased using the current culture.
                if (value == null) { return; }
                Client.MedicaidID = value.ToUpper();
                OnPropertyChanged(nameof(MedicaidID));
            }
        }

        public List<string> States
        {
            get => myStates;
            set
            {
                myStates = value;
                OnPropertyChanged(nameof(States));
            }
        }

        public string SelectedState
        {
            get => Client.State;
            set
            {
                Client.State = value;
                OnPropertyChanged(nameof(SelectedState));
            }
        }

        public string PhoneNumber1
        {
            get => Client.PhoneNumber1;
            set
            {
                //This will only allow numbers to be typed
                if (!value.IsNumericOnly()) { return; }

                Client.PhoneNumber1 = value;
                OnPropertyChanged(nameof(PhoneNumber1));
            }
        }

        public string PhoneNumber2
        {
            get => Client.PhoneNumber2;
            set
            {
                //This will only allow numbers to be typed
                if (!value.IsNumericOnly()) { return; }

                Client.PhoneNumber2 = value;
                OnPropertyChanged(nameof(PhoneNumber2));
            }
        }

        public string Age
        {
            // Birthdate may be null, since SetDateTimeDefaultValues nulls the minimum date. The
            // second placeholder takes " (Is Senior)".
            get => Client?.Birthdate.GetAgeDisplayFormatted("{0} years old{1}", " (Is Senior)");
        }

        public bool MaleChecked
        {
            // GenderID 1 backs Male and 2 backs Female. A GenderID of 0 leaves both unchecked,
            // which ValidateClientInfo rejects.
            get => Client.GenderID == 1;
            set
            {
                // Unchecking Male selects Female, so the pair never clears GenderID back to 0.
                Client.GenderID = value ? 1 : 2;
                OnPropertyChanged(nameof(MaleChecked));
            }
        }

        public bool FemaleChecked
        {
            get => Client.GenderID == 2;
            set
            {
                Client.GenderID = value ? 2 : 1;
                OnPropertyChanged(nameof(FemaleChecked));
            }
        }

        public string NewClientNote
        {
            get => myNewClientNote;
            set
            {
                myNewClientNote = value;
                OnPropertyChanged(nameof(NewClientNote));
            }
        }

        public Visibility NewClientNoteVisibility
        {
            // Hidden rather than Collapsed keeps the note area's layout space in EDIT mode.
            get => IsAddMode ? Visibility.Visible : Visibility.Hidden;
        }

        public string ClientDataRowDef
        {
            get => myClientDataRowDef;
            set
            {
                myClientDataRowDef = value;
                OnPropertyChanged(nameof(ClientDataRowDef));
            }
        }

        public string OrientationCompletedDisplayDate
        {
            get => myOrientationCompletedDisplayDate;
            set
            {
                myOrientationCompletedDisplayDate = value;
                OnPropertyChanged(nameof(OrientationCompletedDisplayDate));
            }
        }

        public string CovidOrientationCompletedDisplayDate
        {
            get => myCovidOrientationCompletedDisplayDate;
            set
            {
                myCovidOrientationCompletedDisplayDate = value;
                OnPropertyChanged(nameof(CovidOrientationCompletedDisplayDate));
            }
        }

        public string CreateDateDisplayDate
        {
            get => myCreateDateDisplayDate;
            set
            {
                myCreateDateDisplayDate = value;
                OnPropertyChanged(nameof(CreateDateDisplayDate));
            }
        }

        public string VerbalWarningCount
        {
            get => Client?.VerbalWarningCount.ToString();
            set 
            {
                // Unparsable text stores 0. For example, "abc" or "" both become 0.
                int.TryParse(value, out int x);
                Client.VerbalWarningCount = x;
                OnPropertyChanged(nameof(VerbalWarningCount));
            }
        }

        public ViewModelHelperModerator ViewModelHelperModerator
        {
            get => myViewModelHelperModerator;
            set
            {
                myViewModelHelperModerator = value;
                OnPropertyChanged(nameof(ViewModelHelperModerator));
            }
        }

        public bool ViewModelIsBusy { get; private set; }

        /// <summary>
        /// Returned as a Visibility so the indicator can bind to it directly.
        /// </summary>
        public Visibility HasUnreadMessages
        {
            get
            {
                if (!Client.HasUnreadMessages)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        #region Commands

        private ICommand myCmdOrientationDateSetToToday;
        public ICommand CmdOrientationDateSetToToday
        {
            // Each command is created on first access and reused afterwards.
            get => myCmdOrientationDateSetToToday ?? (myCmdOrientationDateSetToToday = new Updater<object>(x =>
            {
                ProcessCommandOrientationDateSetToToday();
            }));
            set => myCmdOrientationDateSetToToday = value;
        }

        private ICommand myCmdCovidOrientationDateSetToToday;
        public ICommand CmdCovidOrientationDateSetToToday
        {
            get => myCmdCovidOrientationDateSetToToday ?? (myCmdCovidOrientationDateSetToToday = new Updater<object>(x =>
            {
                ProcessCommandCovidOrientationDateSetToToday();
            }));
            set => myCmdCovidOrientationDateSetToToday = value;
        }

        private ICommand myCmdCreateDateSetToToday;
        public ICommand CmdCreateDateSetToToday
        {
            get => myCmdCreateDateSetToToday ?? (myCmdCreateDateSetToToday = new Updater<object>(x =>
            {
                ProcessCommandCreateDateSetToToday();
            }));
            set => myCmdCreateDateSetToToday = value;
        }

        private ICommand myCmdSetImageSourceFromName;
        public ICommand CmdSetImageSourceFromName
        {
            get => myCmdSetImageSourceFromName ?? (myCmdSetImageSourceFromName = new Updater<object>(x =>
            {
                ProcessCmnSetImageSourceFromName();
            }));
            set => myCmdSetImageSourceFromName = value;
        }

        private ICommand myCmdIsDeceasedChecked;
        public ICommand CmdIsDeceasedChecked
        {
            get => myCmdIsDeceasedChecked ?? (myCmdIsDeceasedChecked = new Updater<object>(x =>
            {
                ProcessmyCmdIsDeceasedChecked();
            }));
            set => myCmdIsDeceasedChecked = value;
        }

        private ICommand myCmdRefreshData;
        public ICommand CmdRefreshData
        {
            get => myCmdRefreshData ?? (myCmdRefreshData = new Updater<object>(x =>
            {
                ProcessCmdRefreshData();
            }));
            set => myCmdRefreshData = value;
        }

        private ICommand myCmdSave;
        public ICommand CmdSave
        {
            get => myCmdSave ?? (myCmdSave = new Updater<object>(x =>
            {
                ProcessCommandSave();
            }));
            set => myCmdSave = value;
        }

        private ICommand myCmdClose;
        public ICommand CmdClose
        {
            get => myCmdClose ?? (myCmdClose = new Updater<object>(x =>
            {
                ProcessCommandClose();
            }));
            set => myCmdClose = value;
        }

        #endregion


        public AddEditClientViewModel(Window theWindow, string theWindowTitle, ClientModelExtended? theClient, Action<ClientModelExtended> theSaveCallback, Action? closeCallBack = null, PartnerTabItem selectedPartneTabItem = PartnerTabItem.GENERAL) : base(theWindow, theWindowTitle)
        {
            // A null client means ADD. The mode is fixed for the life of the window.
            myMode = theClient == null ? Mode.ADD : Mode.EDIT;
            // Edits are made on a new instance built from theClient rather than on theClient
            // itself.
            Client = new ClientModelExtended(theClient);
            mySaveCallback = theSaveCallback;
            _closeCallBack = closeCallBack;
            _selectedPartnerTabItem = selectedPartneTabItem;

            // Init is async void, so the constructor returns before the helpers finish loading.
            // Exceptions inside Init are not caught here.
            Init();
        }

        private async void Init()
        {
            StartStopWaitSpinner(true);

            //Client Image
            Client.ImageSource = myMode == Mode.ADD ? "user.png" : Client.ImageSource;
            ViewModelHelperModerator = new ViewModelHelperModerator(null, null, null, HandleOnClientUpdate, Client);

            // Get People's info
            SelectedState = myMode == Mode.ADD ? App.AppConfig.DefaultState : Client.State;
            // Defaults must be applied before LoadClientCache. Otherwise the nulled dates and the
            // new Add Date would register as unsaved changes.
            SetDateTimeDefaultValues();
            LoadClientCache();
            LoadStates();
            OnPropertyChanged(nameof(ClientImageSource));

            //Other helper properties
            LoadClientTypes();
            LoadEthnicities();

            // After ConfigureAwait(false), the rest of Init may run off the UI thread. Code added
            // below this line can't assume it has the dispatcher.
            await LoadViewModelHelpers().ConfigureAwait(false);

            StartStopWaitSpinner(false);
        }

        private async Task LoadViewModelHelpers()
        {
            // set the client after initializing
            ViewModelHelperModerator.OnClientUpdated += HandleOnClientUpdate;
            // The trespass, ban, warning and message loaders below take no client argument, so
            // this assignment has to come before them.
            ViewModelHelperModerator.SelectedSearchClient = Client;

            await ViewModelHelperModerator.ViewModelHelperClientNotes.LoadClientNotesAsync(Client.ClientID);
            await ViewModelHelperModerator.ViewModelHelperTrespassedClients.LoadSelectedClientTrespassesdItemsAsync();
            await ViewModelHelperModerator.ViewModelHelperBannedClients.LoadSelectedClientBannedItemsAsync();
            await ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings.LoadSelectedClientVerbalWarningsAsync();
            await ViewModelHelperModerator.ViewModelHelperClientCheckIns.LoadClientCheckInsAsync(Client);
            await ViewModelHelperModerator.ViewModelHelperClientMessaging.LoadSelectedClientMessagesAsync();
            // Opens on the messages tab only when the window was opened for MESSAGES.
            ViewModelHelperModerator.ViewModelHelperClientMessaging.TiClientMessagesIsSelected = _selectedPartnerTabItem == PartnerTabItem.MESSAGES;

            // the copy carries the client's standing and counts, as the main window's client does
            Client.UnreadMessageCount = ViewModelHelperModerator.ViewModelHelperClientMessaging.GetUnreadMessageCount(Client.ClientID);
            Client.VerbalWarningCount = ViewModelHelperModerator.ViewModelHelperClientVerbalWarnings.GetClientVerbalWarningCount(Client.ClientID);
            Client.IsTrespassed = ViewModelHelperModerator.ViewModelHelperTrespassedClients.IsClientTrespassed(Client.ClientID);
            Client.IsBanned = ViewModelHelperModerator.ViewModelHelperBannedClients.IsClientBanned(Client.ClientID);
            // Reassigning the same instance runs the setter, so the banner, status and
            // unread-message bindings re-read the flags set directly on the model above.
            Client = Client;
        }

        private void LoadClientTypes()
        {
            ClientTypes = App.ClientTypes.Select(x => x.Description).ToList();
            // If the client's type isn't in the list, the fallback text matches no App.ClientTypes
            // entry, so ClientTypeID is left as it was.
            SelectedClientType = ClientTypes.FirstOrDefault(x => x == Client.ClientType) ?? "None Configured";
        }

        private void LoadEthnicities()
        {
            Ethnicities = App.Ethnicities.Select(x => x.Name).ToList();
            // An empty value leaves SelectedEthnicity unset and EthnicityID untouched.
            if (string.IsNullOrEmpty(Client.EthnicityFormatted)) { return; }
            SelectedEthnicity = Client.EthnicityFormatted;
        }

        private void ProcessCommandOrientationDateSetToToday()
        {
            Client.OrientationCompleted = DateTime.Now;
            // Shown as the full local date and time in the current culture.
            OrientationCompletedDisplayDate = Client.OrientationCompleted.ToString();
        }

        private void ProcessCommandCovidOrientationDateSetToToday()
        {
            Client.CovidOrientationDate = DateTime.Now;
            CovidOrientationCompletedDisplayDate = Client.CovidOrientationDate.ToString();
        }

        private void ProcessCommandCreateDateSetToToday()
        {
            Client.CreateDate = DateTime.Now;
            CreateDateDisplayDate = Client.CreateDate.ToString();
        }

        private void ProcessCmnSetImageSourceFromName()
        {
            // A client without an ID or a full name gets the default image. For example, first
            // name "Ann", last name "Lee" and ID 42 give "annlee_42.jpg".
            ClientImageSourceText = Client.ClientID <= 0 || string.IsNullOrEmpty(Client.FirstName) || string.IsNullOrEmpty(Client.LastName) ? "user.png" : $"{Client.FirstName}{Client.LastName}_{Client.ClientID}.jpg".ToLower();
        }

        private void ProcessmyCmdIsDeceasedChecked()
        {
            // Only the header is re-raised. The banner colour and status text are not refreshed
            // here.
            OnPropertyChanged(nameof(GbHeader));
        }

        private async void ProcessCmdRefreshData()
        {
            // Caches are cleared first so the reloads below fetch fresh data instead of cached
            // results.
            ViewModelHelperModerator.ViewModelHelperClientCheckIns.ClearCache(Client);
            ViewModelHelperModerator.ViewModelHelperClientMessaging.ClearMessagesCacheFor(Client);
            await ViewModelHelperModerator.ViewModelHelperClientNotes.RefreshClientNotesAsync(Client);
            await ViewModelHelperModerator.ViewModelHelperClientCheckIns.LoadClientCheckInsAsync(Client);
            await ViewModelHelperModerator.ViewModelHelperClientMessaging.LoadSelectedClientMessagesAsync();
            DisplayUpdateMessage("Check-ins, Notes, and Messages Refreshed!");
        }

        /// <summary>
        /// Saves the client
        /// </summary>
        public void ProcessCommandSave()
        {
            // ValidateClientInfo changes Client even when the save later fails. It trims the
            // names, fills ImageSource and sets empty dates to the minimum.
            if (!ValidateClientInfo()) { return; }
            // Fire and forget. SaveClientAsync catches and logs its own exceptions.
            _ = SaveClientAsync();
        }

        /// <summary>
        /// Closes the window once discarding any changes has been confirmed
        /// </summary>
        public void ProcessCommandClose()
        {
            // Closing is refused while busy, so the window can't be closed in the middle of a
            // save.
            if (IsBusy || !CancelConfirmed()) { return; }
            Close();
        }

        #region Helper methods

        private void ProcessSelectedEthnicity()
        {
            var ethnicity = App.Ethnicities.FirstOrDefault(x => x.Name.Equals(SelectedEthnicity, StringComparison.OrdinalIgnoreCase));
            // No match leaves EthnicityID unchanged. Names are compared ignoring case.
            if (ethnicity == null) { return; }
            Client.EthnicityID = ethnicity.EthnicityID;
        }

        private void ProcessSelectedClientType()
        {
            var type = App.ClientTypes.FirstOrDefault(x => x.Description.Equals(SelectedClientType, StringComparison.OrdinalIgnoreCase));
            if (type == null) { return; }
            Client.ClientTypeID = type.ClientTypeID;
        }

        /// <summary>
        /// Get and sets the default dates, if there are any
        /// </summary>
        private void SetDateTimeDefaultValues()
        {
            //Remove DateTime.Min value for Birthday
            if (Client.Birthdate != null && Client.Birthdate.Equals(DateTime.MinValue)) { Client.Birthdate = null; }
            if (Client.OrientationCompleted != null && Client.OrientationCompleted.Equals(DateTime.MinValue)) { Client.OrientationCompleted = null; }

            if (Client.CovidOrientationDate != null && Client.CovidOrientationDate.Equals(DateTime.MinValue)) { Client.CovidOrientationDate = null; }

            //"Add Date" should be today if it's in ADD mode
            if (Client.CreateDate.Equals(DateTime.MinValue)) { ProcessCommandCreateDateSetToToday(); }
        }

        /// <summary>
        /// Update our local cache of the client, so we can check for changes upon closing the window
        /// </summary>
        private void LoadClientCache()
        {
            myCachedClient = new ClientModelExtended();
            // The snapshot that HasChanges, CancelConfirmed and the audit "before" text all
            // compare against.
            myCachedClient.CopyFrom(Client);
        }

        /// <summary>
        /// Loads the list of states
        /// </summary>
        private void LoadStates()
        {
            States = App.States.Select(state => state.Name).ToList();
        }

        /// <summary>
        /// Update the age to reflect the Birthdate
        /// </summary>
        public void UpdateAge()
        {
            OnPropertyChanged(nameof(Age));
        }

        /// <summary>
        /// Gets the image source
        /// </summary>
        private string GetImageSource()
        {
            // A non-empty ImageSource is always prefixed with the base URL, so the "user.png" set
            // in ADD mode resolves against that base, not the local image.
            return string.IsNullOrEmpty(Client?.ImageSource) ? "../Images/user.png" : App.ClientImageSourceURLBase + Client.ImageSource;
        }

        /// <summary>
        /// The handler for when the client has been updated in this ViewModel's ViewModelHelper
        /// </summary>
        private void HandleOnClientUpdate(object sender, Common.CustomEventArgs.ClientModelEventArgs args)
        {
            Client = args.Client;
        }

        /// <summary>
        /// Saves the client and closes the window
        /// </summary>
        private async Task SaveClientAsync()
        {
            try
            {
                // Guards against a second save starting while one is still running.
                if (IsBusy) { return; }

                StartStopWaitSpinner(start: true);

                // close the window if there are no changes
                if (!HasChanges)
                {
                    // Even with no changes the save callback still runs, with the unchanged
                    // Client.
                    CloseAndCallback();
                }
                // not connected to the internet
                else if (!App.IsConnected)
                {
                    App.ShowMessageBox("Uh Oh...", "Where'd your internet connection go?\n" +
                                                   "\n" +
                                                   "Try reconnecting to the internet, and try saving again.",
                                       MessageBoxImage.Asterisk, MessageBoxButton.OK);
                }
                else
                {
                    var savedClient = IsAddMode ? await ClientsController.Instance.AddClientAsync(Client) : await ClientsController.Instance.UpdateClientAsync(Client);
                    // On failure the window stays open with the user's edits, and the finally
                    // block stops the spinner.
                    if (!DidClientSave(savedClient)) { return; }

                    // The "before" text comes from the snapshot taken when the window opened. In
                    // ADD mode that snapshot is the defaulted blank client.
                    LogChanges(savedClient);

                    // update the client
                    Client = savedClient;

                    // if we are adding a new client, we want to check for new notes
                    if (IsAddMode && !string.IsNullOrEmpty(NewClientNote)) { SaveNewClientNote(); }

                    CloseAndCallback();
                }
            }
            catch (Exception ex)
            {
                App.LogError(ex, ex.Message, false);
            }
            finally
            {
                StartStopWaitSpinner(start: false);
            }
        }

        private bool DidClientSave(ClientModelExtended theSavedClient)
        {
            if (theSavedClient == null || theSavedClient.ClientID <= 0)
            {
                var shownClient = theSavedClient ?? Client;
                App.ShowMessageBox("Oops, that's not right.", $"For some reason {shownClient?.FirstName} {shownClient?.LastName} did not save.\n" +
                                                              "\n" +
                                                              "Please try that again.",
                                 MessageBoxImage.Error, MessageBoxButton.OK);
                return false;
            }
            return true;
        }

        private void LogChanges(ClientModelExtended theClient)
        {
            // Records the action type together with the before and after text of the client.
            App.AddAuditEntry("Client " + (IsAddMode ? "ADDED" : "UPDATED"), myCachedClient.ToString(), theClient.ToString());
        }

        /// <summary>
        /// We only want to enter the Client note here (if there is one) if the client has just been added
        /// </summary>
        private void SaveNewClientNote()
        {
            ActivityLogModel newClientNote = new ActivityLogModel
            {
                SystemID = App.AppConfig.SystemID,
                SessionID = App.SessionID,
                UserID = App.CurrentUser.UserID,
                ClientID = Client.ClientID,
                EventTypeID = (int)EventTypes.NOTE,
                ActivityTypeID = -1,
                Content = NewClientNote,
                ActualDate = DateTime.Now,
                CreateDate = DateTime.Now
            };

            ViewModelHelperModerator.ViewModelHelperClientNotes.ProcessCmdNote("AddNew", newClientNote);
        }

        private void CloseAndCallback()
        {
            Close();
            // BeginInvoke returns without waiting for the callback, which receives whichever
            // Client is current at this point.
            mySaveCallback?.BeginInvoke(Client, null, null);
        }

        /// <summary>
        /// Validates that the required data has been provided before trying to save
        /// </summary>
        /// <returns></returns>
        private bool ValidateClientInfo()
        {
            //Get rid of any whitespace on these fields
            Client.FirstName = Client.FirstName?.Trim();
            Client.LastName = Client.LastName?.Trim();

            //Names and gender are required (Client Type is not)
            if (string.IsNullOrEmpty(Client.FirstName) || string.IsNullOrEmpty(Client.LastName) || Client.GenderID <= 0)
            {
                var message = "- First Name\n- Last Name\n- Gender";
                App.ShowMessageBox("Required Data", $"The following information is required:\n\n{message}",
                                 MessageBoxImage.Error, MessageBoxButton.OK);
                return false;
            }
            if (Client.CreateDate.Equals(DateTime.MinValue))
            {
                App.ShowMessageBox("Required Data", $"Please enter a valid 'Add Date' and try again.",
                                  MessageBoxImage.Error, MessageBoxButton.OK);
                return false;
            }

            // An empty ImageSource is saved as the base URL alone.
            Client.ImageSource = string.IsNullOrEmpty(Client.ImageSource) ? App.ClientImageSourceURLBase : Client.ImageSource;

            ClientsController.SetEmptyDateTimePropertiesToMinimum(Client);

            return true;
        }

        private bool CancelConfirmed()
        {
            if (!HasChanges)
            {
                return true;
            }
            else
            {
                // Only asked when there are unsaved changes.
                return MessageBox.Show($"Any changes made will be lost.{Environment.NewLine}{Environment.NewLine}Do you still want to close this window?",
                                       "Wait!", MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            }
        }

        private void Close()
        {
            // Deferred onto the UI dispatcher. The caller's close callback runs before the window
            // itself closes.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => 
            { 
                _closeCallBack?.Invoke();
                CloseWindow(); 
            }));
        }

        #endregion
    }
}
