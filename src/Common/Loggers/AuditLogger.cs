/*
 * Appends audit entries to one JSON file per day and reads a day's entries back. Each append reads
 * the whole day's list, adds the entry and writes the full list back, all under a lock.
 */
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

        private readonly object myLock = new object();

        private AuditLogger() { }

        public async Task AddEntry(AuditLogModel theAuditLog)
        {
            await Task.Factory.StartNew(() =>
            {
                // One entry at a time, so that none is written over
                lock (myLock)
                {
                    // The read, add and write must stay together inside the lock, or two appends
                    // could each write a list missing the other's entry.
                    var logs = this.GetAuditLogs(DateTime.Now);
                    logs.Add(theAuditLog);

                    var json = JsonConvert.SerializeObject(logs);
                    var filePath = string.Format(App.FILE_PATH_AUDIT_LOG, DateTime.Now.ToString("MMMM_dd_yyyy_dddd"));
                    Services.FileService.Instance.WriteToFile(filePath, json, true);
                }
            }).ConfigureAwait(true);
        }

        /// <summary>
        /// The entries of the audit log of the given day
        /// </summary>
        public List<AuditLogModel> GetAuditLogs(DateTime theDate)
        {
            var filePath = string.Format(App.FILE_PATH_AUDIT_LOG, theDate.ToString("MMMM_dd_yyyy_dddd"));
            var contents = System.IO.File.Exists(filePath) ? Services.FileService.Instance.ReadFromFile(filePath) : string.Empty;
            // A missing file gives an empty string, and the ?? fallback turns a null result into
            // an empty list.
            return JsonConvert.DeserializeObject<List<AuditLogModel>>(contents) ?? new List<AuditLogModel>();
        }
    }
}
