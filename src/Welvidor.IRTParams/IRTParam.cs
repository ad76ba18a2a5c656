/*
 * Generic parameter that pairs a ValueUnit<T> with a label Text. Constructors without a unit store
 * Units.NoUnit, and those without a Text create a blank one. Every value is set with -1, so the
 * decimal count is looked up from the unit.
 */
namespace Welvidor.IRTParams
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class IRTParam<T> : ICopyable<IRTParam<T>>
    {
        public IRTParam(Text text)
        {
            ValueUnit = new ValueUnit<T>();
            Text = text;
        }
        public IRTParam(T value)
        {
            ValueUnit = new ValueUnit<T>();
            ValueUnit.SetValue(value, Units.NoUnit, -1);
            Text = new Text("", "");
        }
        public IRTParam()
        {
            ValueUnit = new ValueUnit<T>();
            Text = new Text("","");
        }
        public IRTParam(T value, Text text)
        {
            ValueUnit = new ValueUnit<T>();
            ValueUnit.SetValue(value, Units.NoUnit, -1);
            Text = text;
        }
        public IRTParam(T value, Units unit)
        {
            ValueUnit = new ValueUnit<T>();
            ValueUnit.SetValue(value, unit, -1);
            Text = new Text("", "");
        }
        public IRTParam(T value, Units unit, Text text)
        {
            ValueUnit = new ValueUnit<T>();
            ValueUnit.SetValue(value, unit, -1);
            Text = text;
        }

        [DataMember]
        public ValueUnit<T> ValueUnit { get; set; }

        [DataMember]
        internal Text Text { get; set; }


        internal virtual void SetValue(T value)
        {
            ValueUnit.Value = value;
        }

        internal virtual T GetValue()
        {
            return ValueUnit.Value;
        }
        /// <summary>
        /// Builds a new Temperature from the decimal form of the value and reads the stored Units
        /// member as a TemperaturUnits. The label Text object is passed on, not copied.
        /// </summary>
        public static implicit operator Temperature(IRTParam<T> data)
        {
            return new Temperature(Convert.ToDecimal(data.ValueUnit.Value), (TemperaturUnits)data.ValueUnit.CurrentUnit, data.Text);
        }

        internal Text GetUnitText()
        {
            return new Text(ValueUnit.GetUnitSymbol());
        }
        internal virtual Text GetValueText()
        {
            return new Text(ValueUnit.Value.ToString());
        }

        /// <summary>
        /// Always builds a plain IRTParam&lt;T&gt;, whatever the runtime type of this object;
        /// derived types such as Temperature and Dimension declare their own DeepCopy to keep their
        /// type.
        /// </summary>
        public IRTParam<T> DeepCopy()
        {
            return new IRTParam<T>
            {
                Text = Text.DeepCopy(),
                ValueUnit = ValueUnit.DeepCopy(),
            };
        }

    }
}
