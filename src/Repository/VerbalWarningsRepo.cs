/*
 * Returns all client verbal-warning relations through a lazily created singleton. GetAllAsync
 * checks App.UseTestData on each call. When it is set, generated records are built on a
 * thread-pool task; otherwise ClientsController is awaited with ConfigureAwait(false).
 */
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelnoVo.Repository
{
    public class VerbalWarningsRepo : IAmAnAwesomeRepo<ClientVerbalWarningRelModel>
    {
        private static readonly Lazy<VerbalWarningsRepo> myInstance = new Lazy<VerbalWarningsRepo>(() =>
        {
            return new VerbalWarningsRepo();
        });

        public static VerbalWarningsRepo Instance
        {
            get
            {
                return myInstance.Value;
            }
        }

        public async Task<List<ClientVerbalWarningRelModel>> GetAllAsync()
        {
            if (App.UseTestData)
            {
                return await GetAllTestAsync();
            }
            else
            {
                return await Common.Controllers.ClientsController.Instance.GetAllClientVerbalWarnings().ConfigureAwait(continueOnCapturedContext: false);
            }
        }

        private async Task<List<ClientVerbalWarningRelModel>> GetAllTestAsync()
        {
            return await Task.Factory.StartNew(() =>
            {
                List<ClientVerbalWarningRelModel> theList = new List<ClientVerbalWarningRelModel>();

                // The inclusive bounds 51 and 101 give 51 records. Their IDs and ClientIDs run
                // from 51 to 101, and each CreateDate is two years before the current time.
                for (int i = 51; i <= 101; i++)
                {
                    theList.Add(new ClientVerbalWarningRelModel()
                    {
                        ClientVerbalWarningRelID = i,
                        ClientID = i,
                        CreateDate = DateTime.Now.AddYears(-2),
                    });
                }

                return theList;
            });
        }
    }
}
