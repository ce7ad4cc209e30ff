/*
 * Client helper that hands an async selected-client callback to its base class and then
 * initializes itself.
 */
using System;
using System.Threading.Tasks;
using WelnoVo.Model;
using WelnoVo.ViewModel.Helpers;

namespace WelnoVo.ViewModel.Helpers
{
    public class ClientViewModelHelper : BaseViewModelHelper
    {
        public ClientViewModelHelper(Func<ClientModelExtended, Task> theSetSelectedSearchClientCallback) : base(theSetSelectedSearchClientCallback)
        {
            // Runs after the base constructor has already received the callback.
            Init();
        }

        public void SetClientIsInactive(ClientModelExtended theClient)
        {
        }

        bool IsClientInactive(ClientModelExtended theClient)
        {
            return false;
        }
    }
}
