/*
 * Wraps the activity-log REST endpoints in async methods on one shared instance. Each method
 * builds a URI with UriFormatter.GetUriBuilder and sends it through App.RESTfulService, either as
 * a GET or as a POST with a serialized body. App.ActivityLogHTTPHelperService then turns the
 * HttpResponseMessage into a list of ActivityLogModel or an int. The controller keeps no state
 * beyond the singleton, so calls don't depend on each other and can be made in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using WelnoVo.Common.Interfaces.Models;
using WelnoVo.Common.Utilities.Formatters;
using WelnoVo.Model;

namespace WelnoVo.Common.Controllers {
    public class ActivityLogController {
        /// <summary>
        /// Lazy delays construction until Instance is first read. With its default thread-safety
        /// mode, only one instance is created even if several threads read Instance at the same
        /// time. The private constructor stops callers from creating others.
        /// </summary>
        private static Lazy<ActivityLogController> myInstance = new Lazy<ActivityLogController>(() => new ActivityLogController());
        public static ActivityLogController Instance => myInstance.Value;

        private ActivityLogController() {
        }

        public async Task<List<ActivityLogModel>> GetAllActivityLogsAsync() {
            // This template carries a {0} placeholder for GetUriBuilder to fill, while most other
            // methods here start from a Constants.Uri value. ConfigureAwait(false) lets the
            // response parsing run without returning to the caller's synchronization context.
            HttpResponseMessage _Response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder("{0}/activitylogs/list/")).ConfigureAwait(false);
            return App.ActivityLogHTTPHelperService.GetCollectionFrom(_Response);
        }

        public async Task<List<ActivityLogModel>> GetActivityLogsByClientIDAsync(int theClientID) {
            // Path segments are joined with Path.DirectorySeparatorChar. For client 42, the path
            // is the constant followed by \42\ on Windows and by /42/ elsewhere.
            HttpResponseMessage _Response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder($"{Constants.Uri.GET_ACTIVITY_LOGS_REST}{Path.DirectorySeparatorChar}{theClientID}{Path.DirectorySeparatorChar}")).ConfigureAwait(false);
            return App.ActivityLogHTTPHelperService.GetCollectionFrom(_Response);
        }

        public async Task<int> GetClientCheckInCount(int clientID) {
            HttpResponseMessage _Response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder($"{Constants.Uri.GET_CLIENT_CHECK_INS_COUNT_REST}{Path.DirectorySeparatorChar}{clientID}{Path.DirectorySeparatorChar}")).ConfigureAwait(false);
            return App.ActivityLogHTTPHelperService.GetIntFrom(_Response);
        }

        /// <summary>
        /// The day count becomes a second path segment after the client ID. For client 7 and 30
        /// days, the path ends in 7, 30 and a trailing separator.
        /// </summary>
        public async Task<int> GetClientCheckInCountLessThanXDays(int clientID, int dayCount) {
            HttpResponseMessage _Response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder($"{Constants.Uri.GET_CLIENT_CHECK_INS_COUNT_LESS_X_DAYS_REST}{Path.DirectorySeparatorChar}{clientID}{Path.DirectorySeparatorChar}{dayCount}{Path.DirectorySeparatorChar}")).ConfigureAwait(false);
            return  App.ActivityLogHTTPHelperService.GetIntFrom(_Response);
        }

        public async Task<List<ActivityLogModel>> GetClientCheckInsByDateRange(int theClientID, IDateRangeModel theDateRangeModel) {
            // The date range is serialized with the general App.HTTPHelperService, whereas the add
            // and update methods build their bodies with the activity-log helper.
            HttpContent _HttpContent = App.HTTPHelperService.GetHttpContent(theDateRangeModel);
            HttpResponseMessage _Response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder($@"{Constants.Uri.GET_CLIENT_CHECK_INS_BYDATES_REST}{Path.DirectorySeparatorChar}{theClientID}{Path.DirectorySeparatorChar}"), _HttpContent).ConfigureAwait(false);
            return App.ActivityLogHTTPHelperService.GetCollectionFrom(_Response);
        }

        public async Task<List<ActivityLogModel>> GetCheckInsByDateRangeAsync(IDateRangeModel theDateRangeModel) {
            HttpContent _HttpContent = App.HTTPHelperService.GetHttpContent(theDateRangeModel);
            HttpResponseMessage _Response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/clientsCheckedIn/all/get/"), _HttpContent).ConfigureAwait(false);
            return App.ActivityLogHTTPHelperService.GetCollectionFrom(_Response);
        }

        public async Task<List<ActivityLogModel>> GetCheckInsByClientIDAsync(int theClientID) {
            HttpResponseMessage _Response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder($"{Constants.Uri.GET_CLIENT_CHECK_INS_REST}{Path.DirectorySeparatorChar}{theClientID}{Path.DirectorySeparatorChar}")).ConfigureAwait(false);
            return App.ActivityLogHTTPHelperService.GetCollectionFrom(_Response);
        }

        /// <summary>
        /// Sends the same request and parses it the same way as GetClientCheckInCount, so changing
        /// that endpoint constant affects both methods.
        /// </summary>
        public async Task<int> GetClientCheckInCountAsync(int theClientID) {
            HttpResponseMessage _Response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder($"{Constants.Uri.GET_CLIENT_CHECK_INS_COUNT_REST}{Path.DirectorySeparatorChar}{theClientID}{Path.DirectorySeparatorChar}")).ConfigureAwait(false);
            return App.ActivityLogHTTPHelperService.GetIntFrom(_Response);
        }

        public async Task<List<ActivityLogModel>> GetClientNotes(int theClientID) {
            HttpResponseMessage _Response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder($"{Constants.Uri.GET_CLIENT_NOTES_REST}{Path.DirectorySeparatorChar}{theClientID}{Path.DirectorySeparatorChar}")).ConfigureAwait(false);
            return App.ActivityLogHTTPHelperService.GetCollectionFrom(_Response);
        }

        public async Task<List<ActivityLogModel>> GetNotesByDateRangeAsync(IDateRangeModel theDateRangeModel) {
            HttpContent _HttpContent = App.HTTPHelperService.GetHttpContent(theDateRangeModel);
            HttpResponseMessage _Response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/clientNotes/byDateRange/get/"), _HttpContent).ConfigureAwait(false);
            return App.ActivityLogHTTPHelperService.GetCollectionFrom(_Response);
        }

        public async Task<List<ActivityLogModel>> DeleteActivityLog(int theActivityLogID, int theClientID) {
            // Sent as a GET with both the log ID and the client ID in the path. The reply is read
            // as a collection of ActivityLogModel, the same shape the list methods return.
            HttpResponseMessage _Response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder($"{Constants.Uri.DELETE_ACTIVITY_LOG_REST}{Path.DirectorySeparatorChar}{theActivityLogID}{Path.DirectorySeparatorChar}{Path.DirectorySeparatorChar}{theClientID}{Path.DirectorySeparatorChar}")).ConfigureAwait(false);
            return App.ActivityLogHTTPHelperService.GetCollectionFrom(_Response);
        }

        public async Task<List<ActivityLogModel>> AddActivityLogsAsync(IEnumerable<ActivityLogModel> theActivityLogsToAdd) {
            // The whole sequence is serialized into one POST body, so all logs go in a single
            // request, and the reply is parsed back into a list.
            HttpContent _HttpContent = App.ActivityLogHTTPHelperService.GetHttpContent(theActivityLogsToAdd);
            HttpResponseMessage _Response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/activitylogs/create/"), _HttpContent).ConfigureAwait(false);
            return App.ActivityLogHTTPHelperService.GetCollectionFrom(_Response);
        }

        public async Task<List<ActivityLogModel>> UpdateActivityLogsAsync(IEnumerable<ActivityLogModel> theActivityLogsToAdd) {
            // The body is built exactly as in AddActivityLogsAsync; only the route it is posted to
            // differs.
            HttpContent _HttpContent = App.ActivityLogHTTPHelperService.GetHttpContent(theActivityLogsToAdd);
            HttpResponseMessage _Response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/activitylogs/update/"), _HttpContent).ConfigureAwait(false);
            return App.ActivityLogHTTPHelperService.GetCollectionFrom(_Response);
        }
    }
}
