/*
 * Edits volunteers and their time clock entries through a view model created when the window
 * loads. Registration hooks up view model events and delegates so the view model can pull the
 * selected volunteers, the selected entries and the password box text from the controls. It also
 * lets the view model ask the view to select a volunteer or to close the window. The time clock
 * grid's columns are built by reflection from attributes on VolunteerTimeClockModel. Pressing
 * Enter in the search box and double-clicking the volunteer list both run the edit command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Common.Sorters;
using WelnoVo.Model;
using WelnoVo.ViewModel;

namespace WelnoVo.View {
  /// <summary>
  /// Interaction logic for VolunteersView.xaml
  /// </summary>
  public partial class VolunteersView : Window
  {
    #region Private Data Members

    /// <summary>
    /// Null until Loaded; the handlers below rely on Init having run.
    /// </summary>
    private VolunteersViewModel             myViewModel     = null;
    
    #endregion
    
    #region Constructors
    
    public VolunteersView()
    {
      InitializeComponent();
      Loaded += Window_Loaded;
    }

    /*============================================================================*/
    /// <summary>
    /// Main View loaded.
    /// </summary>
    private void Window_Loaded(object theSender, RoutedEventArgs theArgs) {
      Init();
      // Focus moves to the search box only after the view model and its bindings exist.
      tbSearch.Focus();
    }

    /*============================================================================*/
    private void Init() {
      myViewModel = new VolunteersViewModel(null, string.Empty);
      DataContext = myViewModel;
      Registration();
      BuildColumnHeaders();
    }
    
    /*============================================================================*/
    private void Registration() {
      // Must run before any view model command needs the selection, the password or the close
      // request.
      myViewModel.GetSelectedVolunteers += GetSelectedVolunteers;
      myViewModel.GetSelectedTimeClockEntries += GetSelectedEntries;
      myViewModel.OnSetSelectedItem += OnSetSelectedItem;
      myViewModel.OnClose += OnClose;
      // These are assigned, not added, so they replace any delegate set before.
      myViewModel.GetPassword = GetPassword;
      myViewModel.SetPassword = SetPassword;
    }

    /*============================================================================*/
    private List<VolunteerModel> GetSelectedVolunteers() {
      List<VolunteerModel> selectedVolunteers = new List<VolunteerModel>();

      foreach (var item in lbVolunteers.SelectedItems) {
        // Each selected item goes to the VolunteerModel constructor, so the caller gets new
        // instances rather than the list's own objects. An empty selection yields an empty list.
        selectedVolunteers.Add(new VolunteerModel(item as VolunteerModel));
      }
      
      return selectedVolunteers;
    }
    
    /*============================================================================*/
    private List<VolunteerTimeClockModel> GetSelectedEntries() {
      List<VolunteerTimeClockModel> selectedEntries = new List<VolunteerTimeClockModel>();

      foreach (var item in lvTimeClockEntries.SelectedItems) {
        // As with volunteers, each selected entry is passed to a new VolunteerTimeClockModel, and
        // an empty selection gives an empty list.
        selectedEntries.Add(new VolunteerTimeClockModel(item as VolunteerTimeClockModel));
      }

      return selectedEntries;
    }

    private string GetPassword() {
      return pwBox.Password;
    }

    private void SetPassword(string thePassword) {
      pwBox.Password = thePassword;
    }

    /*============================================================================*/
    private void BuildColumnHeaders() {
      // BeginInvoke queues the column build on the dispatcher, so it runs after the current Loaded
      // work rather than inside it.
      Application.Current.Dispatcher.BeginInvoke(new Action(() => {
        GridView gridView = new GridView();
        // Keeps only readable properties whose SortOrderAdvanced attribute names
        // VolunteerTimeClockModel as its Type; properties tagged for other types are left out.
        var attributes = typeof(VolunteerTimeClockModel).GetProperties()
          .Where(x => x.CanRead && x.CustomAttributes.Any(y => object.Equals(y.AttributeType.FullName, typeof(SortOrderAdvanced).ToString()) &&
                                                               ((SortOrderAdvanced)x.GetCustomAttribute(typeof(SortOrderAdvanced))).Type.Equals(typeof(VolunteerTimeClockModel))))
          .ToList();

        // The column order is whatever this comparer produces.
        attributes.Sort(new CustomSortAdvanced<PropertyInfo, VolunteerTimeClockModel>());
        
        foreach (var attribute in attributes) {
          string displayName = string.Empty;
          
          // PropertyDisplayName takes precedence over TimeClockEntryReportColumnHeader; a property
          // with neither gets an empty header.
          if (attribute.GetCustomAttribute(typeof(PropertyDisplayName)) is PropertyDisplayName customDisplayName) {
            displayName = customDisplayName.DisplayName;
          } else if (attribute.GetCustomAttribute(typeof(TimeClockEntryReportColumnHeader)) is TimeClockEntryReportColumnHeader reportDisplayName) {
            displayName = reportDisplayName.DisplayName;
          }
          
          gridView.Columns.Add(GetGridViewColumn(displayName, attribute));
        }
        
        gridView.AllowsColumnReorder = true;

        lvTimeClockEntries.View = gridView;
      }));
    }

    /*============================================================================*/
    private GridViewColumn GetGridViewColumn(string theHeaderName, PropertyInfo thePropInfo) {
      // The binding path is the property name, resolved against each row's entry.
      return new GridViewColumn {
        DisplayMemberBinding = new System.Windows.Data.Binding(thePropInfo.Name),
        Header = theHeaderName
      };
    }
    
    #endregion
    
    #region TextChanged events

    /*============================================================================*/
    private void TextBox_GotFocus(object sender, RoutedEventArgs e) {
      ((TextBox)sender).SelectAll();
    }

    /*============================================================================*/
    private void TextBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
      ((TextBox)sender).SelectAll();
    }

    /*============================================================================*/
    private void OnSelectedBirthdateChanged(object theSender, SelectionChangedEventArgs eventArgs) {
      myViewModel.UpdateAge();
    }

    /*============================================================================*/
    private void OnSetSelectedItem(object theSender, System.EventArgs theArgs) {
      // Invoke blocks until the selection is applied on the UI thread.
      Application.Current.Dispatcher.Invoke(new Action(() => {
        try {
          // A sender that is not a volunteer-and-index tuple is ignored without error.
          Tuple<VolunteerModel, int> details = theSender as Tuple<VolunteerModel, int>;
          
          if (details == null) {
            return;
          }

          // Sets the index first, then the item, then scrolls that item into view.
          lbVolunteers.SelectedIndex = details.Item2;
          lbVolunteers.SelectedItem = details.Item1;
          lbVolunteers.ScrollIntoView(details.Item1);
        } catch (Exception ex) {
          App.LogError(ex, $"Error attempting to set selected volunteer index {(theSender as int?).GetValueOrDefault()}: {ex.Message}", false);
        }
      }));
    }

    private void tbSearch_OnKeyUp(object sender, KeyEventArgs e) {
      // Every key except Return is marked handled and dropped; Return runs the edit command.
      if (e.Key != Key.Return) {
        e.Handled = true;
        return;
      }
      
      myViewModel.ProcessCmdEditVolunteer();
    }

    private void ListBoxItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
      
    }
    
    #endregion

    #region MouseEvents

    /*============================================================================*/
    protected void Lv_TimeClockEntries_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
      // Marks the double-click as handled so it stops here and does not bubble further.
      e.Handled = true;
    }

    #endregion

    #region Selection Changed

    private void lvTimeClockEntries_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      // Recomputed on every selection change, so the total follows the current entry selection.
      myViewModel.RefreshTotalVolunteerHours();
    }
    #endregion
    
    #region Misc Events
    
    /*============================================================================*/
    public void OnClose(object theSender, System.EventArgs theArgs) {
      // BeginInvoke defers Close to the dispatcher instead of closing while the view model is
      // still raising OnClose.
      Application.Current.Dispatcher.BeginInvoke(new Action(() => {
        Close();
      }));
    }

    private void lbVolunteers_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e) {
      // Double-clicking a volunteer does the same as pressing Enter in the search box.
      myViewModel.ProcessCmdEditVolunteer();
    }
    #endregion
  }
}
