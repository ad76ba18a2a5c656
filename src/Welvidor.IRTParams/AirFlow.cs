/*
 * Defines frequency, weight, pressure and air-flow quantities as ConvertableIRTParam subclasses.
 * Each one supplies the scale factors to and from its base unit, a default unit, and a DeepCopy
 * built on its parameterless constructor. The constructors cast the specific unit enum to Units by
 * number, so each enum value has to match a position in Units. Weight and Pressure send every
 * comparison operator through IRTParamComparer. It works on deep clones moved to the type's
 * default unit, then compares their values and current units.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Welvidor.IRTParams
{
    [Serializable]
    [DataContract]
    public class Frequency : ConvertableIRTParam<FrequencyUnits>, ICopyable<Frequency>
    {
        public Frequency()
            : this(0, FrequencyUnits.Hz, new Text(""))
        { }

        public Frequency(decimal value, FrequencyUnits unit, Text text)
        {
            // The cast keeps the number 31, which is the position of Hz in Units.
            ValueUnit.Value = value;
            this.ValueUnit.CurrentUnit = (Units)unit;
            this.Text = text;
        }

        /// <summary>
        /// Both factors are 1 because Hz is the only FrequencyUnits member, so a conversion leaves
        /// the value as it is.
        /// </summary>
        protected override decimal GetScaleToBaseUnit(FrequencyUnits unit)
        {
            return 1.0m;
        }

        protected override decimal GetScaleFromBaseUnit(FrequencyUnits unit)
        {
            return 1.0m;
        }

        internal override FrequencyUnits GetDefaultUnit()
        {
            return FrequencyUnits.Hz;
        }

        /// <summary>
        /// Starts from the parameterless constructor (0 Hz, empty Text), then replaces both Text
        /// and ValueUnit with their deep copies, so none of the default values remain.
        /// </summary>
        public Frequency DeepCopy()
        {
            return new Frequency { Text = Text.DeepCopy(), ValueUnit = ValueUnit.DeepCopy() };
        }
    }

    [Serializable]
    [DataContract]
    public class Weight : ConvertableIRTParam<WeightUnits>, ICopyable<Weight>
    {
        public Weight()
            : this(0, WeightUnits.kg, new Text(""))
        { }

        public Weight(decimal value, WeightUnits unit, Text text)
        {
            // The unit reaches SetValue as Units by numeric cast; kg (18) and g (19) are exactly
            // those positions in Units.
            ValueUnit.SetValue(value, (Units)unit, -1);
            this.Text = text;
        }

        /// <summary>
        /// Holds the number of grams in one of each unit (1 kg = 1000 g), so g is the base of the
        /// tables while kg is the default unit.
        /// </summary>
        static readonly Dictionary<WeightUnits, decimal> factorToModifyGivenUnitToBasicUnit = new Dictionary<WeightUnits, decimal>
        {
            {WeightUnits.g, 1.0m},
            {WeightUnits.kg, 1000m}
        };

        /// <summary>
        /// Holds the reciprocals of the table above, so kg gets 1/1000 = 0.001. Static initializers
        /// run in declaration order, so this field must stay below the table it reads. Otherwise it
        /// would see null and the type would fail to initialize.
        /// </summary>
        static readonly Dictionary<WeightUnits, decimal> factorToModifyBasicUnitToDesiredUnit = new Dictionary<WeightUnits, decimal>
        {
            {WeightUnits.g, 1/factorToModifyGivenUnitToBasicUnit[WeightUnits.g]},
            {WeightUnits.kg, 1/factorToModifyGivenUnitToBasicUnit[WeightUnits.kg]}
        };

        protected override decimal GetScaleToBaseUnit(WeightUnits unit)
        {
            return factorToModifyGivenUnitToBasicUnit[unit];
        }

        protected override decimal GetScaleFromBaseUnit(WeightUnits unit)
        {
            return factorToModifyBasicUnitToDesiredUnit[unit];
        }

        internal override WeightUnits GetDefaultUnit()
        {
            return WeightUnits.kg;
        }

        /// <summary>
        /// Text plays no part in equality; only the value and unit after conversion to kg do.
        /// </summary>
        public static bool operator ==(Weight obj1, Weight obj2)
        {
            return IRTParamComparer<Weight, WeightUnits>.IsEqual(obj1, obj2);
        }

        public static bool operator !=(Weight obj1, Weight obj2)
        {
            return IRTParamComparer<Weight, WeightUnits>.IsNotEqual(obj1, obj2);
        }

        public static bool operator >(Weight obj1, Weight obj2)
        {
            return IRTParamComparer<Weight, WeightUnits>.LeftIsBiggerThanRight(obj1, obj2);
        }

        public static bool operator <(Weight obj1, Weight obj2)
        {
            // Less-than is the greater-than test with the operands swapped, so a null on either
            // side gives false here too.
            return IRTParamComparer<Weight, WeightUnits>.LeftIsBiggerThanRight(obj2, obj1);
        }

        public static bool operator >=(Weight obj1, Weight obj2)
        {
            // IsEqual treats two nulls as equal, while LeftIsBiggerThanRight returns false on any
            // null. So null >= null is true, but a null against a value is false.
            return IRTParamComparer<Weight, WeightUnits>.LeftIsBiggerThanRight(obj1, obj2) || IRTParamComparer<Weight, WeightUnits>.IsEqual(obj1, obj2);
        }

        public static bool operator <=(Weight obj1, Weight obj2)
        {
            return IRTParamComparer<Weight, WeightUnits>.LeftIsBiggerThanRight(obj2, obj1) || IRTParamComparer<Weight, WeightUnits>.IsEqual(obj1, obj2);
        }

        public override int GetHashCode()
        {
            // Hashes the value read in kg, the same unit the equality check converts both sides
            // to.
            return GetValue(GetDefaultUnit()).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // The null test itself calls the overloaded !=. That reaches IsEqual with a null right
            // side and is true only for a non-null Weight.
            return ((obj as Weight) != null) && (this == ((Weight)obj));
        }

        public Weight DeepCopy()
        {
            return new Weight { Text = Text.DeepCopy(), ValueUnit = ValueUnit.DeepCopy() };
        }
    }

    /// <summary>
    /// Static helpers behind the Weight and Pressure operators. T must derive from
    /// ConvertableIRTParam&lt;U&gt;, which provides ChangeUnit, GetDefaultUnit, GetValue and
    /// ValueUnit.
    /// </summary>
    public class IRTParamComparer<T, U> where T : ConvertableIRTParam<U>, new()
    {
        public static bool IsEqual(T obj1, T obj2)
        {
            // The casts to object make these plain reference checks, apart from any == the type
            // overloads. Two nulls count as equal, and exactly one null as unequal.
            if (((object)obj1 == null) && ((object)obj2 == null))
            {
                return true;
            }
            else if (((object)obj1 == null) && ((object)obj2 != null))
            {
                return false;
            }
            else if (((object)obj2 == null) && ((object)obj1 != null))
            {
                return false;
            }

            // ChangeUnit is applied to what Utils.DeepClone returns rather than to obj1 and obj2
            // themselves.
            T clonedObj1 = Utils.DeepClone<T>(obj1);
            T clonedObj2 = Utils.DeepClone<T>(obj2);

            // Both sides are moved to the type's default unit (kg for Weight, Pa for Pressure), so
            // a value held in g is compared in kg.
            clonedObj1.ChangeUnit(clonedObj1.GetDefaultUnit());
            clonedObj2.ChangeUnit(obj2.GetDefaultUnit());

            // Equality needs the same value and the same current unit after conversion.
            return (clonedObj1.GetValue() == clonedObj2.GetValue()) && (clonedObj1.ValueUnit.CurrentUnit == clonedObj2.ValueUnit.CurrentUnit);
        }

        public static bool IsNotEqual(T obj1, T obj2)
        {
            return !IRTParamComparer<T,U>.IsEqual(obj1, obj2);
        }

        public static bool LeftIsBiggerThanRight(T obj1, T obj2)
        {
            // A null on either side is never bigger.
            if (((object)obj1 == null) || ((object)obj2 == null))
            {
                return false;
            }
            
            T clonedObj1 = Utils.DeepClone<T>(obj1);
            T clonedObj2 = Utils.DeepClone<T>(obj2);

            clonedObj1.ChangeUnit(clonedObj1.GetDefaultUnit());
            clonedObj2.ChangeUnit(clonedObj2.GetDefaultUnit());

            // A strictly greater value counts only when both clones ended up in the same unit.
            // Equal values return false.
            if (clonedObj1.GetValue() > clonedObj2.GetValue())
            {
                return clonedObj1.ValueUnit.CurrentUnit == clonedObj2.ValueUnit.CurrentUnit;
            }
            return false;
        }
    }

    [Serializable]
    [DataContract]
    public class Pressure : ConvertableIRTParam<PressureUnits>, ICopyable<Pressure>
    {
        public Pressure()
            : this(0, PressureUnits.Pa, new Text(""))
        { }

        public Pressure(decimal value, PressureUnits unit, Text text)
        {
            // Pa (6) and kPa (7) match their positions in Units, so the numeric cast lands on the
            // same units.
            ValueUnit.SetValue(value, (Units)unit, -1);
            this.Text = text;
        }

        /// <summary>
        /// Pa is both the base of these tables and the default unit, and one kPa is 1000 Pa.
        /// </summary>
        static readonly Dictionary<PressureUnits, decimal> factorToModifyGivenUnitToBasicUnit = new Dictionary<PressureUnits, decimal>
        {
            {PressureUnits.Pa, 1.0m},
            {PressureUnits.kPa, 1000m}
        };

        /// <summary>
        /// Holds the reciprocals, for example 1.0/1000 = 0.001 to go from Pa to kPa. This field
        /// must stay below the table it reads.
        /// </summary>
        static readonly Dictionary<PressureUnits, decimal> factorToModifyBasicUnitToDesiredUnit = new Dictionary<PressureUnits, decimal>
        {
            {PressureUnits.Pa, 1.0m/factorToModifyGivenUnitToBasicUnit[PressureUnits.Pa]},
            {PressureUnits.kPa, 1.0m/factorToModifyGivenUnitToBasicUnit[PressureUnits.kPa]}
        };

        protected override decimal GetScaleToBaseUnit(PressureUnits unit)
        {
            return factorToModifyGivenUnitToBasicUnit[unit];
        }

        protected override decimal GetScaleFromBaseUnit(PressureUnits unit)
        {
            return factorToModifyBasicUnitToDesiredUnit[unit];
        }

        internal override PressureUnits GetDefaultUnit()
        {
            return PressureUnits.Pa;
        }

        /// <summary>
        /// These operators mirror those of Weight, converting both sides to Pa before comparing.
        /// </summary>
        public static bool operator ==(Pressure obj1, Pressure obj2)
        {
            return IRTParamComparer<Pressure, PressureUnits>.IsEqual(obj1, obj2);
        }

        public static bool operator !=(Pressure obj1, Pressure obj2)
        {
            return IRTParamComparer<Pressure, PressureUnits>.IsNotEqual(obj1, obj2);
        }

        public static bool operator >(Pressure obj1, Pressure obj2)
        {
            return IRTParamComparer<Pressure, PressureUnits>.LeftIsBiggerThanRight(obj1, obj2);
        }

        public static bool operator <(Pressure obj1, Pressure obj2)
        {
            return IRTParamComparer<Pressure, PressureUnits>.LeftIsBiggerThanRight(obj2, obj1);
        }

        public static bool operator >=(Pressure obj1, Pressure obj2)
        {
            return IRTParamComparer<Pressure, PressureUnits>.LeftIsBiggerThanRight(obj1, obj2) || IRTParamComparer<Pressure, PressureUnits>.IsEqual(obj1, obj2);
        }

        public static bool operator <=(Pressure obj1, Pressure obj2)
        {
            return IRTParamComparer<Pressure, PressureUnits>.LeftIsBiggerThanRight(obj2, obj1) || IRTParamComparer<Pressure, PressureUnits>.IsEqual(obj1, obj2);
        }

        public override int GetHashCode()
        {
            // Hashes the value read in Pa, the unit the equality check also converts to.
            return GetValue(GetDefaultUnit()).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return ((obj as Pressure) != null) && (this == ((Pressure)obj));
        }

        /// <summary>
        /// Overwrites the 0 Pa and empty Text set by the parameterless constructor with deep
        /// copies.
        /// </summary>
        public Pressure DeepCopy()
        {
            return new Pressure { Text = Text.DeepCopy(), ValueUnit = ValueUnit.DeepCopy() };
        }
    }

    [Serializable]
    [DataContract]
    public class AirFlow : ConvertableIRTParam<AirFlowUnits>, ICopyable<AirFlow>
    {
        public AirFlow()
            : this(0, AirFlowUnits.m3s, new Text(""))
        { }

        public AirFlow(decimal value, AirFlowUnits unit, Text text)
        {
            // The parameterless form gives 0 m3/s. AirFlowUnits 0 to 4 equal Units ls to km3h, so
            // the cast keeps the unit.
            ValueUnit.SetValue(value, (Units)unit, -1);
            this.Text = text;
        }

        // base unit l/s; kg/s through the standard air density 1.2 kg/m3
        static readonly Dictionary<AirFlowUnits, decimal> factorToModifyGivenUnitToBasicUnit = new Dictionary<AirFlowUnits, decimal>
        {
            {AirFlowUnits.ls, 1.0m},
            {AirFlowUnits.m3s, 1000m},
            {AirFlowUnits.m3h, 0.2777777777777777777777777778m},
            {AirFlowUnits.kgs, 1000m / 1.2m},
            {AirFlowUnits.km3h, 277.7777777777777777777777778m}
        };

        /// <summary>
        /// Worked through the from-base factors, 10 l/s is 0.01 m3/s (x0.001), 36 m3/h (x3.6) or
        /// 0.012 kg/s (x0.0012). The m3s and km3h entries read the table above, which must
        /// therefore be declared first.
        /// </summary>
        static readonly Dictionary<AirFlowUnits, decimal> factorToModifyBasicUnitToDesiredUnit = new Dictionary<AirFlowUnits, decimal>
        {
            {AirFlowUnits.ls, 1.0m},
            {AirFlowUnits.m3s, 1.0m / factorToModifyGivenUnitToBasicUnit[AirFlowUnits.m3s]},
            {AirFlowUnits.m3h, 3.6m},
            {AirFlowUnits.kgs, 1.2m / 1000m},
            {AirFlowUnits.km3h, 1.0m / factorToModifyGivenUnitToBasicUnit[AirFlowUnits.km3h]}
        };

        protected override decimal GetScaleToBaseUnit(AirFlowUnits unit)
        {
            return factorToModifyGivenUnitToBasicUnit[unit];
        }

        protected override decimal GetScaleFromBaseUnit(AirFlowUnits unit)
        {
            return factorToModifyBasicUnitToDesiredUnit[unit];
        }

        internal override AirFlowUnits GetDefaultUnit()
        {
            // The default unit m3s differs from l/s, the base of the tables.
            return AirFlowUnits.m3s;
        }

        public AirFlow DeepCopy()
        {
            // Replaces the constructor's default Text and ValueUnit with deep copies.
            return new AirFlow { Text = Text.DeepCopy(), ValueUnit = ValueUnit.DeepCopy() };
        }
    }
}
