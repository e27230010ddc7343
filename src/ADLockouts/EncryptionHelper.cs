using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ADLockouts
{
    /// <summary>
    /// AES under a key derived from a pass phrase. The result is Base64 of the random IV followed by
    /// the cipher text, so it fits on one line of the credentials file.
    /// </summary>
    public static class EncryptionHelper
    {
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("ADLockouts.BasicCredential");

        public static string Encrypt(string PlainText, string Key)
        {
            using (Aes aes = CreateAes(Key))
            {
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(PlainText ?? String.Empty);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                    return Convert.ToBase64String(aes.IV.Concat(encryptor.TransformFinalBlock(plain, 0, plain.Length)).ToArray());
            }
        }

        /// <summary>
        /// Throws CryptographicException when the text was not encrypted under this key.
        /// </summary>
        public static string Decrypt(string CipherText, string Key)
        {
            byte[] data = Convert.FromBase64String(CipherText);
            using (Aes aes = CreateAes(Key))
            {
                aes.IV = data.Take(aes.BlockSize / 8).ToArray();
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, aes.IV.Length, data.Length - aes.IV.Length));
            }
        }

        private static Aes CreateAes(string Key)
        {
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes derived = new Rfc2898DeriveBytes(Key ?? String.Empty, Salt, 10000))
                aes.Key = derived.GetBytes(32);
            return aes;
        }
    }
}
