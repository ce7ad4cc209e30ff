/*
 * Filters the clients App holds into the clients report by checked ethnicities, checked client
 * types and a name search. Init builds the client type list with every type checked, plus a Blank
 * entry with ID 0, and seeds the selected type IDs from it. Checking or unchecking a type adds or
 * removes its ID and refilters at once. ProcessFilters starts from a fresh copy of App.Clients on
 * each call, so loading data is only a refilter. A client saved from the edit view replaces its
 * entry in App.Clients, and the report is then refiltered.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WelnoVo.Common.CustomParams;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Helpers;
using WelnoVo.Common.Interfaces.Reports;
using WelnoVo.Model;

namespace WelnoVo.ViewModel
{
    /// <summary>
    ///     The clients report: the loaded clients by ethnicity, client type and search text
    /// </summary>
    public class ReportClientsViewModel : BaseReportViewModel<ClientModelExtended>
    {
        private readonly SearchClientHelper mySearchClientHelper = new SearchClientHelper();
        /// <summary>
        /// IDs of the checked client types. Add appends even an ID already present, and each Remove
        /// takes out one occurrence.
        /// </summary>
        private List<int> mySelectedClientTypeIDs = new List<int>();
        private ObservableCollection<ClientTypeModel> myClientTypes = new ObservableCollection<ClientTypeModel>();

        public ReportClientsViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle, "Clients Report")
        {
        }

        public ObservableCollection<ClientTypeModel> ClientTypes
        {
            get => myClientTypes;
            set
            {
                myClientTypes = value;
                OnPropertyChanged(nameof(ClientTypes));
            }
        }

        public void Init()
        {
            ClientTypes = new ObservableCollection<ClientTypeModel>(App.ClientTypes.Select(x => new ClientTypeModel { ClientTypeID = x.ClientTypeID, Description = x.Description, IsChecked = true })
                .Append(new ClientTypeModel { ClientTypeID = 0, Description = "Blank", IsChecked = true }));
            // Every type starts checked, so the selected IDs start as all of them, including 0.
            mySelectedClientTypeIDs = ClientTypes.Select(x => x.ClientTypeID).ToList();
            LoadEthnicities();
            WaitSpinner(false);
        }

        /// <summary>
        ///     The clients are the ones App holds: filtering them anew picks up a reload
        /// </summary>
        protected override Task LoadDataAsync()
        {
            ProcessFilters();
            return Task.CompletedTask;
        }

        protected override void ProcessFilters()
        {
            // The filters run in order: ethnicity, then client type, then name, with each step
            // narrowing the previous result. mySelectedEthnicityIDs is inherited.
            ClientSearchHelperParams theParams = new ClientSearchHelperParams { ClientsToSearch = App.Clients.ToList(), EthnicityIDs = mySelectedEthnicityIDs, ClientTypeIDs = mySelectedClientTypeIDs };
            theParams.ClientsToSearch = mySearchClientHelper.SearchByEthnicity(theParams);
            theParams.ClientsToSearch = mySearchClientHelper.SearchByClientType(theParams);

            // Null or whitespace-only text means no name search. Otherwise the lowercased, trimmed
            // text is matched under the FullName key.
            if (!string.IsNullOrEmpty(SearchText?.Trim()))
            {
                theParams.SearchKey = "FullName";
                theParams.SearchText = SearchText.ToLower().Trim();
                theParams.ClientsToSearch = mySearchClientHelper.Search(theParams);
            }

            ReportData = theParams.ClientsToSearch;
        }

        /// <summary>
        ///     Used by frontend code behind when a client type is checked
        /// </summary>
        public void AddClientTypeFilter(int theClientTypeID)
        {
            mySelectedClientTypeIDs.Add(theClientTypeID);
            ProcessFilters();
        }

        /// <summary>
        ///     Used by frontend code behind when a client type is unchecked
        /// </summary>
        public void RemoveClientTypeFilter(int theClientTypeID)
        {
            mySelectedClientTypeIDs.Remove(theClientTypeID);
            ProcessFilters();
        }

        public void OpenClient()
        {
            // Needs a connection, a user who is an admin or may edit clients, and a selected row;
            // otherwise nothing opens. Because && binds tighter than ||, the rights test fails
            // only when the user is neither an admin nor allowed to edit clients.
            if (!App.IsConnected || !App.CurrentUser.IsAdmin && !App.CurrentUser.CanEditClients || SelectedItem == null)
            {
                return;
            }

            // The callback's work is posted to the application dispatcher with BeginInvoke, so it
            // runs later on the UI thread.
            App.ShowView(Views.ADDEDITCLIENT, SelectedItem, x => Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // The saved client replaces its entry in the clients App holds, which this report lists
                App.Clients.RemoveAll(y => y.ClientID == x.ClientID);
                App.Clients.Add(x);
                // Refilters so that the report lists the saved client in place of the old one.
                ProcessFilters();
            })));
        }

        protected override IBaseReport<ClientModelExtended> GetReport() => ReportFactory.Instance.GetClientsReport();
    }
}
