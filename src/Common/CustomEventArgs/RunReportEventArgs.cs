/*
 * Event data for running a report: a report name, the items to report on as a WPF ItemCollection,
 * and the list of column names to show. The parameterless constructor leaves all three null so
 * they can be set afterward.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace WelnoVo.Common.CustomEventArgs {
    public class RunReportEventArgs : EventArgs {
        public RunReportEventArgs() { }

        public RunReportEventArgs(string theReportName, ItemCollection theReportData, List<string> theShowColumns) {
            ReportName = theReportName;
            ReportData = theReportData;
            ShowColumns = theShowColumns;
        }

        public string ReportName { get; set; }

        public ItemCollection ReportData { get; set; }

        public List<string> ShowColumns { get; set; }

        /// <summary>
        /// An optional callback that takes a string; neither constructor fills it, so it must be
        /// assigned on its own.
        /// </summary>
        public Action<string> ReportCompletedCallback { get; set; }
    }
}
