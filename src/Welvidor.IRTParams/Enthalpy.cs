/*
 * An enthalpy value with its unit, kJkg by default. Both scale factors are 1 for every unit, so a
 * conversion between units keeps the number unchanged. DeepCopy gives a new instance with copied
 * Text and ValueUnit, sharing neither with the original.
 */
namespace Welvidor.IRTParams
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class Enthalpy : ConvertableIRTParam<EnthalpyUnits>, ICopyable<Enthalpy>
    {
        public Enthalpy()
            : this(0M, EnthalpyUnits.kJkg, new Text(""))
        {
        }

        public Enthalpy(decimal value, EnthalpyUnits unit, Text text)
        {
            ValueUnit.SetValue(value, (Units)unit, -1);
            Text = text;
        }

        protected override decimal GetScaleToBaseUnit(EnthalpyUnits unit)
        {
            return 1.0m;
        }

        protected override decimal GetScaleFromBaseUnit(EnthalpyUnits unit)
        {
            return 1.0m;
        }

        internal override EnthalpyUnits GetDefaultUnit()
        {
            return EnthalpyUnits.kJkg;
        }

        public Enthalpy DeepCopy()
        {
            return new Enthalpy
            {
                Text = Text.DeepCopy(),
                ValueUnit = ValueUnit.DeepCopy(),
            };
        }
    }
}
