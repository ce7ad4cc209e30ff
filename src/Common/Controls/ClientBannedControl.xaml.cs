/*
 * Hosts the editor for a client's banned record. The constructor binds a view model built from the
 * client and the relation, and the window is sized from the grid's children once rendering is
 * done. Saving closes the control and passes the view model's result to SaveCallBack.
 */
using WelnoVo.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using WelnoVo.ViewModel;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for ClientBannedControl.xaml
    /// </summary>
    public partial class ClientBannedControl : BaseUserControl
    {
        private ClientBannedViewModel myAddClientBannedViewModel;

        public ClientBannedControl(ClientModelExtended theClient, BannedClientRelModel theBannedClientRel)
            :base(string.Empty)
        {
            InitializeComponent();

            myAddClientBannedViewModel = new ClientBannedViewModel(null, string.Empty, theClient, theBannedClientRel);

            this.DataContext = myAddClientBannedViewModel;
        }

        public override void RefreshParentWindowSize()
        {
            double newHeight = 0;
            foreach (FrameworkElement item in this.gridMain.Children)
            {
                newHeight += item.ActualHeight;
            }

            // Requests a size padded beyond the content: for example, children 100 and 50 high in
            // a 400-wide grid give 700 by 350.
            SetWindowSize?.BeginInvoke(gridMain.ActualWidth + 300, newHeight + 200, false, WindowState.Normal, null, null);
        }

        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
            this.RefreshParentWindowSize();
        }

        public override void OnSave(object theSender, RoutedEventArgs theArgs)
        {
            // Marking the event handled stops it from routing further up the element tree.
            theArgs.Handled = true;

            // Refresh the client from the UI
            myAddClientBannedViewModel.SaveAsync(() =>
            {
                // Passing true as the sender marks this close as following a save, so OnClose
                // reports the result instead of prompting.
                this.OnClose(true, theArgs);
            });
        }

        public override void OnClose(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;

            // Want to check if we the saved setting to be true, this means we already saved it
            if ((theSender as bool?).GetValueOrDefault() == true && (theSender as bool?).HasValue)
            {
                this.SaveCallBack?.Invoke(this.myAddClientBannedViewModel.Result, new EventArgs());
            }
            // Else confirm they want to close without saving any data
            else if(!myAddClientBannedViewModel.ConfirmCloseWithChanges())
            {
                // Declining the prompt leaves the control open, because base.OnClose is skipped.
                return;
            }

            base.OnClose(theSender, theArgs);
        }
    }
}
