/*
 * A length value with its unit, mm by default, converted through millimetres as the base unit. Two
 * tables give the factor from m, cm and mm to millimetres and back. dn is rejected with
 * NotSupportedException before any table lookup. DeepCopy returns an instance that shares no Text
 * or ValueUnit with the original.
 */
namespace Welvidor.IRTParams
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class Length : ConvertableIRTParam<LengthUnits>, ICopyable<Length>
    {
        public Length()
            : this(0M, LengthUnits.mm, new Text(""))
        {
        }

        public Length(decimal value, LengthUnits unit, Text text)
        {
            ValueUnit.SetValue(value, (Units)unit, -1);
            Text = text;
        }

        // dn is a nominal size: it has no factor to millimetres
        private static readonly Dictionary<LengthUnits, decimal> factorToModifyUnitToMillimeters = new Dictionary<LengthUnits, decimal>()
        {
            {LengthUnits.m, 1000M},
            {LengthUnits.mm, 1.0M},
            {LengthUnits.cm, 10M}
        };
        /// <summary>
        /// Each factor is the inverse of the one in the other table: m is 1000 to millimetres and
        /// 0.001 back, and cm is 10 and 0.1.
        /// </summary>
        private static readonly Dictionary<LengthUnits, decimal> factorToModifyMillimetersToUnit = new Dictionary<LengthUnits, decimal>()
        {
            {LengthUnits.m, 0.001M},
            {LengthUnits.mm, 1.0M},
            {LengthUnits.cm, 0.1M}
        };

        protected override decimal GetScaleToBaseUnit(LengthUnits unit)
        {
            if (unit == LengthUnits.dn)
            {
                throw new NotSupportedException();
            }
            // In the tests 50 cm reads as 0.5 m. That matches 50 × 10 = 500 mm here, then 500 ×
            // 0.001 = 0.5 through the other table.
            return factorToModifyUnitToMillimeters[unit];
        }

        protected override decimal GetScaleFromBaseUnit(LengthUnits unit)
        {
            if (unit == LengthUnits.dn)
            {
                throw new NotSupportedException();
            }
            return factorToModifyMillimetersToUnit[unit];
        }

        internal override LengthUnits GetDefaultUnit()
        {
            return LengthUnits.mm;
        }

        public Length DeepCopy()
        {
            return new Length
            {
                Text = Text.DeepCopy(),
                ValueUnit = ValueUnit.DeepCopy(),
            };
        }
    }
}
