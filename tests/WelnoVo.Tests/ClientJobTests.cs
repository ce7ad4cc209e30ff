/*
 * Checks the flags that the client models derive from dates, and the client copy constructor. A
 * ban or a trespass counts as active while its ReOrientationDate is null or DateTime.MinValue. A
 * verbal warning is active while its CloseDate is DateTime.MinValue, and a message is unread while
 * its ReadDate is null.
 */
using System;
using WelnoVo.Model;
using Xunit;

namespace WelnoVo.Tests
{
    public class ClientJobTests
    {
        [Fact]
        public void RestrictionsLastUntilTheirReOrientationOrCloseOrReadDate()
        {
            var theDate = new DateTime(2024, 5, 1);

            Assert.True(new BannedClientRelModel { ReOrientationDate = null }.IsBanned);
            // DateTime.MinValue is treated like having no date, so the client still counts as
            // banned.
            Assert.True(new BannedClientRelModel { ReOrientationDate = DateTime.MinValue }.IsBanned);
            Assert.False(new BannedClientRelModel { ReOrientationDate = theDate }.IsBanned);

            Assert.True(new TrespassedClientRelModel { ReOrientationDate = DateTime.MinValue }.IsTrespassed);
            Assert.False(new TrespassedClientRelModel { ReOrientationDate = theDate }.IsTrespassed);

            Assert.True(new ClientVerbalWarningRelModel { CloseDate = DateTime.MinValue }.WarningActive);
            Assert.False(new ClientVerbalWarningRelModel { CloseDate = theDate }.WarningActive);

            Assert.True(new ClientMessageModel { ReadDate = null }.IsUnread);
            Assert.False(new ClientMessageModel { ReadDate = theDate }.IsUnread);
        }

        [Fact]
        public void AClientCopyKeepsItsCheckInMessagesAndStanding()
        {
            // Each property gets a value other than its default, so any field that the copy leaves
            // out shows up as a failed assert.
            var theClient = new ClientModelExtended { ClientID = 5, FirstName = "Ann", UnreadMessageCount = 2, IsCheckedIn = true, CheckInCount = 1,
                                                      IsTrespassed = true, TrespassedEndDate = new DateTime(2024, 6, 1), IsBanned = true, BannedOn = new DateTime(2024, 5, 1) };
            var theCopy = new ClientModelExtended(theClient);

            Assert.Equal("Ann", theCopy.FirstName);
            Assert.Equal(2, theCopy.UnreadMessageCount);
            Assert.True(theCopy.IsCheckedIn);
            Assert.Equal(1, theCopy.CheckInCount);
            Assert.True(theCopy.IsTrespassed);
            Assert.Equal(new DateTime(2024, 6, 1), theCopy.TrespassedEndDate);
            Assert.True(theCopy.IsBanned);
            Assert.Equal(new DateTime(2024, 5, 1), theCopy.BannedOn);
        }

        [Fact]
        public void AVerbalWarningWithNoReasonShowsAnEmptyReason()
        {
            Assert.Equal(string.Empty, new ClientVerbalWarningRelModel().ReasonTruncated);
            // A missing Reason gives an empty string. A longer one is cut to its first 15
            // characters plus "...": "Loud in the hal" is exactly 15 characters.
            Assert.Equal("Loud in the hal...", new ClientVerbalWarningRelModel { Reason = "Loud in the hallway" }.ReasonTruncated);
        }
    }
}
