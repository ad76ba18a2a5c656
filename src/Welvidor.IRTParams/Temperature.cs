/*
 * Temperature parameter in Celcius, Fahrenheit or Kelvin. Converting between these needs offsets,
 * which a single scale factor cannot express, so ChangeUnit is overridden with explicit formulas
 * and the inherited scale hooks throw. The base GetValue and text helper reach the override
 * through virtual dispatch. The comparison operators delegate to IRTParamComparer, and equality
 * and hashing build on them.
 */
namespace Welvidor.IRTParams
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class Temperature : ConvertableIRTParam<TemperaturUnits>, ICopyable<Temperature>
    {
        public Temperature()
            : this(0.0M, TemperaturUnits.Celcius, new Text(""))
        {
        }

        public Temperature(decimal value, TemperaturUnits unit, Text text)
        {
            ValueUnit.SetValue(value, (Units)unit, -1);
            Text = text;
        }
        /// <summary>
        /// Only the base ChangeUnit calls these hooks, and this class overrides it, so throwing
        /// keeps the scale path out of use for temperatures.
        /// </summary>
        protected override decimal GetScaleToBaseUnit(TemperaturUnits unit)
        {
            throw new NotSupportedException();
        }
        protected override decimal GetScaleFromBaseUnit(TemperaturUnits unit)
        {
            throw new NotSupportedException();
        }
        public override void ChangeUnit(TemperaturUnits newUnit)
        {
            if ((int)newUnit == (int)ValueUnit.CurrentUnit)
            {
                return;
            }

            ValueUnit<decimal> old = new ValueUnit<decimal>();
            old.SetValue(ValueUnit.Value, ValueUnit.CurrentUnit);

            // CurrentUnit changes only after all checks, so at most one of the six branches
            // matches, and together they cover every ordered pair of the three units. For example,
            // 300 K to Celcius gives 26.85, and 212 °F to Kelvin gives (212 + 459.67) / 1.8 =
            // 373.15.
            if (ValueUnit.CurrentUnit == Units.Fahrenheit && newUnit == TemperaturUnits.Celcius)
            {
                ValueUnit.Value = FahrenHeitAsCelcius(old.Value);
            }
            if (ValueUnit.CurrentUnit == Units.Celcius && newUnit == TemperaturUnits.Fahrenheit)
            {
                ValueUnit.Value = CelciusAsFahrenheit(old.Value);
            }
            if (ValueUnit.CurrentUnit == Units.Kelvin && newUnit == TemperaturUnits.Celcius)
            {
                ValueUnit.Value = old.Value - 273.15M;
            }
            if (ValueUnit.CurrentUnit == Units.Celcius && newUnit == TemperaturUnits.Kelvin)
            {
                ValueUnit.Value = old.Value + 273.15M;
            }
            if (ValueUnit.CurrentUnit == Units.Kelvin && newUnit == TemperaturUnits.Fahrenheit)
            {
                ValueUnit.Value = old.Value * 1.8M - 459.67M;
            }
            if (ValueUnit.CurrentUnit == Units.Fahrenheit && newUnit == TemperaturUnits.Kelvin)
            {
                ValueUnit.Value = (old.Value + 459.67M) / 1.8M;
            }

            ValueUnit.CurrentUnit = (Units)newUnit;
        }

        /// <summary>
        /// For example, (212 − 32) × 5 / 9 = 100.
        /// </summary>
        protected decimal FahrenHeitAsCelcius(decimal fahrenheit)
        {
            return (fahrenheit - 32) * 5 / 9;
        }

        /// <summary>
        /// For example, 100 × 9 / 5 + 32 = 212.
        /// </summary>
        protected decimal CelciusAsFahrenheit(decimal celcius)
        {
            return celcius * 9 / 5 + 32;
        }

        internal override TemperaturUnits GetDefaultUnit()
        {
            return TemperaturUnits.Celcius;
        }


        #region operators
        public static bool operator ==(Temperature obj1, Temperature obj2)
        {
            return IRTParamComparer<Temperature, TemperaturUnits>.IsEqual(obj1, obj2);
        }

        public static bool operator !=(Temperature obj1, Temperature obj2)
        {
            return IRTParamComparer<Temperature, TemperaturUnits>.IsNotEqual(obj1, obj2);
        }

        public static bool operator >(Temperature obj1, Temperature obj2)
        {
            return IRTParamComparer<Temperature, TemperaturUnits>.LeftIsBiggerThanRight(obj1, obj2);
        }

        public static bool operator <(Temperature obj1, Temperature obj2)
        {
            // Less-than swaps the operands of the greater-than check instead of calling a separate
            // comparer method.
            return IRTParamComparer<Temperature, TemperaturUnits>.LeftIsBiggerThanRight(obj2, obj1);
        }

        public static bool operator >=(Temperature obj1, Temperature obj2)
        {
            return IRTParamComparer<Temperature, TemperaturUnits>.LeftIsBiggerThanRight(obj1, obj2) || IRTParamComparer<Temperature, TemperaturUnits>.IsEqual(obj1, obj2);
        }

        public static bool operator <=(Temperature obj1, Temperature obj2)
        {
            return IRTParamComparer<Temperature, TemperaturUnits>.LeftIsBiggerThanRight(obj2, obj1) || IRTParamComparer<Temperature, TemperaturUnits>.IsEqual(obj1, obj2);
        }

        /// <summary>
        /// Hashes the value converted to Celcius, so a temperature hashes the same whichever unit
        /// it currently holds.
        /// </summary>
        public override int GetHashCode()
        {
            return GetValue(GetDefaultUnit()).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // The null test here goes through the overloaded != operator, because the
            // as-expression has type Temperature.
            return obj as Temperature != null && this == (Temperature)obj;
        }

        public Temperature DeepCopy()
        {
            // Starts from the parameterless constructor (0 °C, blank Text), then replaces both the
            // Text and the ValueUnit with copies of this object's.
            return new Temperature
            {
                Text = Text.DeepCopy(),
                ValueUnit = ValueUnit.DeepCopy(),
            };
        }

        #endregion
    }
}
