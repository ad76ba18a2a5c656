/*
 * Bundles the fluid-side inputs: inlet and outlet temperature, fluid type, fluid content and
 * maximum pressure drop. They default to Water, zero values and a pressure in kPa.
 */
namespace Welvidor.IRTParams
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class Liquid : ICopyable<Liquid>
    {
        [DataMember]
        internal Temperature ITempFluidIn { get; set; }

        [DataMember]
        internal Temperature ITempFluidOut { get; set; }

        [DataMember]
        internal FluidTypes IFluidType { get; set; }

        [DataMember]
        internal FluidContent IFluidContent { get; set; }

        [DataMember]
        internal Pressure IMaxPressureDrop { get; set; }

        public Liquid()
        {
            // Each default gets its own Text and parameter instance, so two Liquid objects never
            // start out sharing one.
            ITempFluidIn = new Temperature(0, TemperaturUnits.Celcius, new Text(""));
            ITempFluidOut = new Temperature(0, TemperaturUnits.Celcius, new Text(""));
            IFluidType = FluidTypes.Water;
            IFluidContent = new FluidContent(0, FluidContentUnits.procent, new Text(""));
            IMaxPressureDrop = new Pressure(0, PressureUnits.kPa, new Text(""));
        }

        public Liquid DeepCopy()
        {
            // The fluid type is left as MemberwiseClone copied it; only the four parameter objects
            // are replaced with their own copies.
            Liquid newLiquid = (Liquid)this.MemberwiseClone();
            newLiquid.IFluidContent = IFluidContent.DeepCopy();
            newLiquid.IMaxPressureDrop = IMaxPressureDrop.DeepCopy();
            newLiquid.ITempFluidIn = ITempFluidIn.DeepCopy();
            newLiquid.ITempFluidOut = ITempFluidOut.DeepCopy();
            return newLiquid;
        }
    }
}
