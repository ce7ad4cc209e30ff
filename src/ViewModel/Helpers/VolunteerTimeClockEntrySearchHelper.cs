/*
 * Narrows volunteer time clock entries held in search parameters, first by date range and then by
 * paid or unpaid status. Each pass replaces ItemsToSearch, so the later pass receives the earlier
 * result. GetSearchResultsByTextCategory is a separate entry point that passes the parameters
 * straight to the shared SearchVolunteerTimeClockEntryHelper. RefreshTimeClockEntries loads every
 * entry from the controller and passes the list to a callback.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Common.CustomParams;
using WelnoVo.Common.Helpers;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Documents;

namespace WelnoVo.ViewModel.Helpers
{
    public class VolunteerTimeClockEntrySearchHelper
    {
        private static Lazy<VolunteerTimeClockEntrySearchHelper> myLazy = new Lazy<VolunteerTimeClockEntrySearchHelper>();
        public static VolunteerTimeClockEntrySearchHelper Instance { get { return myLazy.Value; } }
        private List<VolunteerTimeClockModel> myTimeClockEntries;
        private static SearchVolunteerTimeClockEntryHelper mySearchHelper = new SearchVolunteerTimeClockEntryHelper();

        public async Task RefreshTimeClockEntries(Action<List<VolunteerTimeClockModel>> theCallback)
        {
            // ConfigureAwait(false) lets the field assignment and the callback run off the calling
            // thread, so a callback that touches UI state must dispatch itself.
            myTimeClockEntries = await VolunteerController.Instance.GetAllTimeClockEntriesAsync().ConfigureAwait(false);

            theCallback?.Invoke(myTimeClockEntries);
        }

        public List<VolunteerTimeClockModel> LoadFilteredTimeClockEntries(SearchHelperParams<VolunteerTimeClockModel> theSearchParams)
        {
            // A null argument yields a new empty list, never null.
            if (theSearchParams == null)
            {
                return new List<VolunteerTimeClockModel>();
            }

            // The date-range pass runs only when there are items. With a null or empty list, the
            // paid-worker pass still sees the original ItemsToSearch.
            if (theSearchParams.ItemsToSearch != null && theSearchParams.ItemsToSearch.Any())
            {
                theSearchParams.ItemsToSearch = mySearchHelper.SearchByDataRange(theSearchParams);
            }

            LoadFilteredByIsPaidWorker(theSearchParams);

            return theSearchParams.ItemsToSearch;
        }

        public void LoadFilteredByIsPaidWorker(SearchHelperParams<VolunteerTimeClockModel> theSearchParams)
        {
            if (theSearchParams == null)
            {
                return;
            }

            List<VolunteerTimeClockModel> aIsPaidWorkerYes = null;
            List<VolunteerTimeClockModel> aIsPaidWorkerNo = null;

            if (theSearchParams.FilterByIsPaidWorkerYes)
            {
                aIsPaidWorkerYes = mySearchHelper.FilterByIsPaidWorkerYes(theSearchParams);
            }

            if (theSearchParams.FilterByIsPaidWorkerNo)
            {
                aIsPaidWorkerNo = mySearchHelper.FilterByIsPaidWorkerNo(theSearchParams);
            }

            // For example, with both flags true the returned "yes" list is reused and the "no"
            // entries are appended to it, so "yes" entries come first. If neither flag is set,
            // ItemsToSearch stays as the date-range pass left it.
            if (aIsPaidWorkerYes != null)
            {
                theSearchParams.ItemsToSearch = aIsPaidWorkerYes;

                if (aIsPaidWorkerNo != null)
                {
                    theSearchParams.ItemsToSearch.AddRange(aIsPaidWorkerNo);
                }
            }
            else
            {
                if (aIsPaidWorkerNo != null)
                {
                    theSearchParams.ItemsToSearch = aIsPaidWorkerNo;
                }
            }
        }


        /// <summary>
        /// Unlike LoadFilteredTimeClockEntries, this applies no date-range or paid-worker pass and
        /// does not write into ItemsToSearch.
        /// </summary>
        public List<VolunteerTimeClockModel> GetSearchResultsByTextCategory(SearchHelperParams<VolunteerTimeClockModel> theSearchParams)
        {
            return mySearchHelper.Search(theSearchParams);
        }
    }
}
