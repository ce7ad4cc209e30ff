using WelnoVo.Common.Controllers;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace WelnoVo.ViewModel
{
  /// <summary>
  // This is the view model class that houses all of the business logic
  // and data for the Ethnicities view.
  /// </summary>
  public class EthnicitiesViewModel : BaseViewModel
  {
    /// <summary>
    /// This event is raised when the list item is to be selected when the ListBox.DataContext property is changed.
    /// </summary>
    public event EventHandler OnSetSelectedItemIndex;

    /// <summary>
    /// This event is raised whenever the items collection needs to be loaded with the selected items.
    /// </summary>
    public event EventHandler LoadSelectedItems;

    /// <summary>
    /// This event is raised whenever the Select All value is changed.
    /// </summary>
    public event EventHandler<BoolChangedEventArgs> SelectUnselectAll;

    /// <summary>
    /// Refer to <see cref="Ethnicities"/>
    /// </summary>
    /// <remarks>
    /// This list indicates which items are in use and cannot be removed.
    /// </remarks>
    private List<EthnicityModel> myEthnicitiesInUse;

    /// <summary>
    /// Refer to <see cref="Ethnicities"/>
    /// </summary>
    private HashSet<EthnicityModel> myEthnicitiesCache;

    /// <summary>
    /// Refer to <see cref=" Ethnicities"/>
    /// </summary>
    private ObservableCollection<EthnicityModel> myEthnicities;

    /// <summary>
    /// Refer to <see cref="SelectedEthnicity"/>
    /// </summary>
    private EthnicityModel mySelectedEthnicity;

    /// <summary>
    /// Refer to <see cref="SelectedEthnicityIndex"/>
    /// </summary>
    private int mySelectedEthnicityIndex;

    /// <summary>
    /// Refer to <see cref="SelectAllChecked"/>
    /// </summary>
    private bool mySelectAllChecked;

    /// <summary>
    /// Refer to <see cref="CmdSelectAll"/>
    /// </summary>
    private ICommand myCmdSelectAll;

    /// <summary>
    /// Refer to <see cref="CmdRefresh"/>
    /// </summary>
    private ICommand myCmdRefresh;

    /// <summary>
    /// Refer to <see cref="CmdAddEthnicity"/>
    /// </summary>
    private ICommand myCmdAddEthnicity;

    /// <summary>
    /// Refer to <see cref="CmdEditEthnicities"/>
    /// </summary>
    private ICommand myCmdEditEthnicities;

    /// <summary>
    /// Refer to <see cref="CmdRemoveEthnicities"/>
    /// </summary>
    private ICommand myCmdRemoveEthnicities;

    /// <summary>
    /// This is the column header to show on the view.
    /// </summary>
    public string HeaderEthnicities { get { return $"Ethnicities ({this.Ethnicities?.Count})"; } }

    /// <summary>
    /// This is the list of Ethnicities to show on the view as a multi-select list.
    /// </summary>
    public ObservableCollection<EthnicityModel> Ethnicities
    {
      get { return myEthnicities; }
      set
      {
        myEthnicities = value;
        this.OnPropertyChanged("Ethnicities");
        // The header text comes from the collection count, so it must be refreshed with the list.
        // With 12 items it reads "Ethnicities (12)", and with a null list it reads "Ethnicities
        // ()".
        this.OnPropertyChanged("HeaderEthnicities");
      }
    }

    /// <summary>
    /// This is the actual selected Ethnicity to highlight on the view.
    /// </summary>
    public EthnicityModel SelectedEthnicity
    {
      get { return mySelectedEthnicity; }
      set
      {
        mySelectedEthnicity = value;
        this.OnPropertyChanged("SelectedEthnicity");
      }
    }

    /// <summary>
    /// This is the collection of selected Ethnicities in the multi-select list on the view.
    /// </summary>
    public List<EthnicityModel> SelectedEthnicities { get; set; }

    /// <summary>
    /// This is the index of the selected Ethnicity to actually highlight the Ethnicity on the view.
    /// </summary>
    public int SelectedEthnicityIndex
    {
      get { return mySelectedEthnicityIndex; }
      set
      {
        mySelectedEthnicityIndex = value;
        this.OnPropertyChanged("SelectedEthnicityIndex");
      }
    }

    /// <summary>
    /// Indicates if the Select All checkbox is checked.
    /// </summary>
    /// <remarks>
    /// This property is assigned to the Select All checkbox IsChecked property on the view.
    /// </remarks>
    public bool SelectAllChecked
    {
      get { return mySelectAllChecked; }
      set
      {
        mySelectAllChecked = value;
        this.OnPropertyChanged("SelectAllChecked");
        // Fires SelectUnselectAll on every assignment, even when the value does not change.
        this.ProcessSelectUnselectAll();
      }
    }

    /// <summary>
    /// This is the command to execute for selecting or deselecting all Ethnicities in the multi-select list on the view.
    /// </summary>
    public ICommand CmdSelectAll
    {
      // Created lazily on first read; the setter allows it to be replaced.
      get { return myCmdSelectAll ?? (myCmdSelectAll = new Updater<bool>(x => this.ProcessCmdSelectAll(x))); }
      set { myCmdSelectAll = value; }
    }

    /// <summary>
    /// This is the command to execute for refreshing the Ethnicity data.
    /// </summary>
    public ICommand CmdRefresh
    {
      get { return myCmdRefresh ?? (myCmdRefresh = new Updater<object>(x => this.ProcessCmdRefresh())); }
      set { myCmdRefresh = value; }
    }

    /// <summary>
    /// This is the command to execute for the adding a new Ethnicity row on the view.
    /// </summary>
    public ICommand CmdAddEthnicity
    {
      get { return myCmdAddEthnicity ?? (myCmdAddEthnicity = new Updater<object>(x => this.ProcessCmdAddEthnicity())); }
      set { myCmdAddEthnicity = value; }
    }

    /// <summary>
    /// This is the command to execute for the editing Ethnicity row on the view.
    /// </summary>
    public ICommand CmdEditEthnicities
    {
      get { return myCmdEditEthnicities ?? (myCmdEditEthnicities = new Updater<object>(x => this.ProcessCmdEditEthnicity())); }
      set { myCmdEditEthnicities = value; }
    }

    /// <summary>
    /// This is the command to execute for the ddeleting the selected Ethnicity rows on the view.
    /// </summary>
    public ICommand CmdRemoveEthnicities
    {
      get { return myCmdRemoveEthnicities ?? (myCmdRemoveEthnicities = new Updater<object>(x => this.ProcessCmdRemoveEthnicities())); }
      set { myCmdRemoveEthnicities = value; }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="theWindow"></param>
    /// <param name="theTitle"></param>
    public EthnicitiesViewModel(Window theWindow, string theTitle)
      : base(theWindow, theTitle)
    {
      // The load starts without being awaited, so the constructor returns before any data arrives.
      this.Init();
    }

    /// <summary>
    /// Initializes the view.
    /// </summary>
    private void Init()
    {
      // ASYNC
      this.RefreshAllDataAsync();
    }

    /// <summary>
    /// Gets the Ethnicities from the DB Context and processes them.
    /// </summary>
    /// <returns></returns>
    private async Task LoadEthnicitiesAsync()
    {
      // RefreshEthnicities dispatches to the UI thread itself, so it works on whichever thread
      // this await resumes on.
      var list = await SystemDataController.Instance.GetEthnicitiesAsync().ConfigureAwait(true);
      // The cache is replaced wholesale on each load, and later adds and deletes act on this set
      // rather than on the bound collection.
      this.myEthnicitiesCache = new HashSet<EthnicityModel>(list);
      RefreshEthnicities();
    }

    /// <summary>
    /// Gets the items from the cache and processes them.
    /// </summary>
    private void RefreshEthnicities()
    {
      // Has to run on the UI thread
      Application.Current.Dispatcher.Invoke(new Action(() =>
      {
        // Ties on Description are broken by EthnicityID so the order is stable between refreshes,
        // for example two "Other" rows with IDs 3 and 7 always list 3 first.
        this.Ethnicities = new ObservableCollection<EthnicityModel>(this.myEthnicitiesCache.OrderBy(x => x.Description).ThenBy(x => x.EthnicityID).ToList());
        // Publishes a separate list copy in the same sorted order for use elsewhere in the
        // application.
        App.Ethnicities = this.Ethnicities.ToList();
        // Sets the field without going through SelectAllChecked, so the checkbox clears without
        // raising SelectUnselectAll against a list that was just rebuilt.
        this.SetSelectAll(false);
      }));
    }

    /// <summary>
    /// Initiates a refresh from the DB cache and processes the results.
    /// </summary>
    /// <returns></returns>
    private async Task RefreshAllDataAsync()
    {
      try
      {
        // The spinner is always stopped in finally; failures are only logged and not shown to the
        // user.
        this.StartStopWaitSpinner(true);
        Application.Current.Dispatcher.Invoke(new Action(() =>
        {
          // Empties the bound list before the fetch, so the view and header show zero items while
          // loading.
          this.Ethnicities = new ObservableCollection<EthnicityModel>();
        }));

        // ASYNC - initiate async fetch (IO bound process)
        await this.LoadEthnicitiesAsync().ConfigureAwait(false);

        // ASYNC - Once the DB items are fetched as a whole, get the items in use (IO bound process)
        await this.LoadEthnicitiesInUseAsync().ConfigureAwait(false);
      }
      catch (Exception exc)
      {
        App.LogError(exc, "Error refreshing data.");
      }
      finally
      {
        this.StartStopWaitSpinner(false);
      }
    }

    /// <summary>
    /// Get all of the Ethnicities that are in use.
    /// </summary>
    /// <returns></returns>
    private async Task LoadEthnicitiesInUseAsync()
    {
      // ASYNC - initiate async process (IO bound process)
      this.myEthnicitiesInUse = await SystemDataController.Instance.GetEthnicitiesInUseAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Updates the cache items.
    /// </summary>
    /// <param name="theIncomingEthnicities"></param>
    /// <param name="theIsDeleted"></param>
    private async Task UpdateEthnicitiesAsync(List<EthnicityModel> theIncomingEthnicities, bool theIsDeleted)
    {
      try
      {
        // Has to run on the UI thread
        Application.Current.Dispatcher.Invoke(new Action(() =>
        {
          // Hang on to current position
          var savedIndex = this.SelectedEthnicityIndex;

          // Matches on EthnicityID rather than object identity, so an edited copy replaces the
          // cached one. Deleting removes the entry, and add or edit puts the incoming object back.
          foreach (var ethnicity in theIncomingEthnicities)
          {
            // Remove target object if it exists.
            if (this.myEthnicitiesCache.Any(x => x.EthnicityID == ethnicity.EthnicityID))
              myEthnicitiesCache.Remove(myEthnicitiesCache.First(x => x.EthnicityID == ethnicity.EthnicityID));

            // If not deleting, it's new or updated so add it to the cache
            if (!theIsDeleted)
              myEthnicitiesCache.Add(ethnicity);
          }

          // This already runs on the UI thread, so the nested Dispatcher.Invoke in
          // RefreshEthnicities runs inline, and the list is rebuilt before the selection reset
          // below.
          this.RefreshEthnicities();

          // Need to force this stuff since deleting throws an exception when deleting the last item in the list
          this.SelectedEthnicity = null;
          // This needs to come before the next restore
          this.SelectedEthnicityIndex = -1;

          // Restore the position
          this.SelectedEthnicityIndex = savedIndex;
        }));

        // Refresh the items in use
        await this.LoadEthnicitiesInUseAsync().ConfigureAwait(false);
      }
      catch (Exception exc)
      {
        App.LogError(exc, "Error updating Ethnicities.");
        App.ShowMessageBox("Oops, something went wrong", "An error occurred refreshing the Ethnicities.\n\nNo action necessary at this time (check the application error logs for details).\n\nIf the problem persists, contact tech support");
      }
    }

    /// <summary>
    /// Fires the <see cref="SelectUnselectAll"/> event.
    /// </summary>
    private void ProcessSelectUnselectAll()
    {
      if (this.SelectUnselectAll != null)
        this.SelectUnselectAll(this, new BoolChangedEventArgs() { BoolValue = this.SelectAllChecked });
    }

    /// <summary>
    /// Sets the flag to indicate if the Select All checkbox.
    /// Raises appropriate PropertyChanged event.
    /// </summary>
    /// <param name="theIsChecked"></param>
    private void SetSelectAll(bool theIsChecked)
    {
      // Writes the field directly instead of using the property setter, which would also fire
      // SelectUnselectAll.
      this.mySelectAllChecked = theIsChecked;
      this.OnPropertyChanged("SelectAllChecked");
    }

    /// <summary>
    /// Fires the <see cref="SelectUnselectAll"/> event.
    /// </summary>
    /// <param name="theSelectAll"></param>
    private void ProcessCmdSelectAll(bool theSelectAll)
    {
      // Passes the command parameter straight through without changing SelectAllChecked.
      if (this.SelectUnselectAll != null)
        this.SelectUnselectAll(this, new BoolChangedEventArgs() { BoolValue = theSelectAll });
    }

    /// <summary>
    /// Calls the <see cref="RefreshAllDataAsync"/> method.
    /// </summary>
    private void ProcessCmdRefresh()
    {
      // Not awaited; errors are caught and logged inside RefreshAllDataAsync.
      this.RefreshAllDataAsync();
    }

    /// <summary>
    /// Shows the Ethnicity popup for a new Ethnicity.
    /// </summary>
    private void ProcessCmdAddEthnicity()
    {
      // A new empty model marks this as an add in the shared popup.
      App.ShowPopup(Views.ETHNICITY, new EthnicityModel(), this.AddEditEthnicityResult);
    }

    /// <summary>
    /// Shows the Ethnicity popup for the selected Ethnicity.
    /// </summary>
    public void ProcessCmdEditEthnicity()
    {
      // Have to call this beforehand to ensure the list is up to date
      if (this.LoadSelectedItems != null)
        this.LoadSelectedItems(this, new EventArgs());

      // SelectedEthnicities is filled by the LoadSelectedItems handler; with nothing selected no
      // popup is shown.
      if (!this.SelectedEthnicities.Any())
        return;

      // Only SelectedEthnicity goes to the popup, so when several rows are selected just that one
      // is edited.
      App.ShowPopup(Views.ETHNICITY, this.SelectedEthnicity, this.AddEditEthnicityResult);
    }

    /// <summary>
    /// Calls the <see cref="ProcessDeleteEthnicitiesAsync"/> method.
    /// </summary>
    private void ProcessCmdRemoveEthnicities()
    {
      ProcessDeleteEthnicitiesAsync();
    }

    /// <summary>
    /// Checks for Ethnicities in use, confirms removal request, performs the delete, and processes the results.
    /// </summary>
    private async Task ProcessDeleteEthnicitiesAsync()
    {
      // Have to call this beforehand to ensure the list is up to date
      if (this.LoadSelectedItems != null)
        this.LoadSelectedItems(this, new EventArgs());

      // Check if any of the selected Ethnicities are in use
      this.CheckIfCanDelete();

      // Return if nothing selected or all are in use
      if (!this.SelectedEthnicities.Any())
        return;

      // Runs after CheckIfCanDelete, so the count in the prompt excludes the in-use items already
      // removed.
      if (!this.ConfirmDelete())
        return;

      try
      {
        this.StartStopWaitSpinner(true);
        await this.DeleteItemsAsync().ConfigureAwait(false);
      }
      catch (Exception exc)
      {
        App.LogError(exc, "Error attempting to delete Ethnicities.");
      }
      finally
      {
        this.StartStopWaitSpinner(false);
      }
    }

    /// <summary>
    /// Performs the actual delete from the database and from the view.
    /// </summary>
    /// <returns></returns>
    private async Task DeleteItemsAsync()
    {
      // ASYNC - Open use of DB Context, perform the delete, and process the returned items (IO bound process)
      ProcessDeleted(await SystemDataController.Instance.DeleteEthnicitiesAsync(this.SelectedEthnicities));

      // Removes the selected IDs from the cache and rebuilds the view while keeping the current
      // index.
      this.UpdateEthnicitiesAsync(this.SelectedEthnicities, true);
    }

    /// <summary>
    /// Checks the selected Ethnicities again the Ethnicities-In-User list and remove the selected that are in use.
    /// </summary>
    private void CheckIfCanDelete()
    {
      // With no selection list, nothing is checked or removed.
      if (this.SelectedEthnicities == null)
        return;

      StringBuilder sb = new StringBuilder();
      List<int> EthnicityIDsToRemove = new List<int>();

      // Check if any of the selected items to remove are in use
      foreach (var ethnicity in this.SelectedEthnicities)
      {
        // An item is treated as in use when its EthnicityID appears in the in-use list loaded at
        // the last refresh or update.
        if (this.myEthnicitiesInUse.Any(x => x.EthnicityID == ethnicity.EthnicityID))
        {
          // Each blocked item adds one line to the message as " - ID Name".
          sb.AppendLine($" - {ethnicity.EthnicityID} {ethnicity.Name}");

          // Hang on to the Ethnicity IDs so we can remove them from the search result list
          EthnicityIDsToRemove.Add(ethnicity.EthnicityID);
        }
      }

      // If Ethnicities are found, remove them from the selection list
      if (EthnicityIDsToRemove.Any())
      {
        // Trims SelectedEthnicities in place, so the confirm count, the delete call, the audit
        // entries and the cache update all see only the items that are not in use.
        this.SelectedEthnicities.RemoveAll(x => EthnicityIDsToRemove.Any(y => y == x.EthnicityID));
        App.ShowMessageBox("Ethnicities In Use", $"The following ethnicities are in use and will not be deleted:\n\n{sb}");
      }
    }

    /// <summary>
    /// Asks the user to confirm the delete
    /// </summary>
    /// <returns></returns>
    private bool ConfirmDelete()
    {
      var wrd = this.SelectedEthnicities.Count == 1 ? "race" : "race";
      return App.ShowMessageBox("Confirm Delete",
                                $"Are you sure you want to delete the {this.SelectedEthnicities.Count} selected {wrd}?\n\nThis cannot be undone.",
                                MessageBoxImage.Question, MessageBoxButton.YesNo).Equals(MessageBoxResult.Yes);
    }

    /// <summary>
    /// Logs deletions and displays a message box for rows that were not deleted.
    /// </summary>
    /// <param name="theEthnicities"></param>
    private void ProcessDeleted(List<EthnicityModel> theEthnicities)
    {
      // An empty result, or one holding only nulls, counts as success; any non-null entry is
      // treated as not deleted and nothing is audited.
      if (!theEthnicities.Any() || theEthnicities.All(x => x == null))
        this.LogDeletedItems();
      else
      {
        // The count shown is the trimmed selection that was sent for deletion.
        App.ShowMessageBox("Deletion Error", $"The selected items ({this.SelectedEthnicities.Count}) may not have deleted successfully.\n\nRefresh the data to confirm expected data exists.",
                           MessageBoxImage.Error, MessageBoxButton.OK);
      }
    }

    /// <summary>
    /// Adds Audit Logger entries for each item deleted.
    /// </summary>
    private void LogDeletedItems()
    {
      foreach (var ethnicity in this.SelectedEthnicities)
      {
        // Writes one audit entry per deleted item, using the model's ToString as the detail.
        App.AddAuditEntry("Ethnicity DELETED", ethnicity.ToString(), "No Data");
      }
    }

    /// <summary>
    /// Handles the result of  of Add New and Edit Ethnicity to properly refresh the view.
    /// </summary>
    /// <param name="theSender"></param>
    /// <param name="theArgs"></param>
    private void AddEditEthnicityResult(object theSender, EventArgs theArgs)
    {
      var result = theSender as IResult<EthnicityModel>;

      // Ignores anything that is not an IResult, as well as a popup closed with no change.
      if (result == null || result.Status.Equals(ResultStatus.NO_CHANGE))
        return;

      // Wrapped in a one-item list with theIsDeleted false, so an edit replaces by ID and a new
      // item is added.
      UpdateEthnicitiesAsync(new List<EthnicityModel> { result.Object }, false);
    }
  }
}
