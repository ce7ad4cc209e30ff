/*
 * Filters lists of time-clock records in two independent ways: a text search chosen by a key
 * string, and a date filter chosen by a category string. There are also two filters on whether the
 * worker is paid. Search first stores its key, text and items in the instance fields, then
 * dispatches to a private category method that reads those fields. Each call therefore overwrites
 * the previous call's state. The text match lowercases the record's field but not the search text,
 * so only lowercase search text can match.
 */
using WelnoVo.Common.CustomParams;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Model;
using System.Collections.Generic;
using System.Linq;

namespace WelnoVo.Common.Helpers
{
    public class SearchVolunteerTimeClockEntryHelper
    {
        #region Properties
        /// <summary>
        /// These fields are set on every Search call and read by the private category methods, so
        /// they always hold the most recent call's values.
        /// </summary>
        private string mySearchKey;
        private string mySearchText;
        private bool mySearchBool;
        private IEnumerable<VolunteerTimeClockModel> myItemsToSearch;
        #endregion

        #region Custom Methods
        public IEnumerable<VolunteerTimeClockModel> Search(string theSearchKey, string theSearchText, IEnumerable<VolunteerTimeClockModel> theItemsToSearch)
        {
            // ToList materializes the input once, so the category methods filter a list rather
            // than re-running a deferred query.
            return Search(new SearchHelperParams<VolunteerTimeClockModel>() { SearchKey = theSearchKey, SearchText = theSearchText, ItemsToSearch = theItemsToSearch.ToList() });
        }

        public List<VolunteerTimeClockModel> Search(SearchHelperParams<VolunteerTimeClockModel> theSearchParams)
        {
            mySearchKey = theSearchParams.SearchKey;
            mySearchText = theSearchParams.SearchText;
            myItemsToSearch = theSearchParams.ItemsToSearch;

            // The key must match exactly, including case; for example "duration" falls to default
            // and yields an empty list, not the unfiltered items.
            switch (mySearchKey)
            {
                case "ID Or Name":
                    return SearchByIDOrName();
                case "Duration":
                    return SearchByDuration();
                case "All Notes":
                    return SearchAllNotes();
                case "Punch IN Note":
                    return SearchByPunchInNote();
                case "Punch OUT Note":
                    return SearchByPunchOutNote();
                default:
                    return new List<VolunteerTimeClockModel>();
            }
        }

        public List<VolunteerTimeClockModel> SearchByDataRange(SearchHelperParams<VolunteerTimeClockModel> theSearchParams)
        {
            // Unlike Search, this reads everything from the parameters and leaves the instance
            // fields untouched.
            switch (theSearchParams.DateRangFilterCategory)
            {
                case "All":
                    // "All" keeps a record when any one of its three dates passes the range check.
                    return theSearchParams.ItemsToSearch
                        .Where(x =>
                        x.TimeIn.IsWithinDateRange(theSearchParams.FromDate, theSearchParams.ToDate) ||
                        x.TimeOut.IsWithinDateRange(theSearchParams.FromDate, theSearchParams.ToDate) ||
                        x.CreateDate.IsWithinDateRange(theSearchParams.FromDate, theSearchParams.ToDate))
                        .ToList();
                case "Punch INs":
                    return theSearchParams.ItemsToSearch
                        .Where(x => x.TimeIn.IsWithinDateRange(theSearchParams.FromDate, theSearchParams.ToDate))
                        .ToList();
                case "Punch OUTs":
                    return theSearchParams.ItemsToSearch
                        .Where(x => x.TimeOut.IsWithinDateRange(theSearchParams.FromDate, theSearchParams.ToDate))
                        .ToList();
                case "Create Date":
                    return theSearchParams.ItemsToSearch
                        .Where(x => x.CreateDate.IsWithinDateRange(theSearchParams.FromDate, theSearchParams.ToDate))
                        .ToList();
                default:
                    // An unknown category returns the input list instance itself rather than a
                    // filtered copy, so changes to the result also change the input.
                    return theSearchParams.ItemsToSearch;
            }
        }
        #endregion Custom Methods

        #region Search Categories
        private List<VolunteerTimeClockModel> SearchByIDOrName()
        {
            // ToLower is called on each record's value, so that value must be non-null; for
            // example, the text "Smith" never matches, while "smith" does.
            return myItemsToSearch
                .Where(x =>
                (x.FullVolunteerIdentifier.ToLower().Contains(mySearchText))
                ).ToList();
        }
        private List<VolunteerTimeClockModel> SearchByDuration()
        {
            return myItemsToSearch
                .Where(x =>
                (x.DurationFormatted.ToLower().Contains(mySearchText))
                ).ToList();
        }
        private List<VolunteerTimeClockModel> SearchAllNotes()
        {
            // Because of short-circuiting, a record whose punch-in note matches never has its
            // punch-out note examined.
            return myItemsToSearch
                .Where(x =>
                (x.TimeInNote.ToLower().Contains(mySearchText)) ||
                (x.TimeOutNote.ToLower().Contains(mySearchText))
                ).ToList();
        }
        private List<VolunteerTimeClockModel> SearchByPunchInNote()
        {
            return myItemsToSearch
                .Where(x =>
                (x.TimeInNote.ToLower().Contains(mySearchText)))
                .ToList();
        }
        private List<VolunteerTimeClockModel> SearchByPunchOutNote()
        {
            return myItemsToSearch
                .Where(x =>
            (x.TimeOutNote.ToLower().Contains(mySearchText))
                ).ToList();
        }
        #endregion Sub Categories

        #region Filter Methods
        /// <summary>
        /// The paid-worker filters use only ItemsToSearch and ignore the search key, text and
        /// dates.
        /// </summary>
        public List<VolunteerTimeClockModel> FilterByIsPaidWorkerYes(SearchHelperParams<VolunteerTimeClockModel> theSearchParams)
        {
            return theSearchParams.ItemsToSearch.Where(x => x.IsPaidWorker).ToList();
        }
        public List<VolunteerTimeClockModel> FilterByIsPaidWorkerNo(SearchHelperParams<VolunteerTimeClockModel> theSearchParams)
        {
            return theSearchParams.ItemsToSearch.Where(x => !x.IsPaidWorker).ToList();
        }
        #endregion Filter Methods
    }
}
