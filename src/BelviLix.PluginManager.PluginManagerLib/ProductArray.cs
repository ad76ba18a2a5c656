/*
 * Root object of a product list: its products array holds FileUpdate entries.
 */
namespace BelviLix.PluginManager.PluginManagerLib
{
    public class ProductArray
    {
        public FileUpdate[] products { get; set; }
    }
}
