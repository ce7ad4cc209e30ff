// Stand-in for ExcelDataReader.DataSet (no package registry here serves it): AsDataSet over the served ExcelDataReader.
using System;
using System.Data;

namespace ExcelDataReader
{
    public static class ExcelDataReaderDataSetExtensions
    {
        /// <summary>
        ///     Reads every sheet into a table of its own, one row for each row of the sheet, the first row included;
        ///     empty cells are DBNull.
        /// </summary>
        public static DataSet AsDataSet(this IExcelDataReader theReader)
        {
            var theDataSet = new DataSet();
            theReader.Reset();

            do
            {
                var theTable = new DataTable(theReader.Name);

                while (theReader.Read())
                {
                    while (theTable.Columns.Count < theReader.FieldCount)
                    {
                        theTable.Columns.Add("Column" + theTable.Columns.Count, typeof(object));
                    }

                    var theRow = theTable.NewRow();
                    for (var i = 0; i < theReader.FieldCount; i++)
                    {
                        theRow[i] = theReader.GetValue(i) ?? DBNull.Value;
                    }

                    theTable.Rows.Add(theRow);
                }

                theDataSet.Tables.Add(theTable);
            }
            while (theReader.NextResult());

            return theDataSet;
        }
    }
}
