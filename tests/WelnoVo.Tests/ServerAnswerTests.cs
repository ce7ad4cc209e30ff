/*
 * Checks how HTTPHelperService reads server answers given as JSON text. The numbers 1 and 0, JSON
 * true and null all become bools, HTML-encoded text is decoded, and dates in the "yyyy-MM-dd
 * HH:mm:ss" form are parsed. It also checks the date format sent to the server, and that
 * WebClientService.UrlValid waits for a local HTTP server that answers slowly.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using WelnoVo.Common;
using WelnoVo.Common.Services;
using WelnoVo.Model;
using Xunit;

namespace WelnoVo.Tests
{
    public class ServerAnswerTests
    {
        /// <summary>
        /// Only Content is set, so the status code stays at the default 200 OK.
        /// </summary>
        private static HttpResponseMessage Answer(string theJson) => new HttpResponseMessage { Content = new StringContent(theJson) };

        [Fact]
        public void ClientListIsReadWithTheServersBooleansEncodedTextAndDates()
        {
            // The nickname is encoded twice, as "&amp;" and then "&#39;", and must come out as
            // O'Neil. The second client carries only two fields and must still be read.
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
            // A count arrives as a one-element array whose object holds it under TypeInt.
            Assert.Equal(3, HTTPHelperService<ActivityLogModel>.Instance.GetIntFrom(Answer("[{\"TypeInt\":3}]")));
        }

        [Fact]
        public void UserFlagsAreReadFromTrueAndNullAsWellAsFromOneAndZero()
        {
            // Enabled comes as true, IsAdmin as null and CanEditClients as 1; null is expected to
            // read as false.
            var theUser = HTTPHelperService<UserModel>.Instance.GetDeserializedObjectList(Answer("[{\"UserID\":3,\"Enabled\":true,\"IsAdmin\":null,\"CanEditClients\":1}]"))[0];

            Assert.Equal((true, false, true), (theUser.Enabled, theUser.IsAdmin, theUser.CanEditClients));
        }

        [Fact]
        public void DateFormattedForTheServerKeepsAnAfternoonHour()
        {
            // The hour must be written on the 24-hour clock: 15:30 stays 15 rather than becoming
            // 03.
            Assert.Equal("2024-05-01 15:30:00", new DateTime(2024, 5, 1, 15, 30, 0).ToString(Constants.Formatting.DATE_MYSQL_yyyy_MM_dd_hh_mm_ss));
        }

        [Fact]
        public void ImageThatTheServerFindsInHalfASecondIsFound()
        {
            // Binding to port 0 lets the system pick a free port, which is read and then released
            // so that HttpListener can take it.
            var thePort = new TcpListener(IPAddress.Loopback, 0);
            thePort.Start();
            var thePrefix = $"http://127.0.0.1:{((IPEndPoint)thePort.LocalEndpoint).Port}/";
            thePort.Stop();
            using var theListener = new HttpListener();
            theListener.Prefixes.Add(thePrefix);
            theListener.Start();
            Task.Run(() =>
            {
                var theContext = theListener.GetContext();
                // Holds the answer back for half a second before closing the response, so UrlValid
                // must wait at least that long.
                Thread.Sleep(500);
                theContext.Response.Close();
            });

            // The closed response carries the default status, which must count as the image being
            // found.
            Assert.True(WebClientService.Instance.UrlValid(thePrefix + "images/clients/7.png"));
        }
    }
}
