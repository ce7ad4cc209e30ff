/*
 * Checks the search helpers for clients, volunteers and time clock entries. Search takes a key
 * naming the field, the typed text and the items. It matches part of a value and ignores case, as
 * the "sun" and "sto" cases show. SearchByDataRange keeps items whose chosen date lies between
 * FromDate and ToDate. The filter methods narrow the items in a params object, and the orientation
 * filter must list a client who matches several ticked kinds only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelnoVo.Common.CustomParams;
using WelnoVo.Common.Helpers;
using WelnoVo.Model;
using Xunit;

namespace WelnoVo.Tests
{
    public class SearchHelperTests
    {
        /// <summary>
        /// Shared by several tests, none of which changes it. Only Ann has an AddressLine2, which
        /// the FullAddress case searches.
        /// </summary>
        private static readonly List<ClientModelExtended> myClients = new List<ClientModelExtended>
        {
            new ClientModelExtended { ClientID = 7, FirstName = "Ann", LastName = "Baker", Nickname = "Sunny", AddressLine1 = "1 Elm St", AddressLine2 = "Apt 2" },
            new ClientModelExtended { ClientID = 12, FirstName = "Bob", LastName = "Stone", Nickname = "Rocky", AddressLine1 = "9 Oak Rd" }
        };

        /// <summary>
        /// Each case gives the key, the text and the single client ID expected. "bob stone" matches
        /// the first and last name together, "sun" is part of Sunny, and "apt 2" is Ann's second
        /// address line.
        /// </summary>
        [Theory]
        [InlineData("ClientID", "7", 7)]
        [InlineData("FullName", "bob stone", 12)]
        [InlineData("Nickname", "sun", 7)]
        [InlineData("FullAddress", "apt 2", 7)]
        public void ClientSearchFindsTheClientByTheGivenKey(string theKey, string theText, int theClientID)
        {
            var theFound = new SearchClientHelper().Search(theKey, theText, myClients).ToList();

            Assert.Equal(theClientID, Assert.Single(theFound).ClientID);
        }

        [Fact]
        public void ClientSearchByAnUnknownKeyFindsNothing()
        {
            // ShoeSize names no field, so the result is expected to be empty, with no exception
            // thrown and not the whole list.
            Assert.Empty(new SearchClientHelper().Search("ShoeSize", "7", myClients));
        }

        [Fact]
        public void VolunteerSearchByNameUsesTheGivenKeyTextAndItems()
        {
            var theVolunteers = new List<VolunteerModel>
            {
                new VolunteerModel { VolunteerID = 1, FirstName = "Ann", LastName = "Baker" },
                new VolunteerModel { VolunteerID = 2, FirstName = "Bob", LastName = "Stone" }
            };

            // "sto" matched against LastName finds only Stone.
            var theFound = new SearchVolunteerHelper().Search("LastName", "sto", theVolunteers).ToList();

            Assert.Equal(2, Assert.Single(theFound).VolunteerID);
        }

        [Fact]
        public void VolunteerBirthdateRangeKeepsThoseBornInsideAndLeavesOutThoseWithoutABirthdate()
        {
            // DateRangFilterCategory picks which date of each item is compared; the property name
            // is spelled the way the params type declares it.
            var theParams = new SearchHelperParams<VolunteerModel>
            {
                DateRangFilterCategory = "Birthdate",
                FromDate = new DateTime(1980, 1, 1),
                ToDate = new DateTime(1989, 12, 31),
                ItemsToSearch = new List<VolunteerModel>
                {
                    new VolunteerModel { VolunteerID = 1, Birthdate = new DateTime(1985, 6, 1) },
                    new VolunteerModel { VolunteerID = 2, Birthdate = new DateTime(1995, 6, 1) },
                    new VolunteerModel { VolunteerID = 3 }
                }
            };

            // Only 1985 lies inside 1980-01-01 to 1989-12-31, since 1995 is after ToDate.
            // Volunteer 3 has no Birthdate and is left out.
            Assert.Equal(1, Assert.Single(new SearchVolunteerHelper().SearchByDataRange(theParams)).VolunteerID);
        }

        [Fact]
        public void VolunteerPaidWorkerFiltersKeepOnlyTheAskedKind()
        {
            var theHelper = new SearchVolunteerHelper();
            var theParams = new SearchHelperParams<VolunteerModel>
            {
                ItemsToSearch = new List<VolunteerModel>
                {
                    new VolunteerModel { VolunteerID = 1, IsPaidWorker = true },
                    new VolunteerModel { VolunteerID = 2 }
                }
            };

            // Both filters read the same params object, so the second assert holds only if the
            // first filter leaves ItemsToSearch as it was.
            Assert.Equal(1, Assert.Single(theHelper.FilterByIsPaidWorkerYes(theParams)).VolunteerID);
            Assert.Equal(2, Assert.Single(theHelper.FilterByIsPaidWorkerNo(theParams)).VolunteerID);
        }

        [Fact]
        public void TimeClockEntrySearchByIdOrNameMatchesTheVolunteerIdentifier()
        {
            var theEntries = new List<VolunteerTimeClockModel>
            {
                new VolunteerTimeClockModel { TimeClockID = 1, VolunteerID = 4, FirstName = "Ann", LastName = "Baker" },
                new VolunteerTimeClockModel { TimeClockID = 2, VolunteerID = 5, FirstName = "Bob", LastName = "Stone" }
            };

            // The text "5 bob" is expected to match entry 2 through its VolunteerID 5 and its
            // first name Bob, while entry 1 has neither.
            var theFound = new SearchVolunteerTimeClockEntryHelper().Search("ID Or Name", "5 bob", theEntries).ToList();

            Assert.Equal(2, Assert.Single(theFound).TimeClockID);
        }

        [Fact]
        public void TimeClockEntryRangeOverAllDatesKeepsAnEntryWithAnyOfItsDatesInside()
        {
            var theDay = new DateTime(2024, 3, 10);
            // With the category "All", an entry is kept if its TimeIn, TimeOut or CreateDate falls
            // in the range from the 10th to the 11th.
            var theParams = new SearchHelperParams<VolunteerTimeClockModel>
            {
                DateRangFilterCategory = "All",
                FromDate = theDay,
                ToDate = theDay.AddDays(1),
                ItemsToSearch = new List<VolunteerTimeClockModel>
                {
                    new VolunteerTimeClockModel { TimeClockID = 1, TimeIn = theDay.AddHours(9), CreateDate = theDay.AddHours(9) },
                    new VolunteerTimeClockModel { TimeClockID = 2, TimeIn = theDay.AddDays(-1), TimeOut = theDay.AddHours(1), CreateDate = theDay.AddDays(-1) },
                    new VolunteerTimeClockModel { TimeClockID = 3, TimeIn = theDay.AddDays(-5), TimeOut = theDay.AddDays(-5), CreateDate = theDay.AddDays(-5) }
                }
            };

            var theFound = new SearchVolunteerTimeClockEntryHelper().SearchByDataRange(theParams);

            Assert.Equal(new[] { 1, 2 }, theFound.Select(x => x.TimeClockID));
        }

        [Fact]
        public void ClientTypeFilterOnAFreshHelperUsesTheGivenText()
        {
            // Both clients are expected back for "CLIENT" from a helper that has run no earlier
            // search, so the filter must take its text from these params.
            var theParams = new ClientSearchHelperParams { OtherFilterCategory = "Client Type", SearchText = "CLIENT", ClientsToSearch = myClients };

            Assert.Equal(new[] { 7, 12 }, new SearchClientHelper().SearchByOther(theParams).Select(x => x.ClientID));
        }

        [Fact]
        public void ClientWithBothOrientationsIsListedOnceWhenBothAreAskedFor()
        {
            var theParams = new ClientSearchHelperParams
            {
                OrientationFilters = new Dictionary<string, bool> { { "All", false }, { "Standard", true }, { "Covid", true } },
                ClientsToSearch = new List<ClientModelExtended>
                {
                    new ClientModelExtended { ClientID = 7, OrientationCompleted = new DateTime(2023, 1, 5), CovidOrientationDate = new DateTime(2023, 2, 5) },
                    new ClientModelExtended { ClientID = 12 }
                }
            };

            // Client 7 has both dates and matches both ticked filters, yet must appear only once.
            // Client 12 has neither date.
            Assert.Equal(7, Assert.Single(new SearchClientHelper().SearchByOrientationCompleted(theParams)).ClientID);
        }
    }
}
