/*
 * Provides the editor for a single donor, bound to a DonorViewModel, with a list of that donor's
 * donations whose columns are generated at run time from attributes on DonationModel. The view
 * model calls back through GetSelectedDonations to read which donations are selected, and
 * double-clicking a donation asks it to edit that donation. Saving runs asynchronously and then
 * closes through OnClose. OnClose either reports the view model's Result to SaveCallBack or asks
 * the user to confirm before the control closes.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Sorters;
using WelnoVo.Model;
using WelnoVo.ViewModel;
using WelnoVo.Common.Helpers;

#endregion Using

namespace WelnoVo.Common.Controls
{
    public partial class DonorControl : BaseUserControl
    {
        #region Fields

        DonorViewModel myViewModel;

        #endregion Fields

        #region Constructors

        public DonorControl(DonorModel theDonor) : base("")
        {
            InitializeComponent();
            myViewModel = new DonorViewModel(null, "Donor", theDonor);
            this.DataContext = myViewModel;
            Init();
        }

        #endregion Constructors

        #region Methods

        private void Init()
        {
            Registration();
            BuildColumnHeaders();
        }

        #region - Registration -

        private void Registration()
        {
            myViewModel.GetSelectedDonations += GetSelectedDonations;
            StoryboardHelper.OnStoryboardCompleted += OnUpdateMessageCompleted;
            // The completion event is reached through the StoryboardHelper type, so the handler is
            // removed on Unloaded. Otherwise that event would keep referring to this control after
            // it leaves the tree.
            Unloaded += (s, e) => StoryboardHelper.OnStoryboardCompleted -= OnUpdateMessageCompleted;
        }

        #endregion

        #region - Getters -

        private List<DonationModel> GetSelectedDonations()
        {
            List<DonationModel> donations = new List<DonationModel>();
            foreach (var item in this.lvDonations.SelectedItems)
            {
                // Each selected row is passed to a DonationModel constructor, and the new object,
                // not the row itself, is returned to the view model.
                donations.Add(new DonationModel(item as DonationModel));
            }
            return donations;
        }

        #endregion

        public override void RefreshParentWindowSize()
        {
            double height = 0;
            // The heights of the grid's children are summed as if they were stacked. For children
            // 200 and 150 high in a grid 400 wide, the requested size is 700 by 650 after the
            // fixed padding.
            foreach (FrameworkElement element in this.gridMain.Children)
            {
                height += element.ActualHeight;
            }
            // BeginInvoke on the delegate asks for the resize without waiting for it, and nothing
            // happens when no SetWindowSize handler is set.
            SetWindowSize?.BeginInvoke(this.gridMain.ActualWidth + 300, height + 300, false, WindowState.Normal, null, null);
        }

        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
            // This runs after rendering because ActualWidth and ActualHeight stay zero until
            // layout has run.
            RefreshParentWindowSize();
            this.tbFirstName.Focus();
        }

        private void BuildColumnHeaders()
        {
            // The columns are built through the dispatcher, so the view is replaced only after the
            // current work on the UI thread finishes.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // To be used with the methods of the Sort Attribute object. 
                List<PropertyInfo> props;

                GridView tempGridView = new GridView();

                // Get the readable properties sorted for the donation model to be used as the grid view columns.
                props = typeof(DonationModel).GetProperties().Where(x => x.CanRead && x.CustomAttributes.Any(y => object.Equals(y.AttributeType.FullName, typeof(SortOrderAdvanced).ToString()) && ((SortOrderAdvanced)x.GetCustomAttribute(typeof(SortOrderAdvanced))).Type.Equals(typeof(DonationModel)))).ToList();

                props.Sort(new CustomSortAdvanced<PropertyInfo, DonationModel>());

                foreach (var property in props)
                {
                    string headerName = string.Empty;
                    var displayName = property.GetCustomAttribute(typeof(PropertyDisplayName)) as PropertyDisplayName;
                    if (displayName != null)
                        headerName = displayName.DisplayName;

                    // A property without PropertyDisplayName still gets a column, with an empty
                    // header, and each column binds to the row by property name.
                    tempGridView.Columns.Add(GetGridViewColumn(headerName, property));
                }

                tempGridView.AllowsColumnReorder = true;
                this.lvDonations.View = tempGridView;
            }));
        }

        private GridViewColumn GetGridViewColumn(string theHeaderName, PropertyInfo thePropInfo)
        {
            return new GridViewColumn() { DisplayMemberBinding = new Binding(thePropInfo.Name), Header = theHeaderName };
        }
        #endregion - Methods -

        #region - Handlers -

        #region - User Controls -

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).SelectAll();
        }

        /// <summary>
        /// Selecting again on mouse-up keeps the whole text selected after a click, which would
        /// otherwise leave only a caret where the mouse was released.
        /// </summary>
        private void TextBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (sender as TextBox).SelectAll();
        }

        private void ListBoxItem_OnKeyUp(object sender, KeyEventArgs e)
        {
        }

        private void ListBoxItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void OnSelectedBirthdateChanged(object theSender, SelectionChangedEventArgs eventArgs)
        {
            this.myViewModel.UpdateAge();
        }

        /// <summary>
        /// Opens the donation that was double clicked in the donations list for editing.
        /// </summary>
        /// <param name="sender">The ListView sender.</param>
        /// <param name="e">MouseButtonEventArgs e</param>
        protected void Lv_Donations_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            myViewModel.ProcessCmdEditDonation();
            // Marking the event handled stops it from routing further up the tree once the edit
            // has started.
            e.Handled = true;
        }
        #endregion

        #region - Recurrence Handlers -

        public override void OnSave(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;
            // On completion, OnClose is called with true, which forces the path that reports the
            // Result.
            myViewModel.SaveAsync(() =>
            {
                OnClose(true, theArgs);
            });
        }

        public override void OnClose(object theSender, RoutedEventArgs theArgs)
        {
            theArgs.Handled = true;

            // A click on close passes a control as the sender, so the bool? cast gives null and
            // the choice falls to the Result status. NO_CHANGE leads to the confirmation instead
            // of the callback.
            if ((theSender as bool?) == true || myViewModel.Result.Status != Enums.ResultStatus.NO_CHANGE)
            {
                SaveCallBack?.Invoke(myViewModel.Result, new EventArgs());
            }
            else
            {
                // A false answer returns before base.OnClose and leaves the control open.
                if (!myViewModel.ConfirmCloseWithChanges())
                    return;
            }

            base.OnClose(theSender, theArgs);
        }

        private void OnUpdateMessageCompleted(object theSender, EventArgs theArgs)
        {
            Panel.SetZIndex(this.LabelUpdateMessage, 0);
        }
        #endregion Recurrence Handlers

        private void DateTimePicker_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            this.myViewModel.UpdateAge();
        }

        #endregion - Handlers -
    }
}
