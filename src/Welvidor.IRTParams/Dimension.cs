/*
 * Holds a width, height and depth as three Length parameters, all starting at 0 mm, under one
 * label Text. DeepCopy replaces the clone's Text, its ValueUnit and all three lengths, so the copy
 * shares none of them with the source.
 */
namespace Welvidor.IRTParams
{
    using System.Runtime.Serialization;
    using System;

    [Serializable]
    [DataContract]
    public class Dimension : IRTParam<decimal>, ICopyable<Dimension>
    {
        [DataMember]
        public Length Width { get; set; }
        [DataMember]
        public Length Height { get; set; }
        [DataMember]
        public Length Depth { get; set; }

        public Dimension(Text text)
        {
            // The implicit base constructor has already set a blank Text; the given one replaces
            // it.
            Text = text;
            Width = new Length(0M, LengthUnits.mm, new Text(""));
            Height = new Length(0M, LengthUnits.mm, new Text(""));
            Depth = new Length(0M, LengthUnits.mm, new Text(""));

        }

        public Dimension DeepCopy()
        {
            Dimension dim = (Dimension)this.MemberwiseClone();

            dim.Text = Text.DeepCopy();
            dim.ValueUnit = ValueUnit.DeepCopy();
            dim.Depth = Depth.DeepCopy();
            dim.Height = Height.DeepCopy();
            dim.Width = Width.DeepCopy();
            return dim;
        }
    }
}
