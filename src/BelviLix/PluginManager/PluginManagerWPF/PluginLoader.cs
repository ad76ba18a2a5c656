/*
 * Installs a downloaded plugin package and reports one error code. A .zip is unpacked through the
 * Windows Shell COM object into a fresh temp folder; its top-level .exe and .msi files are renamed
 * to remove spaces and then run one by one. Any other file is treated as a single installer. Each
 * installer gets four minutes; a stuck process is killed. Every installer file and the original
 * package are deleted afterwards, whatever the outcome.
 */
using System;
using System.Runtime.InteropServices;
using Shell32;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using BelviLix.PluginManager.PluginManagerWPF.Models;

namespace BelviLix.PluginManager.PluginManagerWPF
{
    public abstract class PluginLoader
    {
        /// <summary>
        /// Left to subclasses; the base class supplies only installation and cleanup.
        /// </summary>
        public abstract bool LoadPlugin(string pluginName, SettingsStorage.PluginStatus pluginStatus);

        /// <summary>
        /// The result is overwritten only by a failure, never reset by a later success. For
        /// example, exit codes 1602 then 0 give ERROR_INSTALL_USEREXIT, and 3010 then 1 give
        /// ERROR_FAULT. An empty list of extracted files returns ERROR_SUCCESS.
        /// </summary>
        public SettingsStorage.ErrorCodes InstallPlugin(string pluginPath)
        {
            var installResult = SettingsStorage.ErrorCodes.ERROR_SUCCESS;
            var pluginPaths = ExtractZip(pluginPath);
            foreach (var plugin in pluginPaths)
            {
                // A missing file throws at once, ending the loop; later installers are neither run
                // nor deleted.
                if (!System.IO.File.Exists(plugin))
                {
                    throw new System.IO.FileNotFoundException();
                }

                var prc = new ProcessStartInfo();
                // The extension check ignores case. An .exe runs directly; every other file goes
                // through msiexec /i with its path quoted, so spaces cannot split the argument.
                if (System.IO.Path.GetExtension(plugin).ToLower() == ".exe")
                {
                    prc.FileName = plugin;
                }
                else
                {
                    prc.FileName = @"msiexec.exe";
                    prc.Arguments = @"/i """ + plugin + @"""";
                }

                using (Process process = Process.Start(prc))
                {
                    // 240000 ms is four minutes. If the process is still running after that, it is
                    // killed; a failed Kill is ignored, and the result is ERROR_FAULT either way.
                    process.WaitForExit(240000);
                    if (process.HasExited)
                    {
                        var status = process.ExitCode;
                        if (status != (int)SettingsStorage.ErrorCodes.ERROR_SUCCESS)
                        {
                            installResult = SettingsStorage.ErrorCodes.ERROR_FAULT;
                            if (status == (int)SettingsStorage.ErrorCodes.ERROR_INSTALL_USEREXIT)
                            {
                                installResult = SettingsStorage.ErrorCodes.ERROR_INSTALL_USEREXIT;
                            }
                            else if (status == (int)SettingsStorage.ErrorCodes.ERROR_SUCCESS_REBOOT_REQUIRED)
                            {
                                installResult = SettingsStorage.ErrorCodes.ERROR_SUCCESS_REBOOT_REQUIRED;
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            process.Kill();
                        }
                        catch
                        {
                        }
                        finally { installResult = SettingsStorage.ErrorCodes.ERROR_FAULT; }
                    }
                }

                DeletePacket(plugin);
            }

            // For non-zip input this is the installer already deleted above, so the File.Exists
            // check makes it do nothing.
            DeletePacket(pluginPath);
            return installResult;
        }

        private List<string> ExtractZip(string pluginPath)
        {
            var pluginPaths = new List<string>();
            if (!System.IO.File.Exists(pluginPath))
            {
                throw new System.IO.FileNotFoundException();
            }

            if (System.IO.Path.GetExtension(pluginPath).ToLower() == ".zip")
            {
                // A new Guid gives each call its own folder, so files from separate packages
                // cannot mix.
                var tempPath = System.IO.Path.GetTempPath() + Guid.NewGuid();
                if (!System.IO.Directory.Exists(tempPath))
                {
                    System.IO.Directory.CreateDirectory(tempPath);
                }

                // The Shell object's NameSpace treats the zip file itself as a folder, which lets
                // its items be copied out.
                var shellApp = (Shell)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("13709620-C279-11CE-A49E-444553540000")));
                Shell32.Folder destination = shellApp.NameSpace(tempPath);
                Folder source = shellApp.NameSpace(pluginPath);
                foreach (object item in source.Items())
                {
                    destination.CopyHere(item, 20);
                }

                // CopyHere copies asynchronously: wait until every item has arrived before renaming and listing them.
                for (int waited = 0; destination.Items().Cast<object>().Count() < source.Items().Cast<object>().Count() && waited < 240000; waited += 100)
                {
                    System.Threading.Thread.Sleep(100);
                }

                // Replace spaces from the zip files because there are problems to execute the exe or msi.
                System.IO.DirectoryInfo tempDir = new System.IO.DirectoryInfo(tempPath);
                foreach (var file in tempDir.GetFiles())
                {
                    System.IO.File.Move(file.FullName, System.IO.Path.Combine(file.DirectoryName, file.Name.Replace(" ", "_")));
                }

                // Only top-level files ending in .msi or .exe (any case) are kept; other files in
                // the archive are left in the temp folder and never run.
                pluginPaths = System.IO.Directory.GetFiles(tempPath).Where(x => System.IO.Path.GetExtension(x).ToLower() == ".msi" || System.IO.Path.GetExtension(x).ToLower() == ".exe").ToList();
            }
            else
            {
                pluginPaths.Add(pluginPath);
            }

            return pluginPaths;
        }

        /// <summary>
        /// Delete errors are swallowed and the result is always true, so cleanup never changes the
        /// install outcome.
        /// </summary>
        private bool DeletePacket(string pluginPath)
        {
            try
            {
                if (System.IO.File.Exists(pluginPath))
                {
                    System.IO.File.Delete(pluginPath);
                }
            }
            catch
            {
            }

            return true;
        }
    }
}
