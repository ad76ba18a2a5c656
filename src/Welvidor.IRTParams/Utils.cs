/*
 * Copies an object graph by serializing it to memory with BinaryFormatter and reading it back, so
 * the result shares no objects with the input.
 */
namespace Welvidor.IRTParams
{
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;

    public static class Utils
    {
        // deep copy through serialization: the parameter classes are [Serializable]
        public static T DeepClone<T>(T obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, obj);
                // Rewinds to the start, because Serialize leaves the position at the end of the
                // data.
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
