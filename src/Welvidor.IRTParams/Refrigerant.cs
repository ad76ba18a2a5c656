/*
 * Bundles the refrigerant-side inputs: the refrigerant type plus four Temperature values. The
 * constructor picks R404A, sets ISuperHeatTemp to 7 °C and the other temperatures to 0 °C.
 */
namespace Welvidor.IRTParams
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class Refrigerant : ICopyable<Refrigerant>
    {
        [DataMember]
        internal RefrigerantTypes IRefrigerantType { get; set; }

        [DataMember]
        internal Temperature IEvaporatingTemp { get; set; }

        [DataMember]
        internal Temperature ISuperHeatTemp { get; set; }

        [DataMember]
        internal Temperature ICondensatingTemp { get; set; }

        [DataMember]
        internal Temperature ISuperCoolTemp { get; set; }

        public Refrigerant()
        {
            IRefrigerantType = RefrigerantTypes.R404A;
            ISuperHeatTemp = new Temperature(7, TemperaturUnits.Celcius, new Text(""));
            IEvaporatingTemp = new Temperature(0, TemperaturUnits.Celcius, new Text(""));
            ICondensatingTemp = new Temperature(0, TemperaturUnits.Celcius, new Text(""));
            ISuperCoolTemp = new Temperature(0, TemperaturUnits.Celcius, new Text(""));
        }

        public Refrigerant DeepCopy()
        {
            // The refrigerant type stays as MemberwiseClone copied it, and each of the four
            // temperatures is replaced by its own DeepCopy so the copy shares none of them.
            Refrigerant newRefrigerant = (Refrigerant)this.MemberwiseClone();
            newRefrigerant.ICondensatingTemp = ICondensatingTemp.DeepCopy();
            newRefrigerant.IEvaporatingTemp = IEvaporatingTemp.DeepCopy();
            newRefrigerant.ISuperCoolTemp = ISuperCoolTemp.DeepCopy();
            newRefrigerant.ISuperHeatTemp = ISuperHeatTemp.DeepCopy();
            return newRefrigerant;
        }
    }
}
