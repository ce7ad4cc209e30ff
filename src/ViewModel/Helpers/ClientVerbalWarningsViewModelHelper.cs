/*
 * Holds the selected client's verbal warnings, newest first, with their count, and opens the
 * verbal warning popup for a new or a selected warning. Data comes from ClientVerbalWarningHelper:
 * LoadClientsWithVerbalWarningsAsync refreshes the helper and fills the client list, and
 * LoadSelectedClientVerbalWarningsAsync reads one client's warnings. After a change, both reload
 * in that order, and the client's VerbalWarningCount is taken from the reloaded list.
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
/// The verbal warnings of the selected client, and the clients with verbal warnings
/// </summary>
public class ClientVerbalWarningsViewModelHelper : BaseViewModelHelper
{
    private ObservableCollection<ClientVerbalWarningRelModel> mySelectedClientVerbalWarnings = new();
    private ClientVerbalWarningRelModel mySelectedClientVerbalWarning = null!;
    private ICommand myCmdVerbalWarning = null!;

    public ClientVerbalWarningsViewModelHelper(Func<ClientModelExtended, Task> theSetSelectedSearchClientCallback) : base(theSetSelectedSearchClientCallback)
    {
    }

    #region Properties

    public ObservableCollection<ClientVerbalWarningRelModel> SelectedClientVerbalWarnings
    {
        get => mySelectedClientVerbalWarnings;
        set
        {
            mySelectedClientVerbalWarnings = value;
            OnPropertyChanged(nameof(SelectedClientVerbalWarnings));
            // VerbalWarningCount is computed from this collection and has no setter, so its change
            // notice is raised here whenever the collection is replaced.
            OnPropertyChanged(nameof(VerbalWarningCount));
        }
    }

    public ClientVerbalWarningRelModel SelectedClientVerbalWarning
    {
        get => mySelectedClientVerbalWarning;
        set
        {
            mySelectedClientVerbalWarning = value;
            OnPropertyChanged(nameof(SelectedClientVerbalWarning));
        }
    }

    /// <summary>
    /// Counts only the loaded warnings of the selected client; an empty load gives 0.
    /// </summary>
    public int VerbalWarningCount => SelectedClientVerbalWarnings.Count;

    public ICommand CmdVerbalWarning
    {
        // Created on the first read and kept after that; a command set from outside replaces it.
        get => myCmdVerbalWarning ??= new Updater<string>(ProcessCmdVerbalWarning);
        set => myCmdVerbalWarning = value;
    }

    #endregion Properties

    #region Methods

    public Task LoadSelectedClientVerbalWarningsAsync(Action<int> theCallback = null!)
    {
        // Reads synchronously and returns an already completed task; SelectedSearchClient must be
        // set. The callback, if given, receives 1.
        SelectedClientVerbalWarnings = new ObservableCollection<ClientVerbalWarningRelModel>(ClientVerbalWarningHelper.Instance.GetVerbalWarningsForClient(SelectedSearchClient.ClientID)
            .OrderByDescending(x => x.VerbalWarningDate));
        theCallback?.Invoke(1);

        return Task.CompletedTask;
    }

    public int GetClientVerbalWarningCount(int theClientID)
    {
        // Asks the helper about any client by ID, whereas VerbalWarningCount counts only the
        // loaded list.
        return ClientVerbalWarningHelper.Instance.GetClientVerbalWarningCount(theClientID);
    }

    public Task LoadClientsWithVerbalWarningsAsync()
    {
        return ClientVerbalWarningHelper.Instance.RefreshClientsAsync(null, null, () => SetClients(ClientVerbalWarningHelper.Instance.Clients));
    }

    public void ProcessCmdVerbalWarning(string theCommand)
    {
        switch (theCommand)
        {
            case "AddNew":
                // A new warning is for the selected client, with both its warning date and its
                // created date set to now.
                var verbalWarning = new ClientVerbalWarningRelModel { ClientID = SelectedSearchClient.ClientID, VerbalWarningDate = DateTime.Now, CreateDate = DateTime.Now };
                App.ShowPopup(Views.VERBAL_WARNING, Tuple.Create(verbalWarning, SelectedSearchClient), AddEditVerbalWarningResult);
                break;
            case "View":
                // With no warning selected, View does nothing.
                if (SelectedClientVerbalWarning != null)
                    App.ShowPopup(Views.VERBAL_WARNING, Tuple.Create(SelectedClientVerbalWarning, SelectedSearchClient), AddEditVerbalWarningResult);
                break;
        }
    }

    private async void AddEditVerbalWarningResult(object theSender, EventArgs theArgs)
    {
        if (!IsChanged(theSender))
            return;

        await LoadClientsWithVerbalWarningsAsync().ConfigureAwait(false);
        await LoadSelectedClientVerbalWarningsAsync().ConfigureAwait(false);

        // Uses the count of the list just reloaded. For example, 3 loaded warnings set the
        // client's VerbalWarningCount to 3.
        SelectedSearchClient.VerbalWarningCount = VerbalWarningCount;
        RaiseClientUpdated("Verbal warning saved.");
    }

    #endregion Methods
}
