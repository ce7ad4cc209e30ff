/*
 * Singleton controller that sends audit-log requests to a REST service and returns each response
 * as a list of AuditLogModel. Every method serializes its argument into HttpContent, POSTs it to a
 * path whose base is filled in by UriFormatter.GetUriBuilder, and parses the reply with
 * App.AuditLogHTTPHelperService.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using WelnoVo.Common.Interfaces.Models;
using WelnoVo.Common.Utilities;
using WelnoVo.Common.Utilities.Formatters;
using WelnoVo.Model;

namespace WelnoVo.Common.Controllers {
    public class AuditLogController {
        /// <summary>
        /// Lazy builds the single instance on first read of Instance, and its default mode lets
        /// only one thread run the factory.
        /// </summary>
        private static Lazy<AuditLogController> myInstance = new Lazy<AuditLogController>(() => new AuditLogController());
        public static AuditLogController Instance => myInstance.Value;

        /// <summary>
        /// Private so Instance is the only way to get a controller.
        /// </summary>
        private AuditLogController() {
        }

        public async Task<List<AuditLogModel>> GetAuditLogsByDateRangeAsync(IDateRangeModel theDateRangeModel) {
            // A date range goes through the general helper, while audit-log collections use the
            // audit-log helper.
            HttpContent _HttpContent = App.HTTPHelperService.GetHttpContent(theDateRangeModel);
            HttpResponseMessage _Response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/auditLogs/byDateRange/get/"), _HttpContent).ConfigureAwait(false);
            return App.AuditLogHTTPHelperService.GetCollectionFrom(_Response);
        }

        public async Task<List<AuditLogModel>> AddAuditLogsAsync(IEnumerable<AuditLogModel> theAuditLogs) {
            HttpContent _HttpContent = App.AuditLogHTTPHelperService.GetHttpContent(theAuditLogs);
            // Every call is a POST, and only the path picks the operation: put here for adding,
            // post for updating.
            HttpResponseMessage _Response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/auditLogs/put/"), _HttpContent).ConfigureAwait(false);
            return App.AuditLogHTTPHelperService.GetCollectionFrom(_Response);
        }

        public async Task<List<AuditLogModel>> UpdateAuditLogsAsync(IEnumerable<AuditLogModel> theAuditLogs) {
            HttpContent _HttpContent = App.AuditLogHTTPHelperService.GetHttpContent(theAuditLogs);
            HttpResponseMessage _Response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/auditLogs/post/"), _HttpContent).ConfigureAwait(false);
            return App.AuditLogHTTPHelperService.GetCollectionFrom(_Response);
        }

        /// <summary>
        /// Even a single delete gets a collection back, parsed the same way as the other calls.
        /// </summary>
        public async Task<List<AuditLogModel>> DeleteAuditLog(AuditLogModel theAuditLog) {
            HttpContent _HttpContent = App.HTTPHelperService.GetHttpContent(theAuditLog);
            HttpResponseMessage _Response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/auditLogs/delete/"), _HttpContent).ConfigureAwait(false);
            return App.AuditLogHTTPHelperService.GetCollectionFrom(_Response);
        }
    }
}
