/*
 * Keeps the banned-client relations in memory and answers queries over them, starting from
 * App.BannedClientRels. RefreshAsync reloads the relations from ClientsController, copies name
 * fields from App.Clients onto each relation, and rebuilds Clients with the clients who have no
 * re-orientation date. IsClientBanned, GetBannedClientRels and GetBannedClients all read the same
 * relation list, so their results change after each refresh.
 */
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WelnoVo.Common.Controllers;
using WelnoVo.Common.ExtensionMethods;

namespace WelnoVo.Common.Helpers
{
    public class BannedClientsHelper
    {
        /// <summary>
        /// The Lazy gives one shared instance on first use, but the constructor is public, so
        /// separately built instances keep their own lists.
        /// </summary>
        static Lazy<BannedClientsHelper> myLazy = new Lazy<BannedClientsHelper>(() => new BannedClientsHelper());
        public static BannedClientsHelper Instance { get => myLazy.Value; }

        /// <summary>
        /// Holds at most one entry per ClientID, and only for clients whose relation has no
        /// re-orientation date.
        /// </summary>
        public List<ClientModelExtended> Clients { get; set; }
        private List<BannedClientRelModel> myBannedClientRels;

        public BannedClientsHelper()
        {
            this.Clients = new List<ClientModelExtended>();
            this.myBannedClientRels = App.BannedClientRels;
        }

        public List<BannedClientRelModel> GetBannedClientRels(int theClientID)
        {
            return this.myBannedClientRels.Where(x => x.ClientID == theClientID).ToList();
        }

        public bool IsClientBanned(int theClientID)
        {
            // Reads only IsBanned, so ReOrientationDate plays no part in this answer.
            return this.myBannedClientRels.Any(x => x.ClientID == theClientID && x.IsBanned);
        }

        public async Task RefreshAsync(Action<ClientModelExtended> UpdateClientsCallback, Action<int> theUpateCountsCallback, Action theResultsCallback)
        {
            this.Clients = new List<ClientModelExtended>();
            this.myBannedClientRels = await ClientsController.Instance.GetAllBannedClientRels();

            // The callbacks run inside this started task, so callers that touch UI state from them
            // may need to marshal to the UI thread.
            await Task.Factory.StartNew(() =>
            {
                var count = 0;

                foreach (var BannedRel in this.myBannedClientRels)
                {
                    var BannedClient = App.Clients.FirstOrDefault(x => x.ClientID == BannedRel.ClientID);

                    // A relation whose client is missing from App.Clients gets no names, no count
                    // and no callback.
                    if (BannedClient == null)
                    {
                        continue;
                    }

                    // Names are copied before the re-orientation check, so relations for past bans
                    // also carry names in GetBannedClients results.
                    BannedRel.ClientFirstName = BannedClient.FirstName;
                    BannedRel.ClientMiddleName = BannedClient.MiddleName;
                    BannedRel.ClientLastName = BannedClient.LastName;
                    BannedRel.FullClientIdentifier = BannedClient.FullClientIdentifier;

                    // the client list holds the clients who are banned now
                    if (BannedRel.ReOrientationDate != null && !BannedRel.ReOrientationDate.Equals(DateTime.MinValue))
                    {
                        continue;
                    }

                    // For relations of clients 5, 5 and 7, the count reported is 1, then 1, then
                    // 2, and the existing entry is reused for the repeat.
                    var client = this.Clients.FirstOrDefault(x => x.ClientID == BannedClient.ClientID);
                    if (client == null)
                    {
                        client = new ClientModelExtended(BannedClient);
                        client.IsBanned = true;
                        client.BannedOn = BannedRel.BannedDate;
                        // Whole days, rounded: banned 2.6 days ago gives "3", and exactly 2.5 days
                        // gives "2" under Math.Round's default to-even rounding.
                        client.BannedElapsedTime = Math.Round((DateTime.Now - BannedRel.BannedDate).TotalDays, 0).ToString();

                        this.Clients.Add(client);
                        ++count;
                    }

                    theUpateCountsCallback?.Invoke(count);
                    UpdateClientsCallback?.Invoke(client);
                }
                // Called once, after every relation has been handled.
                theResultsCallback?.Invoke();
            }).ConfigureAwait(false);
        }

        public List<BannedClientRelModel> GetBannedClients(DateTime? theFromDate = null, DateTime? theToDate = null, bool? theIsCurrentlyBanned = null)
        {
            // When either bound is missing, the date range is ignored and only the banned-state
            // filter applies.
            if (theFromDate == null || theToDate == null)
            {
                // A null relation list yields an empty list rather than an exception.
                return this.myBannedClientRels?.Where(x => theIsCurrentlyBanned == null || x.IsBanned == theIsCurrentlyBanned).ToList() ?? new List<BannedClientRelModel>();
            }

            var bannedClients = this.myBannedClientRels.Where(x => x.BannedDate.IsWithinDateRange(theFromDate, theToDate)).ToList();

            if (theIsCurrentlyBanned != null)
            {
                bannedClients = bannedClients.Where(x => x.IsBanned == theIsCurrentlyBanned).ToList();
            }

            return bannedClients;
        }


    }
}
