/*
 * Process-wide settings shared by the readers and the downloader: the header name and value sent
 * on web requests, the registry place and fallback URL for the location list, a local-server
 * switch and a bitness check.
 */
using System;

namespace BelviLix.PluginManager.PluginManagerLib
{
    public static class Commons
    {
        public const string LastSupportedYear = "2020";
        public const string UserAgent = "User-Agent";

        public const string CheckForUpdatesRegKey = "SOFTWARE\\Welvidor Oy\\Plugin Manager";
        public const string LocationListURLRegValue = "LocationListURL";
        public const string LocationListURLDefault = "https://updates.example/product/updatelocations/updatelocations.xml";

        public static string UserAgentValue { get; set; }

        public static bool UseLocalDevelopmentServer { get; set; }

        public static bool Is64BitProcess
        {
            get { return IntPtr.Size == 8; }
        }

        public static void SetUserAgentValue(string pluginName)
        {
            // Spaces are removed from the name, e.g. "My Tool" appears in the header value as
            // "MyTool".
            UserAgentValue = string.Format("PluginUpdater/2017.5/{0}", pluginName.Replace(" ", string.Empty));
        }
    }
}
