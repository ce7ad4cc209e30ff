/*
 * Loads a date range of check-in records, runs them through a chain of user-chosen filters, and
 * exposes the result to the view as ClientItems with a count and a family total. Data flows from
 * LoadCheckIins into myClientsCache, then ProcessFilters narrows a copy into myFilteredItemsCache
 * step by step, and StartSearchAsync applies text, inactivity and uniqueness rules before handing
 * a sorted list to the UI thread. Most filter property setters re-run that chain straight away,
 * while changing the date range only takes effect after a reload through LoadDataAsync. Init must
 * be called once after construction, because it creates the shared dictionaries and lists the
 * setters write into. It also performs the first load.
 */
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Helpers;
using WelnoVo.Common.Services;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Common.CustomerComperers;
using WelnoVo.Common.Enums;
using WelnoVo.Common;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace WelnoVo.ViewModel
{
    /// <summary>
    /// View model for the check-ins report screen; besides filtering the grid it opens the selected
    /// client for editing and builds a report from rows handed to it by the view.
    /// </summary>
    public class ReportCheckInsViewModel : BaseViewModel
    {
        #region Members

        /// <summary>
        /// Kept between RunReport and ReportCreatedResult so the completion callback and report
        /// name are still available when the asynchronous report creation calls back.
        /// </summary>
        private RunReportEventArgs myRunReportEventArgs;

        #endregion

        #region Properties

        #region Public

        public EventHandler<ContextMenuChangedEventArgs> OnMenuItemClicked;

        /// <summary>
        /// Working list of the filter pipeline: ProcessFilters resets it to the loaded check-ins
        /// and each filter step replaces it with a narrower list, and the text search reads its
        /// final state.
        /// </summary>
        private List<ClientCheckedInModel> myFilteredItemsCache;
        /// <summary>
        /// Every check-in returned by the last load, unfiltered; replaced wholesale by
        /// CheckInsLoadedResult.
        /// </summary>
        private List<ClientCheckedInModel> myClientsCache;
        /// <summary>
        /// True only inside Init, so the many setters Init triggers do not each start a reload
        /// through LoadDataAsync.
        /// </summary>
        private bool _isInitializing;

        #region MultiSelect Filter

        private ObservableCollection<EthnicityModel> myEthnicities;
        public ObservableCollection<EthnicityModel> Ethnicities
        {
            get { return myEthnicities; }
            set
            {
                myEthnicities = value;
                OnPropertyChanged(nameof(Ethnicities));
            }
        }

        /// <summary>
        /// Ethnicity IDs currently allowed by the filter; 0 stands for the Blank entry, and the
        /// list stays null until LoadEthnicities runs.
        /// </summary>
        private List<int> mySelectedEthnicityIDs;
        private int mySelectedEthnicityIndex;
        public int SelectedEthnicityIndex
        {
            get { return mySelectedEthnicityIndex; }
            set
            {
                mySelectedEthnicityIndex = value;
                OnPropertyChanged(nameof(SelectedEthnicityIndex));
            }
        }

        private bool myIsSelected;
        public bool IsSelected
        {
            get { return myIsSelected; }
            set 
            { 
                myIsSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        #endregion

        #region Search
        /// <summary>
        /// When ClientItems is null the interpolation yields just " Check-In(s)" with no number.
        /// </summary>
        public string ClientCount => $"{ClientItems?.Count()} Check-In(s)";

        private IList<ClientCheckedInModel> myClientItems;
        public IList<ClientCheckedInModel> ClientItems
        {
            get => myClientItems;
            set
            {
                // Raising ClientCount and TotalFamilyCount here keeps both summaries in step,
                // because they are computed from this list and have no setters of their own.
                myClientItems = value;
                OnPropertyChanged(nameof(ClientItems));
                OnPropertyChanged(nameof(ClientCount));
                OnPropertyChanged(nameof(TotalFamilyCount));
            }
        }

        private int mySelectedClientIndex;
        public int SelectedClientIndex
        {
            get { return mySelectedClientIndex; }
            set
            {
                mySelectedClientIndex = value;
                OnPropertyChanged(nameof(SelectedClientIndex));
            }
        }

        private ClientCheckedInModel mySelectedClient;
        public ClientCheckedInModel SelectedClient
        {
            get
            {
                // Callers such as RefreshClients and GetSelectedClientID read ClientID without a
                // null check, which works because a fresh model is returned when nothing is
                // selected.
                return mySelectedClient is null ? new ClientCheckedInModel() : mySelectedClient;
            }
            set
            {
                mySelectedClient = value;
                OnPropertyChanged(nameof(SelectedClient));
            }
        }

        private string mySearchClientText;
        public string SearchClientText
        {
            get { return mySearchClientText; }
            set
            {
                mySearchClientText = value;
                OnPropertyChanged(nameof(SearchClientText));

                // Every change to the text, including clearing it through CmdClearSearchText,
                // starts a text search without waiting for it.
                SearchByTextOnlyAsync(mySearchClientText);
            }
        }

        private IList<string> mySearchFilterItems;
        public IList<string> SearchFilterItems
        {
            get
            {
                return mySearchFilterItems;
            }
            set
            {
                mySearchFilterItems = value;
                OnPropertyChanged(nameof(SearchFilterItems));
            }
        }

        private bool myLoadClientsSpinnerEnabled;
        public bool LoadClientsSpinnerEnabled
        {
            get
            {
                return myLoadClientsSpinnerEnabled;
            }
            set
            {
                myLoadClientsSpinnerEnabled = value;
                OnPropertyChanged(nameof(LoadClientsSpinnerEnabled));
            }
        }
        private Visibility myLoadClientsWaitVisibility;
        public Visibility LoadClientsWaitVisibility
        {
            get
            {
                return myLoadClientsWaitVisibility;
            }
            set
            {
                myLoadClientsWaitVisibility = value;
                OnPropertyChanged(nameof(LoadClientsWaitVisibility));
            }
        }

        private DateTime mySelectedCheckInFromDate;
        public DateTime SelectedCheckInFromDate
        {
            get { return mySelectedCheckInFromDate; }
            set
            {
                mySelectedCheckInFromDate = value;
                OnPropertyChanged(nameof(SelectedCheckInFromDate));
            }
        }

        private string myCheckInFromDateDisplayDate;
        public string CheckInFromDateDisplayDate
        {
            get { return myCheckInFromDateDisplayDate; }
            set
            {
                myCheckInFromDateDisplayDate = value;
                OnPropertyChanged(nameof(CheckInFromDateDisplayDate));
            }
        }

        private DateTime mySelectedCheckInToDate;
        public DateTime SelectedCheckInToDate
        {
            get { return mySelectedCheckInToDate; }
            set
            {
                mySelectedCheckInToDate = value;
                OnPropertyChanged(nameof(SelectedCheckInToDate));
            }
        }

        private string myCheckInToDateDisplayDate;
        public string CheckInToDateDisplayDate
        {
            get { return myCheckInToDateDisplayDate; }
            set
            {
                myCheckInToDateDisplayDate = value;
                OnPropertyChanged(nameof(CheckInToDateDisplayDate));
            }
        }


        private bool myAllCheckInsChecked;
        public bool AllCheckInsChecked
        {
            get { return myAllCheckInsChecked; }
            set
            {
                myAllCheckInsChecked = value;
                OnPropertyChanged(nameof(AllCheckInsChecked));
                OnPropertyChanged(nameof(CheckInDateRangeEnabled));

                // Checking the box widens the range to every date and reloads; unchecking only
                // recomputes the From date from the month and year dropdowns, so fresh data needs
                // a refresh command.
                if (myAllCheckInsChecked)
                {
                    ProcessAllChecked();
                }
                else
                {
                    ProcessSelectedFromValue();
                }
            }
        }


        #endregion

        #region AgeRange Filter

        /// <summary>
        /// Keys 1 to 4 mirror AgeRange1 to AgeRange4, and -1 means no exact value is required for
        /// that range; it must exist before any AgeRange setter runs.
        /// </summary>
        private Dictionary<int, int> myAgeRanges;
        private bool myFilterByAllAgeRanges;
        public bool FilterByAllAgeRanges
        {
            get { return myFilterByAllAgeRanges; }
            set
            {
                myFilterByAllAgeRanges = value;
                OnPropertyChanged(nameof(FilterByAllAgeRanges));
                OnPropertyChanged(nameof(FilterByAgeRanges));
                OnPropertyChanged(nameof(FamilyCounterEnabled));

                // Switching between modes clears all four ranges to -1, which also sets
                // FamilyCountFilter back to -1 before the reload, which is skipped while Init
                // runs.
                ResetAgeRages();
                SetFamilyCountFilter();
                LoadDataAsync();
            }
        }
        public bool FilterByAgeRanges
        {
            get { return !FilterByAllAgeRanges; }
        }


        private int myAgeRange1;
        public int AgeRange1
        {
            get { return myAgeRange1; }
            set
            {
                myAgeRange1 = value;
                OnPropertyChanged(nameof(AgeRange1));
                // Changing a range updates the dictionary and the family total but does not
                // re-filter; the new value applies on the next ProcessFilters call, for example
                // from CmdSearch.
                myAgeRanges[1] = myAgeRange1;
                SetFamilyCountFilter();
            }
        }
        private int myAgeRange2;
        public int AgeRange2
        {
            get { return myAgeRange2; }
            set
            {
                myAgeRange2 = value;
                OnPropertyChanged(nameof(AgeRange2));
                myAgeRanges[2] = myAgeRange2;
                SetFamilyCountFilter();
            }
        }
        private int myAgeRange3;
        public int AgeRange3
        {
            get { return myAgeRange3; }
            set
            {
                myAgeRange3 = value;
                OnPropertyChanged(nameof(AgeRange3));
                myAgeRanges[3] = myAgeRange3;
                SetFamilyCountFilter();
            }
        }
        private int myAgeRange4;
        public int AgeRange4
        {
            get { return myAgeRange4; }
            set
            {
                myAgeRange4 = value;
                OnPropertyChanged(nameof(AgeRange4));
                myAgeRanges[4] = myAgeRange4;
                SetFamilyCountFilter();
            }
        }

        /// <summary>
        /// The family count filter is usable only while the all-age-ranges mode is on.
        /// </summary>
        public bool FamilyCounterEnabled => FilterByAllAgeRanges;

        private int myFamilyCountFilter;
        public int FamilyCountFilter
        {
            get { return myFamilyCountFilter; }
            set
            {
                myFamilyCountFilter = value;
                OnPropertyChanged(nameof(FamilyCountFilter));
            }
        }

        /// <summary>
        /// Sums FamilyCount over the displayed rows, giving 0 when the list is null or empty.
        /// </summary>
        public int TotalFamilyCount => ClientItems?.Sum(x => x.FamilyCount) ?? 0;

        #endregion

        #region Gender Filter

        private bool myFilterByMale;
        public bool FilterByMale
        {
            get { return myFilterByMale; }
            set
            {
                myFilterByMale = value;
                OnPropertyChanged(nameof(FilterByMale));
                ProcessFilters();
            }
        }

        private bool myFilterByFemale;
        public bool FilterByFemale
        {
            get { return myFilterByFemale; }
            set
            {
                myFilterByFemale = value;
                OnPropertyChanged(nameof(FilterByFemale));
                ProcessFilters();
            }
        }

        private bool myFilterGenderAll;
        public bool FilterGenderAll
        {
            get { return myFilterGenderAll; }
            set
            {
                myFilterGenderAll = value;
                OnPropertyChanged(nameof(FilterGenderAll));
                ProcessFilters();
            }
        }

        private bool myShowUniqueOnlyChecked;
        public bool ShowUniqueOnlyChecked
        {
            get { return myShowUniqueOnlyChecked; }
            set
            {
                myShowUniqueOnlyChecked = value;
                OnPropertyChanged(nameof(ShowUniqueOnlyChecked));
                SearchClients("");
            }
        }

        private bool myShowInactiveClients;
        public bool ShowInactiveClientsOnly
        {
            get { return myShowInactiveClients; }
            set
            {
                myShowInactiveClients = value;
                OnPropertyChanged(nameof(ShowInactiveClientsOnly));
                ProcessShowInactiveClients();
            }
        }

        private string myTxtInactiveDays;
        public string TxtInactiveDays
        {
            get { return myTxtInactiveDays; }
            set 
            {
                // Values that fail IsNumericOnly are dropped without feedback, so the stored text
                // keeps its last accepted value and can later go through int.Parse in
                // StartSearchAsync.
                if (!StringExtensionMethods.IsNumericOnly(value)) { return; }
                
                myTxtInactiveDays = value; 
                OnPropertyChanged(nameof(TxtInactiveDays));
            }
        }

        public bool CheckInDateRangeEnabled => !AllCheckInsChecked; 

        #endregion

        #region Other Filters

        private IList<string> myFilterByCategoryItems;
        public IList<string> FilterByCategoryItems
        {
            get { return myFilterByCategoryItems; }
            set
            {
                myFilterByCategoryItems = value;
                OnPropertyChanged(nameof(FilterByCategoryItems));
            }
        }
        private string mySelectedFilterByCategoryItem;
        public string SelectedFilterByCategoryItem
        {
            get { return mySelectedFilterByCategoryItem; }
            set
            {
                mySelectedFilterByCategoryItem = value;
                OnPropertyChanged(nameof(SelectedFilterByCategoryItem));
                ProcessFilters();
            }
        }
        private int mySelectedFilterByCategoryItemIndex;
        public int SelectedFilterByCategoryItemIndex
        {
            get { return mySelectedFilterByCategoryItemIndex; }
            set
            {
                mySelectedFilterByCategoryItemIndex = value;
                OnPropertyChanged(nameof(SelectedFilterByCategoryItemIndex));
            }
        }

        private ObservableCollection<string> myFromFilterItems;
        public ObservableCollection<string> FromFilterItems
        {
            get { return myFromFilterItems; }
            set
            {
                myFromFilterItems = value;
                OnPropertyChanged(nameof(FromFilterItems));
            }
        }
        private string mySelectedFromValue;
        public string SelectedFromValue
        {
            get { return mySelectedFromValue; }
            set
            {
                mySelectedFromValue = value;
                OnPropertyChanged(nameof(SelectedFromValue));

                // Choosing "Today" also moves the year to the current year; that year setter
                // computes the From date once, and the call below computes it again with the same
                // inputs.
                if (value.Equals(("Today")))
                {
                    SelectedFromYearValue = DateTime.Now.Year.ToString();
                    OnPropertyChanged(nameof(SelectedFromYearValue));
                }

                ProcessSelectedFromValue();
            }
        }

        private ObservableCollection<string> myFromFilterYearItems;
        public ObservableCollection<string> FromFilterYearItems
        {
            get { return myFromFilterYearItems; }
            set
            {
                myFromFilterYearItems = value;
                OnPropertyChanged(nameof(FromFilterYearItems));
            }
        }

        private string mySelectedFromYearValue;
        public string SelectedFromYearValue
        {
            get { return mySelectedFromYearValue; }
            set
            {
                mySelectedFromYearValue = value;
                OnPropertyChanged(nameof(SelectedFromYearValue));

                ProcessSelectedFromValue();
            }
        }

        private ObservableCollection<string> myToFilterItems;
        public ObservableCollection<string> ToFilterItems
        {
            get { return myToFilterItems; }
            set
            {
                myToFilterItems = value;
                OnPropertyChanged(nameof(ToFilterItems));
            }
        }

        private string mySelectedToValue;
        public string SelectedToValue
        {
            get { return mySelectedToValue; }
            set
            {
                mySelectedToValue = value;
                OnPropertyChanged(nameof(SelectedToValue));

                // Same rule as the From side: "Today" pins the year to the current year before the
                // To date is recomputed.
                if (value.Equals(("Today")))
                {
                    SelectedToYearValue = DateTime.Now.Year.ToString();
                    OnPropertyChanged(nameof(SelectedToYearValue));
                }

                ProcessSelectedToValue();
            }
        }

        private ObservableCollection<string> myToFilterYearItems;
        public ObservableCollection<string> ToFilterYearItems
        {
            get { return myToFilterYearItems; }
            set
            {
                myToFilterYearItems = value;
                OnPropertyChanged(nameof(ToFilterYearItems));
            }
        }

        private string mySelectedToYearValue;
        public string SelectedToYearValue
        {
            get { return mySelectedToYearValue; }
            set
            {
                mySelectedToYearValue = value;
                OnPropertyChanged(nameof(SelectedToYearValue));

                ProcessSelectedToValue();
            }
        }

        #endregion

        #region Commands

        private ICommand myCmdSearch;
        /// <summary>
        /// Commands are created lazily on first access and then reused; each only forwards to a
        /// Process method.
        /// </summary>
        public ICommand CmdSearch => myCmdSearch ?? (myCmdSearch = new Updater<object>(x => ProcessCommandSearch()));

        private ICommand myCmdClearSearchText;
        public ICommand CmdClearSearchText
        {
            get => myCmdClearSearchText ?? (myCmdClearSearchText = new Updater<object>(x => ProcessCmdClearSearchText()));
            set => myCmdClearSearchText = value;
        }

        private ICommand myCmdSearchClientCheckIns;
        public ICommand CmdSearchClientCheckIns
        {
            get => myCmdSearchClientCheckIns ?? (myCmdSearchClientCheckIns = new Updater<object>(x => ProcessCmdSearchClientCheckIns()));
            set => myCmdSearchClientCheckIns = value;
        }
        
        private ICommand myCmdRefreshData;
        public ICommand CmdRefreshData
        {
            get => myCmdRefreshData ?? (myCmdRefreshData = new Updater<object>(x => ProcessCmdRefreshData()));
            set => myCmdRefreshData = value;
        }

        #endregion


        #endregion


        #endregion

        #region Constructor

        /// <summary>
        /// Shows the spinner at once; it stays visible until the first load has been filtered,
        /// which starts only from Init.
        /// </summary>
        public ReportCheckInsViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle)
        {
            WaitSpinner(true);
        }

        /// <summary>
        /// some initial processing required after all the interface controls have been initialized
        /// </summary>
        public void Init()
        {
            // Must come first, because ResetAgeRages inside SetAgeRangeFilterDefaults writes
            // through the AgeRange setters into this dictionary.
            myAgeRanges = new Dictionary<int, int>();

            _isInitializing = true;

            myClientsCache = new List<ClientCheckedInModel>();
            myFilteredItemsCache = new List<ClientCheckedInModel>();

            // Raises CheckInDateRangeEnabled for the view; the From date is not computed yet
            // because the dropdown values are still null at this point.
            AllCheckInsChecked = false;

            SetAgeRangeFilterDefaults();
            LoadFromToFilters();
            SetDefaultToFromDates();
            LoadFilterByItems();
            LoadEthnicities();
            // Each of these setters may run ProcessFilters against the empty caches, which is
            // harmless, while the reload they would trigger is held back by the flag.
            SetFilterDefaults();

            _isInitializing = false;

            // With the flag cleared this performs the single real load, using the dates set by
            // SetDefaultToFromDates.
            LoadDataAsync();
        }

        private async Task LoadDataAsync()
        {
            // Guard used by every setter and command that reloads, so nothing reaches the helper
            // until Init has finished.
            if (_isInitializing) { return; }

            WaitSpinner(true);

            await LoadCheckIins();
        }

        private Task LoadCheckIins() 
        {
            // StartNew with an async lambda returns a task of a task; Unwrap makes the returned
            // task finish only when the inner load and refresh have run.
            return Task.Factory.StartNew(async () => 
            {
                ClientItems = new List<ClientCheckedInModel>();

                // The From day is passed with start-of-day time components and the To day with
                // end-of-day components; results arrive through CheckInsLoadedResult, which
                // replaces myClientsCache before the next line runs.
                await ClientCheckInHelper.Instance.NewRefreshClientsCheckedInAsync(SelectedCheckInFromDate.GetDateWithTimeOfDay(0, 0, 0, 0), SelectedCheckInToDate.GetDateWithTimeOfDay(23, 59, 59, 59), null, null, CheckInsLoadedResult, false, true).ConfigureAwait(false);
                // Completes the load chain: RefreshClients hands the selected client ID to
                // CheckInsRefreshedResult, which runs the full filter pipeline on the fresh data.
                RefreshClients(theLoadedCallback:CheckInsRefreshedResult);
            }).Unwrap();
        }

        private void LoadFilterByItems()
        {
            List<string> filterByItems = new List<string>();

            filterByItems.Add("All");
            // Only activity types linked to the check-in event type are offered, sorted by
            // description after the fixed "All" entry.
            filterByItems.AddRange(App.ActivityTypes.Where(x => App.ActivityTypeEventTypeRels.Any(y => y.ActivityTypeID == x.ActivityTypeID && y.EventTypeID == (int)EventTypes.CHECK_IN)).Select(x => x.Description).OrderBy(z => z).ToList());
            
            // Setting the selection runs ProcessFilters, and "All" makes
            // ProcessOtherFilterItemSelected leave the rows untouched.
            SelectedFilterByCategoryItem = "All";
            FilterByCategoryItems = filterByItems;
        }

        private void LoadFromToFilters()
        {
            List<string> months = TimeClockService.Instance.Months;

            // "Today" is inserted at the front so both month dropdowns start with it; both
            // collections are built from the same list.
            months.Insert(0, "Today");
            FromFilterItems = new ObservableCollection<string>(months);
            ToFilterItems = new ObservableCollection<string>(months);


            FromFilterYearItems = new ObservableCollection<string>(TimeClockService.Instance.Years);
            ToFilterYearItems = new ObservableCollection<string>(TimeClockService.Instance.Years);
        }

        private void LoadEthnicities()
        {
            EthnicityModel[] ethArr = new EthnicityModel[App.Ethnicities.Count];
            App.Ethnicities.CopyTo(ethArr);

            List<EthnicityModel> ethList = ethArr.ToList();
            // The synthetic "All" entry uses ID -1, the value that AddEthnicityFilter and
            // RemoveEthnicityFilter treat as select or clear everything.
            ethList.Insert(0, new EthnicityModel { EthnicityID = -1, Name = "All", Description = "Check/Uncheck All", IsChecked = true });
            // The Blank entry uses ID 0, matching the 0 that AddEthnicityFilter puts into the
            // selected IDs for clients with no ethnicity.
            ethList.Insert(7, new EthnicityModel { EthnicityID = 0, Name = "Blank", Description = "Not yet provided", IsChecked = true });

            // The final order comes from sorting by EthnicityID, so "All" with -1 sorts ahead of
            // Blank with 0 whatever the insert positions were.
            Ethnicities = new ObservableCollection<EthnicityModel>(ethList.OrderBy(x => x.EthnicityID));

            // Starts with every ethnicity selected, which also runs ProcessFilters once.
            AddEthnicityFilter(-1);
        }

        private void ProcessAllChecked()
        {
            // DateTime.MinValue as the From date, together with today as the To date, makes the
            // load cover all recorded check-ins.
            SelectedCheckInFromDate = DateTime.MinValue;
            CheckInFromDateDisplayDate = SelectedCheckInFromDate.ToString();

            SelectedCheckInToDate = DateTime.Today;
            CheckInToDateDisplayDate = SelectedCheckInToDate.ToString();

            LoadDataAsync();
        }

        private void ProcessCommandSearch()
        {
            ProcessFilters();
        }

        private void ProcessCmdClearSearchText()
        {
            SearchClientText = string.Empty;
        }

        private void ProcessCmdRefreshData()
        {
            LoadDataAsync();
        }

        private void ProcessFilters()
        {
            WaitSpinner(true);

            // Restarts from the full loaded set, so filters never stack on an earlier filtered
            // result; the order below is family count, age ranges, ethnicity, gender, category,
            // then text.
            myFilteredItemsCache = myClientsCache;
            ProcessFamilyCountFilter();
            ProcessAgeRangeFilter();

            ProcessEthnicityFilter();

            ProcessGenderFilterItemChecked();

            ProcessOtherFilterItemSelected();

            // Passing the current search text keeps the text filter applied after every other
            // filter change.
            SearchClients(SearchClientText);

            WaitSpinner(false);
        }

        private void ProcessFamilyCountFilter()
        {
            // -1 is the off value set whenever any age range is -1; otherwise only check-ins whose
            // FamilyCount equals the sum of the four ranges survive.
            if (FamilyCountFilter < 0) { return; }
            myFilteredItemsCache = myFilteredItemsCache.Where(x => x.FamilyCount == FamilyCountFilter).ToList();
        }

        private void ProcessAgeRangeFilter()
        {
            if (FilterByAllAgeRanges)
            {
                // In all-age-ranges mode with no range at -1, the matching is left to the family
                // count total, so this step does nothing.
                if (!myAgeRanges.Values.Any(x => x < 0))
                {
                    return;
                }
            }
            
            List<ClientCheckedInModel> tempFilteredItems = new List<ClientCheckedInModel>();
            // A range set to 0 or more must match exactly, while a range at -1 only requires that
            // field to be 0 or more. For example, ranges 2, -1, 0, -1 keep rows with AgeRange1 of
            // 2 and AgeRange3 of 0, and any non-negative AgeRange2 and AgeRange4.
            tempFilteredItems.AddRange(myFilteredItemsCache.Where(x =>
                (myAgeRanges[1] >=0? x.AgeRange1 == myAgeRanges[1] : x.AgeRange1 >= 0) && 
                (myAgeRanges[2] >=0? x.AgeRange2 == myAgeRanges[2] : x.AgeRange2 >= 0) &&
                (myAgeRanges[3] >=0? x.AgeRange3 == myAgeRanges[3] : x.AgeRange3 >= 0) &&
                (myAgeRanges[4] >=0? x.AgeRange4 == myAgeRanges[4] : x.AgeRange4 >= 0)
                ));
            
            myFilteredItemsCache = tempFilteredItems;
        }

        private void ProcessEthnicityFilter()
        {
            if (mySelectedEthnicityIDs == null || !mySelectedEthnicityIDs.Any()) 
            {
                // With nothing selected, only rows whose ClientEthnicityID is negative are kept.
                myFilteredItemsCache = myFilteredItemsCache.Where(x => x.ClientEthnicityID < 0).ToList();
                return;
            }

            // A row passes when its ethnicity ID is in the selected list; Blank rows pass through
            // the 0 entry.
            myFilteredItemsCache = myFilteredItemsCache.Where(x => mySelectedEthnicityIDs.Any(y => x.ClientEthnicityID == y)).ToList();
        }

        private void ProcessGenderFilterItemChecked()
        {
            myFilteredItemsCache = GetCheckInsByGender();
        }

        private void ProcessOtherFilterItemSelected()
        {
            if (!SelectedFilterByCategoryItem.Equals("All"))
            {
                myFilteredItemsCache = myFilteredItemsCache.Where(x => x.ActivityTypeFormatted.Equals(SelectedFilterByCategoryItem)).ToList();
            }
        }

        public List<ClientCheckedInModel> GetCheckInsByGender()
        {
            if (FilterGenderAll)
            {
                // With "All" the working list is returned as is, without copying.
                return myFilteredItemsCache;
            }

            List<ClientCheckedInModel> filteredItems = new List<ClientCheckedInModel>();

            // Rows with ClientGenderID 1 are taken when FilterByMale is set and rows with ID 2
            // when FilterByFemale is set; with both set the result is the two groups appended in
            // that order.
            if (FilterByMale)
            {
                filteredItems.AddRange(myFilteredItemsCache.Where(x => x.ClientGenderID == 1));
            }
            if (FilterByFemale)
            {
                filteredItems.AddRange(myFilteredItemsCache.Where(x => x.ClientGenderID == 2));
            }

            // If neither box is set and "All" is off, this list is empty and the grid shows no
            // rows.
            return filteredItems;
        }

        private void ProcessCmdSearchClientCheckIns()
        {
            LoadDataAsync();
        }

        private void ProcessSelectedFromValue()
        {
            // Returns quietly until both the month and the year dropdowns have values, as during
            // early initialization.
            if (SelectedFromValue == null || SelectedFromYearValue == null)
            {
                return;
            }

            if (SelectedFromValue.Equals("Today"))
            {
                // "Today" means today's month and day in the chosen year.
                SetFromDate(new DateTime(int.Parse(SelectedFromYearValue), DateTime.Now.Month, DateTime.Now.Day));
            }
            else
            {
                // Otherwise the From date is the first day of the chosen month as given by
                // TimeClockService; the value only changes the date, and data is reloaded later by
                // a command.
                SetFromDate(TimeClockService.Instance.GetFirstOfMonth(SelectedFromValue, int.Parse(SelectedFromYearValue)));
            }
        }
        private void ProcessSelectedToValue()
        {
            if (SelectedToValue == null || SelectedToYearValue == null)
            {
                return;
            }

            if (SelectedToValue.Equals("Today"))
            {
                SetToDate(new DateTime(int.Parse(SelectedToYearValue), DateTime.Now.Month, DateTime.Now.Day));
            }
            else
            {
                // The To side uses the last day of the chosen month, so a range from one month to
                // another covers both months in full.
                SetToDate(TimeClockService.Instance.GetLastOfMonth(SelectedToValue, int.Parse(SelectedToYearValue)));
            }
        }

        private void ProcessShowInactiveClients()
        {
            // Re-runs only the search stage over the already filtered list, falling back to the
            // current search text.
            SearchClients();
        }

        private void SetAgeRangeFilterDefaults()
        {
            ResetAgeRages();
            FilterByAllAgeRanges = true;
            // -1 turns the family count filter off.
            FamilyCountFilter = -1;
        }

        private void ResetAgeRages()
        {
            AgeRange1 = -1;
            AgeRange2 = -1;
            AgeRange3 = -1;
            AgeRange4 = -1;
        }

        /// <summary>
        /// The family count filter value is just the total sum of all the age ranges. 
        /// This allows us to just grab the cutsomer's check-ins who have ONLY the 
        /// specific total family count holistically, against all age ranges. 
        /// </summary>
        private void SetFamilyCountFilter()
        {
            int totalFamilyCountFilterSum = AgeRange1 + AgeRange2 + AgeRange3 + AgeRange4;

            // Any range at -1 turns the family count filter off; with ranges 2, 1, 0 and 3 the
            // filter becomes 6, so only check-ins whose FamilyCount is 6 remain.
            if (AgeRange1 < 0 || AgeRange2 < 0 || AgeRange3 < 0 || AgeRange4 < 0) 
            {
                FamilyCountFilter = -1;
                return;
            }

            FamilyCountFilter = totalFamilyCountFilterSum;
        }

        #region MultiSelect Filter

        /// <summary>
        /// Used by frontend code behind when a ListBoxItem is checked
        /// </summary>
        public void AddEthnicityFilter(int theEthnicityID)
        {

            if (theEthnicityID < 0)
            {
                // Selecting "All" rebuilds the list from every known ethnicity and puts 0 at the
                // front so Blank rows are included.
                mySelectedEthnicityIDs = App.Ethnicities.Select(z => z.EthnicityID).ToList();
                mySelectedEthnicityIDs.Insert(0, 0);
                SetAllEthnicities(true);
            }
            else 
            { 
                // A single checked item is appended to the existing selection list, which
                // LoadEthnicities has already created through the "All" path.
                mySelectedEthnicityIDs.Add(theEthnicityID); 
            }

            ProcessFilters();
        }

        /// <summary>
        /// Used by frontend code behind when a ListBoxItem is unchecked
        /// </summary>
        public void RemoveEthnicityFilter(int theEthnicityID)
        {

            if (theEthnicityID < 0)
            {
                // Clearing "All" leaves an empty selection, after which ProcessEthnicityFilter
                // keeps only rows with a negative ethnicity ID.
                mySelectedEthnicityIDs = new List<int>();
                SetAllEthnicities(false);
            }
            else { mySelectedEthnicityIDs.Remove(theEthnicityID); }

            ProcessFilters();
        }

        private void SetAllEthnicities(bool theIsChecked)
        {
            List<EthnicityModel> ethnicities = Ethnicities.ToList();

            foreach (var ethnicity in ethnicities)
            {
                ethnicity.IsChecked = theIsChecked;
            }

            // A new collection is assigned so the Ethnicities setter raises a change and the list
            // box redraws the changed check marks.
            Ethnicities = new ObservableCollection<EthnicityModel>(ethnicities.OrderBy(x => x.EthnicityID));

        }

        #endregion

        private void SetDefaultToFromDates()
        {
            //From Date default

            DateTime lastMonth = DateTime.Now.AddDays(-30);
            // The From default is the month and year of the day 30 days back, which in early
            // January falls in December of the previous year.
            SelectedFromValue = lastMonth.Month.GetMonthName();
            SelectedFromYearValue = lastMonth.Year.ToString();

            //To Date Default

            SelectedToValue = "Today";
            // Set here as well, because the year setter computes the To date once both dropdown
            // values exist.
            SelectedToYearValue = DateTime.Now.Year.ToString();
            
            // Replaces the date computed from the dropdowns with the current moment; only its date
            // part matters to LoadCheckIins.
            SetToDate(DateTime.Now);
        }

        private void SetFilterDefaults()
        {
            FilterByMale = false;
            FilterByFemale = false;
            FilterGenderAll = true;
        }

        /// <summary>
        /// Form the user selections for the check in from, and check in to dates and make sure they
        /// are formatted correctly for the filtering and export.
        /// </summary>
        private void SetFromDate(DateTime theDateTime)
        {
            SelectedCheckInFromDate = theDateTime;
            CheckInFromDateDisplayDate = SelectedCheckInFromDate.ToString();
        }

        /// <summary>
        /// Form the user selections for the check in from, and check in to dates and make sure they
        /// are formatted correctly for the filtering and export.
        /// </summary>
        private void SetToDate(DateTime theDateTime)
        {
            SelectedCheckInToDate = theDateTime;
            CheckInToDateDisplayDate = SelectedCheckInToDate.ToString();
        }

        /// <summary>
        /// Unlike the "Today" dropdown choice, these use the current time and year directly.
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

        private void RefreshClients(Action<ClientCheckedInModel> theUpdateClientItemsCallback = null, Action<int> theLoadedCallback = null)
        {
            // Stops the chain when there is no cache, so CheckInsRefreshedResult and its filtering
            // do not run.
            if (myClientsCache is null) { return; }

            // The ID is handed to the callback, and CheckInsRefreshedResult ignores it and
            // re-filters everything.
            int selectedClientID = SelectedClient.ClientID;
            theLoadedCallback?.Invoke(selectedClientID);
        }

        private void CheckInsLoadedResult(List<ClientCheckedInModel> theCheckIns)
        {
            // Passed to the helper as its result callback; it replaces the cache rather than
            // merging into it.
            myClientsCache = theCheckIns;
        }

        private void CheckInsRefreshedResult(int theSelectedClietID)
        {
            ProcessFilters();
        }

        private void UpdateClientItems(ClientCheckedInModel theClient)
        {
            // Runs on the UI thread because it both changes the cache and rebuilds the bound
            // ClientItems list.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                myClientsCache.Add(theClient);
                ClientItems = new ObservableCollection<ClientCheckedInModel>(myClientsCache);
            }));
        }

        public void WaitSpinner(bool theIsVisible)
        {
            // Hidden rather than Collapsed, so the spinner keeps its layout space when not shown.
            LoadClientsWaitVisibility = theIsVisible ? Visibility.Visible : Visibility.Hidden;
            LoadClientsSpinnerEnabled = theIsVisible;
        }

        /// <summary>
        /// Starts the search without waiting; an empty argument makes StartSearchAsync use
        /// SearchClientText.
        /// </summary>
        private void SearchClients(string theSearch = "") => StartSearchAsync(theSearch);
        
        /// <summary>
        /// Searches for clients based on the current filter settings, and stores the
        /// current search so the filter by search text can use it when a user initiates 
        /// that filter.
        /// </summary>
        private async Task StartSearchAsync(string theSearchText)
        {
            // The filtering runs on a worker thread, and only the final assignment is marshalled
            // back to the UI thread.
            await Task.Factory.StartNew(() =>
            {
                theSearchText = string.IsNullOrEmpty(theSearchText) ? SearchClientText : theSearchText;

                List<ClientCheckedInModel> filteredItems = new List<ClientCheckedInModel>();

                // Empty or whitespace text, or text containing "Search...", means no text filter,
                // and the whole filtered list is copied.
                if (string.IsNullOrEmpty(theSearchText?.Trim()) || theSearchText.Contains("Search..."))
                {
                    filteredItems = new List<ClientCheckedInModel>(myFilteredItemsCache);
                }
                else
                {
                    string searchText = theSearchText.ToLower().Trim();
                    // Matching is case-insensitive and looks for the trimmed text anywhere in
                    // FullClientIdentifier.
                    filteredItems = myFilteredItemsCache.Where(x => x.FullClientIdentifier.ToLower().Contains(searchText)).ToList();
                }

                if (ShowInactiveClientsOnly && !string.IsNullOrEmpty(TxtInactiveDays))
                {
                    // Collects the rows with a check-in on or after now minus the given number of
                    // days; the text has already passed IsNumericOnly in the setter.
                    List<ClientCheckedInModel> noMatch = filteredItems.Where(x => x.ActualDate.CompareTo(DateTime.Now.AddDays(-int.Parse(TxtInactiveDays))) >= 0).ToList();
                    
                    if (noMatch.Any())
                    {
                        // Drops every row of any client found in that recent set, so only clients
                        // with no check-in inside the window remain. With 30 days, a client seen
                        // 10 and 45 days ago is removed completely, while one last seen 45 days
                        // ago is kept.
                        filteredItems = filteredItems.Where(x => noMatch.All(y => x.ClientID != y.ClientID)).ToList();
                    }
                }

                if (ShowUniqueOnlyChecked)
                {
                    // Duplicates are decided by ClientEqualityComparer, applied after the
                    // inactivity rule so it sees every row of each client.
                    filteredItems = filteredItems.Distinct(new ClientEqualityComparer()).ToList();
                }

                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Results are sorted by first name, then last name, then newest check-in
                    // first.
                    ClientItems = new List<ClientCheckedInModel>(filteredItems.OrderBy(x => x.ClientFirstName).ThenBy(x => x.ClientLastName).ThenByDescending(x => x.ActualDate).ToList());
                }));
            }).ConfigureAwait(false);


        }

        /// <summary>
        /// Searches only by text after initial dataset is returned from the DB by
        /// the last filter used by a user.
        /// </summary>
        private async void SearchByTextOnlyAsync(string theSearchText)
        {
            // Async void because it is started from the SearchClientText setter, which cannot
            // await it.
            WaitSpinner(true);

            await Task.Factory.StartNew(async () => {

                theSearchText = string.IsNullOrEmpty(theSearchText) ? SearchClientText : theSearchText;

                List<ClientCheckedInModel> theFilteredItems = new List<ClientCheckedInModel>();

                if (string.IsNullOrEmpty(theSearchText?.Trim()) || theSearchText.Contains("Search..."))
                {
                    // Empty text returns to the full search over myFilteredItemsCache, which
                    // restores all filtered rows.
                    await StartSearchAsync(theSearchText).ConfigureAwait(false);
                    return;
                }
                else
                {
                    string searchText = theSearchText.ToLower().Trim();
                    // Non-empty text narrows ClientItems, the list already on screen, rather than
                    // the cache, so each keystroke filters the previous result and keeps its sort
                    // order.
                    theFilteredItems = ClientItems.Where(x => x.FullClientIdentifier.ToLower().Contains(searchText)).ToList();
                }

                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ClientItems = new List<ClientCheckedInModel>(theFilteredItems);
                }));

            }).Unwrap().ConfigureAwait(false);

            // Runs after the inner work, including the UI-thread assignment, has finished, because
            // the unwrapped task was awaited.
            WaitSpinner(false);
        }
        
        private void UpdateClientCache(ClientCheckedInModel theUpdatedClient)
        {
            // The client must already be in the cache, since First throws when no entry has that
            // ClientID; the updated record is added at the end of the list.
            myClientsCache.Remove(myClientsCache.First(x=>x.ClientID == theUpdatedClient.ClientID));
            myClientsCache.Add(theUpdatedClient);
        }

        public void OpenClient()
        {
            // Users who are neither admins nor allowed to edit clients are stopped here, as is
            // everyone when the application is not connected.
            if (!App.IsConnected || (!App.CurrentUser.IsAdmin && !App.CurrentUser.CanEditClients && SelectedClient != null)) { return; }
            
            int? selClientID = GetSelectedClientID();
            if (!selClientID.HasValue) { return; }
            
            // The selected row must still exist in the loaded check-ins, and the editor is then
            // opened with the matching record from App.Clients.
            ClientCheckedInModel selClient = myClientsCache.FirstOrDefault(x => x.ClientID == selClientID);
            if (selClient != null)
            {
                App.ShowView(Views.ADDEDITCLIENT, App.Clients.FirstOrDefault(x => x.ClientID == selClient.ClientID));
            }
        }

        private int? GetSelectedClientID()
        {
            return SelectedClient.ClientID;
        }

        private void EditClientSaveResult(ClientCheckedInModel theClient, List<ActivityLogModel> theUpdatedActivityLogs)
        {
        }
        #region RunReport

        private void CreateReport()
        {
            // Report creation is dispatched to the UI thread, where the rows passed in from the
            // view are read.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ReportFactory.Instance.GetCheckInsReport().CreateReport(myRunReportEventArgs.ReportName,
                                                                          ConvertItemCollectionToClientList(myRunReportEventArgs.ReportData),
                                                                          myRunReportEventArgs.ShowColumns, ReportCreatedResult);
            }));
        }

        private List<ClientCheckedInModel> ConvertItemCollectionToClientList(ItemCollection theItemCollection)
        {
            List<ClientCheckedInModel> clientItems = new List<ClientCheckedInModel>();

            foreach (object item in theItemCollection)
            {
                // Each grid item is turned into a new ClientCheckedInModel through its constructor
                // before being passed to the report.
                clientItems.Add(new ClientCheckedInModel(item as ClientCheckedInModel));
            }

            return clientItems;
        }

        private void ReportCreatedResult(bool theCreatedSuccessfully, string theReportName)
        {
            string message = theCreatedSuccessfully ?
                $"The following report was created successfully:\n\n{theReportName}.xlsx" :
                $"Report could not be created. Check error logs and try again.";

            // The caller's completion callback runs before the message box is shown, whether or
            // not the report was created.
            myRunReportEventArgs.ReportCompletedCallback?.Invoke(theReportName);
            App.ShowMessageBox("Check-Ins Report", message, MessageBoxImage.Asterisk, MessageBoxButton.OK);
        }

        #endregion

        #endregion

        #region Event Handlers

        public void RunReport(object theSender, RunReportEventArgs theReportArgs)
        {
            // The request is ignored unless IsSelected is true, so only the selected report view
            // acts on it.
            if(!IsSelected) { return; }
            
            myRunReportEventArgs = theReportArgs;
            CreateReport();
        }

        private void DgReport_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OpenClient();
            // Marks the double-click as handled so it does not travel further up the element tree.
            e.Handled = true;
        }

        #endregion
    }
}
