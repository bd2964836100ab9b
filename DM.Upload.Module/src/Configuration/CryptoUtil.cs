using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DM.Upload.Module.Configuration
{
    /// <summary>
    /// Encrypt and Decrypt must use the same Salt, InitVectorBytes and KeySize. Changing any of
    /// them makes previously encrypted values undecryptable.
    /// </summary>
    public static class CryptoUtil
    {
        private static readonly byte[] InitVectorBytes = Encoding.ASCII.GetBytes("IV_PLACEHOLDER16");
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");
        /// <summary>
        /// In bits: 256 / 8 = 32 key bytes are taken from the PBKDF2 output.
        /// </summary>
        private const int KeySize = 256;

        public static string Encrypt(string plainText, string passPhrase)
        {
            using (var symmetricKey = new RijndaelManaged
            {
                Mode = CipherMode.CBC
            })
            using (var password = new Rfc2898DeriveBytes(passPhrase, Salt))
            using (var memoryStream = new System.IO.MemoryStream())
            using (var encryptor = symmetricKey.CreateEncryptor(password.GetBytes(KeySize / 8), InitVectorBytes))
            using (var cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
            {
                var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                cryptoStream.FlushFinalBlock();
                // Base64 keeps the result free of whitespace, so it can sit inside ENC[...].
                return Convert.ToBase64String(memoryStream.ToArray());
            }
        }

        public static string Decrypt(string cipherText, string passPhrase)
        {
            var cipherTextBytes = Convert.FromBase64String(cipherText);
            using (var symmetricKey = new RijndaelManaged
            {
                Mode = CipherMode.CBC
            })
            using (var password = new Rfc2898DeriveBytes(passPhrase, Salt))
            using (var memoryStream = new MemoryStream(cipherTextBytes))
            using (var decryptor = symmetricKey.CreateDecryptor(password.GetBytes(KeySize / 8), InitVectorBytes))
            using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
            {
                // Padding only adds bytes, so the plaintext never exceeds the ciphertext length.
                var plainTextBytes = new byte[cipherTextBytes.Length];
                var decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
            }
        }
    }
}
