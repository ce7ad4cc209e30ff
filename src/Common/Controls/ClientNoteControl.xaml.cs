using WelnoVo.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using WelnoVo.ViewModel;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for ClientNoteControl.xaml
    /// </summary>
    public partial class ClientNoteControl : BaseUserControl
    {
        private ClientNoteViewModel myViewModel;
        public ClientNoteControl(ActivityLogModel theActivityLogModel)
            :base(string.Empty)
        {
            InitializeComponent();

            myViewModel = new ClientNoteViewModel(null, null, theActivityLogModel);

            this.DataContext = myViewModel;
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
        }

        public override void OnSave(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;

            // Refresh the client from the UI
            myViewModel.SaveAsync(() =>
            {
                this.OnClose(true, theArgs);
            });
        }

        public override void OnClose(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;

            // Want to check if we the saved setting to be true, this means we already saved it or
            // If the result status is not the default one
            if (((theSender as bool?).GetValueOrDefault() == true && (theSender as bool?).HasValue) || myViewModel.Result.Status != default(Enums.ResultStatus))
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
    }
}
