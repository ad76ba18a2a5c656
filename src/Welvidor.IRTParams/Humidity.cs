/*
 * A humidity value with its unit, procent by default. Both scale methods throw
 * NotSupportedException, so a conversion fails, as the tests assert for procent to kgkg. DeepCopy
 * returns a separate instance built from copies of Text and ValueUnit.
 */
namespace Welvidor.IRTParams
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class Humidity : ConvertableIRTParam<HumidityUnits>, ICopyable<Humidity>
    {
        public Humidity()
            : this(0M, HumidityUnits.procent, new Text(""))
        {
        }

        public Humidity(decimal value, HumidityUnits unit, Text text)
        {
            ValueUnit.SetValue(value, (Units)unit, -1);
            Text = text;
        }

        // relative humidity and moisture content have no factor between them
        protected override decimal GetScaleToBaseUnit(HumidityUnits unit)
        {
            throw new NotSupportedException();
        }

        protected override decimal GetScaleFromBaseUnit(HumidityUnits unit)
        {
            throw new NotSupportedException();
        }

        internal override HumidityUnits GetDefaultUnit()
        {
            return HumidityUnits.procent;
        }

        public Humidity DeepCopy()
        {
            // The parameterless constructor runs first, and then its fresh Text and ValueUnit are
            // replaced by the copies.
            return new Humidity
            {
                Text = Text.DeepCopy(),
                ValueUnit = ValueUnit.DeepCopy(),
            };
        }
    }
}
