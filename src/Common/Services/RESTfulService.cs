namespace WelnoVo.Common.Services
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;

    /// <summary>
    /// Singleton. All calls share one HttpClient and its default headers.
    /// </summary>
    public class RESTfulService
    {
        private static readonly Lazy<RESTfulService> myLazy = new Lazy<RESTfulService>(() => { return new RESTfulService(); });

        public static RESTfulService Instance
        {
            get
            {
                return myLazy.Value;
            }
        }

        private RESTfulService()
        {
        }

        /// <summary>
        /// The 30-second timeout applies per attempt, so ten failing attempts can take up to 300
        /// seconds.
        /// </summary>
        private readonly HttpClient myHttpClient = new HttpClient { Timeout = new TimeSpan(0, 0, 30), DefaultRequestHeaders = { { "Accept", "application/json" } } };

        private HttpClient GetHttpClient()
        {
            return myHttpClient;
        }

        /// <summary>
        /// Asynchronously executes a GET method to the given URI.
        /// </summary>
        /// <param name="theUri">The URI to execute a GET method on.</param>
        /// <returns>HttpResponseMessage</returns>
        public async Task<HttpResponseMessage> GetAsync(UriBuilder theUri)
        {
            HttpResponseMessage response = null;
            int tries = 0;

            try
            {
                // Non-success statuses are retried immediately with no delay. After the last
                // attempt the failing response is returned, so callers must check
                // IsSuccessStatusCode.
                while (tries < 10)
                {
                    // Without ConfigureAwait(false), this continues on the caller's captured
                    // context, unlike the other methods.
                    response = await GetHttpClient().GetAsync(theUri.Uri);

                    if (response != null && response.IsSuccessStatusCode)
                    {
                        break;
                    }

                    tries++;
                }
            }
            catch (Exception ex)
            {
                // An exception ends the retries at once. The caller then gets the last response,
                // or null if none arrived.
                App.LogError(ex, $"Error executing GetAsync on URI '{theUri}'. Tries = {tries}");
            }

            return response;
        }

        /// <summary>
        /// Executes an asynchronous POST method to the given URI.
        /// </summary>
        /// <param name="theUri">The URI to execute a POST method on.</param>
        /// <param name="theContent">The content to apply to the POST method.</param>
        /// <returns>HttpResponseMessage</returns>
        public async Task<HttpResponseMessage> PostAsync(UriBuilder theUri, HttpContent theContent)
        {
            HttpResponseMessage response = null;
            // Starting at 1 gives POST at most 9 attempts, while the other verbs get 10.
            int tries = 1;
            
            try
            {
                while (tries < 10)
                {
                    response = await GetHttpClient().PostAsync(theUri.Uri, theContent).ConfigureAwait(false);

                    if (response != null && response.IsSuccessStatusCode)
                    {
                        break;
                    }

                    tries++;
                }
            }
            catch (Exception ex)
            {
                App.LogError(ex, $"Error executing PostAsync on URI '{theUri}'. Tries = {tries}");
            }

            return response;
        }

        /// <summary>
        /// Executes an asynchronous PUT method on the given URI.
        /// </summary>
        /// <param name="theUri">The URI to execute a PUT method on.</param>
        /// <param name="theContent">The content to apply to the PUT method.</param>
        /// <returns>HttpResponseMessage.</returns>
        public async Task<HttpResponseMessage> PutAsync(UriBuilder theUri, HttpContent theContent)
        {
            HttpResponseMessage response = null;
            int tries = 0;

            try
            {
                while (tries < 10)
                {
                    response = await GetHttpClient().PutAsync(theUri.Uri, theContent).ConfigureAwait(false);

                    if (response != null && response.IsSuccessStatusCode)
                    {
                        break;
                    }

                    tries++;
                }
            }
            catch (Exception ex)
            {
                App.LogError(ex, $"Error executing PostAsync on URI '{theUri}'. Tries = {tries}");
            }

            return response;
        }

        /// <summary>
        /// Executes an asynchronous DELETE method on the given URI.
        /// </summary>
        /// <param name="theUri">The URI to execute a DELETE method on.</param>
        /// <returns>HttpResponseMessage</returns>
        public async Task<HttpResponseMessage> DeleteAsync(UriBuilder theUri)
        {
            HttpResponseMessage response = null;
            int tries = 0;

            try
            {
                while (tries < 10)
                {
                    response = await GetHttpClient().DeleteAsync(theUri.Uri).ConfigureAwait(false);

                    if (response != null && response.IsSuccessStatusCode)
                    {
                        break;
                    }

                    tries++;
                }
            }
            catch (Exception ex)
            {
                App.LogError(ex, $"Error executing DeleteAsync on URI '{theUri}'. Tries = {tries}");
            }

            return response;
        }
    }
}
