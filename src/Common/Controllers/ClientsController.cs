/*
 * Wraps the client REST calls of the program in one shared, lazily created instance. Each call
 * builds a request URI from a constant through UriFormatter.GetUriBuilder, sends it with
 * App.RESTfulService, and turns the response into models with the App HTTP helper service for that
 * model type: client, banned, trespassed or verbal warning. The single add and update calls go
 * through their list versions and take the first returned item. Image upload and download hand
 * their work to WebClientService and report through callbacks. Import reads each spreadsheet with
 * ClientImporter, posts its clients through AddClientsAsync and hands the saved clients to a
 * callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using WelnoVo.Common.CustomParams;
using WelnoVo.Common.ResultObjects;
using WelnoVo.Common.Services;
using WelnoVo.Common.Utilities.Formatters;
using WelnoVo.Common.Utilities.Importers;

using WelnoVo.Model;


namespace WelnoVo.Common.Controllers
{
    public class ClientsController
    {
        #region Properties

        #region Singleton Instance

        // Instatiation of the instance.
        private static readonly Lazy<ClientsController> myInstance = new Lazy<ClientsController>(() => new ClientsController());
        /// <summary>
        /// Lazy&lt;T&gt; with its default thread-safety mode runs the constructor once, even when
        /// several threads read Instance first at the same moment.
        /// </summary>
        public static ClientsController Instance
        {
            // Define the getter of the readonly static instance
            get { return myInstance.Value; }
        }

        #endregion

        #endregion

        #region Public Methods

            #region Client

            public async Task<List<ClientModelExtended>> GetClientsAsync()
            {
                // Requests the whole client list; unlike GetClientAsync, no client is left out
                // here for being deleted.
                HttpResponseMessage response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder(Constants.Uri.GET_CLIENTS_REST, "")).ConfigureAwait(false);

                return App.ClientHTTPHelperService.GetCollectionFrom(response);
            }

            public async Task<List<ClientModelExtended>> GetAllClients_SummaryOnly()
            {
                // Takes the same path as GetClientsAsync but against the summary endpoint, and the
                // same client helper parses the response into the same model type.
                HttpResponseMessage response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder(Constants.Uri.GET_CLIENTS_SUMMARY_REST, "")).ConfigureAwait(false);

                return App.ClientHTTPHelperService.GetCollectionFrom(response);
            }

            public async Task<List<ClientModelExtended>> GetClientsByAsync(string theSearchText, bool theByNickname)
            {
                // The URI is the by-nickname or by-name endpoint, a separator, the escaped search
                // text and a closing separator. Escaping keeps the text as one segment, e.g. "a
                // b/c" is sent as "a%20b%2Fc".
                string uri = $"{(theByNickname ? Constants.Uri.GET_CLIENTS_BYNICKNAME_REST : Constants.Uri.GET_CLIENTS_BYNAME_REST)}{Path.DirectorySeparatorChar}{Uri.EscapeDataString(theSearchText)}{Path.DirectorySeparatorChar}";
                HttpResponseMessage response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder(uri, "")).ConfigureAwait(false);

                return App.ClientHTTPHelperService.GetCollectionFrom(response);
            }

            /// <summary>
            ///     The client, or null when it is deleted
            /// </summary>
            public async Task<ClientModelExtended> GetClientAsync(int theClientID)
            {
                // Uses the same shape as a search URI, with the client ID in place of the text.
                string uri = $"{Constants.Uri.GET_CLIENTS_REST}{Path.DirectorySeparatorChar}{theClientID}{Path.DirectorySeparatorChar}";
                HttpResponseMessage response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder(uri, "")).ConfigureAwait(false);

                var client = App.ClientHTTPHelperService.GetSingleItemFrom(response);
                // Gives null both when the response holds no client and when the stored client has
                // IsDeleted set, so callers handle a single null case.
                return client == null || client.IsDeleted ? null : client;
            }

            public async Task<ClientModelExtended> AddClientAsync(ClientModelExtended theClientToAdd)
            {
                // Wraps the client in a one-element list so one POST path serves single and bulk
                // adds; FirstOrDefault gives null when the server returns an empty list.
                return (await AddClientsAsync(new List<ClientModelExtended>() { theClientToAdd }).ConfigureAwait(false)).FirstOrDefault();
            }

            public async Task<List<ClientModelExtended>> AddClientsAsync(IEnumerable<ClientModelExtended> theClientsToAdd)
            {
                // The whole sequence is serialized into one request body, so any number of clients
                // costs one request.
                HttpContent postContent = App.ClientHTTPHelperService.GetHttpContent(theClientsToAdd);
                HttpResponseMessage response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder(Constants.Uri.ADD_CLIENTS_REST, ""), postContent).ConfigureAwait(false);

                return App.ClientHTTPHelperService.GetCollectionFrom(response);
            }

            public async Task<ClientModelExtended> UpdateClientAsync(ClientModelExtended theClientToUpdate)
            {
                // Uses the same one-element wrapping as AddClientAsync, with the update endpoint.
                return (await UpdateClientsAsync(new List<ClientModelExtended>() { theClientToUpdate }).ConfigureAwait(false)).FirstOrDefault();
            }

            public async Task<List<ClientModelExtended>> UpdateClientsAsync(IEnumerable<ClientModelExtended> theClientsToUpdate)
            {
                HttpContent postContent = App.ClientHTTPHelperService.GetHttpContent(theClientsToUpdate);
                // Updates are also sent with PostAsync; only the endpoint constant tells them
                // apart from adds.
                HttpResponseMessage response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder(Constants.Uri.UPDATE_CLIENTS_REST, ""), postContent).ConfigureAwait(false);

                return App.ClientHTTPHelperService.GetCollectionFrom(response);
            }

            public async Task<ClientModelExtended> DeleteClientAsync(int theClientID)
            {
                string uri = $"{Constants.Uri.DELETE_CLIENT_REST}{Path.DirectorySeparatorChar}{theClientID}{Path.DirectorySeparatorChar}";
                // Sends an HTTP DELETE; the item parsed from the response is returned as it is,
                // without the IsDeleted check that GetClientAsync applies.
                HttpResponseMessage response = await App.RESTfulService.DeleteAsync(UriFormatter.GetUriBuilder(uri, "")).ConfigureAwait(false);

                return App.ClientHTTPHelperService.GetSingleItemFrom(response);
            }

            /// <summary>
            ///     Sets each empty date of the model to DateTime.MinValue, the server's empty date
            /// </summary>
            public static void SetEmptyDateTimePropertiesToMinimum<T>(T theModel)
            {
                // Only readable and writable properties of exactly DateTime? are touched, and T is
                // the compile-time type, so properties declared only on a derived runtime type are
                // skipped. A null BirthDate, for example, becomes DateTime.MinValue, while a date
                // already set is kept.
                foreach (var prop in typeof(T).GetProperties().Where(x => x.CanRead && x.CanWrite && x.PropertyType == typeof(DateTime?)))
                {
                    if (prop.GetValue(theModel) == null)
                        prop.SetValue(theModel, DateTime.MinValue);
                }
            }

            #endregion

            #region Banned

            public async Task<List<BannedClientRelModel>> GetAllBannedClientRels()
            {
                // Banned, trespassed and verbal warning calls follow the client pattern, each with
                // its own helper service for parsing and serializing.
                HttpResponseMessage response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder(Constants.Uri.BANNED_CLIENT_ALL_GET_REST, "")).ConfigureAwait(false);

                return App.BannedClientHTTPHelperService.GetCollectionFrom(response);
            }

            public async Task<List<BannedClientRelModel>> AddBannedClientsAsync(IEnumerable<BannedClientRelModel> theBannedClientsToAdd)
            {
                HttpContent postContent = App.BannedClientHTTPHelperService.GetHttpContent(theBannedClientsToAdd);
                // Adding posts to the constant named with PUT and updating posts to the one named
                // with POST; both calls use PostAsync.
                HttpResponseMessage response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder(Constants.Uri.BANNED_CLIENT_PUT_REST, ""), postContent).ConfigureAwait(false);

                return App.BannedClientHTTPHelperService.GetCollectionFrom(response);
            }

            public async Task<List<BannedClientRelModel>> UpdateBannedClientsAsync(IEnumerable<BannedClientRelModel> theBannedClientsToUpdate)
            {
                HttpContent postContent = App.BannedClientHTTPHelperService.GetHttpContent(theBannedClientsToUpdate);
                HttpResponseMessage response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder(Constants.Uri.BANNED_CLIENT_POST_REST, ""), postContent).ConfigureAwait(false);

                return App.BannedClientHTTPHelperService.GetCollectionFrom(response);
            }

            #endregion

            #region Trespassed

            public async Task<List<TrespassedClientRelModel>> GetAllTrespassedClientRels()
            {
                // Requests every trespass link; nothing is filtered on the client side.
                HttpResponseMessage response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder(Constants.Uri.TRESPASSED_CLIENT_ALL_GET_REST, "")).ConfigureAwait(false);

                return App.TrespassedClientHTTPHelperService.GetCollectionFrom(response);
            }

            public async Task<List<TrespassedClientRelModel>> AddTrespassedClientsAsync(IEnumerable<TrespassedClientRelModel> theTrespassedClientsToAdd)
            {
                HttpContent postContent = App.TrespassedClientHTTPHelperService.GetHttpContent(theTrespassedClientsToAdd);
                // Adds use the PUT-named constant and updates use the POST-named one, both sent
                // through PostAsync.
                HttpResponseMessage response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder(Constants.Uri.TRESPASSED_CLIENT_PUT_REST, ""), postContent).ConfigureAwait(false);

                return App.TrespassedClientHTTPHelperService.GetCollectionFrom(response);
            }

            public async Task<List<TrespassedClientRelModel>> UpdateTrespassedClientsAsync(IEnumerable<TrespassedClientRelModel> theTrespassedClientsToUpdate)
            {
                HttpContent postContent = App.TrespassedClientHTTPHelperService.GetHttpContent(theTrespassedClientsToUpdate);
                HttpResponseMessage response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder(Constants.Uri.TRESPASSED_CLIENT_POST_REST, ""), postContent).ConfigureAwait(false);

                return App.TrespassedClientHTTPHelperService.GetCollectionFrom(response);
            }

            #endregion

            #region Verbal Warnings

            public async Task<List<ClientVerbalWarningRelModel>> GetAllClientVerbalWarnings()
            {
                // Requests every verbal warning link; nothing is filtered on the client side.
                HttpResponseMessage response = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder(Constants.Uri.CLIENT_VERBAL_WARNINGS_ALL_GET_REST, "")).ConfigureAwait(false);

                return App.ClientVerbalWarningHTTPHelperService.GetCollectionFrom(response);
            }

            public async Task<List<ClientVerbalWarningRelModel>> AddClientVerbalWarnings(IEnumerable<ClientVerbalWarningRelModel> theVerbalWarningsToAdd)
            {
                HttpContent postContent = App.ClientVerbalWarningHTTPHelperService.GetHttpContent(theVerbalWarningsToAdd);
                HttpResponseMessage response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder(Constants.Uri.CLIENT_VERBAL_WARNINGS_PUT_REST, ""), postContent).ConfigureAwait(false);

                return App.ClientVerbalWarningHTTPHelperService.GetCollectionFrom(response);
            }

            public async Task<List<ClientVerbalWarningRelModel>> UpdateClientVerbalWarnings(IEnumerable<ClientVerbalWarningRelModel> theVerbalWarningsToUpdate)
            {
                HttpContent postContent = App.ClientVerbalWarningHTTPHelperService.GetHttpContent(theVerbalWarningsToUpdate);
                HttpResponseMessage response = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder(Constants.Uri.CLIENT_VERBAL_WARNINGS_POST_REST, ""), postContent).ConfigureAwait(false);

                return App.ClientVerbalWarningHTTPHelperService.GetCollectionFrom(response);
            }

            #endregion

            #region Images and Import

            /// <summary>
            ///     Uploads the images of the upload folder and hands on one "SUCCESS:", "SKIPPED:" or "ERROR:" line for each
            /// </summary>
            public async Task UploadImages(Action<List<string>> theResultCallback)
            {
                // Only the absolute Uri of the builder is passed on to the upload service.
                var theUri = UriFormatter.GetUriBuilder(Constants.Uri.POST_CLIENT_PROFILE_IMAGE, "").Uri;
                // Takes the files of the upload folder as FileService lists them; WebClientService
                // produces one result line for each file.
                var theResults = await WebClientService.Instance.UploadImages(theUri, FileService.Instance.GetFiles(App.DIRECTORY_DEFAULT_IMAGES_UPLOAD)).ConfigureAwait(false);

                // Without a callback the result lines are dropped.
                theResultCallback?.Invoke(theResults);
            }

            /// <summary>
            ///     Downloads the image of each client into the download folder, named after the client's ID
            /// </summary>
            public async Task DownloadImages(Action<List<FileParamsResult>> theResultCallback, List<ClientModelExtended> theClients)
            {
                // Clients without an ImageSource are skipped. The image URL is
                // App.ClientImageSourceURLBase and ImageSource concatenated, so ImageSource must
                // complete that base; new Uri throws UriFormatException when the joined text is
                // not an absolute URI.
                var theFileParams = theClients.Where(x => !string.IsNullOrEmpty(x.ImageSource)).Select(x =>
                {
                    var theFileName = string.Format(Constants.Formatting.USER_IMAGE_DEFAULT, x.LastName, x.FirstName, x.ClientID);
                    return new FileParams
                    {
                        Uri = new Uri(App.ClientImageSourceURLBase + x.ImageSource),
                        FileName = theFileName,
                        FilePath = Path.Combine(App.DIRECTORY_DEFAULT_IMAGES_DOWNLOAD, theFileName)
                    };
                }).ToList();

                // The download results come back to the caller only through the callback.
                var theResults = await WebClientService.Instance.DownloadImages(theFileParams).ConfigureAwait(false);

                theResultCallback?.Invoke(theResults);
            }

            /// <summary>
            ///     Reads the clients of each spreadsheet, adds them and hands on the saved clients
            /// </summary>
            public async void Import(string[] theFilePaths, Action<List<ClientModelExtended>> theImportedCallback)
            {
                // Collects the saved clients of all files so that one callback call reports them
                // together.
                var theImportedClients = new List<ClientModelExtended>();

                // A single try covers the whole loop, so a failure in one file stops the files
                // after it, while clients saved from earlier files are still handed on.
                try
                {
                    foreach (var theFilePath in theFilePaths)
                    {
                        var theClients = ClientImporter<ClientModelExtended>.Instance.Import(theFilePath);
                        // Empty sheets send no request.
                        if (theClients.Any())
                            theImportedClients.AddRange(await AddClientsAsync(theClients).ConfigureAwait(false));
                    }
                }
                catch (Exception ex)
                {
                    App.LogError(ex, "Error importing clients.", true);
                }

                // Because the method is async void, callers can't await it; this callback, run
                // after success or failure, is their only completion signal.
                theImportedCallback?.Invoke(theImportedClients);
            }

            #endregion

        #endregion
    }
}
