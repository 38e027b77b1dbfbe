using System;
using System.Security.Cryptography;
using System.Text;

namespace MyScripts.Utilities
{
    public static class EncryptionHandler
    {
        /// <summary>
        /// SHA-256 of the text as lowercase hex: the text itself is never sent.
        /// </summary>
        public static string ComputeHash(string text)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }
    }
}
