/*
 * Shows volunteer time clock entries as a report list whose columns are built from attributed
 * VolunteerTimeClockModel properties, with a ReportVolunteersTimeClockEntriesViewModel as the data
 * context. Init must run first. It queues the column build, wires RunReport and the update message
 * to the view model, and then calls the view model's Init. A report run sends the listed items and
 * the visible headers to the view model through RunReport. Double-clicks open the entry through
 * the view model. Update messages animate a label that sits above the list until StoryboardHelper
 * reports a completed storyboard.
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
using WelnoVo.Common.Helpers;
using WelnoVo.Common.Sorters;
using WelnoVo.Model;
using WelnoVo.ViewModel;

#endregion

namespace WelnoVo.Common.Controls
{
    /// <summary>Interaction logic for ReportVolunteersTimeClockEntriesControl.xaml</summary>
    public partial class ReportVolunteersTimeClockEntriesControl : BaseReportControl
    {
        /// <summary>
        /// Created in the constructor and shared as the DataContext, so IsSelected and the XAML
        /// bindings read one instance.
        /// </summary>
        private ReportVolunteersTimeClockEntriesViewModel myViewModel;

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
                // Stored in the view model and announced before ProcessIsSelected runs.
                myViewModel.IsSelected = value;
                OnPropertyChanged("IsSelected");
                ProcessIsSelected();
            }
        }

        public ReportVolunteersTimeClockEntriesControl()
        {
            InitializeComponent();

            // Starts with a null argument and an empty string and becomes the DataContext so the
            // bindings resolve against it.
            myViewModel = new ReportVolunteersTimeClockEntriesViewModel(null, string.Empty);
            DataContext = myViewModel;
            myReportType = "VolunteerTimeClockEntryData";
        }

        public override void RefreshParentWindowSize()
        {
            // Asks for a maximized window only when a SetWindowSize handler is attached.
            SetWindowSize?.BeginInvoke(null, null, false, WindowState.Maximized, null, null);
        }

        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
        }

        public override void Init()
        {
            BuildColumnHeaders();
            // RunReport reaches the view model only after this registration.
            RegisterEventHandlers();
            myViewModel.Init();
        }

        protected override void RegisterEventHandlers()
        {
            RunReport                    += myViewModel.RunReport;
            myViewModel.OnDisplayUpdateMessage += OnDisplayUpdateMessage;

            // NOTE: a tab's content is unloaded while another tab is shown
            Loaded += (s, e) => StoryboardHelper.OnStoryboardCompleted += OnUpdateMessageCompleted;
            // The completion event is static, so detaching on unload keeps a hidden tab from
            // reacting to storyboards that finish elsewhere.
            Unloaded += (s, e) => StoryboardHelper.OnStoryboardCompleted -= OnUpdateMessageCompleted;
        }

        protected override List<string> GetShowColumnHeaders()
        {
            // An unselected control reports no columns.
            if (!IsSelected)
            {
                return new();
            }
            // Headers come in the GridView's present column order, which users can change because
            // reordering is allowed.
            return ((GridView)lvReport.View).Columns.Select(y => y.Header.ToString()).ToList();
        }

        protected override void BuildColumnHeaders()
        {
            // Queued on the dispatcher, so the columns are built on the UI thread after this call
            // returns.
            Application.Current.Dispatcher.BeginInvoke(()
                                             =>
                    {
                        GridView gridView = new();
                        List<PropertyInfo> properties = typeof(VolunteerTimeClockModel).GetProperties()
                                                                             .Where(x =>
                                                                                        {
                                                                                            // A property qualifies only if it is readable, has
                                                                                            // SortOrderAdvanced, has PropertyDisplayName or
                                                                                            // TimeClockEntryReportColumnHeader, and lacks
                                                                                            // ColumnHeaderIgnore, all matched by exact type
                                                                                            // name. For example, a readable property with
                                                                                            // SortOrderAdvanced and
                                                                                            // TimeClockEntryReportColumnHeader becomes a column,
                                                                                            // but adding ColumnHeaderIgnore to it removes that
                                                                                            // column.
                                                                                            if (!x.CanRead)
                                                                                            {
                                                                                                return false;
                                                                                            }
                                                                                            if (x.CustomAttributes.Any(y => Equals(y.AttributeType.FullName,
                                                                                                                           typeof(SortOrderAdvanced).ToString())))
                                                                                            {
                                                                                                if (x.CustomAttributes.Any(y => Equals(y.AttributeType.FullName,
                                                                                                                                       typeof(PropertyDisplayName).ToString()))
                                                                                                    || x.CustomAttributes.Any(y => Equals(y.AttributeType.FullName,
                                                                                                                                       typeof(TimeClockEntryReportColumnHeader).ToString())))
                                                                                                {
                                                                                                    // A ColumnHeaderIgnore vetoes the column even when
                                                                                                    // both header attributes are present.
                                                                                                    return x.CustomAttributes.All(z
                                                                                                                                      => !string.Equals(z.AttributeType.FullName,
                                                                                                                                                        typeof(ColumnHeaderIgnore)
                                                                                                                                                           .ToString()));
                                                                                                }
                                                                                            }
                                                                                            return false;
                                                                                        })
                                                                             .ToList();
                        // CustomSortAdvanced, typed to the model, sets the column order instead of
                        // the order GetProperties returns.
                        properties.Sort(new CustomSortAdvanced<PropertyInfo, VolunteerTimeClockModel>());
                        foreach (PropertyInfo info in properties)
                        {
                            // Whichever of the two header attributes GetCustomAttributes yields
                            // first supplies the header; the filter guarantees that one exists.
                            Attribute attribute = info.GetCustomAttributes()
                                                      .FirstOrDefault(x => x.GetType()
                                                                            .Equals(typeof(PropertyDisplayName)) || x.GetType()
                                                                               .Equals(typeof(TimeClockEntryReportColumnHeader)));
                            // When the found attribute is not a PropertyDisplayName it can only be
                            // a TimeClockEntryReportColumnHeader, so the else branch reads that
                            // type's DisplayName.
                            if (attribute.GetType() == typeof(PropertyDisplayName))
                            {
                                var displayAttribute = attribute as PropertyDisplayName;
                                gridView.Columns.Add(GetGridViewColumn(displayAttribute.DisplayName, info));
                            }
                            else
                            {
                                var displayAttribute = attribute as TimeClockEntryReportColumnHeader;
                                gridView.Columns.Add(GetGridViewColumn(displayAttribute.DisplayName, info));
                            }
                        }

                        gridView.AllowsColumnReorder = true;
                        // The finished GridView replaces the list's view in one assignment.
                        lvReport.View                = gridView;
                    }
            );
        }

        protected override void DgReport_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // No selection count is checked here; the view model opens the entry and the event is
            // marked handled.
            myViewModel.OpenVolunteerTimeClockEntry();
            e.Handled = true;
        }

        public override void OnRunReport(object theSender, RunReportEventArgs theArgs)
        {
            // Unselected controls leave theArgs untouched and raise nothing.
            if (!IsSelected)
            {
                return;
            }
            // The list's own Items collection and its visible headers go to the view model handler
            // wired in RegisterEventHandlers.
            theArgs.ReportData  = lvReport.Items;
            theArgs.ShowColumns = GetShowColumnHeaders();
            RunReport?.Invoke(this, theArgs);
        }

        public void OnDisplayUpdateMessage(object theSender, RoutedEventArgs theArgs)
        {
            Application.Current.Dispatcher.BeginInvoke(()
                                             =>
                    {
                        // Raising the label to z-index 99 on the dispatcher thread lets the
                        // animated message draw above the list.
                        Panel.SetZIndex(LabelUpdateMessage, 99);
                        StoryboardHelper.CreateStoryboard(this, LabelUpdateMessage, LabelUpdateMessage);
                    }
            );
        }

        private void OnUpdateMessageCompleted(object theSender, EventArgs theArgs)
        {
            // Whenever StoryboardHelper raises its completion event, the label returns to z-index
            // 0 so it no longer covers the list.
            Panel.SetZIndex(LabelUpdateMessage, 0);
        }
    }
}
