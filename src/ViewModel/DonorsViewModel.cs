using WelnoVo.Common;
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Helpers;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace WelnoVo.ViewModel {
    /// <summary>
    /// This class provides a ViewModel for editing Donors
    /// </summary>
    public class DonorsViewModel : BaseViewModel {
        /// <summary>
        /// The close event subscribers can use to handle a close request
        /// </summary>
        public EventHandler OnClose;
        /// <summary>
        /// This property is a function - a way for the caller to provide the selected Donations
        /// </summary>
        public Func<List<DonationModel>> GetSelectedDonations;
        /// <summary>
        /// This property is an event handler - a way for the caller to set the selected item
        /// </summary>
        public EventHandler OnSetSelectedItem;
        #region Private Members

        private string mySearchText;
        private List<DonorModel> myOriginalDonorsCache;
        private ObservableCollection<DonorModel> myDonors;
        private DonorModel mySelectedDonor;
        private int mySelectedDonorIndex;
        private List<DonationModel> myDonationsCache;
        private ObservableCollection<DonationModel> myDonations;
        private DonationModel mySelectedDonation;
        private int mySelectedDonationIndex;
        private string mySearchDonationsText;
        private Visibility myDonorsLoadingVisibility;
        private bool myDonorsLoadingIsEnabled;
        private Visibility myDonorLoadingVisibility;
        private bool myDonorLoadingIsEnabled;
        private Visibility myDonationsLoadingVisibility;
        private bool myDonationsLoadingIsEnabled;

        private ICommand myCmdAddDonor;
        private ICommand myCmdEditDonor;

        private ICommand myCmdAddDonation;
        private ICommand myCmdEditDonation;
        private ICommand myCmdDeleteDonation;

        private ICommand myCmdRefreshDonors;
        private ICommand myCmdRefreshDonations;

        private ICommand myCmdClearSearchText;

        private ICommand myCmdClose;
        #endregion Private Members

        #region Public Properties

        /// <summary>
        /// The search text
        /// </summary>
        public string SearchText {
            get { return mySearchText; }
            set {
                // A null value is stored as an empty string, so searches never see null text.
                mySearchText = (value ?? string.Empty);

                OnPropertyChanged(nameof(SearchText));

                SearchDonors();
            }
        }

        /// <summary>
        /// The header text showing the number of Donors.
        /// </summary>
        public string DonorsHeader {
            // A null list shows as "Donors (0)".
            get { return $"Donors ({Donors?.Count ?? 0})"; }
        }

        /// <summary>
        /// The list of Donors for the UI to bind to
        /// </summary>
        public ObservableCollection<DonorModel> Donors {
            get { return myDonors; }
            set {
                myDonors = value;

                // DonorsHeader is raised alongside Donors because its count is read from this
                // collection.
                OnPropertyChanged(nameof(Donors));
                OnPropertyChanged(nameof(DonorsHeader));
            }
        }

        /// <summary>
        /// The selected donor's imagesource. 
        /// </summary>
        public string SelectedDonorImageSource {
            get { return GetImageSource(); }
        }

        /// <summary>
        /// The set selected Donor
        /// </summary>
        public DonorModel SelectedDonor {
            get { return mySelectedDonor; }
            // This setter raises no PropertyChanged itself; UpdateSelectedDonorProperties raises
            // it for SelectedDonor and related names.
            set {
                mySelectedDonor = value;

                // The Donor spinner turned on here is turned off at the end of
                // UpdateSelectedDonorAsync, after the donations have loaded.
                SetDonorLoadingSpinner(true);

                ProcessSelectedDonor(value);
            }
        }

        /// <summary>
        /// The currently selected donor's index number
        /// </summary>
        public int SelectedDonorIndex {
            get { return mySelectedDonorIndex; }
            set {
                mySelectedDonorIndex = value;

                OnPropertyChanged(nameof(SelectedDonorIndex));
            }
        }

        /// <summary>
        /// A list of the Donations for the selected Donor
        /// </summary>
        private List<DonationModel> SelectedDonations {
            get => GetSelectedDonations?.Invoke();
        }

        /// <summary>
        /// The header text showing the number of Donations.
        /// </summary>
        public string DonationsHeader {
            get { return $"Donations ({Donations?.Count ?? 0})"; }
        }
        /// <summary>
        /// The header text showing the total value of the Donations.
        /// </summary>
        public string DonationsValueHeader {
            // This is the sum of Value, formatted as currency for the current culture; a null list
            // shows a total of 0. For example, donations of 25.00 and 10.50 give "Total Given:
            // $35.50" under en-US.
            get { return $"Total Given: {Donations?.Sum(x => x.Value) ?? 0.0M:c}"; }
        }

        /// <summary>
        /// The list of Donations for the UI to bind to
        /// </summary>
        public ObservableCollection<DonationModel> Donations {
            get { return myDonations; }
            set {
                myDonations = value;

                OnPropertyChanged(nameof(Donations));
                OnPropertyChanged(nameof(DonationsHeader));
                OnPropertyChanged(nameof(DonationsValueHeader));
            }
        }

        /// <summary>
        /// The set selected Donation
        /// </summary>
        public DonationModel SelectedDonation {
            get { return mySelectedDonation; }
            set {
                mySelectedDonation = value;


                OnPropertyChanged(nameof(SelectedDonation));
                // The headers are raised again here even though they do not read the selection.
                OnPropertyChanged(nameof(DonationsHeader));
                OnPropertyChanged(nameof(DonationsValueHeader));
            }
        }

        /// <summary>
        /// The currently selected Donation's index number
        /// </summary>
        public int SelectedDonationIndex {
            get { return mySelectedDonationIndex; }
            set {
                mySelectedDonationIndex = value;

                OnPropertyChanged(nameof(SelectedDonationIndex));
            }
        }

        /// <summary>
        /// The Donations' search text
        /// </summary>
        public string SearchDonationsText {
            get { return mySearchDonationsText; }
            set {
                mySearchDonationsText = value;

                OnPropertyChanged(nameof(SearchDonationsText));

                StartDonationSearchAsync(mySearchDonationsText);
            }
        }


        /// <summary>
        /// The show busy visibility for the Donors loading spinner.
        /// </summary>
        public Visibility DonorsLoadingVisibility {
            get { return myDonorsLoadingVisibility; }
            set {
                myDonorsLoadingVisibility = value;

                OnPropertyChanged(nameof(DonorsLoadingVisibility));
            }
        }

        /// <summary>
        /// The busy state boolean to tell binders to enable or not on the Donors spinner.
        /// </summary>
        public bool DonorsLoadingIsEnabled {
            get { return myDonorsLoadingIsEnabled; }
            set {
                myDonorsLoadingIsEnabled = value;

                OnPropertyChanged(nameof(DonorsLoadingIsEnabled));
            }
        }

        /// <summary>
        /// The show busy visibility for the Donor loading spinner.
        /// </summary>
        public Visibility DonorLoadingVisibility {
            get { return myDonorLoadingVisibility; }
            set {
                myDonorLoadingVisibility = value;

                OnPropertyChanged(nameof(DonorLoadingVisibility));
            }
        }

        /// <summary>
        /// The busy state boolean to tell binders to enable or not on the Donor spinner.
        /// </summary>
        public bool DonorLoadingIsEnabled {
            get { return myDonorLoadingIsEnabled; }
            set {
                myDonorLoadingIsEnabled = value;

                OnPropertyChanged(nameof(DonorLoadingIsEnabled));
            }
        }

        /// <summary>
        /// The show busy visibility for the Donations loading spinner.
        /// </summary>
        public Visibility DonationsLoadingVisibility {
            get { return myDonationsLoadingVisibility; }
            set {
                myDonationsLoadingVisibility = value;

                OnPropertyChanged(nameof(DonationsLoadingVisibility));
            }
        }

        /// <summary>
        /// The busy state boolean to tell binders to enable or not on the Donations spinner.
        /// </summary>
        public bool DonationsLoadingIsEnabled {
            get { return myDonationsLoadingIsEnabled; }
            set {
                myDonationsLoadingIsEnabled = value;

                OnPropertyChanged(nameof(DonationsLoadingIsEnabled));
            }
        }
        #endregion Public Properties

        #region Commands
        public ICommand CmdAddDonor {
            // Each command is created on first read and then reused; the setter replaces it.
            get { return myCmdAddDonor ?? (myCmdAddDonor = new Updater<object>((x) => { ProcessCmdAddDonor(); })); }
            set { myCmdAddDonor = value; }
        }
        public ICommand CmdEditDonor {
            get { return myCmdEditDonor ?? (myCmdEditDonor = new Updater<object>((x) => { ProcessCmdEditDonor(); })); }
            set { myCmdEditDonor = value; }
        }

        public ICommand CmdAddDonation {
            get { return myCmdAddDonation ?? (myCmdAddDonation = new Updater<object>((x) => { ProcessCmdAddDonation(); })); }
            set { myCmdAddDonation = value; }
        }
        public ICommand CmdEditDonation {
            get { return myCmdEditDonation ?? (myCmdEditDonation = new Updater<object>((x) => { ProcessCmdEditDonation(); })); }
            set { myCmdEditDonation = value; }
        }
        public ICommand CmdDeleteDonation {
            get { return myCmdDeleteDonation ?? (myCmdDeleteDonation = new Updater<object>((x) => { ProcessCmdDeleteDonations(); })); }
            set { myCmdDeleteDonation = value; }
        }

        public ICommand CmdRefreshDonors {
            get { return myCmdRefreshDonors ?? (myCmdRefreshDonors = new Updater<object>((x) => { ProcessCmdRefreshDonors(); })); }
            set { myCmdRefreshDonors = value; }
        }
        public ICommand CmdRefreshDonations {
            get { return myCmdRefreshDonations ?? (myCmdRefreshDonations = new Updater<object>((x) => { ProcessCmdRefreshDonations(); })); }
            set { myCmdRefreshDonations = value; }
        }

        public ICommand CmdClearSearchText {
            get { return myCmdClearSearchText ?? (myCmdClearSearchText = new Updater<object>((x) => { ProcessCmdClearSearchText(); })); }
            set { myCmdClearSearchText = value; }
        }

        public ICommand CmdClose {
            get { return myCmdClose ?? (myCmdClose = new Updater<object>((x) => { ProcessCmdClose(); })); }
            set { myCmdClose = value; }
        }
        #endregion Commands

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="theWindow">The window in which the UI is being displayed</param>
        /// <param name="theTitle">The Tab name</param>
        public DonorsViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle) {
            Init();
        }
        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// This is a convenience method to handle all the startup tasks (initialization) needed.
        /// </summary>
        private void Init() { 
            // The donor load is started without being awaited, so the constructor returns before
            // any donors arrive. Errors are logged inside LoadDonorsAsync.
            LoadDonorsAsync();
        }

        /// <summary>
        /// This method loads the Donors
        /// </summary>
        /// <returns></returns>
        private async Task LoadDonorsAsync() {
            SetDonorsLoadingSpinner(true);

            try {
                // Clearing Donors first makes the header read "Donors (0)" while loading. It also
                // makes the finally block see null if the fetch throws.
                Donors = null;

                myOriginalDonorsCache = await DonorController.Instance.GetAllDonorsAsync().ConfigureAwait(false);
                
                // This must run before GetDonorsFromCache, so the displayed copies carry a null
                // Birthdate instead of DateTime.MinValue.
                SetDefaultDates();

                Donors = new ObservableCollection<DonorModel>(GetDonorsFromCache());

                SelectedDonorIndex = 0;
            }
            catch (Exception ex) {
                App.LogError(ex, ex.Message);
            }
            finally {
                SetDonorsLoadingSpinner(false);

                // The Donor spinner is otherwise turned off only at the end of
                // UpdateSelectedDonorAsync. When no donors load, or the load throws, it is hidden
                // here instead.
                if (Donors == null || !Donors.Any()) { SetDonorLoadingSpinner(false); }
            }
        }

        /// <summary>
        /// This method retrieves the Donors from the myOriginalDonorsCache
        /// </summary>
        /// <returns>A copy of the Donors from the original Donors cache</returns>
        private List<DonorModel> GetDonorsFromCache() {
            List<DonorModel> tempDonors = new List<DonorModel>();

            // Sorting by DonorID after FullName keeps donors with the same name in a fixed order.
            // Each entry becomes a new DonorModel built from the cached one, so the displayed list
            // holds different objects from the cache.
            foreach (DonorModel tempDonor in myOriginalDonorsCache.OrderBy(x => x.FullName).ThenBy(x => x.DonorID)) {
                tempDonors.Add(new DonorModel(tempDonor));
            }

            return tempDonors;
        }

        /// <summary>
        /// This method loads the content for the Donations tab.
        /// </summary>
        /// <returns></returns>
        private async Task LoadDonations() {
            SetDonationsLoadingSpinner(true);

            try {
                Donations = new ObservableCollection<DonationModel>();

                // With no donor, or a DonorID of 0 or less, the cache becomes an empty list, so
                // later searches and updates still have a list to work on.
                if (SelectedDonor == null || SelectedDonor.DonorID <= 0) {
                    myDonationsCache = new List<DonationModel>();
                }
                else {
                    int tempDonorID = SelectedDonor.DonorID;
                    List<DonationModel> tempDonations = await DonorController.Instance.GetDonationsAsync(tempDonorID).ConfigureAwait(false);

                    // A later load for another donor has taken over
                    if (SelectedDonor?.DonorID != tempDonorID) { return; }

                    myDonationsCache = tempDonations;
                }

                // Newest donations come first; donations on the same date are ordered by higher
                // DonationID first.
                Donations = new ObservableCollection<DonationModel>(myDonationsCache.OrderByDescending(x => x.DonationDate).ThenByDescending(x => x.DonationID));
            }
            catch (Exception rex) {
                App.LogError(rex, rex.Message);
            }
            finally {
                SetDonationsLoadingSpinner(false);
            }
        }

        /// <summary>
        /// This method sets the min values of some DateTime objects to null.
        /// </summary>
        private void SetDefaultDates() {
            foreach (DonorModel tempDonor in myOriginalDonorsCache) {
                if (tempDonor.Birthdate != null) {
                    // DateTime.MinValue is treated the same as having no birthdate.
                    if(tempDonor.Birthdate.Equals(DateTime.MinValue)){
                        tempDonor.Birthdate = null;
                    }
                    
                }
            }
        }

        /// <summary>
        /// This method processes the updates of the Add Donor button
        /// </summary>
        private void ProcessCmdAddDonor() {
            AddDonor();
        }

        /// <summary>
        ///  This method processes the updates to the edit Donor button.
        /// </summary>
        public void ProcessCmdEditDonor() {
            EditDonor();
        }

        /// <summary>
        /// This method processes the updates to the add Donation button.
        /// </summary>
        private void ProcessCmdAddDonation() {
            AddDonation();
        }

        /// <summary>
        ///  This method processes the updates to the edit Donation button.
        /// </summary>
        public void ProcessCmdEditDonation() {
            EditDonation();
        }

        /// <summary>
        /// This handles the Donations delete action.
        /// </summary>
        private void ProcessCmdDeleteDonations() {
            DeleteDonations();
        }

        /// <summary>
        ///  This method processes updates to the refresh Donors button.
        /// </summary>
        private void ProcessCmdRefreshDonors() {
            LoadDonorsAsync();
        }

        /// <summary>
        ///  This method processes updates to the refresh Donations button.
        /// </summary>
        private void ProcessCmdRefreshDonations() {
            LoadDonations();
        }

        /// <summary>
        /// This method processes updates to the ClearSearch button.
        /// </summary>
        private void ProcessCmdClearSearchText() {
            SearchText = string.Empty;
        }

        /// <summary>
        /// This handles updating when the selected donor changes
        /// </summary>
        /// <param name="theNextSelectedDonor">The next selected donor</param>
        private void ProcessSelectedDonor(DonorModel theNextSelectedDonor) {
            UpdateSelectedDonorAsync(theNextSelectedDonor);
        }

        /// <summary>
        /// This handles the close request
        /// </summary>
        private void ProcessCmdClose() {
            OnClose?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// This method opens a popup to add a Donor
        /// </summary>
        private void AddDonor() {
            // A new donor starts with a non-empty ImageSource, so GetImageSource builds a URL from
            // App.DonorImageSourceURLBase instead of using the default path.
            DonorModel tempDonor = new DonorModel() { ImageSource = "user.png", CreateDate = DateTime.Now };

            App.ShowPopup(Views.DONOR, tempDonor, DonorResult);
        }

        /// <summary>
        /// This method opens a popup to edit an existing Donor
        /// </summary>
        private void EditDonor() {
            if (SelectedDonor == null) { return; }

            App.ShowPopup(Views.DONOR, SelectedDonor, DonorResult);
            // This reloads donations for the selected donor without waiting for DonorResult.
            LoadDonations();
        }

        /// <summary>
        /// This handles the return action when opening the Donor popup
        /// </summary>
        /// <param name="theSender">This is typically the object type that the popup uses for results</param>
        /// <param name="theArgs">EventArgs</param>
        private void DonorResult(object theSender, EventArgs theArgs) {
            // The popup result is ignored when the sender is not an IResult<DonorModel> or its
            // status is NO_CHANGE.
            if (!(theSender is Common.Interfaces.ResultObjectInterfaces.IResult<DonorModel> tempDonorResult) || tempDonorResult.Status.Equals(ResultStatus.NO_CHANGE)) { return; }

            UpdateDonors(tempDonorResult.Object);
        }

        /// <summary>
        /// This method updates the cache and presentation Donors lists based on the incoming updated/created Donor. 
        /// </summary>
        /// <param name="theDonor">The donor that has been updated or created</param>
        private void UpdateDonors(DonorModel theDonor) {
            try {
                // The cache and Donors are changed inside Dispatcher.Invoke, so the collection
                // replacement and its notifications happen on the UI thread.
                Application.Current.Dispatcher.Invoke(() => {
                    // Removing any donor with the same DonorID first makes an edited donor replace
                    // its old entry instead of adding a duplicate.
                    if (myOriginalDonorsCache.Any(x => x.DonorID == theDonor.DonorID)) { myOriginalDonorsCache.Remove(myOriginalDonorsCache.First(x => x.DonorID == theDonor.DonorID)); }

                    myOriginalDonorsCache.Add(theDonor);

                    // This list holds the cache objects themselves, ordered by FullIdentifier.
                    // SearchDonors then replaces it with copies filtered by the current search
                    // text and ordered by FullName.
                    Donors = new ObservableCollection<DonorModel>(myOriginalDonorsCache.OrderBy(x => x.FullIdentifier));

                    SearchDonors();
                });
            }
            catch (Exception ex) {
                App.LogError(ex, $"Error updating Donors with new Donor {theDonor.FullIdentifier}.");
                App.ShowMessageBox("Oops, something went wrong", $"An error occurred refreshing the Donors.\n\nNo action necessary at this time (check the application error logs for details).\n\nIf the problem persists, contact tech support", MessageBoxImage.Information, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// This method opens a popup to add a Donation
        /// </summary>
        private void AddDonation() {
            // A donation can only be started for a donor with a positive DonorID.
            if (SelectedDonor == null || SelectedDonor.DonorID <= 0) { return; }

            DateTime tempAddDate = DateTime.Now;
            DonationModel tempDonation = new DonationModel() {
                DonationDate = tempAddDate,
                CreateDate = tempAddDate
            };

            App.ShowPopup(Views.DONATION, Tuple.Create(SelectedDonor, tempDonation), DonationResult);
        }

        /// <summary>
        /// This method opens a popup to edit an existing Donation
        /// </summary>
        private void EditDonation() {
            if (SelectedDonation == null) { return; }

            App.ShowPopup(Views.DONATION, Tuple.Create(SelectedDonor, SelectedDonation), DonationResult);
        }

        /// <summary>
        /// This method handles the delete action.
        /// </summary>
        private void DeleteDonations() {
            DeleteDonationsAsync();
        }

        private async Task DeleteDonationsAsync() {
            List<DonationModel> tempSelDonations = SelectedDonations;

            // An empty selection returns without showing a prompt or writing an audit entry.
            if (tempSelDonations.Count <= 0) { return; }

            if (!DeleteDonationsConfirmed(tempSelDonations)) { return; }

            // This audit entry is written before the delete call, so it is recorded even when the
            // delete fails. A second per-donation entry is written only after success, inside
            // UpdateWithDeletedDonation.
            LogDeletions(tempSelDonations);

            // After ConfigureAwait(false) the rest of this method may run off the UI thread. That
            // is why UpdateWithDeletedDonation does its collection changes through the Dispatcher.
            List<DonationModel> tempDeletedDonations = await DonorController.Instance.DeleteDonationsAsync(tempSelDonations).ConfigureAwait(false);

            if (!DonationDeletedSuccessfully(tempDeletedDonations)) { return; }

            UpdateWithDeletedDonation(tempSelDonations);
        }

        /// <summary>
        /// This method checks to see if the user is okay with deleting the Donation(s).
        /// </summary>
        /// <returns><c>true</c> if confirmed; otherwise, <c>false</c></returns>
        private bool DeleteDonationsConfirmed(List<DonationModel> theSelectedDonations) {
            // A single selection gets a message naming one donation; larger selections get a
            // message stating only the count.
            MessageBoxResult tempResult = theSelectedDonations.Count == 1 ? App.ShowMessageBox("Deleting Donation!", $"The following Donation will be permanently deleted:\n\n\t{SelectedDonation.FullDescription}\n\nThis cannot be undone. Do you wish to proceed?", MessageBoxImage.Question, MessageBoxButton.YesNo) : 
                App.ShowMessageBox("Deleting Donations!", $"{theSelectedDonations.Count} selected Donations will be permanently deleted.\n\nThis cannot be undone. Do you wish to proceed?", MessageBoxImage.Question, MessageBoxButton.YesNo);

            return tempResult == MessageBoxResult.Yes;
        }

        private void LogDeletions(List<DonationModel> theSelectedDonations) {

            StringBuilder tempStringBuilder = new StringBuilder();

            tempStringBuilder.Append("Donation(s) being deleted: ");

            foreach (DonationModel tempDonation in theSelectedDonations) {
                tempStringBuilder.Append("[" + tempDonation.FullDescription + "] ");
            }

            App.AddAuditEntry("Donation's Being DELETED", tempStringBuilder.ToString(), "No Data");
        }

        /// <summary>
        /// This method handles when the delete is completed.
        /// </summary>
        private bool DonationDeletedSuccessfully(List<DonationModel> theDeletedDonations) {
            if (theDeletedDonations != null) {
                // Success means every returned entry is null, and an empty returned list also
                // counts as success. A null list, or any non-null entry, is treated as a failed
                // delete and leaves both collections untouched.
                if (theDeletedDonations.All(x => x == null)) { return true; }
            }

            App.ShowMessageBox("Oops, something happened", "That delete request didn't quite work.\n\nTry that again.\n\nIf the problem persists, check the application error logs and contact tech support", MessageBoxImage.Error, MessageBoxButton.OK);

            return false;
        }

        /// <summary>
        /// This method updates the cache and presentation Donations collections to remove the deleted Donation(s).
        /// </summary>
        /// <param name="theDeletedDonations">The Donation(s) to be removed from the cache and presentation Donations</param>
        private void UpdateWithDeletedDonation(List<DonationModel> theDeletedDonations) {
            try {
                Application.Current.Dispatcher.Invoke(() => {
                    int tempSelectedDonationIndex = SelectedDonationIndex;

                    foreach (DonationModel tempDelDonation in theDeletedDonations) {
                        App.AddAuditEntry("Donation DELETED", tempDelDonation.ToString(), "No Data");

                        // First throws if no entry has this DonationID. That exception ends the
                        // loop early and is caught below, so later donations in the list are
                        // neither audited nor removed.
                        myDonationsCache.Remove(myDonationsCache.First(x => x.DonationID == tempDelDonation.DonationID));

                        Donations.Remove(myDonations.First(x => x.DonationID == tempDelDonation.DonationID));
                    }

                    SelectedDonation = null;

                    // The index setter raises PropertyChanged on every assignment. The index is
                    // first set to the negative count and then to the prior index minus the number
                    // removed, floored at 0. For example, index 5 with 2 deleted ends at 3, and
                    // index 1 with 3 deleted ends at 0.
                    SelectedDonationIndex = -theDeletedDonations.Count;

                    // The assignment runs binder handlers through PropertyChanged. If one of them
                    // throws, the index falls back to 0 instead of escaping to the outer catch.
                    try { SelectedDonationIndex = tempSelectedDonationIndex - theDeletedDonations.Count < 0 ? 0 : tempSelectedDonationIndex - theDeletedDonations.Count; }
                    catch { SelectedDonationIndex = 0; }
                });
            }
            catch (Exception ex) {
                App.LogError(ex, $"Error updating Donations with deleted Donations (count: {theDeletedDonations.Count}).");
                App.ShowMessageBox("Oops, something went wrong", $"An error occurred refreshing the Donations grid.\n\nNo action necessary is necessary at this time (check the application error logs for details).\n\nIf the problem persists, contact tech support", MessageBoxImage.Information, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// This handles the return action when opening the Donation popup
        /// </summary>
        /// <param name="theSender">This is typically the object type that the popup uses for results</param>
        /// <param name="theArgs">EventArgs</param>
        private void DonationResult(object theSender, EventArgs theArgs) {
            // The popup result is ignored when the sender is not an IResult<DonationModel> or its
            // status is NO_CHANGE.
            if (!(theSender is Common.Interfaces.ResultObjectInterfaces.IResult<DonationModel> tempDonationResult) || tempDonationResult.Status.Equals(ResultStatus.NO_CHANGE)) { return; }

            UpdateDonations(tempDonationResult.Object);
        }

        /// <summary>
        /// This method updates the cache and presentation Donations lists based on the incoming updated/created Donation. 
        /// </summary>
        /// <param name="theDonation">The donation that has been updated or created</param> 
        private void UpdateDonations(DonationModel theDonation) {
            try {
                Application.Current.Dispatcher.Invoke(() => {
                    int tempSelectedDonationIndex = SelectedDonationIndex;

                    // An edited donation replaces the cached entry with the same DonationID; a new
                    // one is simply added.
                    if (myDonationsCache.Any(x => x.DonationID == theDonation.DonationID)) { myDonationsCache.Remove(myDonationsCache.First(x => x.DonationID == theDonation.DonationID)); }

                    myDonationsCache.Add(theDonation);

                    Donations = new ObservableCollection<DonationModel>(myDonationsCache.OrderByDescending(x => x.DonationDate).ThenByDescending(x => x.DonationID));

                    SelectedDonation = null;

                    // The saved index is restored by position after the list is re-sorted by date.
                    // After an edit moves a donation, the same index can point at a different
                    // donation.
                    SelectedDonationIndex = -1;
                    SelectedDonationIndex = tempSelectedDonationIndex;
                });
            }
            catch (Exception ex) {
                App.LogError(ex, $"Error updating donations with new donation {theDonation.DonationID}.");
                App.ShowMessageBox("Oops, something went wrong", $"An error occurred refreshing the Donors.\n\nNo action necessary at this time (check the application error logs for details).\n\nIf the problem persists, contact tech support", MessageBoxImage.Information, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// This method handles getting the image of the currently selected donor
        /// </summary>
        private string GetImageSource() {
            // With no donor, or an empty ImageSource, a relative default image path is returned.
            if (string.IsNullOrEmpty(SelectedDonor?.ImageSource)) { return @"../Images/user.png"; }
            // The base and the file name are joined with nothing in between, so the base must
            // carry any separator.
            return $"{App.DonorImageSourceURLBase}{SelectedDonor.ImageSource}";
        }

        /// <summary>
        /// This method updates the selected donor values for the Donor Info tab.
        /// </summary>
        /// <param name="theDonor">The selected donor.</param>
        /// <returns></returns>
        private async Task UpdateSelectedDonorAsync(DonorModel theDonor) {
            mySelectedDonor = theDonor;

            UpdateSelectedDonorProperties();

            await LoadDonations().ConfigureAwait(false);

            SetDonorLoadingSpinner(false);
        }

        /// <summary>
        /// This method updates the relavent properties of the Selected Donor
        /// </summary>
        private void UpdateSelectedDonorProperties() {
            OnPropertyChanged(nameof(SelectedDonor));
            // These names are plain strings, so nameof cannot check them. They must match binding
            // paths exactly for the view to refresh.
            OnPropertyChanged("SelectedDonorPin");
            OnPropertyChanged("SelectedDonorHeader");
            OnPropertyChanged("SelectedDonorUsername");

            OnPropertyChanged("PasswordEnabled");
            OnPropertyChanged("DonorFieldsEnabled");
            OnPropertyChanged(nameof(DonorsHeader));
            OnPropertyChanged(nameof(SelectedDonorImageSource));
            OnPropertyChanged("SelectedImageSourceText");
            OnPropertyChanged("Age");
        }

        /// <summary>
        /// This method updates the Donors busy indicator
        /// </summary>
        /// <param name="theIsVisible">A flag to indicate busy or not</param>
        private void SetDonorsLoadingSpinner(bool theIsVisible) {
            // The spinner helpers go through the Dispatcher so they can be called from whichever
            // thread an await resumes on.
            Application.Current.Dispatcher.Invoke(() => {
                DonorsLoadingVisibility = theIsVisible ? Visibility.Visible : Visibility.Hidden;
                DonorsLoadingIsEnabled = theIsVisible;
            });
        }

        /// <summary>
        /// This method updates the seleced Donor busy indicator
        /// </summary>
        /// <param name="theIsVisible">A flag to indicate busy or not</param>
        private void SetDonorLoadingSpinner(bool theIsVisible) {
            Application.Current.Dispatcher.Invoke(() => {
                DonorLoadingVisibility = theIsVisible ? Visibility.Visible : Visibility.Hidden;
                DonorLoadingIsEnabled = theIsVisible;
            });
        }

        /// <summary>
        /// This method updates the Donations busy indicator
        /// </summary>
        /// <param name="theIsVisible">A flag to indicate busy or not</param>
        private void SetDonationsLoadingSpinner(bool theIsVisible) {
            Application.Current.Dispatcher.Invoke(() => {
                DonationsLoadingVisibility = theIsVisible ? Visibility.Visible : Visibility.Hidden;
                DonationsLoadingIsEnabled = theIsVisible;
            });
        }

        /// <summary>
        /// This method filters the Donations based on the search text.
        /// </summary>
        /// <returns></returns>
        private async Task StartDonationSearchAsync(string theSearchText) {
            SetDonationsLoadingSpinner(true);

            // The filtering runs on a thread-pool thread started by Task.Factory.StartNew.
            await Task.Factory.StartNew(() => {
                theSearchText = string.IsNullOrEmpty(theSearchText) ? SearchDonationsText : theSearchText;
                theSearchText = theSearchText ?? string.Empty;

                // Text containing "Search..." is handled like empty text and shows every donation.
                if (string.IsNullOrEmpty(theSearchText.Trim()) || theSearchText.Contains("Search...")) {
                    Donations = new ObservableCollection<DonationModel>(myDonationsCache.OrderByDescending(x => x.DonationDate).ThenByDescending(x => x.DonationID));
                    // This return leaves only the background lambda, so the spinner is still
                    // hidden afterwards.
                    return;
                }

                // The helper receives lowercased, trimmed text.
                string tempSearchText = theSearchText.ToLower().Trim();

                Application.Current.Dispatcher.Invoke(() => {
                    Donations = new ObservableCollection<DonationModel>(DonationsSearchHelper.GetSearchResults(myDonationsCache, tempSearchText).OrderByDescending(x => x.DonationDate).ThenByDescending(x => x.DonationID).ToList());
                });
            }).ConfigureAwait(false);

            SetDonationsLoadingSpinner(false);
        }

        /// <summary>
        /// This method performs a search on the donors based on the contents of the search box.
        /// The result of the search replaces the contents of the Donors collection.
        /// </summary>
        private void SearchDonors() {
            StartSearchAsync();
        }

        /// <summary>
        /// This method filters the Donors based on the search text.
        /// </summary>
        /// <returns></returns>
        private async Task StartSearchAsync() {
            // SearchText is read once, before the background work starts. This lets the check
            // after filtering spot a newer keystroke and discard this result, so only the latest
            // search fills Donors.
            string tempSearchText = SearchText;

            await Task.Factory.StartNew(() => {
                List<DonorModel> tempDonors;

                if (string.IsNullOrEmpty(tempSearchText?.Trim())) {
                    tempDonors = GetDonorsFromCache();
                }
                else {
                    // Both sides are lowercased, so matching ignores case. The search text is not
                    // trimmed here, although the empty check above trims it: "  " shows every
                    // donor, but "smi " only matches text containing "smi" followed by a space.
                    tempDonors = GetDonorsFromCache().Where(x => x.FullIdentifierReverse.ToLower().Contains(tempSearchText.ToLower())).ToList();
                } 

                // A later search has taken over
                if (tempSearchText != SearchText) { return; }

                Donors = new ObservableCollection<DonorModel>(tempDonors);

                Application.Current.Dispatcher.Invoke(() => {
                    // The caller is told about the first donor at index 0, on the UI thread.
                    // Nothing is raised when the search finds no donors.
                    if (Donors.Any()) { OnSetSelectedItem?.Invoke(Tuple.Create(Donors.First(), 0), new EventArgs()); }
                });
            });
        }
        #endregion Private Methods
    }
}
