/*
 * Builds the client notes report. It loads the notes of the From–To range from the server and
 * joins them to App.Clients by ClientID into a cache of ClientNoteModel. ProcessFilters narrows
 * that cache into ReportData by selected ethnicity and search text, newest ActualDate first. Init
 * loads the ethnicities before the data, and OpenNote reloads after the note popup calls back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Enums;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Interfaces.Reports;
using WelnoVo.Model;

namespace WelnoVo.ViewModel
{
    /// <summary>
    ///     The client notes report: the notes of a date range by the clients' ethnicity and search text
    /// </summary>
    public class ReportClientNotesViewModel : BaseReportViewModel<ClientNoteModel>
    {
        private List<ClientNoteModel> myNotesCache = new List<ClientNoteModel>();

        public ReportClientNotesViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle, "Client Notes Report")
        {
            // By default the range covers the last 30 days up to today.
            FromDate = DateTime.Today.AddDays(-30);
            ToDate = DateTime.Today;
        }

        public void Init()
        {
            LoadEthnicities();
            // Not awaited; the spinner shows while the load runs.
            LoadDataAsync();
        }

        protected override async Task LoadDataAsync()
        {
            WaitSpinner(true);
            try
            {
                // A missing FromDate becomes DateTime.MinValue and a missing ToDate becomes today;
                // the end date is pushed late into its day.
                List<ActivityLogModel> theNotes = await ActivityLogController.Instance.GetNotesByDateRangeAsync(new DateRangeModel
                {
                    FromDate = (FromDate ?? DateTime.MinValue).GetDateWithTimeOfDay(),
                    ToDate = (ToDate ?? DateTime.Today).GetDateWithTimeOfDay(23, 59, 59, 59)
                }).ConfigureAwait(false);

                // This is an inner join, so a note whose ClientID is not in App.Clients is left
                // out of the report.
                myNotesCache = theNotes.Join(App.Clients, x => x.ClientID, y => y.ClientID, (x, y) => new ClientNoteModel(x, y)).ToList();
                ProcessFilters();
            }
            catch (Exception ex)
            {
                App.LogError(ex, $"An error occurred loading the client notes: {ex.Message}", true);
            }
            // Runs after the catch too, so the spinner goes away after an error.
            WaitSpinner(false);
        }

        protected override void ProcessFilters()
        {
            string theSearchText = SearchText?.ToLower().Trim() ?? string.Empty;

            // A note stays only if its client's ethnicity is selected and its identifier or
            // content contains the search text; an empty search matches every note.
            ReportData = myNotesCache.Where(x => mySelectedEthnicityIDs.Contains(x.ClientEthnicityID) &&
                                                 ((x.FullClientIdentifier ?? string.Empty).ToLower().Contains(theSearchText) || (x.Content ?? string.Empty).ToLower().Contains(theSearchText)))
                                     .OrderByDescending(x => x.ActualDate).ToList();
        }

        public void OpenNote()
        {
            if (SelectedItem == null)
            {
                return;
            }

            // The popup's callback reloads the report so that edits show.
            App.ShowPopup(Views.ADD_EDIT_NOTE, SelectedItem, (s, e) => LoadDataAsync());
        }

        protected override IBaseReport<ClientNoteModel> GetReport() => ReportFactory.Instance.GetClientNotesReport();
    }
}
