/*
 * Writes ClientNoteModel rows to a spreadsheet through Reports, naming columns by
 * ClientNoteColumnHeader attributes and ordering them with CustomSortClientNotes.
 */
using System.Collections.Generic;
using System.Reflection;
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.Sorters;
using WelnoVo.Model;

namespace WelnoVo.Common.Reports
{
    public class ClientNotesReport : Reports<ClientNoteModel>
    {
        protected override string GetColumnHeader(PropertyInfo theProp)
        {
            return (theProp.GetCustomAttribute(typeof(ClientNoteColumnHeader), false) as ClientNoteColumnHeader)?.HeaderName;
        }

        /// <summary>
        /// Column order comes from the sorter, not from the order of the requested column names.
        /// </summary>
        protected override List<PropertyInfo> GetColumnProperties()
        {
            return GetSortedColumnProperties(new CustomSortClientNotes<PropertyInfo>());
        }
    }
}
