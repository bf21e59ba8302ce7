/*
 * Adds string extension methods that DES-encrypt UTF-16 text with a fixed key and IV into Base64,
 * and turn such Base64 back into text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SYTAREX.Common
{
    public static class CryptCode
    {
        private static byte[] key = { 1, 2, 3, 4, 5, 6, 7, 8 };
        private static byte[] iv = { 8, 7, 6, 5, 4, 3, 2, 1 };
        public static string Crypt(this string text)
        {
            SymmetricAlgorithm des = DES.Create();
            ICryptoTransform ct = des.CreateEncryptor(key, iv);
            byte[] input = Encoding.Unicode.GetBytes(text);
            return Convert.ToBase64String(ct.TransformFinalBlock(input, 0, input.Length));
        }
        /// <summary>
        /// Only inverts Crypt: the input must be Base64 produced with the same key and IV, and the
        /// decrypted bytes are read back as UTF-16.
        /// </summary>
        public static string Decrypt(this string text)
        {
            SymmetricAlgorithm algorithm = DES.Create();
            ICryptoTransform transform = algorithm.CreateDecryptor(key, iv);
            byte[] input = Convert.FromBase64String(text);
            byte[] output = transform.TransformFinalBlock(input, 0, input.Length);
            return Encoding.Unicode.GetString(output);
        }
    }
}
