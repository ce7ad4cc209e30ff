/*
 * Report page that lists client notes in a GridView. Its columns are generated from the
 * ClientNoteModel properties marked with ClientNoteColumnHeader. Init must run first: it builds
 * the columns, attaches the view model's RunReport to this control's RunReport event and
 * initialises the view model. A report run is ignored unless the page is selected; otherwise the
 * event args are filled with the displayed rows and column headers and passed on to the view
 * model. Ethnicity check boxes add or remove view model filters, and double-clicking a row opens a
 * note.
 */
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Sorters;
using WelnoVo.Model;
using WelnoVo.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for ReportClientNotesControl.xaml
    /// </summary>
    public partial class ReportClientNotesControl : BaseReportControl
    {
        /// <summary>
        /// Selection state is stored on the view model; setting it raises a change notification and
        /// then runs the base class's ProcessIsSelected.
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                return myViewModel.IsSelected;
            }
            set
            {
                myViewModel.IsSelected = value;
                OnPropertyChanged("IsSelected");
                ProcessIsSelected();
            }
        }

        private ReportClientNotesViewModel myViewModel;

        public ReportClientNotesControl()
        {
            InitializeComponent();

            myViewModel = new ReportClientNotesViewModel(null, string.Empty);
            DataContext = myViewModel;

            // The report type is set here because the parameterless base constructor does not
            // receive a name.
            myReportType = "ClientNotes";
        }

        public override void RefreshParentWindowSize()
        {
           // Passes no width or height, only a maximized window state.
           SetWindowSize?.BeginInvoke(null, null, false, WindowState.Maximized, null, null);
        }
        /// <summary>
        /// Left empty, so rendering does not trigger a resize for this report.
        /// </summary>
        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
            
        }
        public override void Init()
        {
            // Columns come first, then the event hookup, then the view model's own initialisation.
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
            // An unselected page reports no columns.
            if(!IsSelected) { return new List<string>(); } //no need to show data

            // Headers are read in the GridView's current column order, and because
            // AllowsColumnReorder is on, this reflects any order the user has dragged.
            return ((GridView)dgReport.View).Columns.Select(y => y.Header.ToString()).ToList();
        }

        protected override void BuildColumnHeaders()
        {
            // Queued on the dispatcher, so the new view is set only after Init has returned.
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                GridView aGridView = new GridView();
                // Only readable properties qualify, and the attribute is matched by comparing type
                // full names as strings.
                List<PropertyInfo> aClientNoteProperties = typeof(ClientNoteModel).GetProperties().Where(x => x.CanRead && x.CustomAttributes.Any(y => object.Equals(y.AttributeType.FullName, typeof(Common.CustomAttributes.ClientNoteColumnHeader).ToString()))).ToList();

                // Column order comes from CustomSortClientNotes rather than from the order the
                // properties are declared in.
                aClientNoteProperties.Sort(new CustomSortClientNotes<PropertyInfo>());

                foreach (PropertyInfo aClientNoteProperty in aClientNoteProperties)
                {
                    // The attribute's HeaderName becomes the column's header text, and the
                    // property itself is passed on for the column's content.
                    string aHeaderText = ((ClientNoteColumnHeader)aClientNoteProperty.GetCustomAttribute(typeof(ClientNoteColumnHeader))).HeaderName;

                    aGridView.Columns.Add(GetGridViewColumn(aHeaderText, aClientNoteProperty));
                }

                aGridView.AllowsColumnReorder = true;

                dgReport.View = aGridView;
            }));
        }

        protected override void DgReport_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            myViewModel.OpenNote();
            // Marking the event handled stops the double-click from bubbling further after the
            // note opens.
            e.Handled = true;
        }

        public override void OnRunReport(object theSender, RunReportEventArgs theArgs)
        {
            if(!IsSelected) { return; }

            // The ListView's item collection is passed as it is, so the report receives the rows
            // currently shown.
            theArgs.ReportData = dgReport.Items;
            theArgs.ShowColumns = GetShowColumnHeaders();

            RunReport?.Invoke(this, theArgs);
        }
        private void CheckboxEthnicity_CheckedAndUnchecked(object theSender, RoutedEventArgs e)
        {
            CheckBox aCheckBox = theSender as CheckBox;

            if (aCheckBox == null || aCheckBox.CommandParameter == null) { return; }

            // Only an explicit true adds the filter; unchecked and the indeterminate null state
            // both fall through to removal, keyed by the int in CommandParameter.
            if (aCheckBox.IsChecked.HasValue)
            {
                if (aCheckBox.IsChecked.Value)
                {
                    myViewModel.AddEthnicityFilter((int)aCheckBox.CommandParameter);
                    return;
                }
            }
            myViewModel.RemoveEthnicityFilter((int)aCheckBox.CommandParameter);
        }
    }
}
