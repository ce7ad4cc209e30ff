/*
 * Client-side gateway for volunteer accounts and volunteer time-clock entries, reached through one
 * lazily created shared instance. Each batch method turns its models into a request body with the
 * matching App helper service, sends it through App.RESTfulService to a route template holding a
 * {0} placeholder that UriFormatter.GetUriBuilder fills, and parses the reply back into a list.
 * Single-item methods either wrap their argument in a one-element list and take the first result,
 * or put an ID into the route and parse one item. The class keeps no per-call state, and every
 * await uses ConfigureAwait(false), so code after it runs without the caller's synchronization
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.IO;
using System.Web;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using WelnoVo.Common.Utilities.Formatters;

using WelnoVo.Model;


namespace WelnoVo.Common.Controllers
{
    public class VolunteerController
    {
        #region Properties

        #region Singleton Instance

        // Instatiation of the instance.
        private static readonly Lazy<VolunteerController> myInstance = new Lazy<VolunteerController>(() => new VolunteerController());
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the instance on first read, and concurrent
        /// first reads still receive the same object.
        /// </summary>
        public static VolunteerController Instance
        {
            // Define the getter of the readonly static instance
            get { return myInstance.Value; }
        }

        #endregion

        #endregion

        #region Public Methods

            #region Volunteer

            /// <summary>
            /// Wraps the one volunteer in a list and reuses the batch call; FirstOrDefault gives
            /// null when the parsed reply holds no volunteers.
            /// </summary>
            public async Task<VolunteerModel> AddVolunteerAsync(VolunteerModel theVolunteerToAdd)
            {
                return (await AddVolunteersAsync(new List<VolunteerModel>() { theVolunteerToAdd }).ConfigureAwait(false)).FirstOrDefault();
            }

            /// <summary>
            /// Sends the batch with POST to the put route, and the returned list is what the helper
            /// service parses from the reply.
            /// </summary>
            public async Task<List<VolunteerModel>> AddVolunteersAsync(IEnumerable<VolunteerModel> theVolunteersToAdd)
            {
                // The whole collection becomes one request body, so every volunteer travels in a
                // single call.
                HttpContent postContent = App.VolunteerHTTPHelperService.GetHttpContent(theVolunteersToAdd);
                HttpResponseMessage response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/volunteers/put/", ""), postContent).ConfigureAwait(false);

                return App.VolunteerHTTPHelperService.GetCollectionFrom(response);
            }

            /// <summary>
            /// Same one-element pattern as AddVolunteerAsync, over the update batch.
            /// </summary>
            public async Task<VolunteerModel> UpdateVolunteerAsync(VolunteerModel theVolunteerToUpdate)
            {
                return (await UpdateVolunteersAsync(new List<VolunteerModel>() { theVolunteerToUpdate }).ConfigureAwait(false)).FirstOrDefault();
            }

            /// <summary>
            /// Differs from AddVolunteersAsync only in the route it posts to.
            /// </summary>
            public async Task<List<VolunteerModel>> UpdateVolunteersAsync(IEnumerable<VolunteerModel> theVolunteersToUpdate)
            {
                HttpContent postContent = App.VolunteerHTTPHelperService.GetHttpContent(theVolunteersToUpdate);
                HttpResponseMessage response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/volunteers/post/", ""), postContent).ConfigureAwait(false);

                return App.VolunteerHTTPHelperService.GetCollectionFrom(response);
            }

            /// <summary>
            /// Password changes reuse the ordinary volunteer body builder; only the pw/post route
            /// separates them from UpdateVolunteerAsync.
            /// </summary>
            public async Task<VolunteerModel> UpdatePasswordAsync(VolunteerModel theVolunteerToUpdate)
            {
                return (await UpdatePasswordsAsync(new List<VolunteerModel>() { theVolunteerToUpdate }).ConfigureAwait(false)).FirstOrDefault();
            }

            public async Task<List<VolunteerModel>> UpdatePasswordsAsync(IEnumerable<VolunteerModel> theVolunteersToUpdate)
            {
                HttpContent postContent = App.VolunteerHTTPHelperService.GetHttpContent(theVolunteersToUpdate);
                HttpResponseMessage response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/volunteers/pw/post/", ""), postContent).ConfigureAwait(false);

                return App.VolunteerHTTPHelperService.GetCollectionFrom(response);
            }

            /// <summary>
            /// Sends no body; a GET on the collection route, parsed as a list.
            /// </summary>
            public async Task<List<VolunteerModel>> GetAllVolunteersAsync()
            {
                HttpResponseMessage response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder("{0}/volunteers/get/", "")).ConfigureAwait(false);

                return App.VolunteerHTTPHelperService.GetCollectionFrom(response);
            }

            /// <summary>
            /// Returns one volunteer parsed by GetSingleItemFrom rather than a list.
            /// </summary>
            public async Task<VolunteerModel> GetVolunteerByVolunteerIDAsync(int theVolunteerID)
            {
                // The doubled braces survive interpolation as a literal {0} for UriFormatter, and
                // the ID sits between two Path.DirectorySeparatorChar values, so ID 42 on Windows
                // gives {0}/volunteer/id/get/\42\.
                string uri = $"{{0}}/volunteer/id/get/{Path.DirectorySeparatorChar}{theVolunteerID}{Path.DirectorySeparatorChar}";
                HttpResponseMessage response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder(uri, "")).ConfigureAwait(false);

                return App.VolunteerHTTPHelperService.GetSingleItemFrom(response);
            }

            /// <summary>
            /// Same route shape as the ID lookup, with the username text between the two
            /// separators.
            /// </summary>
            public async Task<VolunteerModel> GetVolunteerByUsernameAsync(string theUsername)
            {
                string uri = $"{{0}}/volunteer/username/get/{Path.DirectorySeparatorChar}{theUsername}{Path.DirectorySeparatorChar}";
                HttpResponseMessage response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder(uri, "")).ConfigureAwait(false);

                return App.VolunteerHTTPHelperService.GetSingleItemFrom(response);
            }

            /// <summary>
            /// Batch delete posts the full models in a body, while DeleteVolunteer sends only an ID
            /// with the DELETE verb.
            /// </summary>
            public async Task<List<VolunteerModel>> DeleteVolunteersAsync(IEnumerable<VolunteerModel> theVolunteersToDelete)
            {
                HttpContent postContent = App.VolunteerHTTPHelperService.GetHttpContent(theVolunteersToDelete);
                HttpResponseMessage response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/volunteers/delete/", ""), postContent).ConfigureAwait(false);

                return App.VolunteerHTTPHelperService.GetCollectionFrom(response);
            }

            /// <summary>
            /// Uses the DELETE verb with the ID in the route and parses a single volunteer from the
            /// reply.
            /// </summary>
            public async Task<VolunteerModel> DeleteVolunteer(int theVolunteerID)
            {
                string uri = $"{{0}}/volunteer/delete/{Path.DirectorySeparatorChar}{theVolunteerID}{Path.DirectorySeparatorChar}";
                HttpResponseMessage response = await App.RESTfulService.DeleteAsync(UriFormatter.GetUriBuilder(uri, "")).ConfigureAwait(false);

                return App.VolunteerHTTPHelperService.GetSingleItemFrom(response);
            }

        #endregion

            #region Volunteer Time Clock

            /// <summary>
            /// One-entry wrapper over AddTimeClockEtnriesAsync; null when the parsed reply is
            /// empty.
            /// </summary>
            public async Task<VolunteerTimeClockModel> AddTimeClockEntryAsync(VolunteerTimeClockModel theVolunteerToAdd)
            {
                return (await AddTimeClockEtnriesAsync(new List<VolunteerTimeClockModel>() { theVolunteerToAdd }).ConfigureAwait(false)).FirstOrDefault();
            }

            /// <summary>
            /// Time-clock entries use their own helper service for both body and reply, and their
            /// batch routes sit under volunteers/timeClockEntries.
            /// </summary>
            public async Task<List<VolunteerTimeClockModel>> AddTimeClockEtnriesAsync(IEnumerable<VolunteerTimeClockModel> theVolunteersToAdd)
            {
                HttpContent postContent = App.VolunteerTimeClockHTTPHelperService.GetHttpContent(theVolunteersToAdd);
                HttpResponseMessage response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/volunteers/timeClockEntries/put/", ""), postContent).ConfigureAwait(false);

                return App.VolunteerTimeClockHTTPHelperService.GetCollectionFrom(response);
            }

            /// <summary>
            /// Same one-element pattern, over the entry update batch.
            /// </summary>
            public async Task<VolunteerTimeClockModel> UpdateTimeClockEntryAsync(VolunteerTimeClockModel theVolunteerToUpdate)
            {
                return (await UpdateTimeClockEntriesAsync(new List<VolunteerTimeClockModel>() { theVolunteerToUpdate }).ConfigureAwait(false)).FirstOrDefault();
            }

            public async Task<List<VolunteerTimeClockModel>> UpdateTimeClockEntriesAsync(IEnumerable<VolunteerTimeClockModel> theEntriesToUpdate)
            {
                HttpContent postContent = App.VolunteerTimeClockHTTPHelperService.GetHttpContent(theEntriesToUpdate);
                HttpResponseMessage response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/volunteers/timeClockEntries/post/", ""), postContent).ConfigureAwait(false);

                return App.VolunteerTimeClockHTTPHelperService.GetCollectionFrom(response);
            }

            /// <summary>
            /// Every entry the route returns, as one list with no volunteer filter in the request.
            /// </summary>
            public async Task<List<VolunteerTimeClockModel>> GetAllTimeClockEntriesAsync()
            {
                HttpResponseMessage response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder("{0}/volunteers/timeClockEntries/get/", "")).ConfigureAwait(false);

                return App.VolunteerTimeClockHTTPHelperService.GetCollectionFrom(response);
            }

            public async Task<List<VolunteerTimeClockModel>> GetTimeClockEntriesAsync(int theVolunteerID)
            {
                // Unlike the other ID routes, no separator comes before the ID, so volunteer 7 on
                // Windows gives {0}/volunteer/timeClockEntries/get/7\.
                string uri = $"{{0}}/volunteer/timeClockEntries/get/{theVolunteerID}{Path.DirectorySeparatorChar}";
                HttpResponseMessage response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder(uri, "")).ConfigureAwait(false);

                return App.VolunteerTimeClockHTTPHelperService.GetCollectionFrom(response);
            }

            /// <summary>
            /// Looks up by entry ID and volunteer ID together, yet returns a list because the reply
            /// goes through GetCollectionFrom.
            /// </summary>
            public async Task<List<VolunteerTimeClockModel>> GetTimeClockEntryAsync(int theTimeClockID, int theVolunteerID)
            {
                // Entry ID then volunteer ID, each followed by a separator: entry 3 of volunteer 7
                // on Windows gives {0}/volunteer/timeClockEntry/get/3\7\.
                string uri = $"{{0}}/volunteer/timeClockEntry/get/{theTimeClockID}{Path.DirectorySeparatorChar}{theVolunteerID}{Path.DirectorySeparatorChar}";
                HttpResponseMessage response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder(uri, "")).ConfigureAwait(false);

                return App.VolunteerTimeClockHTTPHelperService.GetCollectionFrom(response);
            }

            /// <summary>
            /// POST of full entries to the delete route; DeleteTimeClockEntry instead sends only an
            /// ID.
            /// </summary>
            public async Task<List<VolunteerTimeClockModel>> DeleteTimeClockEntriesAsync(IEnumerable<VolunteerTimeClockModel> theEntriesToDelete)
            {
                HttpContent postContent = App.VolunteerTimeClockHTTPHelperService.GetHttpContent(theEntriesToDelete);
                HttpResponseMessage response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/volunteers/timeClockEntries/delete/", ""), postContent).ConfigureAwait(false);

                return App.VolunteerTimeClockHTTPHelperService.GetCollectionFrom(response);
            }

            /// <summary>
            /// DELETE verb with the entry ID alone; the volunteer ID is not part of this route.
            /// </summary>
            public async Task<VolunteerTimeClockModel> DeleteTimeClockEntry(int theTimeClockID)
            {
                string uri = $"{{0}}/volunteer/timeClockEntry/delete/{Path.DirectorySeparatorChar}{theTimeClockID}{Path.DirectorySeparatorChar}";
                HttpResponseMessage response = await App.RESTfulService.DeleteAsync(UriFormatter.GetUriBuilder(uri, "")).ConfigureAwait(false);

                return App.VolunteerTimeClockHTTPHelperService.GetSingleItemFrom(response);
            }

            #endregion

        #endregion
    }
}
