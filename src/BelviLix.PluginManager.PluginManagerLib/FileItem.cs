/*
 * Entry for one file: its name plus the date and update mode merged in from updateinfo.xml.
 */
using System;

namespace BelviLix.PluginManager.PluginManagerLib
{
    public class FileItem
    {
        public string Name { get; set; }
        public DateTime Date { get; set; }
        public string UpdateMode { get; set; }
    }
}
