/*
 * Provides the editor for one ethnicity, bound to an EthnicityViewModel, which signals the control
 * to flash an update message and to move the wait spinner between layers. The update label is
 * raised to layer 99 while its storyboard runs and drops back to 0 when StoryboardHelper reports
 * completion. Saving is asynchronous and closes through OnClose. OnClose reports the Result to
 * SaveCallBack or, when nothing changed, asks CancelConfirmed before closing.
 */
#region Using

using System;
using System.Windows;
using System.Windows.Controls;

using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Helpers;
using WelnoVo.Model;
using WelnoVo.ViewModel;

#endregion

namespace WelnoVo.Common.Controls
{
    public partial class EthnicityControl : BaseUserControl
    {
        #region Fields

        private EthnicityViewModel myViewModel;

        #endregion Fields

        #region Constructors

        public EthnicityControl(EthnicityModel theEthnicity) : base("")
        {
            InitializeComponent();
            myViewModel = new EthnicityViewModel(null, this.Description, theEthnicity);
            this.DataContext = myViewModel;
            myViewModel.OnDisplayUpdateMessage += OnDisplayUpdateMessage;
            StoryboardHelper.OnStoryboardCompleted += OnUpdateMessageCompleted;
            // This is removed on Unloaded because the completion event is reached through the
            // StoryboardHelper type and would otherwise keep calling this control.
            Unloaded += (s, e) => StoryboardHelper.OnStoryboardCompleted -= OnUpdateMessageCompleted;
            myViewModel.OnSetZIndex += OnSetZIndex;
        }

        #endregion Constructors

        #region Methods

        public override void RefreshParentWindowSize()
        {
            double height = 0;
            foreach (FrameworkElement element in this.gridMain.Children)
            {
                height += element.ActualHeight;
            }
            // The sizing pads 350 onto the width and 150 onto the summed height, so a grid 300
            // wide with children 100 and 80 high asks for 650 by 330.
            SetWindowSize?.BeginInvoke(this.gridMain.ActualWidth + 350, height + 150, false, WindowState.Normal, null, null);
        }

        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
            // Sizing waits for rendering because the children's ActualHeight is zero before
            // layout.
            RefreshParentWindowSize();
            tbDescription.Focus();
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).SelectAll();
        }

        #endregion Methods

        #region Handlers

        #region User Controls

        public void OnDisplayUpdateMessage(object theSender, RoutedEventArgs theArgs)
        {
            // BeginInvoke lets the view model raise this from any thread, and the label work runs
            // later on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Panel.SetZIndex(this.LabelUpdateMessage, 99);
                StoryboardHelper.CreateStoryboard(this, this.LabelUpdateMessage, this.LabelUpdateMessage);
            }));
        }

        private void OnUpdateMessageCompleted(object theSender, EventArgs theArgs)
        {
            Panel.SetZIndex(this.LabelUpdateMessage, 0);
        }

        private void OnSetZIndex(object theSender, EventArgs theArgs)
        {
            // A null or non-numeric sender fails TryParse and leaves the spinner's layer
            // unchanged.
            if (int.TryParse(theSender?.ToString(), out var zIndex))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Panel.SetZIndex(waitSpinner, zIndex);
                });

            }
        }

        #endregion

        #region Recurrence Handlers

        public override void OnSave(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;
            myViewModel.SaveAsync(() =>
            {
                // Passing true makes OnClose report the Result without asking for confirmation.
                OnClose(true, theArgs);
            });
        }

        public override void OnClose(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;

            // A sender of true comes from the save completion. Any other sender yields null from
            // the cast and leaves the decision to the Result status.
            if ((theSender as bool?) == true || myViewModel.Result.Status != ResultStatus.NO_CHANGE)
            {
                SaveCallBack?.Invoke(myViewModel.Result, new EventArgs());
            }
            else
            {
                // A false answer returns before base.OnClose, so the editor stays open.
                if (!myViewModel.CancelConfirmed())
                    return;
            }

            base.OnClose(theSender, theArgs);
        }

        #endregion Recurrence Handlers

        #endregion Handlers
    }
}
