// Stand-in for the Windows COM interop type Shell32.Folder: only the members PluginLoader calls.
using System.Collections;

namespace Shell32
{
    public interface Folder
    {
        IEnumerable Items();

        void CopyHere(object vItem, object vOptions);
    }
}
