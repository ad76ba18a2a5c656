/*
 * Builds one combined list of plugin entries for display: new plugins, plugin updates and
 * installed plugins. Call SetProgramAndReadLocations first, because CheckPluginUpdates reads the
 * program name and the locations that call loads into the shared LocationReader.
 * CheckPluginUpdates reads the source server from the registry through SettingsStorage and
 * resolves it to a Location. It configures a fresh InstallPackCompare with the program, version
 * and enabled disciplines, then runs the check. Each of the three result lists is sorted newest
 * first and mapped to display models, with its own type label and status.
 */
using BelviLix.PluginManager.PluginManagerLib;
using BelviLix.PluginManager.PluginManagerLib.Constants;
using System;
using System.Collections.Generic;
using System.Security;

namespace BelviLix.PluginManager.PluginManagerWPF.Models
{
    public class PluginUpdates
    {
        private LocationReader locationReader;
        private SettingsStorage settingsStorage;
        /// <summary>
        /// Created anew on each CheckPluginUpdates call, so nothing from an earlier check carries
        /// over.
        /// </summary>
        private InstallPackCompare installPackComparePlugins;

        private IList<InstallPack> pluginUpdateList;
        private IList<InstallPack> pluginAvailableList;
        private IList<InstallPack> pluginInstalledList;

        /// <summary>
        /// Only the helpers are created here; no registry or location data is read until the public
        /// methods run.
        /// </summary>
        public PluginUpdates()
        {
            settingsStorage = new SettingsStorage();
            locationReader = new LocationReader();
        }

        /// <summary>
        /// Null until the first check succeeds, and replaced rather than appended to on each check.
        /// Entries run new, then updates, then installed, each group newest first.
        /// </summary>
        public List<PluginLocalizDisplayModel> AllPluginDisplayList { get; set; }

        public void SetProgramAndReadLocations(string programName)
        {
            this.locationReader.Program = programName;
            this.locationReader.ReadLocations();
        }

        public void CheckPluginUpdates(bool ignoreWinReg)
        {
            // Null when the registry value is absent; GetLocation then falls back to the first
            // known location.
            var serverName = this.settingsStorage.SourceServer;
            var usedLocation = this.GetLocation(serverName);

            this.installPackComparePlugins = new InstallPackCompare();
            this.installPackComparePlugins.Location = usedLocation;
            this.installPackComparePlugins.SelectedProgram = this.locationReader.Program;
            // Picks the version string that the comparison matches packages against; it depends on
            // which program was set.
            switch (this.locationReader.Program)
            {
                case ProgramName.Revit:
                case ProgramName.AutoCAD:
                    this.installPackComparePlugins.SelectedProgramVersion = SettingsPluginMgr.PlatformVersion;
                    break;
                case ProgramName.BelviLixForRevit:
                    var belviLixVersion = SettingsPluginMgr.BelviLixVersion;
                    var radVersion = SettingsPluginMgr.PlatformVersion;
                    // With an empty version string the break leaves SelectedProgramVersion at
                    // whatever the new InstallPackCompare holds by default.
                    if (string.IsNullOrEmpty(belviLixVersion))
                    {
                        break;
                    }

                    this.installPackComparePlugins.SelectedProgramVersion = McRev.GetVersion(belviLixVersion, radVersion);
                    break;

                default:
                    this.installPackComparePlugins.SelectedProgramVersion = McAca.GetVersion();
                    break;
            }

            // Disciplines with no registry value count as enabled, so on a fresh profile every
            // discipline is passed.
            this.installPackComparePlugins.Disciplines = this.settingsStorage.UsedDisciplines();
            
            try
            {
                this.installPackComparePlugins.CheckPlugins(ignoreWinReg);
                // The list is created only after CheckPlugins returns, so if that throws, the
                // previous list (or null) stays in place.
                this.AllPluginDisplayList = new List<PluginLocalizDisplayModel>();

                this.pluginAvailableList = this.installPackComparePlugins.AvailablePlugins;
                var copy = new List<InstallPack>(this.pluginAvailableList);
                if (copy.Count > 0)
                {
                    // Descending compare: packages dated 1 March and 5 March end up as 5 March, 1
                    // March. List.Sort is not stable, so packages with equal dates may swap.
                    copy.Sort((x, y) => y.Date.CompareTo(x.Date)); // sorting based on latest date order, ie latest date should come on top
                }

                this.pluginAvailableList = copy;
                foreach (var pckg in this.pluginAvailableList)
                {
                    var pkgAvailable = new PluginLocalizDisplayModel();
                    pkgAvailable.Name = pckg.PluginName;
                    pkgAvailable.Description = pckg.Description;
                    // ToShortDateString follows the current culture. Size is the raw FileSize
                    // number, with no unit added.
                    pkgAvailable.Date = pckg.Date.ToShortDateString();
                    pkgAvailable.CPU = pckg.CpuArchitecture;
                    pkgAvailable.Size = pckg.FileSize.ToString();
                    pkgAvailable.DocumentURL = pckg.DocumentURL;
                    pkgAvailable.PluginLocalizInstallPack = pckg;
                    pkgAvailable.PluginType = "New Plugins";
                    pkgAvailable.PluginStatus = SettingsStorage.PluginStatus.Install;
                    this.AllPluginDisplayList.Add(pkgAvailable);
                }

                this.pluginUpdateList = this.installPackComparePlugins.UpdatedPlugins;

                copy.Clear();
                copy = new List<InstallPack>(this.pluginUpdateList);
                if (copy.Count > 0)
                {
                    copy.Sort((x, y) => y.Date.CompareTo(x.Date)); // sorting based on latest date order, ie latest date should come on top
                }

                this.pluginUpdateList = copy;
                foreach (var pckg in this.pluginUpdateList)
                {
                    var pkgAvailable = new PluginLocalizDisplayModel();
                    pkgAvailable.Name = pckg.PluginName;
                    pkgAvailable.Description = pckg.Description;
                    pkgAvailable.Date = pckg.Date.ToShortDateString();
                    pkgAvailable.CPU = pckg.CpuArchitecture;
                    pkgAvailable.Size = pckg.FileSize.ToString();
                    pkgAvailable.DocumentURL = pckg.DocumentURL;
                    pkgAvailable.PluginLocalizInstallPack = pckg;
                    pkgAvailable.PluginType = "Plugin Updates";
                    pkgAvailable.PluginStatus = SettingsStorage.PluginStatus.Update;
                    // Only update entries carry PreviousInstallGuid; new and installed entries
                    // leave it null.
                    pkgAvailable.PreviousInstallGuid = pckg.PreviousInstallGuid;
                    this.AllPluginDisplayList.Add(pkgAvailable);
                }

                this.pluginInstalledList = this.installPackComparePlugins.InstalledPlugins;

                copy.Clear();
                copy = new List<InstallPack>(this.pluginInstalledList);
                if (copy.Count > 0)
                {
                    copy.Sort((x, y) => y.Date.CompareTo(x.Date)); // sorting based on latest date order, ie latest date should come on top
                }

                this.pluginInstalledList = copy;
                foreach (var pckg in this.pluginInstalledList)
                {
                    var pkgAvailable = new PluginLocalizDisplayModel();
                    pkgAvailable.Name = pckg.PluginName;
                    pkgAvailable.Description = pckg.Description;
                    pkgAvailable.Date = pckg.Date.ToShortDateString();
                    pkgAvailable.CPU = pckg.CpuArchitecture;
                    pkgAvailable.Size = pckg.FileSize.ToString();
                    pkgAvailable.DocumentURL = pckg.DocumentURL;
                    pkgAvailable.PluginLocalizInstallPack = pckg;
                    pkgAvailable.PluginType = "Installed Plugins";
                    pkgAvailable.PluginStatus = SettingsStorage.PluginStatus.Installed;
                    this.AllPluginDisplayList.Add(pkgAvailable);
                }
            }
            catch (SecurityException innerException)
            {
                // Only a SecurityException is logged here. The bare throw rethrows it with its
                // original stack trace, and every other exception type propagates without logging.
                Console.WriteLine(innerException.Message);
                throw;
            }
        }

        /// <summary>
        /// Looks up the named server. If that yields null, including when sourceServer is null, it
        /// uses the first entry of GetLocations, and it returns null when there are none.
        /// </summary>
        private Location GetLocation(string sourceServer)
        {
            Location location = this.locationReader.GetLocation(sourceServer);
            if (location == null)
            {
                var items = this.locationReader.GetLocations();
                if (items.Count > 0)
                {
                    location = this.locationReader.GetLocation(items[0]);
                }
            }

            return location;
        }
    }
}
