using WelnoVo.Model;
using WelnoVo.ViewModel.V3;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for ClientDetailsControl.xaml
    /// </summary>
    public partial class ClientDetailsControl : BaseUserControl
    {
        public ClientDetailsControl(ClientModelExtended theClient = null) : base("")
        {
            InitializeComponent();
            DataContext = new ClientDetailsViewModel(null, "Client Details") { Client = theClient };
        }
    }
}
