/*
 * Defines compile-time string constants naming engineering disciplines. Each value is spelled
 * exactly like its constant's name, so code holding the name and code holding the value see the
 * same text.
 */
using System;

namespace BelviLix.PluginManager.PluginManagerLib.Constants
{
    public static class Discipline
    {
        public const String Ventilation = "Ventilation";
        public const String HeatingAndPiping = "HeatingAndPiping";
        public const String Sprinklers = "Sprinklers";
        public const String Sewerage = "Sewerage";
        public const String Electrical = "Electrical";
        public const String TeleData = "TeleData";
        public const String BuildingAutomation = "BuildingAutomation";
        public const String Room = "Room";
        public const String SystemDesigner = "SystemDesigner";
        public const String CircuitDesigner = "CircuitDesigner";
    }
}
