/*
 * Shared state and commands for report tabs that list items of type T. Derived classes load the
 * items in LoadDataAsync and fill ReportData in ProcessFilters; the search text, date range
 * choice, paid worker flags and ethnicity checks each call ProcessFilters when changed, and
 * GetSearchHelperParams hands it the current filter values. RunReport turns the rows it is given
 * into a spreadsheet through the report from GetReport and reports the outcome in a message box.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.CustomParams;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Common.Interfaces.Reports;
using WelnoVo.Model;

namespace WelnoVo.ViewModel
{
    /// <summary>
    ///     What the report tabs share: the rows, the selected row, the search text and filters, and running the report
    /// </summary>
    public abstract class BaseReportViewModel<T> : BaseViewModel
    {
        #region Fields
        private readonly string myReportTitle;
        /// <summary>
        /// Set by RunReport and read again in ReportCreatedResult, which CreateReport calls back.
        /// </summary>
        private RunReportEventArgs myRunReportEventArgs;
        private bool myIsSelected;
        private IList<T> myReportData = new List<T>();
        private T mySelectedItem;
        private string mySearchText;
        private DateTime? myFromDate;
        private DateTime? myToDate;
        private string mySelectedDateRangeFilterItem;
        private bool myFilterByIsPaidWorkerYes;
        private bool myFilterByIsPaidWorkerNo;
        /// <summary>
        /// Starts Visible so the spinner shows before the first load; WaitSpinner(false) sets it
        /// Hidden.
        /// </summary>
        private Visibility myLoadWaitVisibility = Visibility.Visible;
        private ObservableCollection<EthnicityModel> myEthnicities = new ObservableCollection<EthnicityModel>();
        /// <summary>
        /// Protected so derived ProcessFilters can filter by it; -1 stands for All and 0 for Blank.
        /// </summary>
        protected List<int> mySelectedEthnicityIDs = new List<int>();

        private ICommand myCmdSearch;
        private ICommand myCmdClearSearchText;
        private ICommand myCmdRefreshData;
        #endregion

        #region Constructor
        protected BaseReportViewModel(Window theWindow, string theTitle, string theReportTitle) : base(theWindow, theTitle)
        {
            myReportTitle = theReportTitle;
        }
        #endregion

        #region Properties
        public bool IsSelected
        {
            get => myIsSelected;
            set
            {
                myIsSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public IList<T> ReportData
        {
            get => myReportData;
            set
            {
                myReportData = value;
                OnPropertyChanged(nameof(ReportData));
                // ItemCount is derived from ReportData, so its change is raised here too.
                OnPropertyChanged(nameof(ItemCount));
            }
        }

        /// <summary>
        /// E.g. three items give '3 Record(s)'; null data gives '0 Record(s)'.
        /// </summary>
        public string ItemCount => $"{ReportData?.Count ?? 0} Record(s)";

        public T SelectedItem
        {
            get => mySelectedItem;
            set
            {
                mySelectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        public string SearchText
        {
            get => mySearchText;
            set
            {
                mySearchText = value;
                OnPropertyChanged(nameof(SearchText));
                // Every change to the text refilters at once, as do the date range choice and paid
                // worker flags below.
                ProcessFilters();
            }
        }

        public DateTime? FromDate
        {
            get => myFromDate;
            set
            {
                myFromDate = value;
                // Changing FromDate or ToDate does not refilter; the new dates apply on the next
                // ProcessFilters, such as from CmdSearch.
                OnPropertyChanged(nameof(FromDate));
            }
        }

        public DateTime? ToDate
        {
            get => myToDate;
            set
            {
                myToDate = value;
                OnPropertyChanged(nameof(ToDate));
            }
        }

        public string SelectedDateRangeFilterItem
        {
            get => mySelectedDateRangeFilterItem;
            set
            {
                mySelectedDateRangeFilterItem = value;
                OnPropertyChanged(nameof(SelectedDateRangeFilterItem));
                ProcessFilters();
            }
        }

        public bool FilterByIsPaidWorkerYes
        {
            get => myFilterByIsPaidWorkerYes;
            set
            {
                myFilterByIsPaidWorkerYes = value;
                OnPropertyChanged(nameof(FilterByIsPaidWorkerYes));
                ProcessFilters();
            }
        }

        public bool FilterByIsPaidWorkerNo
        {
            get => myFilterByIsPaidWorkerNo;
            set
            {
                myFilterByIsPaidWorkerNo = value;
                OnPropertyChanged(nameof(FilterByIsPaidWorkerNo));
                ProcessFilters();
            }
        }

        public Visibility LoadWaitVisibility
        {
            get => myLoadWaitVisibility;
            set
            {
                myLoadWaitVisibility = value;
                OnPropertyChanged(nameof(LoadWaitVisibility));
            }
        }

        public ObservableCollection<EthnicityModel> Ethnicities
        {
            get => myEthnicities;
            set
            {
                myEthnicities = value;
                OnPropertyChanged(nameof(Ethnicities));
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each command is made once on first read and reused.
        /// </summary>
        public ICommand CmdSearch => myCmdSearch ?? (myCmdSearch = new Updater<object>(x => ProcessFilters()));

        public ICommand CmdClearSearchText => myCmdClearSearchText ?? (myCmdClearSearchText = new Updater<object>(x => SearchText = string.Empty));

        /// <summary>
        /// Starts LoadDataAsync without awaiting it.
        /// </summary>
        public ICommand CmdRefreshData => myCmdRefreshData ?? (myCmdRefreshData = new Updater<object>(x => LoadDataAsync()));
        #endregion

        #region Methods
        /// <summary>
        /// Supplies the report writer RunReport uses for this tab's T.
        /// </summary>
        protected abstract IBaseReport<T> GetReport();

        /// <summary>
        ///     Loads the report's items, then filters them
        /// </summary>
        protected abstract Task LoadDataAsync();

        /// <summary>
        ///     Puts the loaded items that pass the filters and the search text into ReportData
        /// </summary>
        protected abstract void ProcessFilters();

        protected void WaitSpinner(bool theIsVisible)
        {
            // Hidden, not Collapsed, so the spinner's space stays in the layout.
            LoadWaitVisibility = theIsVisible ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        ///     The search parameters of the items with the date range, paid worker and search text filters set
        /// </summary>
        protected SearchHelperParams<T> GetSearchHelperParams(List<T> theItems, string theSearchKey = null)
        {
            // FromDate is passed as picked; ToDate goes through GetDateWithTimeOfDay(23, 59, 59,
            // 59); the search text is lowercased and trimmed, so '  Smith ' becomes 'smith' and
            // null becomes empty.
            return new SearchHelperParams<T>
            {
                ItemsToSearch = theItems,
                DateRangFilterCategory = SelectedDateRangeFilterItem,
                FromDate = FromDate,
                ToDate = ToDate?.GetDateWithTimeOfDay(23, 59, 59, 59),
                FilterByIsPaidWorkerYes = FilterByIsPaidWorkerYes,
                FilterByIsPaidWorkerNo = FilterByIsPaidWorkerNo,
                SearchKey = theSearchKey,
                SearchText = SearchText?.ToLower().Trim() ?? string.Empty
            };
        }
        #endregion

        #region Ethnicity Filter
        /// <summary>
        ///     The ethnicities to filter by, with "All" (-1) and "Blank" (0), all checked
        /// </summary>
        protected void LoadEthnicities()
        {
            // New models are built from App.Ethnicities, so checking them here leaves the App
            // list's items untouched.
            List<EthnicityModel> theEthnicities = App.Ethnicities.Select(x => new EthnicityModel(x)).ToList();
            theEthnicities.Add(new EthnicityModel { EthnicityID = -1, Name = "All", Description = "Check/Uncheck All" });
            theEthnicities.Add(new EthnicityModel { EthnicityID = 0, Name = "Blank", Description = "Not yet provided" });
            // Ordering by ID puts All (-1) and Blank (0) ahead of any positive ID.
            Ethnicities = new ObservableCollection<EthnicityModel>(theEthnicities.OrderBy(x => x.EthnicityID));

            // Checks every entry and filters once the list is built.
            AddEthnicityFilter(-1);
        }

        /// <summary>
        ///     Used by frontend code behind when an ethnicity is checked; "All" checks them all
        /// </summary>
        public void AddEthnicityFilter(int theEthnicityID)
        {
            if (theEthnicityID < 0)
            {
                // All replaces the selection with every listed ID, -1 and 0 included, and marks
                // each entry checked.
                mySelectedEthnicityIDs = Ethnicities.Select(x => x.EthnicityID).ToList();
                SetAllEthnicities(true);
            }
            else
            {
                mySelectedEthnicityIDs.Add(theEthnicityID);
            }

            ProcessFilters();
        }

        /// <summary>
        ///     Used by frontend code behind when an ethnicity is unchecked; "All" unchecks them all
        /// </summary>
        public void RemoveEthnicityFilter(int theEthnicityID)
        {
            if (theEthnicityID < 0)
            {
                // Unchecking All empties the selection, so ProcessFilters sees no ethnicity
                // chosen.
                mySelectedEthnicityIDs = new List<int>();
                SetAllEthnicities(false);
            }
            else
            {
                mySelectedEthnicityIDs.Remove(theEthnicityID);
            }

            ProcessFilters();
        }

        private void SetAllEthnicities(bool theIsChecked)
        {
            foreach (EthnicityModel theEthnicity in Ethnicities)
            {
                theEthnicity.IsChecked = theIsChecked;
            }

            // Re-assigning the same items in a new collection raises a change for Ethnicities
            // itself.
            Ethnicities = new ObservableCollection<EthnicityModel>(Ethnicities);
        }
        #endregion

        #region RunReport
        public void RunReport(object theSender, RunReportEventArgs theReportArgs)
        {
            // Tabs that are not selected ignore the request.
            if (!IsSelected)
            {
                return;
            }

            myRunReportEventArgs = theReportArgs;

            // The report data is the UI's ItemCollection: read it on the UI thread
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Invoke waits until CreateReport returns, so the file is written and the result
                // message shown on the UI thread; an item that is not a T throws in Cast before
                // CreateReport's own error handling.
                GetReport().CreateReport(myRunReportEventArgs.ReportName, myRunReportEventArgs.ReportData.Cast<T>().ToList(), myRunReportEventArgs.ShowColumns, ReportCreatedResult);
            });
        }

        private void ReportCreatedResult(bool theCreatedSuccessfully, string theReportName)
        {
            // Success names the file with its .xlsx extension; failure points to the error logs.
            string message = theCreatedSuccessfully ?
                $"The following report was created successfully:\n\n{theReportName}.xlsx" :
                "Report could not be created. Check error logs and try again.";

            // The completed callback runs before the message box, on success and failure alike,
            // with the report name.
            myRunReportEventArgs.ReportCompletedCallback?.Invoke(theReportName);
            App.ShowMessageBox(myReportTitle, message, MessageBoxImage.Asterisk, MessageBoxButton.OK);
        }
        #endregion
    }
}
