/*
 * Supplies the activity-type to event-type relation records, taken from SystemDataController or,
 * while App.UseTestData is set, built in memory by pairing every ActivityTypes value with every
 * EventTypes value. One shared instance is created on first use of Instance. Callers reach the
 * data only through its GetAllAsync, which reads the flag anew on each call, so changing the flag
 * changes the source of the next result.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Enums;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelnoVo.Repository
{
    public class ActivityTypeEventTypeRelRepo : IAmAnAwesomeRepo<ActivityTypeEventTypeRelModel>
    {
        #region Singleton

        /// <summary>
        /// Lazy in its default mode runs the factory at most once, even when several threads read
        /// Instance for the first time together.
        /// </summary>
        static Lazy<ActivityTypeEventTypeRelRepo> myInstance = new Lazy<ActivityTypeEventTypeRelRepo>(() =>
                                                                                          new ActivityTypeEventTypeRelRepo());

        public static ActivityTypeEventTypeRelRepo Instance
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
        public async Task<List<ActivityTypeEventTypeRelModel>> GetAllAsync()
        {
            if (App.UseTestData)
                return await GetAllTestAsync();
            else
                return await SystemDataController.Instance.GetAllActivityTypeEventTypeRelsAsync().ConfigureAwait(false);
        }

        private async Task<List<ActivityTypeEventTypeRelModel>> GetAllTestAsync()
        {
            return await Task.Factory.StartNew(() =>
            {
                var theActivityTypeEventTyeRels = new List<ActivityTypeEventTypeRelModel>();

                // Declared outside both loops so IDs keep rising across activity types: with 3
                // activity values and 4 event values the rows get IDs 1 to 12, with the event type
                // changing fastest.
                int theID = 1;

                foreach (var theActivityType in Enum.GetValues(typeof(ActivityTypes)))
                {
                    foreach (var theEventType in Enum.GetValues(typeof(EventTypes)))
                    {
                        theActivityTypeEventTyeRels.Add
                        (
                            new ActivityTypeEventTypeRelModel
                            {
                                ID             = theID++,
                                ActivityTypeID = (int)theActivityType,
                                EventTypeID    = (int)theEventType,
                                IsDefault      = false                               
                            }
                        );
                    }
                }

                return theActivityTypeEventTyeRels;
            });
        }

        #endregion Methods
    }
}
