/*
 * Checks the equality rules of the models through VolunteerModel. A copy made by the copying
 * constructor is expected to match the original through NonHashEquals until its LastName changes.
 * Equals is expected to hold only for the very same instance.
 */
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

            Assert.True(theCopy.NonHashEquals(theOriginal));

            theCopy.LastName = "Stone";

            Assert.False(theCopy.NonHashEquals(theOriginal));
        }

        [Fact]
        public void AModelEqualsItselfOnly()
        {
            var theModel = new VolunteerModel { VolunteerID = 3, FirstName = "Ann" };

            Assert.True(theModel.Equals(theModel));
            // A field-for-field copy is still a different object, so Equals is expected to return
            // false for it.
            Assert.False(theModel.Equals(new VolunteerModel(theModel)));
            Assert.False(theModel.Equals(null));
        }
    }
}
