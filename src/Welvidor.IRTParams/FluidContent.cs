/*
 * A fluid-content value with its unit, procent by default. Every unit scales by 1 to and from the
 * base unit, so a unit change leaves the number as it was. DeepCopy builds a separate instance
 * from copies of Text and ValueUnit, so the copy shares neither with the original.
 */
namespace Welvidor.IRTParams
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class FluidContent : ConvertableIRTParam<FluidContentUnits>, ICopyable<FluidContent>
    {
        public FluidContent()
            : this(0M, FluidContentUnits.procent, new Text(""))
        {
        }

        public FluidContent(decimal value, FluidContentUnits unit, Text text)
        {
            ValueUnit.SetValue(value, (Units)unit, -1);
            Text = text;
        }

        protected override decimal GetScaleToBaseUnit(FluidContentUnits unit)
        {
            return 1.0m;
        }

        protected override decimal GetScaleFromBaseUnit(FluidContentUnits unit)
        {
            return 1.0m;
        }

        internal override FluidContentUnits GetDefaultUnit()
        {
            return FluidContentUnits.procent;
        }

        public FluidContent DeepCopy()
        {
            return new FluidContent
            {
                Text = Text.DeepCopy(),
                ValueUnit = ValueUnit.DeepCopy(),
            };
        }
    }
}
