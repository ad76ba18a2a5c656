// Stand-in for the Windows COM interop type Shell32.Shell (Microsoft Shell Controls And Automation),
// which no package registry serves: it lets PluginLoader.ExtractZip compile. Mono can't create COM objects.
namespace Shell32
{
    public interface Shell
    {
        Folder NameSpace(object vDir);
    }
}
