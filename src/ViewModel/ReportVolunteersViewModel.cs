/*
 * Shows the volunteers as a report, narrowed by the base report's filters and then by the search
 * text. Loading fills a private cache from the shared volunteer search helper, and ProcessFilters
 * then rebuilds ReportData from a copy of that cache, so filtering never shrinks the cache. A
 * volunteer opened from the report reloads the data once its popup reports back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WelnoVo.Common.CustomParams;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Helpers;
using WelnoVo.Common.Interfaces.Reports;
using WelnoVo.Model;
using WelnoVo.ViewModel.Helpers;

namespace WelnoVo.ViewModel
{
    /// <summary>
    ///     The volunteers report: the volunteers by birthdate or create date, paid worker and search text
    /// </summary>
    public class ReportVolunteersViewModel : BaseReportViewModel<VolunteerModel>
    {
        /// <summary>
        /// Every volunteer from the last refresh. A null result from the helper is stored as an
        /// empty list, so the filters never receive null.
        /// </summary>
        private List<VolunteerModel> myVolunteersCache = new List<VolunteerModel>();

        public ReportVolunteersViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle, "Volunteers Report")
        {
            // Starts with no date filter. "All" is the first entry of DateRangeFilterItems.
            SelectedDateRangeFilterItem = "All";
        }

        public List<string> DateRangeFilterItems { get; } = new List<string> { "All", "Birthdate", "Create Date" };

        public void Init()
        {
            LoadDataAsync();
        }

        protected override async Task LoadDataAsync()
        {
            WaitSpinner(true);
            await VolunteerSearchHelper.Instance.RefreshVolunteersAsync(x => myVolunteersCache = x ?? new List<VolunteerModel>()).ConfigureAwait(false);
            ProcessFilters();
            WaitSpinner(false);
        }

        protected override void ProcessFilters()
        {
            // ToList gives the filters a list of their own, so a filter that drops items leaves
            // the cache whole for the next pass.
            SearchHelperParams<VolunteerModel> theParams = GetSearchHelperParams(myVolunteersCache.ToList(), "FullName");
            theParams.ItemsToSearch = VolunteerSearchHelper.Instance.LoadFilteredVolunteers(theParams);

            // The text search runs only on the volunteers the other filters kept. It is skipped
            // for empty text, so every kept volunteer is shown.
            if (!string.IsNullOrEmpty(theParams.SearchText))
            {
                theParams.ItemsToSearch = new SearchVolunteerHelper().Search(theParams);
            }

            ReportData = theParams.ItemsToSearch;
        }

        public void OpenVolunteer()
        {
            if (SelectedItem == null)
            {
                return;
            }

            // The popup callback ignores its arguments, so any result from the Volunteer popup
            // reloads the whole report.
            App.ShowPopup(Views.VOLUNTEER, SelectedItem, (s, e) => LoadDataAsync());
        }

        protected override IBaseReport<VolunteerModel> GetReport() => ReportFactory.Instance.GetVolunteersReport();
    }
}
