using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using System.IO;
using System.IO.Compression;

namespace MILATIA.Compression
{
    [System.Serializable()]
    public class Zip
    {
        /// <summary>
        /// This method create a compressed data of an input stream and write it to the given output stream.
        /// </summary>
        /// <param name="inStream"></param>
        /// <param name="outStream"></param>
        public static void Compress(Stream inStream, Stream outStream)
        {
            // Level 9 asks the deflater for the strongest, slowest compression; output is raw
            // deflate data with a zlib header, not a zip archive.
            var deflaterStream = new DeflaterOutputStream(outStream, new ICSharpCode.SharpZipLib.Zip.Compression.Deflater(9));

            byte[] data = new byte[1000];
            int read = inStream.Read(data, 0, 1000);
            while (read > 0)
            {
                deflaterStream.Write(data, 0, read);
                read = inStream.Read(data, 0, 1000);
            }
            // Finish must come before Flush, or the last compressed block and trailer stay inside
            // the deflater and the output cannot be inflated.
            deflaterStream.Finish();
            deflaterStream.Flush();

            // Rewinds so the caller can read the result at once; this means outStream must be
            // seekable.
            outStream.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// Create a compressed bytes array with the given bytes array.
        /// </summary>
        /// <param name="data">The byte array to compress.</param>
        /// <returns>Returns the compressed bytes array.</returns>
        public static byte[] Compress(byte[] data)
        {
            // A MemoryStream fits here because Compress rewinds the output, and ToArray returns
            // the whole buffer whatever the position.
            var outStream = new MemoryStream();
            Compress(new MemoryStream(data), outStream);
            return outStream.ToArray();
        }

        /// <summary>
        /// This method create a uncompressed data of an input stream and write it to the given output stream.
        /// </summary>
        /// <param name="inStream"></param>
        /// <param name="outStream"></param>
        public static void Decompress(Stream inStream, Stream outStream)
        {
            // Expects the zlib-framed data that Compress writes; raw deflate without the header
            // does not inflate here.
            var inflaterStream = new InflaterInputStream(inStream);

            byte[] data = new byte[1000];
            int read = inflaterStream.Read(data, 0, 1000);
            while (read > 0)
            {
                outStream.Write(data, 0, read);
                read = inflaterStream.Read(data, 0, 1000);
            }
            outStream.Flush();
            // Rewinds so the caller can read the result; outStream must be seekable.
            outStream.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// Create a uncompressed bytes array with the given bytes array.
        /// </summary>
        /// <param name="data">The byte array to decompress.</param>
        /// <returns>Returns the uncompressed bytes array.</returns>
        public static byte[] Decompress(byte[] data)
        {
            var outStream = new MemoryStream();
            Decompress(new MemoryStream(data), outStream);
            return outStream.ToArray();
        }
    }
}
