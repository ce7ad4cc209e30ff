using WelnoVo.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using WelnoVo.ViewModel;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for ClientCheckInControl.xaml
    /// </summary>
    public partial class ClientCheckInControl : BaseUserControl
    {
        private ClientCheckInViewModel myViewModel;
        public ClientCheckInControl(ClientModelExtended theClient, ActivityLogModel theActivityLogModel)
            :base(string.Empty)
        {
            InitializeComponent();

            myViewModel = new ClientCheckInViewModel(null, null, theActivityLogModel, theClient);

            this.DataContext = myViewModel;

            myViewModel.OnSetZIndex += OnSetZIndex;
        }

        public override void RefreshParentWindowSize()
        {
            double newHeight = 0;
            foreach(FrameworkElement item in this.gridMain.Children)
            {
                newHeight += item.ActualHeight;
            }

            SetWindowSize?.BeginInvoke(gridMain.ActualWidth + 300, newHeight + 300, false, WindowState.Normal, null, null);
        }

        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
            this.RefreshParentWindowSize();
        }

        public override void OnSave(object theSender, RoutedEventArgs theArgs)
        {
            if (this.myViewModel.IsBusy)
            {
                theArgs.Handled = true;
                return;
            }
            theArgs.Handled = true;

            // Refresh the client from the UI
            myViewModel.SaveAsync(() =>
            {
                this.OnClose(true, theArgs);
            });
        }

        public override void OnClose(object theSender, RoutedEventArgs theArgs)
        {
            if(this.myViewModel.IsBusy)
            {
                theArgs.Handled = true;
                return;
            }

            theArgs.Handled = true;

            // Want to check if we the saved setting to be true, this means we already saved it
            // Else if the result status is not the default one
            if ((theSender as bool?).GetValueOrDefault() == true && (theSender as bool?).HasValue || myViewModel.Result.Status != default(Enums.ResultStatus))
            {
                this.SaveCallBack?.Invoke(this.myViewModel.Result, new EventArgs());
            }
            // Else confirm they want to close without saving any data
            else if(!myViewModel.ConfirmCloseWithChanges())
            {
                return;
            }

            base.OnClose(theSender, theArgs);
        }

        private void OnSetZIndex(Object theSender, EventArgs theArgs)
        {
            if (!int.TryParse(theSender?.ToString(), out int desiredZIndex))
            {
                return;
            }

            App.Current.Dispatcher.Invoke(() =>
            {
                // Move this above the other column items
                System.Windows.Controls.Panel.SetZIndex(this.waitSpinner, desiredZIndex);
            });
        }
    }
}
