using System;
using System.Windows;
using System.Windows.Controls;
using WelnoVo.Common.Interfaces;

namespace WelnoVo.View
{
	/// <summary>
	/// Interaction logic for BasePopupView .xaml
	/// </summary>
	public partial class BasePopupView : Window
	{
        #region Private Member Fields

        private Action<object> myActionOnOkBtnClick = null;
        private IBasePopupViewParams myBasePopupViewParams = null;

        #endregion

        #region Construction and Initialization

        /// <summary>
        /// Requires non-null params with a non-null UserControl; both are dereferenced here without
        /// checks.
        /// </summary>
        public BasePopupView(IBasePopupViewParams theBasePopupViewParams)
      {
			this.InitializeComponent();

         myBasePopupViewParams = theBasePopupViewParams;

         this.Title = myBasePopupViewParams.PopupTitle ?? string.Empty;

         SaveBtn.Content = myBasePopupViewParams.SaveBtnText;
         CloseBtn.Content = myBasePopupViewParams.CloseBtnText;
         OkBtn.Content = myBasePopupViewParams.OkBtnText;

         //  The Ok button cannot share the bottom row UI with either of the Close or Save button
         //      grid layout. If the Ok button is opted to be used, provide a separation of the UI.
         if (myBasePopupViewParams.ShowOkButton)
         {
            // Ok mode hides Save and Close whatever their own flags say.
            this.OkBtn.Visibility = Visibility.Visible;
            this.SaveBtn.Visibility = Visibility.Hidden;
            this.CloseBtn.Visibility = Visibility.Hidden;
         }
         else
         {
            this.OkBtn.Visibility = Visibility.Hidden;
            this.SaveBtn.Visibility = myBasePopupViewParams.ShowSaveButton ? Visibility.Visible : Visibility.Hidden;
            this.CloseBtn.Visibility = myBasePopupViewParams.ShowCloseButton ? Visibility.Visible : Visibility.Hidden;

            //  We only have the Save button on the row
            if (this.SaveBtn.Visibility == Visibility.Visible && this.CloseBtn.Visibility == Visibility.Hidden)
            {
               // A lone Save button spans both columns to fill the row.
               Grid.SetColumnSpan(this.SaveBtn, 2);
            }

            //  If there is only the "Close button on the row, stretch close button 
            if (this.SaveBtn.Visibility == Visibility.Hidden && this.CloseBtn.Visibility == Visibility.Visible)
            {
               Grid.SetColumnSpan(this.CloseBtn, 2);
            }

            //  If there are no buttons, stretch contentPresenter on the grid over the remaining row
            if (!myBasePopupViewParams.ShowSaveButton && !myBasePopupViewParams.ShowOkButton && !myBasePopupViewParams.ShowCloseButton)
            {
               // With no buttons the content also takes over the button row.
               Grid.SetRowSpan(this.contPresenter, 2);
            }
         }

         this.ResizeMode = myBasePopupViewParams.ResizeMode;

         // assign contentPresenter to the UserControl
         contPresenter.Content = myBasePopupViewParams.UserControl;

         // Set callback to be called when clicking the save, then close the form
         myBasePopupViewParams.UserControl.SaveCallBack = myBasePopupViewParams.CallBack;
         // Plain assignment replaces any handler the control already had, so it must stay before
         // the += below that adds CloseWindow.
         myBasePopupViewParams.UserControl.CloseWindowCallBack = myBasePopupViewParams.CloseCallBack;

         // Setup common form connections to client form DataContext
         myBasePopupViewParams.UserControl.CloseWindowCallBack += new Action(CloseWindow);
         myBasePopupViewParams.UserControl.EnableOkBtn = new Action<Action<object>>(EnableOkButton);

         // Set the form size when the form is resized
         this.SizeChanged += this.myBasePopupViewParams.UserControl.OnSizeChanged;
         myBasePopupViewParams.UserControl.SetWindowSize = new Action<double?, double?, bool, WindowState>(SetWindowSize);

         // Create a callback in the UserControl event on content rendered
         this.ContentRendered += myBasePopupViewParams.UserControl.OnContentRendered;

         // A null setting keeps the window's current value.
         this.WindowStyle = myBasePopupViewParams.WindowStyle.HasValue 
                            ? myBasePopupViewParams.WindowStyle.Value 
                            : this.WindowStyle;
         this.WindowState = myBasePopupViewParams.WindowState.HasValue
                            ? myBasePopupViewParams.WindowState.Value
                            : this.WindowState;
      }

      /// <summary>
      /// Work is queued on the dispatcher, so any thread may call this. A null size grows the
      /// window by 10, e.g. Width 400 becomes 410. With theIsMinSizing, a null leaves that minimum
      /// unchanged. The state is always applied, and it is Normal by default.
      /// </summary>
      private void SetWindowSize(double? theWidth, double? theHeight, bool theIsMinSizing, WindowState theWindowState = WindowState.Normal)
      {
         Application.Current.Dispatcher.BeginInvoke(new Action(() =>
         {
            if (theIsMinSizing)
            {
               this.MinWidth = theWidth != null ? (double)theWidth : this.MinWidth;
               this.MinHeight = theHeight != null ? (double)theHeight : this.MinHeight;
            }

            this.Width = theWidth != null ? (double)theWidth : this.Width + 10;
            this.Height = theHeight != null ? (double)theHeight : this.Height + 10;

            this.WindowState = theWindowState;
         }), System.Windows.Threading.DispatcherPriority.Normal);
      }
      #endregion

      #region Private Methods

      /// <summary>
      /// Does nothing if the params or the control are null.
      /// </summary>
      public void SaveBtn_OnClickEvent(object theSender, RoutedEventArgs theArgs)
      {
         this.myBasePopupViewParams?.UserControl?.OnSave(theSender, theArgs);
      }

      public void CloseBtn_OnClickEvent(object theSender, RoutedEventArgs theArgs)
      {
         myBasePopupViewParams?.UserControl?.OnClose(theSender, theArgs);
      }

      /// <summary>
      /// Close is only queued here, so the stored action starts before the window actually closes.
      /// The action receives null and is not awaited. With no action set, the click just closes the
      /// window.
      /// </summary>
      public void OkBtn_OnClickEvent(object theSender, EventArgs theArgs)
      {
         Application.Current.Dispatcher.BeginInvoke(new Action(() =>
         {
            this.CloseWindow();

            this.myActionOnOkBtnClick?.BeginInvoke(null, null, null);
         }), System.Windows.Threading.DispatcherPriority.Normal);
      }

      /// <summary>
      /// A later call replaces the stored action.
      /// </summary>
      public void EnableOkButton(Action<object> theActionOnOkBtnClick)
      {
         Application.Current.Dispatcher.BeginInvoke(new Action(() =>
         {
            this.myActionOnOkBtnClick = theActionOnOkBtnClick;
            this.OkBtn.IsEnabled = true;
         }), System.Windows.Threading.DispatcherPriority.Normal);
      }

      private void CloseWindow()
      {
         Application.Current.Dispatcher.BeginInvoke(new Action(() =>
         {
            this.Close();
         }), System.Windows.Threading.DispatcherPriority.Normal);
      }
      #endregion

      private void Window_Loaded(object sender, RoutedEventArgs e)
      {

      }
   }
}
