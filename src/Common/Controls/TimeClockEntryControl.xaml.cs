/*
 * Edits one volunteer time clock entry through TimeClockEntryViewModel, which is built from the
 * volunteer and the entry and bound as DataContext. Saving hands the view model a callback that
 * calls OnClose with true as the sender. OnClose reports the view model's result to the host when
 * it comes from that callback or when the result status is not NO_CHANGE. Otherwise it asks the
 * user to confirm and stays open if they decline.
 */
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Interfaces;
using WelnoVo.Model;
using WelnoVo.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for TimeClockEntryControl.xaml
    /// </summary>
    public partial class TimeClockEntryControl : BaseUserControl
    {
        #region Fields

        private TimeClockEntryViewModel myViewModel;

        #endregion

        #region Constructors

        public TimeClockEntryControl(VolunteerModel theVolunteer, VolunteerTimeClockModel theTimeClockEntry)
            : base("")
        {
            InitializeComponent();
            myViewModel = new TimeClockEntryViewModel(null, "Time Clock Entry", theVolunteer, theTimeClockEntry);
            Init();
        }

        private void Init()
        {
            this.DataContext = myViewModel;
        }

        #endregion

        #region Methods

        public override void RefreshParentWindowSize()
        {
            // The width is the two labels' widths plus 150, and the height is the main grid's
            // height plus 200, measured once rendering has given them actual sizes.
            SetWindowSize?.BeginInvoke(labelTimeClockID.ActualWidth + labelCreateDate.ActualWidth + 150, MainGrid.ActualHeight + 200, false, WindowState.Normal, null, null);
        }

        public override void OnSizeChanged(object theSender, SizeChangedEventArgs theArgs)
        {

        }

        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
            RefreshParentWindowSize();
        }

        public async override void OnSave(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;

            // The close is passed as a callback, so it happens only when the view model invokes it
            // after saving.
            myViewModel.SaveAsync(() => OnClose(true, theArgs));
        }

        public override void OnClose(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;

            // The boxed true sender marks a close that comes from the save path; a user close with
            // NO_CHANGE status reaches the confirmation instead.
            if (theSender is true || myViewModel.Result.Status != ResultStatus.NO_CHANGE)
            {
                SaveCallBack?.Invoke(myViewModel.Result, new EventArgs());
            }
            else if (!myViewModel.ConfirmCloseWithChanges())
            {
                return;
            }

            base.OnClose(theSender, theArgs);
        }
        #endregion
    }
}
