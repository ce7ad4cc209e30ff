using WelnoVo.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using WelnoVo.ViewModel;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for ClientVerbalWarningControl.xaml
    /// </summary>
    public partial class ClientVerbalWarningControl : BaseUserControl
    {
        private ClientVerbalWarningViewModel myClientVerbalWarningViewModel;
        public ClientVerbalWarningControl(ClientVerbalWarningRelModel theClientVerbalWarning, ClientModelExtended theClient)
            : base(string.Empty)
        {
            InitializeComponent();

            myClientVerbalWarningViewModel = new ClientVerbalWarningViewModel(theClientVerbalWarning, theClient, null, string.Empty);

            this.DataContext = myClientVerbalWarningViewModel;
        }

        public override void RefreshParentWindowSize()
        {
            // Height is the sum of the rendered heights of the grid's children plus 300. For
            // example, children of 120 and 80 give 500. ActualHeight is only set after layout,
            // which is why OnContentRendered calls this.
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
            this.dbIssedOn.Focus();
        }

        public override void OnSave(object theSender, RoutedEventArgs theArgs)
        {
            // Marks the routed event handled so it goes no further.
            theArgs.Handled = true;

            // Refresh the client from the UI
            myClientVerbalWarningViewModel.SaveAsync(() =>
            {
                // Passing true as the sender tells OnClose the data is saved, so no close prompt
                // is shown.
                this.OnClose(true, theArgs);
            });
        }

        public override void OnClose(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;

            // Want to check if we the saved setting to be true, this means we already saved it
            // Else if the result status is not the default one
            if (((theSender as bool?).GetValueOrDefault() == true && (theSender as bool?).HasValue) || myClientVerbalWarningViewModel.Result.Status != default(Enums.ResultStatus))
            {
                this.SaveCallBack?.Invoke(this.myClientVerbalWarningViewModel.Result, new EventArgs());
            }
            // Else confirm they want to close without saving any data
            else if(!myClientVerbalWarningViewModel.ConfirmCloseWithChanges())
            {
                // The user chose to stay, so the window is not closed.
                return;
            }

            base.OnClose(theSender, theArgs);
        }
    }
}
