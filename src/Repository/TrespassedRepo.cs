/*
 * Supplies the full list of trespassed-client relations through a single lazily created instance.
 * GetAllAsync checks App.UseTestData on every call: when it is set, 25 generated records are
 * returned, otherwise the request goes to ClientsController.
 */
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelnoVo.Repository
{
    public class TrespassedRepo : IAmAnAwesomeRepo<TrespassedClientRelModel>
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the repository once, even if several threads
        /// read Instance at the same time.
        /// </summary>
        private static readonly Lazy<TrespassedRepo> myInstance = new Lazy<TrespassedRepo>(() =>
        {
            return new TrespassedRepo();
        });

        public static TrespassedRepo Instance
        {
            get
            {
                return myInstance.Value;
            }
        }

        public async Task<List<TrespassedClientRelModel>> GetAllAsync()
        {
            if (App.UseTestData)
            {
                return await GetAllTestAsync();
            }
            else
            {
                // ConfigureAwait(false) lets the continuation resume on any thread rather than the
                // caller's captured context.
                return await Common.Controllers.ClientsController.Instance.GetAllTrespassedClientRels().ConfigureAwait(continueOnCapturedContext: false);
            }
        }

        private async Task<List<TrespassedClientRelModel>> GetAllTestAsync()
        {
            return await Task.Factory.StartNew(() =>
            {
                List<TrespassedClientRelModel> theList = new List<TrespassedClientRelModel>();

                // Produces 25 records with IDs 1 to 25. Each ClientID equals its relation ID, and
                // each CreateDate is two years before the current time.
                for (int i = 1; i <= 25; i++)
                {
                    theList.Add(new TrespassedClientRelModel()
                    {
                        TrespassedClientRelID = i,
                        ClientID = i,
                        CreateDate = DateTime.Now.AddYears(-2),
                    });
                }

                return theList;
            });
        }
    }
}
