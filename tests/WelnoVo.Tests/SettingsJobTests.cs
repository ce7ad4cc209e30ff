/*
 * Checks the XML settings files and the audit log. XMLService writes a model or a list to an XML
 * file and reads it back, with lists read under a named root constant. Each test writes to its own
 * temporary file, which Dispose deletes afterwards. The audit test starts 200 AddEntry calls at
 * once and expects to find all of them in the day's log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WelnoVo.Common;
using WelnoVo.Common.Loggers;
using WelnoVo.Common.Service;
using WelnoVo.Model;
using Xunit;

namespace WelnoVo.Tests
{
    public class SettingsJobTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a file name of its own.
        /// </summary>
        private readonly string myFilePath = Path.Combine(Path.GetTempPath(), $"WelnoVoSettings_{Guid.NewGuid()}.xml");

        // App keeps its logs under the user's settings folder; here that folder is a new temporary one
        static SettingsJobTests() => Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), $"WelnoVoConfig_{Guid.NewGuid()}")).FullName);

        /// <summary>
        /// File.Delete does nothing if the test never created the file.
        /// </summary>
        public void Dispose() => File.Delete(myFilePath);

        [Fact]
        public void SavedApplicationSettingsAreReadBackFromTheirXmlFile()
        {
            var theSystemID = Guid.NewGuid();
            XMLService.Instance.WriteDataModelToXmlFile(myFilePath, new ConfigModel
            {
                SystemID = theSystemID, CustomerName = "Shelter", DefaultState = "Colorado", SeniorCitizenAge = 62, CheckInRestrictionHasHousing = true
            });

            var theConfig = XMLService.Instance.ReadDataModelFromXmlFile<ConfigModel>(myFilePath);

            // VerifyCovidOrientation was never set, so it must read back as false.
            Assert.Equal((theSystemID, "Shelter", "Colorado", 62, true, false),
                (theConfig.SystemID, theConfig.CustomerName, theConfig.DefaultState, theConfig.SeniorCitizenAge, theConfig.CheckInRestrictionHasHousing, theConfig.VerifyCovidOrientation));
        }

        [Fact]
        public void ErrorLogFileIsReadBackUnderTheRootTheErrorLogScreenNames()
        {
            XMLService.Instance.WriteDataModelToXmlFile(myFilePath, new List<ErrorLogModel>
            {
                new ErrorLogModel { ErrorLogID = 1, UserID = 0, ErrorMessage = "Loading failed.", CreateDate = new DateTime(2024, 5, 1, 9, 30, 0) },
                new ErrorLogModel { ErrorLogID = 2, UserID = 7, ErrorMessage = "Saving failed.", ExceptionMessage = "Timeout" }
            });

            // Reading a list needs the name of its root element; XML_ROOT_ERROR_LOG is the root
            // used for the error log list.
            var theLogs = XMLService.Instance.ReadDataModelListFromXmlFile<ErrorLogModel>(myFilePath, Constants.XML_ROOT_ERROR_LOG);

            // The first entry has no ExceptionMessage, hence the two spaces. The second has no
            // CreateDate, so it reads back as DateTime.MinValue, shown as 0001-01-01 00:00.
            Assert.Equal(new[] { "1 0 Loading failed.  2024-05-01 09:30", "2 7 Saving failed. Timeout 0001-01-01 00:00" },
                theLogs.Select(x => $"{x.ErrorLogID} {x.UserID} {x.ErrorMessage} {x.ExceptionMessage} {x.CreateDate:yyyy-MM-dd HH:mm}"));
        }

        [Fact]
        public async Task AuditEntriesAddedAtOnceAreAllKeptInTheDaysLog()
        {
            // The audit log folder is created first so the logger has somewhere to write.
            Directory.CreateDirectory(App.DIRECTORY_AUDIT_LOGS);
            // A unique description picks out this test's entries from any others already in
            // today's log.
            var theDescription = $"Deleted {Guid.NewGuid()}";

            // All 200 AddEntry tasks start before any of them is awaited, so their writes overlap.
            await Task.WhenAll(Enumerable.Range(0, 200).Select(x => AuditLogger.Instance.AddEntry(new AuditLogModel { AuditLogID = x.ToString(), Description = theDescription })));

            // Reads back the log for today, the day the entries were just written.
            Assert.Equal(200, AuditLogger.Instance.GetAuditLogs(DateTime.Now).Count(x => x.Description == theDescription));
        }

        [Fact]
        public void ListFileIsReadBackUnderARootOfItsOwn()
        {
            XMLService.Instance.WriteDataModelToXmlFile(myFilePath, new List<StateModel> { new StateModel { StateID = 6, Name = "Colorado" } });

            // A list of states is read under its own root, XML_ROOT_STATES.
            var theStates = XMLService.Instance.ReadDataModelListFromXmlFile<StateModel>(myFilePath, Constants.XML_ROOT_STATES);

            Assert.Equal("Colorado", Assert.Single(theStates).Name);
        }
    }
}
