/*
 * A named update location whose ListURLs maps list names, such as "plugins" or "localizations", to
 * decoded URLs.
 */
using System.Collections.Generic;

namespace BelviLix.PluginManager.PluginManagerLib
{
    public class Location
    {
        public string Name { get; set; }
        public Dictionary<string, string> ListURLs { get; set; }
    }
}
