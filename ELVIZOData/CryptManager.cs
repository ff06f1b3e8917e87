using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ELVIZOData
{
    /// <summary>
    /// Symmetric encryption of the client passwords: AES with a key and IV derived from the key
    /// text, the cipher text carried as Base64.
    /// </summary>
    public class CryptManager
    {
        public static readonly CryptManager Instance = new CryptManager();

        /// <summary>
        /// The key is SHA-256 of the UTF-8 key text, 32 bytes for AES-256. The IV is the MD5 of the
        /// same text, 16 bytes or one AES block. So the same text and key always give the same
        /// cipher text.
        /// </summary>
        private static ICryptoTransform Transform(string key, bool encrypt)
        {
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            using (MD5 md5 = MD5.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                aes.IV = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
                return encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor();
            }
        }

        public string Encrypt(string text, string key)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            using (ICryptoTransform transform = Transform(key, true))
                return Convert.ToBase64String(transform.TransformFinalBlock(data, 0, data.Length));
        }

        /// <summary>
        /// The input must be Base64 from Encrypt with the same key text. Otherwise FromBase64String
        /// or the final block can throw.
        /// </summary>
        public string Decrypt(string text, string key)
        {
            byte[] data = Convert.FromBase64String(text);
            using (ICryptoTransform transform = Transform(key, false))
                return Encoding.UTF8.GetString(transform.TransformFinalBlock(data, 0, data.Length));
        }
    }
}
