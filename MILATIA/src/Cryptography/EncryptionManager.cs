using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MILATIA.Cryptography
    {
    /// <summary>
    /// Class for encrypting and decrypting strings and streams
    /// </summary>
    public class EncryptionManager : DisposableBase
        {
        #region Private Fields

        /// <summary>
        /// The name of the encryption algorithm
        /// </summary>
        private string encryptionAlgorithmName;

        /// <summary>
        /// The encryption password to use for encrypting and decrypting strings
        /// </summary>
        private string encryptionPassword;

        /// <summary>
        /// The encryption salt to use for encrypting and decrypting strings
        /// </summary>
        private string encryptionSalt;

        /// <summary>
        /// The encryption algorithm to use for encrypting and decrypting strings
        /// </summary>
        private SymmetricAlgorithm encryptionAlgorithm;

        #endregion

        #region Public Ctor
        /// <summary>
        /// Constructor that initializes the encryption manager
        /// </summary>
        /// <param name="encryptionAlgorithm">The algorithm to use for encryption</param>
        /// <param name="encryptionPassword">The password to use for encryptings string</param>
        /// <param name="encryptionSalt">The salt to use for encrypting strings</param>
        public EncryptionManager(string encryptionAlgorithm, string encryptionPassword, string encryptionSalt)
            {
            encryptionAlgorithmName = encryptionAlgorithm;
            this.encryptionAlgorithm = SymmetricAlgorithm.Create(encryptionAlgorithmName);

            this.encryptionAlgorithm.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

            this.encryptionPassword = encryptionPassword;
            this.encryptionSalt = encryptionSalt;
            }

        #endregion

        #region Public Encryption Methods

        /// <summary>
        /// Decrypts a streams
        /// </summary>
        /// <param name="inStream">The input stream</param>
        /// <param name="outStream">The output stream</param>
        public void Decrypt(Stream inStream, Stream outStream)
            {
            Decrypt(inStream, outStream, encryptionPassword, encryptionSalt);
            }

        /// <summary>
        /// Decrypts a streams
        /// </summary>
        /// <param name="inStream">The input stream</param>
        /// <param name="outStream">The output stream</param>
        /// <param name="encryptionSalt">The salt to use for decryption</param>
        public void Decrypt(Stream inStream, Stream outStream, string encryptionSalt)
            {
            Decrypt(inStream, outStream, encryptionPassword, encryptionSalt);
            }

        /// <summary>
        /// Decrypts a streamsstring
        /// </summary>
        /// <param name="inStream">The input stream</param>
        /// <param name="outStream">The output stream</param>
        /// <param name="encryptionPassword">The password to use for decryption</param>
        /// <param name="encryptionSalt">The salt to use for decryption</param>
        public void Decrypt(Stream inStream, Stream outStream, string encryptionPassword, string encryptionSalt)
            {
            using(var decryptor = CreateDecryptor(encryptionPassword, encryptionSalt))
                {
                inStream.Position = 0;
                using (var cryptoStreamInstance = new CryptoStream(inStream, decryptor, CryptoStreamMode.Read))
                    {
                    cryptoStreamInstance.CopyTo(outStream);
                    outStream.Position = 0;
                    }
                }
            }

        /// <summary>
        /// Decrypts a string cipher
        /// </summary>
        /// <param name="cipherString">The input string to decrypt</param>
        /// <returns>Returns decrypted string</returns>
        public string Decrypt(string cipherString)
            {
            return Decrypt(cipherString, encryptionPassword, encryptionSalt);
            }

        /// <summary>
        /// Decrypts a string cipher
        /// </summary>
        /// <param name="cipherString">The input string to decrypt</param>
        /// <param name="encryptionSalt">The salt to use for decryption</param>
        /// <returns>Returns decrypted string</returns>
        public string Decrypt(string cipherString, string encryptionSalt)
            {
            return Decrypt(cipherString, encryptionPassword, encryptionSalt);
            }

        /// <summary>
        /// Decrypts a string cipher
        /// </summary>
        /// <param name="cipherString">The input string to decrypt</param>
        /// <param name="encryptionPassword">The password to use for decryption</param>
        /// <param name="encryptionSalt">The salt to use for decryption</param>
        /// <returns>Returns decrypted string</returns>
        public string Decrypt(string cipherString, string encryptionPassword, string encryptionSalt)
            {
            byte[] decryptedString = null;

            using (ICryptoTransform decryptor = CreateDecryptor(encryptionPassword, encryptionSalt))
                {
                byte[] cipherTextBytes = Convert.FromBase64String(cipherString);
                decryptedString = decryptor.TransformFinalBlock(cipherTextBytes, 0, cipherTextBytes.Length);
                }

            return Encoding.UTF8.GetString(decryptedString);
            }

        /// <summary>
        /// Encrypts a streams
        /// </summary>
        /// <param name="inStream">The input stream</param>
        /// <param name="outStream">The output stream</param>
        public void Encrypt(Stream inStream, Stream outStream)
            {
            Encrypt(inStream, outStream, encryptionPassword, encryptionSalt);
            }

        /// <summary>
        /// Encrypts a streams
        /// </summary>
        /// <param name="inStream">The input stream</param>
        /// <param name="outStream">The output stream</param>
        /// <param name="encryptionSalt">The salt to use for encryption</param>
        public void Encrypt(Stream inStream, Stream outStream, string encryptionSalt)
            {
            Encrypt(inStream, outStream, encryptionPassword, encryptionSalt);
            }

        /// <summary>
        /// Encrypts a streams
        /// </summary>
        /// <param name="inStream">The input stream</param>
        /// <param name="outStream">The output stream</param>
        /// <param name="encryptionPassword">The password to use for encryption</param>
        /// <param name="encryptionSalt">The salt to use for encryption</param>
        public void Encrypt(Stream inStream, Stream outStream, string encryptionPassword, string encryptionSalt)
            {
            using(var encryptor = CreateEncryptor(encryptionPassword, encryptionSalt))
                {
                inStream.Position = 0;
                var cryptoOutStream = new CryptoStream(outStream, encryptor, CryptoStreamMode.Write, true);

                using (cryptoOutStream)
                    {
                    inStream.CopyTo(cryptoOutStream);
                    cryptoOutStream.FlushFinalBlock();
                    }
                }
            }

        /// <summary>
        /// Encrypts a string
        /// </summary>
        /// <param name="toEncrypt">The string to encrypt</param>
        /// <returns>Returns encrypted string</returns>
        public string Encrypt(string toEncrypt)
            {
            return Encrypt(toEncrypt, encryptionPassword, encryptionSalt);
            }

        /// <summary>
        /// Encrypts a string
        /// </summary>
        /// <param name="toEncrypt">The string to encrypt</param>
        /// <param name="encryptionSalt">The salt to use for encryption</param>
        /// <returns>Returns encrypted string</returns>
        public string Encrypt(string toEncrypt, string encryptionSalt)
            {
            return Encrypt(toEncrypt, encryptionPassword, encryptionSalt);
            }

        /// <summary>
        /// Encrypts a string
        /// </summary>
        /// <param name="toEncrypt">The string to encrypt</param>
        /// <param name="encryptionPassword">The password to use for encryption</param>
        /// <param name="encryptionSalt">The salt to use for encryption</param>
        /// <returns>Returns encrypted string</returns>
        public string Encrypt(string toEncrypt, string encryptionPassword, string encryptionSalt)
            {
            byte[] encrypted = null;

            using (ICryptoTransform encryptor = CreateEncryptor(encryptionPassword, encryptionSalt))
                {
                byte[] plainTextBytes = Encoding.UTF8.GetBytes(toEncrypt);
                encrypted = encryptor.TransformFinalBlock(plainTextBytes, 0, plainTextBytes.Length);
                }

            return Convert.ToBase64String(encrypted, 0, encrypted.Length);
            }

        #endregion

        #region Public methods

        /// <summary>
        /// Resets the internal encryption algorithm state so that it can be reused.
        /// </summary>
        public void ResetAlgorithm()
            {
            encryptionAlgorithm.Clear();
            encryptionAlgorithm.Dispose();
            encryptionAlgorithm = SymmetricAlgorithm.Create(encryptionAlgorithmName);
            }

        /// <summary>
        /// Creates the decryptor.
        /// </summary>
        /// <returns>Returns encryption decryptor.</returns>
        public ICryptoTransform CreateDecryptor()
            {
            return CreateDecryptor(encryptionPassword, encryptionSalt);
            }

        /// <summary>
        /// Creates the decryptor.
        /// </summary>
        /// <param name="encryptionSalt">The salt to use for the decryption</param>
        /// <returns>Returns encryption decryptor.</returns>
        public ICryptoTransform CreateDecryptor(string encryptionSalt)
            {
            return CreateDecryptor(encryptionPassword, encryptionSalt);
            }

        /// <summary>
        /// Creates the decryptor.
        /// </summary>
        /// <param name="encryptionPassword">The password to use for the decryption</param>
        /// <param name="encryptionSalt">The salt to use for the decryption</param>
        /// <returns>Returns encryption decryptor.</returns>
        public ICryptoTransform CreateDecryptor(string encryptionPassword, string encryptionSalt)
            {
            ICryptoTransform cryptTransform = null;

            using (var rfc2898DerivedBytes = new Rfc2898DeriveBytes(encryptionPassword, Encoding.ASCII.GetBytes(encryptionSalt)))
                cryptTransform = encryptionAlgorithm.CreateDecryptor(rfc2898DerivedBytes.GetBytes(encryptionAlgorithm.KeySize / 8),
                    rfc2898DerivedBytes.GetBytes(encryptionAlgorithm.BlockSize / 8));

            return cryptTransform;
            }

        /// <summary>
        /// Creates the encryptor.
        /// </summary>
        /// <returns>Returns encryption encryptor.</returns>
        public ICryptoTransform CreateEncryptor()
            {
            return CreateEncryptor(encryptionPassword, encryptionSalt);
            }

        /// <summary>
        /// Creates the encryptor.
        /// </summary>
        /// <param name="encryptionSalt">The salt to use for the encryption</param>
        /// <returns>Returns encryption encryptor.</returns>
        public ICryptoTransform CreateEncryptor(string encryptionSalt)
            {
            return CreateEncryptor(encryptionPassword, encryptionSalt);
            }

        /// <summary>
        /// Creates the encryptor.
        /// </summary>
        /// <param name="encryptionPassword">The password to use for the encryption</param>
        /// <param name="encryptionSalt">The salt to use for the encryption</param>
        /// <returns>Returns encryption encryptor.</returns>
        public ICryptoTransform CreateEncryptor(string encryptionPassword, string encryptionSalt)
            {
            ICryptoTransform cryptTransform = null;

            using (var rfc2898DerivedBytes = new Rfc2898DeriveBytes(encryptionPassword, Encoding.ASCII.GetBytes(encryptionSalt)))
                cryptTransform = encryptionAlgorithm.CreateEncryptor(rfc2898DerivedBytes.GetBytes(encryptionAlgorithm.KeySize / 8),
                    rfc2898DerivedBytes.GetBytes(encryptionAlgorithm.BlockSize / 8));

            return cryptTransform;
            }

        #endregion

        #region DisposableBase implementation
        /// <summary>
        /// When overridden in a derived class, overrides the default behavior of DisposableBase.Dispose(Boolean) to perform application-defined tasks associated with freeing, releasing, or resetting objects.
        /// </summary>
        /// <param name="disposing">Must be set to true if the instance is being disposed by a call to Dispose(). Must be set to false if the instance is being disposed by the finalizer during garbage collection.</param>
        protected override void Dispose(bool disposing)
            {
            if (disposing)
                {
                encryptionAlgorithm.Clear();
                encryptionAlgorithm.Dispose();
                encryptionAlgorithm = null;
                }
            }

        #endregion
        }
    }
