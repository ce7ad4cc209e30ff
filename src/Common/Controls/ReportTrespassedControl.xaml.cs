/*
 * Shows a report grid of trespassed client records whose selection state is kept in
 * ReportTrespassedViewModel. Init queues the column build on the application dispatcher, wires
 * RunReport to the view model and then initialises the view model, so the columns appear only
 * after Init returns. Columns come from readable TrespassedClientRelModel properties that carry
 * the matching attributes. When a report run is requested, an unselected control does nothing; a
 * selected one attaches its grid items and visible column headers to the event args and raises
 * RunReport.
 */
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Interfaces;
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
    /// Interaction logic for ReportTrespassedControl.xaml
    /// </summary>
    public partial class ReportTrespassedControl : BaseReportControl
    {
        #region Fields

        private ReportTrespassedViewModel myViewModel;

        #endregion

        #region Properties

        /// <summary>
        /// Reads and writes go straight to the view model; the setter raises the change
        /// notification before calling ProcessIsSelected.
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

        #endregion

        #region Constructors

        public ReportTrespassedControl()
        {
            InitializeComponent();
            myViewModel = new ReportTrespassedViewModel(null, string.Empty);
            this.DataContext = myViewModel;
            myReportType = "Trespassed";
        }

        #endregion

        #region Methods

        public override void RefreshParentWindowSize()
        {
            // Asks for a maximized window with no width or height, through BeginInvoke, so the
            // resize is not done inline.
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

        override protected void RegisterEventHandlers()
        {
            // The view model's RunReport receives the args that OnRunReport filled with grid items
            // and headers.
            RunReport += myViewModel.RunReport;
        }

        override protected List<string> GetShowColumnHeaders()
        {
            // An unselected report contributes no columns.
            if (!IsSelected)
            {
                return new List<string>();
            }

            // Headers are read in the grid's current column order, which the user may have changed
            // because reordering is allowed.
            return ((GridView)dgReport.View).Columns
               .Select((y, i) => y.Header.ToString())
               .ToList();
        }

        override protected void BuildColumnHeaders()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                GridView theGridView = new GridView();
                // Keeps only readable properties whose SortOrderAdvanced attribute names
                // TrespassedClientRelModel as its type; the attribute match is by full type name.
                List<System.Reflection.PropertyInfo> sortedList = typeof(TrespassedClientRelModel)
                    .GetProperties()
                    .Where(x => x.CanRead && x.CustomAttributes.Any(y => object.Equals(y.AttributeType.FullName, typeof(SortOrderAdvanced).ToString()) &&
                                ((SortOrderAdvanced)x.GetCustomAttribute(typeof(SortOrderAdvanced))).Type.Equals(typeof(TrespassedClientRelModel))))
                    .ToList();

                // The columns are added in the order produced by this sort.
                sortedList.Sort(new CustomSortAdvanced<System.Reflection.PropertyInfo, TrespassedClientRelModel>());

                foreach (var theItem in sortedList)
                {
                    // Each chosen property must also carry PropertyDisplayName, or the cast yields
                    // null and this line throws inside the dispatcher callback.
                    string displayName = ((PropertyDisplayName)theItem.GetCustomAttribute(typeof(PropertyDisplayName))).DisplayName;
                    theGridView.Columns.Add(GetGridViewColumn(displayName, theItem));
                }

                theGridView.AllowsColumnReorder = true;
                dgReport.View = theGridView;
            }));
        }

        override protected void DgReport_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            myViewModel.OpenClient();
            // Marks the double click handled so it is not routed further after the client is
            // opened.
            e.Handled = true;
        }

        public override void OnRunReport(object theSender, RunReportEventArgs theArgs)
        {
            if (!IsSelected)
            {
                return;
            }

            // Items is the grid's own item collection, passed by reference rather than as a
            // snapshot.
            theArgs.ReportData = dgReport.Items;
            theArgs.ShowColumns = GetShowColumnHeaders();
            RunReport?.Invoke(this, theArgs);
        }

        #endregion
    }
}
