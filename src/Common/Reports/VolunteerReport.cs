/*
 * Writes the header row of a volunteer spreadsheet. It gathers the readable VolunteerModel
 * properties that carry PropertyDisplayName, sorts them with CustomSortAdvanced, and keeps that
 * list in myProperties. It then writes one row-1 cell for each property whose display name matches
 * a requested column, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using WelnoVo.Common.Sorters;
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Model;
using DocumentFormat.OpenXml.Spreadsheet;

//sorting : http://stackoverflow.com/questions/5210656/how-to-sort-by-custom-attribute-value-in-c-sharp

namespace WelnoVo.Common.Reports
{
    public class VolunteerReport : Reports<VolunteerModel>
    {
        protected override void CreateColumnHeaders(SheetData sheetData, uint theStyleIndex)
        {
            // With no requested columns, nothing is written and myProperties is left unchanged.
            if (myShowColumns.Count <= 0)
            {
                return;
            }

            int columnIndex = 0;
            this.myProperties = new List<PropertyInfo>();
            // The attribute is matched by comparing full type names as strings.
            this.myProperties = typeof(VolunteerModel).GetProperties().Where(x => x.CanRead && x.CustomAttributes.Any(y => object.Equals(y.AttributeType.FullName, typeof(PropertyDisplayName).ToString()))).ToList();
            this.myProperties.Sort(new CustomSortAdvanced<PropertyInfo, VolunteerModel>());
            foreach (PropertyInfo theProp in myProperties)
            {
                //specific to volunteer
                PropertyDisplayName custAtt = (PropertyDisplayName)theProp.GetCustomAttribute(typeof(PropertyDisplayName));
                if (custAtt == null)
                {
                    continue;
                }

                if (myShowColumns.Any(x => string.Equals(x, custAtt.DisplayName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    // The index rises only on a match, so headers sit in adjacent columns from 1
                    // with no gaps for skipped properties.
                    string cellPos = GetAlphaFromInt(++columnIndex);
                    if (!string.IsNullOrEmpty(cellPos))
                    {
                        // Adds row number 1 so every header lands in the first row.
                        cellPos = string.Format("{0}{1}", cellPos, 1);
                        PopulateCell(sheetData, 1, cellPos, custAtt.DisplayName, theStyleIndex);
                    }
                }
            }
        }
    }
}
