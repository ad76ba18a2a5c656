/*
 * Static, process-wide platform, issue and version values that SettingsStorage and PluginUpdates
 * read; they must be set first.
 */
using BelviLix.PluginManager.PluginManagerWPF.Models;

namespace BelviLix.PluginManager.PluginManagerWPF
{
    public class SettingsPluginMgr
    {
        public static SettingsStorage.Platform Platform { get; set; }

        public static SettingsStorage.Issue Issue { get; set; }

        public static string PlatformVersion { get; set; }

        public static string BelviLixVersion { get; set; }
    }

}
