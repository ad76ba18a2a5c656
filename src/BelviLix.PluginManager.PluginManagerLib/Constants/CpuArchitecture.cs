/*
 * Defines the two processor architectures as bit-width display-string constants.
 */
using System;

namespace BelviLix.PluginManager.PluginManagerLib.Constants
{
    public static class CpuArchitecture
    {
        public const String X64 = "64-bit";
        public const String X86 = "32-bit";
    }
}
