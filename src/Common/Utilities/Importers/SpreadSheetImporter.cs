using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace WelnoVo.Common.Utilities.Importers
{
    /// <summary>
    ///     Provides import support for client spreadsheets.
    /// </summary>
    public abstract class SpreadSheetImporter<T> where T : new()
    {
        /// <summary>
        ///     Imports a list of <see cref="Client"/> from the passed file path.
        /// </summary>
        /// <param name="theFilePath">File path for the spreadsheet.</param>
        /// <returns>The list of <see cref="Client"/>.</returns>
        public abstract List<T> Import(string theFilePath);

        /// <summary>
        ///     Retrieves data from the passed-in file path.
        /// </summary>
        /// <param name="theFilePath">File path of the spreadsheet.</param>
        protected abstract List<T> RetrieveDataFromFile(string theFilePath);

        /// <summary>
        ///     Retrieves the <see cref="SpreadsheetDocument"/> from the passed-in spreadsheet path.
        /// </summary>
        /// <param name="theFilePath">File path of the spreadsheet file.</param>
        protected SpreadsheetDocument GetSpreadsheetDocuemnt(string theFilePath)
        {
            SpreadsheetDocument spreadsheetDocument = null;

            try
            {
                spreadsheetDocument = SpreadsheetDocument.Open(theFilePath, true);
            }
            catch (Exception e)
            {
                App.LogError(e,
                    "Error retrieving SpreadsheetDocument from " + theFilePath + ".\n\nSee application error logs for details", true);
            }

            return spreadsheetDocument;
        }

        /// <summary>
        ///     Gets the sheet data from the passed-in <see cref="SpreadsheetDocument"/>.
        /// </summary>
        /// <param name="theSpreadsheetDocument"><see cref="SpreadsheetDocument"/> to get the data out of</param>
        protected SheetData GetSheetData(SpreadsheetDocument theSpreadsheetDocument)
        {
            SheetData sheetData = null;

            try
            {
                sheetData = theSpreadsheetDocument.WorkbookPart.WorksheetParts.FirstOrDefault().Worksheet
                    .GetFirstChild<SheetData>();
            }
            catch (Exception e)
            {
                App.LogError(e,
                    "Error retreiving sheet data from " + theSpreadsheetDocument + ".\n\nSee application error logs for details", true);
            }

            return sheetData;
        }
    }
}
