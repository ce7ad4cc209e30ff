/*
 * Shows a status view driven by an IStatusBarBaseViewModel. The constructor gives the view model
 * its completion and close callbacks and binds it as DataContext. Once content renders, the parent
 * window is sized and Start is called on the view model, and the view model closes the control
 * through Close.
 */
using WelnoVo.Common.Interfaces;
using System;
using System.Windows;
using System.Windows.Controls;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for StatusBarControl.xaml
    /// </summary>
    public partial class StatusBarControl : BaseUserControl
    {
        #region Properties

        public double ControlWidth { get; set; }

        public double ControlHeight { get; set; }

        #endregion

        #region Fields

        private IStatusBarBaseViewModel myViewModel;

        #endregion

        #region Constructors

        public StatusBarControl(IStatusBarBaseViewModel theStatusBarViewModel)
            : base("")
        {
            InitializeComponent();
            pbMain.Visibility = Visibility.Visible;
            myViewModel = theStatusBarViewModel;
            myViewModel.OnProcessCompleted = OnProcessCompleted;
            this.DataContext = myViewModel;
            myViewModel.CloseCallback = Close;
        }

        #endregion

        #region Methods

        public override void RefreshParentWindowSize()
        {
            // A width of zero, a negative width or NaN falls back to the label's measured size
            // plus padding, for example an ActualWidth of 300 gives 350; height works the same way
            // with 100 added.
            double newWidth = (ControlWidth <= 0 || Double.IsNaN(ControlWidth)) ? lMain.ActualWidth + 50 : ControlWidth;
            double newHeight = (ControlHeight <= 0 || Double.IsNaN(ControlHeight)) ? lMain.ActualHeight + 100 : ControlHeight;
            SetWindowSize?.BeginInvoke(newWidth, newHeight, false, WindowState.Normal, null, null);
        }

        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
            // The window is sized before the view model starts.
            RefreshParentWindowSize();
            myViewModel.Start();
        }

        private void Close()
        {
            this.OnClose(this, new RoutedEventArgs());
            // The host is told through SaveCallBack after the control has been closed.
            SaveCallBack?.Invoke(this, new EventArgs());
        }

        #endregion
    }
}
