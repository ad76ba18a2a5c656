/*
 * Stores a value of type T together with its Units member, that unit's symbol and a display
 * decimal count. Two static tables, filled once by the static constructor, map each unit to its
 * symbol in both directions and some units to a default decimal count. SetValue, the symbol
 * lookups and GetValueString read these tables, and the parameter types reach them through their
 * ValueUnit.
 */
namespace Welvidor.IRTParams
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class ValueUnit<T> : ICopyable<ValueUnit<T>>
    {
        [DataMember]
        internal T Value { get; set; }


        [DataMember]
        internal string mUnitSymbol;

        [DataMember]
        internal Units CurrentUnit { get; set; }

        private const int DefaultDecimalCount = 3;

        [DataMember]
        internal int mDecimalCount = DefaultDecimalCount;

        /// <summary>
        /// Bidirectional, so GetUnitBySymbol can also find a unit from its symbol.
        /// </summary>
        protected static BiDirectionalDictionary<Units, string> UnitSymbolByUnit = new BiDirectionalDictionary<Units, string>();
        /// <summary>
        /// Per-unit display decimals; any unit not listed falls back to DefaultDecimalCount, which
        /// is 3.
        /// </summary>
        private static Dictionary<Units, int> DesimalsByUnit = new Dictionary<Units, int>();
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueUnit{T}"/> class.
        /// </summary>
        public ValueUnit()
        {
            // A string T starts as an empty string rather than null, so GetValueString and
            // IRTParam.GetValueText can call members on Value of a fresh instance.
            if (typeof(T) == typeof(string))
            {
                Value = (T)(object)string.Empty;
            }
            else
            {
                Value = default(T);
            }
        }

        /// <summary>
        /// Generates a default collectionwith unit - number of decimals.
        /// </summary>
        private static void GenerateDefaultDesimalCounts()
        {
            // The temperature, pressure and power units show one decimal and the flow and speed
            // units two; Celcius turns 21.456 into 21.5 for display.
            DesimalsByUnit.Add(Units.Celcius, 1);
            DesimalsByUnit.Add(Units.Kelvin, 1);
            DesimalsByUnit.Add(Units.Fahrenheit, 1);
            DesimalsByUnit.Add(Units.kPa, 1);
            DesimalsByUnit.Add(Units.Pa, 1);
            DesimalsByUnit.Add(Units.kW, 1);
            DesimalsByUnit.Add(Units.W, 1);
            DesimalsByUnit.Add(Units.ls, 2);
            DesimalsByUnit.Add(Units.kgs, 2);
            DesimalsByUnit.Add(Units.m3s, 2);
            DesimalsByUnit.Add(Units.m3h, 2);
            DesimalsByUnit.Add(Units.ms, 2);
            DesimalsByUnit.Add(Units.kmh, 2);
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="Unit">The unit to display the value with.</param>
        public void SetValue(T value, Units Unit, int Decimals = -1)
        {
            // -1 means the unit's default, so Pa gives 1 and mm, which is not in the table, gives
            // 3. Any other number, including other negatives, is stored as given.
            if (Decimals == -1)
            {
                mDecimalCount = GetDesimalCountForUnit(Unit);
            }
            else
            {
                mDecimalCount = Decimals;
            }

            Value = value;
            CurrentUnit = Unit;
            // Refreshed on every SetValue, but GetUnitSymbol reads CurrentUnit rather than this
            // field.
            mUnitSymbol = GetSymbolForUnit(Unit);
        }

        public static int GetDesimalCountForUnit(Units unit)
        {
            int result;
            if (DesimalsByUnit.TryGetValue(unit, out result))
            {
                return result;
            }

            return DefaultDecimalCount;
        }

        /// <summary>
        /// Runs once per closed type: the tables are static fields of a generic class, so
        /// ValueUnit&lt;decimal&gt; and ValueUnit&lt;string&gt; each fill their own copy. Any
        /// exception while filling is swallowed, leaving the tables holding whatever was added
        /// before it.
        /// </summary>
        static ValueUnit()
        {
            try
            {
                UnitSymbolByUnit.Add(Units.A, "A");
                UnitSymbolByUnit.Add(Units.a, "year");
                UnitSymbolByUnit.Add(Units.Celcius, "°C");
                UnitSymbolByUnit.Add(Units.Ch, "°Ch");
                UnitSymbolByUnit.Add(Units.cm, "cm");
                UnitSymbolByUnit.Add(Units.dB, "dB");
                UnitSymbolByUnit.Add(Units.dBA, "dBA");
                UnitSymbolByUnit.Add(Units.DN, "DN");
                UnitSymbolByUnit.Add(Units.Fahrenheit, "°F");
                UnitSymbolByUnit.Add(Units.g, "g");
                UnitSymbolByUnit.Add(Units.h, "h");
                UnitSymbolByUnit.Add(Units.Hz, "Hz");
                UnitSymbolByUnit.Add(Units.Kelvin, "K");
                UnitSymbolByUnit.Add(Units.kg, "kg");
                UnitSymbolByUnit.Add(Units.kgkg, "kg/kg");
                UnitSymbolByUnit.Add(Units.kgm3, "kg/m3");
                UnitSymbolByUnit.Add(Units.kgs, "kg/s");
                UnitSymbolByUnit.Add(Units.kJkg, "kJ/kg");
                UnitSymbolByUnit.Add(Units.km3h, "km³/h");
                UnitSymbolByUnit.Add(Units.kmh, "km/h");
                UnitSymbolByUnit.Add(Units.kPa, "kPa");
                UnitSymbolByUnit.Add(Units.kW, "kW");
                UnitSymbolByUnit.Add(Units.kWh, "kWh");
                UnitSymbolByUnit.Add(Units.kWm3s, "kW/(m³/s)");
                UnitSymbolByUnit.Add(Units.l, "l");
                UnitSymbolByUnit.Add(Units.ls, "l/s");
                UnitSymbolByUnit.Add(Units.m, "m");
                UnitSymbolByUnit.Add(Units.m3, "m³");
                UnitSymbolByUnit.Add(Units.m3h, "m³/h");
                UnitSymbolByUnit.Add(Units.m3s, "m³/s");
                UnitSymbolByUnit.Add(Units.mh, "m/h");
                UnitSymbolByUnit.Add(Units.mm, "mm");
                UnitSymbolByUnit.Add(Units.ms, "m/s");
                // NoUnit maps to the empty string, so GetUnitBySymbol("") yields NoUnit through
                // the table itself.
                UnitSymbolByUnit.Add(Units.NoUnit, "");
                UnitSymbolByUnit.Add(Units.Pa, "Pa");
                UnitSymbolByUnit.Add(Units.procent, "%");
                UnitSymbolByUnit.Add(Units.rpm, "rpm");
                UnitSymbolByUnit.Add(Units.s, "s");
                UnitSymbolByUnit.Add(Units.V, "V");
                UnitSymbolByUnit.Add(Units.W, "W");

                // Filling the decimal table here means GetDesimalCountForUnit finds it populated
                // from the first use of the type.
                GenerateDefaultDesimalCounts();
            }
            catch { }
        }

        /// <summary>
        /// Gets the with unit as string representation of the value.
        /// </summary>
        /// <param name="unit">The unit.</param>

        public static string GetSymbolForUnit(Units unit)
        {
            string unitString = "";
            UnitSymbolByUnit.TryGetByFirst(unit, out unitString);
            return unitString;
        }

        public string GetUnitSymbol()
        {
            return GetSymbolForUnit(CurrentUnit);
        }
        

        /// <summary>
        /// Reverse lookup; a symbol not in the table, such as "MPa", gives Units.NoUnit.
        /// </summary>
        public static Units GetUnitBySymbol(string symbol)
        {
            Units result;
            return UnitSymbolByUnit.TryGetBySecond(symbol, out result) ? result : Units.NoUnit;
        }

        /// <summary>
        /// Gets the value string.
        /// </summary>
        /// <param name="decimalCount">Number of desimals to display.</param>
        /// <returns>The value string with the preferred desimal count for the type and unit, or the current preferred desimal count. </returns>
        public string GetValueString(int decimalCount = -1)
        {
            // Only decimal and double values are rounded; for other types, or a decimalCount
            // outside -1 to 14, the plain ToString is returned. For example, decimal 2.3456 with
            // mDecimalCount 2 gives "2.35".
            if (Value.GetType() == typeof(decimal) || Value.GetType() == typeof(double))
            {
                if (decimalCount == -1)
                {
                    return Math.Round(Convert.ToDecimal(Value), mDecimalCount).ToString();
                }
                else if (decimalCount >= 0 && decimalCount < 15)
                {
                    return Math.Round(Convert.ToDecimal(Value), decimalCount).ToString();
                }
            }

            return Value.ToString();
        }

        public ValueUnit<T> DeepCopy()
        {
            // Value is assigned directly, so for a reference-type T the copy shares the same
            // object, while a decimal copy is independent.
            return new ValueUnit<T>
            {
                CurrentUnit = CurrentUnit,
                Value = Value,
                mUnitSymbol = mUnitSymbol,
                mDecimalCount = mDecimalCount,
            };
        }
    }
}
