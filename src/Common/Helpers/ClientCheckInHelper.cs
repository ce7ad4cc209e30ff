/*
 * Loads check-ins through ActivityLogController and matches them to App.Clients. Range loads are
 * not kept: each item is handed out through a callback as it is built, and then the full list is
 * handed out. Each client's check-ins are cached by client ID. GetClientCheckIns fills the cache
 * on a miss, UpdateClientCheckIns edits a cached list in place, and ClearCache drops a client so
 * that the next request reloads it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelnoVo.Common.Controllers;
using WelnoVo.Model;

namespace WelnoVo.Common.Helpers
{
    /// <summary>
    /// Loads the check-ins of a date range, and the check-ins of each client, which it keeps for later updates
    /// </summary>
    public class ClientCheckInHelper
    {
        #region Singleton

        private static readonly Lazy<ClientCheckInHelper> myLazy = new Lazy<ClientCheckInHelper>(() => new ClientCheckInHelper());

        public static ClientCheckInHelper Instance { get { return myLazy.Value; } }

        #endregion Singleton

        #region properties

        /// <summary>
        /// The lists stay owned by the cache; callers receive a ToList copy, so their changes never
        /// reach it.
        /// </summary>
        private readonly ConcurrentDictionary<int, List<ActivityLogModel>> myClientCheckIns = new ConcurrentDictionary<int, List<ActivityLogModel>>();

        #endregion properties

        #region methods

        /// <summary>
        /// Loads the check-ins of the date range, joined to their clients. The two flags say which screen asks,
        /// the check-in board or the check-ins report; both get the same items.
        /// </summary>
        public async Task RefreshClientsCheckedInAsync(DateTime theFromDate, DateTime theToDate,
                                                       Action<ClientCheckedInModel> theUpdateItemCallback,
                                                       Action<int, int> theUpdateCountsCallback,
                                                       Action<List<ClientCheckedInModel>> theResultsCallback,
                                                       bool theIsCheckInBoard, bool theIsReport)
        {
            // Because of ConfigureAwait(false), the rest of the method, callbacks included, may
            // run off the UI thread, so callbacks that touch the UI need to dispatch.
            var checkIns = await ActivityLogController.Instance.GetCheckInsByDateRangeAsync(new DateRangeModel { FromDate = theFromDate, ToDate = theToDate }).ConfigureAwait(false);
            var items = new List<ClientCheckedInModel>();

            // A null result counts as no check-ins. A check-in whose client is not in App.Clients
            // is skipped and not counted.
            foreach (var checkIn in checkIns ?? new List<ActivityLogModel>())
            {
                var client = App.Clients.FirstOrDefault(x => x.ClientID == checkIn.ClientID);
                if (client == null)
                    continue;

                var item = new ClientCheckedInModel(checkIn, client);
                items.Add(item);

                theUpdateItemCallback?.Invoke(item);
                // Sends distinct clients, then check-ins, after each added item; for example,
                // three check-ins by two clients end at (2, 3).
                theUpdateCountsCallback?.Invoke(items.Select(x => x.ClientID).Distinct().Count(), items.Count);
            }

            theResultsCallback?.Invoke(items);
        }

        public Task NewRefreshClientsCheckedInAsync(DateTime theFromDate, DateTime theToDate,
                                                    Action<ClientCheckedInModel> theUpdateItemCallback,
                                                    Action<int, int> theUpdateCountsCallback,
                                                    Action<List<ClientCheckedInModel>> theResultsCallback,
                                                    bool theIsCheckInBoard, bool theIsReport)
        {
            return RefreshClientsCheckedInAsync(theFromDate, theToDate, theUpdateItemCallback, theUpdateCountsCallback, theResultsCallback, theIsCheckInBoard, theIsReport);
        }

        /// <summary>
        /// Hands on the client's check-ins, loading them once
        /// </summary>
        public async Task GetClientCheckIns(ClientModelExtended theClient, Action<ClientModelExtended, List<ActivityLogModel>> theResultCallback)
        {
            // Only a miss calls the controller. A null reply is stored as an empty list, so it
            // isn't fetched again until ClearCache.
            if (!myClientCheckIns.TryGetValue(theClient.ClientID, out var checkIns))
            {
                checkIns = await ActivityLogController.Instance.GetCheckInsByClientIDAsync(theClient.ClientID).ConfigureAwait(false) ?? new List<ActivityLogModel>();
                myClientCheckIns[theClient.ClientID] = checkIns;
            }

            theResultCallback?.Invoke(theClient, checkIns.ToList());
        }

        /// <summary>
        /// Adds the check-in to its client's check-ins, or replaces the one it updates, and returns them
        /// </summary>
        public List<ActivityLogModel> UpdateClientCheckIns(ActivityLogModel theCheckIn)
        {
            var checkIns = myClientCheckIns.GetOrAdd(theCheckIn.ClientID, x => new List<ActivityLogModel>());
            // Removing by ActivityLogID first makes this an upsert: a matching entry is replaced
            // and a new one is appended. For a client never loaded, the list holds only this
            // check-in, which GetClientCheckIns then treats as already loaded.
            checkIns.RemoveAll(x => x.ActivityLogID == theCheckIn.ActivityLogID);
            checkIns.Add(theCheckIn);

            return checkIns.ToList();
        }

        public void ClearCache(int theClientID)
        {
            myClientCheckIns.TryRemove(theClientID, out _);
        }

        #endregion methods
    }
}
