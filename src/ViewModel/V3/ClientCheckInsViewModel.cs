/*
 * Backs a WPF check-in screen with two lists: every client checked in during a chosen date range,
 * and the full check-in history of one selected client. LoadCheckedInClientsAsync clears the range
 * list and hands ClientCheckInHelper three callbacks: one merges each streamed item into a
 * de-duplicated cache, one updates the counts, and one hides the busy indicator.
 * LoadClientCheckInsAsync fetches one client's logs, sorts them and recomputes that client's
 * inactivity flag. Add, view and delete go through popups and ActivityLogController. After each of
 * them, the per-client list and the date-range list are rebuilt so that both stay consistent.
 */
using System;
using WelnoVo.ViewModel;
using System.Windows;
using System.Windows.Input;
using WelnoVo.Model;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Collections.Generic;
using WelnoVo.Common.Helpers;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using System.Linq;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.ViewModel.Helpers;

namespace WelnoVo.ViewModel.V3
{
    /// <summary>
    /// SelectedSearchClient, myWindow and OnPropertyChanged come from the base class; most getters
    /// here read SelectedSearchClient, so it must be set before those getters are bound or
    /// evaluated.
    /// </summary>
    public class ClientCheckInsViewModel : BaseViewModelHelper
    {
        #region Event Handler Members
        public EventHandler OnCheckInItemAdded;
        public EventHandler OnCheckInItemDeleted;
        /// <summary>
        /// Set on each LoadClientCheckInsAsync call and invoked with 1 once that client's check-ins
        /// have been applied; a later load replaces it, so only the most recent caller is notified.
        /// </summary>
        private Action<int> myLoadedCallback;
        #endregion

        #region Member Variables
        /// <summary>
        /// Working list behind ClientCheckedInItems, holding at most one entry per ClientID and
        /// ActivityTypeID pair; the bound collection is rebuilt from it as a sorted copy after
        /// every merge.
        /// </summary>
        private List<ClientCheckedInModel> myClientCheckInItemsCache;
        private ObservableCollection<ClientCheckedInModel> myClientCheckedInItems;
        private ClientCheckedInModel mySelectedCheckedInItem;
        private int mySelectedCheckedInItemIndex;
        private bool myTiClientCheckInsIsSelected;
        /// <summary>
        /// One client's activity logs, always replaced as a whole so that the setter also refreshes
        /// tcClientCheckInsHeader, which is derived from its Count.
        /// </summary>
        private ObservableCollection<ActivityLogModel> mySelectedClientCheckInItems;
        private ActivityLogModel mySelectedClientCheckInItem;
        private int mySelectedClientCheckInIndex;
        private int myCheckedInClientCount;
        private int myCheckInCount;
        private bool myLoadCheckinsSpinnerEnabled;
        private Visibility myLoadCheckInsWaitVisibility;
        private bool myCheckInsGridEnabled;
        private DateTime mySelectedCheckInFromDate;
        private String myCheckInFromDateDisplayDate;
        private DateTime mySelectedCheckInToDate;
        private String myCheckInToDateDisplayDate;
        #endregion

        #region Binding List Member Variables
        public ObservableCollection<ClientCheckedInModel> ClientCheckedInItems
        {
            get { return myClientCheckedInItems; }
            set
            {
                myClientCheckedInItems = value;
                OnPropertyChanged("ClientCheckedInItems");
            }
        }
        #endregion

        #region Selected Client Combined CheckIn Members
        public ClientCheckedInModel SelectedCheckedInItem
        {
            get { return mySelectedCheckedInItem; }
            set
            {
                mySelectedCheckedInItem = value;
                OnPropertyChanged("SelectedCheckedInItem");
            }
        }

        public int SelectedCheckedInItemIndex
        {
            get { return mySelectedCheckedInItemIndex; }
            set
            {
                mySelectedCheckedInItemIndex = value;
                OnPropertyChanged("SelectedCheckedInItemIndex");
            }
        }

        #endregion

        #region Selected Client CheckIn Members
        /// <summary>
        /// The enablement properties have no backing fields, so they are re-announced here to make
        /// bindings re-read them whenever this selection changes.
        /// </summary>
        public bool TiClientCheckInsIsSelected
        {
            get { return myTiClientCheckInsIsSelected; }
            set
            {
                myTiClientCheckInsIsSelected = value;
                OnPropertyChanged("AddCheckInEnabled");
                OnPropertyChanged("DeleteCheckInEnabled");
                OnPropertyChanged("TiClientCheckInsIsSelected");
            }
        }

        public ObservableCollection<ActivityLogModel> SelectedClientCheckInItems
        {
            get { return mySelectedClientCheckInItems; }
            set
            {
                mySelectedClientCheckInItems = value;
                OnPropertyChanged("SelectedClientCheckInItems");
                OnPropertyChanged("tcClientCheckInsHeader");
            }
        }

        public ActivityLogModel SelectedClientCheckInItem
        {
            get { return mySelectedClientCheckInItem; }
            set
            {
                mySelectedClientCheckInItem = value;
                OnPropertyChanged("SelectedClientCheckInItem");
            }
        }

        public int SelectedClientCheckInIndex
        {
            get { return mySelectedClientCheckInIndex; }
            set
            {
                mySelectedClientCheckInIndex = value;
                OnPropertyChanged("SelectedClientCheckInIndex");
            }
        }
        #endregion

        #region CheckIn List Members
        public int CheckedInClientCount
        {
            get { return myCheckedInClientCount; }
            set
            {
                myCheckedInClientCount = value;
                OnPropertyChanged("CheckedInClientCount");
            }
        }

        public string HeaderClientsCheckedIn => $"Check-Ins ({CheckInCount})";

        /// <summary>
        /// HeaderClientsCheckedIn is computed from this value, so both names are raised; for
        /// example, a count of 7 makes the header read "Check-Ins (7)".
        /// </summary>
        public int CheckInCount
        {
            get { return myCheckInCount; }
            set
            {
                myCheckInCount = value;
                OnPropertyChanged("CheckInCount");
                OnPropertyChanged("HeaderClientsCheckedIn");
            }
        }

        public bool LoadCheckinsSpinnerEnabled
        {
            get { return myLoadCheckinsSpinnerEnabled; }
            set
            {
                myLoadCheckinsSpinnerEnabled = value;
                OnPropertyChanged("LoadCheckinsSpinnerEnabled");
            }
        }

        public Visibility LoadCheckInsWaitVisibility
        {
            get { return myLoadCheckInsWaitVisibility; }
            set
            {
                myLoadCheckInsWaitVisibility = value;
                OnPropertyChanged("LoadCheckInsWaitVisibility");
            }
        }

        public bool CheckInsGridEnabled
        {
            get { return myCheckInsGridEnabled; }
            set
            {
                myCheckInsGridEnabled = value;
                OnPropertyChanged("CheckInsGridEnabled");
            }
        }

        public DateTime SelectedCheckInFromDate
        {
            get { return mySelectedCheckInFromDate; }
            set
            {
                mySelectedCheckInFromDate = value;
                OnPropertyChanged("SelectedCheckInFromDate");
            }
        }

        public String CheckInFromDateDisplayDate
        {
            get { return myCheckInFromDateDisplayDate; }
            set
            {
                myCheckInFromDateDisplayDate = value;
                OnPropertyChanged("CheckInFromDateDisplayDate");
            }
        }

        public DateTime SelectedCheckInToDate
        {
            get { return mySelectedCheckInToDate; }
            set
            {
                mySelectedCheckInToDate = value;
                OnPropertyChanged("SelectedCheckInToDate");
            }
        }

        public String CheckInToDateDisplayDate
        {
            get { return myCheckInToDateDisplayDate; }
            set
            {
                myCheckInToDateDisplayDate = value;
                OnPropertyChanged("CheckInToDateDisplayDate");
            }
        }
        #endregion

        #region Button Enablement
        /// <summary>
        /// Adding requires a connection, initialised system data, a saved client (ID above zero)
        /// that is not banned, trespassed, deleted or deceased, and a user who is an admin or may
        /// add or edit activity logs.
        /// </summary>
        public bool AddCheckInEnabled
        {
            get
            {
                return App.IsConnected &&
                    App.SystemDataInitialized &&
                    SelectedSearchClient != null && SelectedSearchClient.ClientID > 0 &&
                    !SelectedSearchClient.IsBanned &&
                    !SelectedSearchClient.IsTrespassed &&
                    !SelectedSearchClient.IsDeleted &&
                    !SelectedSearchClient.IsDeceased &&
                    (App.CurrentUser.IsAdmin || App.CurrentUser.CanAddEditActivityLogs);
            }
        }

        /// <summary>
        /// Deleting skips the client-status checks that adding uses, so logs of banned or deceased
        /// clients can still be removed by permitted users; unlike AddCheckInEnabled, this getter
        /// reads SelectedSearchClient.ClientID without a null test.
        /// </summary>
        public bool DeleteCheckInEnabled
        {
            get
            {
                return SelectedSearchClient.ClientID > 0 && App.IsConnected && App.SystemDataInitialized
                    && (App.CurrentUser.IsAdmin || App.CurrentUser.CanDeleteActivityLogs);
            }
        }

        /// <summary>
        /// The ?. makes a null list render as "Check-Ins ()" rather than throwing.
        /// </summary>
        public string tcClientCheckInsHeader => $"Check-Ins ({SelectedClientCheckInItems?.Count})";

        #endregion

        #region Command Handlers
        /// <summary>
        /// Each command is created lazily on first read and cached in its field below; the setter
        /// lets a caller swap in another command.
        /// </summary>
        public ICommand CmdCheckIn
        {
            // The bound command parameter selects the action; ProcessCmdCheckIn recognises
            // "AddNew", "View" and "Delete".
            get => myCmdCheckIn ?? (myCmdCheckIn = new Updater<string>((command) => { ProcessCmdCheckIn(command); }));
            set => myCmdCheckIn = value;
        }
        public ICommand CmdSetTodayCheckInFromDate
        {
            get => myCmdSetTodayCheckInFromDate ?? (myCmdSetTodayCheckInFromDate = new Updater<object>((x) => { ProcessCmdSetTodayCheckInFromDate(); }));
            set => myCmdSetTodayCheckInFromDate = value;
        }
        public ICommand CmdSetTodayCheckInToDate
        {
            get => myCmdSetTodayCheckInToDate ?? (myCmdSetTodayCheckInToDate = new Updater<object>((x) => { ProcessCmdSetTodayCheckInToDate(); }));
            set => myCmdSetTodayCheckInToDate = value;
        }
        public ICommand CmdSearchClientCheckIns
        {
            get => myCmdSearchClientCheckIns ?? (myCmdSearchClientCheckIns = new Updater<object>((x) => { ProcessCmdSearchClientCheckIns(); }));
            set => myCmdSearchClientCheckIns = value;
        }
        private ICommand myCmdCheckIn;
        private ICommand myCmdSetTodayCheckInFromDate;
        private ICommand myCmdSetTodayCheckInToDate;
        private ICommand myCmdSearchClientCheckIns;
        #endregion

        #region Contructor
        /// <summary>
        /// theTitle is not used; only the window is kept.
        /// </summary>
        public ClientCheckInsViewModel(Window theWindow, string theTitle) : base(null)
        {
            myWindow = theWindow;
        }
        #endregion

        #region Init
        /// <summary>
        /// The dates must be set before the load starts because LoadCheckedInClientsAsync reads
        /// them, so the first load covers today only; the collections are created so that bindings
        /// never see null.
        /// </summary>
        protected override void Init()
        {
            SetTodayCheckInFromDate();
            SetTodayCheckInToDate();
            myClientCheckInItemsCache = new List<ClientCheckedInModel>();

            ClientCheckedInItems = new ObservableCollection<ClientCheckedInModel>();
            SelectedClientCheckInItems = new ObservableCollection<ActivityLogModel>();

            // The returned task is not awaited, so Init returns while the load is still running.
            LoadCheckedInClientsAsync();
        }
        #endregion

        #region Load CheckedIn Clients
        /// <summary>
        /// Starts the busy state first, then resets the list, cache and counts so that results from
        /// a previous range never mix with the new ones; the busy state ends only when
        /// LoadCheckedInClientsResults is called back.
        /// </summary>
        public async Task LoadCheckedInClientsAsync()
        {
            StartStopWaitLoadCheckIns(true);

            ClientCheckedInItems = new ObservableCollection<ClientCheckedInModel>();
            myClientCheckInItemsCache = new List<ClientCheckedInModel>();
            CheckedInClientCount = 0;
            CheckInCount = 0;

            // Widens the range to whole days by pinning the from date to time 0,0,0,0 and the to
            // date to 23,59,59,59, so a from date and to date on the same day still match every
            // check-in made that day.
            var fromDate = SelectedCheckInFromDate.GetDateWithTimeOfDay(0, 0, 0, 0);
            var toDate = SelectedCheckInToDate.GetDateWithTimeOfDay(23, 59, 59, 59);
            // The three method-group arguments are, in order, the per-item merge, the count update
            // and the completion handler that stops the busy indicator.
            await ClientCheckInHelper.Instance.RefreshClientsCheckedInAsync(fromDate, toDate, UpdateCheckedInItems, UpdateClientsCheckedInItemCount, LoadCheckedInClientsResults, true, false);
        }

        private void UpdateClientsCheckedInItemCount(int theClientsCheckedInCount, int theCheckInCount)
        {
            CheckedInClientCount = theClientsCheckedInCount;
            CheckInCount = theCheckInCount;
        }

        /// <summary>
        /// Dispatcher.Invoke runs the merge on the UI thread, which is where the bound
        /// ObservableCollection and the cache are touched.
        /// </summary>
        private void UpdateCheckedInItems(ClientCheckedInModel theClientCheckedInModel)
        {
            App.Current.Dispatcher.Invoke(() =>
            {
                // A newer item for the same client and activity type replaces the older one
                // instead of adding a duplicate row. For example, receiving client 5, type 3 twice
                // leaves one cached entry, holding the second model.
                if (myClientCheckInItemsCache.Any(x => x.ClientID == theClientCheckedInModel.ClientID && x.ActivityTypeID == theClientCheckedInModel.ActivityTypeID))
                {
                    myClientCheckInItemsCache.Remove(myClientCheckInItemsCache.First(x => x.ClientID == theClientCheckedInModel.ClientID && x.ActivityTypeID == theClientCheckedInModel.ActivityTypeID));
                }

                myClientCheckInItemsCache.Add(theClientCheckedInModel);
                // Rebuilding the collection after every item keeps it ordered by
                // FullClientIdentifier while items stream in; the setter raises the change
                // notification for the whole list.
                ClientCheckedInItems = new ObservableCollection<ClientCheckedInModel>(myClientCheckInItemsCache.OrderBy(x => x.FullClientIdentifier).ToList());
            });
        }

        /// <summary>
        /// The list argument is ignored, because items have already been merged one by one through
        /// UpdateCheckedInItems.
        /// </summary>
        public void LoadCheckedInClientsResults(List<ClientCheckedInModel> theCheckedInClients)
        {
            StartStopWaitLoadCheckIns(false);
        }
        #endregion

        #region Load Client CheckIns
        /// <summary>
        /// The client is stored and the button states refreshed before the fetch, so the enablement
        /// reflects the new client at once; theDateRange is not passed on.
        /// </summary>
        public async Task LoadClientCheckInsAsync(ClientModelExtended theClient, Action<int> theCallback = null, DateRangeModel theDateRange = null)
        {
            SelectedSearchClient = theClient;
            myLoadedCallback = theCallback;
            UpdateProperties();

            // ConfigureAwait(false) means the code after the await is not tied to the calling
            // thread.
            await ClientCheckInHelper.Instance.GetClientCheckIns(theClient, LoadClientCheckInsResult).ConfigureAwait(false);
        }

        private void LoadClientCheckInsResult(ClientModelExtended theClient, List<ActivityLogModel> theClientCheckIns)
        {
            // Newest first; entries on the same ActualDate are ordered alphabetically by their
            // formatted activity type.
            SelectedClientCheckInItems = new ObservableCollection<ActivityLogModel>(theClientCheckIns
                .OrderByDescending(x => x.ActualDate)
                .ThenBy(y => y.ActivityTypeFormatted)
                .ToList());

            // Must run after SelectedClientCheckInItems is replaced, because the inactivity rules
            // read that list.
            SetClientIsInactive(theClient);

            myLoadedCallback?.Invoke(1);
        }

        // Update the Client's IsInactive property based off of their last completed CheckIn, or the amt of days since the Client was created
        public void SetClientIsInactive(ClientModelExtended theClient)
        {
            // This client has no CheckIns
            if (!SelectedClientCheckInItems.Any() || !SelectedClientCheckInItems.Any(x => x.ClientID == theClient.ClientID))
            {
                // Check how long its been since the Client was created
                if (theClient.CreateDate.CompareTo(DateTime.Now.AddDays(-90)) < 0)
                {
                    // Example: a client created 120.4 days ago with no check-ins gets
                    // InactiveDayCount 120. Rounding uses ToEven, so 100.5 becomes 100 and 101.5
                    // becomes 102.
                    theClient.InactiveDayCount = Math.Round(GetDaysInactive(theClient), 0, MidpointRounding.ToEven);
                    theClient.IsInactive = true;
                }
                else
                {
                    theClient.IsInactive = false;
                }
            }
            else // Client has CheckIns
            {
                // Only check-ins dated within the last 90 days count as recent activity. If the
                // latest is 100 days old, the filtered list is empty, so the client is marked
                // inactive with roughly 100 days.
                var completedCheckIns = SelectedClientCheckInItems.Where(x => x.ActualDate.CompareTo(DateTime.Now.AddDays(-90)) >= 0).ToList();
                theClient.IsInactive = !completedCheckIns.Any();

                if (!theClient.IsInactive)
                {
                    // Active clients keep whatever InactiveDayCount they already had; only
                    // inactive clients have it recalculated.
                    return;
                }

                // No client is passed because this branch already knows the list is not empty, so
                // the days are measured from the latest check-in.
                theClient.InactiveDayCount = Math.Round(GetDaysInactive(), 0, MidpointRounding.ToEven);
            }
        }

        /// <summary>
        /// Returns the fractional days since the latest ActualDate in SelectedClientCheckInItems.
        /// When that list is empty, it measures from theClient.CreateDate. With neither available,
        /// or if an exception is logged, the default TimeSpan makes the result 0.
        /// </summary>
        private double GetDaysInactive(ClientModelExtended theClient = null)
        {
            var daysInactive = new TimeSpan();

            try
            {
                if (SelectedClientCheckInItems.Any())
                {
                    var lastCheckInDate = SelectedClientCheckInItems.Max(x => x.ActualDate);
                    daysInactive = DateTime.Now - lastCheckInDate;
                }
                else if (theClient != null)
                {
                    daysInactive = DateTime.Now - theClient.CreateDate;
                }
            }
            catch (Exception ex)
            {
                App.LogError(ex, ex.Message, false);
            }

            return daysInactive.TotalDays;
        }
        #endregion

        #region Utility Methods
        /// <summary>
        /// true shows the spinner and locks the grid while a load runs; false reverses both. Hidden
        /// keeps the spinner's layout space reserved, unlike Collapsed.
        /// </summary>
        private void StartStopWaitLoadCheckIns(bool theStart)
        {
            LoadCheckinsSpinnerEnabled = theStart;
            LoadCheckInsWaitVisibility = theStart ? Visibility.Visible : Visibility.Hidden;
            CheckInsGridEnabled = !theStart;
        }

        /// <summary>
        /// The display string uses DateTime.ToString with the current culture and includes the time
        /// of day; the load later discards that time by widening to whole days.
        /// </summary>
        public void SetTodayCheckInFromDate()
        {
            SelectedCheckInFromDate = DateTime.Now;
            CheckInFromDateDisplayDate = SelectedCheckInFromDate.ToString();
        }

        public void SetTodayCheckInToDate()
        {
            SelectedCheckInToDate = DateTime.Now;
            CheckInToDateDisplayDate = SelectedCheckInToDate.ToString();
        }

        /// <summary>
        /// Builds an unsaved check-in log for the add popup, stamped with the current system,
        /// session, user and client and the current time. Its activity type is copied from the
        /// selected history row, or falls back to 21 when no row is selected.
        /// </summary>
        private ActivityLogModel GetCheckInLog()
        {
            return new ActivityLogModel()
            {
                SystemID = App.AppConfig.SystemID,
                SessionID = App.SessionID,
                UserID = App.CurrentUser.UserID,
                ClientID = SelectedSearchClient.ClientID,
                EventTypeID = (int)EventTypes.CHECK_IN,
                ActivityTypeID = SelectedClientCheckInItem == null ? 21 : SelectedClientCheckInItem.ActivityTypeID,
                Content = SelectedSearchClient.FullName + " checked in.",
                ActualDate = DateTime.Now,
                CreateDate = DateTime.Now
            };
        }

        /// <summary>
        /// Call after SelectedSearchClient or the user's permissions change, because both
        /// enablement getters are computed from them and have no setter of their own to raise
        /// notifications.
        /// </summary>
        public void UpdateProperties()
        {
            OnPropertyChanged("AddCheckInEnabled");
            OnPropertyChanged("DeleteCheckInEnabled");
        }
        #endregion

        #region Command Handler Processing
        private void ProcessCmdSetTodayCheckInFromDate()
        {
            SetTodayCheckInFromDate();
        }

        private void ProcessCmdSetTodayCheckInToDate()
        {
            SetTodayCheckInToDate();
        }

        private void ProcessCmdSearchClientCheckIns()
        {
            LoadCheckedInClientsAsync();
        }

        /// <summary>
        /// Strings other than the three listed cases are ignored. The delete task is started
        /// without being awaited.
        /// </summary>
        public void ProcessCmdCheckIn(string theCommand)
        {
            switch (theCommand)
            {
                case "AddNew":
                    AddNewCheckIn();
                    break;
                case "View":
                    ViewCheckIn();
                    break;
                case "Delete":
                    DeleteCheckInAsync();
                    break;
            }
        }
        #endregion

        #region Add Edit Delete CheckIn
        /// <summary>
        /// The orientation warning is advisory only: whatever the user clicks, the add popup still
        /// opens.
        /// </summary>
        private void AddNewCheckIn()
        {
            if (App.AppConfig.VerifyCovidOrientation && !SelectedSearchClient.CovidOrientationCompleted)
            {
                App.ShowMessageBox("Wait!", $"{SelectedSearchClient.FirstName + " " + SelectedSearchClient.LastName} has not completed the required covid orienation.\n\nPlease check with Mission Quarirex leadership prior to completing this check-in.", MessageBoxImage.Warning, MessageBoxButton.OK);
            }
            // AddEditCheckInItemResult receives the popup's result object once the popup closes.
            App.ShowPopup(Views.ADD_EDIT_CHECK_IN, GetCheckInLog(), AddEditCheckInItemResult, null);
        }

        /// <summary>
        /// Opens the same popup as adding, but with the selected existing log, so edits come back
        /// through the same result handler.
        /// </summary>
        private void ViewCheckIn()
        {
            if (SelectedClientCheckInItem == null)
                return;

            App.ShowPopup(Views.ADD_EDIT_CHECK_IN, SelectedClientCheckInItem, AddEditCheckInItemResult, null);
        }

        /// <summary>
        /// Confirms first, then deletes on the server and wraps the first returned log into a
        /// result object. An empty return gives FirstOrDefault a null log, which the result handler
        /// treats as success.
        /// </summary>
        private async Task DeleteCheckInAsync()
        {
            if (SelectedClientCheckInItem == null)
                return;

            if (!DeleteCheckInItemConfirmed())
                return;

            var activityLogs = await ActivityLogController.Instance.DeleteActivityLog(SelectedClientCheckInItem.ActivityLogID, SelectedClientCheckInItem.ClientID);
            var result = CommonFactory.Instance.CreateClientCheckInResult();
            result.ActivityLog = activityLogs.FirstOrDefault();

            await DeleteCheckInItemResultAsync(result, new EventArgs()).ConfigureAwait(false);
        }

        private bool DeleteCheckInItemConfirmed()
        {
            return (App.ShowMessageBox("Delete CheckIn", "Are you sure you want to delete this CheckIn?", MessageBoxImage.Information, MessageBoxButton.OKCancel) == MessageBoxResult.OK);
        }

        private async Task DeleteCheckInItemResultAsync(object theSender, EventArgs theArgs)
        {
            // The selected item is checked again because it is used for the messages and the audit
            // text, and it may have changed since the delete began.
            if (!(theSender is IClientCheckInResult) || SelectedClientCheckInItem == null)
                return;

            var result = theSender as IClientCheckInResult;

            // A log still returned after the delete is taken to mean the row survived, so the user
            // is warned, a failure is audited and nothing is reloaded.
            if (result.ActivityLog != null)
            {
                // Problems
                App.ShowMessageBox("NOT Deleted", $"CheckIn ID {SelectedClientCheckInItem.ActivityLogID} was not deleted.\n\nTry again. If the problem persists, contact tech support.", MessageBoxImage.Information, MessageBoxButton.OK);
                App.AddAuditEntry("CheckIn Item Not DELETED", $"[System was unable to delete CheckIn ID {SelectedClientCheckInItem.ActivityLogID} for client {SelectedSearchClient.FullClientIdentifier}]");
                return;
            }

            // Success
            App.AddAuditEntry("CheckIn Item DELETED", SelectedClientCheckInItem.ToString(), "No Data");
            // Clears the helper's cached data for this client before reloading; otherwise
            // LoadClientCheckInsAsync could show the deleted row again.
            ClientCheckInHelper.Instance.ClearCache(SelectedSearchClient.ClientID);
            // The client's history is refreshed first, then the date-range list, so that both
            // reflect the removal.
            await LoadClientCheckInsAsync(SelectedSearchClient).ConfigureAwait(false);
            await LoadCheckedInClientsAsync().ConfigureAwait(false);
        }

        private void AddEditCheckInItemResult(object theSender, EventArgs theArgs)
        {
            // The NO_CHANGE status means the popup was closed without saving, so no reload is
            // needed.
            if (!(theSender is IClientCheckInResult) || ((IClientCheckInResult)theSender).Status == ResultStatus.NO_CHANGE)
                return;

            var result = theSender as IClientCheckInResult;
            UpdateAfterAddEditAsync(result.ActivityLog);
        }

        /// <summary>
        /// The helper merges the saved log into its cached list for the client, so nothing is
        /// re-fetched. Ties on ActualDate are ordered by descending ActivityTypeID here, unlike the
        /// alphabetical tie order used in LoadClientCheckInsResult.
        /// </summary>
        private async Task UpdateAfterAddEditAsync(ActivityLogModel theActivityLog)
        {
            SelectedClientCheckInItems = new ObservableCollection<ActivityLogModel>(ClientCheckInHelper.Instance.UpdateClientCheckIns(theActivityLog)
                .OrderByDescending(x => x.ActualDate)
                .ThenByDescending(y => y.ActivityTypeID)
                .ToList());

            await LoadCheckedInClientsAsync().ConfigureAwait(false);
            // Switches to the check-ins tab after the reload, which also re-announces the add and
            // delete enablement.
            TiClientCheckInsIsSelected = true;
        }
        #endregion
    }
}
