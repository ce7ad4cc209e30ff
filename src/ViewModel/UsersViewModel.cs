/*
 * Lists all users filtered by a search text, and adds, edits and deletes them. Users are loaded
 * once into a cache. Every later change (a load, a popup result or a delete) goes through
 * UpdateUsers, which edits the cache and then rebuilds the visible list on the UI thread. Popup
 * results are merged into the cache by UserID, without reloading from the repository. After each
 * rebuild that finds users, the first user is raised through OnSetSelectedItem.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Enums;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;
using WelnoVo.Repository;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace WelnoVo.ViewModel
{
    /// <summary>
    /// The list of users: search, add, edit and delete them
    /// </summary>
    public class UsersViewModel : BaseViewModel
    {
        /// <summary>
        /// A way for the control to provide the selected users
        /// </summary>
        public Func<List<UserModel>> GetSelectedUsers;
        /// <summary>
        /// Raised with a (user, index) tuple as sender to select that user in the list
        /// </summary>
        public EventHandler OnSetSelectedItem;

        #region Class Members

        /// <summary>
        /// The full list from the last load, plus later adds, edits and deletes. SearchUsers builds
        /// Users from it.
        /// </summary>
        private List<UserModel> myUsersCache = new List<UserModel>();
        private ObservableCollection<UserModel> myUsers;
        private UserModel mySelectedUser;
        private int mySelectedUserIndex;
        private string mySearchText;

        private ICommand myCmdAddUser;
        private ICommand myCmdEditUser;
        private ICommand myCmdDeleteUsers;
        private ICommand myCmdRefreshUsers;

        #endregion /Class Members

        #region Properties

        /// <summary>
        /// Shows 0 while Users is null.
        /// </summary>
        public string UsersHeader => $"Users ({Users?.Count ?? 0})";

        public ObservableCollection<UserModel> Users
        {
            get => myUsers;
            set
            {
                myUsers = value;
                OnPropertyChanged(nameof(Users));
                OnPropertyChanged(nameof(UsersHeader));
            }
        }

        public UserModel SelectedUser
        {
            get => mySelectedUser;
            set
            {
                mySelectedUser = value;
                OnPropertyChanged(nameof(SelectedUser));
                // The shown age belongs to the selected user, so each new selection refreshes it.
                UpdateAge();
            }
        }

        public int SelectedUserIndex
        {
            get => mySelectedUserIndex;
            set
            {
                mySelectedUserIndex = value;
                OnPropertyChanged(nameof(SelectedUserIndex));
            }
        }

        /// <summary>
        /// Null when no user is selected.
        /// </summary>
        public string Age => SelectedUser?.Birthdate.GetAgeDisplayFormatted(displayFormat: "{0} years old{1}", futureDateText: string.Empty);

        public string SearchText
        {
            get => mySearchText;
            set
            {
                // Null is stored as empty, and each change reruns the search at once.
                mySearchText = value ?? string.Empty;
                OnPropertyChanged(nameof(SearchText));
                SearchUsers();
            }
        }

        /// <summary>
        /// A new user starts enabled, with the current time as its create date.
        /// </summary>
        public ICommand CmdAddUser => myCmdAddUser ?? (myCmdAddUser = new Updater<object>(x => App.ShowPopup(Views.ADD_EDIT_USER, new UserModel { Enabled = true, CreateDate = DateTime.Now }, UserResult)));

        public ICommand CmdEditUser => myCmdEditUser ?? (myCmdEditUser = new Updater<object>(x => ProcessCmdEditUser()));

        public ICommand CmdDeleteUsers => myCmdDeleteUsers ?? (myCmdDeleteUsers = new Updater<object>(x => DeleteUsersAsync()));

        public ICommand CmdRefreshUsers => myCmdRefreshUsers ?? (myCmdRefreshUsers = new Updater<object>(x => LoadUsersAsync()));

        #endregion /Properties

        #region Constructor

        public UsersViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle)
        {
            // Not awaited, so the constructor returns before the users arrive.
            LoadUsersAsync();
        }

        #endregion /Constructor

        #region Methods

        private async Task LoadUsersAsync()
        {
            StartStopWaitSpinner(true);

            // After ConfigureAwait(false) the continuation may run on a pool thread. UpdateUsers
            // moves the change back to the UI thread.
            List<UserModel> users = await UserRepo.Instance.GetAllAsync().ConfigureAwait(false);
            // A null result leaves an empty cache, not null.
            UpdateUsers(() => myUsersCache = users ?? new List<UserModel>());

            StartStopWaitSpinner(false);
        }

        public void ProcessCmdEditUser()
        {
            if (SelectedUser == null)
                return;

            App.ShowPopup(Views.ADD_EDIT_USER, SelectedUser, UserResult);
        }

        private void UserResult(object theSender, EventArgs theArgs)
        {
            IResult<UserModel> result = theSender as IResult<UserModel>;

            // A sender that is not a user result, or a NO_CHANGE result, leaves the list
            // untouched.
            if (result == null || result.Status.Equals(ResultStatus.NO_CHANGE))
                return;

            UpdateUsers(() =>
            {
                // Removing by UserID and then adding covers both cases: an edited user replaces
                // its old entry, and a new user is simply appended.
                myUsersCache.RemoveAll(x => x.UserID.Equals(result.Object.UserID));
                myUsersCache.Add(result.Object);
            });
        }

        private async Task DeleteUsersAsync()
        {
            List<UserModel> selectedUsers = GetSelectedUsers?.Invoke();

            // The cache changes only when DeleteConfirmedAsync returns true. The selected users
            // are then removed by UserID.
            if (await DeleteConfirmedAsync(selectedUsers, "User", x => SystemDataController.Instance.DeleteUsersAsync(x)))
                UpdateUsers(() => myUsersCache.RemoveAll(x => selectedUsers.Any(y => y.UserID.Equals(x.UserID))));
        }

        private void UpdateUsers(Action theChange)
        {
            // Dispatcher.Invoke runs the change and the search on the UI thread, and the caller
            // waits until both finish.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                theChange();
                SearchUsers();
            }));
        }

        private void SearchUsers()
        {
            // The text is trimmed and lowercased. An empty text matches every user because
            // Contains("") is true; " ANN " becomes "ann".
            string searchText = SearchText?.Trim().ToLower() ?? string.Empty;

            // The match is on FullUserIdentifier, and the order is by FullUserIdentifierReverse.
            Users = new ObservableCollection<UserModel>(myUsersCache.Where(x => x.FullUserIdentifier.ToLower().Contains(searchText)).OrderBy(x => x.FullUserIdentifierReverse));

            // The first user and index 0 travel as a tuple in the sender. Nothing is raised when
            // no user matches.
            if (Users.Any())
                OnSetSelectedItem?.Invoke(Tuple.Create(Users.First(), 0), new EventArgs());
        }

        public void UpdateAge()
        {
            OnPropertyChanged(nameof(Age));
        }

        /// <summary>
        /// Each user is saved in its own popup: the list has nothing left to save
        /// </summary>
        public Task SaveAsync(Action theCallback)
        {
            // The callback runs right away, and an already completed task is returned.
            theCallback?.Invoke();
            return Task.CompletedTask;
        }

        #endregion /Methods
    }
}
