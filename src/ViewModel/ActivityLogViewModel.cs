/*
 * Backs a popup that edits one activity log entry. It keeps the entry as given and an editable
 * ActivityLog, comparing them for HasChanges; SaveChanges adds or updates the edited one through
 * ActivityLogController, writes an audit entry and passes the saved model to the callback as
 * sender. Close asks before discarding unsaved edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WelnoVo.Common.Controllers;
using WelnoVo.Model;

namespace WelnoVo.ViewModel
{
    /// <summary>
    /// The view model of the Activity Log popup: shows an activity log entry and saves changes to its content.
    /// </summary>
    public class ActivityLogViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// The state as given: what HasChanges compares with and the audit entry's before text.
        /// </summary>
        private ActivityLogModel myOriginalActivityLog;
        private ActivityLogModel myActivityLog;

        #endregion

        #region Properties

        public override bool HasChanges => !ActivityLog.NonHashEquals(myOriginalActivityLog);

        public ActivityLogModel ActivityLog
        {
            get => myActivityLog;
            set
            {
                myActivityLog = value;
                OnPropertyChanged(nameof(ActivityLog));
            }
        }

        /// <summary>
        /// An ID of zero or less means not yet stored, so SaveChanges adds instead of updating.
        /// </summary>
        private bool IsNew => ActivityLog.ActivityLogID <= 0;

        #endregion

        #region Constructors

        public ActivityLogViewModel(Window theWindow, string theTitle, ActivityLogModel theActivityLog) : base(theWindow, theTitle)
        {
            myOriginalActivityLog = new ActivityLogModel(theActivityLog);
            ActivityLog = new ActivityLogModel(theActivityLog);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Saves the entry if it changed and hands the saved entry to the callback.
        /// </summary>
        public async Task SaveChanges(EventHandler theSaveCallback)
        {
            // Guards against a second save while one runs; with nothing changed it returns without
            // calling back.
            if (IsBusy || !HasChanges)
            {
                return;
            }

            try
            {
                StartStopWaitSpinner(true);

                var theActivityLogs = new List<ActivityLogModel> { ActivityLog };
                // After these awaits with ConfigureAwait(false) the rest may run on a thread-pool
                // thread, including the message box and callback.
                theActivityLogs = IsNew
                    ? await ActivityLogController.Instance.AddActivityLogsAsync(theActivityLogs).ConfigureAwait(false)
                    : await ActivityLogController.Instance.UpdateActivityLogsAsync(theActivityLogs).ConfigureAwait(false);

                var theSaved = theActivityLogs?.FirstOrDefault();
                // A missing result or one without a positive ID counts as failure: no audit and no
                // callback, though finally still stops the spinner.
                if (theSaved == null || theSaved.ActivityLogID <= 0)
                {
                    App.ShowMessageBox("Oops, that's not right.", "For some reason the activity log did not save.\n\nPlease try that again.\n\nIf the problem persists, check the application error logs and contact tech support.", MessageBoxImage.Error);
                    return;
                }

                App.AddAuditEntry($"Activity Log {(IsNew ? "ADDED" : "UPDATED")}", myOriginalActivityLog.ToString(), theSaved.ToString());
                theSaveCallback?.Invoke(theSaved, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                App.LogError(ex, $"Error saving the activity log.\n\n{ex.Message}", true);
            }
            finally
            {
                StartStopWaitSpinner(false);
            }
        }

        /// <summary>
        /// True when the popup may close: nothing changed, or the user agrees to lose the changes.
        /// </summary>
        public bool Close()
        {
            return ConfirmCloseWithChanges();
        }

        #endregion
    }
}
