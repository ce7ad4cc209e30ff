/*
 * Code-behind for a WPF editor of one volunteer. It creates a VolunteerViewModel, makes it the
 * DataContext, and connects the view model to controls it cannot bind to. Through delegates set
 * here, the view model reads and writes the password box, pulls copies of the selected time-clock
 * rows, and asks the view to animate an update message. The time-clock list's columns are built at
 * runtime from attributes on VolunteerTimeClockModel. Save and close both go through OnClose,
 * which either reports the view model's result to the caller or asks before discarding changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Helpers;
using WelnoVo.Common.Sorters;
using WelnoVo.Model;
using WelnoVo.ViewModel;

namespace WelnoVo.Common.Controls {
    public partial class VolunteerControl : BaseUserControl {
        private VolunteerViewModel myViewModel;

        public VolunteerControl(VolunteerModel theVolunteer)
            : base(string.Empty) {
            InitializeComponent();
            // Init has to come after this line, because Registration assigns delegates and events
            // on myViewModel.
            myViewModel = new VolunteerViewModel(null, "Volunteer", theVolunteer);
            DataContext = myViewModel;
            Init();
        }

        private void Init() {
            Registration();
            BuildColumnHeaders();
        }

        // Default UC Registration calls
        private void Registration() {
            // PasswordBox.Password is not a dependency property and cannot be bound, so the view
            // model reaches it through these two delegates instead.
            myViewModel.GetPassword = GetPassword;
            myViewModel.SetPassword = SetPassword;
            myViewModel.OnDisplayUpdateMessage += OnDisplayUpdateMessage;
            myViewModel.GetSelectedTimeClockEntries += GetSelectedEntries;
            StoryboardHelper.OnStoryboardCompleted += OnUpdateMessageCompleted;
            // StoryboardHelper's event is static and would keep this control reachable after it
            // leaves the visual tree, so the handler is removed on Unloaded.
            Unloaded += (s, e) => StoryboardHelper.OnStoryboardCompleted -= OnUpdateMessageCompleted;
        }

        private List<VolunteerTimeClockModel> GetSelectedEntries() {
            List<VolunteerTimeClockModel> _ReturnVal = new List<VolunteerTimeClockModel>();
            foreach (var item in lvTimeClockEntries.SelectedItems) {
                // Each selected row is passed to the VolunteerTimeClockModel constructor, and the
                // resulting new object is returned instead of the row itself.
                _ReturnVal.Add(new VolunteerTimeClockModel(item as VolunteerTimeClockModel));
            }
            return _ReturnVal;
        }

        private void BuildColumnHeaders() {
            // Queued on the dispatcher, so the GridView is built after the constructor has
            // returned rather than during it.
            Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                GridView _GridView = new GridView();
                // Keeps only readable properties whose SortOrderAdvanced attribute names
                // VolunteerTimeClockModel as its Type. Properties without that attribute, or
                // tagged for another type, get no column.
                List<PropertyInfo> _PropInfos = typeof(VolunteerTimeClockModel).GetProperties().Where(x => x.CanRead && x.CustomAttributes.Any(y => Equals(y.AttributeType.FullName, typeof(SortOrderAdvanced).ToString()) && ((SortOrderAdvanced)x.GetCustomAttribute(typeof(SortOrderAdvanced))).Type.Equals(typeof(VolunteerTimeClockModel)))).ToList();
                _PropInfos.Sort(new CustomSortAdvanced<PropertyInfo, VolunteerTimeClockModel>());
                foreach (PropertyInfo _PropInfo in _PropInfos) {
                    string _HeaderName = string.Empty;
                    // Header text comes from PropertyDisplayName first and from
                    // TimeClockEntryReportColumnHeader second. A property with neither still gets
                    // a column, but its header is empty.
                    if (_PropInfo.GetCustomAttribute(typeof(PropertyDisplayName)) is PropertyDisplayName _Attribute) {
                        _HeaderName = _Attribute.DisplayName;
                    } else {
                        if (_PropInfo.GetCustomAttribute(typeof(TimeClockEntryReportColumnHeader)) is TimeClockEntryReportColumnHeader _TimeClockEntryColumnHeader) {
                            _HeaderName = _TimeClockEntryColumnHeader.DisplayName;
                        }
                    }
                    _GridView.Columns.Add(GetGridViewColumn(_HeaderName, _PropInfo));
                }
                _GridView.AllowsColumnReorder = true;
                lvTimeClockEntries.View = _GridView;
            }));
        }

        private GridViewColumn GetGridViewColumn(string theHeaderName, PropertyInfo thePropInfo) {
            return new GridViewColumn {
                DisplayMemberBinding = new Binding(thePropInfo.Name),
                Header = theHeaderName
            };
        }

        private string GetPassword() {
            return pwBox.Password;
        }

        private void SetPassword(string thePassword) {
            pwBox.Password = thePassword;
        }

        public void OnDisplayUpdateMessage(object theSender, RoutedEventArgs theArgs) {
            Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                // Z-index 99 keeps the label above the other children while the storyboard plays.
                // OnUpdateMessageCompleted sets it back to 0.
                Panel.SetZIndex(LabelUpdateMessage, 99);
                StoryboardHelper.CreateStoryboard(this, LabelUpdateMessage, LabelUpdateMessage);
            }));
        }

        private void OnUpdateMessageCompleted(object theSender, EventArgs theArgs) {
            Panel.SetZIndex(LabelUpdateMessage, 0);
        }

        public override void RefreshParentWindowSize() {
            // The four arguments go to the SetWindowSize delegate and request a maximized window.
            // The two trailing nulls are the async callback and state, so the call returns without
            // waiting.
            SetWindowSize?.BeginInvoke(null, null, false, WindowState.Maximized, null, null);
        }

        #region overriden methods

        public override void OnContentRendered(object theSender, EventArgs theArgs) {
            //Force everything to fit in the window size.
            RefreshParentWindowSize();
        }

        #endregion

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        /// <summary>
        /// Selecting on mouse-up as well as on focus stops the click that focused the box from
        /// replacing the selection with a caret.
        /// </summary>
        private void TextBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            ((TextBox)sender).SelectAll();
        }

        #region VM Event Overrides

        private void OnSelectedBirthdateChanged(object theSender, SelectionChangedEventArgs eventArgs) {
            myViewModel.UpdateAge();
        }

        private void ListBoxItem_OnKeyUp(object sender, KeyEventArgs e) {
        }

        private void ListBoxItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
        }

        #endregion VM Event Overrides

        #region Event Handlers

        protected void Lv_TimeClockEntries_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            myViewModel.ProcessCmdEditTimeClockEntry();
        }

        #endregion Event Handlers

        private void lvTimeClockEntries_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            myViewModel.RefreshTotalVolunteerHours();
        }

        #region overriden methods

        public override void OnSave(object theSender, RoutedEventArgs theArgs) {
            theArgs.Handled = true;
            // The callback calls OnClose with true as the sender, which OnClose treats as a close
            // that carries changes.
            myViewModel.SaveAsync(new Action(() => OnClose(true, theArgs)));
        }

        public override void OnClose(object theSender, RoutedEventArgs theArgs) {
            theArgs.Handled = true;

            // && binds tighter than ||, so the result is reported when the sender is the bool true
            // or the status is anything other than NO_CHANGE. For example, a close-button click
            // (sender not a bool) with NO_CHANGE goes to the confirm prompt. If the user refuses,
            // the method returns before base.OnClose and the control stays open.
            if (theSender is bool closeWithChanges && closeWithChanges || myViewModel.Result.Status != ResultStatus.NO_CHANGE) {
                SaveCallBack?.Invoke(myViewModel.Result, new EventArgs());
            } else if (!myViewModel.ConfirmCloseWithChanges()) {
                return;
            }

            base.OnClose(theSender, theArgs);
        }

        #endregion  overriden methods
    }
}
