// Part of the stand-in for GemBox.Document (see GemBox.Document.cs).
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using OpenMcdf;

namespace GemBox.Document
{
    /// <summary>
    /// Encrypts a .docx package with a password: ECMA-376 agile encryption (AES-256, SHA-512, data integrity HMAC)
    /// in a compound file holding the EncryptionInfo and EncryptedPackage streams.
    /// </summary>
    internal static class DocxEncryption
    {
        private const int SpinCount = 100000, SegmentLength = 4096;
        private static readonly byte[] VerifierInputBlock = { 0xfe, 0xa7, 0xd2, 0x76, 0x3b, 0x4b, 0x9e, 0x79 };
        private static readonly byte[] VerifierHashBlock = { 0xd7, 0xaa, 0x0f, 0x6d, 0x30, 0x61, 0x34, 0x4e };
        private static readonly byte[] KeyValueBlock = { 0x14, 0x6e, 0x0b, 0xe7, 0xab, 0xac, 0xd0, 0xd6 };
        private static readonly byte[] HmacKeyBlock = { 0x5f, 0xb2, 0xad, 0x01, 0x0c, 0xb9, 0xe1, 0xf6 };
        private static readonly byte[] HmacValueBlock = { 0xa0, 0x67, 0x7f, 0x02, 0xb2, 0x2c, 0x84, 0x33 };

        public static void Write(byte[] package, string password, Stream output)
        {
            byte[] keySalt = Random(16), passwordSalt = Random(16), secretKey = Random(32), verifierInput = Random(16), hmacKey = Random(64);
            using (var sha = SHA512.Create())
            {
                byte[] Hash(byte[] a, byte[] b) => sha.ComputeHash(a.Concat(b).ToArray());

                var encrypted = new MemoryStream();
                encrypted.Write(BitConverter.GetBytes((long)package.Length), 0, 8);
                for (var i = 0; i * SegmentLength < package.Length; i++)
                {
                    var segment = Aes(secretKey, Hash(keySalt, BitConverter.GetBytes(i)), package, i * SegmentLength, Math.Min(SegmentLength, package.Length - i * SegmentLength));
                    encrypted.Write(segment, 0, segment.Length);
                }
                byte[] hmac;
                using (var h = new HMACSHA512(hmacKey))
                    hmac = h.ComputeHash(encrypted.ToArray());

                var passwordHash = Hash(passwordSalt, Encoding.Unicode.GetBytes(password));
                for (var i = 0; i < SpinCount; i++)
                    passwordHash = Hash(BitConverter.GetBytes(i), passwordHash);
                byte[] PasswordKey(byte[] block) => Hash(passwordHash, block).Take(32).ToArray();

                XNamespace e = "http://schemas.microsoft.com/office/2006/encryption", p = "http://schemas.microsoft.com/office/2006/keyEncryptor/password";
                object[] Cipher(byte[] salt) => new object[] { new XAttribute("saltSize", 16), new XAttribute("blockSize", 16), new XAttribute("keyBits", 256),
                    new XAttribute("hashSize", 64), new XAttribute("cipherAlgorithm", "AES"), new XAttribute("cipherChaining", "ChainingModeCBC"),
                    new XAttribute("hashAlgorithm", "SHA512"), new XAttribute("saltValue", Convert.ToBase64String(salt)) };
                XAttribute Encrypted(string name, byte[] key, byte[] iv, byte[] data) => new XAttribute(name, Convert.ToBase64String(Aes(key, iv, data, 0, data.Length)));
                var info = new XElement(e + "encryption", new XAttribute(XNamespace.Xmlns + "p", p),
                    new XElement(e + "keyData", Cipher(keySalt)),
                    new XElement(e + "dataIntegrity",
                        Encrypted("encryptedHmacKey", secretKey, Hash(keySalt, HmacKeyBlock), hmacKey),
                        Encrypted("encryptedHmacValue", secretKey, Hash(keySalt, HmacValueBlock), hmac)),
                    new XElement(e + "keyEncryptors", new XElement(e + "keyEncryptor", new XAttribute("uri", p.NamespaceName),
                        new XElement(p + "encryptedKey", new XAttribute("spinCount", SpinCount), Cipher(passwordSalt),
                            Encrypted("encryptedVerifierHashInput", PasswordKey(VerifierInputBlock), passwordSalt, verifierInput),
                            Encrypted("encryptedVerifierHashValue", PasswordKey(VerifierHashBlock), passwordSalt, sha.ComputeHash(verifierInput)),
                            Encrypted("encryptedKeyValue", PasswordKey(KeyValueBlock), passwordSalt, secretKey)))));
                var infoBytes = new byte[] { 4, 0, 4, 0, 0x40, 0, 0, 0 }.Concat(Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\r\n"
                    + info.ToString(System.Xml.Linq.SaveOptions.DisableFormatting))).ToArray();

                using (var root = RootStorage.Create(output, OpenMcdf.Version.V3, StorageModeFlags.LeaveOpen))
                {
                    using (var s = root.CreateStream("EncryptionInfo"))
                        s.Write(infoBytes, 0, infoBytes.Length);
                    using (var s = root.CreateStream("EncryptedPackage"))
                        encrypted.WriteTo(s);
                }
            }
        }

        private static byte[] Random(int length)
        {
            var bytes = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return bytes;
        }

        private static byte[] Aes(byte[] key, byte[] iv, byte[] data, int offset, int count)
        {
            using (var aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.Zeros;
                using (var encryptor = aes.CreateEncryptor(key, iv.Take(16).ToArray()))
                    return encryptor.TransformFinalBlock(data, offset, count);
            }
        }
    }
}
