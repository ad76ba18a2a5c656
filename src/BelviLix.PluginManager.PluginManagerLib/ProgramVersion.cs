/*
 * One program entry naming a program and its minimum and maximum version as text.
 */
namespace BelviLix.PluginManager.PluginManagerLib
{
    public class ProgramVersion
    {
        public string ProgramName { get; set; }
        public string ProgramMinVersion { get; set; }
        public string ProgramMaxVersion { get; set; }
    }
}
