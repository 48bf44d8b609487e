// Stand-in for the TM.Protect protection library's ProtectionService: hands on to the Windows data
// protection API (System.Security.Cryptography.ProtectedData).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TM.Protect.ProtectAPI
{
    public static class ProtectionService
    {
        /// <summary>
        /// Protects the text and returns it as Base64; null or empty text is returned as it is.
        /// </summary>
        public static string EncryptInMemoryData(string data, byte[] optionalEntropy = null, DataProtectionScope scope = DataProtectionScope.CurrentUser)
        {
            if (string.IsNullOrEmpty(data))
            {
                return data;
            }

            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(data), optionalEntropy, scope));
        }

        /// <summary>
        /// The text protected by EncryptInMemoryData; null or empty text, and text that is not
        /// protected (callers also hand in plain passwords, e.g. a typed proxy password), is
        /// returned as it is.
        /// </summary>
        public static string DecryptInMemoryData(string data, byte[] optionalEntropy = null, DataProtectionScope scope = DataProtectionScope.CurrentUser)
        {
            if (string.IsNullOrEmpty(data))
            {
                return data;
            }

            try
            {
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(data), optionalEntropy, scope));
            }
            catch (Exception exception) when (exception is FormatException || exception is CryptographicException)
            {
                return data;
            }
        }

        /// <summary>
        /// Writes the protected text to the file.
        /// </summary>
        public static void EncryptDataInFile(string data, string path, DataProtectionScope scope = DataProtectionScope.CurrentUser)
        {
            File.WriteAllBytes(path, ProtectedData.Protect(Encoding.UTF8.GetBytes(data ?? string.Empty), null, scope));
        }

        /// <summary>
        /// The text that EncryptDataInFile wrote to the file.
        /// </summary>
        public static string DecryptDataFromFile(string path, DataProtectionScope scope = DataProtectionScope.CurrentUser)
        {
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(File.ReadAllBytes(path), null, scope));
        }
    }
}
