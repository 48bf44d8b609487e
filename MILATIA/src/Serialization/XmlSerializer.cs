/*
 * Reads and writes objects as indented XML over byte arrays, files, streams and strings. Zip
 * variants run the same XML through a raw DeflateStream. The byte-array and file methods delegate
 * to the Stream methods, while the string methods build their own reader or writer. When
 * extraTypes has entries, the framework serializer comes from SerializerCache through
 * GetCachedSerializer; otherwise a new one is built from the type alone. Deserializers build from
 * typeof(T) and serializers from the runtime type of the data. The class shares its name with
 * System.Xml.Serialization.XmlSerializer, so that type is always written out in full.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace MILATIA.Serialization
{
    public static class XmlSerializer
    {
        #region Deserialize

        public static T DeserializeFromByteArray<T>(byte[] serializedData, Type[] extraTypes = null)
        {
            using (var serializedStream = new MemoryStream(serializedData))
            {
                return DeserializeFromStream<T>(serializedStream, extraTypes);
            }
        }

        public static T DeserializeFromFile<T>(string filename, Type[] extraTypes = null)
        {
            using (var serializedStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                return DeserializeFromStream<T>(serializedStream, extraTypes);
            }
        }

        /// <summary>
        /// XmlReader.Create leaves the input open by default, so disposing the reader here does not
        /// close the caller's stream.
        /// </summary>
        public static T DeserializeFromStream<T>(Stream serializedStream, Type[] extraTypes = null)
        {
            var xmlReaderSettings = new XmlReaderSettings();

            System.Xml.Serialization.XmlSerializer xmlSerializer = null;
            // An empty extraTypes array takes the same path as null.
            if (extraTypes != null && extraTypes.Length > 0)
            {
                xmlSerializer = GetCachedSerializer(typeof (T), extraTypes);
            }
            else
            {
                // The framework reuses generated code for the single-Type constructor, so building
                // a fresh instance on each call does not need the cache.
                xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof (T));
            }

            try
            {
                using (var xmlReader = XmlReader.Create(serializedStream, xmlReaderSettings))
                {
                    return (T) xmlSerializer.Deserialize(xmlReader);
                }
            }
            finally
            {
                xmlSerializer = null;
                xmlReaderSettings = null;
            }
        }

        public static T DeserializeFromString<T>(string serializedData, Type[] extraTypes = null)
        {
            var xmlReaderSettings = new XmlReaderSettings();

            System.Xml.Serialization.XmlSerializer xmlSerializer = null;
            if (extraTypes != null && extraTypes.Length > 0)
            {
                xmlSerializer = GetCachedSerializer(typeof (T), extraTypes);
            }
            else
            {
                xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof (T));
            }

            try
            {
                using (var xmlReader = XmlReader.Create(new StringReader(serializedData), xmlReaderSettings))
                {
                    return (T) xmlSerializer.Deserialize(xmlReader);
                }
            }
            finally
            {
                xmlSerializer = null;
                xmlReaderSettings = null;
            }
        }

        #endregion

        #region Serialize

        public static byte[] SerializeToByteArray(object serializableData, Type[] extraTypes = null)
        {
            using (var destinationStream = new MemoryStream())
            {
                SerializeToStream(destinationStream, serializableData, extraTypes);

                return destinationStream.ToArray();
            }
        }

        public static void SerializeToFile(string filename, object serializableData, Type[] extraTypes = null)
        {
            using (var destinationStream = new FileStream(filename, FileMode.Create))
            {
                SerializeToStream(destinationStream, serializableData, extraTypes);
            }
        }

        public static void SerializeToStream(Stream destinationStream, object serializableData, Type[] extraTypes = null)
        {
            var xmlWriterSettings = new XmlWriterSettings();

            System.Xml.Serialization.XmlSerializer xmlSerializer = null;
            if (extraTypes != null && extraTypes.Length > 0)
            {
                // Built from the runtime type, so a null serializableData throws
                // NullReferenceException before anything is written.
                xmlSerializer = GetCachedSerializer(serializableData.GetType(), extraTypes);
            }
            else
            {
                xmlSerializer = new System.Xml.Serialization.XmlSerializer(serializableData.GetType());
            }

            try
            {
                xmlWriterSettings.Indent = true;
                // XmlWriter.Create leaves the output stream open by default, which lets
                // SerializeToByteArray call ToArray after this method returns.
                using (var xmlWriter = XmlWriter.Create(destinationStream, xmlWriterSettings))
                {
                    xmlSerializer.Serialize(xmlWriter, serializableData);

                    xmlWriter.Flush();
                }
            }
            finally
            {
                xmlSerializer = null;
                xmlWriterSettings = null;
            }
        }

        public static string SerializeToString(object serializableData, Type[] extraTypes = null)
        {
            var schema = new UTF8StringWriter();
            var xmlWriterSettings = new XmlWriterSettings();

            System.Xml.Serialization.XmlSerializer xmlSerializer = null;
            if (extraTypes != null && extraTypes.Length > 0)
            {
                xmlSerializer = GetCachedSerializer(serializableData.GetType(), extraTypes);
            }
            else
            {
                xmlSerializer = new System.Xml.Serialization.XmlSerializer(serializableData.GetType());
            }

            try
            {
                xmlWriterSettings.Indent = true;
                using (var xmlWriter = XmlWriter.Create(schema, xmlWriterSettings))
                {
                    xmlSerializer.Serialize(xmlWriter, serializableData);

                    // Flush writes any buffered output into the StringWriter; without it, ToString
                    // could return partial XML.
                    xmlWriter.Flush();

                    return schema.ToString();
                }
            }
            finally
            {
                xmlSerializer = null;
                xmlWriterSettings = null;
            }
        }

        #endregion

        #region ZipDeserialize

        public static T ZipDeserializeFromByteArray<T>(byte[] serializedData, Type[] extraTypes = null)
        {
            using (var serializedStream = new MemoryStream(serializedData))
            {
                return ZipDeserializeFromStream<T>(serializedStream, extraTypes);
            }
        }

        public static T ZipDeserializeFromFile<T>(string filename, Type[] extraTypes = null)
        {
            using (var serializedStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                return ZipDeserializeFromStream<T>(serializedStream, extraTypes);
            }
        }

        public static T ZipDeserializeFromStream<T>(Stream serializedStream, Type[] extraTypes = null)
        {
            // leaveOpen is true, so the caller's stream survives disposal of the DeflateStream.
            using (var zipDeflateStream = new DeflateStream(serializedStream, CompressionMode.Decompress, true))
            {
                return DeserializeFromStream<T>(zipDeflateStream, extraTypes);
            }
        }

        #endregion

        #region ZipSerialize

        public static byte[] ZipSerializeToByteArray(object serializableData, Type[] extraTypes = null)
        {
            using (var destinationStream = new MemoryStream())
            {
                ZipSerializeToStream(destinationStream, serializableData, extraTypes);

                // ToArray runs after the DeflateStream inside ZipSerializeToStream has been
                // disposed and has written its final block.
                return destinationStream.ToArray();
            }
        }

        public static void ZipSerializeToFile(string filename, object serializableData, Type[] extraTypes = null)
        {
            using (var destinationStream = new FileStream(filename, FileMode.Create))
            {
                ZipSerializeToStream(destinationStream, serializableData, extraTypes);
            }
        }

        public static void ZipSerializeToStream(Stream destinationStream, object serializableData,
            Type[] extraTypes = null)
        {
            using (var zipDeflateStream = new DeflateStream(destinationStream, CompressionMode.Compress, true))
            {
                SerializeToStream(zipDeflateStream, serializableData, extraTypes);
            }
        }

        /// <summary>
        /// Holds serializers built with extra types, because the XmlSerializer(Type, Type[])
        /// constructor generates a new assembly on each call instead of reusing one.
        /// </summary>
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, System.Xml.Serialization.XmlSerializer> SerializerCache =
            new System.Collections.Concurrent.ConcurrentDictionary<string, System.Xml.Serialization.XmlSerializer>();

        private static System.Xml.Serialization.XmlSerializer GetCachedSerializer(Type type, Type[] extraTypes)
        {
            // Key example: a type Foo with extras [Bar, null] gives "Foo's name|Bar's name|",
            // where a null entry adds an empty segment. The same extras in a different order give
            // a different key and a separate serializer.
            var key = type.AssemblyQualifiedName + "|" +
                      string.Join("|", Array.ConvertAll(extraTypes, t => t == null ? string.Empty : t.AssemblyQualifiedName));
            // Under a race GetOrAdd may run the factory more than once, but only one serializer is
            // stored and returned for a key.
            return SerializerCache.GetOrAdd(key, k => new System.Xml.Serialization.XmlSerializer(type, extraTypes));
        }

        /// <summary>
        /// StringWriter reports UTF-16 by default; overriding Encoding makes XmlWriter write
        /// encoding="utf-8" in the declaration, while the result is still an ordinary .NET string.
        /// </summary>
        private class UTF8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }

        #endregion
    }
}
