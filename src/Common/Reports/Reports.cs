/*
 * Turns a list of items into a one-sheet Excel workbook with the Open XML SDK. CreateReport builds
 * the path under the reports directory and tells a callback whether writing worked; WriteReport
 * builds the package and writes a header row, then one row per item. A property becomes a column
 * when its attribute header, from GetColumnHeader, matches a requested name ignoring case.
 * CreateColumnHeaders must run before CreateRows, since it fills myProperties, which CreateRows
 * reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.Interfaces.Reports;
using WelnoVo.Common.Reports.StyleSheets;

namespace WelnoVo.Common.Reports
{
    /// <summary>
    ///     Writes a report to a spreadsheet: the headers of the shown columns in row 1, a row per item below them
    /// </summary>
    public class Reports<T> : IBaseReport<T>
    {
        protected List<string> myShowColumns;
        protected List<PropertyInfo> myProperties;

        /// <summary>
        ///     Writes the report to the reports directory as [report name].xlsx; the callback gets whether it was written
        /// </summary>
        public void CreateReport(string theReportName, List<T> theReportData, List<string> theShowColumns, Action<bool, string> theCreatedSuccessfully)
        {
            try
            {
                // Any exception while writing is caught below, so the callback gets false instead
                // of the caller seeing the exception.
                WriteReport(Path.Combine(App.DIRECTORY_DEFAULT_REPORTS, theReportName + ".xlsx"), theReportData, theShowColumns);
                theCreatedSuccessfully?.Invoke(true, theReportName);
            }
            catch (Exception ex)
            {
                App.LogError(ex, $"Error creating the report {theReportName}.");
                theCreatedSuccessfully?.Invoke(false, theReportName);
            }
        }

        public void WriteReport(string theFilePath, List<T> theReportData, List<string> theShowColumns)
        {
            // With no names given, no column is shown; as rows are made only when a cell is
            // written, the sheet stays empty.
            myShowColumns = theShowColumns ?? new List<string>();
            myProperties = new List<PropertyInfo>();

            using (SpreadsheetDocument theDocument = SpreadsheetDocument.Create(theFilePath, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart theWorkbookPart = theDocument.AddWorkbookPart();
                theWorkbookPart.Workbook = new Workbook();
                theWorkbookPart.AddNewPart<WorkbookStylesPart>().Stylesheet = CustomStyleSheets.GetStyleSheet();

                SheetData theSheetData = new SheetData();
                WorksheetPart theWorksheetPart = theWorkbookPart.AddNewPart<WorksheetPart>();
                theWorksheetPart.Worksheet = new Worksheet(theSheetData);
                // Links the one sheet, named Report, to the worksheet part by its relationship ID.
                theWorkbookPart.Workbook.AppendChild(new Sheets(new Sheet { Id = theWorkbookPart.GetIdOfPart(theWorksheetPart), SheetId = 1, Name = "Report" }));

                CreateColumnHeaders(theSheetData, CustomStyleSheets.INDEX_COLUMN_HEADER);
                CreateRows(theReportData, theSheetData, CustomStyleSheets.INDEX_CELL_DATA);

                theWorkbookPart.Workbook.Save();
            }
        }

        /// <summary>
        ///     The header of the property's column, or null if it has none
        /// </summary>
        protected virtual string GetColumnHeader(PropertyInfo theProp)
        {
            // Only attributes on the property itself count; a property without PropertyDisplayName
            // has a null header.
            return (theProp.GetCustomAttribute(typeof(PropertyDisplayName), false) as PropertyDisplayName)?.DisplayName;
        }

        protected bool IsShownColumn(PropertyInfo theProp)
        {
            // Ignoring case, a request for 'first name' selects a column headed 'First Name'.
            return myShowColumns.Any(x => string.Equals(x, GetColumnHeader(theProp), StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        ///     The properties of the shown columns, in the order the report's grid shows them
        /// </summary>
        protected virtual List<PropertyInfo> GetColumnProperties()
        {
            List<PropertyInfo> theProperties = typeof(T).GetProperties().Where(x => x.CanRead).ToList();
            // Per requested name in turn, the first readable property with that header; unknown
            // names are dropped and Distinct removes repeats, so ['Name', 'Date', 'name'] yields
            // Name then Date.
            return myShowColumns.Select(x => theProperties.FirstOrDefault(y => string.Equals(x, GetColumnHeader(y), StringComparison.InvariantCultureIgnoreCase)))
                                .Where(x => x != null).Distinct().ToList();
        }

        /// <summary>
        ///     All the properties that have a column header, in the sorter's order
        /// </summary>
        protected List<PropertyInfo> GetSortedColumnProperties(IComparer<PropertyInfo> theSorter)
        {
            // Keeps every headed property whatever was requested; hidden ones are filtered out
            // later.
            List<PropertyInfo> theProperties = typeof(T).GetProperties().Where(x => x.CanRead && GetColumnHeader(x) != null).ToList();
            theProperties.Sort(theSorter);
            return theProperties;
        }

        protected virtual void CreateColumnHeaders(SheetData theSheetData, uint theStyleIndex)
        {
            myProperties = GetColumnProperties();

            int columnIndex = 0;
            // columnIndex counts only shown properties, so columns run A, B, C without gaps for
            // hidden ones.
            foreach (PropertyInfo theProp in myProperties.Where(IsShownColumn))
            {
                PopulateCell(theSheetData, 1, $"{GetAlphaFromInt(++columnIndex)}1", GetColumnHeader(theProp), theStyleIndex);
            }
        }

        protected virtual void CreateRows(List<T> theReportData, SheetData theSheetData, uint theStyleIndex)
        {
            // Same filter and order as the headers, so each value sits under its own header; row 1
            // holds the headers.
            List<PropertyInfo> theShownProperties = myProperties.Where(IsShownColumn).ToList();

            int theRowIndex = 2;
            foreach (T theItem in theReportData)
            {
                int columnIndex = 0;
                foreach (PropertyInfo theProp in theShownProperties)
                {
                    // Values are written as text via ToString, null as empty, so numbers and dates
                    // become text cells.
                    PopulateCell(theSheetData, theRowIndex, $"{GetAlphaFromInt(++columnIndex)}{theRowIndex}", theProp.GetValue(theItem, null)?.ToString() ?? string.Empty, theStyleIndex);
                }
                ++theRowIndex;
            }
        }

        /// <summary>
        ///     The column letters of a column number: 1 gives "A", 27 gives "AA"
        /// </summary>
        protected string GetAlphaFromInt(int theColumnNumber)
        {
            string theLetters = string.Empty;
            // Bijective base 26: subtracting 1 first makes 26 give 'Z'; 28 gives remainder 1
            // ('B'), then 1 gives 0 ('A'), so 'AB'. Zero or less gives an empty string.
            while (theColumnNumber > 0)
            {
                int theRemainder = (theColumnNumber - 1) % 26;
                theLetters = (char)('A' + theRemainder) + theLetters;
                theColumnNumber = (theColumnNumber - 1) / 26;
            }
            return theLetters;
        }

        /// <summary>
        ///     Writes the text to the cell, adding its row after the last one if the row is new
        /// </summary>
        protected void PopulateCell(SheetData theSheetData, int theRowIndex, string theCellReference, string theText, uint theStyleIndex)
        {
            // Only the last row is checked, so rows must come in increasing order with each row's
            // cells together; returning to an earlier row appends a duplicate row index.
            Row theRow = theSheetData.LastChild as Row;
            if (theRow == null || theRow.RowIndex.Value != (uint)theRowIndex)
            {
                theRow = theSheetData.AppendChild(new Row { RowIndex = (uint)theRowIndex });
            }

            // Cells are appended, so they must also be written left to right.
            theRow.AppendChild(new Cell { CellReference = theCellReference, DataType = CellValues.String, CellValue = new CellValue(theText ?? string.Empty), StyleIndex = theStyleIndex });
        }
    }
}
