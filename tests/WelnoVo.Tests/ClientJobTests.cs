using System;
using System.Linq;
using WelnoVo.Common.Helpers;
using WelnoVo.Model;
using Xunit;

namespace WelnoVo.Tests
{
    public class ClientJobTests
    {
        [Fact]
        public void SavedCheckInIsListedOnceUnderItsClientAndAClearedClientStartsAnew()
        {
            var theHelper = ClientCheckInHelper.Instance;
            theHelper.UpdateClientCheckIns(new ActivityLogModel { ActivityLogID = 1, ClientID = 9001, Content = "first" });
            theHelper.UpdateClientCheckIns(new ActivityLogModel { ActivityLogID = 2, ClientID = 9002 });

            var theCheckIns = theHelper.UpdateClientCheckIns(new ActivityLogModel { ActivityLogID = 1, ClientID = 9001, Content = "edited" });

            Assert.Equal("edited", Assert.Single(theCheckIns).Content);

            theHelper.ClearCache(9002);
            Assert.Equal(3, Assert.Single(theHelper.UpdateClientCheckIns(new ActivityLogModel { ActivityLogID = 3, ClientID = 9002 })).ActivityLogID);
        }

        [Fact]
        public void RestrictionsLastUntilTheirReOrientationOrCloseOrReadDate()
        {
            var theDate = new DateTime(2024, 5, 1);

            Assert.True(new BannedClientRelModel { ReOrientationDate = null }.IsBanned);
            Assert.True(new BannedClientRelModel { ReOrientationDate = DateTime.MinValue }.IsBanned);
            Assert.False(new BannedClientRelModel { ReOrientationDate = theDate }.IsBanned);

            Assert.True(new TrespassedClientRelModel { ReOrientationDate = DateTime.MinValue }.IsTrespassed);
            Assert.False(new TrespassedClientRelModel { ReOrientationDate = theDate }.IsTrespassed);

            Assert.True(new ClientVerbalWarningRelModel { CloseDate = DateTime.MinValue }.WarningActive);
            Assert.False(new ClientVerbalWarningRelModel { CloseDate = theDate }.WarningActive);

            Assert.True(new ClientMessageModel { ReadDate = null }.IsUnread);
            Assert.False(new ClientMessageModel { ReadDate = theDate }.IsUnread);
        }
    }
}
