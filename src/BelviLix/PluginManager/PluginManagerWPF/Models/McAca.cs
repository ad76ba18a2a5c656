/*
 * Reads the Version value of the installed program from a key under HKEY_LOCAL_MACHINE. A missing
 * key or an empty value gives null.
 */
using Microsoft.Win32;
using System.Linq;

namespace BelviLix.PluginManager.PluginManagerWPF.Models
{
    public static class McAca
    {
        public const string RegKey = "SOFTWARE\\Welvidor Oy\\BelviLix for AutoCAD";

        // the installed BelviLix for AutoCAD version as InstallPackCompare reads it: "20.2" (two-digit year, dot, release)
        public static string GetVersion()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(RegKey))
            {
                var version = key == null ? null : key.GetValue("Version") as string;
                if (string.IsNullOrEmpty(version))
                {
                    return null;
                }

                // Keeps the first two dot-separated parts: "20.2.1" gives "20.2", and "20" stays
                // "20".
                return string.Join(".", version.Split('.').Take(2));
            }
        }
    }
}
