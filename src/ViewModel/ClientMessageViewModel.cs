/*
 * Backs a window for viewing an existing client message or composing a new one to a single
 * recipient. The constructor stores the message and recipient, then Init creates a Result that
 * starts as NO_CHANGE, enables editing only for unsaved messages, fills a one-entry client list
 * and the priority names, and stamps the read date on an existing unread message through the
 * controller. SendMessageAsync, called by the view with a callback, validates subject and body,
 * fills in send details, adds the message through the controller, and on success stores the
 * returned message in Result as ADDED. ConfirmCloseWithChanges decides whether the window may
 * close with text still entered.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Linq;
using System.Threading.Tasks;
using WelnoVo.Common.ExtensionMethods; 
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;

namespace WelnoVo.ViewModel
{
    public class ClientMessageViewModel : BaseViewModel
    {
        /// <summary>
        /// The recipient passed to the constructor; it supplies the only client list entry, the
        /// ClientID, the client name written before saving and the text of the audit entries.
        /// </summary>
        private ClientModelExtended myClientRecipient;
        private ClientMessageModel myClientMessage;
        private List<string> myClients;
        private string mySelectedClient;
        private int mySelectedClientIndex;
        private ObservableCollection<string> myPriorityItems;
        private bool myIsEditingEnabled;


        #region Properties


        public ClientMessageModel ClientMessage
        {
            get => myClientMessage;
            set
            {
                myClientMessage = value;
                OnPropertyChanged(nameof(ClientMessage));
            }
        }
        public List<string> Clients
        {
            get => myClients;
            set
            {
                myClients = value;
                OnPropertyChanged(nameof(Clients));
            }
        }
        public string SelectedClient
        {
            get => mySelectedClient;
            set
            {
                mySelectedClient = value;
                if (!string.IsNullOrEmpty(mySelectedClient))
                {
                    // The ClientID comes from the stored recipient, not from the chosen string;
                    // the two match because Clients only ever holds that recipient.
                    ClientMessage.ClientID = myClientRecipient.ClientID;
                }
                OnPropertyChanged(nameof(SelectedClient));
            }
        }
        public int SelectedClientIndex
        {
            get => mySelectedClientIndex;
            set
            {
                mySelectedClientIndex = value;
                OnPropertyChanged(nameof(SelectedClientIndex));
            }
        }
        public ObservableCollection<string> PriorityItems
        {
            get => myPriorityItems;
            set
            {
                myPriorityItems = value;
                OnPropertyChanged(nameof(PriorityItems));
            }
        }
        public string SelectedPriority
        {
            // The getter reads the model's PriorityStatus string, while the setter converts the
            // chosen name to a MessagePriority through an extension method.
            get => ClientMessage.PriorityStatus;
            set
            {
                ClientMessage.Priority = value.GetMessagePriorityFromString();
                OnPropertyChanged("SelectedRecipient");
            }
        }
        /// <summary>
        /// Read-only display text, e.g. a sender named Ann with ID 7 shows as "Ann (7)".
        /// </summary>
        public string Sender => string.Format("{0} ({1})", myClientMessage.SenderName, myClientMessage.SenderID);
        public string Subject
        {
            get => myClientMessage.Subject;
            set
            {
                myClientMessage.Subject = value;
                OnPropertyChanged(nameof(Subject));
            }
        }
        public string Body
        {
            get => myClientMessage.Body;
            set
            {
                myClientMessage.Body = value;
                OnPropertyChanged(nameof(Body));
            }
        }
        public bool IsEditingEnabled
        {
            get => myIsEditingEnabled;
            set
            {
                myIsEditingEnabled = value;
                OnPropertyChanged(nameof(IsEditingEnabled));
            }
        }
        public Visibility ReadDateVisibility
        {
            get
            {
                // A DateTime.MinValue read date is treated the same as null, meaning the message
                // has not been read.
                return ClientMessage.ReadDate == null || ClientMessage.ReadDate.Equals(DateTime.MinValue) ? Visibility.Hidden : Visibility.Visible;
            }
        }


        #endregion

        #region Results I/O


        //-----------------------------
        // INTPUT:  Original Message
        // OUTPUTT: Final Message (don't alter original)
        //
        public IClientMessageResult Result { get; set; }


        #endregion


        // ========================================================================
        /// <summary>
        /// Constructor
        /// </summary>
        public ClientMessageViewModel(ClientMessageModel theClientMessage, ClientModelExtended theRecipient, Window theWindow, string theTitle)
            : base(theWindow, theTitle)
        {
            ClientMessage = theClientMessage;
            myClientRecipient = theRecipient;
            // Init needs both the message and the recipient set first; it is not awaited, so the
            // constructor returns before the read-date update finishes.
            Init();
        }
        // ========================================================================


        /// <summary>
        /// initilizes the VM
        /// </summary>
        private async void Init()
        {
            try
            {
                StartStopWaitSpinner(true);

                Result = CommonFactory.Instance.CreateClientMessageResult();
                Result.ClientMessage = ClientMessage;
                // Starting at NO_CHANGE means a window closed without a send or read-date stamp
                // reports that nothing changed.
                Result.Status = ResultStatus.NO_CHANGE;

                // A ClientMessageID of zero or less marks a message not yet saved, which is the
                // only case the user may edit.
                IsEditingEnabled = myClientMessage.ClientMessageID <= 0;

                LoadClients();
                LoadPrioritItems();
                await SetReadDateAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                App.LogError(ex, ex.Message, false);
            }
            finally
            {
                StartStopWaitSpinner(false);
            }
        }


        /// <summary>
        /// load existing clients
        /// </summary>
        private void LoadClients()
        {
            Clients = new List<string> { myClientRecipient.FullClientIdentifierReverse };
            // Index 0 selects the single entry just loaded.
            SelectedClientIndex = 0;
        }


        /// <summary>
        /// loads the message priority items
        /// </summary>
        private void LoadPrioritItems()
        {
            // Offers the name of every MessagePriority member, in declaration order.
            PriorityItems = new ObservableCollection<string>(Enum.GetNames(typeof(MessagePriority)));
        }


        /// <summary>
        /// sets the READ on date for this message to right now
        /// </summary>
        private async Task SetReadDateAsync()
        {
            // Unsaved messages and messages already read are skipped; e.g. ID 42 with a null read
            // date is stamped, while ID 0 returns at once.
            if (ClientMessage.ClientMessageID <= 0 || (ClientMessage.ReadDate != null && !ClientMessage.ReadDate.Equals(DateTime.MinValue)))
            {
                return;
            }

            ClientMessage.ReadDate = DateTime.Now;
            // An existing message is never editable, so this UPDATED status is what lets
            // SendMessageAsync's finally block still run the callback for it.
            Result.Status = ResultStatus.UPDATED;

            await ClientMessageController.Instance.UpdateClientMessagesAsync(new List<ClientMessageModel> { ClientMessage });
            // Tells the view to re-evaluate visibility now that the read date is set.
            OnPropertyChanged(nameof(ReadDateVisibility));
        }


        /// <summary>
        /// validates and sends the message
        /// </summary>
        public async void SendMessageAsync(Action theCallBack)
        {
            try
            {
                // Busy or read-only states return early, but the finally block below still stops
                // the spinner and may run the callback.
                if(IsBusy || !IsEditingEnabled)
                {
                    return;
                }

                StartStopWaitSpinner(true);

                //      PRE-SAVE VALIDATIONS
                if (!RequiredDataValidated())
                {
                    // A failed validation leaves Status as it was; for a new message that is
                    // NO_CHANGE, so the callback is not run.
                    return;
                }

                // Sets the sent date and client name only after validation passes, so a rejected
                // attempt leaves them unchanged.
                PrepClientMessageForSave();

                // The controller takes a one-item list; MessageSent checks what comes back before
                // Result is updated.
                var addedMessage = await ClientMessageController.Instance.AddClientMessagesAsync(new List<ClientMessageModel> { ClientMessage });
                if (!MessageSent(addedMessage))
                {
                    return;
                }

                // Result takes the first returned message, which carries the assigned ID, rather
                // than the edited one.
                Result.ClientMessage = addedMessage.First();
                Result.Status = ResultStatus.ADDED;
            }
            catch (Exception ex)
            {
                App.LogError(ex, "The following error occured while attempting to send the messge.\n\n" + ex.Message + ".\n\n" + "Close this window. Confirm the message was not actually sent. If it did not send, try again.\n\n" + "If the problem persists, contact tech support.", true);
            }
            finally
            {
                StartStopWaitSpinner(false);
                // A new message can only reach ADDED here, since SetReadDateAsync never stamps
                // unsaved messages; an existing unread message reaches UPDATED in Init, so any
                // later call runs the callback.
                if(Result.Status == ResultStatus.ADDED || Result.Status == ResultStatus.UPDATED)
                { 
                    theCallBack?.Invoke();
                }
            }
        }


        /// <summary>
        /// preps the ClientMessage prior to saving
        /// </summary>
        private void PrepClientMessageForSave()
        {
            ClientMessage.SentDate = DateTime.Now;
            // Joins first and last name with one space, e.g. "Ann Lee".
            ClientMessage.ClientName = myClientRecipient.FirstName + " " + myClientRecipient.LastName;
        }


        /// <summary>
        /// checks required fields to ensure they have valid data
        /// </summary>
        private bool RequiredDataValidated()
        {
            // Only null or empty text fails; a subject or body of spaces passes.
            if (!string.IsNullOrEmpty(Body) && !string.IsNullOrEmpty(Subject))
            {
                return true;
            }

            App.ShowMessageBox("Oops, Forget Something?", "Subject and message body are required to save.", MessageBoxImage.Asterisk, MessageBoxButton.OK);
            return false;
        }


        /// <summary>
        /// Processes the sent message
        /// </summary>
        /// <param name="theSentClientMessages"></param>
        /// <returns></returns>
        private bool MessageSent(IEnumerable<ClientMessageModel> theSentClientMessages)
        {
            if(theSentClientMessages != null)
            { 
                // Success needs a non-empty result with no null entries and a first message with a
                // positive ID; a single message returned with ID 0 counts as a failure.
                if (theSentClientMessages.Any() && theSentClientMessages.All(x => x != null))
                {
                    if (theSentClientMessages.First().ClientMessageID > 0)
                    {
                        // Records the success in the audit log and tells the user before returning
                        // true.
                        App.AddAuditEntry("Client Message Transmission", string.Format("Message [ID: {0} sent successfully] to [{1}]", theSentClientMessages.First().ClientMessageID, myClientRecipient.FullClientIdentifier));
                        App.ShowMessageBox("Messent Sent!", "Message sent succefully!", MessageBoxImage.Asterisk, MessageBoxButton.OK);
                        return true;
                    }
                }
            }

            // On failure the audit entry shows the first returned ID if there is one; a null
            // argument formats as empty text.
            App.AddAuditEntry("Client Message Transmission", string.Format("Message [ID: {0} failed to send] to [{1}]", theSentClientMessages?.FirstOrDefault()?.ClientMessageID, myClientRecipient.FullClientIdentifier));
            App.ShowMessageBox("Message NOT Sent", "The message did not send. Please try again.\n\nIf the problem persist, check the application error logs and contact tech support.", MessageBoxImage.Error, MessageBoxButton.OK);
            return false;
        }


        /// <summary>
        /// if there were changes prompt the user before closing
        /// </summary>
        /// <returns></returns>
        public bool ConfirmCloseWithChanges()
        {
            // Closing without a prompt happens only when both subject and body are empty; any
            // text, even on a read-only existing message, brings up the Yes/No prompt, and true
            // means the window may close.
            if (string.IsNullOrEmpty(Subject) && string.IsNullOrEmpty(Body))
            {
                return true;
            }

            return App.ShowMessageBox(
                        "Close Without Sending?",
                        "Oops, it looks like you're in the middle of drafing a message. Are you sure you want to close the window?\n\n"
                            + "All changes will be lost.",
                        MessageBoxImage.Question,
                        MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }
    }
}
