using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace IxtaBex.ApplicationLogic.SecurityLayer
{
    /// <summary>
    /// Symmetric encryption of short texts (SMS token, payment deadline, support link payload):
    /// AES-256-CBC with a key derived (PBKDF2) from a fixed passphrase and a random salt, and a
    /// random IV, per message. The result is Base64 of salt + IV + cipher text.
    /// </summary>
    public static class StringCipher
    {
        private const string PassPhrase = "IxtaBex.StringCipher/7c2e91d4-5b0a-4f63-a8e1-3d9b6f20c514";
        private const int SaltSize = 16;
        private const int BlockSize = 16;
        private const int Iterations = 10000;

        public static string Encrypt(string plainText)
        {
            byte[] salt = new byte[SaltSize];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }
            using (Aes aes = CreateAes(salt))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(plainText);
                byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                byte[] result = new byte[SaltSize + BlockSize + cipher.Length];
                Buffer.BlockCopy(salt, 0, result, 0, SaltSize);
                Buffer.BlockCopy(aes.IV, 0, result, SaltSize, BlockSize);
                Buffer.BlockCopy(cipher, 0, result, SaltSize + BlockSize, cipher.Length);
                return Convert.ToBase64String(result);
            }
        }

        /// <summary>Inverse of Encrypt; a text that Encrypt did not make gives a FormatException.</summary>
        public static string Decrypt(string cipherText)
        {
            byte[] data = Convert.FromBase64String(cipherText);
            if (data.Length < SaltSize + 2 * BlockSize)
            {
                throw new FormatException("The text is not an encrypted text.");
            }
            byte[] salt = new byte[SaltSize];
            byte[] iv = new byte[BlockSize];
            Buffer.BlockCopy(data, 0, salt, 0, SaltSize);
            Buffer.BlockCopy(data, SaltSize, iv, 0, BlockSize);
            using (Aes aes = CreateAes(salt))
            using (ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, iv))
            {
                try
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, SaltSize + BlockSize, data.Length - SaltSize - BlockSize);
                    return Encoding.UTF8.GetString(plain);
                }
                catch (CryptographicException exception)
                {
                    throw new FormatException("The text is not an encrypted text.", exception);
                }
            }
        }

        /// <summary>HMAC-SHA256 (hex) of the expiry as sent beside it in links (ToString("s")).</summary>
        public static string MakeExpiryHash(DateTime expiry)
        {
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(PassPhrase)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(expiry.ToString("s", CultureInfo.InvariantCulture)));
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }

        /// <summary>AES (CBC, PKCS7) with the key for this salt and a new random IV.</summary>
        private static Aes CreateAes(byte[] salt)
        {
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes keyBytes = new Rfc2898DeriveBytes(PassPhrase, salt, Iterations))
            {
                aes.Key = keyBytes.GetBytes(32);
            }
            aes.GenerateIV();
            return aes;
        }
    }
}
