/*
 * Shows one donation of one donor by binding a DonationViewModel built from both. The view model
 * raises OnDisplayUpdateMessage to show the update label; raising the label's z-index and playing
 * a storyboard reveal it, and the helper's completion event lowers it again. Saving closes the
 * control as if changed, and closing hands the view model's result to SaveCallBack or asks to
 * confirm discarding changes.
 */
#region Using

using System;
using System.Windows;
using System.Windows.Controls;

using WelnoVo.Common.Enums;
using WelnoVo.Common.Helpers;
using WelnoVo.Model;
using WelnoVo.ViewModel;

#endregion

namespace WelnoVo.Common.Controls
{
    public partial class DonationControl : BaseUserControl
    {
        #region Fields

        private DonationViewModel myViewModel;

        #endregion Fields

        #region Constructors

        public DonationControl(DonorModel theDonor, DonationModel theDonation) : base("")
        {
            InitializeComponent();
            // No owner window is passed to the view model.
            myViewModel = new DonationViewModel(null, "Donation", theDonor, theDonation);
            this.DataContext = myViewModel;
            myViewModel.OnDisplayUpdateMessage += OnDisplayUpdateMessage;
            StoryboardHelper.OnStoryboardCompleted += OnUpdateMessageCompleted;
            // StoryboardHelper's event is static and would keep this control alive and handling
            // it, so the handler is removed on Unloaded.
            Unloaded += (s, e) => StoryboardHelper.OnStoryboardCompleted -= OnUpdateMessageCompleted;
            // Loading is started without awaiting, so the constructor returns before the data
            // arrives.
            myViewModel.InitAsync();
        }

        #endregion Constructors

        #region Handlers

        public void OnDisplayUpdateMessage(object theSender, RoutedEventArgs theArgs)
        {
            // The view model may raise the event from any thread, so the label is changed through
            // the dispatcher.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Panel.SetZIndex(this.LabelUpdateMessage, 99);
                StoryboardHelper.CreateStoryboard(this, this.LabelUpdateMessage, this.LabelUpdateMessage);
            }));
        }

        private void OnUpdateMessageCompleted(object theSender, EventArgs theArgs)
        {
            // Any storyboard completion raised through StoryboardHelper while this control is
            // loaded lowers the label.
            Panel.SetZIndex(this.LabelUpdateMessage, 0);
        }

        #region Recurrence Handlers

        public override void OnSave(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;
            // Passing true as the sender marks the close as coming from a completed save.
            myViewModel.SaveAsync(() =>
            {
                OnClose(true, theArgs);
            });
        }

        public override void OnClose(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;

            // A completed save or a result other than NO_CHANGE reports to SaveCallBack; otherwise
            // the user must confirm the close or the control stays open.
            if ((theSender as bool?) == true || myViewModel.Result.Status != ResultStatus.NO_CHANGE)
            {
                SaveCallBack?.Invoke(myViewModel.Result, new EventArgs());
            }
            else
            {
                if (!myViewModel.ConfirmCloseWithChanges())
                    return;
            }

            base.OnClose(theSender, theArgs);
        }

        #endregion Recurrence Handlers

        #endregion Handlers
    }
}
