/*
 * Hosts the report tabs, including a trespassed-client grid whose columns are generated by
 * reflection over ReportTrespassedClientModel properties. The properties are ordered by their
 * SortOrder attribute through the nested comparer. The trespassed and enhanced grids each have a
 * context-menu handler: it shows or hides one column by header, or every column for the All
 * Columns entry, and the visible-header helpers read back that state. An update label is raised
 * above the other content while its storyboard runs and is lowered again on completion. After
 * first render the control maximizes its window, selects the first tab and closes the App popup.
 */
using WelnoVo.Common.Controls;
using WelnoVo.ViewModel;
using System.Windows;
using System.Windows.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using WelnoVo.Common.Helpers;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Diagnostics;
using WelnoVo.Model;
using System.Windows.Media.Effects;
using Microsoft.Win32;
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.Sorters;
using System.Reflection;
using WelnoVo.Common.CustomEventArgs;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;

namespace WelnoVo.Common.Controls;

/// <summary>
/// Interaction logic for ReportsControl.xaml
/// </summary>
public partial class ReportsControl : BaseUserControl
{
    /// <summary>
    /// Orders PropertyInfo values ascending by their SortOrder attribute value, placing
    /// non-properties and unmarked properties first.
    /// </summary>
    public class CustomSort<T> : IComparer<T>
    {
        public int Compare(T x, T y)
        {
            var propertyInfoX = x as PropertyInfo;
            var propertyInfoY = y as PropertyInfo;

            // A value that is not a PropertyInfo sorts first; x is checked before y, so two such
            // values yield -1.
            if (propertyInfoX is null)
                return -1;
            if (propertyInfoY is null)
                return 1;

            var sortOrderX = propertyInfoX.GetCustomAttribute(typeof(WelnoVo.Common.CustomAttributes.SortOrder)) as WelnoVo.Common.CustomAttributes.SortOrder;
            var sortOrderY = propertyInfoY.GetCustomAttribute(typeof(WelnoVo.Common.CustomAttributes.SortOrder)) as WelnoVo.Common.CustomAttributes.SortOrder;

            // A property without SortOrder sorts ahead of one that has it, again checking x first.
            if (sortOrderX == null)
                return -1;
            if (sortOrderY == null)
                return 1;

            // For example, values 2 and 5 give -1, so the property with 2 comes first; equal
            // values give 0.
            if (sortOrderX.Value > sortOrderY.Value)
                return 1;
            else if (sortOrderX.Value < sortOrderY.Value)
                return -1;
            return 0;
        }
    }



    /// <summary>
    /// Serves as the DataContext for the whole control.
    /// </summary>
    private ReportClientsViewModel myReportClientsViewModel;

    public ReportsControl(List<ClientModelExtended> theClients = null, List<ActivityLogModel> theActivityLogs = null) : base("")
    {
        InitializeComponent();

        // Column creation is only queued here, so it finishes after the constructor has set the
        // DataContext.
        BuildColumnHeadersTrespassed();

        myReportClientsViewModel = new ReportClientsViewModel(null, string.Empty);
        this.DataContext = myReportClientsViewModel;
    }


    public override void RefreshParentWindowSize()
    {
        SetWindowSize?.BeginInvoke(null, null, false, WindowState.Maximized, null, null);
    }

    public override void OnContentRendered(object theSender, EventArgs theArgs)
    {
        // Resizing, selecting the first tab and closing the popup happen after the window has
        // rendered.
        RefreshParentWindowSize();
        tcReports.SelectedIndex = 0;
        App.ClosePopup();
    }
       

    public override async void OnSave(object theSender, RoutedEventArgs theArgs)
    {
    }

    public void OnDisplayUpdateMessage(object theSender, EventArgs theArgs)
    {
        // The work is queued on the UI dispatcher, so this handler can be raised from a non-UI
        // thread.
        Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                 // NOTE: always show the updating message on top of everything else in the window
            Panel.SetZIndex(LabelUpdateMessage, 99);
            StoryboardHelper.CreateStoryboard(this, LabelUpdateMessage, LabelUpdateMessage);
            return;

        }));
        return;
    }

    /// <summary>
    /// Resetting the z-index to 0 undoes the 99 set in OnDisplayUpdateMessage.
    /// </summary>
    private void OnUpdateMessageCompleted(object theSender, EventArgs theArgs)
    {
        // NOTE: always hide the updating message
        Panel.SetZIndex(LabelUpdateMessage, 0);
    }

    /// <summary>
    /// Only Visible columns count; columns switched off through the context menu are Hidden and are
    /// left out.
    /// </summary>
    private List<string> GetShowColumnHeadersEnhanced()
    {
        return dgEnhancedSearch.Columns.Where(x => object.Equals(x.Visibility, Visibility.Visible)).Select(y => y.Header.ToString()).ToList();
    }

    private List<string> GetShowColumnHeadersTrespassed()
    {
        return dgReportTrespassed.Columns.Where(x => object.Equals(x.Visibility, Visibility.Visible)).Select(y => y.Header.ToString()).ToList();
    }

    private void UpdateContextMenuEnhancedColumnItem(object theSender, ContextMenuChangedEventArgs theArgs)
    {
        Application.Current.Dispatcher.BeginInvoke(new Action(() => {
            // Headers are compared ignoring case: All Columns applies the checked state to every
            // column, any other header changes only the matching column, and an unknown header
            // changes nothing.
            if (string.Equals(theArgs.Header.ToString(), "All Columns", StringComparison.InvariantCultureIgnoreCase))
            {
                UpdateAllColumnsEnhanced(theArgs.IsChecked ? Visibility.Visible : Visibility.Hidden);
                return;
            }

            var column = dgEnhancedSearch.Columns.FirstOrDefault(x => string.Equals(x.Header.ToString(), theArgs.Header.ToString(), StringComparison.InvariantCultureIgnoreCase));

            if (column == null)
                return;

            column.Visibility = theArgs.IsChecked ? Visibility.Visible : Visibility.Hidden;

            return;

        }));
        return;
    }

    /// <summary>
    /// Unchecking sets Hidden rather than Collapsed, matching the single-column toggle, so the
    /// header helpers skip these columns.
    /// </summary>
    private void UpdateAllColumnsEnhanced(Visibility theVisibility)
    {
        foreach (var column in dgEnhancedSearch.Columns)
        {
            column.Visibility = theVisibility;
        }
    }

    private void UpdateContextMenuTrespassedColumnItem(object theSender, ContextMenuChangedEventArgs theArgs)
    {
        // Follows the same rules as the enhanced-grid handler, applied to the trespassed grid's
        // columns.
        Application.Current.Dispatcher.BeginInvoke(new Action(() => {
            if (string.Equals(theArgs.Header.ToString(), "All Columns", StringComparison.InvariantCultureIgnoreCase))
            {
                UpdateAllColumnsTrespassed(theArgs.IsChecked ? Visibility.Visible : Visibility.Hidden);
                return;
            }

            var column = dgReportTrespassed.Columns.FirstOrDefault(x => string.Equals(x.Header.ToString(), theArgs.Header.ToString(), StringComparison.InvariantCultureIgnoreCase));

            if (column == null)
                return;

            column.Visibility = theArgs.IsChecked ? Visibility.Visible : Visibility.Hidden;

            return;

        }));
        return;
    }
    private void UpdateAllColumnsTrespassed(Visibility theVisibility)
    {
        foreach (var column in dgReportTrespassed.Columns)
        {
            column.Visibility = theVisibility;
        }
    }

    private void BuildColumnHeadersTrespassed()
    {
        Application.Current.Dispatcher.BeginInvoke(new Action(() => {
            // Every readable property carrying SortOrder is a candidate; CustomSort then orders
            // them by that attribute's value.
            var properties = typeof(ReportTrespassedClientModel).GetProperties()
                .Where(x => x.CanRead &&
                            x.CustomAttributes.Any(y => object.Equals(y.AttributeType.FullName, typeof(WelnoVo.Common.CustomAttributes.SortOrder).ToString()))
                ).ToList();
            properties.Sort(new CustomSort<PropertyInfo>());

            foreach (var prop in properties)
            {
                // The header drops Formatted from the property name, and a property named
                // IsCheckedIn never becomes a column.
                var headerName = prop.Name.Replace("Formatted", string.Empty);

                if (string.Equals(headerName, "IsCheckedIn"))
                    continue;

                dgReportTrespassed.Columns.Add(GetDgTemplateColumn(headerName, prop));
            }
            return;

        }));
        return;
    }

    private DataGridTemplateColumn GetDgTemplateColumn(string theHeaderName, PropertyInfo thePropInfo)
    {
        // SortMemberPath keeps the full property name, so a property StartDateFormatted shows the
        // header StartDate but still sorts and binds on StartDateFormatted.
        var dgColumn = new DataGridTemplateColumn() {
            Header = theHeaderName,
            CanUserSort = true,
            SortMemberPath = thePropInfo.Name,
            CellTemplate = new DataTemplate(),

        };

        // The cell template is built in code from a TextBlock factory whose Text binds to the
        // named property of each row.
        var factoryTextBlock = new FrameworkElementFactory(typeof(TextBlock));
        factoryTextBlock.SetBinding(TextBlock.TextProperty, new Binding(thePropInfo.Name));
        dgColumn.CellTemplate.VisualTree = factoryTextBlock;

        return dgColumn;

    }

    private void DgReport_OnSort(object sender,DataGridSortingEventArgs args)
    {
    }

    private void DgReportEnhanced_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // Handling the event stops it from routing further; nothing else happens.
        e.Handled = true;
        return;

    }

    private void DgReportTrespassed_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        e.Handled = true;
        return;
    }

    #region // Handle Event Methods
    private void LabelReportDirectory_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        try
        {

            return;
        }
        catch (Exception ex)
        {
            // Exceptions are written to debug output instead of leaving the handler.
            Debug.Print(ex.ToString());
        }
    }

    /// <summary>
    /// Returns early when the event adds nothing, no tab is selected, or the selected item is not a
    /// TabItem.
    /// </summary>
    public void tcOnSelectionChanged(object sender, SelectionChangedEventArgs args)
    {
        // NOTE: no tab header selected - don't do anything
        if (args.AddedItems.Count == 0)
            return;

        // get the selected TabItem
        if (tcReports.SelectedIndex < 0)
            return;

        if (tcReports.SelectedItem is not TabItem tabItem)
            return;
    }

    #endregion
}
