/*
 * Loads the application's shared reference and client data into static members of App while a
 * marquee progress window is shown, then signals completion. Start calls an async void loader,
 * which sets the status text, awaits twelve repository queries started together, and then runs the
 * completion and close callbacks in that order. Each loader writes only its own App member. An
 * empty reference table throws, and the failure is logged once all queries finish; an empty
 * client-related table only adds an audit entry.
 */
using WelnoVo.Model;
using WelnoVo.Repository;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace WelnoVo.ViewModel
{
    public class StatusBarLoadingTypesViewModel : StatusBarBaseViewModel
    {
        public StatusBarLoadingTypesViewModel(Window theWindow, string theWindowTitle)
            : base(theWindow, theWindowTitle)
        { }

        /// <summary>
        /// Returns as soon as LoadData reaches its first incomplete await, so callers cannot wait
        /// for loading here. They learn that loading has finished through OnProcessCompleted or
        /// CloseCallback.
        /// </summary>
        public override void Start()
        {
            LoadData();
        }

        private async void LoadData()    
        {
            IsMarquee = true;
            StatusUpdate = "Initializing system data. Please wait.";
            ProgressValue = 0;

            // There is no ConfigureAwait here, so when Start is called on the UI thread, the rest
            // of this method, including Close, resumes on that thread.
            await StartDataLoadingThread();

            Close();
        }

        private async Task<bool> StartDataLoadingThread()
        {
            // Calling each loader while building the list starts all twelve at once, so they run
            // concurrently rather than one after another.
            var actions = new List<Task>
            {
                LoadClientTypesAsync()
                , LoadEventTypesAsync()
                , LoadActivityTypesAsync()
                , LoadActivityTypeEventTypeRelsAsync()
                , LoadStatesAsync()
                , LoadUsersAsync()
                , LoadEthnicities()
                , LoadDonationTypes()
                , LoadClients()
                , LoadClientMessages()
                , LoadTrespassedClientRelsAsync()
                , LoadBannedClientRelsAsync()
            };

            try
            {
                // WhenAll waits for every loader, even after one fails, and then rethrows only the
                // first failure. Several empty tables therefore produce a single log entry.
                await Task.WhenAll(actions).ConfigureAwait(false);
            }
            catch (Exception x)
            {
                string msg = "System data did not load properly.\n\nPlease check your network connection and reload the application.\n\nThe application will now close.";
                App.LogError(x, msg, false);
            }

            // The result is true whether or not loading succeeded, so LoadData goes on to Close in
            // both cases.
            return true;
           
        }

        private async Task LoadClientTypesAsync()
        {
            App.ClientTypes = await ClientTypeRepo.Instance.GetAllAsync().ConfigureAwait(false);
            // An empty client type table is treated as a failed load, and the message includes
            // App.IsConnected. The event type, activity type, relation, state, ethnicity and
            // donation type loaders follow the same pattern.
            if (!App.ClientTypes.Any())
                throw new Exception($"Error in LoadClientTypesAsync [Connection status: {App.IsConnected}]");
        }

        private async Task LoadEventTypesAsync()
        {
            App.EventTypes = await EventTypeRepo.Instance.GetAllAsync().ConfigureAwait(false);
            if (!App.EventTypes.Any())
                throw new Exception($"Error in LoadEventTypesAsync [Connection status: {App.IsConnected}]");
        }

        private async Task LoadActivityTypesAsync()
        {
            App.ActivityTypes = await ActivityTypeRepo.Instance.GetAllAsync().ConfigureAwait(false);
            if (!App.ActivityTypes.Any())
                throw new Exception($"Error in LoadActivityTypesAsync [Connection status: {App.IsConnected}]");
        }

        private async Task LoadActivityTypeEventTypeRelsAsync()
        {
            App.ActivityTypeEventTypeRels = await ActivityTypeEventTypeRelRepo.Instance.GetAllAsync().ConfigureAwait(false);
            if (!App.ActivityTypeEventTypeRels.Any())
                throw new Exception($"Error in LoadActivityTypeEventTypeRelsAsync [Connection status: {App.IsConnected}]");
        }

        private async Task LoadClientMessages()
        {
            // The dictionary is replaced before the query, so readers see an empty map until the
            // messages arrive.
            App.ClientMessages = new ConcurrentDictionary<int, List<ClientMessageModel>>();
            var clientMessages = await ClientMessageRepo.Instance.GetAllAsync().ConfigureAwait(false);
            if (!clientMessages.Any())
                App.AddAuditEntry("No Client Messages Found", $"StatusBarLoadingTypesViewModel.LoadClientMessages() [Connection status: {App.IsConnected}]");
            else
            {
                // Groups messages into one list per client. For ClientIDs 5, 3, 5, the result maps
                // 3 to one message and 5 to two, with those two in their original order because
                // OrderBy is stable.
                foreach (var clientMessage in clientMessages.OrderBy(x => x.ClientID))
                {
                    if (!App.ClientMessages.ContainsKey(clientMessage.ClientID))
                        App.ClientMessages.TryAdd(clientMessage.ClientID, new List<ClientMessageModel>());
                    App.ClientMessages[clientMessage.ClientID].Add(clientMessage);
                }
            }
        }

        private async Task LoadClients()
        {
            // Starts from an empty list, so App.Clients holds an empty list rather than the
            // previous value when the query returns nothing.
            App.Clients = new List<ClientModelExtended>();
            var allClients = await ClientRepo.Instance.GetAllClients_SummaryOnlyAsync().ConfigureAwait(false);
            if (!allClients.Any())
                App.AddAuditEntry("No Clients Found", $"StatusBarLoadingTypesViewModel.LoadClients() [Connection status: {App.IsConnected}]");
            else
                App.Clients = allClients;
        }

        private async Task LoadTrespassedClientRelsAsync()
        {
            App.TrespassedClientRels = await TrespassedRepo.Instance.GetAllAsync().ConfigureAwait(false);
            // Unlike the reference tables, an empty result here is allowed and only audited, so
            // loading continues.
            if (!App.TrespassedClientRels.Any())
                App.AddAuditEntry("No TrespassedClientRels Found", $"StatusBarLoadingTypesViewModel.LoadTrespassedClientRelsAsync() [Connection status: {App.IsConnected}]");
        }

        private async Task LoadBannedClientRelsAsync()
        {
            App.BannedClientRels = await BannedRepo.Instance.GetAllAsync().ConfigureAwait(false);
            if (!App.BannedClientRels.Any())
                App.AddAuditEntry("No BannedClientRels Found", $"StatusBarLoadingTypesViewModel.LoadBannedClientRelsAsync() [Connection status: {App.IsConnected}]");
        }

        private async Task LoadStatesAsync()
        {
            App.States = await StatesRepo.Instance.GetAllAsync().ConfigureAwait(false);
            if (!App.States.Any())
                throw new Exception($"Error in LoadStatesAsync [Connection status: {App.IsConnected}]");
        }

        private async Task LoadUsersAsync()
        {
            App.Users = await UserRepo.Instance.GetAllAsync().ConfigureAwait(false);
            if (!App.Users.Any())
                App.AddAuditEntry("No Users Found", $"StatusBarLoadingTypesViewModel.LoadUsersAsync() [Connection status: {App.IsConnected}]");
        }
        private async Task LoadEthnicities()
        {
            App.Ethnicities = await RaceRepo.Instance.GetAllAsync().ConfigureAwait(false);
            if (!App.Ethnicities.Any())
                throw new Exception($"Error in LoadEthnicities [Connection status: {App.IsConnected}]");
        }
        private async Task LoadDonationTypes()
        {
            App.DonationTypes = await DonationTypeRepo.Instance.GetAllAsync().ConfigureAwait(false);
            if (!App.DonationTypes.Any())
                throw new Exception($"Error in LoadDonationTypes [Connection status: {App.IsConnected}]");
        }

        private void Close()
        {
            // Completion handlers run before CloseCallback, and either one is skipped when it is
            // unset.
            OnProcessCompleted?.Invoke(this, new EventArgs());
            CloseCallback?.Invoke();
        }
    }
}
