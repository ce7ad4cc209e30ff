using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WelnoVo.Common.Interfaces.Reports;
using WelnoVo.Common.CustomEventArgs;

namespace WelnoVo.Common.Controls
{
    public class BaseReportControl : BaseUserControl, IBaseReportControl
    {
        protected EventHandler<RunReportEventArgs> RunReport;
        protected bool myIsInitialized;

        public EventHandler UpdateReportFileName { get; set; }

        protected string myReportType = "ClientData";

        public BaseReportControl() : base("")
        {
        }

        public virtual void Init()
        {
        }

        protected virtual void RegisterEventHandlers()
        {
        }

        protected virtual List<string> GetShowColumnHeaders()
        {
            return new List<string>();
        }

        protected virtual void BuildColumnHeaders()
        {
        }

        protected virtual GridViewColumn GetGridViewColumn(string theHeaderName, PropertyInfo thePropInfo)
        {
            return new GridViewColumn()
            {
                DisplayMemberBinding = new Binding(thePropInfo.Name),
                Header = theHeaderName
            };
        }

        public virtual void OnRunReport(object theSender, RunReportEventArgs theArgs)
        {
        }

        protected virtual void DgReport_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        protected virtual void ProcessIsSelected()
        {
            if (!myIsInitialized)
            {
                Init();
                myIsInitialized = true;
            }

            if (IsSelected)
            {
                UpdateReportFileName?.Invoke(myReportType, new EventArgs());
            }
        }
    }
}
