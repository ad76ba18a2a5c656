/*
 * Finds and installs an update for the caller, which is identified by the GUID it passes in. Check
 * first writes the library's shared static settings, maps the platform string to a platform and
 * program name, builds PluginUpdates and looks for a pending update that replaces the caller's
 * GUID. An executable is handed to ExeUpdater. Anything else may first be confirmed by the user;
 * LoadPlugin then downloads the install pack to the temp folder and installs it through the
 * inherited InstallPlugin. LoadPlugin relies on the pluginUpdates field that Check fills, so Check
 * must run first.
 */
using BelviLix.PluginManager.PluginManagerLib;
using BelviLix.PluginManager.PluginManagerLib.Constants;
using BelviLix.PluginManager.PluginManagerWPF;
using BelviLix.PluginManager.PluginManagerWPF.Models;
using BelviLix.Plugins.Updater.Forms;
using BelviLix.Plugins.Updater.Properties;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BelviLix.Plugins.Updater
{
    public class PluginUpdater : PluginLoader
    {
        private readonly string platform;
        private readonly string name;
        private readonly string guid;
        private readonly string installationPath;
        private readonly string platformVersion;
        private readonly bool useLocalDevelopmentServer;
        private PluginUpdates pluginUpdates;

        public PluginUpdater(string platform, string name, string guid, string installationPath, string platformVersion, bool useLocalDevelopmentServer)
        {
            // Lower-cased once so the Contains tests in Check ignore the caller's casing.
            this.platform = platform.ToLower();
            this.name = name;
            this.guid = guid;
            this.installationPath = installationPath;
            this.platformVersion = platformVersion;
            this.useLocalDevelopmentServer = useLocalDevelopmentServer;
        }

        /// <summary>
        /// Returns 0 when no update matches, when the user declines or when the caller is an
        /// executable. Otherwise it returns the model's error code after the install attempt.
        /// </summary>
        public int Check(bool isExe, bool askUser)
        {
            // These settings are static and shared by the library, so they are set before
            // PluginUpdates reads locations below.
            Commons.SetUserAgentValue(this.name);
            Commons.UseLocalDevelopmentServer = this.useLocalDevelopmentServer;
            SettingsPluginMgr.PlatformVersion = this.platformVersion;

            string programName;
            // An executable takes precedence over the platform string. A string containing none of
            // "mcaca", "mcrev" or "autocad" falls through to Revit.
            if (isExe)
            {
                SettingsPluginMgr.Platform = SettingsStorage.Platform.EXE;
                programName = "exe";
            }
            else if (this.platform.Contains("mcaca"))
            {
                SettingsPluginMgr.Platform = SettingsStorage.Platform.MCACA;
                programName = ProgramName.BelviLixForAutoCAD;
            }
            else if (this.platform.Contains("mcrev"))
            {
                SettingsPluginMgr.Platform = SettingsStorage.Platform.MCREV;
                programName = ProgramName.BelviLixForRevit;
            }
            else if (this.platform.Contains("autocad"))
            {
                SettingsPluginMgr.Platform = SettingsStorage.Platform.AUTOCAD;
                programName = ProgramName.AutoCAD;
            }
            else
            {
                SettingsPluginMgr.Platform = SettingsStorage.Platform.REVIT;
                programName = ProgramName.Revit;
            }

            this.pluginUpdates = new PluginUpdates();
            this.pluginUpdates.SetProgramAndReadLocations(programName);
            this.pluginUpdates.CheckPluginUpdates(false);

            // the caller's GUID in the form InstallPackReader gives the Replaces GUIDs
            var callerGuid = this.guid.Trim().ToUpper();
            // A bare GUID has 36 characters and gets braces; a braced one has 38 and is left as it
            // is. Both forms therefore match the braced upper-case Replaces GUIDs.
            if (callerGuid.Length == 36)
            {
                callerGuid = "{" + callerGuid + "}";
            }

            // Only an entry with Update status whose replaced GUID equals the caller's qualifies.
            // If PluginUpdates has no list, the null-conditional gives null and Check returns 0.
            var model = this.pluginUpdates.AllPluginDisplayList?.FirstOrDefault(m => m.PluginStatus == SettingsStorage.PluginStatus.Update && m.PreviousInstallGuid == callerGuid);
            if (model == null)
            {
                return 0;
            }

            if (isExe)
            {
                // ExeUpdater receives the GUID as it was passed in, not the braced upper-case form
                // used for matching.
                new ExeUpdater(this.installationPath).UpdateExe(model, this.guid);
                return 0;
            }

            if (askUser)
            {
                using (var prompt = new PromptDialog(string.Format(Resources.NewVersionAvailable, model.Name) + " " + Resources.InstallPrompt, Resources.Ok, Resources.Cancel))
                {
                    if (prompt.ShowDialog() != DialogResult.OK)
                    {
                        // The choice is reported on standard output: "DontUpdate" here and
                        // "Updating" below.
                        Console.WriteLine("DontUpdate");
                        return 0;
                    }
                }

                Console.WriteLine("Updating");
            }

            // off the UI thread, as ExeUpdater downloads: the Downloader waits for its WebClient to finish
            Task.Run(() => this.LoadPlugin(model.Name, SettingsStorage.PluginStatus.Update)).Wait();
            // LoadPlugin writes its outcome into the ErrorCode of the first model with this name
            // and Update status. When names are unique, that is this same model.
            return (int)model.ErrorCode;
        }

        /// <summary>
        /// Needs pluginUpdates, which only Check sets. Returns false when no model matches or the
        /// download fails. Returns true only for ERROR_SUCCESS or ERROR_SUCCESS_REBOOT_REQUIRED.
        /// </summary>
        public override bool LoadPlugin(string pluginName, SettingsStorage.PluginStatus pluginStatus)
        {
            var model = this.pluginUpdates.AllPluginDisplayList.FirstOrDefault(m => m.Name == pluginName && m.PluginStatus == pluginStatus);
            if (model == null)
            {
                return false;
            }

            var downloader = new Downloader();
            // A failed download prints the downloader's message and marks the model ERROR_FAULT.
            if (!downloader.Download(model.PluginLocalizInstallPack, Path.GetTempPath()))
            {
                Console.WriteLine(downloader.LastError);
                model.ErrorCode = SettingsStorage.ErrorCodes.ERROR_FAULT;
                return false;
            }

            // InstallPlugin comes from PluginLoader. The code it returns is kept on the model so
            // that Check can return it.
            model.ErrorCode = this.InstallPlugin(downloader.FilePath);
            return model.ErrorCode == SettingsStorage.ErrorCodes.ERROR_SUCCESS || model.ErrorCode == SettingsStorage.ErrorCodes.ERROR_SUCCESS_REBOOT_REQUIRED;
        }
    }
}
