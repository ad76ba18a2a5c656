/*
 * Water-flow parameter that converts between ls, m3s, m3h, kgs and km3h by scaling through litres
 * per second. It uses the base class ChangeUnit with two static factor tables. Its hash uses the
 * value in m³/s, and equality and ordering delegate to IRTParamComparer.
 */
namespace Welvidor.IRTParams
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class WaterFlow : ConvertableIRTParam<WaterFlowUnits>, ICopyable<WaterFlow>
    {
        public WaterFlow()
            : this(0M, WaterFlowUnits.ls, new Text(""))
        {
        }

        /// <summary>
        /// The base constructor has already created the ValueUnit, so only value, unit and decimals
        /// are set here; -1 picks the unit's default, which is 2 for l/s.
        /// </summary>
        public WaterFlow(decimal value, WaterFlowUnits unit, Text text)
        {
            ValueUnit.SetValue(value, (Units)unit, -1);
            Text = text;
        }

        protected override decimal GetScaleToBaseUnit(WaterFlowUnits unit)
        {
            // Indexing throws KeyNotFoundException for a unit missing from the table, so every
            // WaterFlowUnits member in use must appear in both tables.
            return factorToModifyUnitToLitersPerSecond[unit];
        }
        protected override decimal GetScaleFromBaseUnit(WaterFlowUnits unit)
        {
            return factorToModifyLitrePerSecondToUnit[unit];
        }

        internal override WaterFlowUnits GetDefaultUnit()
        {
            return WaterFlowUnits.m3s;
        }

        /// <summary>
        /// Multiplying by these factors gives litres per second: 36 m³/h × 0.2777… ≈ 10 l/s and 2
        /// m³/s × 1000 = 2000 l/s; kg/s is taken 1:1 with l/s.
        /// </summary>
        private static readonly Dictionary<WaterFlowUnits, decimal> factorToModifyUnitToLitersPerSecond = new Dictionary<WaterFlowUnits, decimal>()
        {{WaterFlowUnits.ls, 1.0M},
            {WaterFlowUnits.m3s, 1000M},
            {WaterFlowUnits.m3h, 0.2777777777777777777777777778M},
            {WaterFlowUnits.kgs, 1M},
            {WaterFlowUnits.km3h, 277.7777777777777777777777778M}};
        /// <summary>
        /// Static initializers run in textual order, so this table can read the one above; declared
        /// first, it would find that table null while the type initializes. Most entries are
        /// reciprocals, such as 1/1000 = 0.001 for m³/s, while m³/h is given directly as 3.6.
        /// </summary>
        private static readonly Dictionary<WaterFlowUnits, decimal> factorToModifyLitrePerSecondToUnit = new Dictionary<WaterFlowUnits, decimal>()
        {
              {WaterFlowUnits.ls, 1.0M / factorToModifyUnitToLitersPerSecond[WaterFlowUnits.ls]},
            {WaterFlowUnits.m3s, 1.0M / factorToModifyUnitToLitersPerSecond[WaterFlowUnits.m3s]},
            {WaterFlowUnits.m3h, 3.6M},
            {WaterFlowUnits.kgs, 1.0M / factorToModifyUnitToLitersPerSecond[WaterFlowUnits.kgs]},
            {WaterFlowUnits.km3h, 1.0M/ factorToModifyUnitToLitersPerSecond[WaterFlowUnits.km3h]}
        };
        #region operators
        public static bool operator ==(WaterFlow temp1, WaterFlow temp2)
        {
            return IRTParamComparer<WaterFlow, WaterFlowUnits>.IsEqual(temp1, temp2);
        }

        public static bool operator !=(WaterFlow temp1, WaterFlow temp2)
        {
            return IRTParamComparer<WaterFlow, WaterFlowUnits>.IsNotEqual(temp1, temp2);
        }

        public static bool operator >(WaterFlow obj1, WaterFlow obj2)
        {
            return IRTParamComparer<WaterFlow, WaterFlowUnits>.LeftIsBiggerThanRight(obj1, obj2);
        }

        public static bool operator <(WaterFlow obj1, WaterFlow obj2)
        {
            return IRTParamComparer<WaterFlow, WaterFlowUnits>.LeftIsBiggerThanRight(obj2, obj1);
        }

        public static bool operator >=(WaterFlow obj1, WaterFlow obj2)
        {
            return IRTParamComparer<WaterFlow, WaterFlowUnits>.LeftIsBiggerThanRight(obj1, obj2) || IRTParamComparer<WaterFlow, WaterFlowUnits>.IsEqual(obj1, obj2);
        }

        public static bool operator <=(WaterFlow obj1, WaterFlow obj2)
        {
            return IRTParamComparer<WaterFlow, WaterFlowUnits>.LeftIsBiggerThanRight(obj2, obj1) || IRTParamComparer<WaterFlow, WaterFlowUnits>.IsEqual(obj1, obj2);
        }

        public override int GetHashCode()
        {
            // Converting to m³/s first makes the hash independent of the stored unit.
            return GetValue(GetDefaultUnit()).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // As in Temperature, the null test uses the overloaded != operator because the
            // as-expression has type WaterFlow.
            return obj as WaterFlow != null && this == (WaterFlow)obj;
        }

        public WaterFlow DeepCopy()
        {
            return new WaterFlow
            {
                Text = Text.DeepCopy(),
                ValueUnit = ValueUnit.DeepCopy(),
            };
        }

        #endregion 
    }
}
