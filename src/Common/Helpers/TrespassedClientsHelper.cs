/*
 * Keeps the trespass records and answers per-client and date-range queries from them. The records
 * come first from App.TrespassedClientRels and, after RefreshAsync, from ClientsController.
 * RefreshAsync also copies each matched client's names and identifier onto its records. It
 * rebuilds Clients as one entry per currently trespassed client and reports progress through
 * callbacks.
 */
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelnoVo.Common.Controllers;
using WelnoVo.Common.ExtensionMethods;

namespace WelnoVo.Common.Helpers
{
    public class TrespassedClientsHelper
    {
        static Lazy<TrespassedClientsHelper> myLazy = new Lazy<TrespassedClientsHelper>(() => new TrespassedClientsHelper());
        public static TrespassedClientsHelper Instance { get => myLazy.Value; }

        public List<ClientModelExtended> Clients { get; set; }
        private List<TrespassedClientRelModel> myTrespassedClientRels;

        public TrespassedClientsHelper()
        {
            this.Clients = new List<ClientModelExtended>();
            // Until RefreshAsync runs, queries use the App.TrespassedClientRels list itself, not a
            // copy.
            this.myTrespassedClientRels = App.TrespassedClientRels;
        }

        public List<TrespassedClientRelModel> GetTrespassedClientRels(int theClientID)
        {
            return this.myTrespassedClientRels.Where(x => x.ClientID == theClientID).ToList();
        }

        public bool IsClientTrespassed(int theClientID)
        {
            return this.myTrespassedClientRels.Any(x => x.ClientID == theClientID && x.IsTrespassed);
        }

        public async Task RefreshAsync(Action<ClientModelExtended> UpdateClientsCallback, Action<int> theUpateCountsCallback, Action theResultsCallback)
        {
            // Clients is replaced rather than cleared, so a list obtained before the refresh keeps
            // its old entries.
            this.Clients = new List<ClientModelExtended>();
            // A null reply becomes an empty list, which leaves no records and no clients.
            this.myTrespassedClientRels = await ClientsController.Instance.GetAllTrespassedClientRels() ?? new List<TrespassedClientRelModel>();

            // The loop runs on a worker thread, so every callback, the final one included, is
            // invoked off the calling thread.
            await Task.Factory.StartNew(() =>
            {
                var count = 0;

                foreach (var trespassedRel in this.myTrespassedClientRels)
                {
                    var trespassedClient = App.Clients.FirstOrDefault(x => x.ClientID == trespassedRel.ClientID);

                    if (trespassedClient == null)
                    {
                        continue;
                    }

                    trespassedRel.ClientFirstName = trespassedClient.FirstName;
                    trespassedRel.ClientMiddleName = trespassedClient.MiddleName;
                    trespassedRel.ClientLastName = trespassedClient.LastName;
                    trespassedRel.FullClientIdentifier = trespassedClient.FullClientIdentifier;

                    // the client list holds the clients who are trespassed now
                    if (!trespassedRel.IsTrespassed || this.Clients.Any(x => x.ClientID == trespassedClient.ClientID))
                    {
                        continue;
                    }

                    // The first current record for a client supplies the dates; later records for
                    // the same client are skipped by the check above.
                    var client = new ClientModelExtended(trespassedClient);
                    client.IsTrespassed = true;
                    client.TrespassedStartDate = trespassedRel.TrespassedStartDate;
                    client.TrespassedEndDate = trespassedRel.TrespassedEndDate;
                    // Days are rounded to whole numbers; for example, a 10.6-day span gives "11".
                    // An end date already past gives a remaining value of "0" through Math.Max.
                    client.TrespassedDuration = Math.Round((trespassedRel.TrespassedEndDate - trespassedRel.TrespassedStartDate).TotalDays, 0).ToString();
                    client.TrespassedRemaining = Math.Max(0, Math.Round((trespassedRel.TrespassedEndDate - DateTime.Now).TotalDays, 0)).ToString();

                    this.Clients.Add(client);
                    // The count is the number of clients added so far, not the number of records
                    // scanned.
                    theUpateCountsCallback?.Invoke(++count);
                    UpdateClientsCallback?.Invoke(client);
                }
                theResultsCallback?.Invoke();
            }).ConfigureAwait(false);
        }

        public List<TrespassedClientRelModel> GetTrespassedClients(DateTime? theFromDate = null, DateTime? theToDate = null, bool? theIsCurrentlyTrespassed = null)
        {
            // Drops records whose start date is outside the range, where an open bound matches
            // all. A null flag keeps both current and past trespasses.
            var trespassedClients = this.myTrespassedClientRels.Where(x => x.TrespassedStartDate.IsWithinDateRange(theFromDate, theToDate)).ToList();

            if (theIsCurrentlyTrespassed != null)
            {
                trespassedClients = trespassedClients.Where(x => x.IsTrespassed == theIsCurrentlyTrespassed).ToList();
            }

            return trespassedClients;
        }
    }
}
