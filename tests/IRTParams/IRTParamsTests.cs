/*
 * xUnit tests that pin how IRTParams values convert between units, compare across units, copy
 * deeply, map unit symbols and format value strings. Each test builds parameters through their
 * public constructors with an empty Text and asserts on GetValue or ValueUnit. Where a conversion
 * divides by a factor that does not terminate, the result is rounded to six places before
 * comparing.
 */
namespace ProgramTests.IRTParams
{
    using System;
    using Welvidor.IRTParams;
    using Xunit;

    public class IRTParamsTests
    {
        [Theory]
        [InlineData(TemperaturUnits.Celcius, 100, TemperaturUnits.Fahrenheit, 212)]
        [InlineData(TemperaturUnits.Fahrenheit, 212, TemperaturUnits.Celcius, 100)]
        [InlineData(TemperaturUnits.Celcius, 20, TemperaturUnits.Kelvin, 293.15)]
        [InlineData(TemperaturUnits.Kelvin, 293.15, TemperaturUnits.Celcius, 20)]
        [InlineData(TemperaturUnits.Kelvin, 373.15, TemperaturUnits.Fahrenheit, 212)]
        [InlineData(TemperaturUnits.Fahrenheit, 212, TemperaturUnits.Kelvin, 373.15)]
        public void TemperatureConvertsBetweenAllUnits(TemperaturUnits from, double value, TemperaturUnits to, double expected)
        {
            // InlineData cannot hold decimal constants, so values arrive as double and are cast
            // here.
            var temperature = new Temperature((decimal)value, from, new Text());

            // 212 °F must read as 100 °C and as 373.15 K. Rounding to six places hides far-digit
            // error from decimal division.
            Assert.Equal((decimal)expected, Math.Round(temperature.GetValue(to), 6));
        }

        [Fact]
        public void FlowsAndPressuresConvertThroughTheirBaseUnit()
        {
            var water = new WaterFlow(2.5M, WaterFlowUnits.ls, new Text());
            // After ChangeUnit the value is held in m3h, yet GetValue still answers in any unit:
            // 2.5 ls reads as 9 m3h (2.5 × 3.6) and still as 2.5 ls.
            water.ChangeUnit(WaterFlowUnits.m3h);
            Assert.Equal(9M, Math.Round(water.GetValue(WaterFlowUnits.m3h), 6));
            Assert.Equal(2.5M, Math.Round(water.GetValue(WaterFlowUnits.ls), 6));

            var air = new AirFlow(3600M, AirFlowUnits.m3h, new Text());
            Assert.Equal(1M, Math.Round(air.GetValue(AirFlowUnits.m3s), 6));
            Assert.Equal(1.2M, Math.Round(air.GetValue(AirFlowUnits.kgs), 6));
            Assert.Equal(1000M, Math.Round(air.GetValue(AirFlowUnits.ls), 6));
            // Both flow types must give the same 277.78 ls for one km3h, rounded to two places
            // (1,000,000 / 3600).
            Assert.Equal(277.78M, Math.Round(new AirFlow(1M, AirFlowUnits.km3h, new Text()).GetValue(AirFlowUnits.ls), 2));
            Assert.Equal(277.78M, Math.Round(new WaterFlow(1M, WaterFlowUnits.km3h, new Text()).GetValue(WaterFlowUnits.ls), 2));

            var pressure = new Pressure(1.5M, PressureUnits.kPa, new Text());
            Assert.Equal(1500M, pressure.GetValue(PressureUnits.Pa));
        }

        [Fact]
        public void UnitsWithoutFactorRefuseToConvert()
        {
            // ChangeUnit fails wherever a scale method throws: Humidity for this target, and
            // Length when the target is dn.
            Assert.Throws<NotSupportedException>(() => new Humidity(50M, HumidityUnits.procent, new Text()).ChangeUnit(HumidityUnits.kgkg));
            Assert.Throws<NotSupportedException>(() => new Length(50M, LengthUnits.mm, new Text()).ChangeUnit(LengthUnits.dn));
            // Units that do have factors still convert: 50 cm is 0.5 m and 36 kmh is 10 ms.
            Assert.Equal(0.5M, new Length(50M, LengthUnits.cm, new Text()).GetValue(LengthUnits.m));
            Assert.Equal(10M, Math.Round(new Velocity(36M, VelocityUnits.kmh, new Text()).GetValue(VelocityUnits.ms), 6));
        }

        [Fact]
        public void ComparisonOperatorsWorkAcrossUnits()
        {
            var kiloPascals = new Pressure(1.5M, PressureUnits.kPa, new Text());

            // The operators convert before comparing: 1.5 kPa equals 1500 Pa and is greater than
            // 1200 Pa.
            Assert.True(kiloPascals == new Pressure(1500M, PressureUnits.Pa, new Text()));
            Assert.False(kiloPascals != new Pressure(1500M, PressureUnits.Pa, new Text()));
            Assert.True(kiloPascals > new Pressure(1200M, PressureUnits.Pa, new Text()));
            Assert.False(kiloPascals < new Pressure(1200M, PressureUnits.Pa, new Text()));
            // 0 °C equals 32 °F, so equality also holds for units related by an offset, not only
            // by a factor.
            Assert.True(new Temperature(0M, TemperaturUnits.Celcius, new Text()) == new Temperature(32M, TemperaturUnits.Fahrenheit, new Text()));
            Assert.True(new WaterFlow(1M, WaterFlowUnits.m3s, new Text()) >= new WaterFlow(1000M, WaterFlowUnits.ls, new Text()));
            // Comparing with null gives false rather than throwing.
            Assert.False(kiloPascals == null);
        }

        [Fact]
        public void AirDeepCopyIsIndependent()
        {
            var air = new Air();
            air.TempIn.SetValue(21M, TemperaturUnits.Celcius);
            air.AirFlowIn.SetValue(2M, AirFlowUnits.m3s);

            // The original is changed after copying, so these asserts fail if the copy shares
            // TempIn or AirFlowIn with it.
            var copy = air.DeepCopy();
            air.TempIn.SetValue(5M, TemperaturUnits.Celcius);
            air.AirFlowIn.ChangeUnit(AirFlowUnits.ls);

            Assert.Equal(21M, copy.TempIn.GetValue(TemperaturUnits.Celcius));
            // The copy keeps m3s as its current unit even though the original switched to ls.
            Assert.Equal(Units.m3s, copy.AirFlowIn.ValueUnit.CurrentUnit);
            Assert.Equal(2M, copy.AirFlowIn.GetValue(AirFlowUnits.m3s));
        }

        [Fact]
        public void UnitSymbolsMapBothWays()
        {
            Assert.Equal("m³/h", ValueUnit<decimal>.GetSymbolForUnit(Units.m3h));
            Assert.Equal(Units.Celcius, ValueUnit<decimal>.GetUnitBySymbol("°C"));
            // An unknown symbol maps to Units.NoUnit rather than throwing.
            Assert.Equal(Units.NoUnit, ValueUnit<decimal>.GetUnitBySymbol("unknown"));
        }

        [Fact]
        public void ValueStringIsRoundedPerUnit()
        {
            var flow = new ValueUnit<decimal>();
            flow.SetValue(1.23456M, Units.m3h);
            var temperature = new ValueUnit<decimal>();
            temperature.SetValue(21.456M, Units.Celcius);

            // With no digit count given, m3h shows two decimals and Celcius one. GetValueString(3)
            // overrides that default.
            Assert.Equal("1.23", flow.GetValueString());
            Assert.Equal("21.5", temperature.GetValueString());
            Assert.Equal("21.456", temperature.GetValueString(3));

            var precise = new ValueUnit<decimal>();
            // Passing 4 fixes the digits for this value. Setting another km3h value with 1 does
            // not change it, so the digit count belongs to each instance.
            precise.SetValue(1.23456M, Units.km3h, 4);
            new ValueUnit<decimal>().SetValue(5M, Units.km3h, 1);
            Assert.Equal("1.2346", precise.GetValueString());
        }
    }
}
