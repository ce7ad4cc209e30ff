/*
 * Loads the audit entries of one day from this computer's audit logger and from the server, merges
 * them by AuditLogID, and keeps them newest first in a cache. AuditLogs is the part of that cache
 * whose text contains the search text. Changing SelectedDate reloads from both sources, while
 * changing SearchText only filters the cache again. The view supplies the GetSelectedAuditLogs and
 * SelectAllLogs delegates, so copying and select-all can reach the list's own selection. InitAsync
 * runs the first load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WelnoVo.Common.Controllers;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Common.Loggers;
using WelnoVo.Model;

namespace WelnoVo.ViewModel
{
    /// <summary>
    /// The view model of the Audit Logs popup: the audit entries of the chosen day, those this computer wrote
    /// (App.AddAuditEntry) and those the server holds, narrowed by the search text.
    /// </summary>
    public class AuditLogsViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// The search box starts with this text, and RefreshAuditLogs treats it like an empty
        /// search so that every entry shows.
        /// </summary>
        private const string SEARCH_PLACEHOLDER = "Search...";

        /// <summary>
        /// Holds every entry of the loaded day, newest first; searching rebuilds AuditLogs from
        /// here without asking the logger or server again.
        /// </summary>
        private List<AuditLogModel> myAuditLogsCache = new List<AuditLogModel>();
        private ObservableCollection<AuditLogModel> myAuditLogs;
        private AuditLogModel mySelectedAuditLog;
        /// <summary>
        /// Starts at the current time, so InitAsync loads today's entries.
        /// </summary>
        private DateTime? mySelectedDate = DateTime.Now;
        private string mySearchText = SEARCH_PLACEHOLDER;
        private bool myAllLogsSelected;
        private ICommand myCmdSetDateToday;
        private ICommand myCmdRefresh;
        private ICommand myCmdCopyAuditLogsContent;

        #endregion

        #region Properties

        /// <summary>
        /// Set by the view to return the rows chosen in the list; if it is unset the copy command
        /// passes null, which CopyToClipboard treats as no selection.
        /// </summary>
        public Func<List<AuditLogModel>> GetSelectedAuditLogs { get; set; }

        /// <summary>
        /// Set by the view; AllLogsSelected passes its new value here to select or clear every row.
        /// </summary>
        public Action<bool> SelectAllLogs { get; set; }

        public EventHandler<BoolChangedEventArgs> SelectUnselectAll;

        /// <summary>
        /// With 12 entries shown this reads "12 Audit Log(s)"; the AuditLogs setter raises it
        /// because it depends on that list.
        /// </summary>
        public string GbHeader => $"{AuditLogs?.Count} Audit Log(s)";

        public ObservableCollection<AuditLogModel> AuditLogs
        {
            get => myAuditLogs;
            set
            {
                myAuditLogs = value;
                OnPropertyChanged(nameof(AuditLogs));
                OnPropertyChanged(nameof(GbHeader));
            }
        }

        public AuditLogModel SelectedAuditLog
        {
            get => mySelectedAuditLog;
            set
            {
                mySelectedAuditLog = value;
                OnPropertyChanged(nameof(SelectedAuditLog));
            }
        }

        public DateTime? SelectedDate
        {
            get => mySelectedDate;
            set
            {
                mySelectedDate = value;
                OnPropertyChanged(nameof(SelectedDate));
                // Each date change starts a load that is not awaited; a load whose date no longer
                // matches drops its result.
                _ = LoadAuditLogsAsync();
            }
        }

        public string SearchText
        {
            get => mySearchText;
            set
            {
                mySearchText = value;
                OnPropertyChanged(nameof(SearchText));
                // Only the cached entries are filtered again; nothing is fetched.
                RefreshAuditLogs();
            }
        }

        public bool AllLogsSelected
        {
            get => myAllLogsSelected;
            set
            {
                myAllLogsSelected = value;
                OnPropertyChanged(nameof(AllLogsSelected));
                SelectAllLogs?.Invoke(myAllLogsSelected);
            }
        }

        public ICommand CmdSetDateToday
        {
            // Goes through the SelectedDate setter so that picking today also reloads.
            get => myCmdSetDateToday ?? (myCmdSetDateToday = new Updater<object>(x => SelectedDate = DateTime.Now));
            set => myCmdSetDateToday = value;
        }

        public ICommand CmdRefresh
        {
            get => myCmdRefresh ?? (myCmdRefresh = new Updater<object>(x => _ = LoadAuditLogsAsync()));
            set => myCmdRefresh = value;
        }

        public ICommand CmdCopyAuditLogsContent
        {
            get => myCmdCopyAuditLogsContent ?? (myCmdCopyAuditLogsContent = new Updater<object>(x => CopyToClipboard(GetSelectedAuditLogs?.Invoke(), "audit log")));
            set => myCmdCopyAuditLogsContent = value;
        }

        #endregion

        #region Constructors

        public AuditLogsViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the audit logs of the selected day; called once the popup shows.
        /// </summary>
        public Task InitAsync()
        {
            return LoadAuditLogsAsync();
        }

        private async Task LoadAuditLogsAsync()
        {
            // A cleared date leaves the current list as it is.
            if (SelectedDate == null)
            {
                return;
            }

            try
            {
                StartStopWaitSpinner(true);

                // Keeps the date being loaded, so the check after the awaits can see whether
                // SelectedDate changed in the meantime.
                var theDate = SelectedDate.Value;
                var theLogs = await Task.Run(() => AuditLogger.Instance.GetAuditLogs(theDate)).ConfigureAwait(false);
                // The server query covers the same day, from its start to the time 23, 59, 59, 999
                // given to GetDateWithTimeOfDay.
                var theServerLogs = await AuditLogController.Instance.GetAuditLogsByDateRangeAsync(new DateRangeModel
                {
                    FromDate = theDate.GetDateWithTimeOfDay(),
                    ToDate = theDate.GetDateWithTimeOfDay(23, 59, 59, 999)
                }).ConfigureAwait(false);

                // A later load for another day has taken over
                if (theDate != SelectedDate)
                {
                    return;
                }

                // An entry the server holds may also be in this computer's log
                theLogs.AddRange(theServerLogs.Where(x => theLogs.All(y => y.AuditLogID != x.AuditLogID)));
                // After the merge, local IDs 1 and 2 plus server IDs 2 and 3 give entries 1, 2 and
                // 3, which are sorted by CreateDate, newest first, before they replace the cache.
                myAuditLogsCache = theLogs.OrderByDescending(x => x.CreateDate).ToList();
                RefreshAuditLogs();
            }
            catch (Exception ex)
            {
                // On failure the cache and the shown list keep their earlier contents.
                App.LogError(ex, "Error loading the audit logs.", true);
            }
            finally
            {
                // Hides the spinner whether the load finished, was outdated or failed.
                StartStopWaitSpinner(false);
            }
        }

        private void RefreshAuditLogs()
        {
            // The text is lowercased so matching ignores case; an empty or placeholder search
            // becomes an empty string, which every entry contains.
            var theText = string.IsNullOrEmpty(SearchText) || SearchText.Equals(SEARCH_PLACEHOLDER) ? string.Empty : SearchText.ToLower();
            // Each entry is matched on its ToString text; assigning a new collection raises
            // AuditLogs and GbHeader together.
            AuditLogs = new ObservableCollection<AuditLogModel>(myAuditLogsCache.Where(x => x.ToString().ToLower().Contains(theText)));
        }

        #endregion
    }
}
