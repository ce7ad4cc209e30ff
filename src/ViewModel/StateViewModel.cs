using WelnoVo.Common.Controllers;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace WelnoVo.ViewModel
{
    public class StateViewModel : BaseViewModel
    {
        #region Member Variables 

        // Used to track changes
        private StateModel myOriginalState;

        private StateModel myState;

        private StateModel mySelectedState;

        private int mySelectedStateIndex;

        #endregion Member Variables 

        #region Properties 

        public override bool HasChanges => State.NonHashEquals(myOriginalState) == false;

        /// <summary>
        /// The entered/edited state
        /// </summary>
        public StateModel State
        {
            get { return myState; }
            set
            {
                myState = value;
                OnPropertyChanged("State");
            }
        }

        /// <summary>
        /// the list of selected states (if any)
        /// </summary>
        public List<StateModel> SelectedStates { get; set; }

        /// <summary>
        /// The "currently" selected state
        /// </summary>
        public StateModel SelectedState
        {
            get { return mySelectedState; }
            set
            {
                mySelectedState = value;
                OnPropertyChanged("SelectedState");
                OnPropertyChanged("StatesHeader");
                OnPropertyChanged("StatesValueHeader");
            }
        }

        public int SelectedStateIndex
        {
            get { return mySelectedStateIndex; }
            set
            {
                mySelectedStateIndex = value;
                OnPropertyChanged("SelectedStateIndex");
            }
        }

        /// <summary>
        /// The state.Name property
        /// </summary>
        public string Name
        {
            get => State.Name;
            set
            {
                State.Name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// The state.Code property
        /// </summary>
        public string Code
        {
            get => State.Code;
            set
            {
                State.Code = value;
                OnPropertyChanged("Code");
            }
        }

        /// <summary>
        /// Set if the state is new
        /// </summary>
        private bool IsNew => State.StateID <= 0;

        /// <summary>
        /// The result of this ViewModel - contains a list of added, updated, and/or deleted items
        /// </summary>
        public IResult<StateModel> Result { get; set; }

        #endregion Properties 

        #region Construction 

        public StateViewModel(Window theWindow, string theTitle, StateModel theState)
            : base(theWindow, theTitle)
        {
            myOriginalState = new StateModel(theState);

            Init();
        }

        #endregion Construction 

        #region Methods 

        /// <summary>
        /// Setup the viewmodel
        /// </summary>
        private void Init()
        {
            StartStopWaitSpinner(true);

            State = new StateModel(myOriginalState);
            Result = CommonFactory.Instance.CreateResultObject<StateModel>();

            Result.Object = State;
            Result.Status = Common.Enums.ResultStatus.NO_CHANGE;

            StartStopWaitSpinner(false);
        }

        /// <summary>
        /// Save the State (if valid)
        /// </summary>
        /// <param name="theCallback"></param>
        public async Task SaveAsync(Action theCallback)
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                StartStopWaitSpinner(true);

                // Confirm all the new fields have been filled out properly
                if (ValidateRequiredFields() == false)
                {
                    return;
                }

                List<StateModel> _states;

                if (IsNew)
                {
                    // Save the state
                    _states = await SystemDataController.Instance.AddStatesAsync(new List<StateModel>() { State })
                        .ConfigureAwait(false);
                }
                else
                {
                    // Save the state
                    _states = await SystemDataController.Instance.UpdateStatesAsync(new List<StateModel>() { State })
                        .ConfigureAwait(false);
                }

                StateModel _result = _states.FirstOrDefault();

                // Confirm the save actually happened correctly
                if (IsSaved(_result) == false)
                {
                    return;
                }

                // Let caller and user know it worked
                Result.Status = IsNew ? Common.Enums.ResultStatus.ADDED : Common.Enums.ResultStatus.UPDATED;

                App.AddAuditEntry($"State {Result.Status}", myOriginalState.ToString(), _result.ToString());

                Result.Object = _result;
                theCallback?.Invoke();
            }
            catch (Exception e)
            {
                App.LogError(e, $"An error occurred saving state - {State}: {e.Message}", false);
            }
            finally
            {
                StartStopWaitSpinner(false);
            }
        }

        /// <summary>
        /// Check if theState.Name and theState.Code are filled out.
        /// Required for all state record updates
        /// </summary>
        /// <returns></returns>
        private bool ValidateRequiredFields()
        {
            if (State == null
                || (string.IsNullOrEmpty(State.Name) == false
                && string.IsNullOrEmpty(State.Code) == false))
            {
                return true;
            }

            App.ShowMessageBox("Required Data Missing", $"Oops, it looks like one or more of the following fields are missing data.\n\n\t- Name\n\t- Code\n\nState not saved.", MessageBoxImage.Information, MessageBoxButton.OK);

            return false;
        }

        /// <summary>
        /// Confirm the state has finished saving (have valid StateID)
        /// </summary>
        /// <param name="theState">the returned state</param>
        /// <returns></returns>
        private bool IsSaved(StateModel theState)
        {
            if (theState != null && theState.StateID > 0)
            {
                return true;
            }

            App.ShowMessageBox("Oops, that's not right.", "For some reason the state did not save properly for\n\n" + theState?.ToString() + "\n\nPlease try that again.\n\nIf the problem persists, check the application error logs and contact tech support.", MessageBoxImage.Error, MessageBoxButton.OK);

            return false;
        }

        public bool CancelConfirmed()
        {
            if (!HasChanges)
            {
                return true;
            }

            return (MessageBox.Show("Any changes made will be lost." + Environment.NewLine + Environment.NewLine
                + "Still wish to continue?", "Wait!",
                 MessageBoxButton.YesNo) == MessageBoxResult.Yes);
        }

        #endregion Methods 
    }
}
