/*
 * One installable plugin or localization entry as deserialized from a server list.
 * InstallPackReader reduces Id and the Replaces entries to upper-case, brace-wrapped GUID strings.
 * InstallPackCompare fills PreviousInstallGuid with the installed GUID this pack replaces. In the
 * debugger an entry shows as its plugin name and date.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace BelviLix.PluginManager.PluginManagerLib
{
    [DebuggerDisplay("{PluginName} {Date}")]
    public class InstallPack
    {
        public string Id { get; set; }
        public string PluginName { get; set; }
        public string Version { get; set; }
        public DateTime Date { get; set; }
        public string FileName { get; set; }
        public Int64 FileSize { get; set; }
        public string URL { get; set; }
        public string DocumentURL { get; set; }
        public string Description { get; set; }
        public string LogoURL { get; set; }
        public string CpuArchitecture { get; set; }
        public List<string> Disciplines { get; set; }
        public List<string> Changes { get; set; }
        public List<string> Replaces { get; set; }
        public List<ProgramVersion> Programs { get; set; }
        public string PreviousInstallGuid { get; set; }
    }
}
