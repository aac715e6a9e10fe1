using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace _4lsopalkellyviewer.Utilities
{
    static class MD5Utilities
    {
        /// <summary>
        /// Gets the MD5 for string.
        /// Uses the encoding ASCII as default.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public static string GetMD5ForString(string input)
        {
            MD5 md5 = MD5.Create();
            // ASCII encoding turns non-ASCII characters into '?', so different inputs can give the
            // same hash.
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // X2 produces 32 upper-case hex characters for the 16-byte hash.
                sb.Append(hash[i].ToString("X2"));
            }

            return sb.ToString();
        }
    }
}
