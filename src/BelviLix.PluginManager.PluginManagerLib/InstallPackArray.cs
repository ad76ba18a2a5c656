/*
 * Root object the XML serializer fills from a plugin list; products holds the entries.
 */
namespace BelviLix.PluginManager.PluginManagerLib
{
    public class InstallPackArray
    {
        public InstallPack[] products { get; set; }
    }
}
