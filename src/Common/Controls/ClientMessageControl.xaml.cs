using WelnoVo.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using WelnoVo.ViewModel;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for ClientMessageControl.xaml
    /// </summary>
    public partial class ClientMessageControl : BaseUserControl
    {
        private ClientMessageViewModel myClientMessageViewModel;
        public ClientMessageControl(ClientMessageModel theClientMessage, ClientModelExtended theClientRecipient)
            :base(string.Empty)
        {
            InitializeComponent();

            myClientMessageViewModel = new ClientMessageViewModel(theClientMessage, theClientRecipient, null, string.Empty);

            this.DataContext = myClientMessageViewModel;
        }

        public override void RefreshParentWindowSize()
        {
            double newHeight = 0;
            foreach (FrameworkElement item in this.gridMain.Children)
            {
                newHeight += item.ActualHeight;
            }

            SetWindowSize?.BeginInvoke(gridMain.ActualWidth + 300, newHeight + 300, false, WindowState.Normal, null, null);
        }

        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
            this.RefreshParentWindowSize();
            this.tbSubject.Focus();
        }

        public override void OnSave(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;

            // Refresh the client from the UI
            myClientMessageViewModel.SendMessageAsync(() =>
            {
                this.OnClose(true, theArgs);
            });
        }

        public override void OnClose(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;

            // Want to check if we the saved setting to be true, this means we already saved it or
            // If the result status is not the default one
            if (((theSender as bool?).GetValueOrDefault() == true && (theSender as bool?).HasValue) || myClientMessageViewModel.Result.Status != default(Enums.ResultStatus))
            {
                this.SaveCallBack?.Invoke(this.myClientMessageViewModel.Result, new EventArgs());
            }
            // Else if they have changes and they may not want to lose those changes,
            // Else confirm they want to close without saving any data
            else if(myClientMessageViewModel.IsEditingEnabled && !myClientMessageViewModel.ConfirmCloseWithChanges())
            {
                return;
            }

            base.OnClose(theSender, theArgs);
        }
    }
}
