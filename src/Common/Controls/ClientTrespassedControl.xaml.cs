/*
 * Hosts the editor for a client's trespassed record. The constructor binds a view model built from
 * the client and the relation, and the window is sized from the grid's children after rendering.
 * Closing after a save passes the view model's result to SaveCallBack.
 */
using WelnoVo.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using WelnoVo.ViewModel;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for ClientTrespassedControl.xaml
    /// </summary>
    public partial class ClientTrespassedControl : BaseUserControl
    {
        private ClientTrespassedViewModel myAddClientTrespassedViewModel;

        public ClientTrespassedControl(ClientModelExtended theClient, TrespassedClientRelModel theTrespassedClientRel)
            :base(string.Empty)
        {
            InitializeComponent();

            myAddClientTrespassedViewModel = new ClientTrespassedViewModel(null, string.Empty, theClient, theTrespassedClientRel);

            this.DataContext = myAddClientTrespassedViewModel;
        }

        public override void RefreshParentWindowSize()
        {
            double newHeight = 0;
            foreach (FrameworkElement item in this.gridMain.Children)
            {
                newHeight += item.ActualHeight;
            }

            // Pads width by 300 and height by 200: children 120 and 80 high in a 500-wide grid
            // request 800 by 400.
            SetWindowSize?.BeginInvoke(gridMain.ActualWidth + 300, newHeight + 200, false, WindowState.Normal, null, null);
        }

        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
            this.RefreshParentWindowSize();
        }

        public override void OnSave(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;

            // Refresh the client from the UI
            myAddClientTrespassedViewModel.SaveAsync(() =>
            {
                // The true sender tells OnClose that the save has finished.
                this.OnClose(true, theArgs);
            });
        }

        public override void OnClose(object theSender, RoutedEventArgs theArgs)
        {
            // Handling the event first keeps it from bubbling to ancestors, whichever branch runs
            // below.
            theArgs.Handled = true;

            // Want to check if we the saved setting to be true
            if ((theSender as bool?).GetValueOrDefault() == true && (theSender as bool?).HasValue)
            {
                this.SaveCallBack?.Invoke(this.myAddClientTrespassedViewModel.Result, new EventArgs());
            }
            else
            {
                // Any other close also fires SaveCallBack, passing the sender itself instead of a
                // result, and closes without a confirmation prompt.
                this.SaveCallBack?.Invoke(theSender, new EventArgs());
            }

            base.OnClose(theSender, theArgs);
        }
    }
}
