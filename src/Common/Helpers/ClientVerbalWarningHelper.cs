/*
 * Keeps a shared cache of verbal warnings and of the clients they belong to. RefreshClientsAsync
 * fills it: it fetches every warning from ClientsController, then on a background task matches
 * each one to a client in App.Clients, builds one extended entry per distinct client, and copies
 * that client's names onto the warning. Callbacks report each matched warning, running counts, and
 * then completion. The query methods read only the cached warnings, so they return data from the
 * last refresh.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WelnoVo.Common.Controllers;
using WelnoVo.Model;
using WelnoVo.Common.ExtensionMethods;
using System.Linq;

namespace WelnoVo.Common.Helpers
{
    #region Singleton

    public class ClientVerbalWarningHelper
    {
        private static readonly Lazy<ClientVerbalWarningHelper> myLazy = new Lazy<ClientVerbalWarningHelper>(() => new ClientVerbalWarningHelper());

        public static ClientVerbalWarningHelper Instance { get { return myLazy.Value; } }

        #endregion Singleton

        #region constructor

        public ClientVerbalWarningHelper()
        {
            this.Clients = new List<ClientModelExtended>();
            myVerbalWarnings = new List<ClientVerbalWarningRelModel>();
        }

        #endregion constructor

        #region properties

        public List<ClientModelExtended> Clients { get; set; }

        private List<ClientVerbalWarningRelModel> myVerbalWarnings;

        #endregion properties

        #region methods

        #region get incidence related stuff

        public async Task RefreshClientsAsync(Action<ClientModelExtended> UpdateClientsCallback,
                                              Action<int, int> theUpateCountsCallback, 
                                              Action theResultsCallback)
        {
            // Clients is replaced before the fetch, so anyone reading it during a refresh sees an
            // empty list that grows as matches are added.
            this.Clients = new List<ClientModelExtended>();

            this.myVerbalWarnings = await ClientsController.Instance.GetAllClientVerbalWarnings();

            await Task.Factory.StartNew(()
                => 
            {
                int incidentUpdatedCount = 0;
                int totalCount = 0;
                // A warning whose ClientID has no match in App.Clients is skipped: it gets no
                // callbacks, no names, and is not counted.
                foreach (ClientVerbalWarningRelModel verbalWarning in myVerbalWarnings)

                {
                    var clientWithWarning = App.Clients.FirstOrDefault(x => x.ClientID == verbalWarning.ClientID);

                    if (clientWithWarning != null)
                    {
                        // Repeated warnings for one client reuse its entry, so three warnings for
                        // client 7 give one entry whose count is raised three times.
                        var addedClient = Clients.FirstOrDefault(x => x.ClientID == clientWithWarning.ClientID);

                        if (addedClient != null)
                        {
                            addedClient.VerbalWarningCount = addedClient.VerbalWarningCount + 1;
                        }
                        else
                        {
                            addedClient = new ClientModelExtended(clientWithWarning);
                            addedClient.VerbalWarningCount = addedClient.VerbalWarningCount + 1;
                            this.Clients.Add(addedClient);
                            incidentUpdatedCount++;
                        }


                        verbalWarning.ClientFirstName = addedClient.FirstName;
                        verbalWarning.ClientMiddleName = addedClient.MiddleName;
                        verbalWarning.ClientLastName = addedClient.LastName;
                        verbalWarning.FullClientIdentifier = addedClient.FullClientIdentifier;

                        UpdateClientsCallback?.Invoke(addedClient);
                        // The first value counts distinct clients added and the second counts
                        // matched warnings, so warnings for clients 7, 7 and 9 report (1,1), (1,2)
                        // and (2,3).
                        theUpateCountsCallback?.Invoke(incidentUpdatedCount, ++totalCount);
                    }
                }

                // This runs on the background task after every warning has been processed, not on
                // the caller's context.
                theResultsCallback?.Invoke();
            }).ConfigureAwait(false);
        }

        #endregion get incidence related stuff
        
        public List<ClientVerbalWarningRelModel> GetVerbalWarningsForClient(int theClientID)
        {
            return this.myVerbalWarnings.Where(x => x.ClientID == theClientID).ToList();
        }

        #region get verbal warnings

        public List<ClientVerbalWarningRelModel> GetAllVerbalWarnings(DateTime? theFromDate = null, DateTime? theToDate = null)
        {
            // If either bound is missing, a copy of all cached warnings is returned, or an empty
            // list if there is no cache.
            if (theFromDate == null || theToDate == null)
                return this.myVerbalWarnings?.ToList() ?? new List<ClientVerbalWarningRelModel>();

            return this.myVerbalWarnings.Where(x => x.VerbalWarningDate.IsWithinDateRange(theFromDate, theToDate)).ToList();
        }
        #endregion get verbal warnings

        #region get verbal warning count

        public int GetClientVerbalWarningCount(int theClinetID)
        {
            // This counts every cached warning with this ID, including ones skipped during
            // refresh, so it can exceed the client's VerbalWarningCount.
            return myVerbalWarnings.Count(x => x.ClientID == theClinetID);
        }

        #endregion get verbal warning count

        #endregion methods
    }
}
