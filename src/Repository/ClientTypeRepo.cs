/*
 * Returns the client type list, fetched through SystemDataController or, when App.UseTestData is
 * true at call time, built as a fixed set of four entries. Access goes through the lazily created
 * Instance, and GetAllAsync re-checks the flag on every call.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelnoVo.Repository
{
    public class ClientTypeRepo : IAmAnAwesomeRepo<ClientTypeModel>
    {
        #region Singleton

        /// <summary>
        /// Lazy in its default mode builds the instance once, even if several threads access it
        /// first at the same time.
        /// </summary>
        static Lazy<ClientTypeRepo> myInstance = new Lazy<ClientTypeRepo>(() =>
                                                                                          new ClientTypeRepo());

        public static ClientTypeRepo Instance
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
        public async Task<List<ClientTypeModel>> GetAllAsync()
        {
            if (App.UseTestData)
                return await GetAllTestAsync();
            else
                return await SystemDataController.Instance.GetAllClientTypesAsync().ConfigureAwait(false);
        }

        private async Task<List<ClientTypeModel>> GetAllTestAsync()
        {
            return await Task.Factory.StartNew(() =>
            {
                // The test list is a literal with IDs 1 to 4 in order: Day Shelter, Volunteer,
                // User and Food Bank. A new list is made on each call, so a caller that changes
                // the returned list does not affect later results.
                return new List<ClientTypeModel>
                {
                    new ClientTypeModel
                    {
                        ClientTypeID = 1,
                        Description  = "Day Shelter"
                    },

                    new ClientTypeModel
                    {
                        ClientTypeID = 2,
                        Description  = "Volunteer"
                    },

                    new ClientTypeModel
                    {
                        ClientTypeID = 3,
                        Description  = "User"
                    },

                    new ClientTypeModel
                    {
                        ClientTypeID = 4,
                        Description  = "Food Bank"
                    }
                };
            });
        }

        #endregion Methods
    }
}
