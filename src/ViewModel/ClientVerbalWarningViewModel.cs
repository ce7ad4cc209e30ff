using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;
using System.Windows;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Service;
using System.Threading.Tasks;
using WelnoVo.Common.Controllers;

namespace WelnoVo.ViewModel
{
    /// <summary>
    /// The view model for the Client Verbal Warning window. Built with MVVM and WPF in mind.
    /// </summary>
    public class ClientVerbalWarningViewModel : BaseViewModel
    {
        private ClientModelExtended myClient;
        private ClientVerbalWarningRelModel myOriginalVerbalWarning;
        private ClientVerbalWarningRelModel myClientVerbalWarningRelModel;

        private bool myIsClientEditable;
        private List<string> myClients;
        private string mySelectedClient;
        private int mySelectedClientIndex;

        private string myVerbalWarningDisplayDate;
        private string myCloseDisplayDate;

        private ICommand myCmdSetIssuedOnDatetoToday;
        private ICommand myCmdSetClosedDateToToday;

        /// <summary>
        /// Compares the edited instance with the snapshot taken in the constructor.
        /// </summary>
        public override bool HasChanges => !ClientVerbalWarning.NonHashEquals(myOriginalVerbalWarning);

        public ClientVerbalWarningRelModel ClientVerbalWarning 
        { 
            get => myClientVerbalWarningRelModel; 
            set 
            {
                myClientVerbalWarningRelModel = value;
                OnPropertyChanged(nameof(ClientVerbalWarningRelModel));
            } 
        }

        /// <summary>
        /// Indicates whether the verbal warning is new (not yet saved).
        /// </summary>
        public bool IsNew
        {
            get => myIsClientEditable;
            set
            {
                myIsClientEditable = value;
                OnPropertyChanged("IsClientEditable");
            }
        }

        /// <summary>
        /// Contains the list of Clients to bind to the Client's ComboBox list.
        /// </summary>
        public List<string> Clients
        {
            get => myClients;
            set
            {
                myClients = value;
                OnPropertyChanged(nameof(Clients));
            }
        }

        /// <summary>
        /// The currently selected Client for the Client's ComboBox list.
        /// </summary>
        public string SelectedClient
        {
            get => mySelectedClient;
            set
            {
                mySelectedClient = value;
                OnPropertyChanged(nameof(SelectedClient));
            }
        }

        /// <summary>
        /// The selected Client's index for the Client's ComboBox list.
        /// </summary>
        public int SelectedClientIndex
        {
            get => mySelectedClientIndex;
            set
            {
                mySelectedClientIndex = value;
                OnPropertyChanged(nameof(SelectedClientIndex));
            }
        }

        public string VerbalWarningDisplayDate
        {
            get => myVerbalWarningDisplayDate;
            set
            {
                myVerbalWarningDisplayDate = value;
                OnPropertyChanged(nameof(VerbalWarningDisplayDate));
            }
        }

        public string CloseDisplayDate
        {
            get => myCloseDisplayDate;
            set
            {
                myCloseDisplayDate = value;
                OnPropertyChanged(nameof(CloseDisplayDate));
            }
        }

        /// <summary>
        /// Object containing data to be passed back from VerbalWarning window (i.e. after saving, see SaveAsync() implementation).
        /// </summary>
        public IClientVerbalWarningResult Result { get; set; }



        /// <summary>
        /// Commands user's ability to update the verbal warning's issued date to equal the current date.
        /// </summary>
        public ICommand CmdSetIssuedOnDatetoToday
        {
            get => myCmdSetIssuedOnDatetoToday ?? (myCmdSetIssuedOnDatetoToday = new Updater<object>((x) => ProcessCmdSetVerbalWarningDateToToday()));
            set => myCmdSetIssuedOnDatetoToday = value;
        }

        /// <summary>
        /// Commands user's ability to update the verbal warning's closed date to equal the current date.
        /// </summary>
        public ICommand CmdSetClosedDateToToday
        {
            get => myCmdSetClosedDateToToday ?? (myCmdSetClosedDateToToday = new Updater<object>((x) => ProcessCmdSetCloseDateToToday()));
            set => myCmdSetClosedDateToToday = value;
        }

        /// <summary>
        /// ClientVerbalWarnings View Model's constructor that Initializes the ClientVerbalWarning.
        /// </summary>
        /// <param name="theClientVerbalWarning">The ClientVerbalWarningRelModel to update.</param>
        /// <param name="theWindow">The WPF window associated to this ClientVerbalWarningViewModel.</param>
        public ClientVerbalWarningViewModel(ClientVerbalWarningRelModel theClientVerbalWarning, ClientModelExtended theClient, Window theWindow, string theTitle) : base(theWindow, theTitle)
        {
            // The snapshot and the edited instance come from separate constructions, so edits made
            // through ClientVerbalWarning do not touch the instance HasChanges compares against.
            myOriginalVerbalWarning = new ClientVerbalWarningRelModel(theClientVerbalWarning);
            ClientVerbalWarning = new ClientVerbalWarningRelModel(theClientVerbalWarning);
            myClient = theClient;
            Init();
        }

        /// <summary>
        /// Calls various initialization methods associated to this ViewModel. Convenience method for cleaner code.
        /// </summary>
        private void Init()
        {
            try
            {
                StartStopWaitSpinner(true);
                Result = CommonFactory.Instance.CreateClientVerbalWarningResult();
                // Until a save succeeds, Result refers to the instance being edited; a successful
                // save replaces it with the first returned item.
                Result.ClientVerbalWarning = ClientVerbalWarning;
                // NO_CHANGE stays in place unless SaveAsync succeeds; the callback in SaveAsync
                // depends on this value.
                Result.Status = ResultStatus.NO_CHANGE;
                // An ID of zero or less means the record has not been saved yet, so SaveAsync adds
                // it instead of updating it.
                IsNew = ClientVerbalWarning.ClientVerbalWarningRelID <= 0;
                LoadClients();
            }
            catch (Exception ex)
            {
                App.LogError(ex, ex.Message, false);
            }
            finally
            {
                StartStopWaitSpinner(false);
            }
        }

        /// <summary>
        /// Loads associated Clients for the Client's ComboBox list.
        /// Please note: this is just an assignment, not an async operation.
        /// </summary>
        private void LoadClients()
        {
            // The list holds only this client, so index 0 always selects it.
            Clients = new List<string> { myClient.FullClientIdentifierReverse };
            SelectedClientIndex = 0;
        }

        /// <summary>
        /// Sets the verbal warning date to today.
        /// </summary>
        private void ProcessCmdSetVerbalWarningDateToToday()
        {
            ClientVerbalWarning.VerbalWarningDate = DateTime.Now;
            // The display text uses the default DateTime format of the current culture.
            VerbalWarningDisplayDate = ClientVerbalWarning.VerbalWarningDate.ToString();
        }

        private void ProcessCmdSetCloseDateToToday()
        {
            ClientVerbalWarning.CloseDate = DateTime.Now;
            CloseDisplayDate = ClientVerbalWarning.CloseDate.ToString();
        }

        /// <summary>
        /// Adds the current client verbal warning through the ClientsController if it is new,
        /// or updates it otherwise.
        /// </summary>
        public async Task SaveAsync(Action theSaveCompleteCallback)
        {
            try
            {
                // Both early returns still pass through the finally block, so the spinner call and
                // the status check there run every time.
                if (IsBusy || !RequiredDataEntered())
                {
                    return;
                }

                StartStopWaitSpinner(true);

                // Runs before the add or update, so empty dates are sent as the minimum value.
                ClientsController.SetEmptyDateTimePropertiesToMinimum(ClientVerbalWarning);

                List<ClientVerbalWarningRelModel> theNewVerbalWarnings;
                if (IsNew)
                {
                    theNewVerbalWarnings = await ClientsController.Instance.AddClientVerbalWarnings(new List<ClientVerbalWarningRelModel> { ClientVerbalWarning });
                }
                else
                {
                    theNewVerbalWarnings = await ClientsController.Instance.UpdateClientVerbalWarnings(new List<ClientVerbalWarningRelModel> { ClientVerbalWarning });
                }

                // On failure a message is shown and Status stays as it was, so no status change is
                // recorded for this attempt.
                if (!VerbalWarningSaved(theNewVerbalWarnings))
                {
                    return;
                }

                // Status is set before the audit entry so the entry's title reads ADDED or
                // UPDATED.
                Result.Status = IsNew ? ResultStatus.ADDED : ResultStatus.UPDATED;
                App.AddAuditEntry($"Verbal Waring {Result.Status}", myOriginalVerbalWarning.ToString(), theNewVerbalWarnings.First().ToString());

                Result.ClientVerbalWarning = theNewVerbalWarnings.First();
            }
            catch (Exception ex)
            {
                App.LogError(ex, "The following error occured while attempting to add a verbal warning for " + myClient.FullClientIdentifier + ".\n\n" + ex.Message + ".\n\n" +
                        "Close this window. Confirm the verbal warning was not actually added/updated. If it did not add, try again.\n\n" +
                        "If the problem persists, contact tech support.", true);
            }
            finally
            {
                StartStopWaitSpinner(false);
                // Status is never reset inside SaveAsync, so after one successful save the
                // callback also runs on later calls that return early.
                if (Result.Status == ResultStatus.ADDED || Result.Status == ResultStatus.UPDATED)
                {
                    theSaveCompleteCallback?.Invoke();
                }
            }
        }

        private bool RequiredDataEntered()
        {
            // A save needs both an issued date other than DateTime.MinValue and a non-empty
            // reason.
            if (!ClientVerbalWarning.VerbalWarningDate.Equals(DateTime.MinValue) &&
                !string.IsNullOrEmpty(ClientVerbalWarning.Reason))
            {
                return true;
            }

            App.ShowMessageBox("Required Info Missing", "Please enter an issued date and a reason for the verbal warning, and then try again.", MessageBoxImage.Asterisk, MessageBoxButton.OK);
            return false;
        }

        private bool VerbalWarningSaved(List<ClientVerbalWarningRelModel> theNewVerbalWarnings)
        {
            // An empty list makes First throw, which is then handled by the catch in SaveAsync.
            if (theNewVerbalWarnings is not null && theNewVerbalWarnings.First().ClientVerbalWarningRelID > 0)
            {
                return true;
            }

            App.ShowMessageBox("Oops, that's not right.", "Verbal warning did not save. Try again.\n\nIf the problem persists, check the application error logs and contact tech support.", MessageBoxImage.Error, MessageBoxButton.OK);
            return false;
        }

        /// <summary>
        /// Checks to see if the User would like to a.) leave without saving after making changes OR b.) exit despite not making changes.
        /// </summary>
        /// <returns>TRUE if the window may close; FALSE otherwise.</returns>
        public bool ConfirmCloseWithChanges()
        {
            // The window closes without asking if nothing changed, or if both the issued date and
            // the reason are empty even when other fields changed.
            if (!HasChanges || (ClientVerbalWarning.VerbalWarningDate.Equals(DateTime.MinValue) && string.IsNullOrEmpty(ClientVerbalWarning.Reason)))
            {
                return true;
            }

            return App.ShowMessageBox("Close Without Saving?", "Oops, it looks like you're in the middle of saving changes. Are you sure you want to close the window?\n\nAll changes will be lost.", MessageBoxImage.Question, MessageBoxButton.YesNo)
                      == MessageBoxResult.Yes;
        }
    }
}
