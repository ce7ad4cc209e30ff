/*
 * Returns a list of EthnicityModel records, read through SystemDataController's
 * GetEthnicitiesAsync or, when App.UseTestData is set at call time, generated as 25 test entries.
 * The class is used through its lazily created Instance, whose GetAllAsync chooses the source.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelnoVo.Repository
{
    public class RaceRepo : IAmAnAwesomeRepo<EthnicityModel>
    {
        #region Singleton

        static Lazy<RaceRepo> myInstance = new Lazy<RaceRepo>(() =>
                                                                                          new RaceRepo());

        public static RaceRepo Instance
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
        public async Task<List<EthnicityModel>> GetAllAsync()
        {
            if (App.UseTestData)
                return await GetAllTestAsync();
            else
                return await SystemDataController.Instance.GetEthnicitiesAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Builds the list on the thread pool through Task.Factory.StartNew and awaits it, so
        /// GetAllAsync returns the same list type on both paths.
        /// </summary>
        private async Task<List<EthnicityModel>> GetAllTestAsync()
        {
            return await Task.Factory.StartNew(() =>
            {
                var theRaces = new List<EthnicityModel>();

                // IDs run from 1 to 25 inclusive. The name and description embed the ID, so entry
                // 3 has TestRaceName3 and TestRaceDescription3.
                for (int i = 1; i <= 25; i++)
                {
                    theRaces.Add
                    (
                        new EthnicityModel
                        {
                            EthnicityID = i,
                            Name        = $"TestRaceName{i}",
                            Description = $"TestRaceDescription{i}"
                        }
                    );
                }

                return theRaces;
            });
        }

        #endregion Methods
    }
}
