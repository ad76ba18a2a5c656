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
        public const string SubKeyRoot = @"Software\BelviLix Group Oy\Plugin Manager";

        private const string KeyLocalizationsA = "LocalizationsA";
        private const string KeyLocalizationsDownloadPathA = "LocalizationsDownloadPathA";
        private const string KeyPluginsR = "PluginsR";
        private const string KeySourceServer = "SourceServer";
        private const string KeyListOnlyUpdatesForPlugins = "ListOnlyUpdatesForPlugins";

        private RegistryKey baseRegistryKey = Registry.CurrentUser;

        private string pluginInstallPath = string.Format("{0}{1}",
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
            "\\temp\\");

        public string PluginInstallPath
        {
            get { return this.pluginInstallPath; }
            set { this.pluginInstallPath = value; }
        }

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
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, "Ventilation");
                if(vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                this.WriteRegistryObject(this.SubKeyDisciplines, "Ventilation", value);
            }
        }

        public bool HeatingAndPiping
        {
            get
            {
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, "HeatingAndPiping");
                if (vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                this.WriteRegistryObject(this.SubKeyDisciplines, "HeatingAndPiping", value);
            }
        }

        public bool Sprinklers
        {
            get
            {
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, "Sprinklers");
                if (vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                this.WriteRegistryObject(this.SubKeyDisciplines, "Sprinklers", value);
            }
        }

        public bool Sewerage
        {
            get
            {
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, "Sewerage");
                if (vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                this.WriteRegistryObject(this.SubKeyDisciplines, "Sewerage", value);
            }
        }

        public bool Electrical
        {
            get
            {
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, "Electrical");
                if (vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                this.WriteRegistryObject(this.SubKeyDisciplines, "Electrical", value);
            }
        }

        public bool TeleData
        {
            get
            {
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, "TeleData");
                if (vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                this.WriteRegistryObject(this.SubKeyDisciplines, "TeleData", value);
            }
        }

        public bool BuildingAutomation
        {
            get
            {
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, "BuildingAutomation");
                if (vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                this.WriteRegistryObject(this.SubKeyDisciplines, "BuildingAutomation", value);
            }
        }

        public bool Room
        {
            get
            {
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, "Room");
                if (vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                this.WriteRegistryObject(this.SubKeyDisciplines, "Room", value);
            }
        }

        public bool SystemDesigner
        {
            get
            {
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, "SystemDesigner");
                if (vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                this.WriteRegistryObject(this.SubKeyDisciplines, "SystemDesigner", value);
            }
        }

        public bool CircuitDesigner
        {
            get
            {
                var vResult = this.ReadRegistryObject(this.SubKeyDisciplines, "CircuitDesigner");
                if (vResult == null)
                {
                    vResult = "true";
                }
                return Convert.ToBoolean(vResult);
            }

            set
            {
                this.WriteRegistryObject(this.SubKeyDisciplines, "CircuitDesigner", value);
            }
        }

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

        private string SubKeyDisciplines => string.Format("{0}{1}{2}", @"Software\Welvidor Oy\Plugin Manager\", this.PlatformType, @"\Diciplines");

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

        public IList<string> UsedDisciplines()
        {
            var disciplineList = new List<string>();
            if (this.Ventilation)
            {
                disciplineList.Add("Ventilation");
            }

            if (this.HeatingAndPiping)
            {
                disciplineList.Add("HeatingAndPiping");
            }

            if (this.Sprinklers)
            {
                disciplineList.Add("Sprinklers");
            }

            if (this.Sewerage)
            {
                disciplineList.Add("Sewerage");
            }

            if (this.Electrical)
            {
                disciplineList.Add("Electrical");
            }

            if (this.TeleData)
            {
                disciplineList.Add("TeleData");
            }

            if (this.BuildingAutomation)
            {
                disciplineList.Add("BuildingAutomation");
            }

            if (this.Room)
            {
                disciplineList.Add("Room");
            }

            if (this.SystemDesigner)
            {
                disciplineList.Add("SystemDesigner");
            }

            if (this.CircuitDesigner)
            {
                disciplineList.Add("CircuitDesigner");
            }

            return disciplineList;
        }
    }
}
