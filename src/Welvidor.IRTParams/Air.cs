/*
 * Groups the air-side measurements of one state: in/out pairs of temperature, humidity, airflow
 * and enthalpy, plus a pressure drop and a face velocity. Each is built from a value, a unit and a
 * Text, and all are marked for data-contract serialization. The constructor gives every field a
 * fresh zero value in a fixed unit. Clear later zeroes those same objects in place, and DeepCopy
 * builds a copy that shares none of them with the source.
 */
namespace Welvidor.IRTParams
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class Air : ICopyable<Air>
    {
        [DataMember]
        internal Temperature TempIn { get; set; }

        [DataMember]
        internal Temperature TempOut { get; set; }

        [DataMember]
        internal Humidity HumidityIn { get; set; }

        [DataMember]
        internal Humidity HumidityOut { get; set; }

        [DataMember]
        internal AirFlow AirFlowIn { get; set; }

        [DataMember]
        internal AirFlow AirFlowOut { get; set; }

        [DataMember]
        internal Enthalpy EnthalpyIn { get; set; }

        [DataMember]
        internal Enthalpy EnthalpyOut { get; set; }

        [DataMember]
        internal Pressure PressureDropAir { get; set; }

        [DataMember]
        internal Velocity FaceVelocity { get; set; }
        /// <summary>
        /// Every property is assigned here so none is null after construction; Clear and DeepCopy
        /// both dereference all ten without a null check.
        /// </summary>
        public Air()
        {
            TempIn = new Temperature(0, TemperaturUnits.Celcius, new Text(""));
            TempOut = new Temperature(0, TemperaturUnits.Celcius, new Text(""));
            HumidityIn = new Humidity(0, HumidityUnits.procent, new Text(""));
            HumidityOut = new Humidity(0, HumidityUnits.procent, new Text(""));
            AirFlowIn = new AirFlow(0, AirFlowUnits.m3s, new Text(""));
            AirFlowOut = new AirFlow(0, AirFlowUnits.m3s, new Text(""));
            EnthalpyIn = new Enthalpy(0, EnthalpyUnits.kJkg, new Text(""));
            EnthalpyOut = new Enthalpy(0, EnthalpyUnits.kJkg, new Text(""));
            PressureDropAir = new Pressure(0, PressureUnits.Pa, new Text(""));
            FaceVelocity = new Velocity(0, VelocityUnits.ms, new Text(""));
        }

        /// <summary>
        /// Resets value and unit on the existing objects rather than replacing them, so each keeps
        /// its Text and any outside reference to a property sees the zeroed value.
        /// </summary>
        public void Clear()
        {
            TempIn.SetValue(0, TemperaturUnits.Celcius);
            TempOut.SetValue(0, TemperaturUnits.Celcius);
            HumidityIn.SetValue(0, HumidityUnits.procent);
            HumidityOut.SetValue(0, HumidityUnits.procent);
            AirFlowIn.SetValue(0, AirFlowUnits.m3s);
            AirFlowOut.SetValue(0, AirFlowUnits.m3s);
            EnthalpyIn.SetValue(0, EnthalpyUnits.kJkg);
            EnthalpyOut.SetValue(0, EnthalpyUnits.kJkg);
            PressureDropAir.SetValue(0, PressureUnits.Pa);
            FaceVelocity.SetValue(0, VelocityUnits.ms);
        }

        public Air DeepCopy()
        {
            // MemberwiseClone copies only the references, so each of the ten properties is then
            // replaced by its own DeepCopy. A property left out here would be shared between
            // original and copy, and a change through one would show in the other.
            Air newAir = (Air)this.MemberwiseClone();
            newAir.AirFlowIn = AirFlowIn.DeepCopy();
            newAir.AirFlowOut = AirFlowOut.DeepCopy();
            newAir.EnthalpyIn = EnthalpyIn.DeepCopy();
            newAir.EnthalpyOut = EnthalpyOut.DeepCopy();
            newAir.FaceVelocity = FaceVelocity.DeepCopy();
            newAir.HumidityIn = HumidityIn.DeepCopy();
            newAir.HumidityOut = HumidityOut.DeepCopy();
            newAir.PressureDropAir = PressureDropAir.DeepCopy();
            newAir.TempIn = TempIn.DeepCopy();
            newAir.TempOut = TempOut.DeepCopy();
            return newAir;
        }
    }
}
