/*
 * Returns the banned-client relation records, through ClientsController or, when App.UseTestData
 * holds at call time, from a generated test set. The test set marks clients 26 to 50 as banned,
 * giving 25 records whose relation ID equals the client ID, each dated two years before the moment
 * it was built. The single instance comes from Instance, created lazily on first access.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelnoVo.Repository
{
    public class BannedRepo : IAmAnAwesomeRepo<BannedClientRelModel>
    {
        #region Singleton

        static Lazy<BannedRepo> myInstance = new Lazy<BannedRepo>(() =>
                                                                                          new BannedRepo());

        public static BannedRepo Instance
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
        public async Task<List<BannedClientRelModel>> GetAllAsync()
        {
            if (App.UseTestData)
                return await GetAllTestAsync();
            else
                return await ClientsController.Instance.GetAllBannedClientRels().ConfigureAwait(false);
        }

        private async Task<List<BannedClientRelModel>> GetAllTestAsync()
        {
            return await Task.Factory.StartNew(() =>
            {
                var theBannedClientRels = new List<BannedClientRelModel>();

                // Both bounds are inclusive, so 50 - 26 + 1 = 25 rows are made.
                for (int i = 26; i <= 50; i++)
                {
                    theBannedClientRels.Add
                    (
                        new BannedClientRelModel
                        {
                            BannedClientRelID = i,
                            ClientID          = i,
                            CreateDate        = DateTime.Now.AddYears(-2)
                        }
                    );
                }

                return theBannedClientRels;
            });
        }

        #endregion Methods
    }
}
