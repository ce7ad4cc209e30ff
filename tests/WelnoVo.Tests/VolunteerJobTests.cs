/*
 * Checks how a time clock entry's duration is worked out and formatted, and that ToString of a
 * volunteer or a user leaves out their password or PIN.
 */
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
            // Three hours ago, so the open entry, which runs up to now, lasts about 3 hours; the
            // 0.01-hour margin allows for time passing during the test.
            var theTimeIn = DateTime.Now.AddHours(-3);
            var theClosed = new VolunteerTimeClockModel { TimeIn = theTimeIn, TimeOut = theTimeIn.AddHours(2) };
            var theOpen = new VolunteerTimeClockModel { TimeIn = theTimeIn };

            // Two hours formatted as days.hours:minutes gives "00.02:00".
            Assert.Equal("00.02:00", theClosed.DurationFormatted);
            Assert.InRange(theOpen.Duration.Value.TotalHours, 2.99, 3.01);
        }

        [Fact]
        public void TheAuditTextOfAVolunteerOrAUserHidesTheirPasswordAndPin()
        {
            var theVolunteer = new VolunteerModel { VolunteerID = 4, FirstName = "Ann", Password = "abcd1234" };
            var theUser = new UserModel { UserID = 2, FirstName = "Bob", Pin = "9876" };

            Assert.DoesNotContain("abcd1234", theVolunteer.ToString());
            Assert.DoesNotContain("9876", theUser.ToString());
        }
    }
}
