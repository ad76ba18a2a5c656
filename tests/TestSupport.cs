using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProgramTests
{
    // A temp folder for the files a test writes, and the registry keys it creates; both removed after.
    public sealed class TestSupport : IDisposable
    {
        /// <summary>
        /// Each entry is the hive prefix U: or M: followed by the key path; Dispose strips the
        /// prefix off again.
        /// </summary>
        private readonly List<string> createdKeys = new List<string>();

        public TestSupport()
        {
            // The N format gives 32 hex digits without hyphens, so each instance gets its own
            // folder.
            this.Folder = Path.Combine(Path.GetTempPath(), "ProgramTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.Folder);
        }

        public string Folder { get; }

        // writes a file into the temp folder and gives its file:// URL
        public string Write(string name, string content)
        {
            string path = Path.Combine(this.Folder, name);
            File.WriteAllText(path, content);
            return new Uri(path).AbsoluteUri;
        }

        // creates an HKLM key (or HKCU with currentUser), remembering the first missing one to remove after
        public RegistryKey Key(string path, bool currentUser = false)
        {
            RegistryKey root = currentUser ? Registry.CurrentUser : Registry.LocalMachine;
            string[] parts = path.Split('\\');
            // Walks the path's prefixes from the top. For A\B\C with A present and B missing, it
            // records A\B and stops, since deleting that tree covers C too. If every part exists
            // nothing is recorded, so the key and any values set on it stay after Dispose.
            for (int i = 1; i <= parts.Length; i++)
            {
                string part = string.Join("\\", parts, 0, i);
                using (RegistryKey existing = root.OpenSubKey(part))
                {
                    if (existing == null)
                    {
                        this.createdKeys.Add((currentUser ? "U:" : "M:") + part);
                        break;
                    }
                }
            }
            // CreateSubKey makes any missing parts and returns the key writable, and callers
            // dispose it.
            return root.CreateSubKey(path);
        }

        /// <summary>
        /// A null replaces gives an empty Replaces element, and anything else gives one string
        /// entry. The date gets a midnight time, and the file name is the plugin name plus .msi.
        /// </summary>
        public static string Pack(string id, string name, string replaces = null, string cpu = "All", string programs = "", string disciplines = "", string date = "2026-01-01", long size = 0, string url = "http://localhost/p.msi")
        {
            return "<InstallPack><Id>" + id + "</Id><PluginName>" + name + "</PluginName><Date>" + date + "T00:00:00</Date>"
                + "<FileName>" + name + ".msi</FileName><FileSize>" + size + "</FileSize><URL>" + url + "</URL><DocumentURL>doc</DocumentURL>"
                + "<CpuArchitecture>" + cpu + "</CpuArchitecture><Disciplines>" + disciplines + "</Disciplines>"
                + "<Replaces>" + (replaces == null ? string.Empty : "<string>" + replaces + "</string>") + "</Replaces>"
                + "<Programs>" + programs + "</Programs></InstallPack>";
        }

        public static string Program(string name, string min, string max)
        {
            return "<ProgramVersion><ProgramName>" + name + "</ProgramName><ProgramMinVersion>" + min + "</ProgramMinVersion><ProgramMaxVersion>" + max + "</ProgramMaxVersion></ProgramVersion>";
        }

        public string WritePacks(string name, params string[] packs)
        {
            return this.Write(name, "<InstallPackArray><products>" + string.Concat(packs) + "</products></InstallPackArray>");
        }

        public void Dispose()
        {
            foreach (string key in this.createdKeys)
            {
                (key.StartsWith("U:") ? Registry.CurrentUser : Registry.LocalMachine).DeleteSubKeyTree(key.Substring(2), false);
            }
            Directory.Delete(this.Folder, true);
        }
    }
}
