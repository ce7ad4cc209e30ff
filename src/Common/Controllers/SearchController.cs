/*
 * Answers client searches through one lazily created shared instance that caches results per
 * search text and nickname flag. Empty text yields an empty list; otherwise the cache is checked,
 * a miss falls back to ClientsController, non-empty results are stored, and deleted clients are
 * filtered out unless requested.
 */
#region

using WelnoVo.Common.Helpers;
using WelnoVo.Model;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

#endregion

namespace WelnoVo.Common.Controllers {
    public class SearchController {
        /// <summary>
        /// Lazy with a factory defaults to thread-safe creation, so concurrent first access still
        /// builds one instance.
        /// </summary>
        private static Lazy<SearchController> myInstance = new Lazy<SearchController>(() => new SearchController());

        private MemoryCacheGuy _cache;

        public static SearchController Instance {
            get { return myInstance.Value; }
        }

        private SearchController() {
            ConfiguCache();
        }

        private void ConfiguCache() {
            _cache = new MemoryCacheGuy();
        }

        public Task<List<ClientModelExtended>> SearchForClientsAsync(string searchText, bool byNickname, bool includeDeleted) {
            return RetrieveClientsAsync(searchText, byNickname, includeDeleted);
        }

        public void ClearCache() {
            _cache.Clear();
        }
        private async Task<List<ClientModelExtended>> RetrieveClientsAsync(string searchText, bool byNickname, bool includeDeleted) {
            if (string.IsNullOrEmpty(searchText))
                return new List<ClientModelExtended>();

            // The key omits includeDeleted, so "bob" with byNickname true maps to "bob - True" for
            // both settings.
            string cacheKey = GetCacheKey(searchText, byNickname);
            List<ClientModelExtended> retVal = _cache.GetValue<List<ClientModelExtended>>(cacheKey);

            if (retVal != null) {
                // Filtering builds a new list, leaving the cached list with its deleted clients
                // intact.
                if (!includeDeleted)
                    retVal = retVal.Where(client => !client.IsDeleted).ToList();

                return retVal;
            }

            retVal = await ClientsController.Instance.GetClientsByAsync(searchText, byNickname);

            // Empty results are not stored, so repeated empty searches each reach the controller.
            if (!retVal.Any())      //We don't want to add something that is searchable and gets nothing
                return retVal;

            _cache.UpdateCache(retVal, cacheKey);

            if (!includeDeleted)
                retVal = retVal.Where(client => !client.IsDeleted).ToList();

            return retVal;
        }

        private string GetCacheKey(string searchText, bool byNickname) => $"{searchText} - {byNickname}";
    }
}
