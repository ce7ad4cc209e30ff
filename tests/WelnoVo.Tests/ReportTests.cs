/*
 * Checks the spreadsheet reports. Each report writes a header row of the chosen columns and one
 * row per item; WriteAndRead reopens the file and flattens it into rows of cell text. Header names
 * that match no column are dropped, and the time clock report ends with a totals row. The last
 * test checks ethnicity filtering through SearchClientHelper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using WelnoVo.Common.CustomParams;
using WelnoVo.Common.Helpers;
using WelnoVo.Common.Reports;
using WelnoVo.Model;
using Xunit;

namespace WelnoVo.Tests
{
    public class ReportTests
    {
        /// <summary>
        ///     Writes the report to a spreadsheet and reads its rows back as text
        /// </summary>
        private static List<List<string>> WriteAndRead<T>(Reports<T> theReport, List<T> theItems, params string[] theShowColumns)
        {
            string thePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            try
            {
                // The columns are chosen by their display headers, such as "Last Name", not by
                // property names.
                theReport.WriteReport(thePath, theItems, theShowColumns.ToList());
                using var theDocument = SpreadsheetDocument.Open(thePath, false);
                // Single expects exactly one worksheet. Reading CellValue.Text expects every cell,
                // text included, to be stored with a CellValue.
                return theDocument.WorkbookPart.WorksheetParts.Single().Worksheet.GetFirstChild<SheetData>().Elements<Row>()
                                  .Select(x => x.Elements<Cell>().Select(y => y.CellValue.Text).ToList()).ToList();
            }
            finally
            {
                File.Delete(thePath);
            }
        }

        [Fact]
        public void VolunteerReportWritesTheChosenColumnsInTheirOrderAndARowPerVolunteer()
        {
            var theVolunteers = new List<VolunteerModel>
            {
                new VolunteerModel { VolunteerID = 7, FirstName = "Ann", LastName = "Baker" },
                new VolunteerModel { VolunteerID = 9, FirstName = "Bob", LastName = "Stone" }
            };

            // The columns are asked for as Last Name then Volunteer ID, yet the header comes out
            // with Volunteer ID first, which follows the report's own column order.
            var theRows = WriteAndRead(new VolunteerReport(), theVolunteers, "Last Name", "Volunteer ID");

            Assert.Equal(new[] { "Volunteer ID", "Last Name" }, theRows[0]);
            Assert.Equal(new[] { "7", "Baker" }, theRows[1]);
            Assert.Equal(new[] { "9", "Stone" }, theRows[2]);
            // Three rows: the header plus one row per volunteer, with nothing added after them.
            Assert.Equal(3, theRows.Count);
        }

        [Fact]
        public void TimeClockReportEndsWithTheDaysAndHoursWorked()
        {
            var theStart = new DateTime(2024, 3, 4, 8, 0, 0);
            var theEntries = new List<VolunteerTimeClockModel>
            {
                new VolunteerTimeClockModel { TimeClockID = 1, FirstName = "Ann", TimeIn = theStart, TimeOut = theStart.AddHours(2) },
                new VolunteerTimeClockModel { TimeClockID = 2, FirstName = "Bob", TimeIn = theStart, TimeOut = theStart.AddHours(27) }
            };

            var theRows = WriteAndRead(new VolunteerTimeClockEntryReport(), theEntries, "First Name", "Entry ID");

            Assert.Equal(new[] { "Entry ID", "First Name" }, theRows[0]);
            Assert.Equal(new[] { "2", "Bob" }, theRows[2]);
            // The totals row sums TimeOut minus TimeIn: 2 hours plus 27 hours is 29 hours, which
            // contains 1 whole day.
            Assert.Equal(new[] { "Total volunteers' Days | Hours Worked: 1 Days | 29 Hours" }, theRows[3]);
        }

        [Fact]
        public void ReportOfTheGridsHeadersKeepsTheGridsOrder()
        {
            var theDonations = new List<DonorDonationModel> { new DonorDonationModel { DonorID = 3, Note = "Coats" } };

            // The base Reports class is used directly, with no subclass. "Not A Column" matches no
            // column and is left out of both rows.
            var theRows = WriteAndRead(new Reports<DonorDonationModel>(), theDonations, "Note", "Donor ID", "Not A Column");

            Assert.Equal(new[] { "Note", "Donor ID" }, theRows[0]);
            Assert.Equal(new[] { "Coats", "3" }, theRows[1]);
        }

        [Fact]
        public void CheckInsReportIsKeyedOnTheCheckInHeadersInTheirSortOrder()
        {
            var theCheckIns = new List<ClientCheckedInModel> { new ClientCheckedInModel { ClientID = 5, AgeRange1 = 2, AgeRange2 = 1 } };

            // The header follows the check-in sort order: Client ID, Family Count, Ages 0-17.
            // Family Count is expected as 3, the sum of the two age ranges set (2 + 1), and Ages
            // 0-17 shows AgeRange1.
            var theRows = WriteAndRead(new CheckInsReport(), theCheckIns, "Ages 0-17", "Family Count", "Client ID");

            Assert.Equal(new[] { "Client ID", "Family Count", "Ages 0-17" }, theRows[0]);
            Assert.Equal(new[] { "5", "3", "2" }, theRows[1]);
        }

        [Fact]
        public void ClientsFilterByTheCheckedEthnicitiesOrNone()
        {
            var theClients = new List<ClientModelExtended>
            {
                new ClientModelExtended { ClientID = 1, EthnicityID = 2 },
                new ClientModelExtended { ClientID = 2, EthnicityID = 0 },
                new ClientModelExtended { ClientID = 3, EthnicityID = 4 }
            };
            var theHelper = new SearchClientHelper();

            // Only IDs 0 and 4 are checked, so clients 2 and 3 match. ID 0 is selectable like any
            // other ID.
            var theChecked = theHelper.SearchByEthnicity(new ClientSearchHelperParams { ClientsToSearch = theClients, EthnicityIDs = new List<int> { 0, 4 } });
            // An empty selection filters out every client instead of leaving the list unfiltered.
            var theNone = theHelper.SearchByEthnicity(new ClientSearchHelperParams { ClientsToSearch = theClients, EthnicityIDs = new List<int>() });

            Assert.Equal(new[] { 2, 3 }, theChecked.Select(x => x.ClientID));
            Assert.Empty(theNone);
        }
    }
}
