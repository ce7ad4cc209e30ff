using System;
using System.Net.Http;
using WelnoVo.Common.Services;
using WelnoVo.Model;
using Xunit;

namespace WelnoVo.Tests
{
    public class ServerAnswerTests
    {
        private static HttpResponseMessage Answer(string theJson) => new HttpResponseMessage { Content = new StringContent(theJson) };

        [Fact]
        public void ClientListIsReadWithTheServersBooleansEncodedTextAndDates()
        {
            var theJson = "[{\"ClientID\":7,\"FirstName\":\"Ann\",\"Nickname\":\"O&amp;#39;Neil\",\"IsVeteran\":1,\"HasHousing\":0,"
                + "\"Birthdate\":null,\"CreateDate\":\"2023-04-05 06:07:08\"},"
                + "{\"ClientID\":8,\"FirstName\":\"Bob\"}]";

            var theClients = HTTPHelperService<ClientModel>.Instance.GetCollectionFrom(Answer(theJson));

            Assert.Equal(2, theClients.Count);
            var theClient = theClients[0];
            Assert.Equal("O'Neil", theClient.Nickname);
            Assert.True(theClient.IsVeteran);
            Assert.False(theClient.HasHousing);
            Assert.Null(theClient.Birthdate);
            Assert.Equal(new DateTime(2023, 4, 5, 6, 7, 8), theClient.CreateDate);
        }

        [Fact]
        public void CountIsReadFromTheTypeIntAnswer()
        {
            Assert.Equal(3, HTTPHelperService<ActivityLogModel>.Instance.GetIntFrom(Answer("[{\"TypeInt\":3}]")));
        }
    }
}
