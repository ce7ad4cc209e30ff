/*
 * Holds the client shown in a details window, passing window and title to the base view model.
 */
using System.Windows;
using WelnoVo.Model;

namespace WelnoVo.ViewModel.V3
{
    public class ClientDetailsViewModel : BaseViewModel
    {
        private ClientModelExtended _Client;
        public ClientModelExtended Client
        {
            // While unset, each read returns a new empty client that is not stored.
            get { return _Client ?? new ClientModelExtended(); }
            set { _Client = value; }
        }

        public ClientDetailsViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle)
        {
            Init();
        }

        private void Init()
        { }
    }
}
