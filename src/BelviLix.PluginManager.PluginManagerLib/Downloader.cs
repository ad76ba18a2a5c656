/*
 * Downloads an install pack's file into a folder and reports the growing file length to an
 * optional listener. Unless overwriting is asked for, it picks a free numbered name. Download
 * blocks until the asynchronous transfer ends, then judges success by comparing the file length
 * with the pack's declared size. Failures are not thrown: they are stored in LastError and
 * Download returns false, while FilePath holds the target path that was chosen.
 */
using System;
using System.IO;
using System.Net;

namespace BelviLix.PluginManager.PluginManagerLib
{
    public class Downloader
    {
        public string LastError { get; set; }
        public IDownloadProgressListener ProgressListener { get; set; }
        public string FilePath { get; set; }

        public bool Download(InstallPack pack, string path, bool overWrite = false)
        {
            bool ret = false;
            using (WebClient client = new WebClient())
            {
                try
                {
                    // If write permission is denied, this throws, and the catch below records the
                    // message in LastError.
                    AccessCheck.CheckWriteAccess(path);
                    client.Headers.Add(Commons.UserAgent, Commons.UserAgentValue);

                    // Any directory part of pack.FileName is dropped; only its base name and
                    // extension are used under path.
                    string fileName = Path.GetFileNameWithoutExtension(pack.FileName);
                    string extension = Path.GetExtension(pack.FileName);
                    string completePath = path + "\\" + fileName + extension;
                    if (!overWrite)
                    {
                        // Numbering starts at 2: with "setup.msi" present the next tries are
                        // "setup (2).msi", then "setup (3).msi", until a name that does not exist
                        // is found.
                        int num = 2;
                        while (File.Exists(completePath))
                        {
                            completePath = path + "\\" + fileName + " (" + num + ")" + extension;
                            num++;
                        }
                    }
                    FilePath = completePath;

                    // The listener is told about progress at most once per 100 ms; reportTime is
                    // the next moment a report is due.
                    TimeSpan delay = TimeSpan.FromMilliseconds(100);
                    DateTime reportTime = DateTime.UtcNow + delay;

                    client.DownloadFileAsync(new Uri(pack.URL), completePath);
                    // IsBusy stays true while the asynchronous download runs, so this loop holds
                    // the calling thread until it finishes; the length of the partly written file
                    // is reported as the bytes received so far.
                    while (client.IsBusy)
                    {
                        if (DateTime.UtcNow > reportTime)
                        {
                            FileInfo tmpFi = new FileInfo(completePath);
                            if (this.ProgressListener != null)
                            {
                                ProgressListener.CurrentProgressStatus(tmpFi.Length);
                            }
                            reportTime = DateTime.UtcNow + delay;
                        }
                    }
                    FileInfo fi = new FileInfo(completePath);
                    // A nonempty file passes when the pack declares no size (0) or the sizes match
                    // exactly, e.g. declared 1000 and received 998 fails with the size-mismatch
                    // message.
                    if (fi.Length != 0 && (pack.FileSize == 0 || fi.Length == pack.FileSize))
                    {
                        ret = true;
                    }
                    else
                    {
                        if (fi.Length != 0)
                        {
                            this.LastError = Properties.Resources.FileSizeNotMatch;
                        }
                        else
                        {
                            this.LastError = Properties.Resources.DownloadedFileSizeZero;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Every exception, including a failed permission demand or a bad URI, becomes
                    // LastError, so the method returns false rather than throwing.
                    this.LastError = ex.Message;
                }
            }
            return ret;
        }

        /// <summary>
        /// Copies in 4096-byte chunks until Read returns 0 and reports the running byte total after
        /// each chunk.
        /// </summary>
        private void StreamCopy(Stream input, Stream output)
        {
            long totalBytes = 0;
            int read = 0;
            byte[] buffer = new byte[4096];

            while ((read = input.Read(buffer, 0, 4096)) > 0)
            {
                output.Write(buffer, 0, read);
                totalBytes += read;
                if (this.ProgressListener != null)
                {
                    this.ProgressListener.CurrentProgressStatus(totalBytes);
                }
            }
        }
    }
}
