/*
 * Checks that CryptographyUti's static calls taking a key and its instance calls using the Key
 * property give the same ciphertext. Both round-trip text that mixes non-ASCII and ASCII
 * characters, and a different key does not give the plaintext back.
 */
using Xunit;

namespace BrideDex.Utility.Tests
{
    public class CryptographyUtiTests
    {
        [Fact]
        public void StaticAndKeyedCallsRoundTripAlike()
        {
            CryptographyUti crypto = new CryptographyUti();
            crypto.Key = "key-1";
            string encrypted = CryptographyUti.Encrypt("密码 secret", "key-1");
            Assert.NotEqual("密码 secret", encrypted);
            Assert.Equal(encrypted, crypto.Encrypt("密码 secret"));
            Assert.Equal("密码 secret", crypto.Decrypt(encrypted));
            Assert.Equal("密码 secret", CryptographyUti.Decrypt(encrypted, "key-1"));
        }

        [Fact]
        public void AnotherKeyDoesNotGiveTheTextBack()
        {
            string encrypted = CryptographyUti.Encrypt("密码 secret", "key-1");
            string decrypted = null;
            // A wrong key may either throw CryptographicException or return other text; the test
            // accepts both, as long as the plaintext does not come back.
            try
            {
                decrypted = CryptographyUti.Decrypt(encrypted, "key-2");
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
            }
            Assert.NotEqual("密码 secret", decrypted);
        }
    }
}
