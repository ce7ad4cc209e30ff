/*
 * Writes ClientCheckedInModel rows to a spreadsheet through Reports, naming columns by
 * CheckInColumnHeader attributes and ordering them with CustomSortCheckIns.
 */
using System.Collections.Generic;
using System.Reflection;
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.Sorters;
using WelnoVo.Model;

namespace WelnoVo.Common.Reports
{
    public class CheckInsReport : Reports<ClientCheckedInModel>
    {
        protected override string GetColumnHeader(PropertyInfo theProp)
        {
            return (theProp.GetCustomAttribute(typeof(CheckInColumnHeader), false) as CheckInColumnHeader)?.HeaderName;
        }

        /// <summary>
        /// Includes hidden properties too; CreateColumnHeaders and CreateRows drop them later.
        /// </summary>
        protected override List<PropertyInfo> GetColumnProperties()
        {
            return GetSortedColumnProperties(new CustomSortCheckIns<PropertyInfo>());
        }
    }
}
