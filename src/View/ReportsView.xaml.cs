/*
 * Shows one tab for each report type that the report factory returns a control for, and selects
 * the tab for the type given to the constructor. The tabs are built only when the window's Loaded
 * event fires: Init creates the view model, makes it the DataContext, then creates the tabs. Each
 * report control is subscribed to the view model's OnRunReport event. Each control's
 * UpdateReportFileName event renames the report with a timestamp.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Enums;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Common.Factories;
using WelnoVo.ViewModel;

namespace WelnoVo.View {
  /// <summary>
  /// Interaction logic for ReportsView.xaml
  /// </summary>
  public partial class ReportsView : Window
  {
    #region Private Data Members

    private ReportsViewModel                  myViewModel             = null;
    /// <summary>
    /// Kept until Loaded, because the tabs that use it are built only then.
    /// </summary>
    private readonly ReportType               _initialReportType;

    #endregion

    #region Constructors

    public ReportsView(ReportType reportType)
    {
      InitializeComponent();
      _initialReportType = reportType;
      // Init runs on Loaded, so myViewModel stays null until the window has loaded.
      this.Loaded += Window_Loaded;
    }

    /*============================================================================*/
    /// <summary>
    /// Initalize this.
    /// </summary>
    private void Init()
    {
      myViewModel = new ReportsViewModel(this, "Report Viewer");
      DataContext = myViewModel;
      CreateTabs();
    }

    /*============================================================================*/
    private void CreateTabs() {
      // index ends up as the position of the initial type's tab among the tabs actually added, and
      // stays 0 if no tab matches.
      int index = 0;
      // Counts only the added tabs, because types without a control are skipped. If value 1 has no
      // control, value 2's tab gets position 1.
      int realIndex = 0;
      
      foreach (int value in Enum.GetValues(typeof(ReportType))) {
        var control = ReportFactory.Instance.GetReportControl(value.GetReportEnum());
        if (control != null) {
          if (value.GetReportEnum() == _initialReportType) {
            index = realIndex;
          }
        
          TabItem tabItem = new TabItem();
          tabItem.Header = $"  {value.GetReportName()}  ";
          tabItem.Content = control;
          // Every created control is subscribed, not only the selected one.
          myViewModel.OnRunReport += control.OnRunReport;
          control.UpdateReportFileName += UpdateReportFileName;
          // Ties the tab's IsSelected to the control's IsSelected property.
          Binding bind = new Binding("IsSelected");
          bind.Source = control;
          tabItem.SetBinding(TabItem.IsSelectedProperty, bind);
          //Add tab to TabControl
          TabControl.Items.Add(tabItem);
          realIndex++;
        }
      }

      (TabControl.Items[index] as TabItem).IsSelected = true;
    }

    #endregion
    
    #region Window Events
    
    /*============================================================================*/
    /// <summary>
    /// Main View loaded.
    /// </summary>
    private void Window_Loaded(object theSender, RoutedEventArgs theArgs) {
      this.Init();
    }
    
    #endregion

    #region Label Events

    /*============================================================================*/
    private void LabelReportDirectory_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
      // Hands the path from the view model straight to Process.Start.
      Process.Start(myViewModel.GetReportLocation());
    }
    
    #endregion

    /*============================================================================*/
    private void UpdateReportFileName(object theSender, System.EventArgs theArgs) {
      // Keeps the current name when the sender is null or its text is empty. Otherwise it uses the
      // sender's text plus a 12-hour timestamp; a sender "Hours" at 14:05 gives
      // "Hours_<yyyyMMdd>_0205PM".
      myViewModel.ReportName = theSender == null || string.IsNullOrEmpty(theSender.ToString()) ? 
                                 myViewModel.ReportName : 
                                 $"{theSender}_{DateTime.Now:yyyyMMdd_hhmmtt}";
    }
  }
}
