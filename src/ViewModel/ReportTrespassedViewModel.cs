/*
 * Shows a filterable list of trespassed clients and turns the rows shown in a grid into a
 * trespassed report. Init creates a TrespassedClientsHelper and starts a background load. When the
 * load finishes, the helper calls TrespassedLoaded, which runs RefreshClients to query by date
 * range and trespass status. That query result is kept in myClientsCache, and every text search
 * filters that cache, never the helper. RunReport acts only while IsSelected is true. Its
 * ReportCompletedCallback is invoked after the report is written, so the caller can pick the next
 * report name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WelnoVo.Common;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Enums;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Helpers;
using WelnoVo.Model;

namespace WelnoVo.ViewModel
{
    internal class ReportTrespassedViewModel : BaseViewModel
    {
        /// <summary>
        /// Arguments of the last RunReport call; CreateReport and ReportCreatedResult read it
        /// afterwards, so it must be set before CreateReport runs.
        /// </summary>
        private WelnoVo.Common.CustomEventArgs.RunReportEventArgs myRunReportEventArgs;
        private TrespassedClientsHelper myTrespassedClientsHelper;
        /// <summary>
        /// Result of the latest date/status query; text searches and OpenClient read only this
        /// list, so a search never widens past the current date and status filter.
        /// </summary>
        private List<TrespassedClientRelModel> myClientsCache;

        private bool myIsSelected;

        private IList<TrespassedClientRelModel> myClientItems;
        private int mySelectedClientIndex;
        private TrespassedClientRelModel mySelectedClient;

        private string mySearchClientText;
        private IList<string> mySearchFilterItems;

        private bool myLoadClientsSpinnerEnabled;
        private Visibility myLoadClientsWaitVisibility;

        private bool myAllTrespassedChecked;
        private DateTime mySelectedTrespassedFromDate;
        private string myTrespassedFromDateDisplayDate;
        private DateTime mySelectedTrespassedToDate;
        private string myTrespassedToDateDisplayDate;

        private bool myDisplayAllChecked;
        private bool myCurrentTrespassedYesChecked;
        private bool myCurrentTrespassedNoChecked;
        /// <summary>
        /// Status filter passed to the helper: null shows all, true the "Yes" rows, false the "No"
        /// rows; it starts as null.
        /// </summary>
        private bool? myTrespassedDisplayFilter;

        private ICommand myCmdSearch;
        private ICommand myCmdClearSearchText;
        private ICommand myCmdSetTodayTrespassedFromDate;
        private ICommand myCmdSetTodayTrespassedToDate;
        private ICommand myCmdSearchClientTrespassed;

        private ICommand myCmdFilterItemChecked;

        #region Properties
        public bool IsSelected
        {
            get => myIsSelected;
            set { myIsSelected = value; OnPropertyChanged("IsSelected"); }
        }

        /// <summary>
        /// Counts the bound list, so "12 Trespassed" for twelve rows; with ClientItems null the
        /// count is empty and the text is " Trespassed".
        /// </summary>
        public string ClientCount { get => $"{ClientItems?.Count()} Trespassed"; }

        /// <summary>
        /// Each assignment is a new list instance, and the setter also raises ClientCount so the
        /// count label follows the list.
        /// </summary>
        public IList<TrespassedClientRelModel> ClientItems { get => myClientItems; set { myClientItems = value; OnPropertyChanged("ClientItems"); OnPropertyChanged("ClientCount"); } }

        public int SelectedClientIndex { get => mySelectedClientIndex; set { mySelectedClientIndex = value; OnPropertyChanged("SelectedClientIndex"); } }
        /// <summary>
        /// Never returns null: an unset selection yields a new blank model, so callers may read
        /// ClientID without a null check.
        /// </summary>
        public WelnoVo.Model.TrespassedClientRelModel SelectedClient { get => mySelectedClient ?? (new TrespassedClientRelModel()); set { mySelectedClient = value; OnPropertyChanged("SelectedClient"); } }

        /// <summary>
        /// Every text change starts a search at once (async void, not awaited), so typing runs one
        /// search per keystroke.
        /// </summary>
        public string SearchClientText { get => mySearchClientText; set { mySearchClientText = value; OnPropertyChanged("SearchClientText"); SearchByTextOnlyAsync(mySearchClientText); } }
        public IList<string> SearchFilterItems { get => mySearchFilterItems; set { mySearchFilterItems = value; OnPropertyChanged("SearchFilterItems"); } }


        public bool LoadClientsSpinnerEnabled { get => myLoadClientsSpinnerEnabled; set { myLoadClientsSpinnerEnabled = value; OnPropertyChanged("LoadClientsSpinnerEnabled"); } }
        public Visibility LoadClientsWaitVisibility { get => myLoadClientsWaitVisibility; set { myLoadClientsWaitVisibility = value; OnPropertyChanged("LoadClientsWaitVisibility"); } }

        /// <summary>
        /// Setting this to true resets the range to all dates and refreshes; setting it to false
        /// only re-enables the date pickers through FilterByDateRangeEnabled.
        /// </summary>
        public bool AllTrespassedChecked { get => myAllTrespassedChecked; set { myAllTrespassedChecked = value; OnPropertyChanged("AllTrespassedChecked"); OnPropertyChanged("FilterByDateRangeEnabled"); ProcessAllTrespassedChecked(); } }
        public bool FilterByDateRangeEnabled { get => !AllTrespassedChecked; }
        public DateTime SelectedTrespassedFromDate { get => mySelectedTrespassedFromDate; set { mySelectedTrespassedFromDate = value; OnPropertyChanged("SelectedTrespassedFromDate"); } }
        public string TrespassedFromDateDisplayDate { get => myTrespassedFromDateDisplayDate; set { myTrespassedFromDateDisplayDate = value; OnPropertyChanged("TrespassedFromDateDisplayDate"); } }
        public DateTime SelectedTrespassedToDate { get => mySelectedTrespassedToDate; set { mySelectedTrespassedToDate = value; OnPropertyChanged("SelectedTrespassedToDate"); } }
        public string TrespassedToDateDisplayDate { get => myTrespassedToDateDisplayDate; set { myTrespassedToDateDisplayDate = value; OnPropertyChanged("TrespassedToDateDisplayDate"); } }

        public bool DisplayAllChecked { get => myDisplayAllChecked; set { myDisplayAllChecked = value; OnPropertyChanged("DisplayAllChecked"); } }
        public bool CurrentTrespassedYesChecked { get => myCurrentTrespassedYesChecked; set { myCurrentTrespassedYesChecked = value; OnPropertyChanged("CurrentTrespassedYesChecked"); } }
        public bool CurrentTrespassedNoChecked { get => myCurrentTrespassedNoChecked; set { myCurrentTrespassedNoChecked = value; OnPropertyChanged("CurrentTrespassedNoChecked"); } }


        #endregion
        #region Commands
        public ICommand CmdSearch { get => myCmdSearch ?? (myCmdSearch = new Updater<object>((x) => ProcessCommandSearch())); }
        public ICommand CmdClearSearchText { get => myCmdClearSearchText ?? (myCmdClearSearchText = new Updater<object>((x) => ProcessCmdClearSearchText())); set => myCmdClearSearchText = value; }
        public ICommand CmdSetTodayTrespassedFromDate { get => myCmdSetTodayTrespassedFromDate ?? (myCmdSetTodayTrespassedFromDate = new Updater<object>((x) => ProcessCmdSetTodayTrespassedFromDate())); set => myCmdSetTodayTrespassedFromDate = value; }
        public ICommand CmdSetTodayTrespassedToDate { get => myCmdSetTodayTrespassedToDate ?? (myCmdSetTodayTrespassedToDate = new Updater<object>((x) => ProcessCmdSetTodayTrespassedToDate())); set => myCmdSetTodayTrespassedToDate = value; }
        public ICommand CmdSearchClientTrespassed { get => myCmdSearchClientTrespassed ?? (myCmdSearchClientTrespassed = new Updater<object>((x) => ProcessCmdSearchClientTrespassed())); set => myCmdSearchClientTrespassed = value; }

        /// <summary>
        /// The command parameter is the filter label string, "All", "Yes" or "No".
        /// </summary>
        public ICommand CmdFilterItemChecked { get => myCmdFilterItemChecked ?? (myCmdFilterItemChecked = new Updater<string>((x) => ProcessCmdFilterItemChecked(x))); set => myCmdFilterItemChecked = value; }
        #endregion
        #region Event Handlers

        #endregion
        #region Constructors
        public ReportTrespassedViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle)
        {
            // The spinner shows from construction until the first refresh ends in
            // TrespassedRefreshedResult.
            WaitSpinner(true);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Must run before any refresh, since RefreshClients and the load use the helper created
        /// here; the load is started without awaiting it.
        /// </summary>
        public void Init()
        {
            myTrespassedClientsHelper = new TrespassedClientsHelper();
            LoadDataAsync();
        }

        private async Task LoadDataAsync()
        {
            WaitSpinner(true);
            // ConfigureAwait(false) lets the steps below run on a pool thread rather than the UI
            // thread.
            await LoadTrespassed().ConfigureAwait(false);
            
            // The load fetched with no date range; checking "all" fills the MinValue/MaxValue
            // range and refreshes again, and DisplayAllChecked only ticks the matching radio
            // button, as the status filter is still null.
            AllTrespassedChecked = true;
            DisplayAllChecked = true;
        }

        private async Task LoadTrespassed()
        {
            // StartNew with an async lambda returns a Task of Task; Unwrap makes the await wait
            // for RefreshAsync itself rather than just the lambda's start.
            await Task.Factory.StartNew(async () =>
            {
                ClientItems = new List<TrespassedClientRelModel>();

                // TrespassedLoaded is the completion callback; it performs the first
                // date-and-status query.
                await myTrespassedClientsHelper.RefreshAsync(null, null, TrespassedLoaded).ConfigureAwait(false);
            }).Unwrap().ConfigureAwait(false);
        }

        private void ProcessCmdFilterItemChecked(string theFilterItemChecked)
        {
            // An unknown label leaves the previous filter in place, but the list is still
            // refreshed below.
            switch (theFilterItemChecked)
            {
                case "All":
                    myTrespassedDisplayFilter = null;
                    break;
                case "Yes":
                    myTrespassedDisplayFilter = true;
                    break;
                case "No":
                    myTrespassedDisplayFilter = false;
                    break;
                default:
                    break;
            }

            RefreshClients(null, TrespassedRefreshedResult);
        }

        private void ProcessAllTrespassedChecked()
        {
            // Unchecking keeps the dates as they were; the user then picks a range and runs
            // CmdSearchClientTrespassed.
            if (!AllTrespassedChecked)
                return;

            // Set from date to the earliest date possible
            SelectedTrespassedFromDate = DateTime.MinValue;
            // The display strings use the current culture's default DateTime format.
            TrespassedFromDateDisplayDate = SelectedTrespassedFromDate.ToString();
            // MaxValue is the top of the range; RefreshClients then moves it to the end of that
            // same day, which stays inside the DateTime range.
            SelectedTrespassedToDate = DateTime.MaxValue;
            TrespassedToDateDisplayDate = SelectedTrespassedToDate.ToString();

            // Refresh Data
            RefreshClients(null, TrespassedRefreshedResult);
        }
        private void ProcessCommandSearch()
        {
            SearchClients();
        }

        private void ProcessCmdClearSearchText()
        {
            // Assigning through the property triggers SearchByTextOnlyAsync with empty text, which
            // restores the full cached list.
            SearchClientText = string.Empty;
        }

        private void ProcessCmdSetTodayTrespassedFromDate()
        {
            SetTodayTrespassedFromDate();
        }

        private void ProcessCmdSetTodayTrespassedToDate()
        {
            SetTodayTrespassedToDate();
        }

        private void ProcessCmdSearchClientTrespassed()
        {
            RefreshClients(null, TrespassedRefreshedResult);
        }

        private void SetTodayTrespassedFromDate()
        {
            // DateTime.Now includes the current time; RefreshClients moves each bound to a fixed
            // time of day before querying.
            SelectedTrespassedFromDate = DateTime.Now;
            TrespassedFromDateDisplayDate = SelectedTrespassedFromDate.ToString();
        }

        private void SetTodayTrespassedToDate()
        {
            SelectedTrespassedToDate = DateTime.Now;
            TrespassedToDateDisplayDate = SelectedTrespassedToDate.ToString();
        }

        /// <summary>
        /// Reads the date range and status filter fields, replaces both the cache and the bound
        /// list with the helper's result, then passes the selection ID taken beforehand to
        /// theLoadedCallback.
        /// </summary>
        private void RefreshClients(Action<WelnoVo.Model.TrespassedClientRelModel> theUpdateClientItemsCallback, Action<int> theLoadedCallback)
        {
            // Remember curr. selected client id.
            int currClientID = SelectedClient.ClientID;

            // Bounds get times 0,0,0,0 and 23,59,59,59 through GetDateWithTimeOfDay, so a from and
            // to date picked with Now still cover the whole of those days.
            DateTime myFromDateWTime = SelectedTrespassedFromDate.GetDateWithTimeOfDay(0, 0, 0, 0);
            DateTime myToDateWTime = SelectedTrespassedToDate.GetDateWithTimeOfDay(23, 59, 59, 59);

            myClientsCache = myTrespassedClientsHelper.GetTrespassedClients(myFromDateWTime, myToDateWTime, myTrespassedDisplayFilter);
            // The bound list is a copy, so later edits to the cache do not change what the grid
            // shows.
            ClientItems = new List<TrespassedClientRelModel>(myClientsCache);

            if (theLoadedCallback != null)
                theLoadedCallback(currClientID);
        }


        private void TrespassedLoaded()
        {
            RefreshClients(null, TrespassedRefreshedResult);
        }

        /// <summary>
        /// Ends the wait state begun by the constructor, LoadDataAsync or a search.
        /// </summary>
        private void TrespassedRefreshedResult(int theSelectedClietID)
        {
            WaitSpinner(false);
        }

        private void UpdateClientItems(TrespassedClientRelModel theClient)
        {
            // Cache and list are changed on the UI thread, and a fresh list is published so the
            // grid sees a new reference.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                myClientsCache.Add(theClient);
                ClientItems = new List<TrespassedClientRelModel>(myClientsCache);
            }));
        }

        public void WaitSpinner(bool theIsVisible)
        {
            // Hidden, not Collapsed, so the spinner keeps its layout space while invisible.
            LoadClientsWaitVisibility = theIsVisible ? Visibility.Visible : Visibility.Hidden;
            LoadClientsSpinnerEnabled = theIsVisible;
        }

        private void SearchClients(string theSearch = "")
        {
            StartSearchAsync(theSearch);
        }

        private async Task StartSearchAsync(string theSearch)
        {
            WaitSpinner(true);
            await Task.Factory.StartNew(() =>
            {
                // An empty argument falls back to the bound text, so CmdSearch (which passes "")
                // searches whatever is typed.
                string searchText = string.IsNullOrEmpty(theSearch) ? SearchClientText : theSearch;
                List<WelnoVo.Model.TrespassedClientRelModel> filterdClients = null;

                // Blank text or text containing the "Search..." placeholder counts as no search
                // and restores a copy of the whole cache.
                if (string.IsNullOrEmpty(searchText?.Trim()) || searchText.Contains("Search..."))
                    filterdClients = new List<WelnoVo.Model.TrespassedClientRelModel>(myClientsCache);
                else
                {
                    // Case-insensitive substring match: "ab" matches an identifier "AB12" because
                    // both sides are lowered.
                    string lowerSearchText = searchText.ToLower().Trim();
                    filterdClients = myClientsCache
                            .Where(x => x.FullClientIdentifier.ToLower().Contains(lowerSearchText))
                                .ToList();
                }

                // This runs on a pool thread, so ClientItems is set through the dispatcher.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ClientItems = new List<TrespassedClientRelModel>(filterdClients);
                }));
            }).ConfigureAwait(false);
            WaitSpinner(false);
        }
        
        /// <summary>
        /// Handles typed text; blank or placeholder text is handed to StartSearchAsync, which shows
        /// the whole cache, and other text filters here with the same matching rule.
        /// </summary>
        private async void SearchByTextOnlyAsync(string theSearchText)
        {
            WaitSpinner(true);
            await Task.Factory.StartNew(async () =>
            {
                string searchText = string.IsNullOrEmpty(theSearchText) ? SearchClientText : theSearchText;

                IList<TrespassedClientRelModel> theFilteredItems = new List<TrespassedClientRelModel>();

                if (string.IsNullOrEmpty(searchText?.Trim()) || searchText.Contains("Search..."))
                {
                    // StartSearchAsync shows and hides the spinner itself, and the return skips
                    // the dispatcher step below.
                    await StartSearchAsync(searchText).ConfigureAwait(false);
                    return;
                }
                else
                {
                    string lowerSearchText = searchText.ToLower().Trim();
                    theFilteredItems = myClientsCache
                            .Where(x => x.FullClientIdentifier.ToLower().Contains(lowerSearchText))
                                .ToList();
                }

                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ClientItems = new List<TrespassedClientRelModel>(theFilteredItems);
                }));
            }).Unwrap().ConfigureAwait(false);
            // After ConfigureAwait(false) this may run off the UI thread.
            WaitSpinner(false);
        }

        private void UpdateClientCache(TrespassedClientRelModel theUpdatedClient)
        {

            // Update the Cache to contain the updated client info.
            myClientsCache.Remove(myClientsCache.First(x => x.ClientID == theUpdatedClient.ClientID));
            // The changed client is appended after the old entry is removed, so it moves to the
            // end of the cache; First throws when no cached client has that ID.
            myClientsCache.Add(theUpdatedClient);
        }

        public void OpenClient()
        {
            // SelectedClient is never null, so any user who is neither admin nor allowed to edit
            // clients is turned away here, as is everyone when not connected.
            if (!App.IsConnected || (!App.CurrentUser.IsAdmin && !App.CurrentUser.CanEditClients && SelectedClient != null))
                return;

            int? selClientID = GetSelectedClientID();
            if (!selClientID.HasValue)
                return;

            // The client must still be in the current cache; the editor is then opened with the
            // matching entry from App.Clients, not the trespass row.
            TrespassedClientRelModel selClient = myClientsCache.FirstOrDefault(x => x.ClientID == selClientID);
            if (selClient != null)
                App.ShowView(Views.ADDEDITCLIENT, App.Clients.FirstOrDefault(x => x.ClientID == selClient.ClientID));
        }

        private int? GetSelectedClientID()
        {
            return SelectedClient.ClientID;
        }

        private void EditClientSaveResult(TrespassedClientRelModel theClient, List<ActivityLogModel> theUpdatedActivityLogs)
        {
        }

        private void CreateReport()
        {
            // ReportData is a control's ItemCollection, so reading it and starting the report
            // happen on the UI thread.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ReportFactory.Instance.GetTrespassedReport().CreateReport
                (myRunReportEventArgs.ReportName, ConvertItemCollectionToClientList(myRunReportEventArgs.ReportData), myRunReportEventArgs.ShowColumns, ReportCreatedResult);
            }));
        }

        private List<TrespassedClientRelModel> ConvertItemCollectionToClientList(System.Windows.Controls.ItemCollection theItemCollection)
        {
            List<TrespassedClientRelModel> clients = new List<TrespassedClientRelModel>();
            foreach (object client in theItemCollection)
            {
                // Each row is copied through the model's copy constructor, so the report works on
                // copies, not on the grid's items.
                clients.Add(new TrespassedClientRelModel(client as TrespassedClientRelModel));
            }

            return clients;
        }

        private void ReportCreatedResult(bool theCreatedSuccessfully, string theReportName)
        {
            // Notify user of report creation status
            string myMessage = theCreatedSuccessfully ? "The following report was created successfully:\n\n" + theReportName + ".xlsx" : "Report could not be created. Check error logs and try again.";

            // Increment Reports Tab reports name.
            myRunReportEventArgs.ReportCompletedCallback?.Invoke(theReportName);

            // Shown after the completion callback, so the name field has already been advanced
            // when the message appears.
            App.ShowMessageBox("Trespassed Report", myMessage, MessageBoxImage.Asterisk, MessageBoxButton.OK);
        }

        /// <summary>
        /// Matches the EventHandler&lt;RunReportEventArgs&gt; signature; the IsSelected check means
        /// a view model whose tab is not selected ignores the request.
        /// </summary>
        public void RunReport(object theSender, RunReportEventArgs theReportArgs)
        {
            if (!IsSelected)
                return;

            myRunReportEventArgs = theReportArgs;

            CreateReport();
        }
        #endregion

        #region [ MVVM Event Handlers]
        private void DgReport_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OpenClient();
            // Marking the event handled stops the double click from routing further.
            e.Handled = true;
        }
        #endregion
    }
}
