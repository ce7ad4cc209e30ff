/*
 * Backs a WPF donor edit window. It keeps the donor it was given as the original and edits a new
 * DonorModel built from it, loads that donor's donations and the donation types, and exposes
 * filtered donation views, summary headers and commands to the view. The constructor starts
 * InitAsync, which creates Result, fills States and calls LoadDonations. LoadDonations fills
 * myDonationsCache, then LoadDonationTypes builds the type labels and calls
 * SetInitialDonationsAndTypes to pick a type and fill Donations. myDonationsCache is the shared
 * full list and Donations is rebuilt from it by type filter or search; add, edit and delete update
 * both on the UI dispatcher. SaveAsync writes the edited copy through DonorController and records
 * the outcome in Result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Enums;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Helpers;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;

namespace WelnoVo.ViewModel
{
    public class DonorViewModel : BaseViewModel
    {
        /// <summary>
        /// Assigned by the owner of this view model to report which donations are chosen in the
        /// grid. SelectedDonations invokes it for deletes and yields null while it is unassigned.
        /// </summary>
        public Func<List<DonationModel>> GetSelectedDonations;

        /// <summary>
        /// The donor passed to the constructor, left as given. HasChanges compares against it, and
        /// SaveAsync writes its ToString into the audit entry next to the saved donor; all edits go
        /// to myDonor.
        /// </summary>
        private DonorModel myOriginalDonor;
        private DonorModel myDonor;

        /// <summary>
        /// Every donation loaded for this donor. Type filters, per-type counts, totals and searches
        /// all read it, and add, edit and delete update it; myDonations holds only the rows the
        /// grid currently shows.
        /// </summary>
        private List<DonationModel> myDonationsCache;
        private ObservableCollection<DonationModel> myDonations;

        /// <summary>
        /// All donation types fetched from SystemDataController. myDonationTypes holds their
        /// display labels, each a FullDescription followed by its count in brackets, with the ALL
        /// label first.
        /// </summary>
        private List<DonationTypeModel> myDonationTypeCache;
        private List<string> myDonationTypes;
        private string mySelectedDonationType;
        private int mySelectedDonationTypeIndex;

        private DonationModel mySelectedDonation;
        private int mySelectedDonationIndex;

        private string mySearchDonationsText;

        /// <summary>
        /// Set together by SetDonorLoadingSpinner: Visible with true while work is running, Hidden
        /// with false afterwards.
        /// </summary>
        private Visibility myDonorLoadingVisibility;
        private bool myDonorLoadingIsEnabled;

        private List<string> myStates;

        private ICommand myCmdAddDonation;
        private ICommand myCmdEditDonation;
        private ICommand myCmdDeleteDonation;

        #region PROPERTY ACCESS

        /// <summary>
        /// True once the working copy differs from the original by NonHashEquals;
        /// ConfirmCloseWithChanges relies on it to warn before closing.
        /// </summary>
        public override bool HasChanges => !Donor.NonHashEquals(myOriginalDonor);

        public DonorModel Donor
        {
            get => myDonor;
            set
            {
                myDonor = value;
                OnPropertyChanged("Donor");
            }
        }

        /// <summary>
        /// Counts the whole cache rather than the shown rows, so it does not change when the type
        /// filter or search changes; a null cache shows 0.
        /// </summary>
        public string DonationsHeader => $"Donations ({myDonationsCache?.Count ?? 0})";

        public string SelectedDonationsCountHeader => "Donations";

        /// <summary>
        /// Shown rows against all cached rows, for example "(12 of 80)" when a type filter leaves
        /// 12 of 80 donations; either side shows 0 while its list is null.
        /// </summary>
        public string SelectedDonationsOfTotalHeader => $"({Donations?.Count ?? 0} of {myDonationsCache?.Count ?? 0})";

        /// <summary>
        /// The :c format renders the sum as currency in the current culture; while Donations is
        /// null, as during SetDonationsListAsync, it shows 0.
        /// </summary>
        public string DonationsValueHeader => $"Value: {Donations?.Sum(x => x.Value) ?? 0:c}";

        /// <summary>
        /// Combines the percentage from GetDonationPercent with the value of the whole cache, e.g.
        /// "25.00% of total value" followed by the total in currency.
        /// </summary>
        public string DonationsTotalValueHeader => $"{GetDonationPercent()} of total value: {myDonationsCache?.Sum(x => x.Value) ?? 0:c}";

        /// <summary>
        /// Shown value as a share of the total, rounded to two places. Example: 250 shown of 1000
        /// gives 25.00%. A zero total returns -- instead of dividing by zero, and any share that
        /// rounds to 0, including an empty view against a nonzero total, is shown as 0.01%.
        /// </summary>
        private string GetDonationPercent()
        {
            decimal selectedDonationsValue = Donations?.Sum(x => x.Value) ?? 0;
            decimal totalDonationsValue = myDonationsCache?.Sum(x => x.Value) ?? 0;

            if (totalDonationsValue == 0)
            {
                return "--";
            }

            decimal donationsPercent = Math.Round(((selectedDonationsValue / totalDonationsValue) * 100), 2);

            if (donationsPercent == 0)
            {
                donationsPercent = 0.01m;
            }

            return $"{donationsPercent}%";
        }

        /// <summary>
        /// Each replacement raises notices for every header built from the shown rows, so totals
        /// and percentages refresh with the grid. Changing the collection in place, as Clear and
        /// Remove do, does not pass through this setter.
        /// </summary>
        public ObservableCollection<DonationModel> Donations
        {
            get => myDonations;
            set
            {
                myDonations = value;
                OnPropertyChanged("Donations");
                OnPropertyChanged("DonationsHeader");
                OnPropertyChanged("SelectedDonationsHeader");
                OnPropertyChanged("SelectedDonationsCountHeader");
                OnPropertyChanged("SelectedDonationsOfTotalHeader");
                OnPropertyChanged("DonationsValueHeader");
                OnPropertyChanged("DonationsTotalValueHeader");
            }
        }

        public List<string> DonationTypes
        {
            get => myDonationTypes;
            set
            {
                myDonationTypes = value;
                OnPropertyChanged("DonationTypes");
            }
        }

        /// <summary>
        /// Choosing a type label starts SetDonationsListAsync without waiting for it, so the setter
        /// returns before Donations is refilled.
        /// </summary>
        public string SelectedDonationType
        {
            get => mySelectedDonationType;
            set
            {
                mySelectedDonationType = value;
                OnPropertyChanged("SelectedDonationType");

                SetDonationsListAsync().ConfigureAwait(false);
            }
        }

        public int SelectedDonationTypeIndex
        {
            get => mySelectedDonationTypeIndex;
            set
            {
                mySelectedDonationTypeIndex = value;
                OnPropertyChanged("SelectedDonationTypeIndex");
            }
        }

        /// <summary>
        /// Null while GetSelectedDonations has not been assigned.
        /// </summary>
        private List<DonationModel> SelectedDonations => GetSelectedDonations?.Invoke();

        public DonationModel SelectedDonation
        {
            get => mySelectedDonation;
            set
            {
                mySelectedDonation = value;
                OnPropertyChanged("SelectedDonation");
                OnPropertyChanged("DonationsHeader");
                OnPropertyChanged("DonationsValueHeader");
            }
        }

        public int SelectedDonationIndex
        {
            get => mySelectedDonationIndex;
            set
            {
                mySelectedDonationIndex = value;
                OnPropertyChanged("SelectedDonationIndex");
            }
        }

        /// <summary>
        /// Each new value starts StartDonationSearchAsync without awaiting it, so the grid is
        /// rebuilt in the background after the setter returns.
        /// </summary>
        public string SearchDonationsText
        {
            get => mySearchDonationsText;
            set
            {
                mySearchDonationsText = value;
                OnPropertyChanged("SearchDonationsText");
                StartDonationSearchAsync(mySearchDonationsText);
            }
        }

        public Visibility DonorLoadingVisibility
        {
            get => myDonorLoadingVisibility;
            set
            {
                myDonorLoadingVisibility = value;
                OnPropertyChanged("DonorLoadingVisibility");
            }
        }

        public bool DonorLoadingIsEnabled
        {
            get => myDonorLoadingIsEnabled;
            set
            {
                myDonorLoadingIsEnabled = value;
                OnPropertyChanged("DonorLoadingIsEnabled");
            }
        }

        /// <summary>
        /// Raises a change notice for Age without changing any stored value, so bindings to Age
        /// re-read it.
        /// </summary>
        public void UpdateAge()
        {
            OnPropertyChanged("Age");
        }

        /// <summary>
        /// Follows the donor's FullIdentifier; the name setters below also raise Title, so the
        /// heading tracks name edits.
        /// </summary>
        public string Title => Donor?.FullIdentifier;
        public string NameFirst
        {
            get => Donor.NameFirst;
            set
            {
                Donor.NameFirst = value;
                OnPropertyChanged("NameFirst");
                OnPropertyChanged("Title");
            }
        }
        public string NameLast
        {
            get => Donor.NameLast;
            set
            {
                Donor.NameLast = value;
                OnPropertyChanged("NameLast");
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// A value that fails IsNumericOnly is dropped silently, so the donor keeps its previous
        /// phone number and no notice is raised.
        /// </summary>
        public string PhoneNumber1
        {
            get => Donor.Phone1;
            set
            {
                if (!value.IsNumericOnly())
                {
                    return;
                }

                Donor.Phone1 = value;
                OnPropertyChanged("PhoneNumber1");
            }
        }

        /// <summary>
        /// Same rule as PhoneNumber1: a value that fails IsNumericOnly is dropped and Phone2 keeps
        /// its old value.
        /// </summary>
        public string PhoneNumber2
        {
            get => Donor.Phone2;
            set
            {
                if (!value.IsNumericOnly())
                {
                    return;
                }

                Donor.Phone2 = value;
                OnPropertyChanged("PhoneNumber2");
            }
        }

        public string ImageSourceText
        {
            get => Donor?.ImageSource;
            set
            {
                Donor.ImageSource = value;
                OnPropertyChanged("ImageSourceText");
            }
        }

        public List<string> States
        {
            get => myStates;
            set
            {
                myStates = value;
                OnPropertyChanged("States");
            }
        }

        /// <summary>
        /// Reads and writes Donor.State directly; the choices come from States, which LoadStates
        /// fills.
        /// </summary>
        public string SelectedState
        {
            get => Donor.State;
            set
            {
                Donor.State = value;
                OnPropertyChanged("SelectedState");
            }
        }

        /// <summary>
        /// Recomputed by GetImageSource on every read; no setter here raises a notice for it.
        /// </summary>
        public string ClientImageSource { get => GetImageSource(); }

        /// <summary>
        /// Each command is created on first read and then reused. Updater wraps the handler, which
        /// ignores the command parameter, and the setter lets a caller swap in another command.
        /// </summary>
        public ICommand CmdAddDonation
        {
            get => myCmdAddDonation ?? (myCmdAddDonation = new Updater<object>(x => { ProcessCmdAddDonation(); }));
            set => myCmdAddDonation = value;
        }

        public ICommand CmdEditDonation
        {
            get => myCmdEditDonation ?? (myCmdEditDonation = new Updater<Object>(x => { ProcessCmdEditDonation(); }));
            set => myCmdEditDonation = value;
        }

        public ICommand CmdDeleteDonation
        {
            get => myCmdDeleteDonation ?? (myCmdDeleteDonation = new Updater<object>(x => { ProcessCmdDeleteDonations(); }));
            set => myCmdDeleteDonation = value;
        }

        #endregion PROPERTY ACCESS

        /// <summary>
        /// A donor with no positive ID has not been stored yet; SaveAsync uses this to choose
        /// between add and update.
        /// </summary>
        private bool IsNew => Donor.DonorID <= 0;

        /// <summary>
        /// Handed back to whoever opened the window. InitAsync creates it with the working donor
        /// and NO_CHANGE, and SaveAsync sets ADDED or UPDATED along with the saved donor.
        /// </summary>
        public IResult<DonorModel> Result { get; set; }

        /// <summary>
        /// Edits go to a new DonorModel built from theDonor, while theDonor itself is kept for
        /// comparison. InitAsync is started but not awaited, so loading carries on after the
        /// constructor returns.
        /// </summary>
        public DonorViewModel(Window theWindow, string theTitle, DonorModel theDonor)
            : base(theWindow, theTitle)
        {
            myOriginalDonor = theDonor;
            Donor = new DonorModel(theDonor);

            InitAsync();
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or catch its errors; any exception is
        /// caught here and passed to App.LogError with a user-facing message. Result is set up
        /// before the donations load, so it exists even if that load throws.
        /// </summary>
        private async void InitAsync()
        {
            try
            {
                SetDonorLoadingSpinner(true);

                Result = CommonFactory.Instance.CreateResultObject<DonorModel>();
                Result.Object = Donor;
                Result.Status = ResultStatus.NO_CHANGE;

                LoadStates();

                // Load Donations
                await LoadDonations();
            }
            catch (Exception ex)
            {
                const string Msg = "Oops, looks like we goofed up loading the donor window.\n\n" +
                                   "Error: {0}\n\n" +
                                   "Close the window and try that again.\n\n" +
                                   "If the problem persists, contact tech support.";

                string UserMsg = string.Format(Msg, ex.Message);
                App.LogError(ex, UserMsg, false);
                return;
            }
        }

        private void ProcessCmdAddDonation()
        {
            AddDonation();
        }

        public void ProcessCmdEditDonation()
        {
            EditDonation();
        }

        private void ProcessCmdDeleteDonations()
        {
            DeleteDonations();
        }

        /// <summary>
        /// Fills States with the names taken from App.States, in the same order, for the state
        /// picker.
        /// </summary>
        private void LoadStates()
        {
            States = App.States
                .Select(state => state.Name)
                .ToList();
        }

        /// <summary>
        /// Runs on the UI dispatcher because it clears and replaces bound collections. Unwrap turns
        /// the dispatcher's Task&lt;Task&gt; into one that finishes only when the inner async work
        /// does. A missing or new donor gets an empty cache without a controller call. Both paths
        /// then call LoadDonationTypes with SetInitialDonationsAndTypes, and they do so only after
        /// the cache is set, because the type counts come from it.
        /// </summary>
        private async Task LoadDonations()
        {
            SetDonorLoadingSpinner(true);

            await Application.Current.Dispatcher.InvokeAsync(
                new Func<Task>(async delegate
                {
                    if (Donations != null && Donations.Any())
                    {
                        Donations.Clear();
                    }

                    if (Donor == null || Donor.DonorID <= 0)
                    {
                        // Don't bother loading donations for a missing or new donor.
                        myDonationsCache = new List<DonationModel>();
                        await LoadDonationTypes(SetInitialDonationsAndTypes);
                        return;
                    }

                    // ConfigureAwait(false) lets the rest of this delegate resume off the UI
                    // thread; LoadDonationTypes sends its own work back through the dispatcher.
                    myDonationsCache = await DonorController.Instance.GetDonationsAsync(Donor.DonorID).ConfigureAwait(false);

                    // Load up the donation Types list
                    await LoadDonationTypes(SetInitialDonationsAndTypes);
                })).Task.Unwrap();
        }

        /// <summary>
        /// Builds the labels for the type picker: the ALL label with the full cache count first,
        /// then one label per type with its count from GetDonationTypeDescriptionWithCount.
        /// DonationTypes is set before theCallback runs, because the selection the callback makes
        /// has to match one of these labels.
        /// </summary>
        private async Task LoadDonationTypes(Action theCallback)
        {
            await Application.Current.Dispatcher.InvokeAsync(
                new Func<Task>(async delegate
                {
                    // First donation type is always "All"
                    List<string> donationTypes = new List<string>();

                    myDonationTypeCache = await SystemDataController.Instance.GetAllDonationTypesAsync();

                    // myDonationsCache must already be set; its count goes into the ALL label.
                    donationTypes.Add($"{Common.Constants.ALL} ({myDonationsCache.Count})");
                    foreach (DonationTypeModel donationType in myDonationTypeCache)
                    {
                        donationTypes.Add(GetDonationTypeDescriptionWithCount(donationType));
                    }

                    DonationTypes = donationTypes;
                    theCallback.Invoke();
                    SetDonorLoadingSpinner(false);
                })).Task.Unwrap();
        }

        /// <summary>
        /// Calls the dispatcher synchronously, so it can be used from background continuations and
        /// the flags are set before the caller goes on. Hidden, rather than Collapsed, keeps the
        /// spinner's layout space when it is off.
        /// </summary>
        private void SetDonorLoadingSpinner(bool theIsVisible)
        {
            Application.Current.Dispatcher.Invoke(
                () =>
                {
                    DonorLoadingVisibility = theIsVisible ? Visibility.Visible : Visibility.Hidden;
                    DonorLoadingIsEnabled = theIsVisible;
                });
        }

        /// <summary>
        /// The type is chosen first so that SetDonationsList filters by it.
        /// </summary>
        private void SetInitialDonationsAndTypes()
        {
            SetSelectedDonationType();
            SetDonationsList();
            SetDonorLoadingSpinner(false);
        }

        /// <summary>
        /// With no type given and fewer than 100 cached donations, the ALL label is chosen.
        /// Otherwise GetDonationTypeDefault(100, 1) picks the first type holding 1 to 100 donations
        /// and raises that limit by 50 on each pass. Example: 250 donations split 180 and 70, in
        /// that type order, selects the 70 type on the first pass.
        /// </summary>
        private void SetSelectedDonationType(string theDonationType = "")
        {
            // If there are less than 100 donations in total, select all.
            if (string.IsNullOrEmpty(theDonationType) && myDonationsCache.Count < 100)
            {
                SelectedDonationType = $"{Common.Constants.ALL} ({myDonationsCache.Count})";
                SelectedDonationIndex = 0;
                return;
            }

            theDonationType = string.IsNullOrEmpty(theDonationType) ? GetDonationTypeDefault(100, 1) : theDonationType;
            SelectedDonationType = theDonationType;
            SelectedDonationIndex = GetIndexOfDonationType(theDonationType);
        }

        /// <summary>
        /// Sets Donations to null first, so the grid empties and the headers fall to zero while
        /// GetDonationsAsync filters on a pool thread.
        /// </summary>
        private async Task SetDonationsListAsync()
        {
            SetDonorLoadingSpinner(true);
            Donations = null;

            Donations = await GetDonationsAsync().ConfigureAwait(false);

            SetDonorLoadingSpinner(false);
        }

        /// <summary>
        /// The synchronous path, used at the initial load and after an edit. It filters with the
        /// current SelectedDonationType on the caller's thread.
        /// </summary>
        private void SetDonationsList()
        {
            Donations = new ObservableCollection<DonationModel>(GetDonations());
        }

        /// <summary>
        /// Filters and sorts on a thread-pool task and wraps the result in a new collection.
        /// </summary>
        private async Task<ObservableCollection<DonationModel>> GetDonationsAsync()
        {
            return new ObservableCollection<DonationModel>(await Task.Factory.StartNew(() => GetDonations()));
        }

        private int GetIndexOfDonationType(string theDonationType)
        {
            return DonationTypes.IndexOf(theDonationType);
        }

        /// <summary>
        /// List indexing throws ArgumentOutOfRangeException for an index outside DonationTypes.
        /// </summary>
        private string GetDonationTypeOfIndex(int theDonationTypeIndex)
        {
            return DonationTypes[theDonationTypeIndex];
        }

        /// <summary>
        /// Newest donations first, with equal dates ordered by higher DonationTypeID. An empty
        /// argument means the current SelectedDonationType. ToList always returns a new list, even
        /// when the filter hands back the cache itself.
        /// </summary>
        private List<DonationModel> GetDonations(string theSelectedDonationType = "")
        {
            return GetFilteredDonations(theSelectedDonationType)
                .OrderByDescending(x => x.DonationDate)
                .ThenByDescending(x => x.DonationTypeID)
                .ToList();
        }

        /// <summary>
        /// Type labels end with a count in brackets, so the text before the first "(" is trimmed to
        /// recover the FullDescription; for example, "Gift (3)" gives "Gift". The ALL label returns
        /// the cache list itself, and matching against the description uses exact, case-sensitive
        /// Equals.
        /// </summary>
        private List<DonationModel> GetFilteredDonations(string theSelectedDonationType = "")
        {
            // All
            theSelectedDonationType = string.IsNullOrEmpty(theSelectedDonationType) ? SelectedDonationType : theSelectedDonationType;
            if (theSelectedDonationType.StartsWith($"{Common.Constants.ALL} ("))
            {
                return myDonationsCache;
            }

            int idx = theSelectedDonationType.IndexOf("(");
            string descWoutCount = theSelectedDonationType.Substring(0, idx).Trim();

            // Get selected Donation type donations
            return myDonationsCache.Where(x => x.FullDescription.Equals(descWoutCount)).ToList();
        }

        /// <summary>
        /// Walks the types in cache order and returns the label of the first one with a count from
        /// 1 to theMaxCount. When a type does not fit and theDonationTypeCount has reached the
        /// cache size, it returns the type whose Description and SubDescription are both General,
        /// and First throws if there is none. If the loop ends without a result, it calls itself
        /// with the limit raised by 50 and the pass count raised by 1. Example: 130 donations in
        /// one type fail at 100 and are returned on the second pass, at 150.
        /// </summary>
        private string GetDonationTypeDefault(int theMaxCount, int theDonationTypeCount)
        {
            foreach (DonationTypeModel donationType in myDonationTypeCache)
            {
                int Count = GetDonationTypeCount(donationType.FullDescription);
                if (Count > 0 && Count <= theMaxCount)
                {
                    // Return the first donation type with a count <= than count allowed
                    return GetDonationTypeDescriptionWithCount(donationType);
                }

                // When we've searched through all the items, just return General
                if (theDonationTypeCount >= myDonationsCache.Count)
                {
                    DonationTypeModel generalDonationType = myDonationTypeCache.First(x =>
                        x.Description.Equals("General", StringComparison.OrdinalIgnoreCase) &&
                        x.SubDescription.Equals("General", StringComparison.OrdinalIgnoreCase));
                    return GetDonationTypeDescriptionWithCount(generalDonationType);
                }
            }

            // Increment the Default count by 50 and try again
            return GetDonationTypeDefault(theMaxCount + 50, ++theDonationTypeCount);
        }

        /// <summary>
        /// Uses the same label format as LoadDonationTypes, so a default chosen through it matches
        /// an entry that IndexOf can find in DonationTypes.
        /// </summary>
        private string GetDonationTypeDescriptionWithCount(DonationTypeModel theDonationType)
        {
            return $"{theDonationType.FullDescription} ({GetDonationTypeCount(theDonationType.FullDescription)})";
        }

        /// <summary>
        /// A donor with no image gets the relative default user image path; otherwise the stored
        /// ImageSource is appended to App.DonorImageSourceURLBase.
        /// </summary>
        private string GetImageSource()
        {
            if (string.IsNullOrEmpty(Donor?.ImageSource))
            {
                return "../Images/user.png";
            }

            return App.DonorImageSourceURLBase + Donor.ImageSource;
        }

        /// <summary>
        /// Counts cached donations whose FullDescription matches, ignoring case (ordinal
        /// comparison).
        /// </summary>
        private int GetDonationTypeCount(string theDonationType)
        {
            var donationsOfType = myDonationsCache.Where(x => x.FullDescription.Equals(theDonationType, StringComparison.OrdinalIgnoreCase));
            return donationsOfType?.Count() ?? 0;
        }

        /// <summary>
        /// Asks the user only when the chosen type would show more than 500 donations. Answering No
        /// returns false, and every other case returns true.
        /// </summary>
        private bool ConfirmSelectedDonationType(int theSelectedDonationTypeIndex)
        {
            return ConfirmSelectedDonationType(GetDonationTypeOfIndex(theSelectedDonationTypeIndex));
        }

        private bool ConfirmSelectedDonationType(string theSelectedDonationType)
        {
            if (GetDonations(theSelectedDonationType).Count > 500)
            {
                const string Message = "The selected donation type has over 500 donations.\n\n" +
                                       "This could take longer to load. Are you sure you want to continue?";

                if (App.ShowMessageBox("Confirm Selection", Message, MessageBoxImage.Question, MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return false;
                }
            }

            return true;
        }

        private void AddDonation()
        {
            // Create a new Donation object
            DateTime Now = DateTime.Now;
            // Both dates come from a single DateTime.Now read, so they are equal.
            DonationModel newDonation = new DonationModel { DonationDate = Now, CreateDate = Now };

            // Bring up the Donation window, passing in the Donor and new Donation objects and a callback method on the Donor (this) for when the window closes.
            App.ShowPopup(Views.DONATION,
                          new Tuple<DonorModel, DonationModel>(myDonor, newDonation),
                          EditDonationResult);
        }

        /// <summary>
        /// Does nothing when no row is selected. The selected donation object itself goes to the
        /// popup, not a copy made here.
        /// </summary>
        private void EditDonation()
        {
            if (SelectedDonation == null)
            {
                return;
            }

            App.ShowPopup(Views.DONATION,
                          new Tuple<DonorModel, DonationModel>(myDonor, SelectedDonation),
                          EditDonationResult);
        }

        /// <summary>
        /// Starts DeleteDonationsAsync without awaiting it, so the command returns before the
        /// delete finishes.
        /// </summary>
        private void DeleteDonations()
        {
            DeleteDonationsAsync();
        }

        /// <summary>
        /// Steps run in order: confirm, write the audit note, call the controller, check its
        /// result, then update the local lists. The cache and grid change only if the controller's
        /// result passes DonationDeletedSuccessfully.
        /// </summary>
        private async Task DeleteDonationsAsync()
        {
            List<DonationModel> selectedDonations = SelectedDonations;
            if (selectedDonations.Count <= 0)
            {
                return;
            }

            // Confirm Delete
            if (!DeleteDonationsConfirmed(selectedDonations))
            {
                return;
            }

            // The audit entry is written before the delete runs, so it is recorded even when the
            // delete then fails.
            LogDeletions(selectedDonations);

            // Perform Delete
            List<DonationModel> deletedDonations = await DonorController.Instance.DeleteDonationsAsync(selectedDonations).ConfigureAwait(false);

            if (!DonationDeletedSuccessfully(deletedDonations))
            {
                return;
            }

            // Refresh list
            UpdateWithDeletedDonation(selectedDonations);
        }

        /// <summary>
        /// Chooses singular or plural wording by count; the one-item text shows SelectedDonation's
        /// FullDescription. Only a Yes answer returns true.
        /// </summary>
        private bool DeleteDonationsConfirmed(List<DonationModel> theSelectedDonations)
        {
            string Caption;
            string Msg;
            if (theSelectedDonations.Count == 1)
            {
                Caption = "Deleting Donation!";
                Msg = $"The following Donation will be permanently deleted:\n\n\t{SelectedDonation.FullDescription}\n\n" +
                      $"This cannot be undone. Do you wish to proceed?";
            }
            else
            {
                Caption = "Deleting Donations!";
                Msg = $"{theSelectedDonations.Count} selected Donations will be permanently deleted.\n\n" +
                      $"This cannot be undone. Do you wish to proceed?";
            }

            return App.ShowMessageBox(Caption, Msg, MessageBoxImage.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        private void LogDeletions(List<DonationModel> theSelectedDonations)
        {
            StringBuilder DeleteItems = new StringBuilder();
            DeleteItems.Append("Donation(s) being deleted: ");
            foreach (DonationModel donation in theSelectedDonations)
            {
                DeleteItems.Append("[" + donation.FullDescription + "] ");
            }

            // Add an entry to the audit log mentioning which Donations are being deleted.
            App.AddAuditEntry("Donation's Being DELETED", DeleteItems.ToString());
        }

        /// <summary>
        /// Success means a non-null list in which every entry is null; an empty list also passes,
        /// because All returns true when there are no elements. A null list, or any non-null entry,
        /// shows an error box and returns false.
        /// </summary>
        private bool DonationDeletedSuccessfully(List<DonationModel> theDeletedDonations)
        {
            if (theDeletedDonations != null &&
                theDeletedDonations.All(x => x == null))
            {
                return true;
            }

            const string Message = "That delete request didn't quite work.\n\n" +
                                   "Try that again.\n\n" +
                                   "If the problem persists, check the application error logs and contact tech support";

            App.ShowMessageBox("Oops, something happened", Message, MessageBoxImage.Error, MessageBoxButton.OK);
            return false;
        }

        /// <summary>
        /// Runs on the dispatcher because it changes the bound collection. Each deleted donation is
        /// removed by DonationID from both the cache and the grid, with an audit entry for each. An
        /// ID missing from either list makes First throw, and the outer catch then logs the error
        /// and shows a message. The grid index moves back by the number deleted, with a floor of 0:
        /// index 5 with 2 deleted becomes 3.
        /// </summary>
        private void UpdateWithDeletedDonation(List<DonationModel> theDeletedDonations)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(
                    () =>
                    {
                        int CurrentIndex = SelectedDonationIndex;
                        foreach (DonationModel delDonation in theDeletedDonations)
                        {
                            // Add an entry to the audit log mentioning which Donation was deleted.
                            App.AddAuditEntry("Donation DELETED", delDonation.ToString(), "No Data");
                            myDonationsCache.Remove(myDonationsCache.First(x => x.DonationID == delDonation.DonationID));
                            Donations.Remove(myDonations.First(x => x.DonationID == delDonation.DonationID));
                        }

                        SelectedDonation = null;
                        SelectedDonationIndex = -theDeletedDonations.Count;

                        try
                        {
                            SelectedDonationIndex = CurrentIndex - theDeletedDonations.Count < 0 ? 0 : CurrentIndex - theDeletedDonations.Count;
                        }
                        catch
                        {
                            SelectedDonationIndex = 0;
                        }
                    });
            }
            catch (Exception ex)
            {
                string ErrorMsg = $"Error updating Donations with deleted Donations (count: {theDeletedDonations.Count}).";
                App.LogError(ex, ErrorMsg, false);

                const string Message = "An error occurred refreshing the Donations grid.\n\n" +
                                       "No action necessary is necessary at this time (check the application error logs for details).\n\n" +
                                       "If the problem persists, contact tech support";

                App.ShowMessageBox("Oops, something went wrong", Message, MessageBoxImage.Information, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Callback from the donation popup. The sender must be an IResult&lt;DonationModel&gt;;
        /// any other sender, or a NO_CHANGE status, leaves both lists untouched.
        /// </summary>
        private void EditDonationResult(object theSender, EventArgs theArgs)
        {
            IResult<DonationModel> result = theSender as IResult<DonationModel>;
            if (result == null || result.Status.Equals(ResultStatus.NO_CHANGE))
            {
                return;
            }

            UpdateDonations(result.Object);
        }

        /// <summary>
        /// A cached donation with the same DonationID is replaced, otherwise the donation is added.
        /// Donations is then rebuilt under the current type filter, so sorting and headers are
        /// recomputed. The saved row position is reapplied to the new sorted list, so it may point
        /// at a different donation than before.
        /// </summary>
        private void UpdateDonations(DonationModel theIncomingDonation)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(
                () =>
                {
                    // Save off the index
                    int CurrentIndex = SelectedDonationIndex;

                    if (myDonationsCache.Any(x => x.DonationID == theIncomingDonation.DonationID))
                    {
                        // Existing Donation, remove it so we can add again
                        myDonationsCache.Remove(myDonationsCache.First(x => x.DonationID == theIncomingDonation.DonationID));
                    }

                    // Update shared list
                    myDonationsCache.Add(theIncomingDonation);

                    SetDonationsList();

                    SelectedDonation = null;
                    SelectedDonationIndex = -1;
                    SelectedDonationIndex = CurrentIndex;
                });
            }
            catch (Exception ex)
            {
                string ErrorMsg = $"Error updating donations with new donation {theIncomingDonation.DonationID}.";
                App.LogError(ex, ErrorMsg, false);

                const string Message = "An error occurred refreshing the donations.\n\n" +
                                       "No action necessary at this time (check the application error logs for details).\n\n" +
                                       "If the problem persists, contact tech support";

                App.ShowMessageBox("Oops, something went wrong", Message, MessageBoxImage.Information, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Returns at once while IsBusy is set, and stops before any controller call if validation
        /// fails. A new donor is added and an existing one updated. Result, the audit entry and
        /// theCallback are touched only when IsSaved accepts the returned donor. The finally block
        /// hides the spinner on every path, including the early returns.
        /// </summary>
        public async Task SaveAsync(Action theCallback)
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                SetDonorLoadingSpinner(true);

                if (!RequiredFieldsValidated())
                {
                    SetDonorLoadingSpinner(false);
                    return;
                }

                DonorModel savedDonor = IsNew ? await DonorController.Instance.AddDonorAsync(Donor).ConfigureAwait(false) : await DonorController.Instance.UpdateDonorAsync(Donor).ConfigureAwait(false);
                if (!IsSaved(savedDonor))
                {
                    return;
                }

                Result.Status = IsNew ? ResultStatus.ADDED : ResultStatus.UPDATED;

                App.AddAuditEntry($"Donor {Result.Status}", myOriginalDonor.ToString(), savedDonor.ToString());
                Result.Object = savedDonor;
                theCallback?.Invoke();
            }
            finally
            {
                SetDonorLoadingSpinner(false);
            }
        }

        /// <summary>
        /// Passes when both first and last name are non-empty; otherwise it lists the required
        /// fields to the user and returns false.
        /// </summary>
        private bool RequiredFieldsValidated()
        {
            if (Donor == null ||
                (!string.IsNullOrEmpty(Donor.NameFirst) && !string.IsNullOrEmpty(Donor.NameLast)))
            {
                return true;
            }

            const string Message = "Oops, it looks like one or more of the following fields are missing data.\n\n" +
                                   "\t- First Name\n" +
                                   "\t- Last Name\n\n" +
                                   "Donor not saved.";
            App.ShowMessageBox("Required Data Missing", Message, MessageBoxImage.Information, MessageBoxButton.OK);
            return false;
        }

        /// <summary>
        /// A save counts only when the donor comes back non-null with a positive DonorID. The
        /// failure message names the working copy's FullIdentifier, not the returned object.
        /// </summary>
        private bool IsSaved(DonorModel theDonor)
        {
            if (theDonor != null &&
                theDonor.DonorID > 0)
            {
                return true;
            }

            const string Msg = "For some reason the donor did not save properly for\n\n" +
                               "{0}.\n\n" +
                               "Please try that again.\n\n" +
                               "If the problem persists, check the application error logs and contact tech support.";

            App.ShowMessageBox("Oops, that's not right.", string.Format(Msg, Donor.FullIdentifier),
                               MessageBoxImage.Error, MessageBoxButton.OK);
            return false;
        }

        /// <summary>
        /// Returns true when the window may close: either nothing has changed, or the user answered
        /// Yes to discarding the changes.
        /// </summary>
        public bool ConfirmCloseWithChanges()
        {
            if (!HasChanges)
            {
                return true;
            }

            const string Msg = "Oops, it looks like there are unsaved changes. " +
                               "Are you sure you want to close the window?\n\n" +
                               "All changes will be lost.";

            return App.ShowMessageBox("Close Without Saving?", Msg, MessageBoxImage.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Empty or whitespace text, or text containing the "Search..." placeholder, shows the
        /// whole cache. Any other text is lowercased and trimmed and passed to
        /// DonationsSearchHelper. Results are sorted newest first, with equal dates ordered by
        /// higher DonationID, and the search covers the whole cache regardless of the selected
        /// donation type.
        /// </summary>
        private async Task StartDonationSearchAsync(string theSearchText)
        {
            SetDonorLoadingSpinner(true);
            await Task.Factory.StartNew(
                () =>
                {
                    // Falls back to the property and then to an empty string, so the Trim below
                    // never receives null.
                    theSearchText = string.IsNullOrEmpty(theSearchText) ? SearchDonationsText : theSearchText;
                    theSearchText = theSearchText ?? string.Empty;

                    if (string.IsNullOrEmpty(theSearchText.Trim()) ||
                        theSearchText.Contains("Search..."))
                    {
                        Donations = new ObservableCollection<DonationModel>(myDonationsCache
                            .OrderByDescending(x => x.DonationDate)
                            .ThenByDescending(x => x.DonationID));

                        return;
                    }

                    string searchText = theSearchText.ToLower().Trim();
                    // The filtered result is assigned through the dispatcher because Donations is
                    // bound to the view.
                    Application.Current.Dispatcher.Invoke(
                        () =>
                        {
                            Donations = new ObservableCollection<DonationModel>(DonationsSearchHelper.GetSearchResults(myDonationsCache, searchText)
                                .OrderByDescending(x => x.DonationDate)
                                .ThenByDescending(x => x.DonationID)
                                .ToList());
                        });
                }).ConfigureAwait(false);
            SetDonorLoadingSpinner(false);
        }
    }
}
