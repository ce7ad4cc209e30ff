/*
 * Filters lists of VolunteerModel records in three ways: by one field chosen by a key name, by a
 * date range, or by the paid-worker flag. The keyed Search stores the key, text and items in
 * instance fields, then a switch dispatches to one private method per field. Each of those methods
 * reads the stored fields and builds a new list. Text fields match by substring after lowercasing
 * the field value, while the ID field parses the text and matches by digit substring. The
 * date-range and paid-worker methods read their params directly and leave the stored fields
 * untouched.
 */
using WelnoVo.Common.CustomParams;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Model;
using System.Collections.Generic;
using System.Linq;

namespace WelnoVo.Common.Helpers
{
    public class SearchVolunteerHelper
    {
        #region Properties
        /// <summary>
        /// These fields are written by every Search call and read by the parameterless SearchBy
        /// methods, so each of those methods sees only the values from the latest Search call on
        /// this instance.
        /// </summary>
        private string mySearchKey;
        private string mySearchText;
        private bool mySearchBool;
        private IEnumerable<VolunteerModel> myItemsToSearch;
        #endregion

        #region Custom Methods
        /// <summary>
        /// ToList copies the source into a new list before forwarding, so later changes to the
        /// source sequence do not reach the search. A null sequence makes ToList throw
        /// ArgumentNullException.
        /// </summary>
        public IEnumerable<VolunteerModel> Search(string theSearchKey, string theSearchText, IEnumerable<VolunteerModel> theItemsToSearch)
        {
            return Search(new SearchHelperParams<VolunteerModel>() { SearchKey = theSearchKey, SearchText = theSearchText, ItemsToSearch = theItemsToSearch.ToList() });
        }

        /// <summary>
        /// Keys are compared exactly and case-sensitively. A null key or an unknown key falls
        /// through to default and yields an empty list, not the input items.
        /// </summary>
        public List<VolunteerModel> Search(SearchHelperParams<VolunteerModel> theSearchParams)
        {
            mySearchKey = theSearchParams.SearchKey;
            mySearchText = theSearchParams.SearchText;
            myItemsToSearch = theSearchParams.ItemsToSearch;

            switch (mySearchKey)
            {
                case "VolunteerID":
                    return SearchByVolunteerID();
                case "FullName":
                    return SearchByFullName();
                case "FirstName":
                    return SearchByFirstName();
                case "MiddleName":
                    return SearchByMiddleName();
                case "LastName":
                    return SearchByLastName();
                case "Birthdate":
                    return SearchByBirthdateFormatted();
                case "FullAddress":
                    return SearchByFullAddress();
                case "AddressLine1":
                    return SearchByAddressLine1();
                case "AddressLine2":
                    return SearchByAddressLine2();
                case "City":
                    return SearchByCity();
                case "State":
                    return SearchByState();
                case "Zip":
                    return SearchByZip();
                case "PhoneNumber1":
                    return SearchByPhoneNumber1();
                case "PhoneNumber2":
                    return SearchByPhoneNumber2();
                case "CreateDate":
                    return SearchByCreateDateFormatted();
                default:
                    return new List<VolunteerModel>();
            }
        }
        /// <summary>
        /// The category names here differ from Search's keys: it is "Create Date" with a space, not
        /// "CreateDate". An unknown category returns the params' own ItemsToSearch list object, not
        /// a copy, so changes to that result also change the params list.
        /// </summary>
        public List<VolunteerModel> SearchByDataRange(SearchHelperParams<VolunteerModel> theSearchParams)
        {
            switch (theSearchParams.DateRangFilterCategory)
            {
                case "Birthdate":
                    // A record is kept only when IsWithinDateRange returns true for its Birthdate
                    // with FromDate and ToDate. The same test runs on CreateDate in the next case.
                    return theSearchParams.ItemsToSearch.Where(x => x.Birthdate.IsWithinDateRange(theSearchParams.FromDate, theSearchParams.ToDate)).ToList();
                case "Create Date":
                    return theSearchParams.ItemsToSearch.Where(x => x.CreateDate.IsWithinDateRange(theSearchParams.FromDate, theSearchParams.ToDate)).ToList();
                default:
                    return theSearchParams.ItemsToSearch;
            }
        }
        #endregion Custom Methods

        #region Search Categories
        /// <summary>
        /// Text that does not parse as an int yields an empty list. Otherwise a record matches when
        /// its ID's decimal string contains the parsed number's string. For example, "12" matches
        /// IDs 12, 112 and 1203, and "007" parses to 7, so it matches every ID containing a 7.
        /// </summary>
        private List<VolunteerModel> SearchByVolunteerID()
        {
            if (!int.TryParse(mySearchText, out int VolunteerID))
                return new List<VolunteerModel>();
            return myItemsToSearch
                .Where(x =>
                (x.VolunteerID == VolunteerID) ||
                (x.VolunteerID.ToString().Contains(VolunteerID.ToString()))
                ).ToList();
        }
        /// <summary>
        /// The text methods that follow share this pattern. Records whose field is null or empty
        /// are skipped. The field is lowercased but mySearchText is used as given, so "Smith" never
        /// matches, because "smith".Contains("Smith") is false. Empty text matches every record
        /// with a non-empty field, and null text makes Contains throw.
        /// </summary>
        private List<VolunteerModel> SearchByFullName()
        {
            return myItemsToSearch
                .Where(x =>
                (!string.IsNullOrEmpty(x.FullVolunteerIdentifier)) &&
                (x.FullVolunteerIdentifier.ToLower().Contains(mySearchText))
                ).ToList();
        }
        private List<VolunteerModel> SearchByFirstName()
        {
            return myItemsToSearch
                .Where(x =>
                (!string.IsNullOrEmpty(x.FirstName)) &&
                (x.FirstName.ToLower().Contains(mySearchText))
                ).ToList();
        }
        private List<VolunteerModel> SearchByMiddleName()
        {
            return myItemsToSearch
                .Where(x =>
                (!string.IsNullOrEmpty(x.MiddleName)) &&
                (x.MiddleName.ToLower().Contains(mySearchText))
                ).ToList();
        }
        private List<VolunteerModel> SearchByLastName()
        {
            return myItemsToSearch
                .Where(x =>
                (!string.IsNullOrEmpty(x.LastName)) &&
                (x.LastName.ToLower().Contains(mySearchText))
                ).ToList();
        }
        /// <summary>
        /// Matching works on the BirthdateFormatted string, not on the date value, so a hit depends
        /// on the typed text appearing in that formatted form.
        /// </summary>
        private List<VolunteerModel> SearchByBirthdateFormatted()
        {
            return myItemsToSearch
                .Where(x =>
                (!string.IsNullOrEmpty(x.BirthdateFormatted)) &&
                (x.BirthdateFormatted.ToLower().Contains(mySearchText))
                ).ToList();
        }
        private List<VolunteerModel> SearchByFullAddress()
        {
            return myItemsToSearch
                .Where(x =>
                (!string.IsNullOrEmpty(x.FullAddress)) &&
                (x.FullAddress.ToLower().Contains(mySearchText))
                ).ToList();
        }
        private List<VolunteerModel> SearchByAddressLine1()
        {
            return myItemsToSearch
                .Where(x =>
                (!string.IsNullOrEmpty(x.AddressLine1)) &&
                (x.AddressLine1.ToLower().Contains(mySearchText))
                ).ToList();
        }
        private List<VolunteerModel> SearchByAddressLine2()
        {
            return myItemsToSearch
                .Where(x =>
                (!string.IsNullOrEmpty(x.AddressLine2)) &&
                (x.AddressLine2.ToLower().Contains(mySearchText))
                ).ToList();
        }
        private List<VolunteerModel> SearchByCity()
        {
            return myItemsToSearch
                .Where(x =>
                (!string.IsNullOrEmpty(x.City)) &&
                (x.City.ToLower().Contains(mySearchText))
                ).ToList();
        }
        private List<VolunteerModel> SearchByState()
        {
            return myItemsToSearch
                .Where(x =>
                (!string.IsNullOrEmpty(x.State)) &&
                (x.State.ToLower().Contains(mySearchText))
                ).ToList();
        }
        private List<VolunteerModel> SearchByZip()
        {
            return myItemsToSearch
                .Where(x =>
                (!string.IsNullOrEmpty(x.Zip)) &&
                (x.Zip.ToLower().Contains(mySearchText))
                ).ToList();
        }
        private List<VolunteerModel> SearchByPhoneNumber1()
        {
            return myItemsToSearch
                .Where(x =>
                (!string.IsNullOrEmpty(x.PhoneNumber1)) &&
                (x.PhoneNumber1.ToLower().Contains(mySearchText))
                ).ToList();
        }
        private List<VolunteerModel> SearchByPhoneNumber2()
        {
            return myItemsToSearch
                .Where(x =>
                (!string.IsNullOrEmpty(x.PhoneNumber2)) &&
                (x.PhoneNumber2.ToLower().Contains(mySearchText))
                ).ToList();
        }
        /// <summary>
        /// As with birthdate, this compares text against CreateDateFormatted rather than comparing
        /// dates. For filtering by a span of dates, use SearchByDataRange.
        /// </summary>
        private List<VolunteerModel> SearchByCreateDateFormatted()
        {
            return myItemsToSearch
                .Where(x =>
                (!string.IsNullOrEmpty(x.CreateDateFormatted)) &&
                (x.CreateDateFormatted.ToLower().Contains(mySearchText))
                ).ToList();
        }
        #endregion Sub Categories

        #region Filter Methods
        /// <summary>
        /// The Yes and No filters split a list on IsPaidWorker, so each record appears in exactly
        /// one of the two results. Neither filter reads the stored search fields.
        /// </summary>
        public List<VolunteerModel> FilterByIsPaidWorkerYes(SearchHelperParams<VolunteerModel> theSearchParams)
        {
            return theSearchParams.ItemsToSearch.Where(x => x.IsPaidWorker).ToList();
        }
        public List<VolunteerModel> FilterByIsPaidWorkerNo(SearchHelperParams<VolunteerModel> theSearchParams)
        {
            return theSearchParams.ItemsToSearch.Where(x => !x.IsPaidWorker).ToList();
        }
        #endregion Filter Methods
    }
}
