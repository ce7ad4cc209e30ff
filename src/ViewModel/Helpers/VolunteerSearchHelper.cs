/*
 * Narrows a list of volunteers held in search parameters, first by date range and then by paid or
 * unpaid status. Each pass writes its result back into ItemsToSearch, so the next pass works on
 * the narrowed list. The matching itself is done by one static SearchVolunteerHelper.
 * RefreshVolunteersAsync separately loads every volunteer and hands the list to a callback.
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
    public class VolunteerSearchHelper
    {
        private static Lazy<VolunteerSearchHelper> myLazy = new Lazy<VolunteerSearchHelper>();
        public static VolunteerSearchHelper Instance { get { return myLazy.Value; } }
        private List<VolunteerModel> myVolunteers;
        private static SearchVolunteerHelper mySearchVolunteerHelper = new SearchVolunteerHelper();

        public async Task RefreshVolunteersAsync(Action<List<VolunteerModel>> theCallback)
        {
            // Because of ConfigureAwait(false), the field is set and the callback runs on whatever
            // thread completes the load, which need not be the caller's UI thread.
            myVolunteers = await VolunteerController.Instance.GetAllVolunteersAsync().ConfigureAwait(false);

            theCallback?.Invoke(myVolunteers);
        }

        public List<VolunteerModel> LoadFilteredVolunteers(SearchHelperParams<VolunteerModel> theSearchParams)
        {
            if (theSearchParams == null)
            {
                return new List<VolunteerModel>();
            }

            // For a null or empty list the date-range pass is skipped and ItemsToSearch is kept as
            // is, but the paid-worker pass below still runs.
            if (theSearchParams.ItemsToSearch != null && theSearchParams.ItemsToSearch.Any())
            {
                theSearchParams.ItemsToSearch = mySearchVolunteerHelper.SearchByDataRange(theSearchParams);
            }

            LoadFilteredByIsPaidWorker(theSearchParams);

            return theSearchParams.ItemsToSearch;
        }

        /// <summary>
        /// With both flags set, the result is the "yes" list followed by the "no" list, appended
        /// into the list the helper returned. With one flag set, only that list is kept. With
        /// neither flag set, ItemsToSearch is left untouched.
        /// </summary>
        public void LoadFilteredByIsPaidWorker(SearchHelperParams<VolunteerModel> theSearchParams)
        {
            if (theSearchParams == null)
            {
                return;
            }

            List<VolunteerModel> aIsPaidWorkerYes = null;
            List<VolunteerModel> aIsPaidWorkerNo = null;

            if (theSearchParams.FilterByIsPaidWorkerYes)
            {
                aIsPaidWorkerYes = mySearchVolunteerHelper.FilterByIsPaidWorkerYes(theSearchParams);
            }

            if (theSearchParams.FilterByIsPaidWorkerNo)
            {
                aIsPaidWorkerNo = mySearchVolunteerHelper.FilterByIsPaidWorkerNo(theSearchParams);
            }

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
    }
}
