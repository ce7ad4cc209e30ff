/*
 * Holds the report name and save path for the reports window and raises OnRunReport when the user
 * runs a report. The name starts as a time-stamped default, and every change rewrites the
 * save-location text. After a report is written, ReportCompleteCallback adds or raises a "(n)"
 * suffix so the next run gets a fresh name. Building the view model also starts loading
 * App.Clients if it is empty.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WelnoVo.Common;
using WelnoVo.Common.Controllers;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Helpers;
using WelnoVo.Common.Interfaces;
using WelnoVo.Model;

namespace WelnoVo.ViewModel
{
    public class ReportsViewModel : BaseViewModel
    {
        private string myReportName;
        private System.Windows.Media.Brush myReportNameBorderBrush;
        private string myReportSaveLocation;

        private System.Windows.Input.ICommand myCmdRunReport;
        private System.Windows.Input.ICommand myCmdClose;

        #region Event Handlers
        /// <summary>
        /// Public delegate field; a handler with RunReport's signature receives the name and the
        /// completion callback.
        /// </summary>
        public EventHandler<RunReportEventArgs> OnRunReport;

        #endregion

        #region Properties
        public string ReportName
        {
            get => myReportName;
            set
            {
                myReportName = value;
                // The save-location text is rebuilt before ReportName is announced, so both always
                // describe the same name.
                UpdateReportSaveLocation();
                OnPropertyChanged("ReportName");
            }
        }

        public System.Windows.Media.Brush ReportNameBorderBrush
        {
            get => myReportNameBorderBrush;
            set
            {
                myReportNameBorderBrush = value;
                OnPropertyChanged("ReportNameBorderBrush");
            }
        }

        public string ReportSaveLocation
        {
            get => myReportSaveLocation;
            set
            {
                myReportSaveLocation = value;
                OnPropertyChanged("ReportSaveLocation");
            }
        }

        #endregion

        #region Commands
        public System.Windows.Input.ICommand CmdRunReport
        {
            get => myCmdRunReport ?? (myCmdRunReport = new Updater<object>((x) => ProcessCmdRunReport()));
            set => myCmdRunReport = value;
        }

        public System.Windows.Input.ICommand CmdClose
        {
            get => myCmdClose ?? (myCmdClose = new Updater<object>((x) => ProcessCommandExit()));
            set => myCmdClose = value;
        }
        #endregion

        #region Constructors
        public ReportsViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle)
        {
            this.Init();
        }

        #endregion

        #region Methods

        private void Init()
        {
            SetDefaultReportName();
            LoadClientDataAsync();
        }

        private async void LoadClientDataAsync()
        {
            // Clients already loaded by other screens are reused, and no second fetch is made.
            if (App.Clients.Any())
                return;
            // Runs inside an async void call made from the constructor, so App.Clients may still
            // be empty for a moment after the window opens.
            App.Clients = await ClientsController.Instance.GetClientsAsync();
        }

        private void ProcessSeletedTabItem()
        {
        }

        private void SetDefaultReportName()
        {
            // "hh" is the 12-hour hour and "tt" the AM/PM designator, so a run at 2:05 in the
            // afternoon ends in "_0205PM".
            ReportName = $"ClientData_{DateTime.Now.ToString("yyyyMMdd_hhmmtt")}";
            // The ReportName setter above has already done this; the call repeats it.
            UpdateReportSaveLocation();
        }

        private void UpdateReportSaveLocation()
        {
            // Get default reports directory location
            ReportSaveLocation = $"Report Location: {GetReportLocation() + ReportName}.xlsx";
        }

        /// <summary>
        /// Joins the default reports directory with a backslash, and the caller appends the name
        /// and ".xlsx".
        /// </summary>
        public string GetReportLocation()
        {
            return App.DIRECTORY_DEFAULT_REPORTS + "\\";
        }

        private void ProcessCmdRunReport()
        {
            OnRunReport?.Invoke(this, new RunReportEventArgs()
            {
                ReportName = ReportName,
                ReportCompletedCallback = ReportCompleteCallback
            });
        }

        /// <summary>
        /// Examines the last three characters for a "(n)" suffix: "Data" becomes "Data(1)", and
        /// "Data(1)" has "(1)" removed, its digit read as 1, and becomes "Data(2)".
        /// </summary>
        private void ReportCompleteCallback(string theReportName)
        {
            var myCounter = 0;
            if (theReportName.Length > 3 && theReportName.Substring(theReportName.Length-3).Contains("(") && theReportName.Substring(theReportName.Length-3).Contains(")"))
            {
                // Only the single character before ")" is parsed; if it is not a digit, TryParse
                // sets the counter to 0 and the name gets "(1)".
                int.TryParse(theReportName.Substring(theReportName.Length-2, 1), out myCounter);
                theReportName = theReportName.Substring(0, theReportName.Length-3);
            }

            // The increment happens inside the interpolation, so the suffix is the stored counter
            // plus one.
            ReportName = $"{theReportName}({myCounter = myCounter+1})";
        }

        private void ProcessCommandExit()
        {
            CloseWindow();
        }
        #endregion
    }
}
