using BelviLix.PluginManager.PluginManagerLib;
using System.Diagnostics;

namespace BelviLix.PluginManager.PluginManagerWPF.Models
{
    /// <summary>
    /// The debugger shows each item by name and date, which helps tell plugin entries apart.
    /// </summary>
    [DebuggerDisplay("{Name} {Date}")]
    public class PluginLocalizDisplayModel
    {
        public PluginLocalizDisplayModel()
        {
            // A new model reports success until a failing step assigns another code.
            ErrorCode = SettingsStorage.ErrorCodes.ERROR_SUCCESS;
        }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Date { get; set; }

        public string Size { get; set; }

        public string CPU { get; set; }

        public string DocumentURL { get; set; }

        /// <summary>
        /// Gets or sets means Which all type of products to be Installed / Updated / Installed
        /// </summary>
        public string PluginType { get; set; }

        /// <summary>
        /// Gets or sets Status whether product is Installed / Install / Update
        /// </summary>
        public SettingsStorage.PluginStatus PluginStatus { get; set; }

        public SettingsStorage.ErrorCodes ErrorCode { get; set; }

        public InstallPack PluginLocalizInstallPack { get; set; }

        public string PreviousInstallGuid { get; set; }
    }
}
