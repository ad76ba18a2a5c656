/*
 * Data holder for one downloadable file read from a server list: date, size, links, description,
 * and lists of disciplines, changes, replaced ids and supported program versions.
 */
using System;
using System.Collections.Generic;

namespace BelviLix.PluginManager.PluginManagerLib
{
    public class FileUpdate
    {
        public string Name { get; set; }
        public DateTime Date { get; set; }
        public long Size { get; set; }
        public string URL { get; set; }
        public string DocumentURL { get; set; }
        public string Description { get; set; }
        public string LogoURL { get; set; }
        public List<string> Disciplines { get; set; }
        public List<string> Changes { get; set; }
        public List<string> Replaces { get; set; }
        public List<ProgramVersion> Programs { get; set; }
    }
}
