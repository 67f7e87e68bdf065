/*
 * Returns the Base64 SHA-1 digest of a string's UTF-8 bytes, which is always 28 characters. The
 * framework SHA1 is fully qualified because this class shares its name.
 */
using System;
using System.Text;

namespace com.caltazo
{
    public class SHA1
    {
        /// <summary>
        /// UTF-8文本的SHA1摘要,返回Base64
        /// </summary>
        public static string EncryptToSHA1(string str)
        {
            using (var sha1 = System.Security.Cryptography.SHA1.Create())
            {
                return Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(str)));
            }
        }
    }
}
