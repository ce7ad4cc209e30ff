/*
 * Builds a named report from rows and chosen columns, then hands a bool and string to the
 * callback.
 */
using System;
using System.Collections.Generic;

namespace WelnoVo.Common.Interfaces.Reports
{
    public interface IBaseReport<T>
    {
        void CreateReport(string theReportName, List<T> theClientData, List<string> theShowColumns, Action<bool, string> theCreatedSuccessfully);
    }
}
