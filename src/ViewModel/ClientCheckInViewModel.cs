/*
 * Drives a check-in dialog that adds or edits one activity log entry for a single client. The
 * constructor keeps two copies of the supplied log: an untouched snapshot used for change
 * detection and auditing, and a working copy bound to the UI. Init starts the result at NO_CHANGE,
 * decides from the ID whether this is a new entry, and fills the client and activity-type lists.
 * SaveAsync runs the restriction prompts, field validation and then an add or update through
 * ActivityLogController. ConfirmCloseWithChanges compares the snapshot and the working copy by
 * their string forms.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.Text;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;


namespace WelnoVo.ViewModel
{
    public class ClientCheckInViewModel : BaseViewModel
    {
        public List<string> Clients { get { return myClients; } set { myClients = value; OnPropertyChanged(nameof(Clients)); } }
        /// <summary>
        /// ProcessSelectedClient runs only for a non-empty value, so clearing the selection leaves
        /// ActivityLog.ClientID as it was; it always uses myClient, whichever string is selected.
        /// </summary>
        public string SelectedClient { get { return mySelectedClient; } set { mySelectedClient = value; if (!String.IsNullOrEmpty(mySelectedClient)) { ProcessSelectedClient(); } OnPropertyChanged(nameof(SelectedClient)); } }
        public int SelectedClientIndex { get { return mySelectedClientIndex; } set { mySelectedClientIndex = value; OnPropertyChanged(nameof(SelectedClientIndex)); } }
        public ActivityLogModel ActivityLog { get { return myActivityLog; } set { myActivityLog = value; OnPropertyChanged(nameof(ActivityLog)); } }
        public bool IsNew { get { return myIsNewCheckIn; } set { myIsNewCheckIn = value; OnPropertyChanged(nameof(IsNew)); } }


        public List<string> ActivityTypes { get { return myActivityTypes; } set { myActivityTypes = value; OnPropertyChanged(nameof(ActivityTypes)); } }
        /// <summary>
        /// The setter writes the matching type ID into ActivityLog, so ActivityLog must already be
        /// assigned before any type is selected.
        /// </summary>
        public string SelectedActivityType { get { return mySelectedActivityType; } set { mySelectedActivityType = value; ActivityLog.ActivityTypeID = mySelectedActivityType.GetActivityTypeID(); OnPropertyChanged(nameof(SelectedActivityType)); } }
        public string CheckInDisplayDate { get { return myCheckInDisplayDate; } set { myCheckInDisplayDate = value; OnPropertyChanged(nameof(CheckInDisplayDate)); } }
        public IClientCheckInResult Result { get; set; }


        /// <summary>
        /// The command is created on first access and cached in the backing field.
        /// </summary>
        public ICommand CmdSetActualDateToToday { get { return myCmdSetActualDateToToday ??= new Updater<object>(x => ProcessCmdSetActualDateToToday()); } set => myCmdSetActualDateToToday = value; }
        private ClientModelExtended myClient;
        private List<string> myClients;
        private string mySelectedClient;
        private int mySelectedClientIndex;
        private ActivityLogModel myOriginalActivityLog;
        private ActivityLogModel myActivityLog;
        private bool myIsNewCheckIn;
        private List<string> myActivityTypes;
        private string mySelectedActivityType;
        private string myCheckInDisplayDate;
        private ICommand myCmdSetActualDateToToday;


        /// <summary>
        /// Both copies are made before Init because Init reads ActivityLog.ActivityLogID.
        /// LoadClients dereferences myClient, so a null client makes Init throw, and that exception
        /// is logged inside Init.
        /// </summary>
        public ClientCheckInViewModel(Window theWindow, string theTitle, ActivityLogModel theActivityLog, ClientModelExtended theClient = null) : base(theWindow, theTitle) { myOriginalActivityLog = new ActivityLogModel(theActivityLog); ActivityLog = new ActivityLogModel(theActivityLog); myClient = theClient; Init(); }


        private void Init()
        {
            try
            {
                StartStopWaitSpinner(true);
                Result = CommonFactory.Instance.CreateClientCheckInResult();
                Result.Status = ResultStatus.NO_CHANGE;
                // An ID of zero or less marks an unsaved entry. This flag chooses add or update in
                // SaveAsync and the initial type in LoadActivityTypes, so it must be set before
                // that call.
                IsNew = ActivityLog.ActivityLogID <= 0;
                LoadClients();
                LoadActivityTypes();
            }
            catch (Exception ex) { App.LogError(ex, ex.Message, false); }
            finally { StartStopWaitSpinner(false); }
        }


        private void LoadClients()
        {
            // The list holds only the passed client, and index 0 selects it.
            Clients = new List<string>() { myClient.FullClientIdentifierReverse };
            SelectedClientIndex = 0;
        }


        private void LoadActivityTypes()
        {
            List<ActivityTypeModel> types = new List<ActivityTypeModel>();
            // Collects the non-default check-in types, skipping relations whose type ID has no
            // entry in App.ActivityTypes.
            foreach (ActivityTypeEventTypeRelModel activityTypeETR in App.ActivityTypeEventTypeRels.Where(x => (x.EventTypeID == (int)EventTypes.CHECK_IN) && !x.IsDefault))
            {
                ActivityTypeModel at = App.ActivityTypes.FirstOrDefault(x => x.ActivityTypeID == activityTypeETR.ActivityTypeID);
                if (at != null) { types.Add(at); }
            }
            ActivityTypes = types.OrderBy(x => x.Description).Select(x => x.Description).ToList();
            ActivityTypeEventTypeRelModel isDefaultRel = App.ActivityTypeEventTypeRels.FirstOrDefault(x => x.IsDefault && x.EventTypeID == (int)EventTypes.CHECK_IN);
            // The default type is inserted after sorting so it stays on top. For example,
            // non-default types "Meal" and "Bed" with default "Shower" give Shower, Bed, Meal.
            // First throws if the default relation names an unknown type ID.
            if (isDefaultRel != null) { ActivityTypes.Insert(0, App.ActivityTypes.First(x => x.ActivityTypeID == isDefaultRel.ActivityTypeID).Description ?? ""); }
            // The placeholder keeps the list non-empty so First() below works;
            // RequiredFieldsValidated rejects it on save.
            if (!ActivityTypes.Any()) { ActivityTypes.Add("None Configured"); }
            // New entries start on the first item, which is the default type when one is
            // configured. Existing entries keep their stored type, and assigning it also rewrites
            // ActivityTypeID.
            SelectedActivityType = IsNew ? ActivityTypes.First() : ActivityLog.ActivityTypeFormatted;
        }


        private void ProcessCmdSetActualDateToToday()
        {
            ActivityLog.ActualDate = DateTime.Now;
            // The display text uses DateTime's default ToString for the current culture.
            CheckInDisplayDate = ActivityLog.ActualDate.ToString();
        }


        private void ProcessSelectedClient()
        {
            ActivityLog.ClientID = myClient.ClientID;
            OnPropertyChanged(nameof(ActivityLog));
        }


        public async Task SaveAsync(Action theSaveCallback)
        {
            try
            {
                // An early return still runs the finally block. That block stops the spinner and
                // fires the callback only when Status is ADDED or UPDATED.
                if (IsBusy) { return; }
                StartStopWaitSpinner(true);
                // Restrictions are checked before field validation, so a client who is refused or
                // declined never sees the missing-data message.
                if (!CanCheckClientIn() || !RequiredFieldsValidated()) { return; }
                //Do Save
                List<ActivityLogModel> activityLogs = IsNew ? await ActivityLogController.Instance.AddActivityLogsAsync(new List<ActivityLogModel>() { ActivityLog }).ConfigureAwait(false) : await ActivityLogController.Instance.UpdateActivityLogsAsync(new List<ActivityLogModel>() { ActivityLog }).ConfigureAwait(false);
                if (!CheckInSaved(activityLogs)) { return; }
                Result.Status = IsNew ? ResultStatus.ADDED : ResultStatus.UPDATED;
                // The audit entry pairs the untouched snapshot with the saved record, both as
                // strings.
                App.AddAuditEntry($"Client Check-In {Result.Status}", myOriginalActivityLog.ToString(), activityLogs.First().ToString());
                Result.ActivityLog = activityLogs.First();
            }
            catch (Exception ex) { App.LogError(ex, $"The following error occured why attempting to check in {myClient.FullClientIdentifier}\n\n{ex.Message}.\n\nClose this window. Confirm the client was not checked in. If not, try checking the client in again.\n\nIf the problem persists, contact tech support.", true); }
            finally { StartStopWaitSpinner(false); if (Result.Status == ResultStatus.ADDED || Result.Status == ResultStatus.UPDATED) { theSaveCallback?.Invoke(); } }
        }


        private bool CanCheckClientIn()
        {
            // Trespassed or banned clients, and housed clients when CheckInRestrictionHasHousing
            // is set, are refused outright with no override.
            if (myClient.IsTrespassed || myClient.IsBanned) { App.ShowMessageBox("Restricted From Check-In!", $"{SelectedClient} is restricted and cannot be checked in at this time.", MessageBoxImage.Warning, MessageBoxButton.OK); return false; }
            if (App.AppConfig.CheckInRestrictionHasHousing && myClient.HasHousing) { App.ShowMessageBox("Restricted From Check-In!", $"We're showing {SelectedClient} has housing and cannot be checked in at this time.\n\nPlease select a different client or exit this window", MessageBoxImage.Warning, MessageBoxButton.OK); return false; }
            StringBuilder sb = new StringBuilder();
            // Soft warnings are gathered into one Yes/No prompt. If both apply, the blank line
            // from AppendLine() separates the two messages; if neither applies, check-in proceeds
            // without asking.
            if (App.AppConfig.VerifyCovidOrientation && !myClient.CovidOrientationCompleted) { sb.AppendLine($"{SelectedClient} has not completed the required covid orienation.\n\nAre you sure you want to complete this check-in?"); }
            if (App.AppConfig.CheckInAlertHasHousing && myClient.HasHousing) { sb.AppendLine().AppendLine($"{SelectedClient} is known to have housing and may be restricted from check-in.\n\nAre you sure you want to complete this check-in?"); }
            if (sb.Length == 0) { return true; }
            return App.ShowMessageBox("Wait!", sb.ToString(), MessageBoxImage.Warning, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }


        private bool RequiredFieldsValidated()
        {
            // Requires a set date, non-empty content, and a type other than empty or the "None
            // Configured" placeholder.
            if (!ActivityLog.ActualDate.Equals(DateTime.MinValue) && !String.IsNullOrEmpty(ActivityLog.Content) && !String.IsNullOrEmpty(ActivityLog.ActivityTypeFormatted) && !ActivityLog.ActivityTypeFormatted.Equals("None Configured")) { return true; }
            App.ShowMessageBox("Required Data Missing", "Oops, it looks like one or more of the following fields are missing data.\n\n- Check-In Type\n- Check-In Date\n- Description\n\nPlease make sure this data is entered and try again.", MessageBoxImage.Asterisk, MessageBoxButton.OK);
            return false;
        }


        private bool CheckInSaved(IEnumerable<ActivityLogModel> theActivityLogs)
        {
            // A save counts only if the first returned log now has a positive ID assigned.
            if (theActivityLogs != null && theActivityLogs.Any() && theActivityLogs.First().ActivityLogID > 0) { return true; }
            App.ShowMessageBox("Oops, that's not right.", $"For some reason the check-in item did not save.\n\nPlease try that again.\n\nIf the problem persists, check the application error logs and contact tech support.", MessageBoxImage.Hand, MessageBoxButton.OK);
            return false;
        }


        public bool ConfirmCloseWithChanges()
        {
            // Changes are detected by comparing ToString output, so edits show only if
            // ActivityLogModel.ToString includes the edited fields.
            if (Equals(myOriginalActivityLog.ToString(), ActivityLog.ToString())) { return true; }
            return App.ShowMessageBox("Close Without Saving?", "Oops, it looks like there are unsaved changes. Are you sure you want to close the window?\n\nAll changes will be lost.", MessageBoxImage.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }
    }
}
