/*
 * Exercises MILATIA.Cryptography through round trips and one fixed digest: the static Rijndael
 * string helpers, a disposable EncryptionManager for strings and streams with an optional per-call
 * salt, and the generic Hashing helper over SHA256Managed.
 */
using System.IO;
using System.Linq;
using SHA256Managed = System.Security.Cryptography.SHA256Managed;
using System.Text;
using MILATIA.Cryptography;
using Xunit;

namespace MILATIA.Tests
{
    public class CryptographyTests
    {
        [Fact]
        public void RijndaelRoundTripsAStringAndGivesNullForBadCipherText()
        {
            var cipher = Rijndael.EncryptString("Pässwort 1");
            Assert.NotEqual("Pässwort 1", cipher);
            Assert.Equal("Pässwort 1", Rijndael.DecryptString(cipher));
            // Cipher text that cannot be decrypted yields null rather than an exception.
            Assert.Null(Rijndael.DecryptString("zz"));
        }

        [Fact]
        public void EncryptionManagerRoundTripsStringsAndStreams()
        {
            using (var manager = new EncryptionManager("AES", "password", "salt-value"))
            {
                var cipher = manager.Encrypt("Grüße");
                Assert.Equal("Grüße", manager.Decrypt(cipher));
                // A salt given per call changes the cipher text, and decrypting it needs that same
                // salt.
                var salted = manager.Encrypt("Grüße", "other-salt");
                Assert.NotEqual(cipher, salted);
                Assert.Equal("Grüße", manager.Decrypt(salted, "other-salt"));

                var plain = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
                var encrypted = new MemoryStream();
                manager.Encrypt(new MemoryStream(plain), encrypted);
                var decrypted = new MemoryStream();
                // ToArray copies the whole buffer whatever the stream position, so decryption
                // reads from the first cipher byte even though writing left encrypted at its end.
                manager.Decrypt(new MemoryStream(encrypted.ToArray()), decrypted);
                Assert.Equal(plain, decrypted.ToArray());
            }
        }

        [Fact]
        public void HashingComputesSha256OfBytesAndStreams()
        {
            var abc = Encoding.ASCII.GetBytes("abc");
            // Uppercase hex of the digest of "abc" with no separators; the byte and stream
            // overloads must both give it.
            const string expected = "BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD";
            Assert.Equal(expected, Hashing<SHA256Managed>.ComputeHashAsString(abc));
            Assert.Equal(expected, Hashing<SHA256Managed>.ComputeHashAsString(new MemoryStream(abc)));
        }
    }
}
