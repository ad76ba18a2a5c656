/*
 * Command-line entry point for the updater. It checks and parses positional arguments: platform,
 * plugin name, GUID, and optional UI culture, installation path and a "yes" flag for the local
 * development server. It then hands them to PluginUpdater.Check and returns that result as the
 * exit code. Validation failures show a message box and return fixed negative codes from -10 to
 * -13; any exception returns -99.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace PluginUpdater
{
    public static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.Windows.Forms.MessageBox.Show(System.String)", Justification = "Cannot localize this string")]
        [STAThread]
        public static int Main(string[] args)
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // Fewer than three arguments shows usage text echoing what was passed, and exits
                // with -10.
                if (args.Count() < 3)
                {
                    MessageBox.Show("Please add missing arguments:\n'pluginupdater.exe mcaca 'my plugin' {123}' \nor\n'pluginupdater.exe 'my executable' {123} 'installation path like c:\\Temp'\n\nyou passed:\n" + string.Join(" ", args));
                    return -10;
                }

                var platform = args[0];
                var name = args[1];
                var guid = args[2];
                var installationPath = string.Empty;
                // An invalid culture name makes the CultureInfo constructor throw, which ends in
                // the -99 path; an empty string is skipped.
                if (args.Count() > 3)
                {
                    var culture = args[3];
                    if (!string.IsNullOrEmpty(culture))
                    {
                        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);
                    }
                }

                if (args.Count() > 4)
                {
                    installationPath = args[4];
                }

                var useLocalDevelopmentServer = false;
                if (args.Count() > 5)
                {
                    // Only the text "yes", in any letter case, enables it; anything else leaves it
                    // false.
                    useLocalDevelopmentServer = args[5].ToLower() == "yes";
                }

                var isExe = false;
                // Only the exact word exe, in any case, selects the executable path; the other
                // platforms below only need to contain their keyword.
                if (platform.ToLower() == "exe")
                {
                    isExe = true;
                }

                // For example, "AutoCAD2021" passes because its lower-case form contains
                // "autocad", while "exe2" fails because exe must match exactly.
                if (!platform.ToLower().Contains("mcaca")
                    && !platform.ToLower().Contains("mcrev")
                    && !platform.ToLower().Equals("exe")
                    && !platform.ToLower().Contains("autocad")
                    && !platform.ToLower().Contains("revit"))
                {
                    MessageBox.Show("Only AutoCAD/Revit platform (with or without BelviLix) or separate executable are currently supported");
                    return -11;
                }

                if (string.IsNullOrEmpty(name))
                {
                    MessageBox.Show("Caller plugin name is required");
                    return -12;
                }

                if (string.IsNullOrEmpty(guid))
                {
                    MessageBox.Show("Caller plugin GUID is required");
                    return -13;
                }

                var pluginUpdater = new BelviLix.Plugins.Updater.PluginUpdater(platform, name, guid, installationPath, string.Empty, useLocalDevelopmentServer);
                // The result of Check becomes the process exit code.
                return pluginUpdater.Check(isExe, true);
            }
            catch (Exception ex)
            {
                // When an inner exception exists, its message is shown, with the outer message as
                // the caption.
                if (ex.InnerException != null)
                {
                    MessageBox.Show(ex.InnerException.Message, ex.Message);
                }
                else
                {
                    MessageBox.Show(ex.Message);
                }

                return -99;
            }
        }
    }
}
