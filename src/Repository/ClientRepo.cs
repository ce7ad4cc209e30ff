/*
 * Returns client records of type ClientModelExtended through two public paths. GetAllAsync asks
 * ClientsController for the full client list, and GetAllClients_SummaryOnlyAsync asks it for the
 * summary-only list. When App.UseTestData is set at call time, both paths return the same
 * generated set of 2000 test clients, so in test mode the two cannot be told apart. The class is
 * used through its lazily created Instance.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelnoVo.Repository
{
    public class ClientRepo : IAmAnAwesomeRepo<ClientModelExtended>
    {
        #region Singleton

        static Lazy<ClientRepo> myInstance = new Lazy<ClientRepo>(() =>
                                                                                          new ClientRepo());

        public static ClientRepo Instance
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
        public async Task<List<ClientModelExtended>> GetAllAsync()
        {
            if (App.UseTestData)
                return await GetAllTestAsync();
            else
                return await ClientsController.Instance.GetClientsAsync().ConfigureAwait(false);
        }
        /// <summary>
        /// Returns the same element type as GetAllAsync; outside test mode, only the controller
        /// call differs.
        /// </summary>
        public async Task<List<ClientModelExtended>> GetAllClients_SummaryOnlyAsync()
        {
            if (App.UseTestData)
                return await GetAllTestAsync();
            else
                return await ClientsController.Instance.GetAllClients_SummaryOnly().ConfigureAwait(false);
        }

        private async Task<List<ClientModelExtended>> GetAllTestAsync()
        {
            return await Task.Factory.StartNew(() =>
            {
                var theClients = new List<ClientModelExtended>();

                // IDs run from 1 to 2000 inclusive. The names and nickname embed the ID, so client
                // 7 becomes FirstName7, LastName7 and TestNickName7.
                for (int i = 1; i <= 2000; i++)
                {
                    theClients.Add
                    (
                        new ClientModelExtended
                        {
                            ClientID             = i,
                            FirstName            = $"FirstName{i}",
                            LastName             = $"LastName{i}",
                            Nickname             = $"TestNickName{i}",
                            Birthdate            = DateTime.Now.AddYears(-20),
                            AddressLine1         = "1234 Main Ave",
                            City                 = "TEstCity",
                            State                = "CO",
                            Zip                  = "88888",
                            PhoneNumber1         = "555-555-5555",
                            AgeRange1            = 5,
                            AgeRange2            = 18,
                            AgeRange3            = 59,
                            AgeRange4            = 75,
                            OrientationCompleted = DateTime.Now.AddYears(-3),
                            HasHousing           = i % 10 == 0,
                            IsOnMedicaid         = i % 10 == 0,
                            CreateDate           = DateTime.Now.AddYears(-2)
                        }
                    );
                }

                return theClients;
            });
        }

        #endregion Methods
    }
}
