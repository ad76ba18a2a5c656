using System.Linq;

namespace BelviLix.PluginManager.PluginManagerWPF.Models
{
    public static class McRev
    {
        // the BelviLix for Revit version as InstallPackCompare reads it: "20.2" (two-digit year, dot, release);
        // a BelviLix version without a year ("2") takes the year from the Revit (RAD) version ("2020")
        public static string GetVersion(string belviLixVersion, string radVersion)
        {
            // Throws on null; the only shown caller skips empty versions before calling.
            var parts = belviLixVersion.Split('.');
            if (parts.Length > 1)
            {
                return string.Join(".", parts.Take(2));
            }

            var radYear = (radVersion ?? string.Empty).Split('.')[0];
            // A missing or one-character RAD year gives null.
            if (radYear.Length < 2)
            {
                return null;
            }

            // Takes the last two digits of the year, so "2" with "2020.1" gives "20.2".
            return radYear.Substring(radYear.Length - 2) + "." + belviLixVersion;
        }
    }
}
