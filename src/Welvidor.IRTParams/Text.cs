/*
 * Label holding a text id, a default string and an alignment, all serialized as data members.
 * ToString throws, so callers read the string through GetDefString; string concatenation or
 * interpolation of a Text also calls ToString and would throw.
 */
namespace Welvidor.IRTParams
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class Text : ICopyable<Text>
    {
        [DataMember]
        public int Align;
        [DataMember]
        internal string TextID;
        [DataMember]
        internal string DefaultText;

        /// <summary>
        /// Constructor
        /// </summary>
        public Text()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Text(string id, string text)
            : this(text)
        {
            // Runs after the chained constructor has set TextID to empty, so the given id replaces
            // it.
            TextID = id;
        }


        internal Text(string text)
        {
            DefaultText = text;
            TextID = string.Empty;
        }

        /// <summary>
        /// Error!!!! not allowed in distributed app......
        /// </summary>
        public override string ToString()
        {
            throw new InvalidOperationException();
        }

        public Text DeepCopy()
        {
            // Strings are immutable, so copying their references is enough for an independent
            // copy.
            return new Text
            {
                Align = Align,
                DefaultText = DefaultText,
                TextID = TextID
            };
        }

        internal string GetDefString()
        {
            return DefaultText;
        }
    }
}
