using WelnoVo.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelnoVo.Common.Loggers
{
    public class AuditLogger
    {
        static Lazy<AuditLogger> myLazy = new Lazy<AuditLogger>(() => new AuditLogger());
        public static AuditLogger Instance { get => myLazy.Value; }

        private AuditLogger() { }

        public async Task AddEntry(AuditLogModel theAuditLog)
        {
            await Task.Factory.StartNew(() =>
            {
                var logs = this.GetAuditLogs();
                logs.Add(theAuditLog);

                var json = JsonConvert.SerializeObject(logs);
                var field = string.Format(App.FILE_PATH_AUDIT_LOG, DateTime.Now.ToString("MMMM_dd_yyyy_dddd"));
                Services.FileService.Instance.WriteToFile(field, json, true);
            }).ConfigureAwait(true);
        }

        private List<AuditLogModel> GetAuditLogs()
        {
            var field = string.Format(App.FILE_PATH_AUDIT_LOG, DateTime.Now.ToString("MMMM_dd_yyyy_dddd"));
            var contents = System.IO.File.Exists(field) ? Services.FileService.Instance.ReadFromFile(field) : string.Empty;
            return JsonConvert.DeserializeObject<List<AuditLogModel>>(contents) ?? new List<AuditLogModel>();
        }
    }
}
