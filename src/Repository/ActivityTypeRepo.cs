/*
 * Returns the activity type list, read through SystemDataController or, when App.UseTestData is
 * true at call time, made in memory with one entry per ActivityTypes value. The class is reached
 * through the lazily created Instance, whose GetAllAsync picks the source and awaits it.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Enums;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelnoVo.Repository
{
    public class ActivityTypeRepo : IAmAnAwesomeRepo<ActivityTypeModel>
    {
        #region Singleton

        static Lazy<ActivityTypeRepo> myInstance = new Lazy<ActivityTypeRepo>(() =>
                                                                                          new ActivityTypeRepo());

        public static ActivityTypeRepo Instance
        {
            get
            {
                return myInstance.Value;
            }
        }

        #endregion Singleton


        #region Constructor

        #endregion Constructor

        #region Methods
        public async Task<List<ActivityTypeModel>> GetAllAsync()
        {
            if (App.UseTestData)
                return await GetAllTestAsync();
            else
                return await SystemDataController.Instance.GetAllActivityTypesAsync().ConfigureAwait(false);
        }

        private async Task<List<ActivityTypeModel>> GetAllTestAsync()
        {
            return await Task.Factory.StartNew(() =>
            {
                var theActivityTypes = new List<ActivityTypeModel>();

                // Enum.GetValues yields the members ordered by their numeric value, so the test
                // list comes out sorted by ActivityTypeID. The description interpolates the member
                // name, so a member named X gives "Test X". The unboxing cast to int succeeds only
                // when the enum's underlying type is int.
                foreach (var theActivityType in Enum.GetValues(typeof(ActivityTypes)))
                {
                    theActivityTypes.Add
                    (
                        new ActivityTypeModel
                        {
                            ActivityTypeID = (int)theActivityType,
                            Description    = $"Test {theActivityType}"
                        }
                    );
                }

                return theActivityTypes;
            });
        }

        #endregion Methods
    }
}
