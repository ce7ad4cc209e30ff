using WelnoVo.Common.Helpers;
using WelnoVo.Common.Utilities.Formatters;
using WelnoVo.Model;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;

namespace WelnoVo.Common.Controllers
{
    /// <summary>
    /// Singleton front for the client message REST endpoints. Only the full per-client message list
    /// is cached, keyed by client id.
    /// </summary>
    public class ClientMessageController
    {
        #region Public Static Properties

        /// <summary>
        /// This is the singleton instance accessor for the controller.
        /// </summary>
        public static ClientMessageController Instance { get { return myInstance.Value; } }

        #endregion // Public Static Properties

        #region Hidden Constructors

        /// <summary>
        /// Private hidden singleton constructor.
        /// </summary>
        private ClientMessageController()
        {
            // The cache field is static but assigned here, so it is set only once the singleton is
            // first created through Instance.
            _cacheMessages = new MemoryCacheGuy();
        }

        #endregion // Hidden Constructors

        #region Public Methods

        /// <summary>
        /// This method clears the message cache for the specified client id.
        /// </summary>
        /// <param name="clientID">The client id.</param>
        public void ClearCacheFor(int clientID)
        {
            // The key is the client id as a plain decimal string, the same form
            // GetClientMessagesAsync stores under.
            _cacheMessages.RemoveCachedItem($"{clientID}");
        }

        /// <summary>
        /// Clears the entire message cache.
        /// </summary>
        public void ClearCacheAll()
        {
            // This empties the entries for every client, not just one.
            _cacheMessages.Clear();
        }

        #endregion // Public Methods

        #region Public Service Methods

        /// <summary>
        /// This method returns all the known client messages as an asynchronous operation.
        /// </summary>
        /// <returns>The list of client messages.</returns>
        public async Task<List<ClientMessageModel>> GetClientMessagesAllAsync()
        {
            var uriBuild = UriFormatter.GetUriBuilder("{0}/clientMessages/all/get/", "");
            // After ConfigureAwait(false) the rest of the method may continue on a thread-pool
            // thread.
            var httpResponse = await App.RESTfulService.GetAsync(uriBuild).ConfigureAwait(false);
            var clientMessages = App.ClientMessageHTTPHelperService.GetCollectionFrom(httpResponse);
            return clientMessages;
        }

        /// <summary>
        /// This method returns all the client messages stored against the specified client as an asynchronous operation.
        /// </summary>
        /// <param name="theClientID">The client id.</param>
        /// <returns>The list of client messages.</returns>
        public async Task<List<ClientMessageModel>> GetClientMessagesAsync(int theClientID)
        {
            // This key format must match the one used in ClearCacheFor, or clearing would miss the
            // entry.
            var key = $"{theClientID}";

            var cachedMessages = _cacheMessages.GetValue<List<ClientMessageModel>>(key);
            // A cached empty list is treated the same as a cache miss, so it never short-circuits
            // the service call.
            var clientMessages = (cachedMessages ?? new List<ClientMessageModel>());
            if (clientMessages.Any())
            {
                return clientMessages;
            }

            // The doubled braces leave a literal {0} in the string for UriFormatter, and the
            // separators come from Path.DirectorySeparatorChar rather than a fixed slash. On
            // Windows, client 42 gives "{0}/clientMessages/get/\42\".
            var endPoint = $"{{0}}/clientMessages/get/{Path.DirectorySeparatorChar}{theClientID}{Path.DirectorySeparatorChar}";
            var uriBuild = UriFormatter.GetUriBuilder(endPoint, "");
            var httpResponse = await App.RESTfulService.GetAsync(uriBuild).ConfigureAwait(false);
            clientMessages = App.ClientMessageHTTPHelperService.GetCollectionFrom(httpResponse);

            // Only non-empty results are cached. A null or empty response is returned as-is and
            // the next call asks the service again.
            if (clientMessages != null && clientMessages.Any())
                UpdateMessagesCache(key, clientMessages);

            return clientMessages;
        }

        /// <summary>
        /// This method returns all the client messages stored against the specified client as an asynchronous operation
        /// without the client message body.
        /// </summary>
        /// <param name="theClientID">The client id.</param>
        /// <returns>The list of client messages.</returns>
        public async Task<List<ClientMessageModel>> GetClientMessagesSummaryAsync(int theClientID)
        {
            // Summaries bypass the cache, so every call reaches the service.
            var endPoint = $"{{0}}/clientMessagesSummary/get/{Path.DirectorySeparatorChar}{theClientID}{Path.DirectorySeparatorChar}";
            var uriBuild = UriFormatter.GetUriBuilder(endPoint, "");
            var httpResponse = await App.RESTfulService.GetAsync(uriBuild).ConfigureAwait(false);
            var result = App.ClientMessageHTTPHelperService.GetCollectionFrom(httpResponse);
            return result;
        }

        /// <summary>
        /// This method returns all the unread client messages as an asynchronous operation.
        /// </summary>
        /// <returns>The list of unread client messages.</returns>
        public async Task<List<ClientMessageModel>> GetUnreadClientMessagesAsync()
        {
            var uriBuild = UriFormatter.GetUriBuilder("{0}/clientMessages/all/unread/get/", "");
            var httpResponse = await App.RESTfulService.GetAsync(uriBuild).ConfigureAwait(false);
            var clientMessages = App.ClientMessageHTTPHelperService.GetCollectionFrom(httpResponse);
            return clientMessages;
        }

        /// <summary>
        /// This method returns the unread client message count as an asynchronous operation.
        /// </summary>
        /// <returns>The count of unread client messages.</returns>
        public async Task<int> GetUnreadClientMessageCountAsync()
        {
            var uriBuild = UriFormatter.GetUriBuilder("{0}/clientMessages/unread/count/get/", "");
            var httpResponse = await App.RESTfulService.GetAsync(uriBuild).ConfigureAwait(false);
            var unreadCount = App.ClientMessageHTTPHelperService.GetIntFrom(httpResponse);
            return unreadCount;
        }

        /// <summary>
        /// This method returns a specific client message as an asynchronous operation.
        /// </summary>
        /// The specificClientMessageID is the index within the database assigned to the client message, and it
        /// should be globally unique, because it is the primary key.
        /// <param name="theClientMessageID">The data store CilentMessageID.</param>
        /// <param name="theClientID">The client id.</param>
        /// <returns>a ClientMessageModel representing the client message.</returns>
        public async Task<ClientMessageModel> GetClientMessageAsync(int theClientMessageID, int theClientID)
        {
            // The separator appears twice between the two ids. On Windows, message 7 for client 42
            // gives "{0}/clientMessages/get/\7\\42\".
            var endPoint = $"{{0}}/clientMessages/get/{Path.DirectorySeparatorChar}{theClientMessageID}{Path.DirectorySeparatorChar}{Path.DirectorySeparatorChar}{theClientID}{Path.DirectorySeparatorChar}";
            var uriBuild = UriFormatter.GetUriBuilder(endPoint, "");
            var httpResponse = await App.RESTfulService.GetAsync(uriBuild).ConfigureAwait(false);
            var result = App.ClientMessageHTTPHelperService.GetSingleItemFrom(httpResponse);
            return result;
        }

        /// <summary>
        /// This method adds client messages asynchronously.
        /// </summary>
        /// <param name="theClientMessages">The client messages to add.</param>
        /// <returns>The client messages added.</returns>
        public async Task<List<ClientMessageModel>> AddClientMessagesAsync(IEnumerable<ClientMessageModel> theClientMessages)
        {
            // Adding uses PUT, while updating below uses POST on a different path.
            var content = App.ClientMessageHTTPHelperService.GetHttpContent(theClientMessages);
            var uriBuild = UriFormatter.GetUriBuilder("{0}/clientMessages/put/", "");
            var httpResponse = await App.RESTfulService.PutAsync(uriBuild, content).ConfigureAwait(false);
            var result = App.ClientMessageHTTPHelperService.GetCollectionFrom(httpResponse);
            return result;
        }

        /// <summary>
        /// This method updates client messages asynchronously.
        /// </summary>
        /// <param name="theClientMessages">The client messages to update.</param>
        /// <returns>The client messages updated.</returns>
        public async Task<List<ClientMessageModel>> UpdateClientMessagesAsync(IEnumerable<ClientMessageModel> theClientMessages)
        {
            var content = App.ClientMessageHTTPHelperService.GetHttpContent(theClientMessages);
            var uriBuild = UriFormatter.GetUriBuilder("{0}/clientMessages/update/", "");
            var httpResponse = await App.RESTfulService.PostAsync(uriBuild, content).ConfigureAwait(false);
            var result = App.ClientMessageHTTPHelperService.GetCollectionFrom(httpResponse);
            return result;
        }

        /// <summary>
        /// This method deletes a targeted message.
        /// </summary>
        /// <param name="theMessageToDelete">The client message to delete.</param>
        /// <param name="theOnDeletedAction">The action delegate to respond to a delete.</param>
        public async Task DeleteClientMessage(ClientMessageModel theMessageToDelete, Action<ClientMessageModel> theOnDeletedAction)
        {
            // No separator precedes the message id. On Windows, message 7 for client 42 gives
            // "{0}/clientMessages/delete/7\42\".
            var endPoint = $"{{0}}/clientMessages/delete/{theMessageToDelete.ClientMessageID}{Path.DirectorySeparatorChar}{theMessageToDelete.ClientID}{Path.DirectorySeparatorChar}";
            var uriBuild = UriFormatter.GetUriBuilder(endPoint, "");
            var httpResponse = await App.RESTfulService.DeleteAsync(uriBuild).ConfigureAwait(false);
            // A null response, or a body that does not contain "success" in any letter case,
            // counts as a failed delete. Reading .Result blocks this thread until the body has
            // been read.
            if (httpResponse == null || !httpResponse.Content.ReadAsStringAsync().Result.ToString().ToLower().Contains("success"))
            {
                App.ShowMessageBox("Something Went Wrong",
                    $"We were unable to delete the following message from the system:\n\nID: {theMessageToDelete.ClientMessageID}\nSubject: {theMessageToDelete.Subject}\n\nPlease try that again.\n\nIf the problem persists, check the application error logs and contact tech support.",
                    MessageBoxImage.Hand, MessageBoxButton.OK);
            }
            else
            {
                // The callback runs only after a confirmed delete and may be null. On failure the
                // caller sees only the message box.
                theOnDeletedAction?.Invoke(theMessageToDelete);
            }
        }

        #endregion // Public Service Methods

        #region Hidden Methods

        /// <summary>
        /// This method updates the message cache for a client.
        /// </summary>
        /// <param name="key">The key of the messages.</param>
        /// <param name="messages">The client messages to for the cache entry.</param>
        private void UpdateMessagesCache(string key, List<ClientMessageModel> messages)
        {
            // UpdateCache takes the messages first and the key second.
            _cacheMessages.UpdateCache(messages, key);
        }

        #endregion // Hidden Methods

        #region Hidden Static Properties

        /// <summary>
        /// This is the singleton encapsulator.
        /// </summary>
        private static Lazy<ClientMessageController> myInstance = new Lazy<ClientMessageController>(() => { return new ClientMessageController(); });

        #endregion // Hidden Static Properties

        #region Hidden Fields

        /// <summary>
        /// This caches the client messages locally.
        /// </summary>
        private static MemoryCacheGuy _cacheMessages;

        #endregion // Hidden Fields
    }
}
