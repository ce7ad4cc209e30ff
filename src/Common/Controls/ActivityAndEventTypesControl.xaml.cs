/*
 * Code-behind for a WPF user control with two lists, one of activity types and one of
 * activity-type/event-type relations. The view model drives the view through events: it asks the
 * control to select or scroll to a row, to select or clear all rows, to copy the current
 * selections back, to insert every activity type, to move the wait spinner, and to play the
 * update-message animation. Activity types can also be dragged onto the relation list, which
 * passes the dragged selection to InsertActivityTypeIntoRelAsync, and brushes recolor both panels
 * to show drag state. The search box shows placeholder text while it is empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Helpers;
using WelnoVo.Model;
using WelnoVo.ViewModel;

namespace WelnoVo.Common.Controls {
    /// <summary>
    /// Interaction logic for ActivityAndEventTypeControl.xaml
    /// </summary>
    public partial class ActivityAndEventTypesControl : BaseUserControl {
        /// <summary>
        /// Created in each constructor and set as the DataContext; every handler here reads or
        /// writes through it.
        /// </summary>
        private ActivityAndEventTypesViewModel myViewModel;
        /// <summary>
        /// Window-relative position of the last left press on the activity list, compared in the
        /// mouse-move handler to decide whether a drag has started.
        /// </summary>
        private Point myStartPoint;
        /// <summary>
        /// Brushes built once in Init: white is the idle background, blue marks the activity list
        /// as the drag source, and green marks the relation list as a drop target.
        /// </summary>
        private SolidColorBrush myWhiteSCB;
        private SolidColorBrush myBlueSCB;
        private SolidColorBrush myGreenSCB;

        /// <summary>
        /// Selection state lives in the view model; the setter stores it there and raises change
        /// notification under the same name.
        /// </summary>
        public override bool IsSelected {
            get { return myViewModel.IsSelected; }
            set {
                myViewModel.IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Both constructors build the view model with the same title; this one passes no window.
        /// InitializeComponent runs first so the named list views exist before any handler can
        /// reach them.
        /// </summary>
        public ActivityAndEventTypesControl() : base("System Categories") {
            InitializeComponent();
            myViewModel = new ActivityAndEventTypesViewModel(null, "System Categories");
            DataContext = myViewModel;
            RegisterEvents();
            Init();
        }

        public ActivityAndEventTypesControl(Window theWindow) : base("System Categories") {
            InitializeComponent();
            myViewModel = new ActivityAndEventTypesViewModel(theWindow, "System Categories");
            DataContext = myViewModel;
            RegisterEvents();
            Init();
        }

        private void Init() {
            myWhiteSCB = new SolidColorBrush(Colors.White);
            myBlueSCB = new SolidColorBrush(Colors.LightSteelBlue);
            myGreenSCB = new SolidColorBrush(Colors.LightGreen);
        }

        private void RegisterEvents() {
            myViewModel.OnDisplayUpdateMessage += OnDisplayUpdateMessage;
            // NOTE: a tab's content is unloaded while another tab is shown
            Loaded += (s, e) => StoryboardHelper.OnStoryboardCompleted += OnUpdateMessageCompleted;
            // Pairing the add on Loaded with the remove on Unloaded keeps the static helper event
            // from holding this control while it is unloaded, and restores the subscription each
            // time it loads again.
            Unloaded += (s, e) => StoryboardHelper.OnStoryboardCompleted -= OnUpdateMessageCompleted;
            myViewModel.OnSetZIndex += OnSetZIndex;
            myViewModel.InsertAllSelectedActivityTypes += InsertAllActivityTypes;
            myViewModel.OnSetSelectedItemIndex += OnSetSelectedItem;
            myViewModel.LoadSelectedItems += OnLoadSelectedItems;
            myViewModel.SelectUnselectAll += SelectUnselectAll;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
        }

        private void InsertAllActivityTypes(object theSender, EventArgs e) {
            // Selecting every row first makes the selection read on the next line the whole
            // activity list.
            lvActivityTypes.SelectAll();
            myViewModel.InsertActivityTypeIntoRelAsync(GetSelectedActivityTypes());
        }

        private void OnSetSelectedItem(object theSender, EventArgs theArgs) {
            // The view model sends a (list name, index) tuple as the sender rather than in the
            // args; any other sender is ignored. For example ("ActivityTypeEventType", 3) selects
            // and scrolls to the fourth relation row, and an unknown name does nothing.
            var tArgs = theSender as Tuple<string, int>;
            if (tArgs == null) {
                return;
            }

            if (tArgs.Item1.Equals("ActivityType")) {
                SetSelectedItem(lvActivityTypes, tArgs.Item2);
            } else if (tArgs.Item1.Equals("ActivityTypeEventType")) {
                SetSelectedItem(lvActivityTypeEventTypes, tArgs.Item2);
            }
        }

        private void OnLoadSelectedItems(object theSender, EventArgs theArgs) {
            // The sender's string form names the list whose current selection is copied into the
            // view model; other names are ignored.
            switch (theSender.ToString()) {
                case "ActivityType":
                    myViewModel.SelectedActivityTypes = GetSelectedActivityTypes();
                    break;
                case "ActivityTypeEventType":
                    myViewModel.SelectedActivityTypeEventTypeRels = GetSelectedActivityTypeEventTypeRels();
                    break;
            }
        }

        private void SetSelectedItem(ListBox theListView, int theIndex) {
            // Invoke runs this on the UI thread and blocks the caller until it finishes, so the
            // view model may raise the event from a background thread; any exception from the
            // index or scroll is logged instead of thrown.
            Application.Current.Dispatcher.Invoke(() => {
                try {
                    theListView.SelectedIndex = theIndex;
                    theListView.ScrollIntoView(theListView.SelectedItem);
                } catch (Exception e) {
                    App.LogError(e, string.Format("Error attempting to set selected item index {0}", theIndex));
                }
            });
        }

        private void SelectUnselectAll(object theSender, BoolChangedEventArgs theArgs) {
            // Type names the list; a true BoolValue selects all its rows and false clears its
            // selection, while other types are ignored.
            switch (theArgs.Type) {
                case "ActivityType":
                    if (theArgs.BoolValue) {
                        lvActivityTypes.SelectAll();
                    } else {
                        lvActivityTypes.UnselectAll();
                    }
                    break;
                case "ActivityTypeEventType":
                    if (theArgs.BoolValue) {
                        lvActivityTypeEventTypes.SelectAll();
                    } else {
                        lvActivityTypeEventTypes.UnselectAll();
                    }

                    break;
            }
        }

        public void OnDisplayUpdateMessage(object theSender, RoutedEventArgs theArgs) {
            // Queued asynchronously on the UI thread. The label is raised above other content
            // while the storyboard plays, and OnUpdateMessageCompleted drops it back to 0 when the
            // helper reports completion.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                Panel.SetZIndex(LabelUpdateMessage, 99);
                StoryboardHelper.CreateStoryboard(this, LabelUpdateMessage, LabelUpdateMessage);
            }));
        }

        private void OnUpdateMessageCompleted(object theSender, EventArgs theArgs) {
            Panel.SetZIndex(LabelUpdateMessage, 0);
        }

        private void OnSetZIndex(object theSender, EventArgs theArgs) {
            // The z-index arrives as the sender's text form: a sender of 5 gives ZIndex 5, while a
            // null sender or non-numeric text leaves the spinner unchanged.
            if (!int.TryParse(theSender?.ToString(), out var zIndex)) {
                return;
            }

            Application.Current.Dispatcher.Invoke(() => { Panel.SetZIndex(waitSpinner, zIndex); });
        }

        private void lvActivityTypes_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            myStartPoint = e.GetPosition(null);
        }

        private void lvActivityTypes_PreviewMouseMove(object sender, MouseEventArgs e) {
            Point mousePos = e.GetPosition(null);
            Vector diff = myStartPoint - mousePos;

            // Because && binds tighter than ||, this returns when the button is up or when both
            // offsets are within the system minimums. For example, moving 10 pixels right with the
            // button held, against a minimum of 4, passes and starts a drag.
            if (e.LeftButton != MouseButtonState.Pressed || Math.Abs(diff.X) <= SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(diff.Y) <= SystemParameters.MinimumVerticalDragDistance) {
                return;
            }

            // Get the dragged Item
            var lvi = FindAnchestor<ListViewItem>((DependencyObject) e.OriginalSource);
            // A drag only starts over a list row; moving over empty space finds no ListViewItem
            // ancestor and does nothing.
            if (lvi == null) {
                return;
            }

            SetActivityTypesBackground(myBlueSCB);
            // The payload is the whole current selection under the "ActivityType" format that the
            // drop handler looks for; DoDragDrop returns only when the drop completes or is
            // cancelled.
            var dragData = new DataObject("ActivityType", GetSelectedActivityTypes());
            DragDrop.DoDragDrop(lvi, dragData, DragDropEffects.Move);
        }

        private List<ActivityTypeModel> GetSelectedActivityTypes() {
            var items = lvActivityTypes.SelectedItems;
            // A new list is built on each call, so an empty selection gives an empty list.
            List<ActivityTypeModel> selectedItems = new List<ActivityTypeModel>();
            foreach (var item in items) {
                var actItem = item as ActivityTypeModel;
                selectedItems.Add(actItem);
            }

            return selectedItems;
        }

        private ObservableCollection<ActivityTypeEventTypeRelDisplayModel> GetSelectedActivityTypeEventTypeRels() {
            var items = lvActivityTypeEventTypes.SelectedItems;
            var selectedItems = new ObservableCollection<ActivityTypeEventTypeRelDisplayModel>();

            foreach (var item in items) {
                ActivityTypeEventTypeRelDisplayModel actEventTypeRelModel = item as ActivityTypeEventTypeRelDisplayModel;
                // The cast returns the same object the list shows, so marking it default here also
                // changes the displayed row.
                actEventTypeRelModel.IsDefault = true;
                selectedItems.Add(actEventTypeRelModel);
            }

            return selectedItems;
        }

        /// <summary>
        /// Walks up the visual tree from the hit element and returns the first node of type T, the
        /// start node included, or null once the root is passed without a match.
        /// </summary>
        private static T FindAnchestor<T>(DependencyObject current) where T : DependencyObject {
            do {
                if (current is T) {
                    return (T) current;
                }

                current = VisualTreeHelper.GetParent(current);
            } while (current != null);

            return null;
        }

        private void lvActivityTypeEventTypes_Drop(object sender, DragEventArgs e) {
            if (sender as ListView == null) {
                return;
            }

            // Other formats are ignored. For an activity-type drop, both panels return to white
            // before the payload is checked, so the highlight clears even when the data is not the
            // expected list.
            if (e.Data.GetDataPresent("ActivityType")) {
                SetActivityTypesBackground(myWhiteSCB);
                SetActivityTypeEventTypesBackground(myWhiteSCB);
                if (!(e.Data.GetData("ActivityType") is List<ActivityTypeModel> actTypes)) {
                    return;
                }

                myViewModel.InsertActivityTypeIntoRelAsync(actTypes);
            }
        }

        private void lvActivityTypeEventTypes_DragEnter(object sender, DragEventArgs e) {
            // The effect is set, and the drop target highlighted green, only for the activity-type
            // format or when the list itself is the event source.
            if (e.Data.GetDataPresent("ActivityType") || sender == e.Source) {
                if (sender as ListView == null) {
                    return;
                }

                SetActivityTypesBackground(myWhiteSCB);
                SetActivityTypeEventTypesBackground(myGreenSCB);

                e.Effects = DragDropEffects.Move;
            }
        }

        /// <summary>
        /// Checked and Unchecked both start the same update and drop the returned task without
        /// awaiting it.
        /// </summary>
        private void cbIsDefault_Checked(object sender, RoutedEventArgs e) {
            var checkbox = sender as CheckBox;
            if (checkbox == null) {
                return;
            }

            // ReSharper disable once UnusedVariable
            var task = UpdateIsDefault(checkbox);
        }

        private void cbIsDefault_Unchecked(object sender, RoutedEventArgs e) {
            var checkbox = sender as CheckBox;
            if (checkbox == null) {
                return;
            }

            // ReSharper disable once UnusedVariable
            var task = UpdateIsDefault(checkbox);
        }

        private async Task UpdateIsDefault(CheckBox checkbox) {
            // Only checkboxes whose DataContext is a relation row are handled; the row's ID and
            // current IsDefault value go to the view model.
            if (!(checkbox.DataContext is ActivityTypeEventTypeRelDisplayModel actEventType)) {
                return;
            }

            myViewModel.StartStopWaitSpinner(true);
            // ConfigureAwait(false) lets the continuation, including the spinner-stop call, run
            // off the UI thread.
            await myViewModel.UpdateIsDefault(actEventType.ID, actEventType.IsDefault).ConfigureAwait(false);
            myViewModel.StartStopWaitSpinner(false);
        }

        private void lvActivityTypes_MouseEnter(object sender, MouseEventArgs e) {
            // Entering the source list resets both panels to white, clearing any drag highlight
            // left behind.
            SetActivityTypesBackground(myWhiteSCB);
            SetActivityTypeEventTypesBackground(myWhiteSCB);
        }

        private void SetActivityTypesBackground(SolidColorBrush theSCB) {
            gbActivityTypes.Background = theSCB;
            lvActivityTypes.Background = theSCB;
        }

        private void SetActivityTypeEventTypesBackground(SolidColorBrush theSCB) {
            gbActivityTypeEventTypes.Background = theSCB;
            lvActivityTypeEventTypes.Background = theSCB;
        }

        private void tbSearchActivityTypes_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // A click clears the box only while it is empty or still shows the placeholder, so
            // typed text is kept.
            if (!string.IsNullOrEmpty(tbSearchActivityTypes.Text) && !tbSearchActivityTypes.Text.Contains("Search...")) {
                return;
            }

            tbSearchActivityTypes.Text = string.Empty;
        }

        private void tbSearchActivityTypes_PreviewKeyUp(object sender, KeyEventArgs e) {
            // When a key-up leaves the box empty, the placeholder comes back and the key is marked
            // handled.
            if (!string.IsNullOrEmpty(tbSearchActivityTypes.Text)) {
                return;
            }

            tbSearchActivityTypes.Text = "Search...";
            e.Handled = true;
        }

        private void tbSearchActivityTypes_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Tab leaves the text alone while focus moves; any other key clears the placeholder
            // before its character lands.
            if (e.Key == Key.Tab) {
                return;
            }

            if (tbSearchActivityTypes.Text.Contains("Search...")) {
                tbSearchActivityTypes.Text = string.Empty;
            }
        }

        private void tbSearchActivityTypes_LostFocus(object theSender, EventArgs theArgs) {
            // Works through the view model's bound text; SkipSearch is true only while the
            // placeholder is assigned and is reset right after.
            if (!string.IsNullOrEmpty(myViewModel.SearchActivityTypeText)) {
                return;
            }

            myViewModel.SkipSearch = true;
            myViewModel.SearchActivityTypeText = "Search...";
            myViewModel.SkipSearch = false;
        }
    }
}
