/*
 * Builds the volunteer time clock entry report as OpenXml sheet data by overriding the Reports
 * base class. CreateColumnHeaders picks the readable properties that carry a display-name or
 * column-header attribute and sorts them. It keeps those whose display name appears in
 * myShowColumns, writes them as headers in row 1, and stores the sorted list in myProperties.
 * CreateRows walks that stored list, writing one row per entry from row 2, and then appends a
 * single totals row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using WelnoVo.Common.Sorters;
using WelnoVo.Common.CustomAttributes;
using DocumentFormat.OpenXml.Spreadsheet;
using WelnoVo.Model;
using System.Runtime.CompilerServices;
using System.Web;

//sorting : http://stackoverflow.com/questions/5210656/how-to-sort-by-custom-attribute-value-in-c-sharp

namespace WelnoVo.Common.Reports
{
    public class VolunteerTimeClockEntryReport : Reports<VolunteerTimeClockModel>
    {
        protected override void CreateColumnHeaders(SheetData sheetData, uint theStyleIndex)
        {
            // With no selected columns, no headers are written and myProperties keeps whatever it
            // held before.
            if (myShowColumns.Count <= 0)
            {
                return;
            }
            int columnIndex = 0;
            this.myProperties = new List<PropertyInfo>();
            // Attribute types are matched by comparing full type names as strings.
            this.myProperties = typeof(VolunteerTimeClockModel).GetProperties().Where(x => x.CanRead && x.CustomAttributes.Any(y => object.Equals(y.AttributeType.FullName, typeof(PropertyDisplayName).ToString()) || object.Equals(y.AttributeType.FullName, typeof(TimeClockEntryReportColumnHeader).ToString()))).ToList();
            this.myProperties.Sort(new CustomSortAdvanced<PropertyInfo, VolunteerTimeClockModel>());
            foreach (PropertyInfo theProp in myProperties)
            {
                string displayName = string.Empty;
                var att = theProp.GetCustomAttributes().FirstOrDefault(x => x.GetType().Equals(typeof(PropertyDisplayName)) || x.GetType().Equals(typeof(TimeClockEntryReportColumnHeader)));
                if (att.GetType() == typeof(PropertyDisplayName))
                {
                    displayName = ((PropertyDisplayName)att).DisplayName;
                }
                else
                {
                    displayName = ((TimeClockEntryReportColumnHeader)att).DisplayName;
                }
                if (myShowColumns.Any(x => string.Equals(x, displayName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    // columnIndex advances only for shown headers, so the nth shown header goes to
                    // column GetAlphaFromInt(n) in row 1, with no gaps for hidden properties.
                    string cellPos = GetAlphaFromInt(++columnIndex);
                    if (!string.IsNullOrEmpty(cellPos))
                    {
                        cellPos = string.Format("{0}{1}", cellPos, 1);
                        PopulateCell(sheetData, 1, cellPos, displayName, theStyleIndex);
                    }
                }
            }
        }

        protected override void CreateRows(List<VolunteerTimeClockModel> theDataToReport, SheetData theSheetData, uint theStyleIndex)
        {
            int theRowIndex = 2;
            foreach (VolunteerTimeClockModel theTimeClockEntry in theDataToReport)
            {
                int columnIndex = 1;
                foreach (PropertyInfo theProp in myProperties)
                {
                    // The name defaults to PropertyDisplayName's text, or the property name if
                    // that attribute is absent. A TimeClockEntryReportColumnHeader then overrides
                    // it below.
                    string propName = theProp.GetCustomAttribute(typeof(PropertyDisplayName)) as PropertyDisplayName == null ? theProp.Name : ((PropertyDisplayName)theProp.GetCustomAttribute(typeof(PropertyDisplayName))).DisplayName;
                    var att = theProp.GetCustomAttribute(typeof(TimeClockEntryReportColumnHeader)) as TimeClockEntryReportColumnHeader;
                    if (att != null)
                    {
                        propName = att.DisplayName;
                    }
                    // This filter matches the one used for headers, so each value lands under its
                    // header.
                    if (myShowColumns.Any(x => string.Equals(x, propName, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        string cellPos = GetAlphaFromInt(columnIndex);
                        if (!string.IsNullOrEmpty(cellPos))
                        {
                            cellPos = string.Format("{0}{1}", cellPos, theRowIndex);
                            // Null property values become empty cells.
                            var v = theProp.GetValue(theTimeClockEntry, null);
                            PopulateCell(theSheetData, theRowIndex, cellPos, v != null ? v.ToString() : string.Empty, theStyleIndex);
                            // The column moves only after a cell is written, which mirrors the
                            // header numbering.
                            ++columnIndex;
                        }
                    }
                }
                ++theRowIndex;
            }
            // The totals go on the row after the last entry. For example, three entries fill rows
            // 2 to 4, so the totals go in row 5.
            this.CreateTotalsRow(theDataToReport, theSheetData, theStyleIndex, theRowIndex);
        }

        private void CreateTotalsRow(List<VolunteerTimeClockModel> theTimeClockEntries, SheetData theSheetData, uint theStyleIndex, int theRowIndex)
        {
            // The whole totals text is one string placed in the first column.
            string totals = "Total volunteers' Days | Hours Worked: " + this.GetVolunteerDaysHoursWorkedFormatted(theTimeClockEntries);

            int colIndex = 1;
            PopulateCell(theSheetData, theRowIndex, string.Format("{0}{1}", GetAlphaFromInt(colIndex), theRowIndex), totals, theStyleIndex);
        }

        public string GetVolunteerDaysHoursWorkedFormatted(List<VolunteerTimeClockModel> theTimeClockEntries)
        {
            // A null or empty list yields zero days and zero hours.
            if (theTimeClockEntries == null || !theTimeClockEntries.Any())
            {
                return string.Format("{0} Days | {1} Hours", 0, 0);
            }

            // Days and hours are each rounded from the full summed duration, not split into parts.
            // For example, 30 hours gives 1 Days | 30 Hours. Entries without a Duration are left
            // out of both sums.
            double days = Math.Round(theTimeClockEntries.Where(x => x.Duration.HasValue).Sum(x => x.Duration.Value.TotalDays), 0);
            double hours = Math.Round(theTimeClockEntries.Where(x => x.Duration.HasValue).Sum(x => x.Duration.Value.TotalHours), 0);

            return string.Format("{0} Days | {1} Hours", days, hours);
        }
    }
}
