/*
 * Round-trip tests for XmlSerializer, BinarySerializer and Cloner. Sample builds an Item whose
 * name mixes a non-ASCII letter with XML markup characters. Same checks that this name and the
 * array survive each form: string, byte array, zipped bytes, file, zipped file and zipped stream.
 */
using System;
using System.IO;
using MILATIA.Serialization;
using Xunit;

namespace MILATIA.Tests
{
    public class SerializationTests
    {
        [Serializable]
        public class Item
        {
            public string Name { get; set; }
            public int[] Values { get; set; }
            public object Extra { get; set; }
        }

        [Serializable]
        public class Part
        {
            public string Code { get; set; }
        }

        static Item Sample() => new Item { Name = "Öl & <Filter>", Values = new[] { 1, 2, 3 } };

        static void Same(Item item)
        {
            Assert.Equal("Öl & <Filter>", item.Name);
            Assert.Equal(new[] { 1, 2, 3 }, item.Values);
        }

        [Fact]
        public void XmlSerializerRoundTripsThroughEveryForm()
        {
            var file = Path.GetTempFileName();
            try
            {
                var withPart = new Item { Name = "x", Extra = new Part { Code = "P1" } };
                // Extra is declared as object, so Part must be passed as a known type when writing
                // and when reading; the next assertion shows that serializing without it throws.
                var xml = XmlSerializer.SerializeToString(withPart, new[] { typeof(Part) });
                Assert.Equal("P1", ((Part)XmlSerializer.DeserializeFromString<Item>(xml, new[] { typeof(Part) }).Extra).Code);
                Assert.Throws<InvalidOperationException>(() => XmlSerializer.SerializeToString(withPart));

                Same(XmlSerializer.DeserializeFromString<Item>(XmlSerializer.SerializeToString(Sample())));
                Same(XmlSerializer.DeserializeFromByteArray<Item>(XmlSerializer.SerializeToByteArray(Sample())));
                Same(XmlSerializer.ZipDeserializeFromByteArray<Item>(XmlSerializer.ZipSerializeToByteArray(Sample())));
                // The same temp file is overwritten by each file form, first plain and then
                // zipped.
                XmlSerializer.SerializeToFile(file, Sample());
                Same(XmlSerializer.DeserializeFromFile<Item>(file));
                XmlSerializer.ZipSerializeToFile(file, Sample());
                Same(XmlSerializer.ZipDeserializeFromFile<Item>(file));
                var stream = new MemoryStream();
                XmlSerializer.ZipSerializeToStream(stream, Sample());
                // Writing leaves the position at the end, so reading has to start again from the
                // beginning.
                stream.Position = 0;
                Same(XmlSerializer.ZipDeserializeFromStream<Item>(stream));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void BinarySerializerAndClonerRoundTrip()
        {
            var file = Path.GetTempFileName();
            try
            {
                Same(BinarySerializer.DeserializeFromByteArray<Item>(BinarySerializer.SerializeToByteArray(Sample())));
                Same(BinarySerializer.ZipDeserializeFromByteArray<Item>(BinarySerializer.ZipSerializeToByteArray(Sample())));
                BinarySerializer.ZipSerializeToFile(file, Sample());
                Same(BinarySerializer.ZipDeserializeFromFile<Item>(file));
                // The string conversion must round-trip a non-ASCII character.
                Assert.Equal("text ä", BinarySerializer.ConvertByteArrayToString(BinarySerializer.ConvertStringToByteArray("text ä")));

                var original = Sample();
                var clone = Cloner.Clone(original);
                var xmlClone = Cloner.XmlClone(original);
                // Clone must give a new Item, and XmlClone must give a new Values array rather
                // than the original's.
                Assert.NotSame(original, clone);
                Assert.NotSame(original.Values, xmlClone.Values);
                Same(clone);
                Same(xmlClone);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
