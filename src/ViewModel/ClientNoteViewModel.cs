/*
 * Backs a dialog that adds or edits a single client note, held as an activity log. The constructor
 * keeps two separate copies of the passed log: an untouched baseline and an editable one. Change
 * detection, the audit entry and the close prompt all compare these two copies. Init loads the
 * client and the category choices in the background. SaveAsync validates the note, adds or updates
 * it through the activity log controller, records an audit entry and fills Result, and runs the
 * caller's callback only after a successful add or update.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;


namespace WelnoVo.ViewModel
{
    public class ClientNoteViewModel : BaseViewModel
    {
        /// <summary>
        /// Compares the edited copy to the baseline with NonHashEquals, so SaveAsync skips saving
        /// when nothing was edited.
        /// </summary>
        public override bool HasChanges => !ActivityLog.NonHashEquals(myOriginalActivityLog);
        public List<string> Clients { get { return myClients; } set { myClients = value; OnPropertyChanged(nameof(Clients)); } }
        /// <summary>
        /// The client ID comes from myClient, which Init loads, and not from the selected string.
        /// The list only ever holds that one client.
        /// </summary>
        public string SelectedClient { get { return mySelectedClient; } set { mySelectedClient = value; if (!String.IsNullOrEmpty(mySelectedClient)) { ActivityLog.ClientID = myClient.ClientID; } OnPropertyChanged(nameof(SelectedClient)); } }
        public int SelectedClientIndex { get { return mySelectedClientIndex; } set { mySelectedClientIndex = value; OnPropertyChanged(nameof(SelectedClientIndex)); } }
        public ActivityLogModel ActivityLog { get { return myActivityLog; } set { myActivityLog = value; OnPropertyChanged(nameof(ActivityLog)); } }
        public bool IsNew { get { return myIsNewNote; } set { myIsNewNote = value; OnPropertyChanged(nameof(IsNew)); } }


        public List<string> ActivityTypes { get { return myActivityTypes; } set { myActivityTypes = value; OnPropertyChanged(nameof(ActivityTypes)); } }
        /// <summary>
        /// Turns the chosen description back into an ID on the log, so ActivityLog must already be
        /// set. The constructor sets it before Init runs.
        /// </summary>
        public string SelectedActivityType { get { return mySelectedActivityType; } set { mySelectedActivityType = value; ActivityLog.ActivityTypeID = mySelectedActivityType.GetActivityTypeID(); OnPropertyChanged(nameof(SelectedActivityType)); } }
        public string NoteDisplayDate { get { return myNoteDisplayDate; } set { myNoteDisplayDate = value; OnPropertyChanged(nameof(NoteDisplayDate)); } }
        public IClientNoteResult Result { get; set; }


        /// <summary>
        /// The command is created on first access and then reused.
        /// </summary>
        public ICommand CmdSetActualDateToToday { get { return myCmdSetActualDateToToday ??= new Updater<object>(x => ProcessCmdSetActualDateToToday()); } set => myCmdSetActualDateToToday = value; }
        private ClientModelExtended myClient;
        private List<string> myClients;
        private string mySelectedClient;
        private int mySelectedClientIndex;
        private ActivityLogModel myOriginalActivityLog;
        private ActivityLogModel myActivityLog;
        private bool myIsNewNote;
        private List<string> myActivityTypes;
        private string mySelectedActivityType;
        private string myNoteDisplayDate;
        private ICommand myCmdSetActualDateToToday;


        /// <summary>
        /// Separate copies keep edits from reaching the baseline. Init is started without awaiting,
        /// so loading can finish after the dialog appears.
        /// </summary>
        public ClientNoteViewModel(Window theWindow, string theTitle, ActivityLogModel theActivityLog) : base(theWindow, theTitle) { myOriginalActivityLog = new ActivityLogModel(theActivityLog); ActivityLog = new ActivityLogModel(theActivityLog); Init(); }


        /// <summary>
        /// Result is created first so SaveAsync can read its Status even if loading fails. myClient
        /// must load before LoadClients, and IsNew must be set before LoadActivityTypes because
        /// IsNew decides which category is selected. Errors are logged without a prompt.
        /// </summary>
        private async void Init()
        {
            try
            {
                StartStopWaitSpinner(true);
                Result = CommonFactory.Instance.CreateClientNoteResult();
                Result.Status = ResultStatus.NO_CHANGE;
                myClient = await ClientsController.Instance.GetClientAsync(ActivityLog.ClientID);
                // An ID of zero or less means the note has not been stored yet.
                IsNew = ActivityLog.ActivityLogID <= 0;
                LoadClients();
                LoadActivityTypes();
            }
            catch (Exception ex) { App.LogError(ex, ex.Message, false); }
            finally { StartStopWaitSpinner(false); }
        }


        private void LoadClients()
        {
            // Only the note's own client is offered, so the selection is always index 0.
            Clients = new List<string>() { myClient.FullClientIdentifierReverse };
            SelectedClientIndex = 0;
        }


        private void LoadActivityTypes()
        {
            List<ActivityTypeModel> types = new List<ActivityTypeModel>();
            // Collects the non-default note relations. A relation whose activity type is missing
            // from App.ActivityTypes is skipped.
            foreach (ActivityTypeEventTypeRelModel activityTypeETR in App.ActivityTypeEventTypeRels.Where(x => (x.EventTypeID == (int)EventTypes.NOTE) && !x.IsDefault))
            {
                ActivityTypeModel at = App.ActivityTypes.FirstOrDefault(x => x.ActivityTypeID == activityTypeETR.ActivityTypeID);
                if (at != null) { types.Add(at); }
            }
            // Sorted by description, so "Call" comes before "Visit". The default category is then
            // inserted at position 0, ahead of the sorted names.
            ActivityTypes = types.OrderBy(x => x.Description).Select(x => x.Description).ToList();
            ActivityTypeEventTypeRelModel isDefaultRel = App.ActivityTypeEventTypeRels.FirstOrDefault(x => x.IsDefault && x.EventTypeID == (int)EventTypes.NOTE);
            if (isDefaultRel != null) { ActivityTypes.Insert(0, App.ActivityTypes.First(x => x.ActivityTypeID == isDefaultRel.ActivityTypeID).Description ?? ""); }
            // The placeholder keeps the list from being empty. RequiredFieldsValidated rejects it
            // as a category.
            if (!ActivityTypes.Any()) { ActivityTypes.Add("None Configured"); }
            // New notes get the first entry, which is the default category when one exists.
            // Existing notes keep their stored category.
            SelectedActivityType = IsNew ? ActivityTypes.First() : ActivityLog.ActivityTypeFormatted;
        }


        private void ProcessCmdSetActualDateToToday()
        {
            ActivityLog.ActualDate = DateTime.Now;
            // The display text is taken from the value just stored, so it shows the same time as
            // the log.
            NoteDisplayDate = ActivityLog.ActualDate.ToString();
        }


        public async Task SaveAsync(Action theSaveCallback)
        {
            try
            {
                // Each early return below leaves Status unchanged. The callback in finally
                // therefore runs only when Status was set to ADDED or UPDATED.
                if (IsBusy) { return; }
                StartStopWaitSpinner(true);
                if (!HasChanges) { return; }
                if (!RequiredFieldsValidated()) { return; }
                //Do Save
                List<ActivityLogModel> activityLogs = IsNew ? await ActivityLogController.Instance.AddActivityLogsAsync(new List<ActivityLogModel>() { ActivityLog }).ConfigureAwait(false) : await ActivityLogController.Instance.UpdateActivityLogsAsync(new List<ActivityLogModel>() { ActivityLog }).ConfigureAwait(false);
                // Stops without changing Status when the controller returned nothing usable.
                if (!NoteSaved(activityLogs)) { return; }
                Result.Status = IsNew ? ResultStatus.ADDED : ResultStatus.UPDATED;
                // The audit entry stores the status name with the before and after text of the
                // log, for example "Note ADDED".
                App.AddAuditEntry($"Note {Result.Status}", myOriginalActivityLog.ToString(), activityLogs.First().ToString());
                Result.ActivityLog = activityLogs.First();
            }
            catch (Exception ex) { App.LogError(ex, $"The following error occured while attempting to add the note.\n\n{ex.Message}.\n\nClose this window. Confirm the note was not actually added. If it did not add, try again.\n\nIf the problem persists, contact tech support.", true); }
            finally { StartStopWaitSpinner(false); if (Result.Status == ResultStatus.ADDED || Result.Status == ResultStatus.UPDATED) { theSaveCallback?.Invoke(); } }
        }


        private bool RequiredFieldsValidated()
        {
            // Requires all four together: a date other than DateTime.MinValue, non-empty content,
            // and a category that is neither empty nor the placeholder.
            if (!ActivityLog.ActualDate.Equals(DateTime.MinValue) && !String.IsNullOrEmpty(ActivityLog.Content) && !String.IsNullOrEmpty(ActivityLog.ActivityTypeFormatted) && !ActivityLog.ActivityTypeFormatted.Equals("None Configured")) { return true; }
            App.ShowMessageBox("Required Data Missing", "Oops, it looks like one or more of the following fields are missing data.\n\n- Category\n- Actual Date\n- Note\n\nPlease make sure this data is entered and try again.", MessageBoxImage.Asterisk, MessageBoxButton.OK);
            return false;
        }


        private bool NoteSaved(IEnumerable<ActivityLogModel> theActivityLogs)
        {
            // A save counts as successful only when the first returned log has a positive ID,
            // meaning the store assigned or kept one.
            if (theActivityLogs != null && theActivityLogs.Any() && theActivityLogs.First().ActivityLogID > 0) { return true; }
            App.ShowMessageBox("Oops, that's not right.", $"For some reason the note item did not save.\n\nPlease try that again.\n\nIf the problem persists, check the application error logs and contact tech support.", MessageBoxImage.Hand, MessageBoxButton.OK);
            return false;
        }


        public bool ConfirmCloseWithChanges()
        {
            // Compares the ToString text of both copies rather than using HasChanges. When the
            // text matches, the window closes without asking.
            if (Equals(myOriginalActivityLog.ToString(), ActivityLog.ToString())) { return true; }
            return App.ShowMessageBox("Close Without Saving?", "Oops, it looks like there are unsaved changes. Are you sure you want to close the window?\n\nAll changes will be lost.", MessageBoxImage.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }
    }
}
