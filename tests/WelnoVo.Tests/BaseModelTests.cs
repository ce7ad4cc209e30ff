using System;
using WelnoVo.Model;
using Xunit;

namespace WelnoVo.Tests
{
    public class BaseModelTests
    {
        [Fact]
        public void CopyHasNoChangesUntilADisplayedPropertyChanges()
        {
            var theOriginal = new VolunteerModel { VolunteerID = 3, FirstName = "Ann", LastName = "Baker", IsPaidWorker = true, CreateDate = new DateTime(2022, 1, 2) };
            var theCopy = new VolunteerModel(theOriginal);

            Assert.False(theCopy.HasChanges(theOriginal));

            theCopy.LastName = "Stone";

            Assert.True(theCopy.HasChanges(theOriginal));
        }

        [Fact]
        public void ClientCopyTakesTheClientsDataButNotItsScreenState()
        {
            var theClient = new ClientModelExtended { ClientID = 7, FirstName = "Ann", Birthdate = new DateTime(1980, 2, 3), IsBanned = true, IsCheckedIn = true, UnreadMessageCount = 2 };

            var theCopy = new ClientModelExtended(theClient);

            Assert.Equal(7, theCopy.ClientID);
            Assert.Equal("Ann", theCopy.FirstName);
            Assert.Equal(theClient.Birthdate, theCopy.Birthdate);
            Assert.False(theCopy.IsBanned);
            Assert.False(theCopy.IsCheckedIn);
            Assert.Equal(0, theCopy.UnreadMessageCount);
        }
    }
}
