/*
 * Encrypts strings into uppercase hex text and decrypts them back with a Rijndael cipher whose
 * 256-bit key and block both come from one shared key string. EncryptString and DecryptString each
 * build a fresh RijndaelManaged, get key and IV through GetKeyByKeyString, and move bytes one at a
 * time through a CryptoStream. Plain text is UTF-16 on both sides, so the two methods must stay
 * paired.
 */
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MILATIA.Cryptography
    {
    public class Rijndael
        {
        /// <summary>
        /// A 256-bit block needs a 32-byte IV, which GetIVByKeyString supplies.
        /// </summary>
        private static int blockSize = 256;
        private static string enc = "ENCRYPTION_KEY_PLACEHOLDER";
        private static int keySize = 256;

        public static string DecryptString(string strInputString)
            {
            try
                {
                byte[] keyBytes = GetKeyByKeyString(enc);
                byte[] iVBytes = GetIVByKeyString(enc);
                var algo = new RijndaelManaged();
                algo.BlockSize = blockSize;
                algo.KeySize = keySize;

                var inStream = new MemoryStream();
                // Each pair of hex digits becomes one byte; an odd-length input makes Substring
                // throw, and the catch turns that into null.
                for (int i = 0; i < strInputString.Length; i += 2)
                    inStream.WriteByte(byte.Parse(strInputString.Substring(i, 2), NumberStyles.AllowHexSpecifier));
                inStream.Position = 0;

                var rijndaelOutStream = new MemoryStream();
                // Empty input skips decryption and yields an empty string.
                if (inStream.Length > 0)
                    using (var encStream = new CryptoStream(inStream, algo.CreateDecryptor(keyBytes, iVBytes), CryptoStreamMode.Read))
                        {
                        var nextData = 0;
                        while ((nextData = encStream.ReadByte()) != -1)
                            rijndaelOutStream.WriteByte((byte)nextData);
                        }

                rijndaelOutStream.Close();
                byte[] decresult = rijndaelOutStream.ToArray();

                // The Unicode encoding here must match the one EncryptString uses.
                return Encoding.Unicode.GetString(decresult);
                }
            catch
                {
                // Bad hex, a wrong key or bad padding all give null instead of an exception.
                return null;
                }
            }

        public static string EncryptString(string strInputString)
            {
            byte[] keyBytes = GetKeyByKeyString(enc);
            byte[] iVBytes = GetIVByKeyString(enc);
            var outputStringBuilder = new StringBuilder();
            var algo = new RijndaelManaged();
            algo.BlockSize = blockSize;
            algo.KeySize = keySize;

            var inStream = new MemoryStream(Encoding.Unicode.GetBytes(strInputString));

            var outputStream = new MemoryStream();
            var encStream = new CryptoStream(outputStream, algo.CreateEncryptor(keyBytes, iVBytes), CryptoStreamMode.Write);
            var nextData = 0;
            while ((nextData = inStream.ReadByte()) != -1)
                encStream.WriteByte((byte)nextData);
            // Closing flushes the final padded block into outputStream; ToArray below still works
            // on the closed MemoryStream.
            encStream.Close();
            inStream.Close();

            // Each byte becomes two uppercase hex digits, so 10 becomes "0A".
            foreach (byte nextByte in outputStream.ToArray())
                outputStringBuilder.Append(nextByte.ToString("X2"));
            return outputStringBuilder.ToString();
            }

        private static byte[] GetIVByKeyString(string strKeyString)
            {
            // The IV is built from the same key string, so it equals the key bytes.
            return GetKeyByKeyString(strKeyString);
            }

        private static byte[] GetKeyByKeyString(string strKeyString)
            {
            // Divides by 16, not 8, because UTF-16 uses two bytes per char: 256 / 16 = 16 chars,
            // which gives 32 bytes, or 256 bits.
            int keyStringLength = keySize / 16;
            if (strKeyString.Length > keyStringLength)
                strKeyString = strKeyString.Substring(0, keyStringLength);
            // A 10-char string gets six '#' added to reach 16.
            if (strKeyString.Length < keyStringLength)
                strKeyString = strKeyString.PadRight(keyStringLength, '#');
            return Encoding.Unicode.GetBytes(strKeyString);
            }
        }
    }
