using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SensorTestFramework.Storage
{
    /// <summary>
    /// Keeps user.config across ClickOnce updates by copying it to and from a folder under the
    /// roaming application data path.
    /// </summary>
    public static class SettingsExtensions
    {
        /// <summary>
        /// Runs once per installed version: UpgradeRequired defaults to true on a fresh version and
        /// is set false after the attempt.
        /// </summary>
        public static void UpgradeSettings(this ApplicationSettingsBase baseSettings)
        {
            try
            {
                // Verify That the setting is there, if not, add it
                if (baseSettings["UpgradeRequired"] == null)
                {
                    // Add the setting here
                    baseSettings["UpgradeRequired"] = true;
                    // Save the setting (Optional, if you want it to be blank by default)
                    baseSettings.Save();

                }

                // If the setting is True, we are going to attempt to upgrade.
                if (Convert.ToBoolean(baseSettings["UpgradeRequired"]) == true)
                {
                    string appDataDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    var companyName = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).CompanyName;
                    var productName = Assembly.GetEntryAssembly().GetCustomAttribute<AssemblyTitleAttribute>().Title;
                    // Path is ApplicationData\company\product; a missing company name or title
                    // attribute throws and ends in the outer catch.
                    DirectoryInfo settingsPath = Directory.CreateDirectory(Path.Combine(appDataDir, companyName, productName));

                    try
                    {
                        string downloadDir = string.Empty;
                        // Throws when not deployed through ClickOnce; the empty catch then skips
                        // the copy and falls through to Upgrade.
                        downloadDir = System.Deployment.Application.ApplicationDeployment.CurrentDeployment.DataDirectory;

                        // move files
                        DirectoryCopy(settingsPath.FullName, downloadDir, true, @"[0-9]+\.[0-9]+\.[0-9]+\.[0-9]+", "user.config");
                        baseSettings.Reload();
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // If the whole process was unsuccessful, don't attempt it again (To avoid lockouts).
                        if (Convert.ToBoolean(baseSettings["UpgradeRequired"]) == true)
                        {
                            // This is so that we can tell that the upgrade process has at least been attempted.
                            baseSettings.Upgrade();
                            // Set false even when the copy failed, so the attempt is never
                            // repeated for this version.
                            baseSettings["UpgradeRequired"] = false;
                            baseSettings.Save();
                            baseSettings.Reload();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Exception while upgrading settings: " + ex.Message);
                Trace.TraceInformation("Please check that the 'UpgradeRequired' Setting of Boolean type is created");
                MessageBox.Show("Exception while upgrading settings: " + ex.Message);
            }
        }

        /// <summary>
        /// Falls back to the startup folder when not running as a ClickOnce deployment.
        /// </summary>
        public static void BackupUserConfig(this ApplicationSettingsBase configurator)
        {
            var source = "";
            try
            {
                source = System.Deployment.Application.ApplicationDeployment.CurrentDeployment.DataDirectory;
            }catch
            {
                source = Application.StartupPath;
            }
            
            string appDataDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var companyName = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).CompanyName;
            var productName = Assembly.GetEntryAssembly().GetCustomAttribute<AssemblyTitleAttribute>().Title;
            DirectoryInfo settingsPath = Directory.CreateDirectory(Path.Combine(appDataDir, companyName, productName));

            DirectoryCopy(source, settingsPath.FullName, true, @"[0-9]+\.[0-9]+\.[0-9]+\.[0-9]+", "user.config");
        }

        private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, string directoryWildCard = ".*", string filesWildCard = "*.*")
        {
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            // The pattern is unanchored, so a name only needs to contain a match.
            var dirs = dir.GetDirectories().Where(x => Regex.Match(x.Name, directoryWildCard, RegexOptions.Compiled).Success);

            // If the destination directory doesn't exist, create it. 
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles(filesWildCard);
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                // Overwrites existing files at the destination.
                file.CopyTo(temppath, true);
            }

            // If copying subdirectories, copy them and their contents to new location. 
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs, directoryWildCard, filesWildCard);
                }
            }
        }
    }
}
