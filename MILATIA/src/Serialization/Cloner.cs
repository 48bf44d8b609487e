/*
 * Makes deep copies by writing an object to a MemoryStream and reading it back. It uses either
 * BinaryFormatter, which needs the whole graph to be serializable, or XmlSerializer, which copies
 * only what XML serialization carries.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace MILATIA.Serialization
{
    public static class Cloner
    {
        public static T Clone<T>(T originalObject)
        {
            var bf = new BinaryFormatter();

            using (var ms = new MemoryStream())
            {
                bf.Serialize(ms, originalObject);
                ms.Flush();
                // Rewinds the stream; without this, Deserialize would start reading at the end of
                // the written data.
                ms.Position = 0;

                return (T) bf.Deserialize(ms);
            }
        }

        public static T XmlClone<T>(T originalObject)
        {
            // The serializer is built from the runtime type, so a derived object is cloned as
            // itself, and a null argument throws here.
            var xs = new System.Xml.Serialization.XmlSerializer(originalObject.GetType());

            using (var ms = new MemoryStream())
            {
                xs.Serialize(ms, originalObject);
                ms.Flush();
                ms.Position = 0;

                return (T) xs.Deserialize(ms);
            }
        }
    }
}
