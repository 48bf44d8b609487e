// Stand-in for the TM.Protect protection library's StringCipher: a plain AES string cipher whose key
// is derived from the pass phrase.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace TM.Protect.ProtectAPI.Crypton
{
    public static class StringCipher
    {
        private const int SaltSize = 16;
        private const int Iterations = 1000;

        /// <summary>
        /// AES-encrypts the text with a key of keySize bits derived from the pass phrase; the result
        /// is Base64 of salt, IV and cipher text. Null or empty text is returned as it is.
        /// </summary>
        public static string Encrypt(string plainText, string passPhrase, int keySize = 256)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return plainText;
            }

            var salt = new byte[SaltSize];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            using (var aes = CreateAes(passPhrase, salt, keySize))
            using (var encryptor = aes.CreateEncryptor())
            {
                var plainBytes = Encoding.UTF8.GetBytes(plainText);
                var cipherBytes = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
                return Convert.ToBase64String(salt.Concat(aes.IV).Concat(cipherBytes).ToArray());
            }
        }

        /// <summary>
        /// The text that Encrypt gave with the same pass phrase and key size.
        /// </summary>
        public static string Decrypt(string cipherText, string passPhrase, int keySize = 256)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return cipherText;
            }

            var all = Convert.FromBase64String(cipherText);
            var salt = all.Take(SaltSize).ToArray();
            using (var aes = CreateAes(passPhrase, salt, keySize))
            {
                aes.IV = all.Skip(SaltSize).Take(aes.BlockSize / 8).ToArray();
                var cipherBytes = all.Skip(SaltSize + aes.BlockSize / 8).ToArray();
                using (var decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length));
                }
            }
        }

        private static Aes CreateAes(string passPhrase, byte[] salt, int keySize)
        {
            var aes = Aes.Create();
            aes.KeySize = keySize;
            using (var derive = new Rfc2898DeriveBytes(passPhrase, salt, Iterations))
            {
                aes.Key = derive.GetBytes(keySize / 8);
            }

            aes.GenerateIV();
            return aes;
        }
    }
}
