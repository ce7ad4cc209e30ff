/*
 * Filters in-memory lists of client records by a field and search text, by ID lists, family count,
 * age brackets, gender, orientation flags, yes/no categories or date ranges. Search and
 * SearchByOther copy the key, text, flag and client list into instance fields. They then switch on
 * a key string to a private method that filters those fields, so one instance should not run two
 * of these searches at once. The other public methods read a ClientSearchHelperParams directly.
 * Where no filter applies they return the caller's ClientsToSearch list itself; otherwise they
 * return a new list.
 */
using WelnoVo.Common.CustomParams;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelnoVo.Common.Helpers
{
    public class SearchClientHelper
    {
        #region Vars

        /// <summary>
        /// Key, text and yes/no target for the current search. The public entry points set them
        /// just before the private search methods read them, so they only hold values from the
        /// latest call.
        /// </summary>
        private string mySearchKey;
        private string mySearchText;
        private bool mySearchBool;

        // Clients to search
        private IEnumerable<ClientModelExtended> myClientsToSearch;

        #endregion

        #region Search Method

        /// <summary>
        /// Wraps loose arguments into a ClientSearchHelperParams and uses the same key dispatch.
        /// ToList copies the sequence into a new list, so a lazy query is run once here; a null
        /// sequence makes ToList throw.
        /// </summary>
        public IEnumerable<ClientModelExtended> Search(string theSearchKey, string theSearchText, IEnumerable<ClientModelExtended> theClientsToSearch)
        {
            return this.Search(new ClientSearchHelperParams() { SearchKey = theSearchKey, SearchText = theSearchText, ClientsToSearch = theClientsToSearch.ToList() });
        }

        /// <summary>
        /// Runs a free-text search on the field named by SearchKey. The key must match a case label
        /// exactly, including case; any other key, including null, gives an empty list. The yes/no
        /// flag is not set here, so every branch reached does a text or number match.
        /// </summary>
        public List<ClientModelExtended> Search(ClientSearchHelperParams theSearchParams)
        {
            // Set the class vars for ease of use
            this.mySearchKey = theSearchParams.SearchKey;
            // The text is stored as passed and is not lowercased. The text searches lowercase only
            // the client's field, so mixed-case text such as "Yes" never matches "yes". A null
            // text makes the Contains calls throw, because only SearchByOther swaps null for
            // empty.
            this.mySearchText = theSearchParams.SearchText;
            // Every private search method filters this list, so it must be set before any of them
            // runs.
            this.myClientsToSearch = theSearchParams.ClientsToSearch;

            
            // Return the correct search result
            switch (this.mySearchKey)
            {
                case "IsCheckedIn":
                    return SearchByIsCheckedIn();
                case "IsDeleted":
                    return SearchByDeletedFormatted();
                // Non-numeric text gives an empty list. A number matches any client whose ID
                // digits contain it: "12" matches 12, 112 and 1203. The text is parsed first, so
                // "012" becomes 12.
                case "ClientID":
                    return SearchByClientID();
                case "FullName":
                    return SearchByFullName();
                case "FirstName":
                    return SearchByFirstName();
                case "MiddleName":
                    return SearchByMiddleName();
                case "LastName":
                    return SearchByLastName();
                case "Nickname":
                    return SearchByNickname();
                // Birthdate here is a substring match on the formatted text. Real date bounds are
                // handled by SearchByDataRange.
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
                case "OrientationCompleted":
                    return SearchByOrientationCompletedFormatted();
                case "IsOnDisability":
                    return SearchByIsOnDisabilityFormatted();
                case "IsVeteran":
                    return SearchByIsVeteranFormatted();
                case "UsingChurchMailing":
                    return SearchByUsingChurchMailingFormatted();
                case "HasHousing":
                    return SearchByHasHousingFormatted();
                case "HasEmployment":
                    return SearchByHasEmploymentFormatted();
                case "IsInRehab":
                    return SearchByIsInRehabFormatted();
                case "NeedsTransportation":
                    return SearchByNeedsTransportationFormatted();
                case "IsOnMedicaid":
                    return SearchByIsOnMedicaidFormatted();
                case "IsOnFoodStamps":
                    return SearchByIsOnFoodStampsFormatted();
                case "IsSWSNRegistered":
                    return SearchByIsSWSNRegisteredFormatted();
                case "IsDeceased":
                    return SearchByIsDeceasedFormatted();
                // Parsed as a number: 0 means exactly zero warnings, and a positive value means at
                // least that many.
                case "VerbalWarningCount":
                    return SearchByVerbalWarningCount();
                case "CreateDate":
                    return SearchByCreateDateFormatted();
                // An unknown key yields no clients here, while the default in SearchByOther and
                // SearchByDataRange returns the input unchanged.
                default:
                    return new List<ClientModelExtended>();
            
            }
        }

        /// <summary>
        /// Keeps clients whose EthnicityID appears in EthnicityIDs. Each client scans the whole ID
        /// list, so the cost grows with clients times IDs.
        /// </summary>
        public List<ClientModelExtended> SearchByEthnicity(ClientSearchHelperParams theSearchParams)
        {
            // Null and empty ID lists are treated alike. Only clients with a negative EthnicityID
            // pass, so a "none selected" filter returns clients that have no ethnicity set rather
            // than everyone.
            if (theSearchParams.EthnicityIDs == null || (!theSearchParams.EthnicityIDs.Any()))
            {
                // If the ethnicity list is empty, consider this something like a "NONE" search, and return the results of all whose IDs are <0 (this is a way of getting the "no items" selected or entered into a manual search
                return theSearchParams.ClientsToSearch.Where(x => x.EthnicityID < 0).ToList();
            }

            // Go through the passed in clients and return ones that are in the list of Ethnic ID's
            return theSearchParams.ClientsToSearch.Where(x => theSearchParams.EthnicityIDs.Any(y => x.EthnicityID == y)).ToList();
        }

        /// <summary>
        /// Same ID-list filter as SearchByEthnicity, applied to ClientTypeID: null or empty keeps
        /// only negative IDs; otherwise it keeps clients whose ID is in the list.
        /// </summary>
        public List<ClientModelExtended> SearchByClientType(ClientSearchHelperParams theSearchParams)
        {
            if (theSearchParams.ClientTypeIDs == null || (!theSearchParams.ClientTypeIDs.Any()))
            {
                // If the client type list is empty, consider this something like a "NONE" search, and return the results of all whose IDs are <0 (this is a way of getting the "no items" selected or entered into a manual search
                return theSearchParams.ClientsToSearch.Where(x => x.ClientTypeID < 0).ToList();
            }

            // Go through the passed in clients and return ones that are in the list of Client Type ID's
            return theSearchParams.ClientsToSearch.Where(x => theSearchParams.ClientTypeIDs.Any(y => x.ClientTypeID == y)).ToList();
        }

        /// <summary>
        /// A negative FamilyCountFilter means no filter, and the caller's list comes back as the
        /// same object. Zero or more keeps only exact matches: filter 3 keeps clients with
        /// FamilyCount 3, and filter 0 keeps only those with none.
        /// </summary>
        public List<ClientModelExtended> SearchByFamilyCount(ClientSearchHelperParams theSearchParams)
        {
            // If no family count filter is being applied, then just return the passed in clients
            if (theSearchParams.FamilyCountFilter < 0) { return theSearchParams.ClientsToSearch; }

            // Otherwise return the results where the Family count is the same as what the filter is set as
            else { return theSearchParams.ClientsToSearch.Where(x => x.FamilyCount == theSearchParams.FamilyCountFilter).ToList(); }
        }

        /// <summary>
        /// Slots 1 to 4 of AgeRanges pair with AgeRange1 to AgeRange4, and slot 0 is never read, so
        /// the array needs at least five entries. A negative slot places no limit, and the checks
        /// are ANDed. For example, {-1, -1, 2, -1, -1} keeps only clients whose AgeRange2 is 2, and
        /// all slots negative copies every client. The result is always a new list, and each client
        /// is tested once, so none is added twice.
        /// </summary>
        public List<ClientModelExtended> SearchByAgeRanges(ClientSearchHelperParams theSearchParams)
        {
            // To determin which age ranges to match the client to, there is an array of 5 values
            // Each value in the array is set to -1 if that age range should not be considger.  If it is >=0 then it is the value to consider against the client's age range
            // I went with this method because if multiple age ranges could be selected at one time the math would no work out
            

            // In order to not get a bunch of clients back multiple times, this list is used to only add one list of values
            List<ClientModelExtended> theResults = new List<ClientModelExtended>();

            // Add the restuls of the search to the find list
            theResults.AddRange(
                theSearchParams.ClientsToSearch.Where(
                    x => 
                    (theSearchParams.AgeRanges[1] >= 0 ? x.AgeRange1 == theSearchParams.AgeRanges[1] : true) &&
                    (theSearchParams.AgeRanges[2] >= 0 ? x.AgeRange2 == theSearchParams.AgeRanges[2] : true) &&
                    (theSearchParams.AgeRanges[3] >= 0 ? x.AgeRange3 == theSearchParams.AgeRanges[3] : true) &&
                    (theSearchParams.AgeRanges[4] >= 0 ? x.AgeRange4 == theSearchParams.AgeRanges[4] : true)
                    )
                );

            return theResults;
        }

        /// <summary>
        /// Gender IDs used here: 0 is kept when neither Male nor Female is ticked, 1 for Male and 2
        /// for Female. FilterByGenderAll wins over the other flags and returns the caller's list
        /// itself. When both Male and Female are set, the result holds all males first, then all
        /// females; a client can't be added twice because each has a single GenderID.
        /// </summary>
        public List<ClientModelExtended> SearchByGender(ClientSearchHelperParams theSearchParams)
        {
            // If the all gender filter is checked, then just return everything
            if (theSearchParams.FilterByGenderAll) { return theSearchParams.ClientsToSearch; }
            // If male and female are not selected, only pass in those with a gender ID of 0
            else if (!theSearchParams.FilterByMale && !theSearchParams.FilterByFemale) { return theSearchParams.ClientsToSearch.Where(x => x.GenderID == 0).ToList(); }

            // Create list to contain results
            List<ClientModelExtended> theResults = new List<ClientModelExtended>();

            // Add the male filters if checked
            if (theSearchParams.FilterByMale)
            {
                // Get results where gender is 1
                theResults.AddRange(theSearchParams.ClientsToSearch.Where(x => x.GenderID == 1));
            }

            // Add the Female filters if checked
            if (theSearchParams.FilterByFemale)
            {
                // Get results where gender is 2
                theResults.AddRange(theSearchParams.ClientsToSearch.Where(x => x.GenderID == 2));
            }


            return theResults;
        }

        /// <summary>
        /// Filters by a category label such as "Is Veteran" rather than by a property key. A null
        /// text becomes empty, so the Client Type search can lowercase it. An empty text there
        /// matches every client, because Contains("") is true. An unknown or null category returns
        /// the caller's list unchanged.
        /// </summary>
        public List<ClientModelExtended> SearchByOther(ClientSearchHelperParams theSearchParams)
        {
            // Set the vars
            this.mySearchKey = theSearchParams.OtherFilterCategory;
            this.mySearchText = theSearchParams.SearchText ?? string.Empty;
            // The yes/no categories keep clients whose flag equals this value exactly, so false
            // picks clients without the flag rather than turning the filter off.
            this.mySearchBool = theSearchParams.OtherFilterValue;
            this.myClientsToSearch = theSearchParams.ClientsToSearch;

            // Return the proper search results
            switch (theSearchParams.OtherFilterCategory)
            {
                // Unlike the Search keys, these labels contain spaces and must match exactly.
                // "Client Type" lowercases both the text and the field, so this one match ignores
                // case.
                case "Client Type":
                    return SearchByClientType();
                case "Is On Disability":
                    return SearchByIsOnDisability();
                case "Is Veteran":
                    return SearchByIsVeteran();
                case "Using Church Mailing":
                    return SearchByUsingChurchMailing();
                case "Has Housing":
                    return SearchByHasHousing();
                case "Has Employment":
                    return SearchByHasEmployment();
                case "Is In Rehab":
                    return SearchByIsInRehab();
                case "Currently Incarcerated":
                    return SearchByCurrentlyIncarcerated();
                case "Needs Transportation":
                    return SearchByNeedsTransportation();
                case "Is On Food Stamps":
                    return SearchByIsOnFoodStamps();
                case "Is On Medicaid":
                    return SearchByIsOnMedicaid();
                case "Is Registered For SWSN":
                    return SearchByIsSWSNRegistered();
                case "Is Deceased":
                    return SearchByIsDeceased();
                case "Is Deleted":
                    return SearchByIsDeleted();
                default:
                    return theSearchParams.ClientsToSearch;

            }
        }

        /// <summary>
        /// Keeps clients who completed the checked orientation kinds. It reads the "All",
        /// "Standard" and "Covid" entries of OrientationFilters. A null map or "All" returns the
        /// caller's list itself; with neither Standard nor Covid ticked the result is empty.
        /// </summary>
        public List<ClientModelExtended> SearchByOrientationCompleted(ClientSearchHelperParams theSearchParams)
        {
            // Set the vars
            this.myClientsToSearch = theSearchParams.ClientsToSearch;

            // If the orientation filters are null or all the options are selected, then just return the search results;otherwise filter accordingly
            if (theSearchParams.OrientationFilters == null || theSearchParams.OrientationFilters["All"]) { return theSearchParams.ClientsToSearch; }

            // Create list to contain results
            List<ClientModelExtended> theResults = new List<ClientModelExtended>();

            // Add the standard orientation if checked
            if (theSearchParams.OrientationFilters["Standard"])
            {
                // Standard matches are added first, so they come before Covid-only matches in the
                // result.
                theResults.AddRange(theSearchParams.ClientsToSearch.Where(x => x.StandardOrientationCompleted));
            }

            // Add the covid orientation if checked
            if (theSearchParams.OrientationFilters["Covid"])
            {
                theResults.AddRange(theSearchParams.ClientsToSearch.Where(x => x.CovidOrientationCompleted));
            }

            // With both kinds ticked, a client who did both is added twice. Distinct then keeps
            // the first copy, using the model's equality, and so keeps the Standard-first order.
            return theResults.Distinct().ToList();
        }

        /// <summary>
        /// DateRangFilterCategory picks which date is checked against FromDate and ToDate, using
        /// the IsWithinDateRange extension. An unknown or null category returns the caller's list
        /// unchanged.
        /// </summary>
        public List<ClientModelExtended> SearchByDataRange(ClientSearchHelperParams theSearchParams)
        {
            // Return the proper search results
            switch (theSearchParams.DateRangFilterCategory)
            {
                case "Birthdate":
                    return theSearchParams.ClientsToSearch.Where(x => x.Birthdate.IsWithinDateRange(theSearchParams.FromDate, theSearchParams.ToDate)).ToList();
                case "Orientation Date":
                    return theSearchParams.ClientsToSearch.Where(x => x.OrientationCompleted.IsWithinDateRange(theSearchParams.FromDate, theSearchParams.ToDate)).ToList();
                case "Create Date":
                    return theSearchParams.ClientsToSearch.Where(x => x.CreateDate.IsWithinDateRange(theSearchParams.FromDate, theSearchParams.ToDate)).ToList();
                default:
                    return theSearchParams.ClientsToSearch;
            }
            
        }

        #endregion

        #region Delegate Methods

        #region Single Searches

        /// <summary>
        /// The text searches skip clients whose field is null or empty, then test whether the
        /// lowercased field contains mySearchText. An empty text therefore returns every client
        /// that has a value in that field, and a field "Yes" matches text "ye" but not "Ye".
        /// </summary>
        private List<ClientModelExtended> SearchByIsCheckedIn()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.IsCheckedInFormatted) && x.IsCheckedInFormatted.ToLower().Contains(mySearchText)).ToList();
        }
        /// <summary>
        /// Search routes the "IsDeleted" key here; it filters on IsDeletedFormatted with the same
        /// substring rule.
        /// </summary>
        private List<ClientModelExtended> SearchByDeletedFormatted()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.IsDeletedFormatted) && x.IsDeletedFormatted.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByClientID()
        {
            int ClientID;
            if (!int.TryParse(mySearchText, out ClientID))
                return new List<ClientModelExtended>();
            return myClientsToSearch.Where(x => x.ClientID == ClientID || x.ClientID.ToString().Contains(ClientID.ToString())).ToList();
        }
        /// <summary>
        /// "FullName" is matched against FullClientIdentifier rather than against the separate name
        /// fields joined together.
        /// </summary>
        private List<ClientModelExtended> SearchByFullName()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.FullClientIdentifier) && x.FullClientIdentifier.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByFirstName()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.FirstName) && x.FirstName.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByMiddleName()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.MiddleName) && x.MiddleName.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByLastName()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.LastName) && x.LastName.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByNickname()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.Nickname) && x.Nickname.ToLower().Contains(mySearchText)).ToList();
        }
        /// <summary>
        /// Matches on the formatted birthdate text, so the typed fragment must appear in exactly
        /// that format to match.
        /// </summary>
        private List<ClientModelExtended> SearchByBirthdateFormatted()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.BirthdateFormatted) && x.BirthdateFormatted.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByFullAddress()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.FullAddress) && x.FullAddress.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByAddressLine1()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.AddressLine1) && x.AddressLine1.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByAddressLine2()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.AddressLine2) && x.AddressLine2.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByCity()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.City) && x.City.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByState()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.State) && x.State.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByZip()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.Zip) && x.Zip.ToLower().Contains(mySearchText)).ToList();
        }
        /// <summary>
        /// Phone numbers are matched as stored text, so digits only match when typed in the same
        /// grouping and punctuation that the stored value uses.
        /// </summary>
        private List<ClientModelExtended> SearchByPhoneNumber1()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.PhoneNumber1) && x.PhoneNumber1.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByPhoneNumber2()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.PhoneNumber2) && x.PhoneNumber2.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByOrientationCompletedFormatted()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.OrientationCompletedFormatted) && x.OrientationCompletedFormatted.ToLower().Contains(mySearchText)).ToList();
        }
        #endregion

        #region Boolean Searches
        /// <summary>
        /// Only SearchByOther calls this. It lowercases both sides, and since the text was
        /// null-coalesced to empty, a blank search keeps every client.
        /// </summary>
        private List<ClientModelExtended> SearchByClientType()
        {
            return myClientsToSearch.Where(x => x.ClientType.ToLower().Contains(mySearchText.ToLower())).ToList();
        }
        /// <summary>
        /// The plain yes/no methods below compare a flag to mySearchBool, and only SearchByOther
        /// sets that field. The Formatted twins use the text rule and are what Search reaches.
        /// </summary>
        private List<ClientModelExtended> SearchByIsOnDisability()
        {
            return myClientsToSearch.Where(x => x.IsOnDisability == mySearchBool).ToList();
        }
        private List<ClientModelExtended> SearchByIsOnDisabilityFormatted()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.IsOnDisabilityFormatted) && x.IsOnDisabilityFormatted.ToLower().Contains(mySearchText)).ToList();
        }

        private List<ClientModelExtended> SearchByIsVeteran()
        {
            return myClientsToSearch.Where(x => x.IsVeteran == mySearchBool).ToList();
        }
        private List<ClientModelExtended> SearchByIsVeteranFormatted()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.IsVeteranFormatted) && x.IsVeteranFormatted.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByUsingChurchMailing()
        {
            return myClientsToSearch.Where(x => x.UsingChurchMailing == mySearchBool).ToList();
        }
        private List<ClientModelExtended> SearchByUsingChurchMailingFormatted()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.UsingChurchMailingFormatted) && x.UsingChurchMailingFormatted.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByHasHousing()
        {
            return myClientsToSearch.Where(x => x.HasHousing == mySearchBool).ToList();
        }
        private List<ClientModelExtended> SearchByHasHousingFormatted()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.HasHousingFormatted) && x.HasHousingFormatted.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByHasEmployment()
        {
            return myClientsToSearch.Where(x => x.HasEmployment == mySearchBool).ToList();
        }
        private List<ClientModelExtended> SearchByHasEmploymentFormatted()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.HasEmploymentFormatted) && x.HasEmploymentFormatted.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByIsInRehab()
        {
            return myClientsToSearch.Where(x => x.IsInRehab == mySearchBool).ToList();
        }
        private List<ClientModelExtended> SearchByIsInRehabFormatted()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.IsInRehabFormatted) && x.IsInRehabFormatted.ToLower().Contains(mySearchText)).ToList();
        }
        /// <summary>
        /// Search has no key for this flag; it is reached only through the "Currently Incarcerated"
        /// label in SearchByOther.
        /// </summary>
        private List<ClientModelExtended> SearchByCurrentlyIncarcerated()
        {
            return myClientsToSearch.Where(x => x.CurrentlyIncarcerated == mySearchBool).ToList();
        }
        private List<ClientModelExtended> SearchByCurrentlyIncarceratedFormatted()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.CurrentlyIncarceratedFormatted) && x.CurrentlyIncarceratedFormatted.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByNeedsTransportation()
        {
            return myClientsToSearch.Where(x => x.NeedsTransportation == mySearchBool).ToList();
        }
        private List<ClientModelExtended> SearchByNeedsTransportationFormatted()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.NeedsTransportationFormatted) && x.NeedsTransportationFormatted.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByIsOnMedicaid()
        {
            return myClientsToSearch.Where(x => x.IsOnMedicaid == mySearchBool).ToList();
        }
        private List<ClientModelExtended> SearchByIsOnMedicaidFormatted()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.IsOnMedicaidFormatted) && x.IsOnMedicaidFormatted.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByIsOnFoodStamps()
        {
            return myClientsToSearch.Where(x => x.IsOnFoodStamps == mySearchBool).ToList();
        }
        private List<ClientModelExtended> SearchByIsOnFoodStampsFormatted()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.IsOnFoodStampsFormatted) && x.IsOnFoodStampsFormatted.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByIsSWSNRegistered()
        {
            return myClientsToSearch.Where(x => x.IsSWSNRegistered == mySearchBool).ToList();
        }
        private List<ClientModelExtended> SearchByIsSWSNRegisteredFormatted()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.IsSWSNRegisteredFormatted) && x.IsSWSNRegisteredFormatted.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByIsDeceased()
        {
            return myClientsToSearch.Where(x => x.IsDeceased == mySearchBool).ToList();
        }
        private List<ClientModelExtended> SearchByIsDeceasedFormatted()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.IsDeceasedFormatted) && x.IsDeceasedFormatted.ToLower().Contains(mySearchText)).ToList();
        }
        private List<ClientModelExtended> SearchByIsDeleted()
        {
            return myClientsToSearch.Where(x => x.IsDeleted == mySearchBool).ToList();
        }
        private List<ClientModelExtended> SearchByIsDeletedFormatted()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.IsDeletedFormatted) && x.IsDeletedFormatted.ToLower().Contains(mySearchText)).ToList();
        }

        /// <summary>
        /// Text that does not parse leaves count at 0, so "abc" or an empty text keeps clients with
        /// no warnings. A positive count is a lower bound: "2" keeps clients with 2, 3 or more. A
        /// negative count such as "-1" is not zero, so it keeps every client whose count is at
        /// least -1.
        /// </summary>
        private List<ClientModelExtended> SearchByVerbalWarningCount()
        {
            int count;
            int.TryParse(mySearchText, out count);
            return myClientsToSearch.Where(x => count == 0 ? x.VerbalWarningCount == 0 : (x.VerbalWarningCount >= count)).ToList();
        }

        /// <summary>
        /// Same substring rule on the formatted create date; SearchByDataRange with "Create Date"
        /// filters by actual dates.
        /// </summary>
        private List<ClientModelExtended> SearchByCreateDateFormatted()
        {
            return myClientsToSearch.Where(x => !string.IsNullOrEmpty(x.CreateDateFormatted) && x.CreateDateFormatted.ToLower().Contains(mySearchText)).ToList();
        }

        #endregion

		#endregion


	}
}
