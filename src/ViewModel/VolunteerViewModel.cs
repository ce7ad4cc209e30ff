/*
 * Backs the add/edit volunteer window: the volunteer's details, an optional password and username,
 * and the volunteer's time clock entries with their totals. The view binds to a VolunteerModel
 * built from the given one, which is kept to detect changes and to describe the volunteer on save.
 * Time clock entries live in a cache. Each change goes through UpdateTimeClockEntries, which edits
 * the cache and rebuilds the sorted list on the UI thread, and setting that list refreshes the
 * count and totals. The password box is used only for a new volunteer; an existing volunteer
 * changes the password through a separate popup.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Enums;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace WelnoVo.ViewModel
{
    //======================================================================
    public class VolunteerViewModel : BaseViewModel
    {
        public string Title => IsNew ? "New Volunteer" : Volunteer.FullVolunteerIdentifier;
        /// <summary>
        /// Counts the selected entries when SelectedTotalsOnlyChecked is on, otherwise the cached
        /// entries (see GetTimeClockEntries).
        /// </summary>
        public string TimeClockEntriesHeader => $"Entries ({GetTimeClockEntries().Count})";
        public string TotalVolunteerHours => GetVolunteerDaysHoursWorkedFormatted();

        /// <summary>
        /// Delegates the view assigns. They give access to the password box and to the list's
        /// selected entries, and they are null until set.
        /// </summary>
        public Func<string> GetPassword;
        public Action<string> SetPassword;
        public Func<List<VolunteerTimeClockModel>> GetSelectedTimeClockEntries;

        //--------------------------------------
        #region // ATTRIBUTES / PROPERTIES

        VolunteerModel myOriginalVolunteer = null;
        public VolunteerModel Volunteer { get; }

        /// <summary>
        /// Compares the edited volunteer with the volunteer passed to the constructor.
        /// </summary>
        public override bool HasChanges => !Volunteer.NonHashEquals(myOriginalVolunteer);

        public IResult<VolunteerModel> Result { get; }

        bool IsNew => Volunteer.VolunteerID <= 0;

        /// <summary>
        /// A password can be typed only for a new volunteer. Once saved, UpdatePasswordEnabled
        /// turns on the password popup instead.
        /// </summary>
        public bool PasswordEnabled => IsNew;
        public bool UpdatePasswordEnabled => !PasswordEnabled;

        public DateTime? Birthdate
        {
            get => Volunteer.Birthdate;
            set
            {
                Volunteer.Birthdate = value;
                UpdateAge();
            }
        }

        public string Age => Volunteer.Birthdate.GetAgeDisplayFormatted(displayFormat: "{0} years old{1}", futureDateText: string.Empty);

        bool mySelectedTotalsOnlyChecked = false;
        public bool SelectedTotalsOnlyChecked
        {
            get => mySelectedTotalsOnlyChecked;
            set
            {
                mySelectedTotalsOnlyChecked = value;
                OnPropertyChanged(nameof(SelectedTotalsOnlyChecked));
                // Switches the count and the totals between the selected entries and all entries.
                RefreshTotalVolunteerHours();
            }
        }

        List<VolunteerTimeClockModel> myTimeClockEntriesCache = new List<VolunteerTimeClockModel>();
        ObservableCollection<VolunteerTimeClockModel> myTimeClockEntries = null;
        public ObservableCollection<VolunteerTimeClockModel> TimeClockEntries
        {
            get => myTimeClockEntries;
            set
            {
                myTimeClockEntries = value;
                OnPropertyChanged(nameof(TimeClockEntries));
                // A new list changes the count and the totals, so both are raised here.
                RefreshTotalVolunteerHours();
            }
        }

        public VolunteerTimeClockModel SelectedTimeClockEntry { get; set; }

        #endregion ============================================================
        //--------------------------------------
        #region // COMMAND PROPERTIES

        ICommand myCmdAddTimeClockEntry = null;
        public ICommand CmdAddTimeClockEntry => myCmdAddTimeClockEntry ?? (myCmdAddTimeClockEntry = new Updater<object>(x => ProcessCmdAddTimeClockEntry()));

        ICommand myCmdEditTimeClockEntry = null;
        public ICommand CmdEditTimeClockEntry => myCmdEditTimeClockEntry ?? (myCmdEditTimeClockEntry = new Updater<object>(x => ProcessCmdEditTimeClockEntry()));

        ICommand myCmdDeleteTimeClockEntries = null;
        public ICommand CmdDeleteTimeClockEntries => myCmdDeleteTimeClockEntries ?? (myCmdDeleteTimeClockEntries = new Updater<object>(x => DeleteTimeClockEntriesAsync()));

        ICommand myCmdUpdatePassword = null;
        /// <summary>
        /// The popup gets this window's volunteer and no result handler, so nothing here is
        /// refreshed when it closes.
        /// </summary>
        public ICommand CmdUpdatePassword => myCmdUpdatePassword ?? (myCmdUpdatePassword = new Updater<object>(x => App.ShowPopup(Views.UPDATE_VOLUNTEER_PASSWORD, Volunteer)));

        #endregion ======================================================================
        //--------------------------------------
        #region // CONSTRUCTORS

        public VolunteerViewModel(Window theWindow, string theTitle, VolunteerModel theVolunteer) : base(theWindow, theTitle)
        {
            myOriginalVolunteer = theVolunteer;
            Volunteer = new VolunteerModel(theVolunteer);
            Result = CommonFactory.Instance.CreateResultObject<VolunteerModel>();

            // Not awaited, so the constructor returns before the entries arrive.
            LoadTimeClockEntriesAsync();
        }

        async Task LoadTimeClockEntriesAsync()
        {
            // A new volunteer has no ID to look up, so the fetch is skipped. The null becomes an
            // empty cache.
            List<VolunteerTimeClockModel> entries = IsNew ? null : await VolunteerController.Instance.GetTimeClockEntriesAsync(Volunteer.VolunteerID).ConfigureAwait(false);

            UpdateTimeClockEntries(() => myTimeClockEntriesCache = entries ?? new List<VolunteerTimeClockModel>());
        }
        #endregion============================================================
        //--------------------------------------
        #region // TIME CLOCK ENTRIES

        void ProcessCmdAddTimeClockEntry()
        {
            // A new entry is prefilled from the volunteer: ID, names, paid worker flag, and the
            // current time as both time in and create date.
            VolunteerTimeClockModel entry = new VolunteerTimeClockModel
            {
                VolunteerID = Volunteer.VolunteerID,
                FirstName = Volunteer.FirstName,
                LastName = Volunteer.LastName,
                IsPaidWorker = Volunteer.IsPaidWorker,
                TimeIn = DateTime.Now,
                CreateDate = DateTime.Now
            };

            App.ShowPopup(Views.ADD_EDIT_TIME_CLOCK_ENTRY, Tuple.Create(Volunteer, entry), TimeClockEntryResult);
        }

        public void ProcessCmdEditTimeClockEntry()
        {
            if (SelectedTimeClockEntry == null)
                return;

            // Editing passes the selected entry itself, together with the volunteer, as a tuple.
            App.ShowPopup(Views.ADD_EDIT_TIME_CLOCK_ENTRY, Tuple.Create(Volunteer, SelectedTimeClockEntry), TimeClockEntryResult);
        }

        void TimeClockEntryResult(object theSender, EventArgs theArgs)
        {
            IResult<VolunteerTimeClockModel> result = theSender as IResult<VolunteerTimeClockModel>;

            // A sender that is not a time clock result, or a NO_CHANGE result, leaves the entries
            // untouched.
            if (result == null || result.Status.Equals(ResultStatus.NO_CHANGE))
                return;

            UpdateTimeClockEntries(() =>
            {
                // Removing by TimeClockID and then adding replaces an edited entry and appends a
                // new one with the same code.
                myTimeClockEntriesCache.RemoveAll(x => x.TimeClockID.Equals(result.Object.TimeClockID));
                myTimeClockEntriesCache.Add(result.Object);
            });
        }

        async Task DeleteTimeClockEntriesAsync()
        {
            List<VolunteerTimeClockModel> selectedEntries = GetSelectedTimeClockEntries?.Invoke();

            // The cache changes only when DeleteConfirmedAsync returns true. The selected entries
            // are then removed by TimeClockID.
            if (await DeleteConfirmedAsync(selectedEntries, "Time Clock Entry", x => VolunteerController.Instance.DeleteTimeClockEntriesAsync(x)))
                UpdateTimeClockEntries(() => myTimeClockEntriesCache.RemoveAll(x => selectedEntries.Any(y => y.TimeClockID.Equals(x.TimeClockID))));
        }

        void UpdateTimeClockEntries(Action theChange)
        {
            // LoadTimeClockEntriesAsync continues after ConfigureAwait(false), possibly off the UI
            // thread. Dispatcher.Invoke brings the cache change and the new list back onto the UI
            // thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                theChange();
                // The latest TimeIn comes first. Entries with the same TimeIn are ordered with the
                // higher TimeClockID first.
                TimeClockEntries = new ObservableCollection<VolunteerTimeClockModel>(myTimeClockEntriesCache.OrderByDescending(x => x.TimeIn).ThenByDescending(x => x.TimeClockID));
            }));
        }

        List<VolunteerTimeClockModel> GetTimeClockEntries()
        {
            // Falls back to the whole cache when the box is unchecked or the delegate is unset or
            // returns null. An empty selection gives zero totals.
            return (SelectedTotalsOnlyChecked ? GetSelectedTimeClockEntries?.Invoke() : null) ?? myTimeClockEntriesCache;
        }

        public string GetVolunteerDaysHoursWorkedFormatted()
        {
            // Entries with no Duration are left out of the totals.
            List<TimeSpan> durations = GetTimeClockEntries().Where(x => x.Duration != null).Select(x => x.Duration.Value).ToList();

            // Both figures are totals of the same durations, not a split. 36 hours gives TotalDays
            // 1.5, which Math.Round rounds to the even 2, so the text is "2 Days | 36 Hours
            // Served". 12 hours gives 0.5, which rounds to 0 days.
            return $"{Math.Round(durations.Sum(x => x.TotalDays), 0)} Days | {Math.Round(durations.Sum(x => x.TotalHours), 0)} Hours Served";
        }

        public void RefreshTotalVolunteerHours()
        {
            OnPropertyChanged(nameof(TimeClockEntriesHeader));
            OnPropertyChanged(nameof(TotalVolunteerHours));
        }

        public void UpdateAge()
        {
            OnPropertyChanged(nameof(Age));
        }
        #endregion ======================================================================
        //--------------------------------------
        #region // SAVING

        public async Task SaveAsync(Action theCallback)
        {
            // Order of checks: required fields, then the new volunteer's password, then the
            // username lookup. Each check can stop the save with a message.
            if (!RequiredFieldsValidated())
                return;

            if (IsNew)
            {
                string password = GetPassword?.Invoke();
                // An empty password skips validation and is stored as it is. A typed password must
                // pass the same 8-character rule as the password popup.
                if (!string.IsNullOrEmpty(password) && !UpdateVolunteerPasswordViewModel.PasswordValidated(password))
                    return;

                Volunteer.Password = password;
            }

            // The lookup runs only after local validation, so input that fails those checks never
            // reaches the controller.
            if (!await UsernameAvailableAsync())
                return;

            // The save counts as successful only when the returned volunteer has a VolunteerID
            // above zero.
            await SaveResultAsync(Result, IsNew, () => IsNew ? VolunteerController.Instance.AddVolunteerAsync(Volunteer) : VolunteerController.Instance.UpdateVolunteerAsync(Volunteer),
                x => x?.VolunteerID > 0, "Volunteer", myOriginalVolunteer.ToString(), theCallback);
        }

        bool RequiredFieldsValidated()
        {
            // First and last name are required. A username is optional, but if given it needs at
            // least 5 characters and must pass IsAlphaNumericOnly. "ab12" fails, "abc12" passes.
            if (!string.IsNullOrEmpty(Volunteer.FirstName) && !string.IsNullOrEmpty(Volunteer.LastName)
                && (string.IsNullOrEmpty(Volunteer.Username) || Volunteer.Username.Length >= 5 && Volunteer.Username.IsAlphaNumericOnly()))
                return true;

            App.ShowMessageBox("Required Data Missing", "Oops, it looks like one or more of the following fields are missing data or not valid." +
                "\n\n\t- First Name\n\t- Last Name\n\t- Username (if given, a minimum of 5 letters and numbers only)\n\nVolunteer not saved.", MessageBoxImage.Information);
            return false;
        }

        async Task<bool> UsernameAvailableAsync()
        {
            if (string.IsNullOrEmpty(Volunteer.Username))
                return true;

            VolunteerModel vol = await VolunteerController.Instance.GetVolunteerByUsernameAsync(Volunteer.Username);
            // Finding this same volunteer under the username is fine, so an existing volunteer can
            // save an unchanged username.
            if (vol == null || vol.VolunteerID == Volunteer.VolunteerID)
                return true;

            App.ShowMessageBox("Username In Use", $"'{Volunteer.Username}' is already in use.\n\nPlease enter a different username and try again.", MessageBoxImage.Asterisk);
            return false;
        }
        #endregion ======================================================================
    }
    //======================================================================
}
