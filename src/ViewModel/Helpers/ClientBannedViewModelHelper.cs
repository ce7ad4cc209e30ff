/*
 * Holds the ban records of the selected client for a list view, newest ban date first, and opens
 * the add/edit ban popup from a string command. All data comes from BannedClientsHelper:
 * LoadBannedClientsAsync refreshes it and hands its clients to SetClients, and
 * LoadSelectedClientBannedItemsAsync reads one client's records. When a popup reports a change,
 * the two run in that order, then the client's IsBanned flag is read again and the update message
 * is raised. SelectedSearchClient must be set before any load or command, since each reads its
 * ClientID.
 */
using WelnoVo.Common.Enums;
using WelnoVo.Common.Helpers;
using WelnoVo.Model;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace WelnoVo.ViewModel.Helpers;

/// <summary>
/// The bans of the selected client, and the clients who are banned
/// </summary>
public class ClientBannedViewModelHelper : BaseViewModelHelper
{
    /// <summary>
    /// Replaced as a whole on each load rather than edited in place, so the setter's change notice
    /// covers every reload.
    /// </summary>
    private ObservableCollection<BannedClientRelModel> mySelectedClientBannedItems = new();
    private BannedClientRelModel mySelectedClientSelectedBannedItem = null!;
    private ICommand myCmdBanned = null!;

    public ClientBannedViewModelHelper(Func<ClientModelExtended, Task> theSetSelectedSearchClientCallback) : base(theSetSelectedSearchClientCallback)
    {
    }

    #region Properties

    public ObservableCollection<BannedClientRelModel> SelectedClientBannedItems
    {
        get => mySelectedClientBannedItems;
        set
        {
            mySelectedClientBannedItems = value;
            OnPropertyChanged(nameof(SelectedClientBannedItems));
        }
    }

    public BannedClientRelModel SelectedClientSelectedBannedItem
    {
        get => mySelectedClientSelectedBannedItem;
        set
        {
            mySelectedClientSelectedBannedItem = value;
            OnPropertyChanged(nameof(SelectedClientSelectedBannedItem));
        }
    }

    public ICommand CmdBanned
    {
        // Created on the first read and kept after that; a command set from outside replaces it.
        get => myCmdBanned ??= new Updater<string>(ProcessCmdBanned);
        set => myCmdBanned = value;
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Reads synchronously and returns an already completed task. The callback, when given,
    /// receives 1 after the collection has been replaced.
    /// </summary>
    public Task LoadSelectedClientBannedItemsAsync(Action<int> theCallback = null!)
    {
        SelectedClientBannedItems = new ObservableCollection<BannedClientRelModel>(BannedClientsHelper.Instance.GetBannedClientRels(SelectedSearchClient.ClientID)
            .OrderByDescending(x => x.BannedDate));
        theCallback?.Invoke(1);

        return Task.CompletedTask;
    }

    public bool IsClientBanned(int theClientID)
    {
        return BannedClientsHelper.Instance.IsClientBanned(theClientID);
    }

    public Task LoadBannedClientsAsync()
    {
        return BannedClientsHelper.Instance.RefreshAsync(null, null, () => SetClients(BannedClientsHelper.Instance.Clients));
    }

    public void ProcessCmdBanned(string theCommand)
    {
        switch (theCommand)
        {
            case "AddNew":
                // A new record carries only the selected client's ID; the popup gets the client
                // along with it.
                App.ShowPopup(Views.ADD_EDIT_BANNED, Tuple.Create(SelectedSearchClient, new BannedClientRelModel { ClientID = SelectedSearchClient.ClientID }), AddEditBannedResult);
                break;
            case "View":
                // With no record selected, View does nothing.
                if (SelectedClientSelectedBannedItem != null)
                    App.ShowPopup(Views.ADD_EDIT_BANNED, Tuple.Create(SelectedSearchClient, SelectedClientSelectedBannedItem), AddEditBannedResult);
                break;
        }
    }

    private async void AddEditBannedResult(object theSender, EventArgs theArgs)
    {
        // Nothing is reloaded when the popup reports no change.
        if (!IsChanged(theSender))
            return;

        await LoadBannedClientsAsync().ConfigureAwait(false);
        await LoadSelectedClientBannedItemsAsync().ConfigureAwait(false);

        // The flag is read again from the refreshed helper rather than taken from the popup, so it
        // matches the reloaded records.
        SelectedSearchClient.IsBanned = IsClientBanned(SelectedSearchClient.ClientID);
        RaiseClientUpdated("Ban saved.");
    }

    #endregion Methods
}
