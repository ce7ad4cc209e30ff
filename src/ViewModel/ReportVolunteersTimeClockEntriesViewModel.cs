/*
 * Loads all volunteer time clock entries into a cache and filters them into the time clock report
 * by the selected date range item and by search text within a chosen category. LoadDataAsync
 * refreshes the cache through VolunteerTimeClockEntrySearchHelper and then filters. ProcessFilters
 * applies the helper's date filter first and runs the text search only when there is search text.
 * Changing the search category refilters at once. Opening an entry builds its volunteer from the
 * entry's own fields and reloads from the popup's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WelnoVo.Common.CustomParams;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Interfaces.Reports;
using WelnoVo.Model;
using WelnoVo.ViewModel.Helpers;

namespace WelnoVo.ViewModel
{
    /// <summary>
    ///     The volunteers' time clock report: the entries by punch date, paid worker and search text of a category
    /// </summary>
    public class ReportVolunteersTimeClockEntriesViewModel : BaseReportViewModel<VolunteerTimeClockModel>
    {
        private List<VolunteerTimeClockModel> myEntriesCache = new List<VolunteerTimeClockModel>();
        /// <summary>
        /// The default search category is the first item of SearchKeyItems.
        /// </summary>
        private string mySelectedSearchKey = "ID Or Name";

        public ReportVolunteersTimeClockEntriesViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle, "Volunteer Time Clock Report")
        {
            // Starts on All, the first item of DateRangeFilterItems.
            SelectedDateRangeFilterItem = "All";
        }

        public List<string> DateRangeFilterItems { get; } = new List<string> { "All", "Punch INs", "Punch OUTs", "Create Date" };

        public List<string> SearchKeyItems { get; } = new List<string> { "ID Or Name", "Duration", "All Notes", "Punch IN Note", "Punch OUT Note" };

        public string SelectedSearchKey
        {
            get => mySelectedSearchKey;
            set
            {
                mySelectedSearchKey = value;
                OnPropertyChanged(nameof(SelectedSearchKey));
                // Refilters at once so that the report follows the new category.
                ProcessFilters();
            }
        }

        public void Init()
        {
            // The load is started and not awaited, so Init returns before the entries arrive.
            LoadDataAsync();
        }

        protected override async Task LoadDataAsync()
        {
            WaitSpinner(true);
            // The cache is set inside the callback the helper calls; a null list becomes an empty
            // one.
            await VolunteerTimeClockEntrySearchHelper.Instance.RefreshTimeClockEntries(x => myEntriesCache = x ?? new List<VolunteerTimeClockModel>()).ConfigureAwait(false);
            ProcessFilters();
            WaitSpinner(false);
            DisplayUpdateMessage($"{myEntriesCache.Count} time clock entries loaded");
        }

        protected override void ProcessFilters()
        {
            // Works on a copy of the cache, so the filter steps build their own lists, and the
            // parameters carry the chosen category.
            SearchHelperParams<VolunteerTimeClockModel> theParams = GetSearchHelperParams(myEntriesCache.ToList(), SelectedSearchKey);
            theParams.ItemsToSearch = VolunteerTimeClockEntrySearchHelper.Instance.LoadFilteredTimeClockEntries(theParams);

            // With no search text in the parameters, only the date filter applies.
            if (!string.IsNullOrEmpty(theParams.SearchText))
            {
                theParams.ItemsToSearch = VolunteerTimeClockEntrySearchHelper.Instance.GetSearchResultsByTextCategory(theParams);
            }

            ReportData = theParams.ItemsToSearch;
        }

        /// <summary>
        ///     Opens the entry with its volunteer as the entry names them
        /// </summary>
        public void OpenVolunteerTimeClockEntry()
        {
            VolunteerTimeClockModel theEntry = SelectedItem;
            if (theEntry == null)
            {
                return;
            }

            // The volunteer carries only the ID, names and paid-worker flag that the entry holds.
            VolunteerModel theVolunteer = new VolunteerModel { VolunteerID = theEntry.VolunteerID, FirstName = theEntry.FirstName, LastName = theEntry.LastName, IsPaidWorker = theEntry.IsPaidWorker };
            // Reloads from the popup's callback, whatever the popup reports, without awaiting the
            // load.
            App.ShowPopup(Views.ADD_EDIT_TIME_CLOCK_ENTRY, Tuple.Create(theVolunteer, theEntry), (s, e) => LoadDataAsync());
        }

        protected override IBaseReport<VolunteerTimeClockModel> GetReport() => ReportFactory.Instance.GetVolunteerTimeClockEntriesReport();
    }
}
