/*
 * Returns client messages, fetched through ClientMessageController or, when App.UseTestData is set
 * at call time, generated as 1000 test messages. Each test message i belongs to client i, has
 * message ID i and is marked as sent by sender i + 1, so message 1 comes from sender 2, named
 * "Test Sender 2". Callers use the lazily created Instance and its GetAllAsync.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelnoVo.Repository
{
    public class ClientMessageRepo : IAmAnAwesomeRepo<ClientMessageModel>
    {
        #region Singleton

        static Lazy<ClientMessageRepo> myInstance = new Lazy<ClientMessageRepo>(() =>
                                                                                          new ClientMessageRepo());

        public static ClientMessageRepo Instance
        {
            get
            {
                return myInstance.Value;
            }
        }

        #endregion Singleton


        #region Constructor

        #endregion Constructor

        #region Methods
        public async Task<List<ClientMessageModel>> GetAllAsync()
        {
            if (App.UseTestData)
                return await GetAllTestAsync();
            else
                return await ClientMessageController.Instance.GetClientMessagesAllAsync().ConfigureAwait(false);
        }

        private async Task<List<ClientMessageModel>> GetAllTestAsync()
        {
            return await Task.Factory.StartNew(() =>
            {
                var theClientMessages = new List<ClientMessageModel>();

                // The loop runs from 1 to 1000 inclusive, so client IDs 1 to 1000 each get exactly
                // one message, and sender IDs run from 2 to 1001.
                for (int i = 1; i <= 1000; i++)
                {
                    theClientMessages.Add
                    (
                        new ClientMessageModel
                        {
                            ClientID        = i,
                            ClientMessageID = i,
                            Subject         = $"Subject {i}",
                            Body            = $"Body {i}",
                            Priority        = 0,
                            SenderID        = i + 1,
                            SenderName      = $"Test Sender {i + 1}",
                            SentDate        = DateTime.Now
                        }
                    );
                }

                return theClientMessages;
            });
        }

        #endregion Methods
    }
}
