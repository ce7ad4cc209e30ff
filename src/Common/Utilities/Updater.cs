using WelnoVo.Common.Controllers;
using WelnoVo.Model;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace WelnoVo.Common.Utilities
{
    /// <summary>
    ///     Performs application checks for new versions.
    /// </summary>
    public class Updater
    {
        /// <summary>
        /// Lazy creates the single instance on first access to Instance, and that creation is
        /// thread-safe.
        /// </summary>
        private static Lazy<Updater> myUpdater = new Lazy<Updater>(() => { return new Updater(); });

        /// <summary>
        /// Read once when the Updater type initialises, so later changes to App.InstallerURL are
        /// not seen here.
        /// </summary>
        private static string myInstallerUrl = App.InstallerURL;

        /// <summary>
        /// Singleton instance of the <see cref="Updater"/> class.
        /// </summary>
        public static Updater Instance => myUpdater.Value;

        /// <summary>
        ///     Upgrades the local system by installing the new version of WelnoVo from the installer URL.
        /// </summary>
        /// <param name="theShowMessages">Whether or not to show messages to the end-user.</param>
        /// <returns>True if SCL was upgraded or False if SCL was upto date.</returns>
        public async Task<bool> UpgradeSystemAsync(bool theShowMessages)
        {
            // Check if the system is licensed and not exporied first
            if (await SystemDataController.Instance.CheckSystemExpired())
                return false;

            // Retrieve the system model from the cloud
            var systemModel = await GetSystemModelFromTheCloudAsync()
                .ConfigureAwait(false);

            // Check if there is a system upgrade available
            if (!UpgradeAvailable(systemModel))
            {
                if (theShowMessages)
                {
                    App.ShowMessageBox("Software Is Up-To-Date!",
                        "You have the latest version of WelnoVo installed (" + App.VersionNumber + ").\n\nYou're all set!",
                        MessageBoxImage.Asterisk,
                        MessageBoxButton.OK);
                }

                return false;
            }

            // Show messages to the user
            var result = App.ShowMessageBox("Upgrade Available!",
                "Your current WelnoVo version is:\n\n" + App.VersionNumber + "\n\nThe available version is:\n\n" + systemModel.SystemVersion + "\n\nThe system must be upgraded to continue its use. Would you like to upgrade now (If 'No', the application will close)?",
                MessageBoxImage.Asterisk,
                MessageBoxButton.YesNo);

            if (result == MessageBoxResult.No)
            {
                App.AddAuditEntry("System Closing", "User chose to not upgrade the system from version " + App.VersionNumber + " to " + systemModel.SystemVersion + ". System closing.");
                App.CloseApp();
                // True here means the app is closing, not that an upgrade was installed.
                return true;
            }

            // Go download upgrade/start installer
            DownloadUpdate();
            // DownloadUpdate only hands the URL to the shell. LaunchInstaller then runs the .msi
            // expected in Downloads once the user dismisses its message.
            LaunchInstaller(systemModel);
            return true;
        }

        /// <summary>
        ///     Gets the corresponding <see cref="SystemModel"/> from the cloud.
        /// </summary>
        /// <returns>A <see cref="SystemModel"/></returns>
        private static async Task<SystemModel> GetSystemModelFromTheCloudAsync()
        {
            return await SystemDataController.Instance
                .GetSystemModelAsync(
                    new SystemModel { SystemID = App.AppConfig.SystemID }
                ).ConfigureAwait(false);
        }

        /// <summary>
        ///     Checks if a new version of the SCL software has been published.
        /// </summary>
        /// <param name="theSystemModel">Cloud database info for the company's</param>
        /// <returns>False if no upgrade/no company or true if is available.</returns>
        public static bool UpgradeAvailable(SystemModel theSystemModel)
        {
            // Check if there is a valid system model retrieved from the Cloud
            if (theSystemModel == null || theSystemModel.SystemID.Equals(Guid.Empty))
            {
                App.ShowMessageBox("Something's Not Right",
                    $"Unable to determine system version:\n\n\tSystemID: {App.AppConfig.SystemID}\n\tLocal Version: {App.VersionNumber}.\n\nYou may need register/re-register this version of the software. Obtain a license key and try registering the product.",
                    MessageBoxImage.Hand,
                    MessageBoxButton.OK);

                return false;
            }

            // Check if the versions match and update the cloud if they are
            // the same.
            var result = CheckVersionsMatch(theSystemModel);
            // The returned task is not awaited, so the cloud write runs on without blocking this
            // check. UpdateLocalVersion logs its own failures.
            if (result) UpdateLocalVersion(theSystemModel);

            // Return result showing whether or not the system is out of date
            return !result;
        }

        /// <summary>
        ///     Checks if the versions match.
        /// </summary>
        /// <param name="theSystemModel">System model for the corresponding system.</param>
        /// <returns>True if the versions match, false otherwise.</returns>
        private static bool CheckVersionsMatch(SystemModel theSystemModel)
        {
            var currentVersion = App.VersionNumber.Split('.');
            if (currentVersion.Length == 0) return false;
            // Missing version parts read as 0
            var systemVersion = theSystemModel.SystemVersion.Split('.').Concat(new[] { "0", "0", "0" }).ToArray();
            if (systemVersion.Length == 0) return true;
            // The local version must have four parts. The cloud version is padded, so "2.1"
            // becomes 2,1,0,0,0 and only the first four parts are read.
            return SystemIsUpToDate(currentVersion, systemVersion);
        }

        /// <summary>
        ///     Determines if the system is up to date.
        /// </summary>
        /// <param name="theLocVersion">Local version</param>
        /// <param name="theSysVersion">System version</param>
        /// <returns>True if the system is up to date, false otherwise.</returns>
        private static bool SystemIsUpToDate(string[] theLocVersion, string[] theSysVersion)
        {
            // If any part fails to parse, the system counts as out of date and an upgrade is
            // offered.
            if (!int.TryParse(theLocVersion[0], out var locVerLHS) ||
                !int.TryParse(theLocVersion[1], out var locVerRHS) ||
                !int.TryParse(theLocVersion[2], out var locMinor) ||
                !int.TryParse(theLocVersion[3], out var locBuild) ||
                !int.TryParse(theSysVersion[0], out var majorLHS) ||
                !int.TryParse(theSysVersion[1], out var majorRHS) ||
                !int.TryParse(theSysVersion[2], out var minor) ||
                !int.TryParse(theSysVersion[3], out var build))
                return false;

            // The first two parts are compared together as a Version, so 2.10 is newer than 2.9
            // numerically, not textually.
            var locMajor = new Version(locVerLHS, locVerRHS);
            var major = new Version(majorLHS, majorRHS);

            if (locMajor > major) return true;
            if (locMajor < major) return false;
            if (locMinor > minor) return true;
            if (locMinor < minor) return false;
            if (locBuild > build) return true;
            if (locBuild < build) return false;
            return true;
        }

        /// <summary>
        ///     Downloads the latest version from the installer URL.
        /// </summary>
        private static void DownloadUpdate()
        {
            Process.Start(myInstallerUrl);
        }

        /// <summary>
        ///     Launches the Advanced Installer.
        /// </summary>
        private static void LaunchInstaller(SystemModel theSystemModel)
        {
            try
            {
                App.ShowMessageBox("PLEASE READ", "Thank you for choosing to upgrade to the latest version of WelnoVo (" + theSystemModel.SystemVersion + ")!\n\n1. The 'Advanced Installer' should have downloaded automatically (check the Downloads directory).\n2. Clicking 'Ok' should automatically launch the installer.\n3. Please follow the prompts to complete installation and setup. If the installer does not start, you can manually download it from:\n" + myInstallerUrl + "\n(Clicking 'Ok' will also copy the above link to the clipboard. Simply paste it into a web browser and hit 'Enter')\n\nMission Pro will close (to allow for installation) after this message closes.", MessageBoxImage.Asterisk, MessageBoxButton.OK);
                // Clipboard access needs the WPF UI thread, and after ConfigureAwait(false) this
                // code may be on a pool thread, so the call is queued on the dispatcher.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Clipboard.SetText(myInstallerUrl, TextDataFormat.Text);
                }));

                var theProcessIndex = StartInstallerProcess();
                // One retry if no positive process ID came back; the second result is ignored.
                if (theProcessIndex <= 0) StartInstallerProcess();

                App.CloseApp(string.Empty);
            }
            catch (Exception e)
            {
                App.LogError(e,
                    "An error occurred attempting to launch the WelnoVo installer:\n\n" + e.Message + "\n\nTry running the upgrade check again. If the problem persists, the upgrade installer can be downloaded and run manually from:\n\n" + myInstallerUrl, true);
            }
        }

        /// <summary>
        ///     Starts the installer process by attempting to execute the project's
        ///     installer and returning the opened process's ID so that the process
        ///     can be aborted if desired/ncessary.
        /// </summary>
        private static int StartInstallerProcess()
        {
            // The file name is fixed, so the download must have been saved to the user's Downloads
            // folder under exactly this name.
            var theInstallerFilePath = $"{new Syroot.Windows.IO.KnownFolder(Syroot.Windows.IO.KnownFolderType.Downloads).Path}{Path.DirectorySeparatorChar}WelnoVoInstaller.msi";
            int theProcessId = -1;

            var proc = new Process();
            proc.StartInfo.FileName = theInstallerFilePath;
            proc.Start();

            // Blocks the calling thread for three seconds before Id is read.
            System.Threading.Thread.Sleep(3000);

            try
            {
                // Id throws when no process is associated; that is logged and -1 is returned.
                theProcessId = proc.Id;
            }
            catch (Exception e)
            {
                App.LogError(e, e.Message);
            }

            return theProcessId;
        }

        /// <summary>
        ///     Updates the local system version with the latest version
        ///     of the software.
        /// </summary>
        /// <returns>A task with no result.</returns>
        private static async Task UpdateLocalVersion(SystemModel theSystemModel)
        {
            try
            {
                var prevVersion = theSystemModel.LocalVersion;
                theSystemModel.LocalVersion = App.VersionNumber;
                theSystemModel.DeviceDescription = Environment.MachineName;
                theSystemModel.DateUpdated = DateTime.Now;

                var model = await SystemDataController.Instance
                    .UpdateSystemModelAsync(theSystemModel)
                    .ConfigureAwait(false);

                // A null reply or an unchanged LocalVersion is treated as a failed write and is
                // only logged below.
                if (model == null || model.LocalVersion != App.VersionNumber)
                    throw new Exception("Local Version did not update to the cloud properly");

                // Log update locally if it changed
                if (string.Equals(prevVersion, App.VersionNumber)) return;
                App.AddAuditEntry("Local System Version Upgrade", 
                    "Upgraded from " + prevVersion + " to " + App.VersionNumber);
            }
            catch (Exception e)
            {
                App.LogError(null, e.Message + ".\n\nLocal Version: " + App.VersionNumber + "\n\nSystem Version: " + theSystemModel.SystemVersion);
            }
        }
    }
}
