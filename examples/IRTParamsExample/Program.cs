/*
 * Prints a few conversions and comparisons with the Welvidor.IRTParams quantity types. A
 * temperature is read out in two other units without being changed. Water and air flows are
 * switched to another unit with ChangeUnit before their value and symbol are read from ValueUnit.
 * Two pressures in different units are compared with == and >.
 */
namespace IRTParamsExample
{
    using System;
    using Welvidor.IRTParams;

    public static class Program
    {
        public static void Main()
        {
            Temperature supply = new Temperature(20M, TemperaturUnits.Celcius, new Text());
            Console.WriteLine("20 °C = {0} °F = {1} K", supply.GetValue(TemperaturUnits.Fahrenheit), supply.GetValue(TemperaturUnits.Kelvin));

            WaterFlow water = new WaterFlow(2.5M, WaterFlowUnits.ls, new Text());
            water.ChangeUnit(WaterFlowUnits.m3h);
            Console.WriteLine("2.5 l/s = {0} {1}", water.ValueUnit.GetValueString(), water.ValueUnit.GetUnitSymbol());

            AirFlow air = new AirFlow(3600M, AirFlowUnits.m3h, new Text());
            air.ChangeUnit(AirFlowUnits.kgs);
            Console.WriteLine("3600 m³/h = {0} {1}", air.ValueUnit.GetValueString(), air.ValueUnit.GetUnitSymbol());

            Pressure drop = new Pressure(1.5M, PressureUnits.kPa, new Text());
            Pressure limit = new Pressure(1200M, PressureUnits.Pa, new Text());
            // Prints the result of == between the kilopascal value and a new, separately built
            // object in pascals.
            Console.WriteLine("1.5 kPa == 1500 Pa: {0}", drop == new Pressure(1500M, PressureUnits.Pa, new Text()));
            Console.WriteLine("1.5 kPa > 1200 Pa: {0}", drop > limit);
        }
    }
}
