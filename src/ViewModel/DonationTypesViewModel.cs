using WelnoVo.Common.Controllers;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Enums;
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
    public class DonationTypesViewModel : BaseViewModel
    {
        #region Events 

        // Used to unselect donation types
        public EventHandler OnSetSelectedItemIndex;

        // Get donation types to UI to prevent sending SelectedList properties from context menu.
        // This was needed to allow us to select all properties instead of receiving only the
        // selected properties because the selected properties sometimes got lost when changes were made to property.
        // This is a non-ideal fix (IMO), however it works and is currently acceptable until a more
        // elegant solution can be found.
        public EventHandler LoadSelectedItems;

        // This is called when Selected All checkbox is checked or unchecked.  This allows us to set all
        // items to selected or unselected
        public EventHandler<BoolChangedEventArgs> SelectUnselectAll;

        #endregion Events 

        #region Member Variables 

        private HashSet<DonationTypeModel> myDonationTypesCache;

        private ObservableCollection<DonationTypeModel> myDonationTypes;

        private DonationTypeModel mySelectedDonationType;

        private int mySelectedDonationTypeIndex;

        private bool mySelectAllChecked;

        private List<DonationModel> myDonations;

        #endregion Member Variables 

        #region Properties 

        /// <summary>
        /// Header Description for Donation Types List
        /// </summary>
        public string HeaderDonationTypes => $"Donation Types ({DonationTypes?.Count})";

        public ObservableCollection<DonationTypeModel> DonationTypes
        {
            get { return myDonationTypes; }
            set
            {
                // The header is derived from this collection, so it is only refreshed when the
                // collection is replaced, not when items are added to it. All code here replaces
                // it.
                myDonationTypes = value;
                OnPropertyChanged("DonationTypes");
                OnPropertyChanged("HeaderDonationTypes");
            }
        }

        public DonationTypeModel SelectedDonationType
        {
            get { return mySelectedDonationType; }
            set
            {
                mySelectedDonationType = value;
                OnPropertyChanged("SelectedDonationType");
            }
        }

        public List<DonationTypeModel> SelectedDonationTypes { get; set; }

        public int SelectedDonationTypeIndex
        {
            get { return mySelectedDonationTypeIndex; }
            set
            {
                mySelectedDonationTypeIndex = value;
                OnPropertyChanged("SelectedDonationTypeIndex");
            }
        }

        public bool SelectAllChecked
        {
            get { return mySelectAllChecked; }
            set
            {
                mySelectAllChecked = value;
                OnPropertyChanged("SelectAllChecked");
                // Setting the property raises SelectUnselectAll so the view selects or clears
                // every row; SetSelectAll bypasses this on purpose.
                ProcessSelectUnselectAll();
            }
        }

        #endregion Properties 

        #region Commands 

        private ICommand myCmdSelectAll;
        public ICommand CmdSelectAll
        {
            // Commands are created lazily on first read; assigning one replaces the default
            // handler.
            get { return myCmdSelectAll ?? (myCmdSelectAll = new Updater<bool>(x => ProcessCmdSelectAll(x))); }
            set { myCmdSelectAll = value; }
        }

        private ICommand myCmdRefresh;
        public ICommand CmdRefresh
        {
            get { return myCmdRefresh ?? (myCmdRefresh = new Updater<object>(x => ProcessCmdRefresh())); }
            set { myCmdRefresh = value; }
        }

        private ICommand myCmdAddDonationType;
        public ICommand CmdAddDonationType
        {
            get { return myCmdAddDonationType ?? (myCmdAddDonationType = new Updater<object>(x => ProcessCmdAddDonationType())); }
            set { myCmdAddDonationType = value; }
        }

        private ICommand myCmdEditDonationTypes;
        public ICommand CmdEditDonationTypes
        {
            get { return myCmdEditDonationTypes ?? (myCmdEditDonationTypes = new Updater<object>(x => ProcessCmdEditDonationTypes())); }
            set { myCmdEditDonationTypes = value; }
        }

        private ICommand myCmdRemoveDonationTypes;
        public ICommand CmdRemoveDonationTypes
        {
            get { return myCmdRemoveDonationTypes ?? (myCmdRemoveDonationTypes = new Updater<object>(x => ProcessCmdRemoveDonationTypes())); }
            set { myCmdRemoveDonationTypes = value; }
        }

        #endregion Commands 

        #region Construction 

        public DonationTypesViewModel(Window theWindow, string theTitle)
            : base(theWindow, theTitle)
        {
            Init();
        }

        #endregion Construction 

        #region Methods 

        private void Init()
        {
            // A constructor cannot await; RefreshAllDataAsync catches and logs its own errors, so
            // the unobserved task does not surface them.
            RefreshAllDataAsync();
        }

        /// <summary>
        /// Load all donation types from database
        /// </summary>
        /// <returns></returns>
        private async Task LoadDontationTypesAsync()
        {
            List<DonationTypeModel> _donationTypes = await SystemDataController.Instance.GetAllDonationTypesAsync();

            // Replacing the cache wholesale drops any local edits; the cache is the single source
            // that RefreshDonationTypes sorts into the bound list.
            myDonationTypesCache = new HashSet<DonationTypeModel>(_donationTypes);

            RefreshDonationTypes();
        }

        /// <summary>
        /// Refresh the donataion type list
        /// </summary>
        private void RefreshDonationTypes()
        {
            // Callers reach this after ConfigureAwait(false), so it may run off the UI thread; the
            // bound collection must be replaced on the dispatcher.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Sorting by FullDescription and then ID gives a stable order even when
                // descriptions repeat, so a saved index points at the same row after a refresh.
                DonationTypes = new ObservableCollection<DonationTypeModel>(myDonationTypesCache
                    .OrderBy(x => x.FullDescription)
                    .ThenBy(x => x.DonationTypeID)
                    .ToList());
                App.DonationTypes = DonationTypes.ToList();
                // This writes the backing field rather than SelectAllChecked, so the box clears
                // without raising SelectUnselectAll on the new list.
                SetSelectAll(false);
            });
        }

        /// <summary>
        /// Refresh all the data loaded from database
        /// </summary>
        /// <returns></returns>
        private async Task RefreshAllDataAsync()
        {
            try
            {
                StartStopWaitSpinner(true);

                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Starting with an empty collection makes the header read "(0)" while loading
                    // instead of showing stale counts.
                    DonationTypes = new ObservableCollection<DonationTypeModel>();
                });

                // Types are loaded before donations, and both complete before the spinner stops.
                // Failures are only logged, and the finally block always hides the spinner.
                await LoadDontationTypesAsync()
                    .ConfigureAwait(false);

                await LoadDonationsAsync()
                    .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                App.LogError(e, $"Error refreshing data.", false);
            }
            finally
            {
                StartStopWaitSpinner(false);
            }
        }

        /// <summary>
        /// Load all donations from database
        /// </summary>
        /// <returns></returns>
        private async Task LoadDonationsAsync()
        {
            // These donations are kept only for the in-use check before deleting.
            myDonations = await DonorController.Instance.GetAllDonationsAsync()
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Updates the UI after a donation type successfully saved
        /// </summary>
        /// <param name="theIncomingDonationTypes">incoming donation types</param>
        /// <param name="theIsDeleted">if the donation types have been deleted or not</param>
        private void UpdateDonationTypes(List<DonationTypeModel> theIncomingDonationTypes, bool theIsDeleted)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(() =>
                                                          {
                                                              // Get index incase we receive updates
                                                              // and do not want to return to first index
                                                              int _selectedIndex = SelectedDonationTypeIndex;

                                                              foreach (DonationTypeModel _dontationType in theIncomingDonationTypes)
                                                              {
                                                                  // The donation type already exists in collection - remove it (updated/deleted)
                                                                  if (myDonationTypesCache.Any(x => x.DonationTypeID == _dontationType.DonationTypeID))
                                                                  {
                                                                      myDonationTypesCache.Remove(myDonationTypesCache.First(x => x.DonationTypeID == _dontationType.DonationTypeID));
                                                                  }

                                                                  // if it's new or updated add it
                                                                  if (!theIsDeleted)
                                                                  {
                                                                      myDonationTypesCache.Add(_dontationType);
                                                                  }
                                                              }

                                                              // RefreshDonationTypes calls Dispatcher.Invoke
                                                              // again; we are already on the UI thread here, so
                                                              // that call runs at once rather than queuing.
                                                              RefreshDonationTypes();


                                                              // this is to prevent the data template selection handler from being triggered
                                                              // We will reset it in next two calls which will trigger the handler
                                                              SelectedDonationType = null;
                                                              SelectedDonationTypeIndex = -1;

                                                              // Now set the item to the previous index
                                                              SelectedDonationTypeIndex = _selectedIndex;
                                                          });
            }
            catch (Exception e)
            {
                App.LogError(e, "Error updating donation types.", false);
                App.ShowMessageBox("Oops, something went wrong", $"An error occurred refreshing the donation types.\n\nNo action necessary at this time (check the application error logs for details).\n\nIf the problem persists, contact tech support", MessageBoxImage.Information, MessageBoxButton.OK);
            }
        }

        private void ProcessSelectUnselectAll()
           => SelectUnselectAll?.Invoke(this, new BoolChangedEventArgs()
           {
               BoolValue = SelectAllChecked
           });

        /// <summary>
        /// Set select all or not.  If on if off.
        /// </summary>
        /// <param name="theIsChecked">if select all is checked or not</param>
        private void SetSelectAll(bool theIsChecked)
        {
            mySelectAllChecked = theIsChecked;
            OnPropertyChanged("SelectAllChecked");
        }

        /// <summary>
        /// This raises the event without updating SelectAllChecked, so the checkbox state may
        /// differ from what was just applied.
        /// </summary>
        private void ProcessCmdSelectAll(bool theSelectAll)
        {
            SelectUnselectAll?.Invoke(this, new BoolChangedEventArgs()
            {
                BoolValue = theSelectAll
            });
        }

        private void ProcessCmdRefresh()
        {
            RefreshAllDataAsync();
        }

        private void ProcessCmdAddDonationType()
        {
            var _newType = new DonationTypeModel()
            {
                CreateDate = DateTime.Now,
            };

            // The popup reports back through AddEditDonationResult; nothing is added to the list
            // until it returns a changed result.
            App.ShowPopup(Common.Enums.Views.DONATION_TYPE, _newType, AddEditDonationResult);
        }

        public void ProcessCmdEditDonationTypes()
        {
            LoadSelectedItems?.Invoke(this, new EventArgs());

            // Only SelectedDonationType is passed to the popup; the list is used just to require
            // at least one selected row.
            if (!SelectedDonationTypes.Any())
            {
                return;
            }

            App.ShowPopup(Common.Enums.Views.DONATION_TYPE, SelectedDonationType, AddEditDonationResult);
        }

        private void ProcessCmdRemoveDonationTypes()
            => ProcessDeleteDonationTypesAsync();

        private async Task ProcessDeleteDonationTypesAsync()
        {
            LoadSelectedItems?.Invoke(this, new EventArgs());

            // This must run after LoadSelectedItems has filled SelectedDonationTypes and before
            // the emptiness check, because it can remove every selected item.
            CheckIfCanDelete();

            if (!SelectedDonationTypes.Any())
            {
                return;
            }

            if (!ConfirmDelete())
            {
                return;
            }

            try
            {
                StartStopWaitSpinner(true);

                await DeleteItemsAsync()
                    .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                App.LogError(e, "Error attempting to delete donation types.", false);
            }
            finally
            {
                StartStopWaitSpinner(false);
            }
        }

        /// <summary>
        /// Delete the items from the database
        /// </summary>
        private async Task DeleteItemsAsync()
        {
            // Whatever the outcome, every remaining selected ID is then removed from the local
            // cache.
            ProcessDeleted(await SystemDataController.Instance.DeleteDonationTypesAsync(SelectedDonationTypes));

            UpdateDonationTypes(SelectedDonationTypes, true);
        }

        /// <summary>
        /// Because of referential integrety the ones that are
        /// associated with donations cannot be deleted.
        /// Remove these from the delete list.
        /// </summary>
        private void CheckIfCanDelete()
        {
            if (SelectedDonationTypes == null)
            {
                return;
            }

            var _dontationTypesUsed = new StringBuilder();
            var _donationTypeIDsToRemove = new List<int>();

            foreach (var _donationType in SelectedDonationTypes)
            {
                // myDonations holds donations loaded by the last refresh; donations added since
                // then are not seen here.
                if (myDonations.Any(x => x.DonationTypeID == _donationType.DonationTypeID))
                {
                    _dontationTypesUsed.AppendLine($" - {_donationType.FullDescriptionWithID}");

                    _donationTypeIDsToRemove.Add(_donationType.DonationTypeID);
                }
            }

            if (!_donationTypeIDsToRemove.Any())
            {
                return;
            }

            // The list is changed in place, so the later confirmation count, delete call and audit
            // log cover only the types still deletable. Example: selecting IDs 3, 5 and 8 when a
            // donation uses 5 leaves 3 and 8.
            SelectedDonationTypes.RemoveAll(x => _donationTypeIDsToRemove.Any(y => y == x.DonationTypeID));

            App.ShowMessageBox("Dontation Types In Use", $"The following donation types are in use and will not be deleted:\n\n{_dontationTypesUsed}", MessageBoxImage.Information, MessageBoxButton.OK);
        }
        
        /// <summary>
        /// Get confirmation for deletoin
        /// </summary>
        /// <returns>bool value for delete or not</returns>
        private bool ConfirmDelete()
        {
            MessageBoxResult _result = App.ShowMessageBox("Confirm Delete", $"Are you sure you want to delete {SelectedDonationTypes.Count} selected donation type(s)?\n\nThis cannot be undone.", MessageBoxImage.Question, MessageBoxButton.YesNo);

            return _result.Equals(MessageBoxResult.Yes);
        }

        /// <summary>
        /// Process the deletion, if not successful alert user.
        /// </summary>
        /// <param name="theDonationTypes">the donation types to delete</param>
        private void ProcessDeleted(List<DonationTypeModel> theDonationTypes)
        {
            // An empty result or a result of only nulls counts as success. Any non-null entry is
            // taken to mean that item may not have been deleted.
            if (!theDonationTypes.Any()
                || theDonationTypes.All(x => x == null))
            {
                LogDeletedItems();

                return;
            }

            App.ShowMessageBox("Deletion Error", $"The selected items ({SelectedDonationTypes.Count}) may not have deleted successfully.\n\nRefresh the data to confirm expected data exists.", MessageBoxImage.Error, MessageBoxButton.OK);
        }

        /// <summary>
        /// Logs the deleted items
        /// </summary>
        private void LogDeletedItems()
        {
            foreach (var _donationType in SelectedDonationTypes)
            {
                App.AddAuditEntry("Donation Type DELETED", _donationType.ToString(), "No Data");
            }
        }

        /// <summary>
        /// Callback function after been called to perform add or edit of donations
        /// </summary>
        /// <param name="theSender"></param>
        /// <param name="theArgs"></param>
        private void AddEditDonationResult(object theSender, EventArgs theArgs)
        {
            // Results that are not an IResult of DonationTypeModel, or that report NO_CHANGE,
            // leave the list untouched. Otherwise the single object goes through the same
            // replace-by-ID path as edits.
            if (!(theSender is Common.Interfaces.ResultObjectInterfaces.IResult<DonationTypeModel> _result)
                || _result.Status.Equals(ResultStatus.NO_CHANGE))
            {
                return;
            }

            UpdateDonationTypes(new List<DonationTypeModel>() { _result.Object }, false);
        }

        #endregion Methods 
    }
}
