/*
 * Checks that the display strings built by FullIdentifierReverse and FullDescriptionWithID parse
 * back into the donor ID, the donation type ID, the description and the subdescription. The
 * parsing must not be thrown off by the parentheses in the name or the colon in the
 * subdescription.
 */
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Model;
using Xunit;

namespace WelnoVo.Tests
{
    public class DonorJobTests
    {
        [Fact]
        public void TheChosenDonorAndDonationTypeGiveTheDonationTheirIDs()
        {
            var theDonor = new DonorModel { DonorID = 42, NameFirst = "Ann (Annie)", NameLast = "Baker" }.FullIdentifierReverse;
            var theType = new DonationTypeModel { DonationTypeID = 12, Description = "In Kind", SubDescription = "Food: Canned" }.FullDescriptionWithID;

            Assert.Equal(42, theDonor.GetDonorIDFromFullIdentifierReverse());
            Assert.Equal(12, theType.GetDonationTypeIDFromFullDescription());
            Assert.Equal("In Kind", theType.GetDonationDescriptionFromFullDescription());
            Assert.Equal("Food: Canned", theType.GetDonationSubDescriptionFromFullDescription());
        }
    }
}
