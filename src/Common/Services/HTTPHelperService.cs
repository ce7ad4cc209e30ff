/*
 * Converts between models of type T and JSON HTTP bodies. Outgoing models are serialized with
 * Json.NET into UTF-8 application/json content. Incoming bodies are screened for error payloads,
 * then deserialized into a List<T> with CustomDataContractResolver. Collection reads and
 * single-item reads share one path, so a failed status or an error body yields an empty list or
 * default(T).
 */
namespace WelnoVo.Common.Services
{
    using WelnoVo.Common.ContractResolvers;
    using WelnoVo.Common.CustomAttributes;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Text;

    public class HTTPHelperService<T>
    {
        /// <summary>
        /// The field is static in a generic class, so each closed T has its own lazily built
        /// instance.
        /// </summary>
        private static readonly Lazy<HTTPHelperService<T>> myLazy = new Lazy<HTTPHelperService<T>>(() => { return new HTTPHelperService<T>(); });

        public static HTTPHelperService<T> Instance
        {
            get
            {
                return HTTPHelperService<T>.myLazy.Value;
            }
        }

        public HttpContent GetHttpContent(IEnumerable<T> theModel)
        {
            StringContent output = null;

            // Serialization failures are logged and null is returned, so check the result before
            // sending.
            try
            {
                output = GetStringContent(theModel);
            }
            catch (Exception ex)
            {
                App.LogError(ex, "Error retrieving string content from IEnumerable (" + (theModel != null ? theModel.GetType().ToString() : "object is null") + ").");
            }

            return output;
        }

        public HttpContent GetHttpContent(T theModel)
        {
            StringContent output = null;

            try
            {
                output = GetStringContent(theModel);
            }
            catch (Exception ex)
            {
                App.LogError(ex, "Error retrieving string content from " + (theModel != null ? theModel.GetType().ToString() : "object is null") + ".");
            }

            return output;
        }

        private StringContent GetStringContent(object theObject)
        {
            return new StringContent(JsonConvert.SerializeObject(theObject), Encoding.UTF8, "application/json");
        }

        public List<T> GetCollectionFrom(HttpResponseMessage theResponse)
        {
            return GetCollectionFromResponse(theResponse);
        }

        public int GetIntFrom(HttpResponseMessage theResponse)
        {
            try
            {
                // All square brackets are removed so that a one-element array such as
                // [{"TypeInt":5}] parses as an object and gives 5. .Result blocks until the body
                // has been read.
                return (int)JObject.Parse(theResponse.Content.ReadAsStringAsync().Result.Replace("[", "").Replace("]", ""))["TypeInt"];
            }
            catch (Exception ex)
            {
                App.LogError(ex, "Error retrieving int from (HTTPResponseObjects): " + ex.Message);
            }

            return 0;
        }

        public T GetSingleItemFrom(HttpResponseMessage theResponse)
        {
            // An empty list from a failed or empty response gives default(T).
            return GetCollectionFromResponse(theResponse).FirstOrDefault();
        }

        private List<T> GetCollectionFromResponse(HttpResponseMessage theResponse)
        {
            List<T> output = new List<T>();

            try
            {
                if (theResponse.IsSuccessStatusCode)
                {
                    output = GetDeserializedObjectList(theResponse) ?? new List<T>();
                }
                else
                {
                    // Turning the bad status into an exception sends it to the same log call as
                    // read and parse failures, and the empty list stays the result.
                    throw new Exception("HttpResponseMessage.IsSuccessStatusCode = false");
                }
            }
            catch (Exception ex)
            {
                App.LogError(ex, string.Format("Response code: {0}", theResponse?.StatusCode));
            }

            return output;
        }

        public List<T> GetDeserializedObjectList(HttpResponseMessage theResponse)
        {
            string results = theResponse.Content.ReadAsStringAsync().Result;

            // Exact string match only, so the same object with extra whitespace gets past this
            // check.
            if (string.Equals(results, "{\"success\":0}"))
            {
                App.LogError(new Exception("Unable to deserialize response: " + results), string.Format("Status code: {0}", theResponse?.StatusCode));
                return new List<T>();
            }

            // Matched case-insensitively anywhere in the body.
            if (results.ToLower().Contains("server error") || results.ToLower().Contains("errorcode"))
            {
                App.LogError(null, string.Format("Error fetching from the server: {0}\n\nStatus Code: {1}", results, theResponse?.StatusCode), true);
                return new List<T>();
            }

            // A malformed body throws here. GetCollectionFromResponse logs it and returns an empty
            // list, but direct callers receive the exception.
            return JsonConvert.DeserializeObject<List<T>>(results, new JsonSerializerSettings { ContractResolver = new CustomDataContractResolver() });
        }
    }
}
