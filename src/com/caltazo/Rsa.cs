/*
 * Groups RSA helpers for exchanging AES keys and signing request digests. Converters turn Base64
 * DER keys, read with BouncyCastle, into the .NET XML key format. Other helpers do PKCS#1 v1.5
 * encryption and decryption with XML keys, and MD5-based RSA signing and verification. The
 * certificate methods load a .cer or .pfx file, export its key as XML and hand it to RSAEncrypt or
 * RSADecrypt, so file-based and XML-based calls share one padding. Text is UTF-8, and ciphertexts
 * and signatures are passed as Base64.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Engines;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Pkcs;
using System.IO;

namespace com.caltazo
{
    public class Rsa
    {
        /// <summary>
        /// Java格式的RSA公钥(Base64编码)转换.NET格式
        /// </summary>
        public static string RSAPublicKeyJava2DotNet(string publicKey)
        {
            // ToByteArrayUnsigned gives the big-endian magnitude without a sign byte, which is the
            // form the XML elements expect.
            Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters publicKeyParam = (Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters)Org.BouncyCastle.Security.PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey));
            return string.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent></RSAKeyValue>", Convert.ToBase64String(publicKeyParam.Modulus.ToByteArrayUnsigned()), Convert.ToBase64String(publicKeyParam.Exponent.ToByteArrayUnsigned()));
        }

        /// <summary>
        /// Java格式的RSA私钥(Base64编码)转换.NET格式
        /// </summary>
        public static string RSAPrivateKeyJava2DotNet(string privateKey)
        {
            Org.BouncyCastle.Crypto.Parameters.RsaPrivateCrtKeyParameters privateKeyParam = (Org.BouncyCastle.Crypto.Parameters.RsaPrivateCrtKeyParameters)Org.BouncyCastle.Security.PrivateKeyFactory.CreateKey(Convert.FromBase64String(privateKey));
            // BouncyCastle names differ from the XML ones: PublicExponent goes into Exponent, QInv
            // into InverseQ, and the private Exponent into D.
            return string.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent><P>{2}</P><Q>{3}</Q><DP>{4}</DP><DQ>{5}</DQ><InverseQ>{6}</InverseQ><D>{7}</D></RSAKeyValue>", Convert.ToBase64String(privateKeyParam.Modulus.ToByteArrayUnsigned()), Convert.ToBase64String(privateKeyParam.PublicExponent.ToByteArrayUnsigned()), Convert.ToBase64String(privateKeyParam.P.ToByteArrayUnsigned()), Convert.ToBase64String(privateKeyParam.Q.ToByteArrayUnsigned()), Convert.ToBase64String(privateKeyParam.DP.ToByteArrayUnsigned()), Convert.ToBase64String(privateKeyParam.DQ.ToByteArrayUnsigned()), Convert.ToBase64String(privateKeyParam.QInv.ToByteArrayUnsigned()), Convert.ToBase64String(privateKeyParam.Exponent.ToByteArrayUnsigned()));
        }

        public static string RSAEncrypt(string publickey, string content)
        {
            var rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(publickey);
            // false selects PKCS#1 v1.5 padding instead of OAEP. This limits the plaintext to the
            // key length in bytes minus 11, for example 245 bytes for a 2048-bit key; a
            // 16-character key is at most 64 UTF-8 bytes.
            var cipherbytes = rsa.Encrypt(Encoding.UTF8.GetBytes(content), false);
            return Convert.ToBase64String(cipherbytes);
        }

        public static string RSADecrypt(string privatekey, string content)
        {
            var rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(privatekey);
            // Expects Base64 ciphertext made with the same v1.5 padding as RSAEncrypt.
            byte[] cipherbytes = rsa.Decrypt(Convert.FromBase64String(content), false);
            return Encoding.UTF8.GetString(cipherbytes);
        }

        /// <summary>
        ///  接受公钥解密数据
        /// </summary>
        /// <param name="encryptString">需要解密的字符串</param>
        /// <param name="key">用来解密的key</param>
        /// <returns>返回解密后的数据</returns>
        public static string DecryptString(string encryptString, string key)
        {
            string decryptString = RSAHelper.DecryptPublicKeyJava(key, encryptString, "UTF-8");
            // Keeps only the last 16 characters of the decrypted text. Text shorter than 16
            // characters makes Substring throw ArgumentOutOfRangeException.
            return decryptString.Substring(decryptString.Length - 16, 16);
        }

        public static string SignatureFormatter(string strPrivateKey, string strContent)
        {
            byte[] DataToSign = Encoding.UTF8.GetBytes(strContent);
            // The digest is computed here and CreateSignature signs it directly; the MD5 name set
            // below only tags the digest inside the signature.
            byte[] HashValue = MD5.Create().ComputeHash(DataToSign);
            var rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(strPrivateKey);

            RSAPKCS1SignatureFormatter f = new RSAPKCS1SignatureFormatter(rsa);
            f.SetHashAlgorithm("MD5");

            byte[] SignedHashValue = f.CreateSignature(HashValue);
            return Convert.ToBase64String(SignedHashValue);
        }


        public static bool VerifySign(string data, string publicKeyPath, string sign)
        {
            // data is Base64-decoded and the decoded bytes are what gets verified, so callers must
            // pass Base64 text.
            byte[] byteData = Convert.FromBase64String(data);
            byte[] byteSign = Convert.FromBase64String(sign);

            X509Certificate2 x509 = new X509Certificate2(publicKeyPath);

            RSACryptoServiceProvider provider = new RSACryptoServiceProvider();
            // Copies only the public parameters of the certificate into a fresh provider.
            // VerifyData then hashes byteData with MD5 itself, matching privateSign.
            provider.FromXmlString(x509.PublicKey.Key.ToXmlString(false));

            // 验证签名   
            return provider.VerifyData(byteData, "MD5", byteSign);
        }

        public static string CFCAencryption(string publicKeyPath, string data)
        {
            X509Certificate2 x509 = new X509Certificate2(publicKeyPath);
            string publicKey = x509.PublicKey.Key.ToXmlString(false);
            return RSAEncrypt(publicKey, data);
        }

        public static string CFCADecryption(string privateKeyPath, string data, string pfxPassword)
        {
            // Exportable is needed because ToXmlString(true) exports the private parameters.
            X509Certificate2 x509 = new X509Certificate2(privateKeyPath, pfxPassword, X509KeyStorageFlags.Exportable);
            string privateKey = x509.PrivateKey.ToXmlString(true);
            return RSADecrypt(privateKey, data);
        }

        public static string privateSign(string privateKeyPath,string data,string pfxPassword)
        {
            X509Certificate2 x509;
            // A null, empty or whitespace password loads the file without one.
            if (string.IsNullOrWhiteSpace(pfxPassword))
            {
                 x509 = new X509Certificate2(privateKeyPath);
            }
            else {
                 x509 = new X509Certificate2(privateKeyPath, pfxPassword);
            }
            RSACryptoServiceProvider provider = x509.PrivateKey as RSACryptoServiceProvider;
            // data is Base64-decoded before signing, the same way VerifySign decodes its data, so
            // both sides work on the same bytes.
            byte[] byteData = Convert.FromBase64String(data);
            byte[] bytes = provider.SignData(byteData, "MD5");
            return Convert.ToBase64String(bytes);
        }

    }
}
