using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace DrateTix.Core.Security
{
    /// <summary>
    /// AES-256-CBC with a key derived (SHA-256) from the platform's key string; the random IV
    /// leads the cipher text, all in Base64. With urlEncode the result is made safe for a query
    /// string; callers that encode the query themselves pass false.
    /// </summary>
    internal static class AesText
    {
        internal static string Encrypt(string clearText, string key, bool urlEncode)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(clearText), aes.IV);
                string result = Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
                return urlEncode ? HttpUtility.UrlEncode(result) : result;
            }
        }
    }
}

namespace KBSuite.Security
{
    public static class Encryption
    {
        private const string Key = "<KBSUITE_ENCRYPTION_KEY>";

        public static string Encrypt(string clearText, bool urlEncode)
        {
            return DrateTix.Core.Security.AesText.Encrypt(clearText, Key, urlEncode);
        }
    }
}

namespace Platform.Security
{
    public static class Encryption
    {
        private const string Key = "<PLATFORM_ENCRYPTION_KEY>";

        public static string Encrypt(string clearText, bool urlEncode)
        {
            return DrateTix.Core.Security.AesText.Encrypt(clearText, Key, urlEncode);
        }
    }
}
