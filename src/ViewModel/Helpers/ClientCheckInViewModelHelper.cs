/*
 * Adapts ClientCheckInsViewModel for use as a helper of the client view. The constructor passes
 * null and an empty title to the base, then sets the selection callback and the selected client.
 * Two methods run SetClientIsInactive on a worker thread and clear one client's cached check-ins.
 */
using WelnoVo.Common.Helpers;
using WelnoVo.Model;
using WelnoVo.ViewModel.V3;
using System;
using System.Threading.Tasks;

namespace WelnoVo.ViewModel.Helpers;

/// <summary>
/// The check-ins of the selected client, and the clients checked in today
/// </summary>
public class ClientCheckInViewModelHelper : ClientCheckInsViewModel
{
    public ClientCheckInViewModelHelper(Func<ClientModelExtended, Task> theSetSelectedSearchClientCallback, ClientModelExtended theSelectedClient) : base(null!, string.Empty)
    {
        SetSelectedSearchClientCallback = theSetSelectedSearchClientCallback;
        SelectedSearchClient = theSelectedClient;
    }

    public Task SetClientIsInactiveAsync(ClientModelExtended theClient)
    {
        return Task.Run(() => SetClientIsInactive(theClient));
    }

    public void ClearCache(ClientModelExtended theClient)
    {
        ClientCheckInHelper.Instance.ClearCache(theClient.ClientID);
    }
}
