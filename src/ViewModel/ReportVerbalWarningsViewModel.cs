/*
 * View model for a verbal-warnings report screen. It loads client verbal-warning records for a
 * date range into a private cache and shows a filtered copy in ClientItems for a grid. When a
 * report run arrives while this view is selected, it passes the grid's rows to a report factory.
 * Init sets AllVerbalWarningsChecked, whose setter resets the range and starts loading;
 * ClientVerbalWarningHelper then gets VerbalWarningsLoaded, which fills the cache and hides the
 * spinner. Search text filters that cache on a background task. Every change to ClientItems
 * assigns a new list instead of mutating the old one, so bindings are notified.
 */
using Microsoft.Win32;
using WelnoVo.Common;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Interfaces;
using WelnoVo.Common.Helpers;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Xml.Serialization;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Enums;
using WelnoVo.Common.ExtensionMethods;
using DataGridRow = System.Windows.Controls.DataGridRow;
using Point = System.Windows.Point;

namespace WelnoVo.ViewModel
{
    /// <summary>
    /// The constructor turns the wait spinner on, and it stays on until a load callback turns it
    /// off, so Init must be called to start the first load.
    /// </summary>
    class ReportVerbalWarningsViewModel : BaseViewModel
    {
        /// <summary>
        /// Report arguments from the last RunReport call; CreateReport and ReportCreatedResult both
        /// read them, so they must be set before CreateReport runs.
        /// </summary>
        private WelnoVo.Common.CustomEventArgs.RunReportEventArgs myRunReportEventArgs;

        /// <summary>
        /// Unfiltered result of the last load; it stays null until VerbalWarningsLoaded first runs,
        /// and RefreshClients returns early while it is null; both searches filter this list.
        /// </summary>
        private List<ClientVerbalWarningRelModel> myClientsCache;

        private bool myIsSelected;
        public bool IsSelected
        {
            get => myIsSelected;
            set
            {
                myIsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public string ClientCount
        {
            // With three items this reads "3 Verbal Warning(s)"; when ClientItems is null the
            // null-conditional count formats as an empty string, leaving " Verbal Warning(s)".
            get => string.Format("{0} Verbal Warning(s)", ClientItems?.Count());
        }

        private IList<ClientVerbalWarningRelModel> myClientItems;
        /// <summary>
        /// This provides a pre-filtered list of clients when using the "Search Clients" functionality,
        /// but only narrowing down to those that meet the SearchClientText criteria.
        /// </summary>
        public IList<ClientVerbalWarningRelModel> ClientItems
        {
            get => myClientItems;
            set
            {
                myClientItems = value;
                OnPropertyChanged("ClientItems");
                // ClientCount is derived from ClientItems and has no setter of its own, so its
                // change must be raised here.
                OnPropertyChanged("ClientCount");
            }
        }

        private int mySelectedClientIndex;
        /// <summary>
        /// This is the currently selected ClientVerbalWarningRelModel in the VerbalWarnings datagrid.
        /// This reflects the currently selected ClientVerbalWarningRelModel prior to executing a
        /// 'search clients' function.
        /// </summary>
        public int SelectedClientIndex
        {
            get => mySelectedClientIndex;
            set
            {
                mySelectedClientIndex = value;
                OnPropertyChanged("SelectedClientIndex");
            }
        }

        private ClientVerbalWarningRelModel mySelectedClient;
        /// <summary>
        /// This represents the underlying selected client in the "SelectedClientIndex".
        /// As such this is what is actually modified.
        /// </summary>
        public ClientVerbalWarningRelModel SelectedClient
        {
            // The getter never returns null; with nothing selected it returns a fresh empty model,
            // so callers can read ClientID directly.
            get => mySelectedClient ?? new ClientVerbalWarningRelModel();
            set
            {
                mySelectedClient = value;
                OnPropertyChanged("SelectedClient");
            }
        }

        private string mySearchClientText;
        /// <summary>
        /// Property representing the text the user wants to search the 
        /// client database by.
        /// </summary>
        public string SearchClientText
        {
            get => mySearchClientText;
            set
            {
                mySearchClientText = value;
                OnPropertyChanged("SearchClientText");
                // Each change of the text starts filtering at once; the call is async void, so the
                // setter returns before the filter finishes.
                SearchByTextOnlyAsync(mySearchClientText);
            }
        }


        private IList<string> mySearchFilterItems;
        public IList<string> SearchFilterItems
        {
            get => mySearchFilterItems;
            set
            {
                mySearchFilterItems = value;
                OnPropertyChanged("SearchFilterItems");
            }
        }


        private bool myLoadClientsSpinnerEnabled;
        public bool LoadClientsSpinnerEnabled
        {
            get => myLoadClientsSpinnerEnabled;
            set
            {
                myLoadClientsSpinnerEnabled = value;
                OnPropertyChanged("LoadClientsSpinnerEnabled");
            }
        }

        private Visibility myLoadClientsWaitVisibility;
        public Visibility LoadClientsWaitVisibility
        {
            get => myLoadClientsWaitVisibility;
            set
            {
                myLoadClientsWaitVisibility = value;
                OnPropertyChanged("LoadClientsWaitVisibility");
            }
        }

        private DateTime mySelectedVerbalWarningFromDate;
        public DateTime SelectedVerbalWarningFromDate
        {
            get => mySelectedVerbalWarningFromDate;
            set
            {
                mySelectedVerbalWarningFromDate = value;
                OnPropertyChanged("SelectedVerbalWarningFromDate");
            }

        }

        private string myVerbalWarningFromDateDisplayDate;
        public string VerbalWarningFromDateDisplayDate
        {
            get => myVerbalWarningFromDateDisplayDate;
            set
            {
                myVerbalWarningFromDateDisplayDate = value;
                OnPropertyChanged("VerbalWarningFromDateDisplayDate");
            }
        }

        private DateTime mySelectedVerbalWarningToDate;
        public DateTime SelectedVerbalWarningToDate
        {
            get => mySelectedVerbalWarningToDate;
            set
            {
                mySelectedVerbalWarningToDate = value;
                OnPropertyChanged("SelectedVerbalWarningToDate");
            }
        }

        private string myVerbalWarningToDateDisplayDate;
        public string VerbalWarningToDateDisplayDate
        {
            get => myVerbalWarningToDateDisplayDate;
            set
            {
                myVerbalWarningToDateDisplayDate = value;
                OnPropertyChanged("VerbalWarningToDateDisplayDate");
            }
        }

        public void SetTodayVerbalWarningFromDate()
        {
            SelectedVerbalWarningFromDate = DateTime.Now;
            // The display string uses DateTime.ToString, so its format follows the current
            // culture.
            VerbalWarningFromDateDisplayDate = SelectedVerbalWarningFromDate.ToString();
        }

        public void SetTodayVerbalWarningToDate()
        {
            SelectedVerbalWarningToDate = DateTime.Now;
            VerbalWarningToDateDisplayDate = SelectedVerbalWarningToDate.ToString();
        }
        

        private bool myAllVerbalWarningsChecked;
        public bool AllVerbalWarningsChecked
        {
            get => myAllVerbalWarningsChecked;
            set
            {
                myAllVerbalWarningsChecked = value;
                OnPropertyChanged("AllVerbalWarningsChecked");
                // VerbalWarningDateRangeEnabled is the inverse of this flag and has no setter, so
                // it is notified here.
                OnPropertyChanged("VerbalWarningDateRangeEnabled");
                // Only a true value resets the dates and reloads; unchecking keeps the current
                // dates and loads nothing. The setter does not compare old and new values, so
                // setting true again reloads again.
                if (myAllVerbalWarningsChecked)
                    ProcessAllChecked();
            }
        }

        public bool VerbalWarningDateRangeEnabled
        {
            get => !AllVerbalWarningsChecked;
        }

        
        #region ICommands
        // ICommand Properties

        // Search Clients
        private ICommand myCmdSearch;
        public ICommand CmdSearch
        {
            // The command is built once on first read and cached; the command parameter is
            // ignored.
            get => myCmdSearch ??
                   (myCmdSearch = new Updater<object>(x => { ProcessCommandSearch(); }));
        }

        private ICommand myCmdClearSearchText;
        public ICommand CmdClearSearchText
        {
            get => myCmdClearSearchText ??
                   (myCmdClearSearchText = new Updater<object>(x => { ProcessCmdClearSearchText(); }));
            // The setter can replace the command; the getter only builds a new one while the field
            // is null.
            set => myCmdClearSearchText = value;
        }

        private ICommand myCmdSetTodayVerbalWarningFromDate;
        public ICommand CmdSetTodayVerbalWarningFromDate
        {
            get => myCmdSetTodayVerbalWarningFromDate ??
                   (myCmdSetTodayVerbalWarningFromDate = new Updater<object>(x => { ProcessCmdSetTodayVerbalWarningFromDate(); }));
            set => myCmdSetTodayVerbalWarningFromDate = value;
        }

        private ICommand myCmdSetTodayVerbalWarningToDate;
        public ICommand CmdSetTodayVerbalWarningToDate
        {
            get => myCmdSetTodayVerbalWarningToDate ??
                   (myCmdSetTodayVerbalWarningToDate = new Updater<object>(x => { ProcessCmdSetTodayVerbalWarningToDate(); }));
            set => myCmdSetTodayVerbalWarningToDate = value;
        }

        private ICommand myCmdSearchClientVerbalWarnings;
        public ICommand CmdSearchClientVerbalWarnings
        {
            get => myCmdSearchClientVerbalWarnings ??
                   (myCmdSearchClientVerbalWarnings = new Updater<object>(x => { ProcessCmdSearchClientVerbalWarnings(); }));
            set => myCmdSearchClientVerbalWarnings = value;
        }
        #endregion ICommands

        #region Constructors

        public ReportVerbalWarningsViewModel(Window theWindow, string theTitle)
            : base(theWindow, theTitle)
        {
            WaitSpinner(true);
        }
        public void Init()
        {
            // Starts the first load through the setter: AllVerbalWarningsChecked, then
            // ProcessAllChecked, then LoadDataAsync.
            AllVerbalWarningsChecked = true;
        }
        
        private async Task LoadDataAsync()
        {
            WaitSpinner(true);
            // ConfigureAwait(false) lets the continuation run off the UI thread; nothing follows
            // it here.
            await LoadVerbalWarnings().ConfigureAwait(false);
        }

        private async Task LoadVerbalWarnings()
        {
            // StartNew with an async lambda returns a Task<Task>; Unwrap makes the await wait for
            // the inner work, not only for its start.
            await Task.Factory.StartNew(async () =>
            {
                // Empties the grid while the new range loads; this assignment runs on a
                // thread-pool thread.
                ClientItems = new List<ClientVerbalWarningRelModel>();
                // Both filter arguments are null, and VerbalWarningsLoaded is passed in; that
                // method reads the selected dates and fills the cache.
                await ClientVerbalWarningHelper.Instance.RefreshClientsAsync(null, null, VerbalWarningsLoaded).ConfigureAwait(false);

                // Recopies the cache into ClientItems and then hides the spinner through
                // VerbalWarningsRefreshedResult; if the cache is still null, nothing happens.
                RefreshClients(null, VerbalWarningsRefreshedResult);

            }).Unwrap().ConfigureAwait(false);
        }

        #endregion Constructors



        #region Event Processing
        private void ProcessAllChecked()
        {
            // Using DateTime.MinValue as the start date makes "all" cover every record up to the
            // end of today.
            SelectedVerbalWarningFromDate = DateTime.MinValue;
            VerbalWarningFromDateDisplayDate = SelectedVerbalWarningFromDate.ToString();
            SelectedVerbalWarningToDate = DateTime.Today;
            VerbalWarningToDateDisplayDate = SelectedVerbalWarningToDate.ToString();

            // The returned task is not awaited, so the setter returns while loading continues.
            LoadDataAsync();
        }

        private void ProcessCommandSearch()
        {
            // With no argument the search text is "", so StartSearchAsync falls back to the
            // current SearchClientText.
            SearchClients();
        }

        private void ProcessCmdClearSearchText()
        {
            // Going through the property runs SearchByTextOnlyAsync, which, for empty text,
            // restores the full cached list.
            SearchClientText = string.Empty;
        }

        private void ProcessCmdSetTodayVerbalWarningFromDate()
        {
            SetTodayVerbalWarningFromDate();
        }

        private void ProcessCmdSetTodayVerbalWarningToDate()
        {
            SetTodayVerbalWarningToDate();
        }

        private void ProcessCmdSearchClientVerbalWarnings()
        {
            LoadDataAsync();
        }
        #endregion Event Processing

        private void RefreshClients(Action<ClientVerbalWarningRelModel> theUpdateClientItemsCallback,
                                    Action<int> theLoadedCallback)
        {
            // Before the first load there is nothing to show; in that case theLoadedCallback is
            // not invoked either.
            if (myClientsCache == null) return;

            // The selection's ID is read before ClientItems is replaced and is handed to the
            // loaded callback.
            int selectClientID = SelectedClient.ClientID;

            ClientItems = new List<ClientVerbalWarningRelModel>(myClientsCache);
            theLoadedCallback?.Invoke(selectClientID);
        }

        private void VerbalWarningsLoaded()
        {
            // The dates are read when this callback runs. The end date gets the arguments 23, 59,
            // 59, 59, so the range reaches the end of the to-date's day.
            myClientsCache = ClientVerbalWarningHelper.Instance.GetAllVerbalWarnings(
                SelectedVerbalWarningFromDate.GetDateWithTimeOfDay(),
                SelectedVerbalWarningToDate.GetDateWithTimeOfDay(23, 59, 59, 59));

            ClientItems = new List<ClientVerbalWarningRelModel>(myClientsCache);
            // Hides the spinner that LoadDataAsync showed.
            WaitSpinner(false);
        }
        
        private void VerbalWarningsRefreshedResult(int theSelectedClietID)
        {
            WaitSpinner(false);
        }

        private void UpdateClientItems(ClientVerbalWarningRelModel theClient)
        {
            // Dispatcher.Invoke runs the cache append and the list replacement synchronously on
            // the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                myClientsCache.Add(theClient);
                ClientItems = new List<ClientVerbalWarningRelModel>(myClientsCache);
            });
        }


        /// <summary>
        /// Determines whether the datagrid rows are visible
        /// or if the progress spinner is spinning instead.
        /// </summary>
        /// <param name="theIsVisible"></param>
        public void WaitSpinner(bool theIsVisible)
        {
            // Hidden keeps the element's layout space, unlike Collapsed.
            LoadClientsWaitVisibility = theIsVisible ? Visibility.Visible : Visibility.Hidden;
            LoadClientsSpinnerEnabled = theIsVisible;
        }


        /// <summary>
        /// Provides search functionality for searching clients.
        /// Calls over to the StartSearchAsync function, which you should,
        /// normally call by itself instead in order to avoid 
        /// a sometimes 'flicker' effect on the search text.
        /// </summary>
        /// <param name="theSearch">Text to search clients by</param>
        private void SearchClients(string theSearch = "")
        {
            // The returned task is discarded, so callers cannot wait for the search or see its
            // exceptions.
            StartSearchAsync(theSearch);
        }
        private async Task StartSearchAsync(string theSearchText)
        {
            WaitSpinner(true);
            await Task.Factory.StartNew(() =>
            {
                // An empty argument means "use what the user typed", so SearchClients() and the
                // text setter share one filter path.
                theSearchText = string.IsNullOrEmpty(theSearchText) ? SearchClientText : theSearchText;

                IList<ClientVerbalWarningRelModel> filterdClients = null;
                // Blank text or text containing the placeholder "Search..." applies no filter. For
                // example, "   " returns the whole cache, while " Smi " keeps clients whose
                // identifier contains "smi".
                if (string.IsNullOrEmpty(theSearchText?.Trim()) || theSearchText.Contains("Search..."))
                {
                    filterdClients = new List<ClientVerbalWarningRelModel>(myClientsCache);
                }
                else
                {
                    var searchText = theSearchText.ToLower().Trim();
                    // The match is a case-insensitive substring test, because both sides are
                    // lowercased and the search text is trimmed.
                    filterdClients = myClientsCache.Where(x => x.FullClientIdentifier.ToLower().Contains(searchText)).ToList();
                }

                // The result is built off the UI thread, but the bound property is assigned on it.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ClientItems = new List<ClientVerbalWarningRelModel>(filterdClients);
                });
            }).ConfigureAwait(false);
            // After ConfigureAwait(false) this line may run on a pool thread.
            WaitSpinner(false);
        }

        /// <summary>
        /// Async void because the SearchClientText setter cannot await; exceptions here do not
        /// reach any caller.
        /// </summary>
        private async void SearchByTextOnlyAsync(string theSearchText)
        {
            WaitSpinner(true);
            await Task.Factory.StartNew(async () =>
            {
                theSearchText = string.IsNullOrEmpty(theSearchText) ? SearchClientText : theSearchText;

                IList<ClientVerbalWarningRelModel> theFilteredItems = new List<ClientVerbalWarningRelModel>();
                if (string.IsNullOrEmpty(theSearchText?.Trim()) || theSearchText.Contains("Search..."))
                {
                    // Blank or placeholder text goes to StartSearchAsync, which restores the full
                    // list and toggles the spinner itself; the return skips the assignment below.
                    await StartSearchAsync(theSearchText).ConfigureAwait(false);
                    return;
                }
                else
                {
                    var searchText = theSearchText.ToLower().Trim();
                    // Same filter rule as StartSearchAsync: a trimmed, lowercased substring match
                    // on FullClientIdentifier.
                    theFilteredItems = myClientsCache.Where(x => x.FullClientIdentifier.ToLower().Contains(searchText)).ToList();
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    ClientItems = new List<ClientVerbalWarningRelModel>(theFilteredItems);
                });
            }).Unwrap().ConfigureAwait(false);
            // On the blank-text path this runs after StartSearchAsync has already hidden the
            // spinner.
            WaitSpinner(false);
        }
        
        private void UpdateClientCache(ClientVerbalWarningRelModel theUpdatedClient)
        {
            // First throws InvalidOperationException when no cached client has the ID. Because the
            // updated client is appended after the old entry is removed, it moves to the end of
            // the cache.
            myClientsCache.Remove(myClientsCache.First(x => x.ClientID == theUpdatedClient.ClientID));
            myClientsCache.Add(theUpdatedClient);
        }

        public void OpenClient()
        {
            // Returns when the app is offline, or when the current user has neither admin nor
            // client-edit rights.
            if (!App.IsConnected || (!App.CurrentUser.IsAdmin && !App.CurrentUser.CanEditClients && SelectedClient != null))
                return;

            var selClientID = GetSelectedClientID();

            if (selClientID == null)
                return;

            // The ID must exist in this view's cache, but the object opened is the App.Clients
            // entry with that ID, not the cached warning record.
            var selClient = myClientsCache.FirstOrDefault(x => x.ClientID == selClientID);
            if (selClient != null)
                App.ShowView(Views.ADDEDITCLIENT, App.Clients.FirstOrDefault(x => x.ClientID == selClient.ClientID));
        }

        /// <summary>
        /// Gets the currently selected ClientID from the SelectedClient property
        /// </summary>
        /// <returns>int</returns>
        private int? GetSelectedClientID()
        {
            return SelectedClient?.ClientID;
        }

        private void EditClientSaveResult(ClientVerbalWarningRelModel theClient, List<ActivityLogModel> theUpdatedActivityLogs)
        {
        }

        /// <summary>
        /// Calls over to the ReportFactory to create the report.
        /// </summary>
        private void CreateReport()
        {
            // Runs on the UI thread because ReportData is a WPF ItemCollection taken from the
            // grid.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // ReportCreatedResult is passed as the completion callback with the chosen report
                // name and visible columns.
                ReportFactory.Instance.GetVerbalWarningsReport().CreateReport(myRunReportEventArgs.ReportName,
                                                   ConvertItemCollectionToClientList(myRunReportEventArgs.ReportData),
                                                   myRunReportEventArgs.ShowColumns,
                                                   ReportCreatedResult);
            });
        }

        private List<ClientVerbalWarningRelModel> ConvertItemCollectionToClientList(System.Windows.Controls.ItemCollection theItemCollection)
        {
            List<ClientVerbalWarningRelModel> clients = new List<ClientVerbalWarningRelModel>();
            foreach (object item in theItemCollection)
            {
                // Each grid item is cast with as and passed to the model constructor that takes a
                // ClientVerbalWarningRelModel.
                clients.Add(new ClientVerbalWarningRelModel(item as ClientVerbalWarningRelModel));
            }
            return clients;
        }

        private void ReportCreatedResult(bool theCreatedSuccessfully, string theReportName)
        {
            // On success the message shows the report name with ".xlsx" appended.
            string msg = theCreatedSuccessfully
                             ? "The following report was created successfully:\n\n" + theReportName + ".xlsx"
                             : "Report could not be created. Check error logs and try again.";

            // The caller's completion callback receives the report name whether or not creation
            // succeeded.
            myRunReportEventArgs.ReportCompletedCallback?.Invoke(theReportName);
            App.ShowMessageBox("Verbal Warnings Report", msg, MessageBoxImage.Asterisk, MessageBoxButton.OK);

        }

        public void RunReport(object theSender, RunReportEventArgs theReportArgs)
        {
            // Several report views can receive the same run request; only the selected one
            // responds.
            if (!IsSelected)
                return;

            myRunReportEventArgs = theReportArgs;
            CreateReport();
        }
        private void DgReport_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OpenClient();
            // Marks the double-click as handled so it is not routed any further.
            e.Handled = true;
        }
    }
}
