/*
 * Encrypts and decrypts UTF-8 text with AES (ECB, PKCS7), keyed by the UTF-8 bytes of a string,
 * and makes random letter-and-digit keys for it. Each call builds its own algorithm through
 * Create, so calls share no state.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace com.caltazo
{
    public class Aes
    {
        private const string Chars = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// 生成指定长度的随机串(AES密钥)
        /// </summary>
        public static string GenerateRandomNumber(int length)
        {
            byte[] bytes = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            StringBuilder sb = new StringBuilder(length);
            foreach (byte b in bytes)
            {
                // Each random byte picks a character by its remainder: byte 200 gives 200 % 62 =
                // 14, which is 'e'.
                sb.Append(Chars[b % Chars.Length]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// AES加密(ECB, PKCS7),返回Base64
        /// </summary>
        public static string Encrypt(string data, string key)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            using (ICryptoTransform t = Create(key).CreateEncryptor())
            {
                return Convert.ToBase64String(t.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        /// <summary>
        /// AES解密(ECB, PKCS7),输入为Base64
        /// </summary>
        public static string Decrypt(string data, string key)
        {
            byte[] bytes = Convert.FromBase64String(data);
            using (ICryptoTransform t = Create(key).CreateDecryptor())
            {
                return Encoding.UTF8.GetString(t.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        private static SymmetricAlgorithm Create(string key)
        {
            // Fully qualified because this class is itself named Aes.
            SymmetricAlgorithm aes = System.Security.Cryptography.Aes.Create();
            // The UTF-8 byte count of the key must be 16, 24 or 32, or setting Key throws.
            // GenerateRandomNumber(16) gives 16 ASCII characters, so 16 bytes and AES-128.
            aes.Key = Encoding.UTF8.GetBytes(key);
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }
    }
}
