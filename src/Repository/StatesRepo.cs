/*
 * Returns state records, read through SystemDataController or, when App.UseTestData is set at call
 * time, generated as 50 test states. Access goes through the lazily created Instance, whose
 * GetAllAsync picks the source on each call.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelnoVo.Repository
{
    public class StatesRepo : IAmAnAwesomeRepo<StateModel>
    {
        #region Singleton

        static Lazy<StatesRepo> myInstance = new Lazy<StatesRepo>(() =>
                                                                                          new StatesRepo());

        public static StatesRepo Instance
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
        /// Both branches are awaited here, so callers get a finished list whichever source is used.
        /// </summary>
        public async Task<List<StateModel>> GetAllAsync()
        {
            if (App.UseTestData)
                return await GetAllTestAsync();
            else
                return await SystemDataController.Instance.GetAllStatesAsync().ConfigureAwait(false);
        }

        private async Task<List<StateModel>> GetAllTestAsync()
        {
            return await Task.Factory.StartNew(() =>
            {
                var theStates = new List<StateModel>();

                // The loop is inclusive and runs 50 times. Each entry's ID, name and code embed i,
                // so state 12 has the name TestState12 and the code StateCode12.
                for (int i = 1; i <= 50; i++)
                {
                    theStates.Add
                    (
                        new StateModel
                        {
                            StateID = i,
                            Name    = $"TestState{i}",
                            Code    = $"StateCode{i}"
                        }
                    );
                }

                return theStates;
            });
        }

        #endregion Methods
    }
}
