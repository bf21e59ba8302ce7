using System.Security.Cryptography;
using System.Text;

namespace SYTAREX.Common
{
    public static partial class Utilities
    {
        /// <summary>
        /// The MD5 of the text's UTF-8 bytes as 32 lowercase hex digits. The weather-station
        /// drivers' licence checks compare a part of it with the code the user entered.
        /// </summary>
        public static string CreateMD5(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input ?? string.Empty));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
