/*
 * Settings window that creates a view model titled "System Settings", makes it the DataContext,
 * hooks its events, and then builds one tab per SystemSettingsControls value for which the factory
 * returns a control. While the update message plays, its label is raised to z-index 99, and it
 * drops back to 0 when StoryboardHelper reports completion. The view model can also move the wait
 * spinner's z-index by passing the number as the event sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using WelnoVo.Common.Enums;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Helpers;
using WelnoVo.ViewModel;

namespace WelnoVo.View {
  /// <summary>
  /// Interaction logic for SystemSettingsView.xaml.
  /// </summary>
  public partial class SystemSettingsView : Window
  {
    #region Private Data Members

    private SystemSettingsViewModel           myViewModel             = null;

    #endregion

    #region Constructors

    /*============================================================================*/
    public SystemSettingsView()
    {
      InitializeComponent();
      myViewModel = new SystemSettingsViewModel(this, "System Settings");
      DataContext = myViewModel;
      RegisterEvents();
      LoadTabs();
    }

    /*============================================================================*/
    private void RegisterEvents() {
      myViewModel.OnDisplayUpdateMessage += OnDisplayUpdateMessage;
      StoryboardHelper.OnStoryboardCompleted += OnUpdateMessageCompleted;
      // StoryboardHelper's event is static, so it is unhooked on close to drop this window's
      // handler.
      Closed += (s, e) => StoryboardHelper.OnStoryboardCompleted -= OnUpdateMessageCompleted;
      myViewModel.OnSetZIndex += OnSetZIndex;
    }
    
    /*============================================================================*/
    private void LoadTabs() {
      // Values are read as ints and turned back into the enum through
      // GetSystemSettingsControlEnum; a value whose control comes back null gets no tab.
      foreach (int value in Enum.GetValues(typeof(SystemSettingsControls))) {
        var control = ControlFactory.Instance.GetControl(value.GetSystemSettingsControlEnum(), this);
        if (control != null) {        
          TabItem tabItem = new TabItem();
          tabItem.Header = control.Description;
          tabItem.Content = control;
          // TabItem.IsSelected binds two-way by default, so the tab's selection and the control's
          // IsSelected follow each other.
          Binding bind = new Binding("IsSelected");
          bind.Source = control;
          tabItem.SetBinding(TabItem.IsSelectedProperty, bind);
          tcMain.Items.Add(tabItem);
        }
      }
    }
    
    #endregion
    
    #region Window Events
    
    /*============================================================================*/
    /// <summary>
    /// Main View loaded.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
    }
    
    #endregion
    
    /*============================================================================*/
    public void OnDisplayUpdateMessage(object theSender, RoutedEventArgs theArgs) {
      // BeginInvoke queues the work on the UI thread and returns at once, so callers on any thread
      // do not wait.
      Application.Current.Dispatcher.BeginInvoke(new Action(() => {
        Panel.SetZIndex(LabelUpdateMessage, 99);
        StoryboardHelper.CreateStoryboard(this, LabelUpdateMessage, LabelUpdateMessage);
      }));
    }

    /*============================================================================*/
    private void OnUpdateMessageCompleted(object theSender, System.EventArgs theArgs) {
      Panel.SetZIndex(LabelUpdateMessage, 0);
    }
    
    private void OnSetZIndex(object theSender, System.EventArgs theArgs)
    {
      // The sender carries the z-index as text: a sender of 5 gives "5" and sets z-index 5, while
      // a null or non-numeric sender fails TryParse and the method returns without a change.
      if (!Int32.TryParse(theSender?.ToString(), out int zIndex)) {
        return;
      }

      // Invoke blocks the caller until the UI thread has applied the z-index.
      Application.Current.Dispatcher.Invoke(() => {
        Panel.SetZIndex(waitSpinner, zIndex);
      });
    }
  }
}
