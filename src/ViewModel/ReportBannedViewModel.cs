/*
 * Loads banned clients through BannedClientsHelper and keeps the query result in a cache list.
 * Bound views see copies of that cache, or subsets of it, through ClientItems. Init must be called
 * after construction, because it creates the helper that every refresh uses. Date-range,
 * banned-state and search commands either re-query the helper, which replaces the cache, or filter
 * the cache in memory by FullClientIdentifier. When this view is the selected one, RunReport
 * builds a report from the rows the view currently shows. A wait indicator is shown while work
 * runs and is hidden when a refresh or search ends.
 */
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Enums;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Helpers;
using WelnoVo.Common.Interfaces;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WelnoVo.ViewModel
{
    internal class ReportBannedViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by RunReport and read later by CreateReport and ReportCreatedResult; it carries the
        /// report name, the rows, the columns to show and the completion callback of the current
        /// run.
        /// </summary>
        private RunReportEventArgs myRunReportEventArgs;
        /// <summary>
        /// Created in Init, and every refresh queries it, so commands that refresh rely on Init
        /// having run first.
        /// </summary>
        private BannedClientsHelper myBannedClientsHelper = null;

        /// <summary>
        /// Holds the full result of the last helper query for the current date range and banned
        /// filter. Searches filter this list in memory and never re-query, and each ClientItems
        /// value is a fresh copy of it or of a subset.
        /// </summary>
        private List<BannedClientRelModel> myClientsCache = null;

        /// <summary>
        /// RunReport checks this and ignores report requests while it is false, so only the
        /// selected report view responds.
        /// </summary>
        private bool myIsSelected;
        public bool IsSelected
        {
            get { return myIsSelected; }
            set
            {
                myIsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Uses the count of ClientItems; when ClientItems is null the count is null and
        /// string.Format writes nothing for it, giving " Banned". The ClientItems setter raises
        /// this property so the label follows each list change.
        /// </summary>
        public string ClientCount
        {
            get { return string.Format("{0} Banned", ClientItems?.Count()); }
        }

        private IList<BannedClientRelModel> myClientItems = null;
        /// <summary>
        /// Callers replace the whole list rather than editing it, and the setter also raises
        /// ClientCount so the count label stays in step.
        /// </summary>
        public IList<BannedClientRelModel> ClientItems
        {
            get
            {
                return myClientItems;
            }

            set
            {
                myClientItems = value;
                OnPropertyChanged("ClientItems");
                OnPropertyChanged("ClientCount");
            }
        }

        /// <summary>
        /// Starts at -1, the usual no-selection index for a WPF selector.
        /// </summary>
        private int mySelectedClientIndex = -1;
        public int SelectedClientIndex
        {
            get { return mySelectedClientIndex; }
            set
            {
                mySelectedClientIndex = value;
                OnPropertyChanged("SelectedClientIndex");
            }
        }

        private BannedClientRelModel mySelectedClient;
        public BannedClientRelModel SelectedClient
        {
            // Never returns null: with nothing selected it returns a new empty
            // BannedClientRelModel, so callers can read ClientID without a null check.
            get { return mySelectedClient ?? new BannedClientRelModel(); }
            set
            {
                mySelectedClient = value;
                OnPropertyChanged("SelectedClient");
            }
        }

        private string mySearchClientText;
        public string SearchClientText
        {
            get { return mySearchClientText; }
            set
            {
                mySearchClientText = value;
                OnPropertyChanged("SearchClientText");
                // Each change starts an in-memory search at once; the call is not awaited, so the
                // setter returns before filtering ends.
                SearchByTextOnlyAsync(mySearchClientText);
            }
        }

        private IList<string> mySearchFilterItems;
        public IList<string> SearchFilterItems
        {
            get { return mySearchFilterItems; }
            set
            {
                mySearchFilterItems = value;
                OnPropertyChanged("SearchFilterItems");
            }
        }

        private bool myLoadClientsSpinnerEnabled = false;
        public bool LoadClientsSpinnerEnabled
        {
            get { return myLoadClientsSpinnerEnabled; }
            set
            {
                myLoadClientsSpinnerEnabled = value;
                OnPropertyChanged("LoadClientsSpinnerEnabled");
            }
        }

        /// <summary>
        /// Starts Visible, and the constructor also calls WaitSpinner(true), so the indicator shows
        /// until the first refresh reaches BannedRefreshedResult.
        /// </summary>
        private Visibility myLoadClientsWaitVisibility = Visibility.Visible;
        public Visibility LoadClientsWaitVisibility
        {
            get { return myLoadClientsWaitVisibility; }
            set
            {
                myLoadClientsWaitVisibility = value;
                OnPropertyChanged("LoadClientsWaitVisibility");
            }
        }

        private bool myAllBannedChecked;
        public bool AllBannedChecked
        {
            get { return myAllBannedChecked; }
            set
            {
                myAllBannedChecked = value;
                OnPropertyChanged("AllBannedChecked");
                OnPropertyChanged("FilterByDateRangeEnabled");
                // On every set, FilterByDateRangeEnabled is re-raised, and when the new value is
                // true the date range is reset and the list re-queried.
                ProcessAllBannedChecked();
            }
        }

        public bool FilterByDateRangeEnabled
        {
            // Date-range controls are enabled only while "all banned" is off.
            get { return !AllBannedChecked; }
        }

        /// <summary>
        /// RefreshClients moves this date to the start of its day before querying, so only the date
        /// part matters.
        /// </summary>
        private DateTime mySelectedBannedFromDate;
        public DateTime SelectedBannedFromDate
        {
            get { return mySelectedBannedFromDate; }
            set
            {
                mySelectedBannedFromDate = value;
                OnPropertyChanged("SelectedBannedFromDate");
            }
        }

        /// <summary>
        /// Filled from DateTime.ToString, so the text follows the current culture's format.
        /// </summary>
        private string myBannedFromDateDisplayDate;
        public string BannedFromDateDisplayDate
        {
            get { return myBannedFromDateDisplayDate; }
            set
            {
                myBannedFromDateDisplayDate = value;
                OnPropertyChanged("BannedFromDateDisplayDate");
            }
        }

        /// <summary>
        /// RefreshClients moves this date to the end of its day before querying.
        /// </summary>
        private DateTime mySelectedBannedToDate;
        public DateTime SelectedBannedToDate
        {
            get { return mySelectedBannedToDate; }
            set
            {
                mySelectedBannedToDate = value;
                OnPropertyChanged("SelectedBannedToDate");
            }
        }

        private string myBannedToDateDisplayDate;
        public string BannedToDateDisplayDate
        {
            get { return myBannedToDateDisplayDate; }
            set
            {
                myBannedToDateDisplayDate = value;
                OnPropertyChanged("BannedToDateDisplayDate");
            }
        }

        private bool myDisplayAllChecked;
        public bool DisplayAllChecked
        {
            get { return myDisplayAllChecked; }
            set
            {
                myDisplayAllChecked = value;
                OnPropertyChanged("DisplayAllChecked");
            }
        }

        private bool myCurrentBannedYesChecked;
        public bool CurrentBannedYesChecked
        {
            get { return myCurrentBannedYesChecked; }
            set
            {
                myCurrentBannedYesChecked = value;
                OnPropertyChanged("CurrentBannedYesChecked");
            }
        }

        private bool myCurrentBannedNoChecked;
        public bool CurrentBannedNoChecked
        {
            get { return myCurrentBannedNoChecked; }
            set
            {
                myCurrentBannedNoChecked = value;
                OnPropertyChanged("CurrentBannedNoChecked");
            }
        }

        /// <summary>
        /// Banned-state filter handed to the helper: null for all, true for "Yes", false for "No";
        /// it is set by ProcessCmdFilterItemChecked.
        /// </summary>
        private bool? myBannedDisplayFilter = null;

        private ICommand myCmdSearch;
        public ICommand CmdSearch
        {
            get
            {
                // The command object is built on the first read, and the same instance is returned
                // after that.
                return myCmdSearch ?? (myCmdSearch = new BaseViewModel.Updater<object>(x =>
                {
                    ProcessCommandSearch();
                }));
            }
        }

        private ICommand myCmdClearSearchText;
        public ICommand CmdClearSearchText
        {
            get
            {
                return myCmdClearSearchText ?? (myCmdClearSearchText = new BaseViewModel.Updater<object>(x =>
                {
                    ProcessCmdClearSearchText();
                }));
            }

            set
            {
                myCmdClearSearchText = value;
            }
        }

        private ICommand myCmdSetTodayBannedFromDate;
        public ICommand CmdSetTodayBannedFromDate
        {
            get
            {
                return myCmdSetTodayBannedFromDate ?? (myCmdSetTodayBannedFromDate = new BaseViewModel.Updater<object>(x =>
                {
                    ProcessCmdSetTodayBannedFromDate();
                }));
            }

            set
            {
                myCmdSetTodayBannedFromDate = value;
            }
        }

        private ICommand myCmdSetTodayBannedToDate;
        public ICommand CmdSetTodayBannedToDate
        {
            get
            {
                return myCmdSetTodayBannedToDate ?? (myCmdSetTodayBannedToDate = new BaseViewModel.Updater<object>(x =>
                {
                    ProcessCmdSetTodayBannedToDate();
                }));
            }

            set
            {
                myCmdSetTodayBannedToDate = value;
            }
        }

        private ICommand myCmdSearchClientBanned;
        public ICommand CmdSearchClientBanned
        {
            get
            {
                return myCmdSearchClientBanned ?? (myCmdSearchClientBanned = new BaseViewModel.Updater<object>(x =>
                {
                    ProcessCmdSearchClientBanned();
                }));
            }

            set
            {
                myCmdSearchClientBanned = value;
            }
        }

        private ICommand myCmdFilterItemChecked;
        public ICommand CmdFilterItemChecked
        {
            get
            {
                // Unlike the other commands, this one takes a string parameter, the filter label
                // "All", "Yes" or "No".
                return myCmdFilterItemChecked ?? (myCmdFilterItemChecked = new BaseViewModel.Updater<string>(x =>
                {
                    ProcessCmdFilterItemChecked(x);
                }));
            }

            set
            {
                myCmdFilterItemChecked = value;
            }
        }

        public ReportBannedViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle)
        {
            // Shows the wait indicator before any data exists; loading only begins when Init is
            // called.
            WaitSpinner(true);
        }

        public void Init()
        {
            myBannedClientsHelper = new BannedClientsHelper();
            // The load is started without awaiting, so Init returns at once and the spinner stays
            // up until the load's refresh finishes.
            LoadDataAsync();
        }

        private async Task LoadDataAsync()
        {
            WaitSpinner(true);
            // Because of ConfigureAwait(false), the lines after this await may run on a pool
            // thread.
            await LoadBanned().ConfigureAwait(false);
            // Both dates still hold default(DateTime) until this line runs; setting it to true
            // widens the range to MinValue..MaxValue and runs a second refresh that fills the full
            // list.
            AllBannedChecked = true;
            DisplayAllChecked = true;
        }

        private async Task LoadBanned()
        {
            // Runs the helper refresh on a pool thread. Unwrap makes the awaited task finish when
            // the inner async lambda finishes, not when it merely starts.
            await Task.Factory.StartNew(async () =>
            {
                // Empties the list so no stale rows show during the load; BannedLoaded is passed
                // to the helper as its callback.
                ClientItems = new List<BannedClientRelModel>();
                await myBannedClientsHelper.RefreshAsync(null, null, BannedLoaded).ConfigureAwait(false);
            }).Unwrap().ConfigureAwait(false);
        }
        
        private void ProcessCmdFilterItemChecked(string theFilterItemChecked)
        {
            // A label other than "All", "Yes" or "No" leaves the filter as it was, but the list is
            // still re-queried.
            switch(theFilterItemChecked)
            {
                case "All": myBannedDisplayFilter = null; break;
                case "Yes": myBannedDisplayFilter = true; break;
                case "No": myBannedDisplayFilter = false; break;
            }

            RefreshClients(null, BannedRefreshedResult);
        }

        private void ProcessAllBannedChecked()
        {
            // Only the switch to true acts; unchecking keeps the current dates so the user can
            // pick a range.
            if (!AllBannedChecked)
            {
                return;
            }

            // MinValue and MaxValue together cover every possible banned date.
            SelectedBannedFromDate = DateTime.MinValue;
            BannedFromDateDisplayDate = SelectedBannedFromDate.ToString();

            SelectedBannedToDate = DateTime.MaxValue;
            BannedToDateDisplayDate = SelectedBannedToDate.ToString();

            RefreshClients(null, BannedRefreshedResult);
        }

        private void ProcessCommandSearch()
        {
            SearchClients();
        }

        private void ProcessCmdClearSearchText()
        {
            SearchClientText = string.Empty;
        }

        private void ProcessCmdSetTodayBannedFromDate()
        {
            SetTodayBannedFromDate();
        }

        private void ProcessCmdSetTodayBannedToDate()
        {
            SetTodayBannedToDate();
        }

        private void ProcessCmdSearchClientBanned()
        {
            RefreshClients(null, BannedRefreshedResult);
        }

        private void SetTodayBannedFromDate()
        {
            SelectedBannedFromDate = DateTime.Now;
            BannedFromDateDisplayDate = SelectedBannedFromDate.ToString();
        }

        private void SetTodayBannedToDate()
        {
            SelectedBannedToDate = DateTime.Now;
            BannedToDateDisplayDate = SelectedBannedToDate.ToString();
        }

        private void RefreshClients(Action<BannedClientRelModel> theUpdateClientItemsCallback, Action<int> theLoadedCallback)
        {
            // Reads the selected ID before the list is replaced, then passes it to
            // theLoadedCallback.
            var selectedClientID = SelectedClient.ClientID;

            // The dates go through GetDateWithTimeOfDay with 0,0,0,0 and 23,59,59,59, so the query
            // spans whole days at both ends. For example, 5 March 14:30 to 7 March 09:00 covers
            // all of 5 to 7 March.
            myClientsCache = myBannedClientsHelper.GetBannedClients(SelectedBannedFromDate.GetDateWithTimeOfDay(0, 0, 0, 0), 
                SelectedBannedToDate.GetDateWithTimeOfDay(23, 59, 59, 59), myBannedDisplayFilter);
            // ClientItems gets a copy, so the view never binds to the cache itself. Current search
            // text is not reapplied here, so after a refresh the full query result shows.
            ClientItems = new List<BannedClientRelModel>(myClientsCache);

            theLoadedCallback?.Invoke(selectedClientID);
        }
        
        private void BannedLoaded()
        {
            // Passed to RefreshAsync in LoadBanned; it re-reads the cache with the current dates
            // and filter.
            RefreshClients(null, BannedRefreshedResult);
        }

        private void BannedRefreshedResult(int theSelectedClietID)
        {
            // The client ID is not used; this only ends the wait state after a refresh.
            WaitSpinner(false);
        }

        private void UpdateClientItems(BannedClientRelModel theClient)
        {
            // Runs on the UI thread because it changes the cache and the bound ClientItems.
            Application.Current.Dispatcher.Invoke(() =>
            {
                myClientsCache.Add(theClient);
                ClientItems = new List<BannedClientRelModel>(myClientsCache);
            });
        }

        public void WaitSpinner(bool theIsVisible)
        {
            // Hidden, unlike Collapsed, keeps the indicator's layout space reserved.
            LoadClientsWaitVisibility = theIsVisible ? Visibility.Visible : Visibility.Hidden;
            LoadClientsSpinnerEnabled = theIsVisible;
        }

        private void SearchClients(string theSearch = "")
        {
            // The empty default makes StartSearchAsync fall back to SearchClientText.
            StartSearchAsync(theSearch);
        }

        private async Task StartSearchAsync(string theSearchText)
        {
            WaitSpinner(true);
            await Task.Factory.StartNew(() =>
            {
                // Falls back to SearchClientText when no text is given.
                theSearchText = string.IsNullOrEmpty(theSearchText) ? SearchClientText : theSearchText;
                List<BannedClientRelModel> filterdClients = null;

                // Blank or whitespace text, or text containing the "Search..." placeholder,
                // restores the whole cache.
                if (string.IsNullOrEmpty(theSearchText?.Trim()) || theSearchText.Contains("Search..."))
                {
                    filterdClients = new List<BannedClientRelModel>(myClientsCache);
                }
                else
                {
                    // Matching is a case-insensitive substring test on trimmed text: " Smith "
                    // becomes "smith" and matches an identifier like "J. SMITH #12".
                    var searchText = theSearchText.ToLower().Trim();
                    filterdClients = myClientsCache.Where(x => x.FullClientIdentifier.ToLower().Contains(searchText)).ToList();
                }

                // The filtering runs on a pool thread, so the bound list is set through the
                // dispatcher.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ClientItems = new List<BannedClientRelModel>(filterdClients);
                });
            }).ConfigureAwait(false);

            // May run on a pool thread because of ConfigureAwait(false) on the await above.
            WaitSpinner(false);
        }

        /// <summary>
        /// Unlike StartSearchAsync, this handles non-blank text itself and only delegates blank or
        /// placeholder text. As an async void method, its exceptions cannot be caught by the
        /// SearchClientText setter that calls it.
        /// </summary>
        private async void SearchByTextOnlyAsync(string theSearchText)
        {
            WaitSpinner(true);
            await Task.Factory.StartNew(async () =>
            {
                theSearchText = string.IsNullOrEmpty(theSearchText) ? SearchClientText : theSearchText;
                IList<BannedClientRelModel> theFilteredItems = new List<BannedClientRelModel>();

                if (string.IsNullOrEmpty(theSearchText?.Trim()) || theSearchText.Contains("Search..."))
                {
                    // StartSearchAsync restores the full cache and toggles the spinner itself;
                    // return skips the dispatch below.
                    await StartSearchAsync(theSearchText).ConfigureAwait(false);
                    return;
                }
                else
                {
                    var searchText = theSearchText.ToLower().Trim();
                    theFilteredItems = myClientsCache.Where(x => x.FullClientIdentifier.ToLower().Contains(searchText)).ToList();
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    ClientItems = new List<BannedClientRelModel>(theFilteredItems);
                });
            }).Unwrap().ConfigureAwait(false);

            WaitSpinner(false);
        }

        private void UpdateClientCache(BannedClientRelModel theUpdatedClient)
        {
            // Replaces the entry with the same ClientID; First throws InvalidOperationException
            // when that client is not already cached.
            myClientsCache.Remove(myClientsCache.First(x => x.ClientID == theUpdatedClient.ClientID));
            myClientsCache.Add(theUpdatedClient);
        }

        public void OpenClient()
        {
            if (!App.IsConnected || !App.CurrentUser.IsAdmin && !App.CurrentUser.CanEditClients &&
                SelectedClient != null)
            {
                return;
            }
            
            // Looks up the selected ID in the cache, then opens the matching entry from
            // App.Clients in the add/edit client view.
            var selClientID = GetSelectedClientID();
            if (selClientID == null)
            {
                return;
            }

            var selClient = myClientsCache.FirstOrDefault(x => x.ClientID == selClientID);
            if (selClient != null)
            {
                App.ShowView(Views.ADDEDITCLIENT, App.Clients.FirstOrDefault(x => x.ClientID == selClient.ClientID));
            }
        }

        private int? GetSelectedClientID()
        {
            // SelectedClient is never null, so this yields the empty model's ClientID when nothing
            // is selected.
            return SelectedClient.ClientID;
        }

        private void EditClientSaveResult(BannedClientRelModel theClient, List<ActivityLogModel> theUpdatedActivityLogs)
        {
        }

        private void CreateReport()
        {
            // This Application.Current...line must be used since report data is sourced from UI ItemCollection object.
            // This causes "calling thread cannot access object because it is owned by a different thread" crash.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The report gets copies of the view's rows, and ReportCreatedResult is passed as
                // its completion callback.
                ReportFactory.Instance.GetBannedReport().CreateReport(myRunReportEventArgs.ReportName, 
                    ConvertItemCollectionToClientList(myRunReportEventArgs.ReportData), 
                    myRunReportEventArgs.ShowColumns, ReportCreatedResult);
            });
        }

        private List<BannedClientRelModel> ConvertItemCollectionToClientList(ItemCollection theItemCollection)
        {
            var reportClients = new List<BannedClientRelModel>();
            // Each row is cast with "as" and copied through the BannedClientRelModel copy
            // constructor, so the report does not hold the view's own objects.
            foreach (var item in theItemCollection)
            {
                reportClients.Add(new BannedClientRelModel(item as BannedClientRelModel));
            }
            return reportClients;
        }

        private void ReportCreatedResult(bool theCreatedSuccessfully, string theReportName)
        {
            var msg = theCreatedSuccessfully ? "The following report was created successfully:\n\n" + theReportName + ".xlsx" :
                "Report could not be created. Check error logs and try again.";

            // The caller's completion callback runs whether or not creation succeeded, and before
            // the message box is shown.
            myRunReportEventArgs.ReportCompletedCallback?.Invoke(theReportName);

            App.ShowMessageBox("Banned Report", msg, MessageBoxImage.Asterisk, MessageBoxButton.OK);
        }

        /* Public Interface */
        public void RunReport(object theSender, RunReportEventArgs theReportArgs)
        {
            // Every report view may receive the same event; only the selected one builds a report.
            if (!IsSelected)
            {
                return;
            }

            myRunReportEventArgs = theReportArgs;
            CreateReport();
        }

        private void DgReport_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OpenClient();
            // Marking the event handled stops the double-click from reaching further handlers.
            e.Handled = true;
        }
    }
}
