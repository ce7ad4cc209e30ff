namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for ClientDetailsControl.xaml
    /// </summary>
    public partial class ClientDetailsControl : BaseUserControl
    {
        public ClientDetailsControl() : base("")
        {
            InitializeComponent();
        }
    }
}
