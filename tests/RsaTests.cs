/*
 * Checks the Rsa helpers with one 1024-bit key pair shared by the class. It covers Java-to-.NET
 * key conversion, encryption round trips, MD5 signatures, public-key recovery of
 * private-key-encrypted data, and signing with the certificate files on disk.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using com.caltazo;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;
using SHA1 = com.caltazo.SHA1;

namespace tests
{
    public class RsaTests
    {
        private static readonly AsymmetricCipherKeyPair Pair = NewPair();
        private static readonly string PublicKeyJava = Convert.ToBase64String(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(Pair.Public).GetDerEncoded());

        private static AsymmetricCipherKeyPair NewPair()
        {
            var generator = new RsaKeyPairGenerator();
            // 1024 bits gives 128-byte blocks, which leaves at most 117 data bytes under PKCS1
            // padding; the 23-byte text below fits.
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            return generator.GenerateKeyPair();
        }

        [Fact]
        public void JavaKeysConvertEncryptAndSign()
        {
            string publicKey = Rsa.RSAPublicKeyJava2DotNet(PublicKeyJava);
            string privateKey = Rsa.RSAPrivateKeyJava2DotNet(Convert.ToBase64String(PrivateKeyInfoFactory.CreatePrivateKeyInfo(Pair.Private).GetDerEncoded()));

            Assert.Equal("转账 transfer", Rsa.RSADecrypt(privateKey, Rsa.RSAEncrypt(publicKey, "转账 transfer")));

            var rsa = new RSACryptoServiceProvider();
            // Because FromXmlString parses it, RSAPublicKeyJava2DotNet must return the .NET XML
            // key format.
            rsa.FromXmlString(publicKey);
            byte[] sign = Convert.FromBase64String(Rsa.SignatureFormatter(privateKey, "amount=100"));
            // The signature must verify as MD5 over the UTF-8 text, and must fail once the amount
            // changes.
            Assert.True(rsa.VerifyData(Encoding.UTF8.GetBytes("amount=100"), "MD5", sign));
            Assert.False(rsa.VerifyData(Encoding.UTF8.GetBytes("amount=900"), "MD5", sign));
        }

        [Fact]
        public void DecryptStringKeepsLast16Characters()
        {
            var engine = new Pkcs1Encoding(new RsaEngine());
            engine.Init(true, Pair.Private);
            byte[] data = Encoding.UTF8.GetBytes("prefix-0123456789abcdef");
            string encrypted = Convert.ToBase64String(engine.ProcessBlock(data, 0, data.Length));

            // Of the 23 decrypted characters, the 7 of prefix- are dropped, which leaves the last
            // 16.
            Assert.Equal("0123456789abcdef", Rsa.DecryptString(encrypted, PublicKeyJava));
        }

        [Fact]
        public void VerifySignRefusesTamperedValue()
        {
            // Climbs four folders from the test binaries to reach src and stubs; a different
            // output depth breaks the paths.
            string root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../");
            string sign = Rsa.privateSign(root + "stubs/server.pfx", SHA1.EncryptToSHA1("SUCCESS#100#"), "your-pfx-password");

            // Passes only while the pfx under stubs and the certificate under src hold one key
            // pair; the digest of SUCCESS#900# must not verify.
            Assert.True(Rsa.VerifySign(SHA1.EncryptToSHA1("SUCCESS#100#"), root + "src/cfca/server.cer", sign));
            Assert.False(Rsa.VerifySign(SHA1.EncryptToSHA1("SUCCESS#900#"), root + "src/cfca/server.cer", sign));
        }
    }
}
