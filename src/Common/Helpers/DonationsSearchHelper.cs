/*
 * Filters a list of donations down to those whose text, type description or type sub-description
 * contains the search text, returning a new list and leaving the input untouched.
 */
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Model;
using System.Collections.Generic;
using System.Linq;

namespace WelnoVo.Common.Helpers
{
    public class DonationsSearchHelper
    {
        public static List<DonationModel> GetSearchResults(List<DonationModel> theDonationsToSearch, string theDonationsSearchText)
        {
            // Each candidate is lowercased before the check, but the search text is used as given,
            // so it must already be lowercase for mixed-case matches to be found.
            return theDonationsToSearch.Where(
                                                x => x.ToString().ToLower().Contains(theDonationsSearchText) ||
                                                     x.GetDonationTypeDescription().ToLower().Contains(theDonationsSearchText) ||
                                                     x.GetDonationTypeSubDescription().ToLower().Contains(theDonationsSearchText)
                                               ).ToList();
                    
        }
    }
}
