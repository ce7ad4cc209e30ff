/*
 * Lists the states sorted by name, and adds, edits and deletes them. RefreshAllDataAsync loads all
 * states plus the states in use. It runs at construction, on the refresh command, after each
 * delete attempt and after a popup reports a change. The in-use list it fills is what keeps a
 * state out of a delete, so deleting relies on an earlier refresh. The loaded states are also
 * stored on App.States for the rest of the application.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace WelnoVo.ViewModel
{
    /// <summary>
    /// The view model of the States tab: lists the states and adds, edits and deletes them.
    /// </summary>
    public class StatesViewModel : BaseViewModel
    {
        #region Member Variables

        private ObservableCollection<StateModel> myStates;

        private StateModel mySelectedState;

        // The states that clients, donors, users or volunteers use: these cannot be deleted
        private List<StateModel> myStatesInUse = new List<StateModel>();

        private ICommand myCmdRefresh;
        private ICommand myCmdAddState;
        private ICommand myCmdEditState;
        private ICommand myCmdRemoveStates;

        #endregion Member Variables

        #region Properties

        /// <summary>
        /// While States is still null the header reads "States ()".
        /// </summary>
        public string HeaderStates => $"States ({States?.Count})";

        public ObservableCollection<StateModel> States
        {
            get { return myStates; }
            set
            {
                myStates = value;
                // Setting States also raises HeaderStates, so the count in the header follows the
                // list.
                OnPropertyChanged("States");
                OnPropertyChanged("HeaderStates");
            }
        }

        public StateModel SelectedState
        {
            get { return mySelectedState; }
            set
            {
                mySelectedState = value;
                OnPropertyChanged("SelectedState");
            }
        }

        public ICommand CmdRefresh
        {
            // The task is discarded here. RefreshAllDataAsync catches and logs its own exceptions
            // and stops the spinner in its finally block.
            get { return myCmdRefresh ?? (myCmdRefresh = new Updater<object>(x => _ = RefreshAllDataAsync())); }
            set { myCmdRefresh = value; }
        }

        public ICommand CmdAddState
        {
            // Adding opens the State popup on a blank StateModel. Adding and editing share
            // AddEditStateResult, so both end in a reload.
            get { return myCmdAddState ?? (myCmdAddState = new Updater<object>(x => App.ShowPopup(Views.STATE, new StateModel(), AddEditStateResult))); }
            set { myCmdAddState = value; }
        }

        public ICommand CmdEditState
        {
            get { return myCmdEditState ?? (myCmdEditState = new Updater<object>(x => ProcessCmdEditState())); }
            set { myCmdEditState = value; }
        }

        /// <summary>
        /// Deletes the states given as the command parameter (the list's selected items)
        /// </summary>
        public ICommand CmdRemoveStates
        {
            // A null parameter becomes an empty list. Each selected item is cast to StateModel, so
            // the bound list must hold only states.
            get { return myCmdRemoveStates ?? (myCmdRemoveStates = new Updater<IList>(x => _ = ProcessRemoveStatesAsync(x?.Cast<StateModel>().ToList() ?? new List<StateModel>()))); }
            set { myCmdRemoveStates = value; }
        }

        #endregion Properties

        #region Construction

        public StatesViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle)
        {
            _ = RefreshAllDataAsync();
        }

        #endregion Construction

        #region Methods

        private async Task RefreshAllDataAsync()
        {
            try
            {
                StartStopWaitSpinner(true);
                // After ConfigureAwait(false) the rest of this method may run off the UI thread.
                var theStates = await SystemDataController.Instance.GetAllStatesAsync().ConfigureAwait(false);
                States = new ObservableCollection<StateModel>(theStates.OrderBy(x => x.Name));
                App.States = theStates;
                // If this call throws, States and App.States already hold the new states, but
                // myStatesInUse keeps the states from the previous refresh.
                myStatesInUse = await SystemDataController.Instance.GetStatesInUseAsync().ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                App.LogError(exc, "Error refreshing the states.");
            }
            finally
            {
                StartStopWaitSpinner(false);
            }
        }

        private void ProcessCmdEditState()
        {
            if (SelectedState != null)
            {
                App.ShowPopup(Views.STATE, SelectedState, AddEditStateResult);
            }
        }

        /// <summary>
        /// Leaves out the states in use, confirms and deletes the others, then reloads the list.
        /// </summary>
        private async Task ProcessRemoveStatesAsync(List<StateModel> theSelectedStates)
        {
            // ConfirmDelete receives a test that matches each state by StateID against the in-use
            // states, and a label of the ID followed by the name.
            var theStates = ConfirmDelete(theSelectedStates, x => myStatesInUse.Any(y => y.StateID == x.StateID), x => $"{x.StateID} {x.Name}", "States");
            // When the returned list is empty, the method returns before any delete or reload.
            if (!theStates.Any())
            {
                return;
            }

            try
            {
                StartStopWaitSpinner(true);
                // Only the states left after the in-use check are sent to the controller.
                ProcessDeleted(await SystemDataController.Instance.DeleteStatesAsync(theStates).ConfigureAwait(false), theStates, "State");
            }
            catch (Exception exc)
            {
                App.LogError(exc, "Error attempting to delete states.");
            }

            // The reload runs whether or not the delete threw, so the list and the in-use states
            // come fresh from the controller afterwards.
            await RefreshAllDataAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Reloads the list when the State popup added or updated a state
        /// </summary>
        private void AddEditStateResult(object theSender, EventArgs theArgs)
        {
            // A sender that is not a state result, or a result with status NO_CHANGE, leaves the
            // list as it is.
            if (theSender is IResult<StateModel> theResult && theResult.Status != ResultStatus.NO_CHANGE)
            {
                _ = RefreshAllDataAsync();
            }
        }

        #endregion Methods
    }
}
