/*
 * Loads the error log entries saved for one chosen day from XML files and shows them in a list,
 * newest first, with an option to keep only entries whose UserID is positive. Setting SelectedDate
 * or ExcludeSystemLogsIsChecked starts a reload. The files are read on a worker thread, and then
 * AppErrorLogs is replaced and the header count is refreshed. Two flags keep loads from
 * overlapping: a request that arrives during a load is remembered and run once that load ends.
 * Selecting all entries and copying the chosen ones go through two delegates assigned from outside
 * this class.
 */
using WelnoVo.Common.Service;
using WelnoVo.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.IO;
using System.Text;

namespace WelnoVo.ViewModel
{
    /// <summary>
    /// The view model for the Application Error Logs window. Built with MVVM and WPF in mind.
    /// 
    /// ASSUMPTIONS MADE:
    /// 
    /// - User will want to view AppErrorLogs (a.k.a. Error Logs encountered by the app), so this 
    /// ViewModel serves to enable the User to manipulate what AppErrorLogs they would like to see.
    /// Manipulation is achieved by the User selecting which day they would like to load logs from; 
    /// the rest is taken care of by the XMLService (pulls the data), and this view model 
    /// (loads it into the ListBox control as ErrorLogs s).
    /// 
    /// </summary>
    public class ApplicationErrorLogsViewModel : BaseViewModel
    {
        /// <summary>
        /// True while LoadAppErrorLogsAsync is running, and cleared in its finally block so that a
        /// failed load cannot block later loads.
        /// </summary>
        private bool myIsLoadingLogs = false;
        /// <summary>
        /// Records that a load was requested while another was running. It holds at most one
        /// pending request, however many arrive.
        /// </summary>
        private bool myIsReloadAsked = false;
        private ObservableCollection<ErrorLogModel> myAppErrorLogs;
        private ErrorLogModel mySelectedAppErrorLog;
        private int mySelectedAppErrorLogIndex;
        private DateTime? mySelectedDate;
        private string myDateSearchText;
        public string myGbHeader;
        private bool myAllLogsSelected = false;
        private bool myExcludeSystemLogsIsChecked = false;
        private SelectionMode mySelectionMode;

        private ICommand myCmdSetDateToday;
        private ICommand myCmdCopyErrorLogsContent;

        /// <summary>
        /// Supplies the currently selected list entries for copying. If it is unassigned, null is
        /// passed to CopyToClipboard.
        /// </summary>
        public Func<List<ErrorLogModel>> GetSelectedErrorLogs { get; set; }

        /// <summary>
        /// Called with the new value each time AllLogsSelected is set. If it is unassigned, nothing
        /// happens.
        /// </summary>
        public Action<bool> SelectAllLogs { get; set; }

        public ObservableCollection<ErrorLogModel> AppErrorLogs
        {
            get => myAppErrorLogs;
            set
            {
                myAppErrorLogs = value;
                OnPropertyChanged(nameof(AppErrorLogs));
            }
        }

        public ErrorLogModel SelectedAppErrorLog
        {
            get => mySelectedAppErrorLog;
            set
            {
                mySelectedAppErrorLog = value;
                OnPropertyChanged(nameof(SelectedAppErrorLog));
            }
        }

        public int SelectedAppErrorLogIndex
        {
            get => mySelectedAppErrorLogIndex;
            set
            {
                mySelectedAppErrorLogIndex = value;
                OnPropertyChanged(nameof(SelectedAppErrorLogIndex));
            }
        }

        /// <summary>
        /// The setter reloads every time it is assigned, even when the value does not change. That
        /// is how Init's assignment produces the first load.
        /// </summary>
        public DateTime? SelectedDate 
        { 
            get => mySelectedDate;
            set
            {
                mySelectedDate = value;
                OnPropertyChanged(nameof(SelectedDate));
                LoadApplicationErrorLogs();
            }
        }

        public string DateSearchDisplayDate
        {
            get => myDateSearchText;
            set
            {
                myDateSearchText = value;
                OnPropertyChanged(nameof(DateSearchDisplayDate));
            }
        }

        public string GbHeader
        {
            get => myGbHeader;
            set
            {
                myGbHeader = value;
                OnPropertyChanged(nameof(GbHeader));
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

        public bool ExcludeSystemLogsIsChecked
        {
            get => myExcludeSystemLogsIsChecked;
            set
            {
                myExcludeSystemLogsIsChecked = value;
                OnPropertyChanged(nameof(ExcludeSystemLogsIsChecked));
                // The list is re-read from the files rather than the current list being filtered,
                // so unchecking the box brings excluded entries back.
                LoadApplicationErrorLogs();
            }
        }

        public SelectionMode SelectionMode
        {
            get => mySelectionMode;
            set
            {
                mySelectionMode = value;
                OnPropertyChanged(nameof(SelectionMode));
            }
        }

        public ICommand CmdSetDateToday
        {
            // The command is created on the first get and reused afterwards, unless the setter
            // replaces it.
            get => myCmdSetDateToday ?? (myCmdSetDateToday = new Updater<object>((x) => ProcessCommandSetDateToToday()));
            set => myCmdSetDateToday = value;
        }

        public ICommand CmdCopyErrorLogsContent
        {
            get => myCmdCopyErrorLogsContent ?? (myCmdCopyErrorLogsContent = new Updater<object>(x => ProcessCommandCopyErrorLogsContent()));
            set => myCmdCopyErrorLogsContent = value;
        }

        /// <summary>
        /// ApplicationErrorLogsViewModel's constructor.
        /// </summary>
        /// <param name="theWindow">The WPF window associated to this view model.</param>
        /// <param name="theWindowTitle">The title of the window.</param>
        public ApplicationErrorLogsViewModel(Window theWindow, string theWindowTitle) : base(theWindow, theWindowTitle)
        {
            Init();
        }

        /// <summary>
        /// Initialization logic specific to Application Error Logs.
        /// </summary>
        private void Init()
        {
            // Assigning SelectedDate here also triggers the first load through its setter.
            // Multiple selection lets several entries be copied at once.
            SelectedDate = DateTime.Now;
            SelectionMode = SelectionMode.Multiple;
        }

        /// <summary>
        /// Loads AppErrorLogs.
        /// </summary>
        private void LoadApplicationErrorLogs()
        {
            // The spinner is turned off in the finally block of LoadAppErrorLogsAsync. The
            // returned task is not awaited, so this method returns before the load finishes.
            StartStopWaitSpinner(true);
            LoadAppErrorLogsAsync();
        }

        private async Task LoadAppErrorLogsAsync()
        {
            // A load is already running, so this call only flags a rerun and keeps the spinner
            // state unchanged.
            if (myIsLoadingLogs)
            {
                // Load again once the running load ends
                myIsReloadAsked = true;
                return;
            }

            try
            {
                myIsLoadingLogs = true;

                var theLogs = await GetErrorLogsAsync().ConfigureAwait(false);

                if (ExcludeSystemLogsIsChecked)
                {
                    // Entries with UserID 0 or below are dropped. Sorting by ErrorLogID in
                    // descending order turns IDs 3, 7, 5 into 7, 5, 3.
                    AppErrorLogs = new ObservableCollection<ErrorLogModel>(theLogs.Where(x => x.UserID > 0).OrderByDescending(x => x.ErrorLogID));
                }
                else
                {
                    AppErrorLogs = new ObservableCollection<ErrorLogModel>(theLogs.OrderByDescending(x => x.ErrorLogID));
                }

                SetGbHeader();

                App.ClosePopup();
            }
            catch (Exception ex)
            {
                App.LogError(ex, $"{ex.Message}", false);
            }
            finally
            {
                myIsLoadingLogs = false;
                StartStopWaitSpinner(false);

                // Runs one more full load so that the latest date and filter values are used. If
                // the checkbox is toggled twice during a load, only one reload follows.
                if (myIsReloadAsked)
                {
                    myIsReloadAsked = false;
                    LoadApplicationErrorLogs();
                }
            }
        }

        private Task<List<ErrorLogModel>> GetErrorLogsAsync()
        {
            return Task.Run(() =>
            {
                List<ErrorLogModel> theLogs = new List<ErrorLogModel>();
                foreach (var theFile in GetErrorLogFiles())
                {
                    // Each matching file is read as a list under the root element
                    // "ArrayOfErrorLogModel". Files that yield no entries add nothing.
                    var theData = XMLService.Instance.ReadDataModelListFromXmlFile<ErrorLogModel>(theFile, "ArrayOfErrorLogModel");
                    if (theData.Any())
                    {
                        theLogs.AddRange(theData);
                    }
                }

                return theLogs;
            });
        }

        private string[] GetErrorLogFiles() 
        {
            // With no usable date, no files are read, so the list ends up empty and the header
            // reads "0 Error Log(s)".
            if (SelectedDate == null || object.Equals(SelectedDate, DateTime.MinValue)) return new string[0];

            // The pattern is an exact file name made of the full month name, a two-digit day and a
            // four-digit year, joined by underscores. Because it contains no wildcards, it matches
            // at most one file. If the directory is missing, the exception reaches the catch block
            // in LoadAppErrorLogsAsync.
            return Directory.GetFiles(App.DIRECTORY_ERROR_LOGS, $"ErrorLog_{SelectedDate?.ToString("MMMM_dd_yyyy")}.xml");
        }

        private void SetGbHeader()
        {
            // When AppErrorLogs is null, the count part of the text is empty.
            GbHeader = $"{AppErrorLogs?.Count()} Error Log(s)";
        }

        /// <summary>
        /// If the selected date is not set to today, sets it to today.
        /// </summary>
        private void ProcessCommandSetDateToToday()
        {
            // Days are compared through their formatted text, so any time earlier today counts as
            // today and no reload happens.
            if (SelectedDate?.ToString("MMMM_dd_yyyy").Equals(DateTime.Now.ToString("MMMM_dd_yyyy")) is true)
            {
                return;
            }

            // This assignment reloads the logs through the SelectedDate setter before the display
            // text is updated.
            SelectedDate = DateTime.Now;
            DateSearchDisplayDate = SelectedDate.ToString();
        }

        private void ProcessCommandCopyErrorLogsContent()
        {
            CopySelectedErrorLogsToClipboard();
        }

        private void CopySelectedErrorLogsToClipboard()
        {
            // Passes the delegate's result along with the label "error log". When
            // GetSelectedErrorLogs is unassigned, the argument is null.
            CopyToClipboard(GetSelectedErrorLogs?.Invoke(), "error log");
        }
    }
}
