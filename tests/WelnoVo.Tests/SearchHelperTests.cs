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
        [Fact]
        public void VolunteerSearchByNameUsesTheGivenKeyTextAndItems()
        {
            var theVolunteers = new List<VolunteerModel>
            {
                new VolunteerModel { VolunteerID = 1, FirstName = "Ann", LastName = "Baker" },
                new VolunteerModel { VolunteerID = 2, FirstName = "Bob", LastName = "Stone" }
            };

            var theFound = new SearchVolunteerHelper().Search("LastName", "sto", theVolunteers).ToList();

            Assert.Equal(2, Assert.Single(theFound).VolunteerID);
        }
    }
}
