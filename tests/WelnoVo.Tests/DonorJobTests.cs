using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Common.Sorters;
using WelnoVo.Model;
using Xunit;

namespace WelnoVo.Tests
{
    public class DonorJobTests
    {
        [Fact]
        public void ChosenDonationTypeGivesTheDonationItsIDDescriptionAndSubDescription()
        {
            var theChoice = new DonationTypeModel { DonationTypeID = 12, Description = "In Kind", SubDescription = "Food: Canned" }.FullDescriptionWithID;

            Assert.Equal(12, theChoice.GetDonationTypeIDFromFullDescription());
            Assert.Equal("In Kind", theChoice.GetDonationDescriptionFromFullDescription());
            Assert.Equal("Food: Canned", theChoice.GetDonationSubDescriptionFromFullDescription());

            Assert.Equal("General", "3 General".GetDonationDescriptionFromFullDescription());
            Assert.Equal(string.Empty, "3 General".GetDonationSubDescriptionFromFullDescription());
            Assert.Equal(0, ((string)null).GetDonationTypeIDFromFullDescription());
        }

        [Fact]
        public void ChosenDonorGivesTheDonationItsDonorID()
        {
            Assert.Equal(42, new DonorModel { DonorID = 42, NameFirst = "Ann (Annie)", NameLast = "Baker" }.FullIdentifierReverse.GetDonorIDFromFullIdentifierReverse());
            Assert.Equal(0, new DonorModel { NameFirst = "Ann", NameLast = "Baker" }.FullIdentifierReverse.GetDonorIDFromFullIdentifierReverse());
        }

        [Fact]
        public void ChangingOnlyTheValueOfADonationCountsAsAChange()
        {
            var theDonation = new DonationModel { DonationID = 5, DonorID = 1, DonationTypeID = 2, Description = "General", SubDescription = "General", Value = 25m };
            var theCopy = new DonationModel(theDonation);

            Assert.True(theCopy.NonHashEquals(theDonation));
            theCopy.Value = 30m;
            Assert.False(theCopy.NonHashEquals(theDonation));
        }

        [Fact]
        public void DonationsReportColumnsFollowTheDonorDonationSortOrder()
        {
            var theColumns = typeof(DonorDonationModel).GetProperties().Where(x => x.GetCustomAttribute<DonorDonationSortOrder>() != null).ToList();

            theColumns.Sort(new CustomSortDonorDonations<PropertyInfo>());

            var theOrder = theColumns.Select(x => x.GetCustomAttribute<DonorDonationSortOrder>().Value).ToList();
            Assert.Equal(theOrder.OrderBy(x => x), theOrder);
            Assert.Equal(new[] { "DonorID", "NameFirst", "NameLast", "DonationID" }, theColumns.Take(4).Select(x => x.Name));
        }
    }
}
