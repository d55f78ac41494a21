/*
 * Decrypts Base64 AES cipher text to UTF-8 text, deriving key and IV on every call from the
 * constructor's pass phrase and a fixed salt.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SybeVia.Aspects.Cryptography
{
    /// <summary>
    /// AES with the key and IV derived from a pass phrase; cipher text is Base64.
    /// </summary>
    public sealed class UniverseCryptography : ICryptography
    {
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("SybeVia.Aspects.Cryptography");
        private readonly string passPhrase;

        public UniverseCryptography(string passPhrase)
        {
            this.passPhrase = passPhrase;
        }

        public string Decrypt(string cipherText)
        {
            using (var keyBytes = new Rfc2898DeriveBytes(this.passPhrase, Salt, 1000))
            using (var aes = Aes.Create())
            {
                // Key and IV come from one PBKDF2 stream, the first 32 bytes then the next 16, so
                // an encryptor must draw them in this order with the same salt and 1000
                // iterations.
                aes.Key = keyBytes.GetBytes(32);
                aes.IV = keyBytes.GetBytes(16);

                using (var decryptor = aes.CreateDecryptor())
                using (var stream = new CryptoStream(new MemoryStream(Convert.FromBase64String(cipherText)), decryptor, CryptoStreamMode.Read))
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
