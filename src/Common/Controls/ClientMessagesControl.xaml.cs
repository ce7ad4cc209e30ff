using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WelnoVo.Model;
using WelnoVo.ViewModel.V3;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for ClientMessagesControl.xaml
    /// </summary>
    public partial class ClientMessagesControl : BaseUserControl
    {
        private ClientMessagesViewModel _viewModel;

        public ClientMessagesControl() : base("")
        {
            InitializeComponent();
            _viewModel = new ClientMessagesViewModel(null, "Unread Messages");
            DataContext = _viewModel;
            _viewModel.OnSetZIndex += OnSetZIndex;
        }

        public override void RefreshParentWindowSize()
        {
            double height = 0;
            foreach (FrameworkElement child in gridMain.Children)
            {
                height += child.ActualHeight;
            }

            SetWindowSize?.BeginInvoke(gridMain.ActualWidth + 300, height + 300, false, WindowState.Normal, null, null);
        }

        public override async void OnContentRendered(object theSender, EventArgs theArgs)
        {
            RefreshParentWindowSize();
            await _viewModel.InitAsync();
            tbSearch.Focus();
        }

        #region Events

        private void tbSearchMessages_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (string.IsNullOrEmpty(tbSearch.Text))
            {
                tbSearch.Text = "Search by ID, name, keyword etc...";
                e.Handled = true;
            }

            if (e.Key == Key.Return)
            {
                _viewModel.SearchMessages(tbSearch.Text);
            }
        }

        private void tbSearchMessages_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
                return;

            if (tbSearch.Text.Contains("Search by ID, name, keyword etc..."))
                tbSearch.Text = string.Empty;
        }

        private void tbSearchMessages_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        
        public void MessageItem_OnMouseDoubleClick(object sender, MouseButtonEventArgs args)
        {
            var theSender = sender as ListView;

            if (sender == null) { return; }

            int clientId = (theSender.SelectedItem as ClientMessageModel)?.ClientID ?? -1;

            if (clientId <= 0) { return; }

            _viewModel.ProcessCmdViewMessage(clientId);
        }

        public void MessageItem_OnMouseDoubleClick(object sender, MouseEventArgs e)
        {

        }
        #endregion

        void OnSetZIndex(object theSender, EventArgs theArgs)
        {
            if (int.TryParse(theSender?.ToString(), out int zIndex))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Panel.SetZIndex(waitSpinner, zIndex);
                });
            }
        }
    }
}
