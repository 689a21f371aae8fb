using System;
using System.Security.Cryptography;

namespace TalnoTo.CommonCode
{
    /// <summary>
    /// Encrypts data with a passphrase (project export). Layout: salt(16) | iv(16) | AES-256-CBC
    /// cipher | HMAC-SHA256(32) over what precedes it. A wrong passphrase or damaged data throws
    /// <see cref="CryptographicException"/>.
    /// </summary>
    public static class PassphraseCrypto
    {
        private const int SaltSize = 16;
        private const int IvSize = 16;
        private const int MacSize = 32;
        private const int Iterations = 100000;

        public static byte[] Encrypt(byte[] data, string passphrase)
        {
            byte[] salt = Random(SaltSize);
            byte[] iv = Random(IvSize);
            byte[] encKey, macKey;
            DeriveKeys(passphrase, salt, out encKey, out macKey);
            byte[] cipher;
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(encKey, iv))
                cipher = encryptor.TransformFinalBlock(data, 0, data.Length);

            byte[] result = new byte[SaltSize + IvSize + cipher.Length + MacSize];
            Buffer.BlockCopy(salt, 0, result, 0, SaltSize);
            Buffer.BlockCopy(iv, 0, result, SaltSize, IvSize);
            Buffer.BlockCopy(cipher, 0, result, SaltSize + IvSize, cipher.Length);
            using (HMACSHA256 hmac = new HMACSHA256(macKey))
                Buffer.BlockCopy(hmac.ComputeHash(result, 0, result.Length - MacSize), 0, result, result.Length - MacSize, MacSize);
            return result;
        }

        public static byte[] Decrypt(byte[] data, string passphrase)
        {
            if (data == null || data.Length < SaltSize + IvSize + MacSize + 16)
                throw new CryptographicException("The encrypted data is incomplete.");
            byte[] salt = new byte[SaltSize];
            byte[] iv = new byte[IvSize];
            Buffer.BlockCopy(data, 0, salt, 0, SaltSize);
            Buffer.BlockCopy(data, SaltSize, iv, 0, IvSize);
            byte[] encKey, macKey;
            DeriveKeys(passphrase, salt, out encKey, out macKey);

            byte[] mac;
            using (HMACSHA256 hmac = new HMACSHA256(macKey))
                mac = hmac.ComputeHash(data, 0, data.Length - MacSize);
            int difference = 0;
            for (int i = 0; i < MacSize; i++)
                difference |= mac[i] ^ data[data.Length - MacSize + i];
            if (difference != 0)
                throw new CryptographicException("Wrong passphrase, or the encrypted data is damaged.");

            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(encKey, iv))
                return decryptor.TransformFinalBlock(data, SaltSize + IvSize, data.Length - SaltSize - IvSize - MacSize);
        }

        private static void DeriveKeys(string passphrase, byte[] salt, out byte[] encKey, out byte[] macKey)
        {
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(passphrase ?? string.Empty, salt, Iterations, HashAlgorithmName.SHA256))
            {
                encKey = derive.GetBytes(32);
                macKey = derive.GetBytes(32);
            }
        }

        private static byte[] Random(int size)
        {
            byte[] bytes = new byte[size];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return bytes;
        }
    }
}
