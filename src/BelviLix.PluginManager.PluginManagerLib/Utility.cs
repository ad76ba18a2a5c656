/*
 * Static helpers for the plugin manager: they decode URL-encoded text, give the full list of
 * discipline names, and test whether a file can be opened for exclusive read-write access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using BelviLix.PluginManager.PluginManagerLib.Constants;

namespace BelviLix.PluginManager.PluginManagerLib
{
    public static class Utility
    {
        public static string HttpUrlDecode(string url)
        {
            return HttpUtility.UrlDecode(url);
        }

        /// <summary>
        /// Builds a new list on each call, so a caller may change it freely. The library tests pass
        /// it as InstallPackCompare.Disciplines when no disciplines are named.
        /// </summary>
        public static IList<String> AllDisciplines()
        {
            return new List<String>
            {
                Discipline.Ventilation,
                Discipline.HeatingAndPiping,
                Discipline.Sprinklers,
                Discipline.Sewerage,
                Discipline.Electrical,
                Discipline.TeleData,
                Discipline.BuildingAutomation,
                Discipline.Room,
                Discipline.SystemDesigner,
                Discipline.CircuitDesigner,
            };
        }

        public static bool IsFileLocked(FileInfo file)
        {
            try
            {
                // FileShare.None makes the open fail with an IOException while another handle has
                // the file open. A missing file throws FileNotFoundException, which is also an
                // IOException, so it is reported as locked too.
                using (file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
            }
            catch (IOException)
            {
                return true;
            }
            return false;
        }
    }
}
