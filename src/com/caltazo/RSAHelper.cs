/*
 * Decrypts PKCS1-padded data that was encrypted with an RSA private key, using the public key as
 * Base64 DER (the Java getEncoded form).
 */
using System;
using System.Text;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace com.caltazo
{
    public class RSAHelper
    {
        /// <summary>
        /// 用Java格式的RSA公钥(Base64编码)解密私钥加密的数据(PKCS1填充)
        /// </summary>
        public static string DecryptPublicKeyJava(string publicKeyJava, string data, string encoding)
        {
            RsaKeyParameters publicKeyParam = (RsaKeyParameters)PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKeyJava));
            Pkcs1Encoding engine = new Pkcs1Encoding(new RsaEngine());
            engine.Init(false, publicKeyParam);
            byte[] bytes = Convert.FromBase64String(data);
            // Handles one block only, so data must decode to a single key-sized block, such as 128
            // bytes for a 1024-bit key.
            return Encoding.GetEncoding(encoding).GetString(engine.ProcessBlock(bytes, 0, bytes.Length));
        }
    }
}
