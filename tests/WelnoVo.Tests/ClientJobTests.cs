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
