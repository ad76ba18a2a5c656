/*
 * Per-user settings backed by the current-user registry hive, plus shared enums and constants. The
 * ten discipline flags live under a subkey whose path includes the platform name taken from the
 * static SettingsPluginMgr.Platform. That platform must therefore be set before any flag is read
 * or written, otherwise PlatformType throws. A flag with no stored value reads as true, so
 * UsedDisciplines returns every discipline until the user turns some off. SourceServer is stored
 * under SubKeyRoot. ReadRegistryObject and WriteRegistryObject are the only places that touch the
 * registry; reads yield null and writes yield false on any failure.
 */
using BelviLix.PluginManager.PluginManagerLib.Constants;
using Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace BelviLix.PluginManager.PluginManagerWPF.Models
{
    public class SettingsStorage
    {
        // Status enum: Install is the status of package(plugin) whether installed / not installed / requires update
        public enum PluginStatus
        {
            /// <summary>
            /// Assigned by PluginUpdates: Install for new packages, Update for newer versions of
            /// installed ones, Installed for the rest.
            /// </summary>
            Installed = 0,
            Update = 1,
            Install = 2,
        }

        public enum Issue
        {
            Plugins = 1,
        }

        public enum Platform
        {
            MCACA = 1,
            MCREV = 2,
            EXE = 3,
            AUTOCAD = 4,
            REVIT = 5,
        }

        public enum ErrorCodes
        {
            /// <summary>
            /// Compared with installer process exit codes in PluginLoader. Any non-zero code other
            /// than the two named ones, and a timed-out install, maps to ERROR_FAULT.
            /// </summary>
            ERROR_SUCCESS = 0,
            ERROR_INSTALL_USEREXIT = 1602,
            ERROR_SUCCESS_REBOOT_REQUIRED = 3010,
            ERROR_FAULT = -1,
        }

        public const string Europe = "Europe";
        public const string UrlNewsRssEng = "http://www.vendor.example/en/news-eng.xml";
        public const string UrlNewsRssChn = "http://www.vendor.example/en/news-chn.xml";
        public const string UrlNewsEng = "http://www.vendor.example/en/news";
        public const string UrlNewsChn = "http://www.vendor.example/cn/news-cn";
        public const string DateFormat = "dd.MM.yyyy  HH:mm:ss";
        public const string AllIssues = "all_issues";
        public const string StartOfCultureInfo = "CI:";
        public const string StartOfRevitVersion = "RV:";
        /// <summary>
        /// Relative to baseRegistryKey, so the full key sits under the current user hive.
        /// </summary>
        public const string SubKeyRoot = @"Software\BelviLix Group Oy\Plugin Manager";

        private const string KeyLocalizationsA = "LocalizationsA";
        private const string KeyLocalizationsDownloadPathA = "LocalizationsDownloadPathA";
        private const string KeyPluginsR = "PluginsR";
        private const string KeySourceServer = "SourceServer";
        private const string KeyListOnlyUpdatesForPlugins = "ListOnlyUpdatesForPlugins";

        private RegistryKey baseRegistryKey = Registry.CurrentUser;

        /// <summary>
        /// LocalApplicationData followed by \temp\, computed once per instance. The trailing
        /// backslash means a file name can be appended directly.
        /// </summary>
        private string pluginInstallPath = string.Format("{0}{1}",
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
            "\\temp\\");

        public string PluginInstallPath
        {
            get { return this.pluginInstallPath; }
            set { this.pluginInstallPath = value; }
        }

        /// <summary>
        /// Lower-case platform name used as a segment of SubKeyDisciplines. If
        /// SettingsPluginMgr.Platform was never assigned it holds 0, which matches no case, so this
        /// property and every discipline property throw NotSupportedException.
        /// </summary>
        public string PlatformType
        {
            get
            {
                switch (SettingsPluginMgr.Platform)
                {
                    case Platform.MCACA: return "mcaca";
                    case Platform.MCREV: return "mcrev";
                    case Platform.EXE: return "exe";
                    case Platform.AUTOCAD: return "autocad";
                    case Platform.REVIT: return "revit";
                    default: throw new NotSupportedException("Selected platfrom type not supported");
                }
            }
        }

        public bool Ventilation
        {
            get
            {
                // A missing key, a missing value or a non-string value all come back as null and
                // default to "true". Convert.ToBoolean accepts "True" or "False" in any letter
                // case and throws FormatException for any other text.
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, Discipline.Ventilation);
                if(vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                // SetValue stores a bool as its string form ("True" or "False"), which the getter
                // parses back. A failed write is ignored, because the bool result is discarded.
                this.WriteRegistryObject(this.SubKeyDisciplines, Discipline.Ventilation, value);
            }
        }

        public bool HeatingAndPiping
        {
            get
            {
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, Discipline.HeatingAndPiping);
                if (vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                this.WriteRegistryObject(this.SubKeyDisciplines, Discipline.HeatingAndPiping, value);
            }
        }

        public bool Sprinklers
        {
            get
            {
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, Discipline.Sprinklers);
                if (vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                this.WriteRegistryObject(this.SubKeyDisciplines, Discipline.Sprinklers, value);
            }
        }

        public bool Sewerage
        {
            get
            {
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, Discipline.Sewerage);
                if (vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                this.WriteRegistryObject(this.SubKeyDisciplines, Discipline.Sewerage, value);
            }
        }

        public bool Electrical
        {
            get
            {
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, Discipline.Electrical);
                if (vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                this.WriteRegistryObject(this.SubKeyDisciplines, Discipline.Electrical, value);
            }
        }

        public bool TeleData
        {
            get
            {
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, Discipline.TeleData);
                if (vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                this.WriteRegistryObject(this.SubKeyDisciplines, Discipline.TeleData, value);
            }
        }

        public bool BuildingAutomation
        {
            get
            {
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, Discipline.BuildingAutomation);
                if (vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                this.WriteRegistryObject(this.SubKeyDisciplines, Discipline.BuildingAutomation, value);
            }
        }

        public bool Room
        {
            get
            {
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, Discipline.Room);
                if (vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                this.WriteRegistryObject(this.SubKeyDisciplines, Discipline.Room, value);
            }
        }

        public bool SystemDesigner
        {
            get
            {
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, Discipline.SystemDesigner);
                if (vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                this.WriteRegistryObject(this.SubKeyDisciplines, Discipline.SystemDesigner, value);
            }
        }

        public bool CircuitDesigner
        {
            get
            {
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, Discipline.CircuitDesigner);
                if (vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                this.WriteRegistryObject(this.SubKeyDisciplines, Discipline.CircuitDesigner, value);
            }
        }

        /// <summary>
        /// Returns null if the value has never been written.
        /// </summary>
        public string SourceServer
        {
            get
            {
                return this.ReadRegistryObject(SubKeyRoot, KeySourceServer);
            }

            set
            {
                this.WriteRegistryObject(SubKeyRoot, KeySourceServer, value);
            }
        }

        /// <summary>
        /// Rebuilt on every access from the current platform, so changing
        /// SettingsPluginMgr.Platform switches to a different set of flags; with Platform.MCREV the
        /// path ends in mcrev\Diciplines.
        /// </summary>
        private string SubKeyDisciplines => string.Format("{0}{1}{2}", @"Software\Welvidor Oy\Plugin Manager\", this.PlatformType, @"\Diciplines");

        /// <summary>
        /// Opens the key read-only and returns null if it does not exist. GetValue yields null for
        /// a missing value. The string cast throws for other value kinds, such as a DWORD, and the
        /// catch turns that into null. The finally block closes the key on every path.
        /// </summary>
        public string ReadRegistryObject(string subKey, string keyName)
        {
            var openSubKey = this.baseRegistryKey.OpenSubKey(subKey);
            if (openSubKey == null)
            {
                return null;
            }

            try
            {
                return (string)openSubKey.GetValue(keyName);
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                openSubKey.Close();
            }
        }

        /// <summary>
        /// CreateSubKey creates the path, including any missing parent keys, or opens it writable
        /// if it already exists. Any exception, for example denied access, returns false. The using
        /// block releases the key.
        /// </summary>
        public bool WriteRegistryObject(string subKey, string keyName, object value)
        {
            try
            {
                using (var key = this.baseRegistryKey.CreateSubKey(subKey))
                {
                    key.SetValue(keyName, value);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Each check reads the registry separately, in a fixed order, so the list order never
        /// varies; for example, if only Sprinklers is false, nine names come back without it.
        /// </summary>
        public IList<string> UsedDisciplines()
        {
            var disciplineList = new List<string>();
            if (this.Ventilation)
            {
                disciplineList.Add(Discipline.Ventilation);
            }

            if (this.HeatingAndPiping)
            {
                disciplineList.Add(Discipline.HeatingAndPiping);
            }

            if (this.Sprinklers)
            {
                disciplineList.Add(Discipline.Sprinklers);
            }

            if (this.Sewerage)
            {
                disciplineList.Add(Discipline.Sewerage);
            }

            if (this.Electrical)
            {
                disciplineList.Add(Discipline.Electrical);
            }

            if (this.TeleData)
            {
                disciplineList.Add(Discipline.TeleData);
            }

            if (this.BuildingAutomation)
            {
                disciplineList.Add(Discipline.BuildingAutomation);
            }

            if (this.Room)
            {
                disciplineList.Add(Discipline.Room);
            }

            if (this.SystemDesigner)
            {
                disciplineList.Add(Discipline.SystemDesigner);
            }

            if (this.CircuitDesigner)
            {
                disciplineList.Add(Discipline.CircuitDesigner);
            }

            return disciplineList;
        }
    }
}
