/*
 * Defines string constants: short lowercase codes for the two BelviLix add-ins, and the
 * spelled-out names of their host applications.
 */
using System;

namespace BelviLix.PluginManager.PluginManagerLib.Constants
{
    public class ProgramName
    {
        public const String BelviLixForAutoCAD = "mcaca";
        public const String BelviLixForRevit = "mcrev";
        public const String AutoCAD = "AutoCAD";
        public const String Revit = "Revit";
    }
}
