/*
 * Updates an installed executable. It first checks whether two plugin DLLs beside it are locked,
 * then asks the user by dialog whether to install now or save the package. The download runs on a
 * BackgroundWorker while a modal progress form blocks the calling thread. Once that form closes,
 * any worker exception is rethrown to the caller. Installing runs the package silently and then
 * restarts the executable. Saving opens Explorer with the file selected. Explorer windows showing
 * the install folder are closed before installing.
 */
using BelviLix.PluginManager.PluginManagerLib;
using BelviLix.PluginManager.PluginManagerWPF.Models;
using BelviLix.Plugins.Updater.Forms;
using BelviLix.Plugins.Updater.Properties;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BelviLix.Plugins.Updater
{
    public class ExeUpdater
    {
        private string installationPath;
        private string guid;
        private string autocadPluginDLL = "MagiCreatePluginForAutoCAD.dll";
        private string revitPluginDLL = "MagiCreatePluginForRevit.dll";

        /// <summary>
        /// Path of the executable file itself: its directory is used to find the DLLs, and the path
        /// is started again after installing.
        /// </summary>
        public ExeUpdater(string installationPath)
        {
            this.installationPath = installationPath;
        }

        public void UpdateExe(PluginLocalizDisplayModel model, string guid)
        {
            this.guid = guid;

            var directory = Path.GetDirectoryName(installationPath);
            var autocadDLL = Path.Combine(directory, autocadPluginDLL);
            var revitDLL = Path.Combine(directory, revitPluginDLL);
            var autocadLocked = false;
            var revitLocked = false;

            // Locks are checked only when both DLLs exist; if either is missing, both flags stay
            // false and the plain prompt is used.
            if (File.Exists(autocadDLL) && File.Exists(revitDLL))
            {
                autocadLocked = Utility.IsFileLocked(new FileInfo(autocadDLL));
                revitLocked = Utility.IsFileLocked(new FileInfo(revitDLL));
            }

            // A locked first DLL switches to the dialog that also offers saving the package
            // instead of installing now.
            if (autocadLocked)
            {
                ShowDownloadExeDialog(model);
                return;
            }

            var prompt = new PromptDialog(Resources.NewVersionAvailableExe + " " + Resources.InstallPromptExe, Resources.Ok, Resources.Cancel);
            prompt.ShowDialog();
            prompt.Dispose();
            if (prompt.DialogResult == DialogResult.OK)
            {
                Console.WriteLine("Updating");
                if (revitLocked)
                {
                    CloseExeFolder();
                }

                // Accepting the prompt always means installing now, from the temp folder.
                DownloadExe(model, true, Path.GetTempPath());
            }
            else
            {
                Console.WriteLine("DontUpdate");
            }
        }

        private void ShowDownloadExeDialog(PluginLocalizDisplayModel model)
        {
            var mcrUpdateDialog = new McrUpdateDialog();
            mcrUpdateDialog.ShowDialog();
            var retry = true;
            if (mcrUpdateDialog.DialogResult == DialogResult.OK)
            {
                string downloadPath = string.Empty;
                if (mcrUpdateDialog.IsInstallNow)
                {
                    Console.WriteLine("Updating");
                    CloseExeFolder();
                    downloadPath = Path.GetTempPath();
                }
                else
                {
                    var saveFileDialog = new SaveFileDialog();
                    saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    // The package file name is only a suggestion; only the directory of the chosen
                    // path is passed on.
                    saveFileDialog.FileName = model.PluginLocalizInstallPack.FileName;
                    saveFileDialog.Filter = "Setup (*.msi)|*.msi";
                    var fileResult = saveFileDialog.ShowDialog();
                    if (fileResult == DialogResult.OK || fileResult == DialogResult.Yes)
                    {
                        downloadPath = Path.GetDirectoryName(saveFileDialog.FileName);
                        mcrUpdateDialog.Close();
                    }
                    else
                    {
                        // Cancelling the save dialog shows the choice dialog again through a
                        // recursive call. Setting retry to false stops this level from downloading
                        // as well; each level disposes its own dialog at the end.
                        ShowDownloadExeDialog(model);
                        retry = false;
                    }

                    Console.WriteLine("DontUpdate");
                }

                if (retry)
                {
                    DownloadExe(model, mcrUpdateDialog.IsInstallNow, downloadPath);
                }
            }
            else
            {
                Console.WriteLine("DontUpdate");
            }

            mcrUpdateDialog.Dispose();
        }

        private void DownloadExe(PluginLocalizDisplayModel model, bool installNow, string downloadPath)
        {
            var downloader = new Downloader();
            string windowTitle = installNow ? Resources.UpdaterExe : Resources.DownloaderExe;
            string caption = installNow ? Resources.UpdatingExe : Resources.DownloadingExe;
            var progressBar = new Forms.ProgressBar(windowTitle, caption);
            var worker = new BackgroundWorker();
            bool success = false;
            Exception error = null;
            // Runs off the UI thread. Both a failed download and the ApplicationException built
            // from LastError reach RunWorkerCompleted through e.Error.
            worker.DoWork += (object s, DoWorkEventArgs ea) =>
            {
                success = downloader.Download(model.PluginLocalizInstallPack, downloadPath, true);
                if (success)
                {
                    if (installNow)
                    {
                        // Installing runs on the worker thread too, so the progress form stays
                        // open until the installer exits.
                        LaunchInstallerAndExe(downloader.FilePath);
                    }
                    else
                    {
                        if (Directory.Exists(downloadPath))
                        {
                            // /select opens Explorer with the downloaded file highlighted.
                            System.Diagnostics.Process.Start("explorer.exe", @"/select," + string.Format("\"{0}\"", downloader.FilePath));
                        }
                    }
                }
                else
                {
                    throw new ApplicationException(downloader.LastError);
                }
            };

            // Runs on the thread that pumps the modal progress form. Closing the form ends
            // ShowDialog below, which lets the caller continue.
            worker.RunWorkerCompleted += (object sender, System.ComponentModel.RunWorkerCompletedEventArgs e) =>
            {
                error = e.Error;
                if (progressBar != null && progressBar.Visible)
                {
                    progressBar.Close();
                }
            };

            // The worker must start before ShowDialog, because ShowDialog blocks until the form
            // closes.
            worker.RunWorkerAsync();
            progressBar.ShowDialog();
            progressBar.Dispose();
            if (error != null)
            {
                // Rethrown on the caller's thread after the form is gone, so a download failure
                // reaches the caller of UpdateExe.
                throw error;
            }
        }

        private void LaunchInstallerAndExe(string downloadPath)
        {
            if (File.Exists(downloadPath))
            {
                var processStart = new System.Diagnostics.ProcessStartInfo();
                // The comparison is case-sensitive: only a lower-case .msi takes this branch. The
                // runas verb requests elevation and needs UseShellExecute; /qn runs msiexec with
                // no UI.
                if (Path.GetExtension(downloadPath) == ".msi")
                {
                    processStart.FileName = "msiexec";
                    processStart.UseShellExecute = true;
                    processStart.Verb = "runas";
                    processStart.Arguments = string.Format("/i \"{0}\" /qn", downloadPath);
                }
                else
                {
                    processStart.FileName = downloadPath;
                    processStart.Arguments = "/silent";
                }

                var proc = new System.Diagnostics.Process
                {
                    StartInfo = processStart,
                };
                proc.Start();
                // Waits with no timeout; the executable is restarted only after the installer has
                // finished.
                proc.WaitForExit();
                proc.Dispose();
                if (File.Exists(installationPath))
                {
                    System.Diagnostics.Process.Start(installationPath)?.Dispose();
                }
            }
        }

        private void CloseExeFolder()
        {
            // Enumerates the open shell windows. Each item is treated as a browser window with a
            // FullName and a LocationURL.
            var shell = (SHDocVw.ShellWindows)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("9BA05972-F6A8-11CF-A442-00A0C90A8F39")));
            foreach (SHDocVw.InternetExplorer window in shell)
            {
                var explorerName = System.IO.Path.GetFileNameWithoutExtension(window.FullName).ToLower();
                // Turns the folder into URL form to match LocationURL, for example C:\Program
                // Files\App\app.exe becomes C:/Program%20Files/App. A window is closed if its URL
                // contains that text.
                var folderPath = Path.GetDirectoryName(installationPath).Replace(" ", "%20").Replace("\\", "/");
                if (explorerName.Equals("explorer") && window.LocationURL.Contains(folderPath))
                {
                    window.Quit();
                }
            }
        }
    }
}
