using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Send2Phone.Helper
{
    /// <summary>
    /// Encodes the premium edition's message texts with AES-256 (CBC, PKCS7). The key is the
    /// SHA-256 hash of the registration id; the random IV is sent in front of the cipher text,
    /// and the whole is Base64.
    /// </summary>
    public static class AES256Encryptor
    {
        public static string Encrypt(string text, string key)
        {
            using (Aes aes = Create(key))
            {
                aes.GenerateIV();
                using (MemoryStream output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(text);
                        crypto.Write(plain, 0, plain.Length);
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        public static string Decrypt(string text, string key)
        {
            byte[] data = Convert.FromBase64String(text);
            using (Aes aes = Create(key))
            {
                byte[] iv = new byte[16];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static Aes Create(string key)
        {
            Aes aes = Aes.Create();
            aes.KeySize = 256;
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
            return aes;
        }
    }
}
