/*
 * Backs a client administration window. It loads clients from ClientsController into a private
 * cache and builds the displayed ClientItems from that cache, ordered by name and filtered by the
 * search text. It exposes commands to add, edit, delete, save, refresh, and upload or download
 * images. The view plugs in GetSelectedClientItems to report its multi-selection, and handles
 * SelectAllClients and OnSetSelectedItem to apply selections this model asks for. Commands start
 * async work without awaiting it: each starts the wait spinner, and a later step stops it.
 * Collections bound to the UI are replaced through the application dispatcher.
 */
using WelnoVo.Common;
using WelnoVo.Common.Controllers;
using WelnoVo.Common.ResultObjects;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

using System.Windows.Input;
using WelnoVo.Common.Enums;

namespace WelnoVo.ViewModel
{

    public class ClientAdminViewModel : BaseViewModel
    {

        /// <summary>
        /// Set by the view to return its current multi-selection. While it is unset,
        /// SelectedClientItems is null and the count in BtnDownloadImageText comes out blank.
        /// </summary>
        public Func<List<ClientModelExtended>> GetSelectedClientItems;
        /// <summary>
        /// Raised with a boxed bool as the sender: true asks the view to select every row, false
        /// asks it to clear the selection.
        /// </summary>
        public EventHandler SelectAllClients;
        public EventHandler RefreshClientsControl;
        /// <summary>
        /// Raised with a Tuple of a client and its index in ClientItems as the sender, so the view
        /// can select that row.
        /// </summary>
        public EventHandler OnSetSelectedItem;

        /// <summary>
        /// Set by ImagesDownloadResult. The next StartSearchAsync run consumes it: that run raises
        /// SelectAllClients instead of selecting the first row, then clears the flag.
        /// </summary>
        private bool mySetSelectAll = false;
        /// <summary>
        /// The selected client's image source as it was at selection time. SaveClientAsync reports
        /// and audits this as the old value.
        /// </summary>
        private string myImageSourceCache = null;
        /// <summary>
        /// The full, unfiltered client list. LoadClientsAsync, searches and UpdateClientsAsync
        /// build ClientItems from it, so it must be current before a search starts.
        /// </summary>
        private List<ClientModelExtended> myClientItemsCache = null;

        private ObservableCollection<ClientModelExtended> myClientItems;
        public ObservableCollection<ClientModelExtended> ClientItems
        {
            get { return myClientItems; }
            set
            {
                myClientItems = value;

                // ClientCountHeader is computed from this collection, so it is notified with every
                // replacement.
                OnPropertyChanged("ClientItems");
                OnPropertyChanged("ClientCountHeader");
            }
        }

        private List<ClientModelExtended> SelectedClientItems => GetSelectedClientItems?.Invoke();

        private ClientModelExtended mySelectedClientItem = null;
        public ClientModelExtended SelectedClientItem
        {
            get
            {
                return mySelectedClientItem;
            }
            set
            {
                mySelectedClientItem = value;
                // ClientImageSourceText writes straight into the selected client object. Without
                // this copy taken at selection time, the old value would be gone by the time of
                // the save.
                myImageSourceCache = mySelectedClientItem?.ImageSource;
                // Clears any "Updated!" note so it does not carry over to a newly selected client.
                ImageSourceUpdateDescription = string.Empty;

                // Every derived property that reads the selected client is re-notified here.
                OnPropertyChanged("SelectedClientItem");
                OnPropertyChanged("ClientImageSourceText");
                OnPropertyChanged("SelectedClientItemImageSource");
                OnPropertyChanged("SelectedClientHeader");
                OnPropertyChanged("BtnDownloadImageText");
            }
        }

        /// <summary>
        /// Receives a list index on download and save, a client ID from GetClientIDAfter on delete,
        /// and is reset to 0 when select-all is cleared.
        /// </summary>
        private int mySelectedClientItemIndexCache = 0;
        private int mySelectedClientItemIndex;
        public int SelectedClientItemIndex
        {
            get { return mySelectedClientItemIndex; }
            set
            {
                mySelectedClientItemIndex = value;

                OnPropertyChanged("SelectedClientItemIndex");
            }
        }

        public string ClientImageSourceText
        {
            get { return SelectedClientItem?.ImageSource; }
            set
            {
                // Needs a selected client; with none, the setter throws a NullReferenceException.
                SelectedClientItem.ImageSource = value;

                OnPropertyChanged("ClientImageSourceText");
                OnPropertyChanged("SelectedClientItemImageSource");
            }
        }

        private string mySearchClientText;
        public string SearchClientText
        {
            get { return mySearchClientText; }
            set
            {
                mySearchClientText = value;

                OnPropertyChanged("SearchClientText");

                // Each change re-filters ClientItems by starting a search that is not awaited.
                SearchClients();
            }
        }

        /// <summary>
        /// For example, 12 items give "12 Client(s)"; a null ClientItems leaves the number blank.
        /// </summary>
        public string ClientCountHeader => string.Format("{0} Client(s)", ClientItems?.Count);
        public string SelectedClientHeader => GetSelectedClientHeader();

        public string SelectedClientItemImageSource => GetImageSource();

        public string ImageUploadFilesLocation => App.DIRECTORY_DEFAULT_IMAGES_UPLOAD;
        public string ImageDownloadFilesLocation => App.DIRECTORY_DEFAULT_IMAGES_DOWNLOAD;
        /// <summary>
        /// Both buttons follow the base class's IsBusy. RefreshClientsAsync re-notifies them once
        /// its spinner stops.
        /// </summary>
        public bool BtnUploadEnabled => !IsBusy;
        public bool BtnDownloadEnabled => !IsBusy;
        public string BtnDownloadImageText => string.Format("Download {0} Image(s)", SelectedClientItems?.Count);
        private string myImageSourceUpdateDescription;
        public string ImageSourceUpdateDescription
        {
            get { return myImageSourceUpdateDescription; }
            set
            {
                myImageSourceUpdateDescription = value;

                OnPropertyChanged("ImageSourceUpdateDescription");
            }
        }

        private ICommand myCmdAddClient;
        public ICommand CmdAddClient
        {
            // Each command is created on first read and cached in its field. The setter can
            // replace it.
            get { return myCmdAddClient ?? (myCmdAddClient = new Updater<object>(x => { ProcessCmdAddClient(); })); }

            set { myCmdAddClient = value; }
        }

        private ICommand myCmdEditClient;
        public ICommand CmdEditClient
        {
            get { return myCmdEditClient ?? (myCmdEditClient = new Updater<object>(x => { ProcessCmdEditClient(); })); }
            set { myCmdEditClient = value; }
        }

        private ICommand myCmdDeleteClient;
        public ICommand CmdDeleteClient
        {
            get { return myCmdDeleteClient ?? (myCmdDeleteClient = new Updater<object>(x => { ProcessCmdDeleteClients(); })); }
            set { myCmdDeleteClient = value; }
        }

        private ICommand myCmdRefreshClients;
        public ICommand CmdRefreshClients
        {
            get { return myCmdRefreshClients ?? (myCmdRefreshClients = new Updater<object>(x => { ProcessCmdRefreshClients(); })); }
            set { myCmdRefreshClients = value; }
        }

        private ICommand myCmdClearSearchText;
        public ICommand CmdClearSearchText
        {
            get { return myCmdClearSearchText ?? (myCmdClearSearchText = new Updater<object>(x => { ProcessCmdClearSearchText(); })); }
            set { myCmdClearSearchText = value; }
        }

        private ICommand myCmdSelectUnselectAll;
        public ICommand CmdSelectUnselectAll
        {
            get { return myCmdSelectUnselectAll ?? (myCmdSelectUnselectAll = new Updater<object>(x => { ProcessCmdSelectUnselectAll(); })); }
            set { myCmdSelectUnselectAll = value; }
        }

        private ICommand myCmdSaveClient;
        public ICommand CmdSaveClient
        {
            get { return myCmdSaveClient ?? (myCmdSaveClient = new Updater<object>(x => { ProcessCmdSaveClient(); })); }
            set { myCmdSaveClient = value; }
        }

        private ICommand myCmnSetImageSourceFromName;
        public ICommand CmnSetImageSourceFromName
        {
            get { return myCmnSetImageSourceFromName ?? (myCmnSetImageSourceFromName = new Updater<object>(x => { ProcessCmdSetImageSourceFromName(); })); }
            set { myCmnSetImageSourceFromName = value; }
        }

        private ICommand myCmdUploadImages;
        public ICommand CmdUploadImages
        {
            get { return myCmdUploadImages ?? (myCmdUploadImages = new Updater<object>(x => { ProcessCmdUploadImages(); })); }
            set { myCmdUploadImages = value; }
        }

        private ICommand myCmdDownloadImages;
        public ICommand CmdDownloadImages
        {
            get { return myCmdDownloadImages ?? (myCmdDownloadImages = new Updater<object>(x => { ProcessCmdDownloadImages(); })); }
            set { myCmdDownloadImages = value; }
        }

        private ICommand myCmdClose;
        public ICommand CmdClose
        {
            get { return myCmdClose ?? (myCmdClose = new Updater<object>(x => { ProcessCommandExit(); })); }
            set { myCmdClose = value; }
        }


        /// <summary>
        /// Init starts the first load without awaiting it, so the constructor returns before any
        /// clients arrive.
        /// </summary>
        public ClientAdminViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle)
        {
            Init();
        }


        #region Initializations

        private void Init()
        {
            OnPropertyChanged("ImageUploadFilesLocation");

            // Created before the load because ToggleSelectAll and searches read the cache.
            myClientItemsCache = new List<ClientModelExtended>();

            _ = RefreshClientsAsync();
        }

        #endregion //End Init


        #region Command Processing

        private void ProcessCmdAddClient()
        {
            AddClient();
        }

        public void ProcessCmdEditClient()
        {
            EditClient();
        }

        private void ProcessCmdDeleteClients()
        {
            _ = DeleteClientAsync();
        }

        private void ProcessCmdRefreshClients()
        {
            _ = RefreshClientsAsync();
        }

        private void ProcessCmdClearSearchText()
        {
            SearchClientText = string.Empty;
        }

        private void ProcessCmdSelectUnselectAll()
        {
            ToggleSelectAll();
        }

        private void ProcessCmdSaveClient()
        {
            // The spinner started here is stopped in SaveClientAsync's finally block.
            StartStopWaitSpinner(true);
            _ = SaveClientAsync();
        }

        private void ProcessCmdUploadImages()
        {
            // Once ImagesUploadResult is called back, it ends in RefreshClientsAsync, which stops
            // this spinner.
            StartStopWaitSpinner(true);
            _ = UploadImages();
        }

        private void ProcessCmdDownloadImages()
        {
            // Nothing starts unless ConfirmDownloadImages passes. That check covers an empty
            // selection and large batches.
            if (!ConfirmDownloadImages())
                return;

            StartStopWaitSpinner(true);
            _ = DownloadImages();
        }

        private void ProcessCmdSetImageSourceFromName()
        {
            // Example: client 42 named Ann Lee gives "AnnLee_42.jpg". A non-positive ID or a
            // missing name gives "user.png". The assignment goes through ClientImageSourceText, so
            // it changes the selected client and refreshes the preview. A client must be selected.
            ClientImageSourceText =
                (SelectedClientItem.ClientID > 0 && !string.IsNullOrEmpty(SelectedClientItem.FirstName) && !string.IsNullOrEmpty(SelectedClientItem.LastName))
                    ? $"{SelectedClientItem.FirstName}{SelectedClientItem.LastName}_{SelectedClientItem.ClientID}.jpg"
                    : "user.png";
        }


        #endregion //End Command Processing


        #region Client Editing

        private void AddClient()
        {
            // Adding and editing both do nothing while App.IsConnected is false.
            if (!App.IsConnected)
                return;

            // A null model opens the add/edit view empty. Its save result comes back through
            // AddEditClientSaveResult.
            App.ShowView(Views.ADDEDITCLIENT, null, AddEditClientSaveResult);
        }

        private void EditClient()
        {
            if (SelectedClientItem == null || !App.IsConnected)
                return;

            App.ShowView(Views.ADDEDITCLIENT, SelectedClientItem, AddEditClientSaveResult);
        }

        private void AddEditClientSaveResult(ClientModelExtended theClient)
        {
            // Queues the cache update and search on the UI dispatcher. The queued delegate is not
            // awaited by the caller.
            Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                await UpdateClientsAsync(theClient).ConfigureAwait(false);
            }), null);
        }

        private async Task UpdateClientsAsync(ClientModelExtended theClientToUpdate)
        {
            if (theClientToUpdate == null) return;

            // Replace-or-add: an entry with the same ID is removed, then the returned object is
            // added. The cache then holds the saved instance, and the message says "Updated" or
            // "Added".
            ClientModelExtended existingClient = myClientItemsCache.FirstOrDefault(x => x.ClientID == theClientToUpdate.ClientID);

            if (existingClient != null)
            {
                myClientItemsCache.Remove(existingClient);

                DisplayUpdateMessage(theClientToUpdate.FullName + " Was Successfully Updated.");
            }
            else
                DisplayUpdateMessage(theClientToUpdate.FullName + " Was Successfully Added.");

            // Skips the add if another entry with this ID is still in the cache.
            if (!myClientItemsCache.Any(x => x.ClientID == theClientToUpdate.ClientID))
                myClientItemsCache.Add(theClientToUpdate);

            // Re-sorts the cache by FullName so the new or renamed client lands in its place.
            myClientItemsCache = GetClientsOrdered().ToList();

            // Awaited so ClientItems is rebuilt before the saved client is looked up in it.
            await StartSearchAsync(SearchClientText)
                .ConfigureAwait(false);

            // the saved client is not listed when it does not match the search text
            ClientModelExtended savedClient = ClientItems.FirstOrDefault(x => x.ClientID == theClientToUpdate.ClientID);
            if (savedClient == null)
                return;

            // This is an index in the filtered list, the one the view shows.
            int newSelectedIndex = ClientItems.IndexOf(savedClient);

            OnSetSelectedItem?.Invoke(new Tuple<ClientModelExtended, int>(theClientToUpdate, newSelectedIndex), new EventArgs());
        }

        private async Task DeleteClientAsync()
        {
            // Returns while disconnected or if the user declines. In both cases the spinner is
            // never started.
            if (!App.IsConnected) return;

            if (!UserConfirmsDeleteClient(SelectedClientItem))
                return;

            StartStopWaitSpinner(true);

            // The delete is verified by reading the client back: a null from GetClientAsync counts
            // as deleted.
            await ClientsController.Instance.DeleteClientAsync(SelectedClientItem.ClientID);

            ClientModelExtended c_dbClient = await ClientsController.Instance.GetClientAsync(SelectedClientItem.ClientID);

            await ProcessDeletedClientAsync(SelectedClientItem, (c_dbClient == null))
                .ConfigureAwait(false);

            // Stops the spinner whether or not the delete was confirmed as successful.
            StartStopWaitSpinner(false);
        }

        private bool UserConfirmsDeleteClient(ClientModelExtended theClientToDelete) =>
            App.ShowMessageBox(
                    "Delete Client",
                    "WAIT!!!\n\nAre you sure you want to delete the following client?\n\n"
                        + theClientToDelete.FullClientIdentifier + "\n\nThis CANNOT be undone.",
                    MessageBoxImage.Question, MessageBoxButton.YesNo)
                == MessageBoxResult.Yes;

        /// <summary>
        /// On failure, shows an error and leaves the list as it is. On success, it audits, finds
        /// the neighbouring client, drops the client from the cache, reloads App's clients and
        /// clears the search.
        /// </summary>
        private async Task ProcessDeletedClientAsync(ClientModelExtended theClientToDelete, bool theWasDeleted)
        {
            if (!theWasDeleted)
            {
                App.ShowMessageBox(
                    "Oops, that's not right",
                    "Client was not deleted. Try that again.\n\nIf the problem persists, check the application error logs and contact tech support.",
                    MessageBoxImage.Error, MessageBoxButton.OK);

                return;
            }

            App.AddAuditEntry(
                "Client DELETED",
                theClientToDelete.ToString(),
                "No Data");

            DisplayUpdateMessage(theClientToDelete.FullName + " was successfully deleted.");

            // Computed from ClientItems while the deleted client is still listed there.
            mySelectedClientItemIndexCache = GetClientIDAfter(theClientToDelete);

            DeleteFromClientCache(theClientToDelete);

            await App.RefreshClientsAsync()
                .ConfigureAwait(false);

            // Clearing the text runs SearchClients, which rebuilds ClientItems from the cache
            // without the deleted client.
            SearchClientText = string.Empty;
        }

        /// <summary>
        /// Picks the row that should follow a deletion and returns its ClientID, or -1. With 5
        /// rows: deleting index 2 moves to index 3, and deleting index 4 moves back to index 3. The
        /// only row (count 1, index 0) and a client not found in a list of more than one both give
        /// -1.
        /// </summary>
        private int GetClientIDAfter(ClientModelExtended theClient)
        {
            int clientsCount = ClientItems.Count;
            int clientIndex = ClientItems.IndexOf(theClient);
            int indexToGrab = 0;

            if (clientIndex == 0 && clientsCount == 1)
                clientIndex--;
            else if (clientIndex == (clientsCount - 1))
                clientIndex--;
            else if (clientIndex >= 0 && (clientsCount > clientIndex))
                clientIndex++;

            indexToGrab = clientIndex;

            return ((indexToGrab != -1) ? ClientItems[indexToGrab].ClientID : indexToGrab);
        }

        /// <summary>
        /// Removes only the first entry with a matching ClientID. A client missing from the cache
        /// is ignored.
        /// </summary>
        private void DeleteFromClientCache(ClientModelExtended theUpdatedClient)
        {
            if (myClientItemsCache.Any(x => x.ClientID == theUpdatedClient.ClientID) == false)
                return;

            ClientModelExtended existingClient = myClientItemsCache.FirstOrDefault(x => x.ClientID == theUpdatedClient.ClientID);
            if (existingClient == null)
                return;

            myClientItemsCache.Remove(existingClient);
        }
        #endregion //End Client Editing


        #region Data Refresh

        private void ToggleSelectAll()
        {
            // Selects all when the selected count differs from the cache count; otherwise clears.
            // For example, 3 of 10 selected selects all, and 10 of 10 clears.
            // GetSelectedClientItems must be set, or the Count read throws.
            bool doSelect = !(SelectedClientItems.Count == myClientItemsCache.Count);

            SelectAllClients?.Invoke(doSelect, new EventArgs());

            OnPropertyChanged("BtnDownloadImageText");

            //Reset so that the details section does not show. Only show the details section 
            //if only one client is select with button below.
            if (doSelect == false)
                mySelectedClientItemIndexCache = 0;
        }

        private async Task RefreshClientsAsync(bool theDownloadImages = false)
        {
            //We're going to do asuynchronous operations on background threads. Lock the screen
            //down and wait for the efforts to finish. Otherwise, your system could appear
            //to be "locked up."

            StartStopWaitSpinner(true);

            // Empties the list on the UI thread before loading, so stale rows are not shown during
            // the fetch.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ClientItems = new ObservableCollection<ClientModelExtended>();

            }), null);

            if (theDownloadImages)
                await DownloadImages().ConfigureAwait(false);
            else
                await LoadClientsAsync().ConfigureAwait(false);

            // The spinner stops only after the load or download finishes. The button states are
            // then re-notified for the new IsBusy.
            StartStopWaitSpinner(false);

            OnPropertyChanged("BtnDownloadEnabled");
            OnPropertyChanged("BtnUploadEnabled");
        }

        private async Task LoadClientsAsync()
        {
            // Fetches every client and replaces the whole cache. The ordered list is then rebuilt
            // on the UI thread, and a non-blank search text is reapplied.
            List<ClientModelExtended> clientItems = await ClientsController.Instance.GetClientsAsync().ConfigureAwait(false);

            myClientItemsCache = clientItems;

            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ClientItems = new ObservableCollection<ClientModelExtended>(GetClientsOrdered());

                if (!string.IsNullOrWhiteSpace(SearchClientText))
                {
                    SearchClients(SearchClientText);
                }
            }));
        }

        /// <summary>
        /// Returns a new list sorted by FullName, so callers can filter it without touching the
        /// cache.
        /// </summary>
        private IList<ClientModelExtended> GetClientsOrdered() => myClientItemsCache.OrderBy(x => x.FullName).ToList();

        private async Task DownloadImages()
        {
            // Remembers the current row index before downloading.
            mySelectedClientItemIndexCache = mySelectedClientItemIndex;

            // Passes the view's current multi-selection and hands ImagesDownloadResult to the
            // controller for reporting.
            await ClientsController.Instance.DownloadImages(ImagesDownloadResult, SelectedClientItems).ConfigureAwait(false);

        }

        private async Task UploadImages()
        {
            await ClientsController.Instance.UploadImages(ImagesUploadResult).ConfigureAwait(false);
        }

        private void ImagesUploadResult(List<string> theResults)
        {
            try
            {
                // Counts results containing "success" in any letter case; every other result
                // counts as skipped. For example, 8 results with 6 successes report 6 uploaded and
                // 2 skipped.
                int successes = theResults.Where(x => x.ToLower().Contains("SUCCESS".ToLower())).Count();
                int skips = theResults.Count - successes;

                App.ShowMessageBox(
                    "Images Uploaded",
                    $"{successes} image(s) uploaded successfully.\n{skips} image(s) skipped." +
                    $"\n\nIf this is not correct, check the application error logs." +
                    $"\n\nNote: Only image files with the '.jpg' or '.png' extension and less than 10mb in size will be uploaded.",
                    MessageBoxImage.Asterisk, MessageBoxButton.OK);

            }
            catch (Exception c_exc)
            {
                App.LogError(c_exc, $"An error occurred while finalzing images uploading. Images may not have uploaded properly.\n\n{c_exc.Message}.", true);
            }
            finally
            {
                 // Runs even if building the summary throws, so the list reloads and the spinner
                 // stops.
                 _ = RefreshClientsAsync();
            }

        }

        private void ImagesDownloadResult(List<FileParamsResult> theResults)
        {
            // Narrows the cache to the clients whose images downloaded. A copy is taken first,
            // because the cache is cleared and refilled from that copy.
            var theClients = myClientItemsCache.ToList();
            myClientItemsCache.Clear();

            foreach (FileParamsResult c_result in theResults.Where(x => x.ResultStatus.Equals(ResultStatus.SUCCESS)))
            {
                try
                {
                    // Example: "AnnLee_42.jpg" splits on '_' to "42.jpg", becomes "42", and parses
                    // as client 42. Only ".jpg" is stripped, so other names fail the parse and are
                    // skipped.
                    bool isParsed = Int32.TryParse(c_result.FileParams.FileName.Split('_').Last().Replace(".jpg", string.Empty), out int clientID);
                    if (!isParsed) continue;

                    ClientModelExtended c_client = theClients.FirstOrDefault(x => x.ClientID == clientID);

                    if (c_client == null) continue;

                    // Adds a new ClientModelExtended built from the matching client, not the
                    // cached object itself.
                    myClientItemsCache.Add(new ClientModelExtended(c_client));
                }
                catch (Exception) { }
            }

            // The next StartSearchAsync run reads this flag and asks the view to select every
            // listed row.
            mySetSelectAll = true;

            _ = RefreshClientsAsync();
        }


        #endregion //End Data Refresh


        #region Data Processing

        /// <summary>
        /// With no image source, returns the relative placeholder path. Otherwise the source is
        /// appended to App.ClientImageSourceURLBase; for example "AnnLee_42.jpg" follows the base
        /// URL.
        /// </summary>
        private string GetImageSource()
        {
            if (string.IsNullOrEmpty(SelectedClientItem?.ImageSource))
                return "../Images/user.png";

            return App.ClientImageSourceURLBase + SelectedClientItem.ImageSource;
        }

        /// <summary>
        /// Example: ID 42, Ann Lee gives "42 Ann Lee". Returns empty with no selection or an ID of
        /// 0 or less.
        /// </summary>
        private string GetSelectedClientHeader()
        {
            if (SelectedClientItem == null || SelectedClientItem.ClientID <= 0)
                return string.Empty;

            return $"{SelectedClientItem.ClientID} {SelectedClientItem.FirstName} {SelectedClientItem.LastName}";
        }

        #endregion //End Data Processing


        #region Data Searching
        // This section is for the searching functionality
        private void SearchClients(string theSearch = "") => StartSearchAsync(theSearch);

        /// <summary>
        /// Filters on a task started by Task.Factory.StartNew. An empty argument falls back to
        /// SearchClientText, and null becomes an empty string. Blank text lists all clients.
        /// </summary>
        private async Task StartSearchAsync(string theSearchText)
        {
            await Task.Factory.StartNew(() =>
            {
                //Keep this in the input param so we can call the search from anywhere if needed,
                //we will just pass the string into the method.
                theSearchText = (string.IsNullOrEmpty(theSearchText) ? SearchClientText?.ToLower() : theSearchText.ToLower()) ?? string.Empty;

                if (string.IsNullOrEmpty(theSearchText.Trim()) || theSearchText.Contains("Search..."))
                    ClientItems = new ObservableCollection<ClientModelExtended>(GetClientsOrdered());
                else
                {
                    theSearchText = theSearchText.ToLower().Trim();

                    // Case-insensitive substring match on FullClientIdentifier: "lee" matches any
                    // identifier containing "Lee".
                    ClientItems = new ObservableCollection<ClientModelExtended>(
                        GetClientsOrdered()
                            .Where(x =>
                                x.FullClientIdentifier.ToLower().Contains(theSearchText))
                                    .ToList());
                }

                // Once filtering finishes, on the UI thread: if mySetSelectAll is set, selects all
                // rows; otherwise selects the first row (index 0) when there is one.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (mySetSelectAll)
                    {
                        SelectAllClients?.Invoke(true, new EventArgs());
                        mySetSelectAll = false;
                    }
                    else if (ClientItems.Any())
                        OnSetSelectedItem?.Invoke(new Tuple<ClientModelExtended, int>(ClientItems.First(), 0), new EventArgs());
                }));

            });
        }

        #endregion //End Data Searching
            

        #region Utilities

        /// <summary>
        /// Saves the selected client through the controller, then audits the image source change
        /// from the cached old value to the new one. Nothing is saved with no selection or an ID of
        /// 0 or less.
        /// </summary>
        private async Task SaveClientAsync()
        {
            try
            {
                if (SelectedClientItem == null || SelectedClientItem.ClientID <= 0)
                    return;

                // Read before the update, while it still holds the source from selection time.
                string imagesSourceWas = myImageSourceCache;

                await ClientsController.Instance
                    .UpdateClientAsync(SelectedClientItem)
                    .ConfigureAwait(false);

                ImageSourceUpdateDescription = "Updated! (was " + imagesSourceWas + ")";

                mySelectedClientItemIndexCache = ClientItems.IndexOf(myClientItemsCache.First(x => x.ClientID == SelectedClientItem.ClientID));

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // The index is set to -1 and then back, so the view sees a change and
                    // re-selects the same row.
                    mySelectedClientItemIndexCache = SelectedClientItemIndex;
                    SelectedClientItemIndex = -1;
                    SelectedClientItemIndex = mySelectedClientItemIndexCache;
                }));


                // Rebuilds the collection from the current items so the view re-reads the edited
                // values.
                ClientItems = new ObservableCollection<ClientModelExtended>(myClientItems);


                ImageSourceUpdateDescription = "Updated! (was " + imagesSourceWas + ")";

                App.AddAuditEntry("Client ImageSource Updated", imagesSourceWas, SelectedClientItem.ImageSource);
            }
            finally
            {
                // Stops the spinner from ProcessCmdSaveClient on every path, including the early
                // return and exceptions.
                StartStopWaitSpinner(false);
            }
        }

        /// <summary>
        /// Refuses an empty selection. Below 50 clients it proceeds without asking; from 50 up it
        /// asks for OK/Cancel. For example, 49 proceeds and 50 prompts.
        /// </summary>
        private bool ConfirmDownloadImages()
        {
            if (SelectedClientItems == null || SelectedClientItems.Count == 0)
            {
                App.ShowMessageBox(
                    "Download Client Images",
                    "At least one client must be selected to attempt to download images.",
                    MessageBoxImage.Asterisk, MessageBoxButton.OK);

                return false;
            }

            if (SelectedClientItems == null || SelectedClientItems.Count < 50)
                return true;

            return (MessageBoxResult.OK ==
                App.ShowMessageBox(
                    "Download Client Images",
                    $"Downloading {SelectedClientItems.Count} client images can take a while.\n\nClick OK to continue.",
                    MessageBoxImage.Question, MessageBoxButton.OKCancel));
        }

        #endregion //End Utitlities


        #region Exit Methods (Close Window)

        void ProcessCommandExit()
        {
            // Closes through the base class's CloseWindow.
            CloseWindow();
        }

        /// <summary>
        /// Public hook to re-notify BtnDownloadImageText. Its count comes from the view through
        /// GetSelectedClientItems, so no setter here raises the change.
        /// </summary>
        public void UpdateProperties()
        {
            OnPropertyChanged("BtnDownloadImageText");
        }

        #endregion //End Exit Methods

    }
}
