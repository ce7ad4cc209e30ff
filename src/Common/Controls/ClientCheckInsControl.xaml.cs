using WelnoVo.ViewModel.V3;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for ClientCheckInsControl.xaml
    /// </summary>
    public partial class ClientCheckInsControl : BaseUserControl
    {
        ClientCheckInsViewModel _viewModel;

        public ClientCheckInsControl() : base("")
        {
            InitializeComponent();
            _viewModel = new ClientCheckInsViewModel(null, "Client Check Ins");
            DataContext = _viewModel;
        }
    }
}
