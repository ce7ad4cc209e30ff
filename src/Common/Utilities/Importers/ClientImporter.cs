using System;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using ExcelDataReader;
using System.Diagnostics.CodeAnalysis;

namespace WelnoVo.Common.Utilities.Importers
{
    /// <summary>
    ///     Implements the <see cref="SpreadSheetImporter"/> decorator
    ///     in the Decorator Pattern.
    /// </summary>
    public class ClientImporter<ClientModel> : SpreadSheetImporter<ClientModel>
        where ClientModel : new()
    {
        /// <summary>
        ///     Holds an instance of ClientImporter as a Lazy object.
        /// </summary>
        private static readonly System.Lazy<ClientImporter<ClientModel>> myLazy = new System.Lazy<ClientImporter<ClientModel>>(() => { return new ClientImporter<ClientModel>(); });

        /// <summary>
        ///     Gets the singleton instance of the ClientImporter.
        /// </summary>
        public static ClientImporter<ClientModel> Instance => myLazy.Value;

        /// <summary>
        ///     Imports a list of clients from the passed file path.
        /// </summary>
        /// <param name="theFilePath">File path of the spreadsheet.</param>
        public override System.Collections.Generic.List<ClientModel> Import(string theFilePath)
        {
            return RetrieveDataFromFile(theFilePath);
        }

        /// <summary>
        ///     Gets a list of clients from the passed file path.
        /// </summary>
        /// <param name="theFilePath">File path of the spreadsheet.</param>
        protected override System.Collections.Generic.List<ClientModel> RetrieveDataFromFile(string theFilePath)
        {
            var clients = new System.Collections.Generic.List<ClientModel>();

            try
            {
                using (var stream = System.IO.File.Open(theFilePath,
                           System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    using (var reader = ExcelDataReader.ExcelReaderFactory.CreateOpenXmlReader(stream))
                    {
                        // Parse client info into list
                        var clientsRawData = GetClientData(reader);
                        foreach (var clientRows in clientsRawData)
                        {
                            // Create a new client for the list
                            var theClient = new ClientModel();
                            // Translate/map each cell value to the client's corresponding property field
                            foreach (var row in clientRows)
                            {
                                // Perform query to find property
                                var theCell =
                                    typeof(ClientModel).GetProperties()
                                        .FirstOrDefault(x => x.CanRead && x.CanWrite && x.Name.Equals(row.Item1, StringComparison.OrdinalIgnoreCase));
                                if (theCell == null) continue;

                                // Check if property is a number
                                if (theCell.PropertyType == typeof(int) && !string.IsNullOrEmpty(row.Item2))
                                    theCell.SetValue(theClient, int.Parse(row.Item2));
                                // Check if property is a word
                                else if (theCell.PropertyType == typeof(string) && !string.IsNullOrEmpty(row.Item2))
                                    theCell.SetValue(theClient, row.Item2);
                                // Check if property is a DateTime
                                else if (theCell.PropertyType == typeof(System.DateTime?) ||
                                         theCell.PropertyType == typeof(System.DateTime))
                                {
                                    if (string.IsNullOrEmpty(row.Item2))
                                        theCell.SetValue(theClient, System.DateTime.MinValue);
                                    else theCell.SetValue(theClient, System.DateTime.Parse(row.Item2));
                                }
                                // Check if property is a boolean
                                else if (theCell.PropertyType == typeof(bool) && !string.IsNullOrEmpty(row.Item2))
                                    theCell.SetValue(theClient, bool.Parse(row.Item2));
                            }

                            // Fields (such as CreateDate) that don't have corresponding
                            // column in the DataRow will be set with default value
                            foreach (var thePropInf in
                                     typeof(ClientModel)
                                         .GetProperties()
                                         .Where(x => x.CanRead && x.CanWrite &&
                                                     clientRows.All(y => !y.Item1.Equals(x.Name, StringComparison.OrdinalIgnoreCase))))
                                if (thePropInf.PropertyType == typeof(System.DateTime?) ||
                                    thePropInf.PropertyType == typeof(System.DateTime))
                                {
                                    if (thePropInf.Name.Equals("CreateDate", System.StringComparison.OrdinalIgnoreCase))
                                        thePropInf.SetValue(theClient, System.DateTime.Now);
                                    else thePropInf.SetValue(theClient, System.DateTime.MinValue);
                                }

                            // Add the finished client to the list
                            clients.Add(theClient);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                App.LogError(e, "Exception occurred attmepting to retreive client data from " + theFilePath + ". Import aborted.");
                clients.Clear();
                App.ClosePopup();
            }

            return clients;
        }

        /// <summary>
        ///     Gets the client data as a data row list.
        /// </summary>
        /// <param name="theDataReader">Data reader that traverses the spreadsheet.</param>
        /// <returns>Client data as a data row list.</returns>
        private System.Collections.Generic.List<System.Collections.Generic.List<System.Tuple<string, string>>>
            GetClientData(ExcelDataReader.IExcelDataReader theDataReader)
        {
            var result = theDataReader.AsDataSet();

            var theClients = new System.Collections.Generic.List<System.Collections.Generic.List<System.Tuple<string, string>>>();
            var theClientCells = new System.Collections.Generic.List<System.Tuple<string, string>>();
            var theCellValues = new System.Collections.Generic.List<string>();
            var currentRow = 0;
            var cellCounter = 0;

            try
            {
                foreach (System.Data.DataRow dr in result.Tables[0].Rows)
                    // Skip empty rows
                    if (dr != null)
                    {
                        var theType = new ClientModel();
                        var rowItems = dr.ItemArray;
                        // Each row holds one client: close the client of the row before
                        if (theClientCells.Count > 0)
                        {
                            theClients.Add(theClientCells);
                            theClientCells = new System.Collections.Generic.List<Tuple<string, string>>();
                        }
                        cellCounter = 0;
                        for (var i = 0; i < rowItems.Length; i++)
                        {
                            var cellData = rowItems[i];
                            if (cellData == System.DBNull.Value) cellCounter++;
                            else if (
                                // Check if the cell coordinate belongs to the top part of the spreadsheet (i.e. the header row)
                                typeof(ClientModel).GetProperties()
                                    .Any(x => object.Equals(x.Name.ToLower(), cellData.ToString().ToLower())))
                            {
                                theCellValues.Add(cellData.ToString());
                                currentRow++;
                            }
                            else
                            {
                                if (cellCounter >= currentRow)
                                {
                                    theClients.Add(theClientCells);
                                    theClientCells = new System.Collections.Generic.List<Tuple<string, string>>();
                                    cellCounter = 0;
                                }

                                theClientCells.Add(new Tuple<string, string>(theCellValues[cellCounter], cellData.ToString()));
                                cellCounter++;
                            }
                        }
                    }

                // Add the last client, which is not followed by another data cell
                if (theClientCells.Count > 0) theClients.Add(theClientCells);
            }
            catch (System.Exception e)
            {
                App.LogError(e, "Error parsing client data from Excel data reader.");
                return new System.Collections.Generic.List<System.Collections.Generic.List<Tuple<string, string>>>();
            }

            return theClients;
        }
    }
}
