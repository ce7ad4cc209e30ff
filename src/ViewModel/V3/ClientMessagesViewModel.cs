/*
 * Shows the unread messages of all clients, newest first, filtered by a search text. InitAsync
 * loads them into a cache and reapplies the last search. It runs again whenever a client opened
 * from a message closes, so messages read in the meantime drop out. The constructor loads nothing,
 * so InitAsync must be called first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Enums;
using WelnoVo.Model;

namespace WelnoVo.ViewModel.V3
{
    /// <summary>
    /// The unread messages of all clients
    /// </summary>
    public class ClientMessagesViewModel : BaseViewModel
    {
        #region Member Variables
        private List<ClientMessageModel> myMessagesCache = new List<ClientMessageModel>();
        private ObservableCollection<ClientMessageModel> myMessages = new ObservableCollection<ClientMessageModel>();
        /// <summary>
        /// Starts empty, so the first load shows every message.
        /// </summary>
        private string mySearchText = string.Empty;
        #endregion

        #region Binding List Member Variables
        public ObservableCollection<ClientMessageModel> Messages
        {
            get { return myMessages; }
            set
            {
                myMessages = value;
                OnPropertyChanged("Messages");
            }
        }
        #endregion

        #region Contructor
        public ClientMessagesViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle)
        {
        }
        #endregion

        #region Methods
        public async Task InitAsync()
        {
            StartStopWaitSpinner(true);

            // There is no ConfigureAwait(false), so the rest runs back on the caller's context. A
            // null result becomes an empty cache.
            myMessagesCache = await ClientMessageController.Instance.GetUnreadClientMessagesAsync() ?? new List<ClientMessageModel>();
            SearchMessages(mySearchText);

            StartStopWaitSpinner(false);
        }

        /// <summary>
        /// Shows the messages whose client ID, client name, subject or body holds the search text
        /// </summary>
        public void SearchMessages(string theSearchText)
        {
            // Text that contains the search box prompt counts as no search. Any other text is
            // trimmed.
            mySearchText = theSearchText.Contains("Search by ID, name, keyword etc...") ? string.Empty : theSearchText.Trim();

            // The client ID, client name, subject and body are joined and searched ignoring case.
            // "rent" matches a subject "Rent due". An empty search matches every message, since
            // IndexOf of an empty string returns 0.
            Messages = new ObservableCollection<ClientMessageModel>(myMessagesCache
                .Where(x => $"{x.ClientID} {x.ClientName} {x.Subject} {x.Body}".IndexOf(mySearchText, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderByDescending(x => x.SentDate));
        }

        /// <summary>
        /// Opens the client of the message on its messages, and reloads the unread messages when it closes
        /// </summary>
        public void ProcessCmdViewMessage(int theClientID)
        {
            // A client missing from App.Clients opens nothing.
            var client = App.Clients.FirstOrDefault(x => x.ClientID == theClientID);
            if (client == null)
                return;

            // Opens the client on its messages tab. The close action reloads the unread messages.
            App.ShowView(Views.ADDEDITCLIENT, client, null, () => _ = InitAsync(), PartnerTabItem.MESSAGES);
        }
        #endregion
    }
}
