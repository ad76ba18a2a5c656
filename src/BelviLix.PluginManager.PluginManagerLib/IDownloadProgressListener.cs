/*
 * Callback contract through which a download reports how much has been downloaded, as a long.
 */
namespace BelviLix.PluginManager.PluginManagerLib
{
    public interface IDownloadProgressListener
    {
        void CurrentProgressStatus(long downloaded);
    }
}
