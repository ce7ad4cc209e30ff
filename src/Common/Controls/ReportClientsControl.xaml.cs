/*
 * Shows client records in a report grid whose columns are built by reflection from
 * ClientModelExtended, and keeps the view model's ethnicity and client-type filters in step with
 * checkboxes. Init must run first: it queues the column build, connects the RunReport event to the
 * view model, then initializes the view model. When this panel is selected, OnRunReport fills the
 * event args with the grid's items and visible headers and raises RunReport so the view model
 * handles it. The selection state lives in the view model and the control only forwards it.
 */
using WelnoVo.Common.Controls;
using WelnoVo.ViewModel;
using System.Windows;
using System.Windows.Input;
using WelnoVo.Common.CustomEventArgs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Documents;
using WelnoVo.Common.Helpers;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.IO;
using WelnoVo.Model;
using System.Windows.Media.Effects;
using Microsoft.Win32;
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.Sorters;
using System.Reflection;
using System.Security.Cryptography;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;
using Path = System.IO.Path;


namespace WelnoVo.Common.Controls;
/// <summary>
/// Interaction logic for ReportClientsControl.xaml
/// </summary>
public partial class ReportClientsControl : BaseReportControl
{
    private ReportClientsViewModel myViewModel;

    public override bool IsSelected
    {
        get => myViewModel.IsSelected;
        // The value is stored before the change notification and ProcessIsSelected, so both
        // already see the new state.
        set
        {
            myViewModel.IsSelected = value;
            OnPropertyChanged(nameof(IsSelected));
            ProcessIsSelected();
        }
    }

    public ReportClientsControl()
    {
        InitializeComponent();

        myViewModel = new ReportClientsViewModel(null, string.Empty);
        // The view model owned by this control is also the binding source for the XAML.
        this.DataContext = myViewModel;
        myReportType = "ClientData";
    }

    public override void RefreshParentWindowSize()
    {
        // The null-conditional skips the request when no handler is attached to SetWindowSize.
        SetWindowSize?.BeginInvoke(null, null, false, WindowState.Maximized, null, null);
    }

    public override void OnContentRendered(object theSender, EventArgs theArgs)
    { }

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
        // An unselected panel contributes no columns.
        if (IsSelected == false)
            return new List<string>();

        // Headers come back in the grid's current column order, which can differ from the built
        // order because reordering is allowed.
        return ((GridView) dgReport.View).Columns.Select(y => y.Header.ToString()).ToList();
    }

    protected override void BuildColumnHeaders()
    {
        // The build is queued on the dispatcher, so the columns appear after Init returns, not
        // during it.
        Application.Current.Dispatcher.BeginInvoke(new Action(() => {
            var gridView = new GridView();

            // A property becomes a column only if it is readable, has both SortOrder and
            // PropertyDisplayName, and lacks ColumnHeaderIgnore; attributes are matched by full
            // type name.
            var properties = typeof(ClientModelExtended).GetProperties()
                .Where(x => x.CanRead &&
                            x.CustomAttributes.Any(y => object.Equals(y.AttributeType.FullName, typeof(SortOrder).ToString())) &&
                            x.CustomAttributes.Any(y => object.Equals(y.AttributeType.FullName, typeof(PropertyDisplayName).ToString())) &&
                            x.CustomAttributes.All(z => !string.Equals(z.AttributeType.FullName, typeof(ColumnHeaderIgnore).ToString()))
                ).ToList();

            // Columns are added in the order set by this comparer, not in reflection order.
            properties.Sort(new CustomSort<PropertyInfo>());

            foreach (var prop in properties)
            {
                var propInfo = prop.GetCustomAttributes().FirstOrDefault(x => x.GetType().Equals(typeof(PropertyDisplayName))) as PropertyDisplayName;
                var headerName = propInfo.DisplayName;

                gridView.Columns.Add(GetGridViewColumn(headerName, prop));
            }

            // allow user to reorder the column headers
            gridView.AllowsColumnReorder = true;

            dgReport.View = gridView;
            return;

        }));
        return;
    }


    protected override void DgReport_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // open the corresponding Client Details Window
        myViewModel.OpenClient();
        e.Handled = true;
    }

    private void CheckboxEthnicity_CheckedAndUnchecked(object theSender, RoutedEventArgs e)
    {
        if (theSender is not CheckBox checkbox)
            return;

        if (checkbox.CommandParameter == null)
            return;

        // Only an explicit true adds the filter; false or an indeterminate null falls through to
        // removal.
        if (checkbox.IsChecked.HasValue)
        {
            if (checkbox.IsChecked.Value)
            {
                myViewModel.AddEthnicityFilter((int)checkbox.CommandParameter);
                return;
            }
        }

        myViewModel.RemoveEthnicityFilter((int)checkbox.CommandParameter);
    }

    private void CheckboxClientType_CheckedAndUnchecked(object theSender, RoutedEventArgs e)
    {
        if (theSender is not CheckBox checkbox)
            return;

        if (checkbox.CommandParameter == null)
            return;

        // Same rule as the ethnicity handler: true adds the client type id, anything else removes
        // it.
        if (checkbox.IsChecked.HasValue)
        {
            if (checkbox.IsChecked.Value)
            {
                myViewModel.AddClientTypeFilter((int)checkbox.CommandParameter);
                return;
            }
        }

        myViewModel.RemoveClientTypeFilter((int)checkbox.CommandParameter);
    }

    public override void OnRunReport(object theSender, RunReportEventArgs theArgs)
    {
        if(IsSelected == false)
            return;

        // The grid's live item collection is passed, not a copy, together with the visible
        // headers.
        theArgs.ReportData = dgReport.Items;
        theArgs.ShowColumns = GetShowColumnHeaders();
        RunReport?.Invoke(this, theArgs);
    }
}
