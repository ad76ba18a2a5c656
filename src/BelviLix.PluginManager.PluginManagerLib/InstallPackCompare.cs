/*
 * Sorts the plugins or localizations offered by a location's server list into buckets for the
 * selected program and version: packs that can be newly installed, packs that replace something
 * already installed, and packs already installed. Installed state is read from GUID-named subkeys
 * of the Windows uninstall keys, plus GUIDs stored as values under a connector registry key. A
 * pack qualifies when its CPU architecture suits the process, one of its program entries matches
 * the selected program and version range, and its disciplines fit the selection. Location, the
 * selected-program properties and Disciplines must be set before CheckPlugins or
 * CheckLocalizations.
 */
using BelviLix.PluginManager.PluginManagerLib.Constants;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviLix.PluginManager.PluginManagerLib
{
    public class InstallPackCompare
    {
        /// <summary>
        /// Product which should be updated. eg. AutoCAD, Revit
        /// </summary>
        public String SelectedProgram { get; set; }
        /// <summary>
        /// eg. 20
        /// </summary>
        public String SelectedProgramVersion { get; set; }
        /// <summary>
        /// eg. 2016
        /// </summary>
        public String SelectedPlatformVersion { get; set; }
        /// <summary>
        /// Its ListURLs must hold a "plugins" entry for CheckPlugins and a "localizations" entry
        /// for CheckLocalizations; a missing key makes the dictionary lookup throw
        /// KeyNotFoundException.
        /// </summary>
        public Location Location { get; set; }
        /// <summary>
        /// Disciplines the user selected. DisciplineMatch treats null as empty and also writes an
        /// empty list back into this property.
        /// </summary>
        public IList<String> Disciplines { get; set; }

        /// <summary>
        /// Filled by the last check with packs that are not installed and replace nothing
        /// installed.
        /// </summary>
        public IList<InstallPack> AvailablePlugins { get; set; }
        /// <summary>
        /// Filled by the last check with packs whose Replaces list names an installed GUID; each
        /// has PreviousInstallGuid set.
        /// </summary>
        public IList<InstallPack> UpdatedPlugins { get; set; }
        /// <summary>
        /// Filled only by CheckPlugins, with packs whose own Id is installed and which still pass
        /// the filters.
        /// </summary>
        public IList<InstallPack> InstalledPlugins { get; set; }

        public void CheckPlugins(Boolean ignoreWinReg = false)
        {
            AvailablePlugins = new List<InstallPack>();
            UpdatedPlugins = new List<InstallPack>();
            InstalledPlugins = new List<InstallPack>();

            // Network and parse errors from the reader propagate to the caller unchanged.
            String url = Location.ListURLs["plugins"];
            IList<InstallPack> plugins = InstallPackReader.ReadPluginUpdates(url);

            // When the registry is ignored, packs are offered on architecture and program/version
            // alone: packs with a null Id are kept, disciplines are not checked, and no pack is
            // treated as an update or as installed.
            if (ignoreWinReg)
            {
                foreach (InstallPack plugin in plugins)
                {
                    if (CheckCompability(plugin))
                    {
                        AvailablePlugins.Add(plugin);
                    }
                }
                return;
            }

            // The registry is read again on every call, so changes made by an installer show up on
            // the next check.
            IList<String> installedPlugins = ReadInstalled();
            foreach (InstallPack plugin in plugins)
            {
                // A pack whose Id did not normalize to a GUID cannot be matched against the
                // registry, so it is skipped.
                if (plugin.Id == null)
                {
                        continue;
                }
                // Uninstall subkey names are upper-cased and braced, the same form
                // InstallPackReader gives pack ids; List.Contains compares case-sensitively.
                if (!installedPlugins.Contains(plugin.Id))
                {
                        if (CheckCompability(plugin) && DisciplineMatch(plugin.Disciplines))
                        {
                            if (plugin.Replaces == null || plugin.Replaces.Count == 0)
                            {
                                    AvailablePlugins.Add(plugin);
                            }
                            else
                            {
                                // Example: Replaces {A},{B} with only {B} installed makes this an
                                // update with PreviousInstallGuid {B}; with neither installed the
                                // pack is offered as a fresh install.
                                String replacedGuid = CheckReplacements(installedPlugins, plugin);
                                if (replacedGuid != String.Empty)
                                {
                                    plugin.PreviousInstallGuid = replacedGuid;
                                    UpdatedPlugins.Add(plugin);
                                }
                                else
                                {
                                    AvailablePlugins.Add(plugin);
                                }
                            }
                        }
                }
                else if (installedPlugins.Contains(plugin.Id))
                {
                    // An installed pack is listed only if it would still pass the same
                    // architecture, version and discipline filters.
                    if (CheckCompability(plugin) && DisciplineMatch(plugin.Disciplines))
                    {
                        InstalledPlugins.Add(plugin);
                    }
                }
            }
        }

        /// <summary>
        /// Same sorting as CheckPlugins but over the "localizations" list. CPU architecture is not
        /// checked and installed localizations are not collected. InstalledPlugins is not reset, so
        /// it keeps what an earlier CheckPlugins left there.
        /// </summary>
        public void CheckLocalizations()
        {
            AvailablePlugins = new List<InstallPack>();
            UpdatedPlugins = new List<InstallPack>();

            String url = Location.ListURLs["localizations"];
            IList<InstallPack> localizations = InstallPackReader.ReadPluginUpdates(url);
            IList<String> installedPlugins = ReadInstalled();
            foreach (InstallPack localization in localizations)
            {
                if (localization.Id == null)
                {
                        continue;
                }

                if (!installedPlugins.Contains(localization.Id))
                {
                        if (CheckLocaleCompability(localization) && DisciplineMatch(localization.Disciplines))
                        {
                            if (localization.Replaces == null || localization.Replaces.Count == 0)
                            {
                                    AvailablePlugins.Add(localization);
                            }
                            else
                            {
                                String replacedGuid = CheckReplacements(installedPlugins, localization);
                                if (replacedGuid != String.Empty)
                                {
                                    localization.PreviousInstallGuid = replacedGuid;
                                    UpdatedPlugins.Add(localization);
                                }
                                else
                                {
                                    AvailablePlugins.Add(localization);
                                }
                            }
                        }
                }
            }
        }

        /// <summary>
        /// Reads one string value under HKLM. A missing key or missing value gives an empty string;
        /// a value that is not a string gives null through the as cast.
        /// </summary>
        private String GetBelviLixConnectGuid(String key, String name)
        {
            RegistryKey subregkey = Registry.LocalMachine.OpenSubKey(key);
            if (subregkey != null)
            {
                String info = subregkey.GetValue(name, String.Empty) as String;
                subregkey.Close();
                return info;
            }
            return String.Empty;
        }

        /// <summary>
        /// Returns value names, not subkey names, of an HKLM key; a missing key yields an empty
        /// list.
        /// </summary>
        private IList<String> GetBelviLixConnectRegistryValueNames(String key)
        {
            IList<String> subKeyNames = new List<String>();
            RegistryKey subregkey = Registry.LocalMachine.OpenSubKey(key);
            if (subregkey != null)
            {
                subKeyNames = subregkey.GetValueNames();
                subregkey.Close();
            }
            return subKeyNames;
        }

        /// <summary>
        /// Collects installed GUIDs: braced-GUID subkeys of the uninstall key, those of the
        /// Wow6432Node uninstall key as well in a 64-bit process, and connector GUIDs whose value
        /// names fit the selected program and version.
        /// </summary>
        private IList<String> ReadInstalled()
        {
            List<String> installed = new List<String>();
            String uninstallKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";

            installed.AddRange(GetGuidSubKeyList(uninstallKey));

            if (Commons.Is64BitProcess)
            {
                uninstallKey = "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
                installed.AddRange(GetGuidSubKeyList(uninstallKey));
            }

            String belvilixConnectKey = "SOFTWARE\\Welvidor Oy\\DalneNex Connect";
            IList<String> connectGuid = GetBelviLixConnectRegistryValueNames(belvilixConnectKey);

            // Builds the value-name fragment to search for. Example: an Aca-family program with
            // SelectedProgramVersion "23.0" gives "GuidForAca2023", and a Rev-family program with
            // SelectedPlatformVersion "2021" gives "GuidForRev2021".
            String findValueName = "GuidFor";
            switch (this.SelectedProgram)
            {
                case ProgramName.AutoCAD:
                case ProgramName.BelviLixForAutoCAD:
                    {
                        findValueName += "Aca";
                        if (!string.IsNullOrEmpty(this.SelectedProgramVersion))
                        {
                            // Only the first two characters of the version are used, so a
                            // one-character version makes Substring throw.
                            findValueName = findValueName + "20" + this.SelectedProgramVersion.Substring(0, 2);
                        }
                    }
                    break;
                case ProgramName.Revit:
                case ProgramName.BelviLixForRevit:
                    {
                        findValueName += "Rev";
                        if (!string.IsNullOrEmpty(this.SelectedPlatformVersion))
                        {
                            findValueName += this.SelectedPlatformVersion;
                        }
                    }
                    break;
                // Any other program keeps the bare "GuidFor", which matches every Bundle or
                // Current GuidFor value name.
                default: break;
            }

            // Value names containing "Bundle" or "Current" plus the fragment are matched by
            // substring, so "BundleGuidForRev2021" matches the fragment "GuidForRev2021". Each
            // match is resolved to its string data, and null or empty data is dropped.
            installed.AddRange(from valueName in connectGuid
                               where valueName.Contains("Bundle" + findValueName) || valueName.Contains("Current" + findValueName)
                               select GetBelviLixConnectGuid(belvilixConnectKey, valueName) into guid
                               where !string.IsNullOrEmpty(guid)
                               select guid);

            return installed;
        }


        /// <summary>
        /// Two tests must both pass: architecture and program/version. In a 64-bit process a blank,
        /// CpuArchitecture.X64 or "All" architecture passes. In a 32-bit process only
        /// CpuArchitecture.X86 or "All" passes, so a blank architecture is rejected there.
        /// Comparisons are case-sensitive.
        /// </summary>
        private Boolean CheckCompability(InstallPack plugin)
        {
            Boolean newPlug = false;
            Boolean retValue = false;

            if (Commons.Is64BitProcess)
            {
                if (plugin.CpuArchitecture == null || plugin.CpuArchitecture.Equals(String.Empty))
                {
                    newPlug = true;
                }
                else if (plugin.CpuArchitecture.Equals(CpuArchitecture.X64))
                {
                    newPlug = true;
                }
                else if (plugin.CpuArchitecture.Equals("All"))
                {
                    newPlug = true;
                }
            }
            else
            {
                if (String.Equals(plugin.CpuArchitecture, CpuArchitecture.X86))
                {
                    newPlug = true;
                }
                if (String.Equals(plugin.CpuArchitecture, "All"))
                {
                    newPlug = true;
                }
            }

            // A pack with no program entries passes this test. Otherwise at least one entry must
            // pass VersionMatch and name the selected program, or, when no program is selected,
            // one of the four known ProgramName constants. Once one entry passes, the rest are not
            // version-checked.
            if (plugin.Programs.Count > 0)
            {
                foreach (ProgramVersion pv in plugin.Programs)
                {
                    Boolean isOk = false;

                    if (this.SelectedProgram == null || this.SelectedProgram.Equals(String.Empty))
                    {
                        if (pv.ProgramName.Equals(ProgramName.BelviLixForAutoCAD) || pv.ProgramName.Equals(ProgramName.BelviLixForRevit) || pv.ProgramName.Equals(ProgramName.AutoCAD) || pv.ProgramName.Equals(ProgramName.Revit))
                        {
                            isOk = true;
                        }
                    }
                    else if (this.SelectedProgram.Equals(pv.ProgramName))
                    {
                        isOk = true;
                    }
                    if (isOk)
                    {
                        retValue = retValue || VersionMatch(pv);
                    }
                }
            }
            else
            {
                retValue = true;
            }
            return retValue && newPlug;
        }

        /// <summary>
        /// Same program and version test as CheckCompability, without the architecture check.
        /// </summary>
        private Boolean CheckLocaleCompability(InstallPack localization)
        {
            Boolean retValue = false;

            if (localization.Programs.Count > 0)
            {
                foreach (ProgramVersion pv in localization.Programs)
                {
                    Boolean isOk = false;

                    if (this.SelectedProgram == null || this.SelectedProgram.Equals(String.Empty))
                    {
                        if (pv.ProgramName.Equals(ProgramName.BelviLixForAutoCAD) || pv.ProgramName.Equals(ProgramName.BelviLixForRevit) || pv.ProgramName.Equals(ProgramName.AutoCAD) || pv.ProgramName.Equals(ProgramName.Revit))
                        {
                            isOk = true;
                        }
                    }
                    else if (this.SelectedProgram.Equals(pv.ProgramName))
                    {
                        isOk = true;
                    }
                    if (isOk)
                    {
                        retValue = retValue || VersionMatch(pv);
                    }
                }
            }
            else
            {
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// Keeps subkey names shaped like a braced GUID: 38 characters starting with "{" and ending
        /// with "}", e.g. "{12345678-ABCD-1234-ABCD-123456789ABC}". Names are upper-cased so they
        /// compare equal to normalized pack ids.
        /// </summary>
        private IList<String> GetGuidSubKeyList(String key)
        {
            IList<String> returnValue = new List<String>();
            RegistryKey regkey = Registry.LocalMachine;
            RegistryKey subregkey = regkey.OpenSubKey(key);
            foreach (var k in subregkey.GetSubKeyNames())
            {
                String upperKey = k.ToUpper();
                if ((upperKey.Length == 38) && (upperKey.StartsWith("{")) && (upperKey.EndsWith("}")))
                {
                    returnValue.Add(upperKey);
                }
            }
            subregkey.Close();
            return returnValue;
        }

        /// <summary>
        /// Returns the first GUID in Replaces order that is installed, or String.Empty when none
        /// is; callers test for String.Empty.
        /// </summary>
        private String CheckReplacements(IList<String> installed, InstallPack plugin)
        {
            foreach (String item in plugin.Replaces)
            {
                if (installed.Contains(item))
                {
                    return item;
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// A pack that lists no disciplines matches only when the selection equals the whole set
        /// from Utility.AllDisciplines, ignoring order. A pack that lists some disciplines matches
        /// when any one of them is selected. Example: with all = {A,B,C} and selection {A,B}, a
        /// pack with none fails and a pack with {C,B} passes.
        /// </summary>
        private Boolean DisciplineMatch(IList<String> list)
        {
            Boolean retValue = false;

            if (list == null)
            {
                list = new List<String>();
            }

            if (Disciplines == null)
            {
                Disciplines = new List<String>();
            }

            if (list.Count == 0)
            {
                IList<String> allDisciplines = Utility.AllDisciplines();
                if (Disciplines.OrderBy(t => t).SequenceEqual(allDisciplines.OrderBy(t => t)))
                {
                    retValue = true;
                }
                else
                {
                    retValue = false;
                }
            }
            else
            {
                foreach (String discipline in list)
                {
                    if (Disciplines.Contains(discipline))
                    {
                        retValue = true;
                        break;
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Versions are "year" or "year.month" strings, compared by year and then by month. The
        /// minimum is inclusive, and a blank minimum passes; a plain minimum that does not parse
        /// fails. The maximum is inclusive and can only turn a pass into a fail; a plain maximum
        /// that does not parse is ignored. Dotted values need numbers on both sides, or Int32.Parse
        /// throws. Example: selected "23.1", min "22.5", max "23.0" gives a pass on the minimum
        /// since 22&lt;23, then a fail because the max year is equal and month 0&lt;1.
        /// </summary>
        private Boolean VersionMatch(ProgramVersion version)
        {

            Boolean retValue = false;

            Int32 currentYear = 0;
            Int32 currentMonth = 0;

            if (SelectedProgramVersion != null && !SelectedProgramVersion.Equals(String.Empty))
            {
                if (SelectedProgramVersion.Contains("."))
                {
                    Int32 dotIndex = SelectedProgramVersion.IndexOf(".");
                    String m = SelectedProgramVersion.Substring(dotIndex + 1, SelectedProgramVersion.Length - dotIndex - 1);
                    String y = SelectedProgramVersion.Substring(0, dotIndex);
                    currentYear = Int32.Parse(y);
                    currentMonth = Int32.Parse(m);
                }
                else
                {
                    // A plain year leaves currentMonth at 0, so a dotted minimum in the same year,
                    // such as "23.1" against "23", fails.
                    if (!Int32.TryParse(SelectedProgramVersion, out currentYear))
                    {
                        currentYear = 0;
                    }
                }
            }
            // Covers a missing, blank, unparseable or zero selected version: nothing can match
            // then.
            if (currentYear == 0)
            {
                return false;
            }

            if (version.ProgramMinVersion == null || version.ProgramMinVersion.Equals(String.Empty))
            {
                retValue = true;
            }
            else if (version.ProgramMinVersion.Contains("."))
            {
                Int32 dotIndex = version.ProgramMinVersion.IndexOf(".");
                String m = version.ProgramMinVersion.Substring(dotIndex + 1, version.ProgramMinVersion.Length - dotIndex - 1);
                String y = version.ProgramMinVersion.Substring(0, dotIndex);
                Int32 minyear = Int32.Parse(y);
                Int32 minmonth = Int32.Parse(m);

                if ((minyear == currentYear) && (minmonth <= currentMonth))
                {
                    retValue = true;
                }
                else if (minyear < currentYear)
                {
                    retValue = true;
                }

            }
            else
            {
                Int32 minyear = 0;
                if (Int32.TryParse(version.ProgramMinVersion, out minyear))
                {
                    if (minyear <= currentYear)
                    {
                        retValue = true;
                    }
                }
            }

            if (version.ProgramMaxVersion != null)
            {
                if (version.ProgramMaxVersion.Contains("."))
                {
                    Int32 dotIndex = version.ProgramMaxVersion.IndexOf(".");
                    String m = version.ProgramMaxVersion.Substring(dotIndex + 1, version.ProgramMaxVersion.Length - dotIndex - 1);
                    String y = version.ProgramMaxVersion.Substring(0, dotIndex);
                    Int32 maxyear = Int32.Parse(y);
                    Int32 maxmonth = Int32.Parse(m);
                    if ((maxyear == currentYear) && (maxmonth < currentMonth))
                    {
                        retValue = false;
                    }
                    else if (maxyear < currentYear)
                    {
                        retValue = false;
                    }
                }
                else
                {
                    Int32 maxyear = 0;
                    if (Int32.TryParse(version.ProgramMaxVersion, out maxyear))
                    {
                        if (maxyear < currentYear)
                        {
                            retValue = false;
                        }
                    }
                }
            }

            return retValue;
        }
    }
}
