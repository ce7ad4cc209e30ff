/*
 * Holds the trespass records of the selected client, newest start date first, and opens the
 * add/edit trespass popup from a string command. All data comes from TrespassedClientsHelper:
 * LoadTrespassedClientsAsync refreshes it and fills the client list, and
 * LoadSelectedClientTrespassesdItemsAsync reads the selected client's records. When a popup
 * reports a change, the two run in that order, then the client's IsTrespassed flag is read again
 * and the update message is raised. The selected client is set by the constructor.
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
/// The trespasses of the selected client, and the clients who are trespassed
/// </summary>
public class ClientTrespassedViewModelHelper : BaseViewModelHelper
{
    /// <summary>
    /// Holds all of the selected client's trespass records, not a selection of them, and is
    /// replaced as a whole on each load.
    /// </summary>
    private ObservableCollection<TrespassedClientRelModel> mySelectedClientSelectedTrespassedItems = new();
    private TrespassedClientRelModel mySelectedClientSelectedTrespassedItem = null!;
    private ICommand myCmdTrespassed = null!;

    public ClientTrespassedViewModelHelper(Func<ClientModelExtended, Task> theSetSelectedSearchClientCallback, ClientModelExtended theSelectedClient) : base(theSetSelectedSearchClientCallback)
    {
        SelectedSearchClient = theSelectedClient;
    }

    #region Properties

    public ObservableCollection<TrespassedClientRelModel> SelectedClientSelectedTrespassedItems
    {
        get => mySelectedClientSelectedTrespassedItems;
        set
        {
            mySelectedClientSelectedTrespassedItems = value;
            OnPropertyChanged(nameof(SelectedClientSelectedTrespassedItems));
        }
    }

    public TrespassedClientRelModel SelectedClientSelectedTrespassedItem
    {
        get => mySelectedClientSelectedTrespassedItem;
        set
        {
            mySelectedClientSelectedTrespassedItem = value;
            OnPropertyChanged(nameof(SelectedClientSelectedTrespassedItem));
        }
    }

    public ICommand CmdTrespassed
    {
        // Created on the first read and kept after that; a command set from outside replaces it.
        get => myCmdTrespassed ??= new Updater<string>(ProcessCmdTrespassed);
        set => myCmdTrespassed = value;
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Reads synchronously and returns an already completed task; SelectedSearchClient must be set.
    /// The callback, if given, receives 1.
    /// </summary>
    public Task LoadSelectedClientTrespassesdItemsAsync(Action<int> theCallback = null!)
    {
        SelectedClientSelectedTrespassedItems = new ObservableCollection<TrespassedClientRelModel>(TrespassedClientsHelper.Instance.GetTrespassedClientRels(SelectedSearchClient.ClientID)
            .OrderByDescending(x => x.TrespassedStartDate));
        theCallback?.Invoke(1);

        return Task.CompletedTask;
    }

    public bool IsClientTrespassed(int theClientID)
    {
        return TrespassedClientsHelper.Instance.IsClientTrespassed(theClientID);
    }

    public Task LoadTrespassedClientsAsync()
    {
        // Passes null for the first two arguments, plus a callback that hands the helper's
        // refreshed Clients to SetClients.
        return TrespassedClientsHelper.Instance.RefreshAsync(null, null, () => SetClients(TrespassedClientsHelper.Instance.Clients));
    }

    public void ProcessCmdTrespassed(string theCommand)
    {
        switch (theCommand)
        {
            case "AddNew":
                // A new record carries only the selected client's ID; the popup gets the client
                // along with it.
                App.ShowPopup(Views.ADD_EDIT_TRESPASSED, Tuple.Create(SelectedSearchClient, new TrespassedClientRelModel { ClientID = SelectedSearchClient.ClientID }), AddEditTrespassedResult);
                break;
            case "View":
                // With no record selected, View does nothing.
                if (SelectedClientSelectedTrespassedItem != null)
                    App.ShowPopup(Views.ADD_EDIT_TRESPASSED, Tuple.Create(SelectedSearchClient, SelectedClientSelectedTrespassedItem), AddEditTrespassedResult);
                break;
        }
    }

    private async void AddEditTrespassedResult(object theSender, EventArgs theArgs)
    {
        // Returns without reloading when the popup reports no change.
        if (!IsChanged(theSender))
            return;

        await LoadTrespassedClientsAsync().ConfigureAwait(false);
        await LoadSelectedClientTrespassesdItemsAsync().ConfigureAwait(false);

        // The flag is read again from the refreshed helper, so it matches the records just loaded.
        SelectedSearchClient.IsTrespassed = IsClientTrespassed(SelectedSearchClient.ClientID);
        RaiseClientUpdated("Trespass saved.");
    }

    #endregion Methods
}
