/*
 * Coordinates seven per-client helper view models (messaging, verbal warnings, trespasses, bans,
 * check-ins, notes and donations) behind one object that a client view binds to. The constructor
 * stores the search-client callback and the client-updated handler, creates the helpers in Init
 * and then pushes the selected client into them. LoadViewModelHelpers runs six loads one after
 * another and writes counts and flags back onto the client. Each load reports progress into a
 * shared counter, and when the total reaches six the caller's callback runs and each tab's first
 * item is selected on the UI thread. RegisterPostInitDependencies must be called after
 * construction to hook up update messages.
 */
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Enums;
using WelnoVo.Model;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace WelnoVo.ViewModel.Helpers
{
	public class ViewModelHelperModerator : BaseViewModel
    {
        #region Events

        /// <summary>
        /// Handler that is invoked when a client is updated.
        /// </summary>
        public EventHandler<ClientModelEventArgs> OnClientUpdated;

        #endregion Events


        #region Callbacks

        /// <summary>
        /// Handed only to the messaging helper, and only inside RegisterPostInitDependencies, so it
        /// has to be set before that call.
        /// </summary>
        public Action UpdateMainViewProperties { get; set; }

        /// <summary>
        /// Caller's completion callback for the current LoadViewModelHelpers run; not to be
        /// confused with the LoadViewModelHelperCallback method that counts progress and invokes
        /// it.
        /// </summary>
        private Action LoadViewModelHelpersCallback;
        /// <summary>
        /// Passed to the six data helpers at construction so each can change the selected search
        /// client through the owner.
        /// </summary>
        private Func<ClientModelExtended, Task> mySetSelectedSearchClientCallback;

        #endregion Callbacks

        #region Attributes

        /// <summary>
        /// Running total of counts reported by helper loads; it is reset to zero only at the start
        /// of LoadViewModelHelpers.
        /// </summary>
        private int myViewModelHelperCount = 0;

        #endregion Attributes

        #region Properties

        private ClientModelExtended mySelectedSearchClient;

        /// <summary>
        /// Setting this forwards the client to the helpers but raises no OnPropertyChanged for the
        /// property itself.
        /// </summary>
        public ClientModelExtended SelectedSearchClient
        {
            get { return mySelectedSearchClient; }
            set
            {
                mySelectedSearchClient = value;
                SetViewModelHelpersSelectedSearchClient();
            }
        }


        private ClientMessagingViewModelHelper myViewModelHelperClientMessaging;

        public ClientMessagingViewModelHelper ViewModelHelperClientMessaging
        {
            get { return myViewModelHelperClientMessaging; }
            set
            {
                myViewModelHelperClientMessaging = value;
                OnPropertyChanged("ViewModelHelperClientMessaging");
            }
        }


        private ClientVerbalWarningsViewModelHelper myViewModelHelperClientVerbalWarnings;

        public ClientVerbalWarningsViewModelHelper ViewModelHelperClientVerbalWarnings
        {
            get { return myViewModelHelperClientVerbalWarnings; }
            set
            {
                myViewModelHelperClientVerbalWarnings = value;
                OnPropertyChanged("ViewModelHelperClientVerbalWarnings");
            }
        }


        private ClientTrespassedViewModelHelper myViewModelHelperTrespassedClients;

        public ClientTrespassedViewModelHelper ViewModelHelperTrespassedClients
        {
            get { return myViewModelHelperTrespassedClients; }
            set
            {
                myViewModelHelperTrespassedClients = value;
                OnPropertyChanged("ViewModelHelperTrespassedClients");
            }
        }


        private ClientBannedViewModelHelper myViewModelHelperBannedClients;

        public ClientBannedViewModelHelper ViewModelHelperBannedClients
        {
            get { return myViewModelHelperBannedClients; }
            set
            {
                myViewModelHelperBannedClients = value;
                OnPropertyChanged("ViewModelHelperBannedClients");
            }
        }


        private ClientCheckInViewModelHelper myViewModelHelperClientCheckIns;

        public ClientCheckInViewModelHelper ViewModelHelperClientCheckIns
        {
            get { return myViewModelHelperClientCheckIns; }
            set
            {
                myViewModelHelperClientCheckIns = value;
                OnPropertyChanged("ViewModelHelperClientCheckIns");
            }
        }


        private ClientNotesViewModelHelper myViewModelHelperClientNotes;

        public ClientNotesViewModelHelper ViewModelHelperClientNotes
        {
            get { return myViewModelHelperClientNotes; }
            set
            {
                myViewModelHelperClientNotes = value;
                OnPropertyChanged("ViewModelHelperClientNotes");
            }
        }


        private DonationsViewModelHelper myDonationsViewModelHelper;

        public DonationsViewModelHelper DonationsViewModelHelper
        {
            get { return myDonationsViewModelHelper; }
            set
            {
                myDonationsViewModelHelper = value;
                OnPropertyChanged("DonationsViewModelHelper");
            }
        }


        #endregion Properties


        #region Constructor

        public ViewModelHelperModerator(Window theWindow, string theTitle, Func<ClientModelExtended, Task> theSetSelectedSearchClientCallback, EventHandler<ClientModelEventArgs> theOnClientUpdatedHandler, ClientModelExtended selectedClient = null)
            : base(theWindow, theTitle)
        {
            mySetSelectedSearchClientCallback = theSetSelectedSearchClientCallback;
            // Added before Init runs, because Init gives each helper the delegate held at that
            // moment, and handlers added afterwards do not reach the helpers.
            OnClientUpdated += theOnClientUpdatedHandler;

            // At this point the helpers are still null, so the setter's forwarding call returns
            // early without doing anything.
            SelectedSearchClient = selectedClient;

            // The messaging, trespass and check-in helpers get the client through their
            // constructors, while the others do not.
            Init();
            // Called again after Init so that every helper, including those built without the
            // client, gets SelectedSearchClient.
            SetViewModelHelpersSelectedSearchClient();
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Initializes methods this instance.
        /// </summary>
        private void Init()
        {
            // Six helpers share the search-client callback and take the moderator's
            // OnClientUpdated delegate. The donations helper gets neither and is given the window
            // and an empty title instead.
            ViewModelHelperClientMessaging = new ClientMessagingViewModelHelper(mySetSelectedSearchClientCallback, SelectedSearchClient);
            ViewModelHelperClientMessaging.OnClientUpdated += OnClientUpdated;
            ViewModelHelperClientVerbalWarnings = new ClientVerbalWarningsViewModelHelper(mySetSelectedSearchClientCallback);
            ViewModelHelperClientVerbalWarnings.OnClientUpdated += OnClientUpdated;
            ViewModelHelperTrespassedClients = new ClientTrespassedViewModelHelper(mySetSelectedSearchClientCallback, SelectedSearchClient);
            ViewModelHelperTrespassedClients.OnClientUpdated += OnClientUpdated;
            ViewModelHelperBannedClients = new ClientBannedViewModelHelper(mySetSelectedSearchClientCallback);
            ViewModelHelperBannedClients.OnClientUpdated += OnClientUpdated;
            ViewModelHelperClientCheckIns = new ClientCheckInViewModelHelper(mySetSelectedSearchClientCallback, SelectedSearchClient);
            ViewModelHelperClientCheckIns.OnClientUpdated += OnClientUpdated;
            ViewModelHelperClientNotes = new ClientNotesViewModelHelper(mySetSelectedSearchClientCallback);
            ViewModelHelperClientNotes.OnClientUpdated += OnClientUpdated;
            DonationsViewModelHelper = new DonationsViewModelHelper(myWindow, string.Empty);
        }

        /// <summary>
        /// Loads the view model helpers.
        /// </summary>
        /// <param name="theClient">The client.</param>
        public async Task LoadViewModelHelpers(ClientModelExtended theClient, Action theCallback)
        {
            // A null client, or one with ClientID 0 or less, falls back to SelectedSearchClient,
            // or to a new empty model if that is null too. For example, ClientID 0 with a selected
            // client set makes the selected client the target of the writes below.
            theClient = theClient == null || theClient.ClientID <= 0 ? SelectedSearchClient ?? new ClientModelExtended() : theClient;

            // The counter and the callback are reset before any load starts, so the progress
            // totals of an earlier run do not carry over.
            myViewModelHelperCount = 0;
            LoadViewModelHelpersCallback = theCallback;

            #region Load Client Messages
            // ConfigureAwait(false) lets later steps resume off the UI thread, which is why the
            // final selection step goes through the Dispatcher.
            await ViewModelHelperClientMessaging.LoadSelectedClientMessagesAsync(LoadViewModelHelperCallback).ConfigureAwait(false);
            // Each status is read right after its own load finishes, so it reflects data that has
            // just been fetched.
            theClient.UnreadMessageCount = ViewModelHelperClientMessaging.GetUnreadMessageCount(theClient.ClientID);
            #endregion Load Client Messages


            #region Load Client Verbal Warnings
            await ViewModelHelperClientVerbalWarnings.LoadSelectedClientVerbalWarningsAsync(LoadViewModelHelperCallback).ConfigureAwait(false);
            theClient.VerbalWarningCount = ViewModelHelperClientVerbalWarnings.GetClientVerbalWarningCount(theClient.ClientID);
            #endregion Load Client Verbal Warnings


            #region Load Client Trespassed Items
            await ViewModelHelperTrespassedClients.LoadSelectedClientTrespassesdItemsAsync(LoadViewModelHelperCallback).ConfigureAwait(false);
            theClient.IsTrespassed = ViewModelHelperTrespassedClients.IsClientTrespassed(theClient.ClientID);
            #endregion Load Client Trespassed Items


            #region Load Client Banned Items
            await ViewModelHelperBannedClients.LoadSelectedClientBannedItemsAsync(LoadViewModelHelperCallback).ConfigureAwait(false);
            theClient.IsBanned = ViewModelHelperBannedClients.IsClientBanned(theClient.ClientID);
            #endregion Load Client Banned Items


            #region Load Client Check Ins
            // Check-ins take the whole client and a default DateRangeModel, while notes below take
            // only the ID.
            await ViewModelHelperClientCheckIns.LoadClientCheckInsAsync(theClient, LoadViewModelHelperCallback, new DateRangeModel()).ConfigureAwait(false);
            #endregion Load Client Check Ins
            

            #region Load Notes
            // The donations helper is not loaded here and takes no part in the completion count.
            await ViewModelHelperClientNotes.LoadClientNotesAsync(theClient.ClientID, LoadViewModelHelperCallback).ConfigureAwait(false);
            #endregion Load Notes
        }

        /// <summary>
        /// Requires Init to have run, because every helper is dereferenced. Of all the helpers,
        /// only messaging receives UpdateMainViewProperties.
        /// </summary>
        public override void RegisterPostInitDependencies()
        {
            ViewModelHelperClientMessaging.OnDisplayUpdateMessage        += OnDisplayUpdateMessage;
            ViewModelHelperClientMessaging.UpdateMainViewProperties      = UpdateMainViewProperties;
            ViewModelHelperClientVerbalWarnings.OnDisplayUpdateMessage   += OnDisplayUpdateMessage;
            ViewModelHelperTrespassedClients.OnDisplayUpdateMessage      += OnDisplayUpdateMessage;
            ViewModelHelperBannedClients.OnDisplayUpdateMessage          += OnDisplayUpdateMessage;
            ViewModelHelperClientCheckIns.OnDisplayUpdateMessage         += OnDisplayUpdateMessage;
            ViewModelHelperClientNotes.OnDisplayUpdateMessage            += OnDisplayUpdateMessage;
            DonationsViewModelHelper.OnDisplayUpdateMessage              += OnDisplayUpdateMessage;
        }

        /// <summary>
        /// Sets the view model helpers selected search client.
        /// </summary>
        private void SetViewModelHelpersSelectedSearchClient()
        {
            //I don't like it, but it works for now
            if (ViewModelHelperClientVerbalWarnings == null)
            {
                return;
            }

            ViewModelHelperClientVerbalWarnings.SelectedSearchClient = SelectedSearchClient;
            ViewModelHelperTrespassedClients.SelectedSearchClient    = SelectedSearchClient;
            ViewModelHelperBannedClients.SelectedSearchClient        = SelectedSearchClient;
            ViewModelHelperClientCheckIns.SelectedSearchClient       = SelectedSearchClient;
            ViewModelHelperClientNotes.SelectedSearchClient          = SelectedSearchClient;
            ViewModelHelperClientMessaging.SelectedSearchClient      = SelectedSearchClient;
        }

        /// <summary>
        /// Loads the view model helper count back. Just to know when all of the data for the entire thing has been loaded.
        /// </summary>
        private void LoadViewModelHelperCallback(int theCount)
        {
            // Six loads pass this method as their callback. If each reports 1, the sixth report
            // brings the total to 6 and completion fires. Once the total is at 6 or more, any
            // further report fires completion again until the next reset.
            myViewModelHelperCount += theCount;

            if (myViewModelHelperCount < 6)
                return;

            // The caller's callback runs before the first items are selected, and on whatever
            // thread the reporting helper used.
            LoadViewModelHelpersCallback?.Invoke();

            SetFirstItemInTabsToSelected();
        }

        /// <summary>
        /// Sets the first item in tabs to selected.
        /// </summary>
        private void SetFirstItemInTabsToSelected()
        {
            // Dispatcher.Invoke blocks until the UI thread has applied the selections, because
            // these bound properties may be set from a thread-pool continuation.
            Application.Current.Dispatcher.Invoke(new Action
                (
                    () =>
                    {
                        // If a collection is null or empty, FirstOrDefault yields null, so that
                        // tab's selection is cleared.
                        ViewModelHelperClientMessaging.SelectedClientMessage                           = ViewModelHelperClientMessaging.SelectedClientMessages?.FirstOrDefault();
                        ViewModelHelperClientVerbalWarnings.SelectedClientVerbalWarning                   = ViewModelHelperClientVerbalWarnings.SelectedClientVerbalWarnings?.FirstOrDefault();
                        ViewModelHelperTrespassedClients.SelectedClientSelectedTrespassedItem         = ViewModelHelperTrespassedClients.SelectedClientSelectedTrespassedItems?.FirstOrDefault();
                        ViewModelHelperBannedClients.SelectedClientSelectedBannedItem                 = ViewModelHelperBannedClients.SelectedClientBannedItems?.FirstOrDefault();
                        ViewModelHelperClientNotes.SelectedClientNote                                 = ViewModelHelperClientNotes.SelectedClientNotes?.FirstOrDefault();
                        ViewModelHelperClientCheckIns.SelectedClientCheckInItem                       = ViewModelHelperClientCheckIns.SelectedClientCheckInItems?.FirstOrDefault();
                    }
                 )
            );
        }

        /// <summary>
        /// Sets the client statuses.
        /// </summary>
        /// <param name="theClient">The client.</param>
        public void SetClientStatuses(ClientModelExtended theClient)
        {
            // The verbal-warning count comes from the helper's VerbalWarningCount property rather
            // than a per-client lookup, whereas trespass and ban are checked by ClientID. The
            // results reflect whatever the helpers last loaded.
            theClient.VerbalWarningCount = ViewModelHelperClientVerbalWarnings.VerbalWarningCount;
            theClient.IsTrespassed       = ViewModelHelperTrespassedClients.IsClientTrespassed(theClient.ClientID);
            theClient.IsBanned           = ViewModelHelperBannedClients.IsClientBanned(theClient.ClientID);
        }

        /// <summary>
        /// Sets the client IsInactive which is just a check too see if the client is
        /// active for services, meals, etc. This does not mean they are de-activated
        /// from the syste. IsInActive just means cannot be registered for check-in because
        /// of some type of client status, e.g. banned, trespassed.
        /// </summary>
        /// <param name="theClient">The client.</param>
        public void SetClientIsInactive(ClientModelExtended theClient)
        {
            // Passes the whole decision to the check-in helper, which sets the flag on the client
            // it is given.
            ViewModelHelperClientCheckIns.SetClientIsInactive(theClient);
        }

        #endregion Methods
    }
}
