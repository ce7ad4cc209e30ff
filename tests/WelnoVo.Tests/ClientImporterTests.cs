/*
 * Builds small .xlsx workbooks with the Open XML SDK and checks that ClientImporter turns their
 * rows into ClientModelExtended objects. The first row holds headers that are matched to
 * properties. "firstname" in lower case must still fill FirstName. Import writes a single sheet
 * named Clients to a temporary file, runs the importer on that file, and then deletes it.
 */
using System;
using System.Globalization;
using System.IO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using WelnoVo.Common.Utilities.Importers;
using WelnoVo.Model;
using Xunit;

namespace WelnoVo.Tests
{
    public class ClientImporterTests
    {
        // ExcelDataReader asks for code page 1252, which .NET Framework has and .NET here registers on demand
        static ClientImporterTests() => System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

        /// <summary>
        /// The header row. Its columns run A to F in this order, and each data row below fills the
        /// same columns.
        /// </summary>
        private static readonly object[] myHeader = { "ClientID", "firstname", "LastName", "Nickname", "Birthdate", "IsVeteran" };

        [Fact]
        public void ImportMapsEachColumnByItsHeaderSkipsEmptyRowsAndLeavesEmptyCellsAtTheirDefault()
        {
            // Taken before the import so that the CreateDate set during the import can be checked
            // to fall between this time and the time just after.
            var theStart = DateTime.Now;

            // The empty middle row is written as a Row element with no cells and must yield no
            // client, so only two come back. The nulls in Bob's row match no case in the writer's
            // switch, so those cells are simply absent from the sheet.
            var theClients = Import(myHeader,
                new object[] { 7, "Ann", "Baker", "Sunny", "1980-02-03", true },
                new object[0],
                new object[] { null, "Bob", "Stone", null, null, false });

            Assert.Equal(2, theClients.Count);
            var theAnn = theClients[0];
            Assert.Equal(7, theAnn.ClientID);
            Assert.Equal("Ann", theAnn.FirstName);
            Assert.Equal("Sunny", theAnn.Nickname);
            Assert.Equal(new DateTime(1980, 2, 3), theAnn.Birthdate);
            Assert.True(theAnn.IsVeteran);
            Assert.InRange(theAnn.CreateDate, theStart, DateTime.Now);
            var theBob = theClients[1];
            // Absent cells leave their defaults: 0 for the ID, null for Nickname and
            // DateTime.MinValue for Birthdate.
            Assert.Equal(0, theBob.ClientID);
            Assert.Equal("Bob", theBob.FirstName);
            Assert.Equal("Stone", theBob.LastName);
            Assert.Null(theBob.Nickname);
            Assert.Equal(DateTime.MinValue, theBob.Birthdate);
        }

        private static System.Collections.Generic.List<ClientModelExtended> Import(params object[][] theRows)
        {
            // A new Guid on each call keeps tests running at the same time from sharing a file.
            var thePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            try
            {
                using (var theDocument = SpreadsheetDocument.Create(thePath, SpreadsheetDocumentType.Workbook))
                {
                    var theWorkbook = theDocument.AddWorkbookPart();
                    theWorkbook.Workbook = new Workbook();
                    var theSheet = theWorkbook.AddNewPart<WorksheetPart>();
                    var theData = new SheetData();
                    for (var r = 0; r < theRows.Length; r++)
                    {
                        // RowIndex is 1-based, so the header lands in row 1 and the data rows
                        // follow it.
                        var theRow = new Row { RowIndex = (uint)(r + 1) };
                        for (var c = 0; c < theRows[r].Length; c++)
                        {
                            // The reference is the column letter plus the row number. For example,
                            // c = 2 and r = 0 gives "C1". This reaches only columns A to Z, which
                            // is enough for six headers.
                            var theRef = (char)('A' + c) + (r + 1).ToString();
                            switch (theRows[r][c])
                            {
                                // Strings are written inline, so the workbook needs no shared
                                // string part. Booleans are written as "1" or "0" with the Boolean
                                // type. Integers carry no DataType and so count as numbers. The
                                // birthdate goes in as the text "1980-02-03", which the importer
                                // must parse.
                                case string s: theRow.Append(new Cell { CellReference = theRef, DataType = CellValues.InlineString, InlineString = new InlineString(new Text(s)) }); break;
                                case bool b: theRow.Append(new Cell { CellReference = theRef, DataType = CellValues.Boolean, CellValue = new CellValue(b ? "1" : "0") }); break;
                                case int i: theRow.Append(new Cell { CellReference = theRef, CellValue = new CellValue(i.ToString(CultureInfo.InvariantCulture)) }); break;
                            }
                        }
                        theData.Append(theRow);
                    }
                    theSheet.Worksheet = new Worksheet(theData);
                    // The sheet list ties the worksheet part to the workbook through its
                    // relationship ID. Without this entry the workbook lists no sheet.
                    theWorkbook.Workbook.AppendChild(new Sheets(new Sheet { Id = theWorkbook.GetIdOfPart(theSheet), SheetId = 1, Name = "Clients" }));
                }

                // Leaving the using block has saved and closed the package before the importer
                // opens the file.
                return ClientImporter<ClientModelExtended>.Instance.Import(thePath);
            }
            finally
            {
                // Runs whether the import returns or throws, so temporary files do not pile up.
                File.Delete(thePath);
            }
        }
    }
}
