// Stand-in for the Windows COM interop type SHDocVw.ShellWindows (Microsoft Internet Controls), which no
// package registry serves: it lets ExeUpdater.CloseExeFolder compile. Mono can't create COM objects.
using System.Collections;

namespace SHDocVw
{
    public interface ShellWindows : IEnumerable
    {
    }
}
