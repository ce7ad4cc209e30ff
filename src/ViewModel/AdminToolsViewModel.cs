/*
 * Gives an admin window a set of commands, mostly for opening popups. Each command property builds
 * an Updater<object> on first read and caches it in its backing field. The wrapped lambda ignores
 * its parameter and calls one private Process method. Most of those methods pass a Views value to
 * App.ShowPopup. The users and volunteers commands also pass UsersCallback, and the update command
 * calls Updater.Instance instead of opening a popup.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Utilities;

namespace WelnoVo.ViewModel
{
    public class AdminToolsViewModel : BaseViewModel
    {
        #region Fields, Getters & Setters

        /// <summary>
        /// The same lazy pattern is used by every command property: the ?? builds the command only
        /// while the field is null, so repeated reads return the same instance.
        /// </summary>
        public ICommand CmdAnalytics
        {
            get { return myCmdAnalytics ?? (myCmdAnalytics = new Updater<object>(x => { ProcessCmdAnalytics(); })); }
            // Assigning a custom command replaces the cached one. Assigning null makes the next
            // read build a fresh default command.
            set { myCmdAnalytics = value; }
        }
        private ICommand myCmdAnalytics;

        public ICommand CmdUsers
        {
            get { return myCmdUsers ?? (myCmdUsers = new Updater<object>(x => { ProcessCmdUsers(); })); }
            set { myCmdUsers = value; }
        }
        private ICommand myCmdUsers;

        public ICommand CmdVolunteers
        {
            get { return myCmdVolunteers ?? (myCmdVolunteers = new Updater<object>(x => { ProcessCmdVolunteers(); })); }
            set { myCmdVolunteers = value; }
        }
        private ICommand myCmdVolunteers;

        public ICommand CmdAuditLogs
        {
            get { return myCmdAuditLogs ?? (myCmdAuditLogs = new Updater<object>(x => { ProcesssCmdAuditLogs(); })); }
            set { myCmdAuditLogs = value; }
        }
        private ICommand myCmdAuditLogs;

        public ICommand CmdApplicationErrorLogs
        {
            get
            {
                return myCmdApplicationErrorLogs
                       ?? (myCmdApplicationErrorLogs =
                           new Updater<object>(x => { ProcesssCmdApplicationErrorLogs(); }));
            }
            set { myCmdApplicationErrorLogs = value; }
        }
        private ICommand myCmdApplicationErrorLogs;

        public ICommand CmdClientAdmin
        {
            get { return myCmdClientAdmin ?? (myCmdClientAdmin = new Updater<object>(x => { ProcessCmdClientAdmin(); })); }
            set { myCmdClientAdmin = value; }
        }
        private ICommand myCmdClientAdmin;

        public ICommand CmdSystemSettings
        {
            get { return myCmdSystemSettings ?? (myCmdSystemSettings = new Updater<object>(x => { ProcessCmdSystemSettings(); })); }
            set { myCmdSystemSettings = value; }
        }
        private ICommand myCmdSystemSettings;

        public ICommand CmdDonors
        {
            get { return myCmdDonors ?? (myCmdDonors = new Updater<object>(x => { ProcessCmdDonors(); })); }
            set { myCmdDonors = value; }
        }
        private ICommand myCmdDonors;

        public ICommand CmdCheckForUpdates
        {
            get { return myCmdCheckForUpdates ?? (myCmdCheckForUpdates = new Updater<object>(x => { ProcessCmdCheckForUpdates(); })); }
            set { myCmdCheckForUpdates = value; }
        }
        private ICommand myCmdCheckForUpdates;

        #endregion

        #region Constructors

        /// <summary>
        /// The base constructor receives the window and title before Init runs, so Init can rely on
        /// base state.
        /// </summary>
        public AdminToolsViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle)
        {
            Init();
        }

        #endregion

        #region Private, Protected, Internal Methods
        private void Init()
        {

        }

        private void ProcessCmdAnalytics()
        {
            App.ShowPopup(Views.REPORTS);
        }
        private void ProcessCmdUsers()
        {
            // The second argument is left null. UsersCallback is passed so that App.RefreshUsers
            // runs when App invokes that delegate.
            App.ShowPopup(Views.MANAGE_USERS, null, UsersCallback);
        }

        private void ProcessCmdVolunteers()
        {
            // Volunteers shares UsersCallback with the users popup, so either popup triggers the
            // same user refresh.
            App.ShowPopup(Views.VOLUNTEERS, null, UsersCallback);
        }

        /// <summary>
        /// The sender and event arguments are ignored; any invocation refreshes users.
        /// </summary>
        private void UsersCallback(object theSender, EventArgs theArgs)
        {
            App.RefreshUsers();
        }

        private void ProcesssCmdAuditLogs()
        {
            App.ShowPopup(Views.AUDIT_LOGS);
        }

        private void ProcesssCmdApplicationErrorLogs()
        {
            App.ShowPopup(Views.APPLICATION_ERROR_LOGS);
        }

        private void ProcessCmdSystemSettings()
        {
            App.ShowPopup(Views.SYSTEM_SETTINGS);
        }

        private void ProcessCmdClientAdmin()
        {
            App.ShowPopup(Views.CLIENT_ADMIN);
        }
        private void ProcessCmdDonors()
        {
            App.ShowPopup(Views.DONORS);
        }
        private void ProcessCmdCheckForUpdates()
        {
            // No popup here: the work goes to the shared Updater.Instance singleton, with true
            // passed through as given.
            Updater.Instance.UpgradeSystemAsync(true);
        }

        #endregion
    }
}
