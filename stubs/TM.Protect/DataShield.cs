// Stand-in for the TM.Protect protection library's DataShield. It neither encodes nor decodes:
// files are read and written as they are, and no hidden string or resource is revealed.
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Markup;
using System.Xml.Serialization;

namespace TM.Protect.DataShield
{
    public sealed class DataShield
    {
        private const string StaticVector = "TM.Protect stand-in static vector";

        public static DataShield Instance { get; } = new DataShield();

        private DataShield()
        {
        }

        /// <summary>
        /// The fixed pass phrase of the string cipher.
        /// </summary>
        public string GetStaticVector() => StaticVector;

        /// <summary>
        /// Reads an object from the XML file; the key is not used by the stand-in.
        /// </summary>
        public T DeserializeFile<T>(string path, string key, Type[] additionalTypes = null)
        {
            using (var stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T), additionalTypes ?? Type.EmptyTypes).Deserialize(stream);
            }
        }

        /// <summary>
        /// Writes the object to the file as XML; the key is not used by the stand-in.
        /// </summary>
        public void SerializedFile<T>(string path, string key, T instance, Type[] additionalTypes = null)
        {
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(T), additionalTypes ?? Type.EmptyTypes).Serialize(stream, instance);
            }
        }

        /// <summary>
        /// The text of the file.
        /// </summary>
        public string LoadFile(string path) => File.ReadAllText(path);

        /// <summary>
        /// The text of the bytes.
        /// </summary>
        public string GetBytes(byte[] data) => data == null ? null : Encoding.UTF8.GetString(data);

        /// <summary>
        /// The bytes of the image file.
        /// </summary>
        public byte[] ImageToByteArray(string path) => File.ReadAllBytes(path);

        /// <summary>
        /// Reads a XAML resource dictionary from the file; false when it can't be read.
        /// </summary>
        public bool LoadResourceFile(string path, out ResourceDictionary resourceDictionary)
        {
            try
            {
                using (var stream = File.OpenRead(path))
                {
                    resourceDictionary = (ResourceDictionary)XamlReader.Load(stream);
                }

                return true;
            }
            catch (Exception)
            {
                resourceDictionary = null;
                return false;
            }
        }
    }
}
