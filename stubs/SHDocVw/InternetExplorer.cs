// Stand-in for the Windows COM interop type SHDocVw.InternetExplorer: only the members ExeUpdater calls.
namespace SHDocVw
{
    public interface InternetExplorer
    {
        string FullName { get; }

        string LocationURL { get; }

        void Quit();
    }
}
