/*
 * Encrypts and decrypts strings with Triple DES in ECB mode, with the 16-byte key taken from the
 * MD5 hash of the passphrase's UTF-16 bytes. Ciphertext travels as Base64 and plaintext as UTF-16
 * (Encoding.Unicode) bytes, so both sides must use the same passphrase and encoding. The instance
 * methods forward to the static ones, using a passphrase assigned earlier through the write-only
 * Key property.
 */
namespace BrideDex.Utility{
	public class CryptographyUti{
		/// <summary>
		/// Passphrase for the instance methods; Encoding.GetBytes throws on null, so instance calls
		/// fail until Key is assigned.
		/// </summary>
		private string _key;
         
		public string Decrypt(string strEncrypted){	
            try
            {
                return CryptographyUti.Decrypt(strEncrypted, this._key);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
		}
		public static string Decrypt(string strEncrypted, string strKey){
            try
            {
                System.Security.Cryptography.TripleDESCryptoServiceProvider cryptoServiceProvider = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
                System.Security.Cryptography.MD5CryptoServiceProvider mD5CryptoServiceProvider = new System.Security.Cryptography.MD5CryptoServiceProvider();
                // MD5 always yields 16 bytes, a valid two-key Triple DES key, and the same
                // passphrase always maps to the same key.
                byte[] key = mD5CryptoServiceProvider.ComputeHash(System.Text.Encoding.Unicode.GetBytes(strKey));
                cryptoServiceProvider.Key = key;
                // ECB mode ignores the IV, so decryption needs only the key; padding stays at the
                // provider's default.
                cryptoServiceProvider.Mode = System.Security.Cryptography.CipherMode.ECB;
                // Input that is not Base64 throws FormatException here, before any decryption is
                // attempted.
                byte[] array = System.Convert.FromBase64String(strEncrypted);
                return System.Text.Encoding.Unicode.GetString(cryptoServiceProvider.CreateDecryptor().TransformFinalBlock(array, 0, array.Length));
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
		}
		public string Encrypt(string strToEncrypt)
		{
            try
            {
                return CryptographyUti.Encrypt(strToEncrypt, this._key);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
		}
		public static string Encrypt(string strToEncrypt, string strKey){
            try
            {
                System.Security.Cryptography.TripleDESCryptoServiceProvider cryptoServiceProvider = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
                System.Security.Cryptography.MD5CryptoServiceProvider mD5CryptoServiceProvider = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] key = mD5CryptoServiceProvider.ComputeHash(System.Text.Encoding.Unicode.GetBytes(strKey));
                cryptoServiceProvider.Key = key;
                cryptoServiceProvider.Mode = System.Security.Cryptography.CipherMode.ECB;
                // UTF-16 uses two bytes per character: "abc" gives 6 bytes, padded to one 8-byte
                // block, which becomes 12 Base64 characters.
                byte[] bytes = System.Text.Encoding.Unicode.GetBytes(strToEncrypt);
                return System.Convert.ToBase64String(cryptoServiceProvider.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
		}
		/// <summary>
		/// Write-only, so the passphrase can be set but never read back from the object.
		/// </summary>
		public string Key{
			set{
				this._key=value;
			}
		}
	}	
}
