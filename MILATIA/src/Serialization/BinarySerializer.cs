/*
 * Turns objects into BinaryFormatter bytes and back, over byte arrays, files or any stream. The
 * byte-array and file methods only open a stream and delegate to the Stream methods, which hold
 * the formatter call. The Zip variants wrap the caller's stream in a raw DeflateStream with
 * leaveOpen set to true, so the outer stream stays usable afterwards. Data written by a Zip
 * serializer must be read by the matching Zip deserializer. Two helpers convert text to bytes and
 * back through StreamWriter and StreamReader.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;

namespace MILATIA.Serialization
{
    public static class BinarySerializer
    {
        /// <summary>
        /// StreamReader defaults to UTF-8 and detects a byte order mark, so it reads back what
        /// ConvertStringToByteArray writes.
        /// </summary>
        public static string ConvertByteArrayToString(byte[] data)
        {
            using (TextReader tr = new StreamReader(new MemoryStream(data)))
            {
                return tr.ReadToEnd();
            }
        }

        public static byte[] ConvertStringToByteArray(string data)
        {
            var ms = new MemoryStream();
            using (TextWriter tw = new StreamWriter(ms))
            {
                tw.Write(data);
                // Pushes the writer's buffered characters into ms; without it ToArray can miss
                // some or all of the text.
                tw.Flush();

                return ms.ToArray();
            }
        }

        #region Deserialize

        public static T DeserializeFromByteArray<T>(byte[] serializedData)
        {
            using (var serializedStream = new MemoryStream(serializedData))
            {
                return DeserializeFromStream<T>(serializedStream);
            }
        }

        public static T DeserializeFromFile<T>(string filename)
        {
            using (var serializedStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                return DeserializeFromStream<T>(serializedStream);
            }
        }

        public static T DeserializeFromStream<T>(Stream serializedStream)
        {
            var binaryFormatter = new BinaryFormatter();
            try
            {
                // The cast throws InvalidCastException when the stored object is not a T.
                return (T) binaryFormatter.Deserialize(serializedStream);
            }
            finally
            {
                binaryFormatter = null;

                // Forces a full garbage collection after every call, whether deserialization
                // succeeded or threw.
                GC.Collect();
            }
        }

        #endregion

        #region Serialize

        public static byte[] SerializeToByteArray(object serializableData)
        {
            using (var destinationStream = new MemoryStream())
            {
                SerializeToStream(destinationStream, serializableData);

                return destinationStream.ToArray();
            }
        }

        public static void SerializeToFile(string filename, object serializableData)
        {
            // FileMode.Create truncates an existing file before writing.
            using (var destinationStream = new FileStream(filename, FileMode.Create))
            {
                SerializeToStream(destinationStream, serializableData);
            }
        }

        public static void SerializeToStream(Stream destinationStream, object serializableData)
        {
            var binaryFormatter = new BinaryFormatter();
            try
            {
                binaryFormatter.Serialize(destinationStream, serializableData);
                destinationStream.Flush();
            }
            finally
            {
                binaryFormatter = null;

                GC.Collect();
            }
        }

        #endregion

        #region ZipDeserialize

        public static T ZipDeserializeFromByteArray<T>(byte[] serializedData)
        {
            using (var serializedStream = new MemoryStream(serializedData))
            {
                return ZipDeserializeFromStream<T>(serializedStream);
            }
        }

        public static T ZipDeserializeFromFile<T>(string filename)
        {
            using (var serializedStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                return ZipDeserializeFromStream<T>(serializedStream);
            }
        }

        public static T ZipDeserializeFromStream<T>(Stream serializedStream)
        {
            // With leaveOpen set to true, disposing the DeflateStream leaves the caller's stream
            // open.
            using (var zipStream = new DeflateStream(serializedStream, CompressionMode.Decompress, true))
            {
                return DeserializeFromStream<T>(zipStream);
            }
        }

        #endregion

        #region ZipSerialize

        public static byte[] ZipSerializeToByteArray(object serializableData)
        {
            using (var destinationStream = new MemoryStream())
            {
                // ToArray runs after ZipSerializeToStream has disposed its DeflateStream, which is
                // when the last compressed bytes are written.
                ZipSerializeToStream(destinationStream, serializableData);

                return destinationStream.ToArray();
            }
        }

        public static void ZipSerializeToFile(string filename, object serializableData)
        {
            using (var destinationStream = new FileStream(filename, FileMode.Create))
            {
                ZipSerializeToStream(destinationStream, serializableData);
            }
        }

        public static void ZipSerializeToStream(Stream destinationStream, object serializableData)
        {
            using (var zipStream = new DeflateStream(destinationStream, CompressionMode.Compress, true))
            {
                // Disposing the DeflateStream at the end of this block writes the final compressed
                // block, so the destination holds complete data only after this method returns.
                SerializeToStream(zipStream, serializableData);
            }
        }

        #endregion
    }
}
