/*
 * Base for decimal parameters whose unit enum T converts by pure scaling through a base unit. A
 * subclass supplies the factor into and out of that base, and ChangeUnit, GetValue and the text
 * helper build on it. T values are cast onto Units through object, so each T member must carry the
 * same number as its Units counterpart.
 */
namespace Welvidor.IRTParams
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public abstract class ConvertableIRTParam<T> : IRTParam<decimal>
    {
        protected abstract decimal GetScaleToBaseUnit(T unit);
        protected abstract decimal GetScaleFromBaseUnit(T unit);
        internal abstract T GetDefaultUnit();

        public ConvertableIRTParam()
        {
            ValueUnit = new ValueUnit<decimal>();
        }

        public virtual void ChangeUnit(T newUnit)
        {
            if ((Units)(object)newUnit == ValueUnit.CurrentUnit)
            {
                return;
            }
            // Converts in one step, from the current unit to the base and then to the target; for
            // WaterFlow, 2 m³/s becomes 2 × 1000 × 1 = 2000 l/s.
            ValueUnit.Value = ValueUnit.Value * GetScaleToBaseUnit((T)(object)ValueUnit.CurrentUnit) * GetScaleFromBaseUnit(newUnit);
            ValueUnit.CurrentUnit = (Units)(object)newUnit;
        }

        /// <summary>
        /// Converts the stored value, reads the result, then restores the saved value and unit, so
        /// the caller's object keeps its own unit afterwards.
        /// </summary>
        public virtual decimal GetValue(T asUnit)
        {
            Units currentUnit = ValueUnit.CurrentUnit;
            decimal currentValue = ValueUnit.Value;
            ChangeUnit(asUnit);
            decimal returnValue = ValueUnit.Value;
            ValueUnit.Value = currentValue;
            ValueUnit.CurrentUnit = currentUnit;
            return returnValue;
        }
        public virtual void SetValue(object value, T asUnit)
        {
            ValueUnit.SetValue(Convert.ToDecimal(value), (Units)(object)asUnit);
        }
        /// <summary>
        /// Returns two texts, the value and the unit symbol. A decimalCount of -1 uses the unit's
        /// default (21.456 °C gives "21.5"), 0 to 14 rounds to that count, and any other number
        /// leaves the value unrounded.
        /// </summary>
        internal List<Text> GetValueUnitAsTexts(T asUnit, int decimalCount = -1)
        {
            List<Text> results = new List<Text>();

            decimal val;
            if (decimalCount == -1)
            {
                val = Math.Round(GetValue(asUnit), ValueUnit<decimal>.GetDesimalCountForUnit((Units)(object)asUnit));
            }
            else if (decimalCount >= 0 && decimalCount < 15)
            {
                val = Math.Round(GetValue(asUnit), decimalCount);
            }
            else
            {
                val = GetValue(asUnit);
            }
            results.Add(new Text(val.ToString()));

            results.Add(new Text(ValueUnit<decimal>.GetSymbolForUnit((Units)(object)asUnit)));
            return results;
        }

    }
}
