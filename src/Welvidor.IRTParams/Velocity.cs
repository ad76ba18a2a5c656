/*
 * A velocity value with its unit, ms by default, converted through ms as the base unit. Two tables
 * give the factor to ms and back for ms, mh and kmh. DeepCopy returns an instance with its own
 * copied Text and ValueUnit.
 */
namespace Welvidor.IRTParams
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class Velocity : ConvertableIRTParam<VelocityUnits>, ICopyable<Velocity>
    {
        public Velocity()
            : this(0M, VelocityUnits.ms, new Text(""))
        {
        }

        public Velocity(decimal value, VelocityUnits unit, Text text)
        {
            ValueUnit.SetValue(value, (Units)unit, -1);
            Text = text;
        }

        /// <summary>
        /// Example: 36 kmh × (1 / 3.6) = 10 ms, as the tests assert. The divisions 1/3.6 and 1/3600
        /// do not terminate in decimal, so these factors are rounded to decimal precision and
        /// results can be off in the far digits.
        /// </summary>
        private static readonly Dictionary<VelocityUnits, decimal> factorToModifyUnitToMetersPerSecond = new Dictionary<VelocityUnits, decimal>()
        {
            {VelocityUnits.ms, 1.0M},
            {VelocityUnits.mh, 1.0M / 3600M},
            {VelocityUnits.kmh, 1.0M / 3.6M}
        };
        /// <summary>
        /// Each factor here is the inverse of the one in the table above for the same unit, so
        /// converting there and back returns the starting number up to that rounding.
        /// </summary>
        private static readonly Dictionary<VelocityUnits, decimal> factorToModifyMetersPerSecondToUnit = new Dictionary<VelocityUnits, decimal>()
        {
            {VelocityUnits.ms, 1.0M},
            {VelocityUnits.mh, 3600M},
            {VelocityUnits.kmh, 3.6M}
        };

        protected override decimal GetScaleToBaseUnit(VelocityUnits unit)
        {
            return factorToModifyUnitToMetersPerSecond[unit];
        }

        protected override decimal GetScaleFromBaseUnit(VelocityUnits unit)
        {
            return factorToModifyMetersPerSecondToUnit[unit];
        }

        internal override VelocityUnits GetDefaultUnit()
        {
            return VelocityUnits.ms;
        }

        public Velocity DeepCopy()
        {
            return new Velocity
            {
                Text = Text.DeepCopy(),
                ValueUnit = ValueUnit.DeepCopy(),
            };
        }
    }
}
