/*
 * Creates a 2048-bit RSA key pair as two PEM files, encrypts text with the public key file and
 * decrypts it with the private key file. The ciphertext is stored as a PEM block labelled
 * ENCRYPTED DATA.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Selnovia.Lib
{
    /// <summary>
    /// RSA 密钥与加密文本，都存为 PEM 文件
    /// </summary>
    public static class RsaHelper
    {
        private const string EncryptedLabel = "ENCRYPTED DATA";

        public static void GenerateKeyPair(string privateKeyPath, string publicKeyPath)
        {
            using var rsa = RSA.Create(2048);
            // The private key is written as a PKCS#1 RSAPrivateKey PEM and the public key as
            // SubjectPublicKeyInfo; ImportFromPem reads either form.
            File.WriteAllText(privateKeyPath, rsa.ExportRSAPrivateKeyPem());
            File.WriteAllText(publicKeyPath, rsa.ExportSubjectPublicKeyInfoPem());
        }

        public static void EncryptAndSaveToPem(string text, string publicKeyPath, string encryptedFilePath)
        {
            using var rsa = RSA.Create();
            rsa.ImportFromPem(File.ReadAllText(publicKeyPath));
            // Encryption is a single RSA block. With a 2048-bit key from GenerateKeyPair and
            // OAEP-SHA256, the UTF-8 text may be at most 256 − 2·32 − 2 = 190 bytes; longer text
            // makes Encrypt throw.
            var data = rsa.Encrypt(Encoding.UTF8.GetBytes(text), RSAEncryptionPadding.OaepSHA256);
            File.WriteAllText(encryptedFilePath, new string(PemEncoding.Write(EncryptedLabel, data)));
        }

        public static string DecryptFromPem(string encryptedFilePath, string privateKeyPath)
        {
            using var rsa = RSA.Create();
            rsa.ImportFromPem(File.ReadAllText(privateKeyPath));
            var pem = File.ReadAllText(encryptedFilePath);
            // Takes the first PEM block found, whatever its label, and throws if the file contains
            // none.
            var fields = PemEncoding.Find(pem);
            var data = Convert.FromBase64String(pem[fields.Base64Data]);
            return Encoding.UTF8.GetString(rsa.Decrypt(data, RSAEncryptionPadding.OaepSHA256));
        }
    }
}
