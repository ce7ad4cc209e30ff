/*
 * Shows client check-ins in a report grid whose columns come from the readable
 * ClientCheckedInModel properties marked with CheckInColumnHeader, ordered by CustomSortCheckIns.
 * Selection state is kept in the view model. Only while selected does the control pass its grid
 * items and column headers on to RunReport listeners. Init must run after construction to build
 * the columns, wire RunReport to the view model and initialize it. Ethnicity checkboxes add or
 * remove view model filters keyed by their integer CommandParameter.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Sorters;
using WelnoVo.Model;
using WelnoVo.ViewModel;

#endregion

namespace WelnoVo.Common.Controls
{
    /// <summary>Interaction logic for ReportCheckInsControl.xaml</summary>
    public partial class ReportCheckInsControl : BaseReportControl
    {
        /// <summary>
        /// Created in the constructor and used as DataContext, so bindings, selection state and
        /// report running all go through this one instance.
        /// </summary>
        private ReportCheckInsViewModel myViewModel;

        /// <summary>
        ///     Just overriding this so devs have less guess work as to whether its the IsSelected protected member or
        ///     SelectedControlActual that needs setting.
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                return myViewModel.IsSelected;
            }
            set
            {
                // The value is stored before the change notice and ProcessIsSelected, so both
                // already read the new value through the getter.
                myViewModel.IsSelected = value;
                OnPropertyChanged("IsSelected");
                ProcessIsSelected();
            }
        }

        public ReportCheckInsControl()
        {
            InitializeComponent();

            myViewModel = new ReportCheckInsViewModel(null, string.Empty);
            DataContext = myViewModel;
            myReportType = "ClientCheckIns";
        }

        public override void RefreshParentWindowSize()
        {
            // Asks any listener to maximize the window, asynchronously; nothing happens when no
            // handler is attached.
            SetWindowSize?.BeginInvoke(null, null, false, WindowState.Maximized, null, null);
        }

        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
        }

        public override void Init()
        {
            BuildColumnHeaders();
            RegisterEventHandlers();
            myViewModel.Init();
        }

        protected override void RegisterEventHandlers()
        {
            RunReport += myViewModel.RunReport;
        }

        protected override List<string> GetShowColumnHeaders()
        {
            // An unselected report gives no headers, so an export started from another tab takes
            // no columns from this grid.
            if (!IsSelected)
            {
                return new();
            }
            return ((GridView)dgReport.View).Columns.Select(y => y.Header.ToString()).ToList();
        }

        protected override void BuildColumnHeaders()
        {
            // Queued on the UI dispatcher, so the columns appear after Init returns rather than at
            // once; each call replaces the whole view.
            Application.Current.Dispatcher.BeginInvoke(()
                                             =>
                    {
                        GridView gridView = new();
                        // Attributes are matched by comparing full type names, and only readable
                        // properties become columns.
                        List<PropertyInfo> properties = typeof(ClientCheckedInModel).GetProperties()
                                                                          .Where(x => x.CanRead && x.CustomAttributes.Any(y
                                                                               => Equals(y.AttributeType.FullName, typeof(CheckInColumnHeader).ToString())))
                                                                          .ToList();
                        // If sorting throws, the error is logged and the columns are still built
                        // in the order left in the list.
                        try
                        {
                            properties.Sort(new CustomSortCheckIns<PropertyInfo>());
                        }
                        catch (Exception ex)
                        {
                            App.LogError(ex, ex.Message, true);
                        }

                        foreach (PropertyInfo info in properties)
                        {
                            // The filter above means every property here carries the attribute, so
                            // the cast always has a value.
                            string headerName = ((CheckInColumnHeader)info.GetCustomAttribute(typeof(CheckInColumnHeader))).HeaderName;
                            gridView.Columns.Add(GetGridViewColumn(headerName, info));
                        }

                        gridView.AllowsColumnReorder = true;
                        dgReport.View                = gridView;
                    }
            );
        }

        protected override void DgReport_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            myViewModel.OpenClient();
            // Marks the double-click as handled so it does not travel further up the element tree.
            e.Handled = true;
        }

        public override void OnRunReport(object theSender, RunReportEventArgs theArgs)
        {
            // Every report control receives this call; only the selected one fills the arguments
            // and raises RunReport.
            if (!IsSelected)
            {
                return;
            }
            theArgs.ReportData  = dgReport.Items;
            theArgs.ShowColumns = GetShowColumnHeaders();
            RunReport?.Invoke(this, theArgs);
        }

        private void CheckboxEthnicity_CheckedAndUnchecked(object theSender, RoutedEventArgs e)
        {
            if (theSender is not CheckBox check)
            {
                return;
            }
            if (check.CommandParameter == null)
            {
                return;
            }
            // A null IsChecked (indeterminate) counts as unchecked and removes the filter.
            if (check.IsChecked != null && check.IsChecked.Value)
            {
                // CommandParameter must hold a boxed int, or this cast throws.
                myViewModel.AddEthnicityFilter((int)check.CommandParameter);
            }
            else
            {
                myViewModel.RemoveEthnicityFilter((int)check.CommandParameter);
            }
        }
    }
}
