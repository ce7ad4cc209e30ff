using System;
using WelnoVo.Model;
using Xunit;

namespace WelnoVo.Tests
{
    public class VolunteerJobTests
    {
        [Fact]
        public void AnOpenTimeClockEntryCountsUpToNowAndAClosedOneUpToItsTimeOut()
        {
            var theTimeIn = DateTime.Now.AddHours(-3);
            var theClosed = new VolunteerTimeClockModel { TimeIn = theTimeIn, TimeOut = theTimeIn.AddHours(2) };
            var theOpen = new VolunteerTimeClockModel { TimeIn = theTimeIn };
            var theOpenAtMinValue = new VolunteerTimeClockModel { TimeIn = theTimeIn, TimeOut = DateTime.MinValue };

            Assert.Equal(TimeSpan.FromHours(2), theClosed.Duration);
            Assert.Equal("00.02:00", theClosed.DurationFormatted);
            Assert.True(theClosed.IsPunchedOut);
            Assert.InRange(theOpen.Duration.Value.TotalHours, 2.99, 3.01);
            Assert.False(theOpen.IsPunchedOut);
            Assert.InRange(theOpenAtMinValue.Duration.Value.TotalHours, 2.99, 3.01);
            Assert.False(theOpenAtMinValue.IsPunchedOut);
        }

        [Fact]
        public void AnEditedCopyShowsItsChangesWhileTheAuditTextHidesPasswordsAndPins()
        {
            var theVolunteer = new VolunteerModel { VolunteerID = 4, FirstName = "Ann", LastName = "Baker", Password = "abcd1234" };
            var theCopy = new VolunteerModel(theVolunteer);
            var theUser = new UserModel { UserID = 2, FirstName = "Bob", Pin = "9876" };

            Assert.True(theCopy.NonHashEquals(theVolunteer));
            theCopy.FirstName = "Anna";
            Assert.False(theCopy.NonHashEquals(theVolunteer));
            Assert.False(new UserModel(theUser) { IsAdmin = true }.NonHashEquals(theUser));

            Assert.DoesNotContain("abcd1234", theVolunteer.ToString());
            Assert.DoesNotContain("9876", theUser.ToString());
        }
    }
}
