/*
 * Keeps the selected client's messages, newest sent first, and the list of clients with unread
 * messages, and handles add, view and delete commands. Messages come from ClientMessageController.
 * After a send, read or delete, RefreshAfterChangeAsync clears that client's message cache,
 * reloads the messages, recounts the client's unread ones, calls UpdateMainViewProperties and
 * raises the update message, in that order. The selected client is set by the constructor, so
 * loads and commands can run at once.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace WelnoVo.ViewModel.Helpers;

/// <summary>
/// The messages of the selected client, and the clients with unread messages
/// </summary>
public class ClientMessagingViewModelHelper : BaseViewModelHelper
{
    private ObservableCollection<ClientMessageModel> mySelectedClientMessages = new();
    private ClientMessageModel mySelectedClientMessage = null!;
    private bool myTiClientMessagesIsSelected;
    private ICommand myCmdMessage = null!;

    public ClientMessagingViewModelHelper(Func<ClientModelExtended, Task> theSetSelectedSearchClientCallback, ClientModelExtended theSelectedClient) : base(theSetSelectedSearchClientCallback)
    {
        SelectedSearchClient = theSelectedClient;
    }

    #region Properties

    /// <summary>
    /// Refreshes the main view after a message is read, sent or deleted
    /// </summary>
    public Action UpdateMainViewProperties { get; set; } = null!;

    public ObservableCollection<ClientMessageModel> SelectedClientMessages
    {
        get => mySelectedClientMessages;
        set
        {
            mySelectedClientMessages = value;
            OnPropertyChanged(nameof(SelectedClientMessages));
        }
    }

    public ClientMessageModel SelectedClientMessage
    {
        get => mySelectedClientMessage;
        set
        {
            mySelectedClientMessage = value;
            OnPropertyChanged(nameof(SelectedClientMessage));
        }
    }

    public bool TiClientMessagesIsSelected
    {
        get => myTiClientMessagesIsSelected;
        set
        {
            myTiClientMessagesIsSelected = value;
            OnPropertyChanged(nameof(TiClientMessagesIsSelected));
        }
    }

    public ICommand CmdMessage
    {
        // Created on the first read and kept after that; a command set from outside replaces it.
        get => myCmdMessage ??= new Updater<string>(ProcessCmdMessage);
        set => myCmdMessage = value;
    }

    #endregion Properties

    #region Methods

    public async Task LoadSelectedClientMessagesAsync(Action<int> theCallback = null!)
    {
        var messages = await ClientMessageController.Instance.GetClientMessagesAsync(SelectedSearchClient.ClientID).ConfigureAwait(false);
        // A null result from the controller is treated as an empty list. The callback, if given,
        // receives 1 after the collection has been replaced.
        SelectedClientMessages = new ObservableCollection<ClientMessageModel>((messages ?? new List<ClientMessageModel>()).OrderByDescending(x => x.SentDate));
        theCallback?.Invoke(1);
    }

    public int GetUnreadMessageCount(int theClientID)
    {
        // Counts only among the messages already loaded, so any client whose messages are not
        // loaded gets 0. For example, three loaded messages for client 7, two of them unread, give
        // 2.
        return SelectedClientMessages.Count(x => x.ClientID == theClientID && x.IsUnread);
    }

    public async Task LoadClientsWithUnreadMessagesAsync()
    {
        var messages = await ClientMessageController.Instance.GetUnreadClientMessagesAsync().ConfigureAwait(false) ?? new List<ClientMessageModel>();
        // Groups the unread messages by client and pairs each group with its client in
        // App.Clients; groups with no matching client are dropped. For example, unread messages
        // for clients 4, 4 and 9, where 9 is not in App.Clients, give one entry: client 4 with
        // UnreadMessageCount 2. Each entry is a new ClientModelExtended built from the App client.
        SetClients(messages.GroupBy(x => x.ClientID)
            .Select(x => new { Client = App.Clients.FirstOrDefault(y => y.ClientID == x.Key), Count = x.Count() })
            .Where(x => x.Client != null)
            .Select(x => new ClientModelExtended(x.Client) { UnreadMessageCount = x.Count }));
    }

    public void ClearMessagesCacheFor(ClientModelExtended theClient)
    {
        ClientMessageController.Instance.ClearCacheFor(theClient.ClientID);
    }

    public void ProcessCmdMessage(string theCommand)
    {
        switch (theCommand)
        {
            case "AddNew":
                // A new message is addressed to the selected client and sent as the current user,
                // with the user's first and last names joined into the sender name.
                var message = new ClientMessageModel
                {
                    ClientID = SelectedSearchClient.ClientID,
                    SenderID = App.CurrentUser.UserID,
                    SenderName = $"{App.CurrentUser.FirstName} {App.CurrentUser.LastName}"
                };
                App.ShowPopup(Views.CLIENT_MESSAGE, Tuple.Create(message, SelectedSearchClient), AddEditMessageResult);
                break;
            case "View":
                if (SelectedClientMessage != null)
                    App.ShowPopup(Views.CLIENT_MESSAGE, Tuple.Create(SelectedClientMessage, SelectedSearchClient), AddEditMessageResult);
                break;
            case "Delete":
                // Deletes only when a message is selected and the prompt is confirmed. The refresh
                // runs in the callback handed to the controller, is named after the deleted
                // message's subject, and is not awaited.
                if (SelectedClientMessage != null && DeleteConfirmed("Message"))
                    _ = ClientMessageController.Instance.DeleteClientMessage(SelectedClientMessage, x => _ = RefreshAfterChangeAsync($"Message \"{x.Subject}\" deleted."));
                break;
        }
    }

    private void AddEditMessageResult(object theSender, EventArgs theArgs)
    {
        if (!IsChanged(theSender))
            return;

        // The sender is cast to IClientMessageResult. ADDED is reported as a sent message, and any
        // other status is reported as read. The refresh is started but not awaited.
        _ = RefreshAfterChangeAsync(((IClientMessageResult)theSender).Status == ResultStatus.ADDED ? "Message sent." : "Message read.");
    }

    private async Task RefreshAfterChangeAsync(string theMessage)
    {
        // The cache for this client is cleared before the reload, so the reload that follows comes
        // after the clear.
        ClearMessagesCacheFor(SelectedSearchClient);
        await LoadSelectedClientMessagesAsync().ConfigureAwait(false);

        SelectedSearchClient.UnreadMessageCount = GetUnreadMessageCount(SelectedSearchClient.ClientID);
        UpdateMainViewProperties?.Invoke();
        RaiseClientUpdated(theMessage);
    }

    #endregion Methods
}
