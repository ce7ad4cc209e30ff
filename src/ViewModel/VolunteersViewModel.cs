/*
 * Backs a WPF window for managing volunteers. It loads every volunteer from VolunteerController
 * into a cache, shows sorted and search-filtered copies of them, and loads the time clock entries
 * of whichever volunteer is selected. It adds, edits and deletes volunteers through popups,
 * confirmations and audit entries. The view supplies callbacks for its multi-selections, the
 * password box, the item to select and closing. Loads and searches run off the UI thread, so they
 * drop their own results when the selected volunteer or search text has changed in the meantime.
 * Shared UI state is changed through Application.Current.Dispatcher.
 */
using WelnoVo.Common;
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Enums;
using WelnoVo.Common.ExtensionMethods;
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
using static System.DateTime;

namespace WelnoVo.ViewModel
{
    //======================================================================
    public class VolunteersViewModel : BaseViewModel
    {
        /// <summary>
        /// If Volunteers is null, the nullable count interpolates as empty and the header reads
        /// "Volunteers ()".
        /// </summary>
        public string VolunteersHeader => $"Volunteers ({Volunteers?.Count})";
        public string SelectedVolunteerHeader => SelectedVolunteer?.FullVolunteerIdentifier ?? "No Volunteer Selected";
        /// <summary>
        /// The count switches to the view's selected entries when SelectedTotalsOnlyChecked is set;
        /// see GetTimeClockEntryCount.
        /// </summary>
        public string TimeClockEntriesHeader => $"Entries ({GetTimeClockEntryCount()})";
        /// <summary>
        /// This is recomputed on every read from myTimeClockEntriesCache, so it only changes on
        /// screen when a change is raised for it.
        /// </summary>
        public string TotalVolunteerHours => GetVolunteerDaysHoursWorkedFormatted();

        /// <summary>
        /// The view sets these delegates; the view model calls them to read its grid selections and
        /// password box and to raise its events. Most calls use ?.Invoke, so a missing delegate
        /// yields null rather than an exception.
        /// </summary>
        public EventHandler OnClose = null;
        public Func<List<VolunteerModel>> GetSelectedVolunteers;
        public Func<List<VolunteerTimeClockModel>> GetSelectedTimeClockEntries;
        /// <summary>
        /// The password value lives in the view and is only read and written through these two
        /// delegates; the view model keeps no copy.
        /// </summary>
        public Func<string> GetPassword;
        public Action<string> SetPassword; 
        /// <summary>
        /// Raised after each search with a Tuple of the first listed volunteer and index 0 as the
        /// sender, so the view can select that row.
        /// </summary>
        public EventHandler OnSetSelectedItem;

        //--------------------------------------
        #region // ATTRIBUTES / PROPERTIES

        bool mySelectedTotalsOnlyChecked = false;
        /// <summary>
        /// Toggling this switches the entry count and hour totals between all loaded entries and
        /// only the entries selected in the view.
        /// </summary>
        public bool SelectedTotalsOnlyChecked
        {
            get => mySelectedTotalsOnlyChecked;
            set
            {
                mySelectedTotalsOnlyChecked = value;
                OnPropertyChanged(propertyName: nameof(TimeClockEntriesHeader));
                OnPropertyChanged(propertyName: nameof(SelectedTotalsOnlyChecked));
                OnPropertyChanged(propertyName: nameof(TotalVolunteerHours));
            }
        }

        string mySearchText = null;
        public string SearchText
        {
            get => mySearchText;
            set
            {
                // Null is stored as an empty string. Every assignment starts a new background
                // search, including one that leaves the text the same.
                mySearchText = value ?? string.Empty;
                OnPropertyChanged();
                SearchVolunteers();
            }
        }

        /// <summary>
        /// The volunteers as loaded from the controller, or as merged in after a popup result. The
        /// displayed Volunteers list is rebuilt from this cache on each search.
        /// </summary>
        List<VolunteerModel> myOriginalVolunteersCache = null;
        ObservableCollection<VolunteerModel> myVolunteers = null;
        public ObservableCollection<VolunteerModel> Volunteers 
        {
            get => myVolunteers;
            set
            {
                myVolunteers = value;
                OnPropertyChanged(propertyName: nameof(Volunteers));
                // The "IsAdminStatus" name is raised as a plain string because no property of that
                // name is declared in this class.
                OnPropertyChanged(propertyName: "IsAdminStatus");
                OnPropertyChanged(propertyName: nameof(VolunteersHeader));
                OnPropertyChanged(propertyName: nameof(TimeClockEntriesHeader));
            }
        }

        VolunteerModel mySelectedVolunteer = null;
        /// <summary>
        /// The setter only stores the value and shows the detail spinner. The notifications,
        /// password placeholder and time clock load happen in UpdateSelectedVolunteerAsync, which
        /// is started without being awaited.
        /// </summary>
        public VolunteerModel SelectedVolunteer 
        {
            get => mySelectedVolunteer;
            set
            {
                mySelectedVolunteer = value;
                SetVolunteerLoadingSpinner(true);
                ProcessSelectedVolunteer(value);
            }
        }

        int mySelectedVolunteerIndex = 0;
        public int SelectedVolunteerIndex
        {
            get => mySelectedVolunteerIndex;
            set
            {
                mySelectedVolunteerIndex = value;
                OnPropertyChanged(propertyName: nameof(SelectedVolunteerIndex));
            }
        }

        /// <summary>
        /// Asks the view for its current multi-selection on each read; deletion works on this list
        /// rather than on SelectedVolunteer alone.
        /// </summary>
        List<VolunteerModel> SelectedVolunteers => GetSelectedVolunteers?.Invoke();

        //----------
        IList<VolunteerTimeClockModel> myTimeClockEntriesCache = null;
        /// <summary>
        /// myTimeClockEntriesCache holds the selected volunteer's entries as fetched.
        /// TimeClockEntries is a sorted copy of it for display.
        /// </summary>
        ObservableCollection<VolunteerTimeClockModel> myTimeClockEntries = null;
        public ObservableCollection<VolunteerTimeClockModel> TimeClockEntries
        {
            get => myTimeClockEntries;
            set 
            {
                myTimeClockEntries = value;
                OnPropertyChanged(propertyName: nameof(TimeClockEntries));
                OnPropertyChanged(propertyName: nameof(TimeClockEntriesHeader));
                OnPropertyChanged(propertyName: nameof(TotalVolunteerHours));
            }
        }

        VolunteerTimeClockModel mySelectedTimeClockEntry = null;
        public VolunteerTimeClockModel SelectedTimeClockEntry
        {
            get => mySelectedTimeClockEntry;
            set
            {
                mySelectedTimeClockEntry = value;
                OnPropertyChanged(propertyName: nameof(SelectedTimeClockEntry));
            }
        }

        int mySelectedTimeClockEntryIndex = 0;
        public int SelectedTimeClockEntryIndex
        {
            get => mySelectedTimeClockEntryIndex;
            set
            {
                mySelectedTimeClockEntryIndex = value;
                OnPropertyChanged(propertyName: nameof(SelectedTimeClockEntryIndex));
            }
        }

        /// <summary>
        /// Computed on each read, so SelectedImageSourceText raises a change for it whenever the
        /// image name changes.
        /// </summary>
        public string SelectedVolunteerImageSource => GetImageSource();
        public string SelectedImageSourceText 
        { 
            get => SelectedVolunteer?.ImageSource; 
            set
            { 
                SelectedVolunteer.ImageSource = value;
                OnPropertyChanged(nameof(SelectedImageSourceText));
                OnPropertyChanged(nameof(SelectedVolunteerImageSource));
            }
        }

        public bool VolunteerFieldsEnabled => SelectedVolunteer != null;

        public string SelectedState 
        {
            get => SelectedVolunteer.State;
            set
            {        
                SelectedVolunteer.State = value;
                OnPropertyChanged("State");
            }
        }

        /// <summary>
        /// The format gets the age and a second value from GetAgeDisplayFormatted. A birthdate in
        /// the future shows as empty text, and no selection gives null.
        /// </summary>
        public string Age => SelectedVolunteer?.Birthdate.GetAgeDisplayFormatted(displayFormat: "{0} years old{1}", futureDateText: string.Empty);

        public int VolunteerID
        {
            // Reads 0 when nothing is selected, and writes are ignored in that case.
            get => SelectedVolunteer?.VolunteerID ?? 0;
            set 
            {
                if (SelectedVolunteer == null)
                    return;

                SelectedVolunteer.VolunteerID = value;
                OnPropertyChanged();
            } 
        }

        public string SelectedVolunteerPassword
        {
            // The getter goes through the view's GetPassword delegate. The setter is skipped when
            // nothing is selected, so SetPassword is never called without a volunteer.
            get => GetPassword?.Invoke();
            set
            {
                if (SelectedVolunteer == null)
                    return;

                SetPassword?.Invoke(value);
                OnPropertyChanged("SelectedVolunteerPin");
                // Validation runs after the value reaches the view. A wrong length returns false
                // silently; only non-alphanumeric text shows a message and clears the box.
                ValidatePassword();
            } 
        }

        public string SelectedVolunteerUsername 
        {
            get => SelectedVolunteer?.Username;
            set
            {
                if (SelectedVolunteer == null)
                    return;

                SelectedVolunteer.Username = value;
                OnPropertyChanged(nameof(SelectedVolunteerUsername));
                // ValidateUsername is started without being awaited, so the "in use" check can
                // finish after the setter has returned.
                ValidateUsername();
            }
        }

        public bool SelectedVolunteerIsPaidWorker 
        {
            get => SelectedVolunteer?.IsPaidWorker ?? false;
            set
            {
                if (SelectedVolunteer == null)
                    return;

                SelectedVolunteer.IsPaidWorker = value;
                OnPropertyChanged(nameof(SelectedVolunteerIsPaidWorker));
            }
        }

        Visibility myVolunteersLoadingVisibility = Visibility.Hidden;
        /// <summary>
        /// The list spinner and the detail spinner each have a visibility and an enabled flag,
        /// which the two Set…LoadingSpinner methods always change together.
        /// </summary>
        public Visibility VolunteersLoadingVisibility
        {
            get { return myVolunteersLoadingVisibility; }
            set
            {
                myVolunteersLoadingVisibility = value;
                OnPropertyChanged(propertyName: nameof(VolunteersLoadingVisibility));
            }
        }

        bool myVolunteersLoadingIsEnabled = false;
        public bool VolunteersLoadingIsEnabled
        {
            get { return myVolunteersLoadingIsEnabled; }
            set
            {
                myVolunteersLoadingIsEnabled = value;
                OnPropertyChanged(propertyName: nameof(VolunteersLoadingIsEnabled));
            }
        }

        Visibility myVolunteerLoadingVisibility = Visibility.Hidden;
        public Visibility VolunteerLoadingVisibility
        {
            get { return myVolunteerLoadingVisibility; }
            set
            {
                myVolunteerLoadingVisibility = value;
                OnPropertyChanged(propertyName: nameof(VolunteerLoadingVisibility));
            }
        }

        bool myVolunteerLoadingIsEnabled = false;
        public bool VolunteerLoadingIsEnabled
        {
            get { return myVolunteerLoadingIsEnabled; }
            set
            {
                myVolunteerLoadingIsEnabled = value;
                OnPropertyChanged(propertyName: nameof(VolunteerLoadingIsEnabled));
            }
        }

        #endregion ============================================================
        //--------------------------------------
        #region // COMMAND PROPERTIES

        ICommand myCmdAddVolunteer = null;
        public ICommand CmdAddVolunteer
        {
            // Each command is created on first read and reused afterwards; the setter lets another
            // ICommand replace it.
            get => myCmdAddVolunteer ?? (myCmdAddVolunteer = new Updater<object>(x => ProcessCmdAddVolunteer()));
            set => myCmdAddVolunteer = value;
        }

        ICommand myCmdEditVolunteer = null;
        public ICommand CmdEditVolunteer
        {
            get => myCmdEditVolunteer ?? (myCmdEditVolunteer = new Updater<object>(x => ProcessCmdEditVolunteer()));
            set => myCmdEditVolunteer = value;
        }

        ICommand myCmdDeleteVolunteer = null;
        public ICommand CmdDeleteVolunteer
        {
            get => myCmdDeleteVolunteer ?? (myCmdDeleteVolunteer = new Updater<object>(x => ProcessCmdDeleteVolunteers()));
            set => myCmdDeleteVolunteer = value;
        }

        /// <summary>
        /// Only a selected volunteer that has not been saved yet (VolunteerID 0 or less) can have
        /// the password entered directly.
        /// </summary>
        public bool PasswordEnabled => (VolunteerFieldsEnabled && SelectedVolunteer.VolunteerID <= 0);
        /// <summary>
        /// This is the inverse of PasswordEnabled, so it is also true when no volunteer is
        /// selected.
        /// </summary>
        public bool UpdatePasswordEnabled => !PasswordEnabled;

        ICommand myCmdRefreshVolunteers = null;
        public ICommand CmdRefreshVolunteers
        {
            get => myCmdRefreshVolunteers ?? (myCmdRefreshVolunteers = new Updater<object>(x => ProcessCmdRefreshVolunteers()));
            set => myCmdRefreshVolunteers = value;
        }

        ICommand myCmdClearSearchText = null;
        public ICommand CmdClearSearchText
        {
            get => myCmdClearSearchText ?? (myCmdClearSearchText = new Updater<object>(x => ProcessCmdClearSearchText()));
            set => myCmdClearSearchText = value;
        }

        ICommand myCmdClose = null;
        public ICommand CmdClose
        {
            get => myCmdClose ?? (myCmdClose = new Updater<object>(x => ProcessCmdClose()));
            set => myCmdClose = value;
        }

        #endregion ======================================================================
        //--------------------------------------
        #region // CONSTRUCTORS

        public VolunteersViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle)
        {
            // Loading starts from the constructor and is not awaited, so the window can appear
            // before Volunteers is filled.
            Init();
        }
        #endregion============================================================
        //--------------------------------------
        #region // INITS

        void Init()
        {
            LoadVolunteersAsync();
        }

        /// <summary>
        /// Runs from the constructor and the refresh command. ConfigureAwait(false) means the code
        /// after the fetch may run off the UI thread, which is why the spinner methods marshal to
        /// the dispatcher.
        /// </summary>
        async Task LoadVolunteersAsync()
        {
            SetVolunteersLoadingSpinner(true);

            // Clearing the list first raises changes so the headers and grid empty out while the
            // fetch is in progress.
            Volunteers = null;
            myOriginalVolunteersCache = await VolunteerController.Instance.GetAllVolunteersAsync().ConfigureAwait(false);
            // This runs before the display copies are made, so the copies get null instead of
            // DateTime.MinValue birthdates.
            SetDefaultDates();
            Volunteers = new ObservableCollection<VolunteerModel>(GetVolunteersFromCache());

            // Resets the grid to the first row after every reload.
            SelectedVolunteerIndex = 0;

            SetVolunteersLoadingSpinner(false);

            // The detail spinner is also hidden when the list is empty, because no volunteer is
            // selected afterwards.
            if (!Volunteers.Any())
                SetVolunteerLoadingSpinner(false);
        }
        async Task LoadTimeClockEntries()
        {
            // Volunteers that are not selected or not saved get an empty entry list without a call
            // to the controller.
            if (SelectedVolunteer == null || SelectedVolunteer.VolunteerID <= 0)
                myTimeClockEntriesCache = new List<VolunteerTimeClockModel>();
            else
            {
                int volunteerID = SelectedVolunteer.VolunteerID;
                List<VolunteerTimeClockModel> entries = await VolunteerController.Instance.GetTimeClockEntriesAsync(theVolunteerID: volunteerID).ConfigureAwait(false);

                // A later load for another volunteer has taken over
                if (SelectedVolunteer?.VolunteerID != volunteerID)
                    return;

                // The entries are cached only after the check that the selection still has the
                // same ID, so a slow earlier fetch cannot overwrite a newer volunteer's entries.
                myTimeClockEntriesCache = entries;
            }

            // Entries are shown newest TimeIn first. Entries with the same TimeIn are ordered by
            // the higher TimeClockID first.
            TimeClockEntries = new ObservableCollection<VolunteerTimeClockModel>(myTimeClockEntriesCache.OrderByDescending(x => x.TimeIn).ThenByDescending(x => x.TimeClockID).ToList());
        }


        /// <summary>
        /// A birthdate equal to DateTime.MinValue is turned into null so that no age is shown for
        /// it.
        /// </summary>
        void SetDefaultDates()
        {
            foreach (VolunteerModel each in myOriginalVolunteersCache)
                if (each.Birthdate.HasValue && each.Birthdate.Equals(MinValue))
                    each.Birthdate = null;
        }

        /// <summary>
        /// Returns a new list sorted by FullVolunteerIdentifierReverse, with each entry built as a
        /// new VolunteerModel from the cached one. Edits to grid items therefore act on these new
        /// objects.
        /// </summary>
        List<VolunteerModel> GetVolunteersFromCache()
        {
            List<VolunteerModel> volunteers = new List<VolunteerModel>();

            foreach (VolunteerModel each in myOriginalVolunteersCache.OrderBy(x => x.FullVolunteerIdentifierReverse))
                volunteers.Add(item: new VolunteerModel(theVolunteerModel: each));

            return volunteers;
        }

        #endregion ============================================================
        //--------------------------------------
        #region // COMMAND PROCESSING

        void ProcessCmdAddVolunteer()
        {
            AddVolunteer();
        }

        public void ProcessCmdEditVolunteer()
        {
            EditVolunteer();
        }

        void ProcessCmdDeleteVolunteers()
        {
            DeleteVolunteersAsync();
        }

        void ProcessCmdRefreshVolunteers()
        {
            LoadVolunteersAsync();
        }

        void ProcessCmdClearSearchText()
        {
            SearchText = string.Empty;
        }

        void ProcessSelectedVolunteer(VolunteerModel theNextSelectedVolunteer)
        {
            // The async update is started and not awaited; the spinner it turns off was turned on
            // by the SelectedVolunteer setter.
            UpdateSelectedVolunteerAsync(theNextSelectedVolunteer);
        }

        void ProcessCmdClose()
        {
            OnClose?.Invoke(this, new EventArgs());
        }

        bool ValidatePassword()
        {
            // Exactly 8 characters are required. Empty or any other length returns false without a
            // message; for example, "abc" fails here silently.
            if (SelectedVolunteerPassword.Length != 8)
                return false;

            return PasswordContainsValidCharsOnly();
        }

        /// <summary>
        /// The checks run in order: empty text skips everything, then length, then characters, then
        /// a controller lookup. A failure in the length or character check has already shown a
        /// message and cleared the field.
        /// </summary>
        async Task ValidateUsername()
        {
            if(string.IsNullOrEmpty(SelectedVolunteer.Username))
                return;
            if(!UsernameHasValidLength())
                return;
            if(!UsernameHasValidCharsOnly())
                return;

            // Any volunteer found with this username, as returned by the controller, makes it
            // count as taken.
            VolunteerModel vol = await VolunteerController.Instance.GetVolunteerByUsernameAsync(SelectedVolunteer.Username).ConfigureAwait(false);
            if(vol == null)
                return;

            App.ShowMessageBox("Username In Use", $"'{SelectedVolunteerUsername}' is already in use." +
                $"\n\nPlease enter a different username and try again.", MessageBoxImage.Asterisk);
            return;
        }
        bool UsernameHasValidLength()
        {
            // Empty text counts as valid here, so clearing the field does not show the message
            // again. For example, "abcd" fails and "abcde" passes.
            if(string.IsNullOrEmpty(SelectedVolunteerUsername) || SelectedVolunteerUsername.Length >= 5)
                return true;

            App.ShowMessageBox("Invalid Username", $"Usernam ({SelectedVolunteerUsername}) must be a minimiun of 5 " +
                $"valid characters (alpha/numeric only) in length." +
                $"\n\nPlease re-enter and try again", MessageBoxImage.Error);
            // Clearing goes back through the setter, which calls ValidateUsername again; it
            // returns at once because the username is now empty.
            SelectedVolunteerUsername = string.Empty;

            return false;
        }
        bool UsernameHasValidCharsOnly()
        {
            // IsAlphaNumericOnly comes from the project's extension methods; any value it rejects
            // shows a message and clears the field.
            if(SelectedVolunteerUsername.IsAlphaNumericOnly())
                return true;

            App.ShowMessageBox("Invalid Username", $"Usernam ({SelectedVolunteerUsername}) cannot contain special characters." +
                $"\n\nPlease re-enter and try again", MessageBoxImage.Error);
            SelectedVolunteerUsername = string.Empty;

            return false;
        }

        bool PasswordContainsValidCharsOnly()
        {
            if (SelectedVolunteerPassword.IsAlphaNumericOnly())
                return true;

            App.ShowMessageBox("Invalid Password", $"Password cannot contain special characters." +
                $"\n\nPlease re-enter and try again", MessageBoxImage.Error);
            // Going back through the setter, the empty value fails the length check quietly, so
            // the message is not repeated.
            SelectedVolunteerPassword = string.Empty;

            return false;
        }

        #endregion ============================================================
        //--------------------------------------
        #region // VOLUNTEER INSERT\UPDATE\DELETE

        void AddVolunteer()
        {
            // New volunteers start enabled, with the default image name and the current local time
            // as CreateDate; no ID is set here.
            VolunteerModel volunteer = new VolunteerModel
            {
                Enabled = true,
                ImageSource = "user.png",
                CreateDate = DateTime.Now,
            };

            // The result arrives through VolunteerResult, which merges the saved volunteer into
            // the cache.
            App.ShowPopup(view: Views.VOLUNTEER, theArgument: volunteer, theResult: VolunteerResult);
        }

        void EditVolunteer()
        {
            if (SelectedVolunteer == null)
                return;

            App.ShowPopup(view: Views.VOLUNTEER, theArgument: SelectedVolunteer, theResult: VolunteerResult);
            // The entries are reloaded after ShowPopup returns and are not awaited.
            LoadTimeClockEntries();
        }

        void VolunteerResult(object theSender, EventArgs theArgs)
        {
            // A sender that is not an IResult<VolunteerModel>, or a result with NO_CHANGE status,
            // leaves the lists untouched.
            IResult<VolunteerModel> result = theSender as IResult<VolunteerModel>;

            if (result == null || result.Status.Equals(ResultStatus.NO_CHANGE))
                return;

            UpdateVolunteers(result.Object);
        }

        async Task DeleteVolunteersAsync()
        {
            // Read once, so all later steps work on the same selection even if the view's
            // selection changes during the await.
            List<VolunteerModel> selectedVolunteers = SelectedVolunteers;

            if (selectedVolunteers.Count <= 0) return;
            if (!DeleteVolunteersConfirmed(theSelectedVolunteers: selectedVolunteers)) return;

            // The audit entry is written before the delete request, so it is recorded even when
            // the delete then fails.
            LogDeletions(theSelectedVolunteers: selectedVolunteers);

            // The removal below is driven by the selected list, not by the list the controller
            // returns; that list is only used to judge success.
            List<VolunteerModel> deletedVolunteers = await VolunteerController.Instance.DeleteVolunteersAsync(theVolunteersToDelete: selectedVolunteers).ConfigureAwait(false);

            if (!VolunteerDeletedSuccessfully(theDeletedVolunteers: deletedVolunteers)) return;

            UpdateWithDeletedVolunteer(theDeletedVolunteers: selectedVolunteers);
        }

        bool DeleteVolunteersConfirmed(List<VolunteerModel> theSelectedVolunteers)
        {
            MessageBoxResult result;

            // With a single entry, the message names the current SelectedVolunteer; with more than
            // one, it shows only the count.
            if (theSelectedVolunteers.Count == 1)
                result = App.ShowMessageBox($"Deleting Volunteer!", $"The following Volunteer will be permanently deleted:" +
                    $"\n\n\t{SelectedVolunteer.FullVolunteerIdentifier}\n\nThis cannot be undone. Do you wish to proceed?", MessageBoxImage.Question, MessageBoxButton.YesNo);
            else
                result = App.ShowMessageBox($"Deleting Volunteers!", $"{theSelectedVolunteers.Count} selected Volunteers will be permanently deleted." +
                    $"\n\nThis cannot be undone. Do you wish to proceed?", MessageBoxImage.Question, MessageBoxButton.YesNo);

            return (result == MessageBoxResult.Yes);
        }

        void LogDeletions(List<VolunteerModel> theSelectedVolunteers)
        {
            StringBuilder log = new StringBuilder();

            foreach (VolunteerModel each in theSelectedVolunteers)
                log.Append($"[{each.FullVolunteerIdentifier}] ");

            App.AddAuditEntry(title: $"Volunteer(s) Being DELETED", description: log.ToString());
        }

        bool VolunteerDeletedSuccessfully(List<VolunteerModel> theDeletedVolunteers)
        {
            // Success means a non-null list whose items are all null. An empty list also passes,
            // because All is true for no items. A null list or any non-null item shows the error
            // and returns false.
            if (theDeletedVolunteers != null && theDeletedVolunteers.All(x => x == null))
                return true;

            App.ShowMessageBox("Oops, something happened", $"That delete request didn't quite work." +
                $"\n\nTry that again." +
                $"\n\nIf the problem persists, check the application error logs and contact tech support", MessageBoxImage.Error);

            return false;
        }

        //--------------------------------------

        public void UpdateAge()
        {
            OnPropertyChanged(propertyName: nameof(Age));
        }

        /// <summary>
        /// No image name falls back to the bundled default image. Otherwise the name is appended to
        /// App.VolunteerImageSourceURLBase.
        /// </summary>
        string GetImageSource()
        {
            return string.IsNullOrEmpty(SelectedVolunteer?.ImageSource)
               ? @"../Images/user.png"
               : App.VolunteerImageSourceURLBase + SelectedVolunteer.ImageSource;
        }

        /// <summary>
        /// The field is assigned again here, and then every dependent property is raised.
        /// </summary>
        async Task UpdateSelectedVolunteerAsync(VolunteerModel theVolunteer)
        {
            mySelectedVolunteer = theVolunteer;
            UpdateSelectedVolunteerProperties();

            // Saved volunteers get an 8-character placeholder, which passes ValidatePassword.
            // Unsaved ones get an empty box.
            if (SelectedVolunteer?.VolunteerID > 0)
                SelectedVolunteerPassword = "password";
            else
                SelectedVolunteerPassword = string.Empty;

            // The spinner stays visible until the entries are loaded, or until
            // LoadTimeClockEntries returns early because the selection changed.
            await LoadTimeClockEntries().ConfigureAwait(false);

            SetVolunteerLoadingSpinner(false);
        }

        /// <summary>
        /// Covers every property that reads SelectedVolunteer, including names such as
        /// "SelectedVolunteerPin" and "EnabledToolTip" that are raised as plain strings.
        /// </summary>
        void UpdateSelectedVolunteerProperties()
        {
            OnPropertyChanged(propertyName: nameof(SelectedVolunteer));
            OnPropertyChanged(propertyName: "SelectedVolunteerPin");
            OnPropertyChanged(propertyName: nameof(SelectedVolunteerHeader));
            OnPropertyChanged(propertyName: nameof(SelectedVolunteerUsername));
            OnPropertyChanged(propertyName: nameof(SelectedVolunteerIsPaidWorker));
            OnPropertyChanged(propertyName: nameof(PasswordEnabled));
            OnPropertyChanged(propertyName: nameof(UpdatePasswordEnabled));
            OnPropertyChanged(propertyName: "EnabledToolTip");
            OnPropertyChanged(propertyName: nameof(VolunteerFieldsEnabled));
            OnPropertyChanged(propertyName: nameof(VolunteersHeader));
            OnPropertyChanged(propertyName: nameof(SelectedVolunteerImageSource));
            OnPropertyChanged(propertyName: nameof(SelectedImageSourceText));
            OnPropertyChanged(propertyName: nameof(TimeClockEntriesHeader));
            OnPropertyChanged(propertyName: nameof(Age));
        }
        /// <summary>
        /// Merges one added or edited volunteer into the cache by VolunteerID, replacing the first
        /// match or adding a new entry. The display list is then rebuilt.
        /// </summary>
        void UpdateVolunteers(VolunteerModel theIncomingVolunteer)
        {
            try
            {
                // The whole merge runs on the UI thread. Any exception inside it is logged as
                // non-fatal and reported in a message box instead of being thrown.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if(myOriginalVolunteersCache.Any(x => x.VolunteerID.Equals(theIncomingVolunteer.VolunteerID)))
                        myOriginalVolunteersCache.Remove(myOriginalVolunteersCache.First(x => x.VolunteerID.Equals(theIncomingVolunteer.VolunteerID)));

                    myOriginalVolunteersCache.Add(theIncomingVolunteer);
                    // This interim list holds the cached objects themselves; the search started
                    // next replaces it with new, filtered objects built from them.
                    Volunteers = new ObservableCollection<VolunteerModel>(myOriginalVolunteersCache.OrderBy(c => c.FullVolunteerIdentifierReverse));
                    // The search is run again so the list keeps matching the current SearchText
                    // after the merge.
                    SearchVolunteers();

                }));
            }
            catch (Exception ex)
            {
                App.LogError(exc: ex, description: $"Error updating Volunteers with new Volunteer {theIncomingVolunteer.FullVolunteerIdentifier}.", isFatal: false);
                App.ShowMessageBox(title: "Oops, something went wrong", message: $"An error occurred refreshing the Volunteers." +
                    $"\n\nNo action necessary at this time (check the application error logs for details)." +
                    $"\n\nIf the problem persists, contact tech support", theImage: MessageBoxImage.Asterisk);
            }
        }

        void UpdateWithDeletedVolunteer(List<VolunteerModel> theDeletedVolunteers)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // The index is read before anything is removed so the selection can be moved
                    // back by the number of rows deleted.
                    int selectedIndex = SelectedVolunteerIndex;

                    foreach (VolunteerModel delVolunteer in theDeletedVolunteers)
                    {
                        // Besides the audit entry written before the request, each removed
                        // volunteer gets its own entry once the delete has succeeded.
                        App.AddAuditEntry(title: $"Volunteer DELETED", description: delVolunteer.ToString(), data: "No Data");
                        // First throws if a volunteer is missing from the cache or grid; the outer
                        // catch then logs it and shows a message.
                        myOriginalVolunteersCache.Remove(myOriginalVolunteersCache.First(x => x.VolunteerID.Equals(delVolunteer.VolunteerID)));
                        Volunteers.Remove(myVolunteers.First(x => x.VolunteerID.Equals(delVolunteer.VolunteerID)));
                    }
                    // Clearing the selection starts UpdateSelectedVolunteerAsync with null, which
                    // empties the time clock entries.
                    SelectedVolunteer = null;

                    SelectedVolunteerIndex = -theDeletedVolunteers.Count;

                    // The new index is clamped to zero or more. For example, index 5 with 2
                    // deleted gives 3, and index 1 with 3 deleted gives 0.
                    try { SelectedVolunteerIndex = (selectedIndex - theDeletedVolunteers.Count < 0) ? 0 : (selectedIndex - theDeletedVolunteers.Count); }
                    catch { SelectedVolunteerIndex = 0; }

                }));
            }
            catch (Exception ex)
            {
                App.LogError(exc: ex, description: $"Error updating Volunteers with deleted Volunteers (count: {theDeletedVolunteers.Count}).", isFatal: false);
                App.ShowMessageBox(title: "Oops, something went wrong", message: $"An error occurred refreshing the Volunteers grid." +
                    $"\n\nNo action necessary is necessary at this time (check the application error logs for details)." + 
                    $"\n\nIf the problem persists, contact tech support", theImage: MessageBoxImage.Asterisk);
            }
        }
        #endregion ======================================================================
        //--------------------------------------
        #region // LOADING SPINNER MANIPULATION

        void SetVolunteersLoadingSpinner(bool theIsVisible)
        {
            // Dispatcher.Invoke lets callers on background continuations, such as
            // LoadVolunteersAsync after its await, change the bound properties.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                VolunteersLoadingVisibility = theIsVisible ? Visibility.Visible : Visibility.Hidden;
                VolunteersLoadingIsEnabled = theIsVisible;
            }));
        }

        void SetVolunteerLoadingSpinner(bool theIsVisible)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                VolunteerLoadingVisibility = theIsVisible ? Visibility.Visible : Visibility.Hidden;
                VolunteerLoadingIsEnabled = theIsVisible;
            }));
        }
        #endregion ======================================================================
        //--------------------------------------
        #region // TIME CLOCK ENTRIES MANIPULTATIONS

        int GetTimeClockEntryCount()
        {
            // When SelectedTotalsOnlyChecked is set, the count comes from the view's selected
            // entries. Null from either source counts as 0.
            int? count = TimeClockEntries?.Count;

            if (SelectedTotalsOnlyChecked)
                count = GetSelectedTimeClockEntries.Invoke()?.Count;

            return count.GetValueOrDefault();
        }

        public string GetVolunteerDaysHoursWorkedFormatted()
        {
            // With no loaded entries, this returns "0 Days | 0 Hours Served" without reading
            // SelectedVolunteer.
            if (myTimeClockEntriesCache == null || !myTimeClockEntriesCache.Any())
                return $"{0} Days | {0} Hours Served";

            // Keeps only the selected volunteer's entries. Checking totals-only replaces them with
            // whatever entries the view has selected.
            List<VolunteerTimeClockModel> lines = myTimeClockEntriesCache.Where(x => x.VolunteerID == SelectedVolunteer.VolunteerID).ToList();

            if (SelectedTotalsOnlyChecked)
                lines = GetSelectedTimeClockEntries?.Invoke();

            // Days and hours are each rounded from the same total and are not a split of it. For
            // 30h plus 20h this gives 2.08 days, shown as 2, and 50 hours, giving "2 Days | 50
            // Hours Served". Math.Round rounds midpoints to the even number.
            double days = Math.Round(lines.Where(x => x.Duration != null).Sum(x => x.Duration.Value.TotalDays), 0);
            double hours = Math.Round(lines.Where(x => x.Duration != null).Sum(x => x.Duration.Value.TotalHours), 0);

            return $"{days} Days | {hours} Hours Served";
        }

        /// <summary>
        /// Nothing in this class raises these two when the view's entry selection changes, so the
        /// view calls this method for that.
        /// </summary>
        public void RefreshTotalVolunteerHours()
        {
            OnPropertyChanged(nameof(TimeClockEntriesHeader));
            OnPropertyChanged(nameof(TotalVolunteerHours));
        }
        #endregion ======================================================================
        //--------------------------------------
        #region // SEARCHING / FILTERING

        void SearchVolunteers()
        {
            StartSearchAsync();
        }

        async Task StartSearchAsync()
        {
            // The text is captured before the background work so it can be compared afterwards to
            // detect a newer search.
            string searchText = SearchText;
            await Task.Factory.StartNew(() =>
            {
                List<VolunteerModel> volunteers;
                // Whitespace-only text counts as empty and shows every volunteer. Otherwise the
                // untrimmed text is matched as a lowercase substring, so "ann" matches "Ann
                // Smith".
                if (string.IsNullOrEmpty(searchText?.Trim()))
                    volunteers = GetVolunteersFromCache();
                else
                {
                    volunteers = GetVolunteersFromCache().Where(x => x.FullVolunteerIdentifier.ToLower().Contains(searchText.ToLower())).ToList();
                }

                // A later search has taken over
                if (searchText != SearchText)
                    return;

                // Results are published only if SearchText still equals the captured text; older
                // searches return above without touching Volunteers.
                Volunteers = new ObservableCollection<VolunteerModel>(volunteers);

                // OnSetSelectedItem is raised on the UI thread, and only when the filtered list
                // has at least one volunteer.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                { if (Volunteers.Any()) OnSetSelectedItem?.Invoke(Tuple.Create(Volunteers.First(), 0), new EventArgs()); }));
            });
        }
        #endregion ======================================================================
    }
    //======================================================================
}
