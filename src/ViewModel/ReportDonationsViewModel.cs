/*
 * Loads the donations of a date range, thirty days back to today by default, into a cache and
 * filters them in memory by search text for the donations report. LoadDataAsync fetches and then
 * filters. ProcessFilters only reads the cache again, so a change of search text does not refetch.
 * After each filter, the totals line is rebuilt on the UI thread from the selection the view
 * supplies through GetSelectedDonations. Opening a donation shows its popup and reloads from the
 * popup's callback.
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
    ///     The donations report: the donations of a date range by search text, with the totals of the selected ones
    /// </summary>
    public class ReportDonationsViewModel : BaseReportViewModel<DonorDonationModel>
    {
        private List<DonorDonationModel> myDonationsCache = new List<DonorDonationModel>();
        private string myDonationTotals;

        /// <summary>
        ///     The donations the user has selected in the list
        /// </summary>
        public Func<List<DonorDonationModel>> GetSelectedDonations;

        public ReportDonationsViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle, "Donations Report")
        {
            // The default range runs from 30 days before today up to today.
            FromDate = DateTime.Today.AddDays(-30);
            ToDate = DateTime.Today;
        }

        public string DonationTotals
        {
            get => myDonationTotals;
            set
            {
                myDonationTotals = value;
                OnPropertyChanged(nameof(DonationTotals));
            }
        }

        public Task InitAsync()
        {
            return LoadDataAsync();
        }

        protected override async Task LoadDataAsync()
        {
            WaitSpinner(true);
            // A missing from date falls back to DateTime.MinValue and a missing to date to today.
            // A null result gives an empty cache.
            myDonationsCache = await DonorController.Instance.GetDonorDonationsAsync(new DateRangeModel
            {
                FromDate = (FromDate ?? DateTime.MinValue).GetDateWithTimeOfDay(),
                ToDate = (ToDate ?? DateTime.Today).GetDateWithTimeOfDay(23, 59, 59, 59)
            }).ConfigureAwait(false) ?? new List<DonorDonationModel>();

            ProcessFilters();
            WaitSpinner(false);
            DisplayUpdateMessage($"{myDonationsCache.Count} donations loaded");
        }

        protected override void ProcessFilters()
        {
            // Null search text becomes an empty string, which every text contains, so with no
            // search every cached donation is listed.
            string theSearchText = SearchText?.ToLower().Trim() ?? string.Empty;

            // Matches the text anywhere in the identifier, organization, description and note
            // joined by spaces, so a search can also span two neighbouring fields. Results are
            // listed newest donation first.
            ReportData = myDonationsCache.Where(x => $"{x.FullIdentifier} {x.OrganizationName} {x.FullDescription} {x.Note}".ToLower().Contains(theSearchText))
                                         .OrderByDescending(x => x.DonationDate).ToList();
            // Invoke runs the totals refresh on the UI thread and waits for it, because after
            // ConfigureAwait(false) the load may continue on another thread.
            Application.Current.Dispatcher.Invoke(RefreshDonationTotals);
        }

        /// <summary>
        ///     The count and value of the selected donations against those listed
        /// </summary>
        public void RefreshDonationTotals()
        {
            // With no selection callback set, the selection counts as empty. An example result is
            // "2 of 10 donations selected | Value: $50.00 of $400.00", with the currency formatted
            // for the current culture.
            List<DonorDonationModel> theSelected = GetSelectedDonations?.Invoke() ?? new List<DonorDonationModel>();
            DonationTotals = $"{theSelected.Count} of {ReportData.Count} donations selected | Value: {theSelected.Sum(x => x.Value) ?? 0:c} of {ReportData.Sum(x => x.Value) ?? 0:c}";
        }

        /// <summary>
        ///     Opens the donation with its donor
        /// </summary>
        public void OpenDonorDonation()
        {
            DonorDonationModel theItem = SelectedItem;
            if (theItem == null)
            {
                return;
            }

            // Copies the report row's donation fields into a DonationModel; the donor in the popup
            // is built from the same row.
            DonationModel theDonation = new DonationModel
            {
                DonationID = theItem.DonationID, DonorID = theItem.DonorID, DonationTypeID = theItem.DonationTypeID, Description = theItem.Description,
                SubDescription = theItem.SubDescription, Value = theItem.Value, Note = theItem.Note, DonationDate = theItem.DonationDate, CreateDate = theItem.CreateDate
            };
            // Reloads from the popup's callback, whatever the popup reports, and does not await
            // the load.
            App.ShowPopup(Views.DONATION, Tuple.Create(new DonorModel(theItem), theDonation), (s, e) => LoadDataAsync());
        }

        protected override IBaseReport<DonorDonationModel> GetReport() => ReportFactory.Instance.GetDonationsReport();
    }
}
