/*
 * Returns event types, fetched through SystemDataController or, when App.UseTestData holds at call
 * time, taken from a fixed test set of six entries. The test entries use IDs 1 to 6 but are listed
 * in the order 3, 6, 5, 2, 4, 1. Callers that need a given type must look it up by EventTypeID
 * rather than rely on its position. Access goes through the lazily created Instance.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelnoVo.Repository
{
    public class EventTypeRepo : IAmAnAwesomeRepo<EventTypeModel>
    {
        #region Singleton

        static Lazy<EventTypeRepo> myInstance = new Lazy<EventTypeRepo>(() =>
                                                                                          new EventTypeRepo());

        public static EventTypeRepo Instance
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
        /// <summary>
        /// The flag is read on every call, so each call takes its source from the current setting.
        /// </summary>
        public async Task<List<EventTypeModel>> GetAllAsync()
        {
            if (App.UseTestData)
                return await GetAllTestAsync();
            else
                return await SystemDataController.Instance.GetAllEventTypesAsync().ConfigureAwait(false);
        }

        private async Task<List<EventTypeModel>> GetAllTestAsync()
        {
            return await Task.Factory.StartNew(() =>
            {
                // A new list is built on each call. Entries keep the literal order written here,
                // not ID order, so the first element is ID 3, "Test Action Event", and the last is
                // ID 1.
                return new List<EventTypeModel>
                {
                    new EventTypeModel
                    {
                        EventTypeID = 3,
                        Description ="Test Action Event"
                    },

                    new EventTypeModel
                    {
                        EventTypeID = 6,
                        Description = "Test Note Event"
                    },

                    new EventTypeModel
                    {
                        EventTypeID = 5,
                        Description = "Test Check In Event"
                    },

                    new EventTypeModel
                    {
                        EventTypeID = 2,
                        Description = "Test Service Event"
                    },

                    new EventTypeModel
                    {
                        EventTypeID = 4,
                        Description = "Test General Event"
                    },

                    new EventTypeModel
                    {
                        EventTypeID = 1,
                        Description = "Test System Event"
                    }
                };
            });
        }

        #endregion Methods
    }
}
