/*
 * Declares one unit enum per kind of quantity, plus the plain FluidTypes and RefrigerantTypes
 * lists. Each unit value is numbered to match its position in the general Units enum, so a numeric
 * cast to Units keeps the unit.
 */
namespace Welvidor.IRTParams
{
    /// <summary>
    /// Values 0 to 4 come from default numbering and match Units ls to km3h; WaterFlowUnits relies
    /// on the same match.
    /// </summary>
    public enum AirFlowUnits
    {
        ls,
        m3s,
        m3h,
        kgs,
        km3h
    }

    public enum CurrentUnits
    {
        A = 30,
    }

    public enum EfficiencyUnits
    {
        procent = 11,
        NoUnit = 40
    }

    public enum EnthalpyUnits
    {
        kJkg = 39,
    }

    public enum FluidContentUnits
    {
        procent = 11,
    }

    public enum FluidTypes
    {
        Water,
        PropyleneGlycol,
        EthyleneGlycol
    }

    public enum FrequencyUnits
    {
        Hz = 31,
    }

    public enum HumidityUnits
    {
        procent = 11,
        kgkg = 38,
    }

    public enum LengthUnits
    {
        m = 23,
        mm = 24,
        cm = 25,
        dn = 26
    }

    public enum PowerUnits
    {
        kW = 9,
        W = 10,
    }

    public enum PressureUnits
    {
        Pa = 6,
        kPa = 7,
    }

    public enum RefrigerantTypes
    {
        R404A
    }

    public enum RpmUnits
    {
        rpm = 14,
    }

    public enum SfpUnits
    {
        kWm3s = 34,
    }

    public enum TemperaturUnits
    {
        Celcius = 15,
        Kelvin = 16,
        Fahrenheit = 17
    }

    /// <summary>
    /// Members are numbered from 0 in order, so Hz is 31 and kg is 18. Inserting or reordering a
    /// member shifts every cast from the specific enums.
    /// </summary>
    public enum Units
    {
        ls,
        m3s,
        m3h,
        kgs,
        km3h,
        cfm,
        Pa,
        kPa,
        kgm3,
        kW,
        W,
        procent,
        dB,
        dBA,
        rpm,
        Celcius,
        Kelvin,
        Fahrenheit,
        kg,
        g,
        ms,
        mh,
        kmh,
        m,
        mm,
        cm,
        DN,
        m3,
        l,
        V,
        A,
        Hz,
        Ch,
        kWh,
        kWm3s,
        h,
        a,
        s,
        kgkg,
        kJkg,
        NoUnit,
    }

    public enum VelocityUnits
    {
        ms = 20,
        /// <summary>
        /// The values continue from 20, so mh is 21 and kmh is 22, matching Units.
        /// </summary>
        mh,
        kmh,
    }

    public enum VoltageUnits
    {
        V = 29,
    }

    public enum VolumeUnits
    {
        /// <summary>
        /// Listed out of order but numbered 28 and 27, the positions of l and m3 in Units.
        /// </summary>
        l = 28,
        m3 = 27,
    }

    public enum WaterFlowUnits
    {
        ls,
        m3s,
        m3h,
        kgs,
        km3h
    }

    public enum WeightUnits
    {
        /// <summary>
        /// The g value is listed first, yet g is 19 and kg is 18, matching their positions in
        /// Units.
        /// </summary>
        g = 19,
        kg = 18
    }
}
