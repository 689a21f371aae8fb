using System;
using System.Security.Cryptography;
using System.Text;

namespace TalnoTo.CommonCode
{
    /// <summary>
    /// Protects secrets (connection strings, confirmation stamps) for the current user of this
    /// machine; another user or machine cannot read them back.
    /// </summary>
    public static class SecretProtector
    {
        private static readonly byte[] Entropy = Encoding.UTF8.GetBytes("TalnoTo.SecretProtector");

        /// <summary>The protected text (Base64).</summary>
        public static string Protect(string plain)
        {
            if (plain == null)
                throw new ArgumentNullException(nameof(plain));
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(plain), Entropy, DataProtectionScope.CurrentUser));
        }

        /// <summary>False when the text is empty, damaged or protected for someone else.</summary>
        public static bool TryUnprotect(string protectedText, out string plain)
        {
            plain = null;
            if (string.IsNullOrEmpty(protectedText))
                return false;
            try
            {
                plain = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(protectedText), Entropy, DataProtectionScope.CurrentUser));
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is CryptographicException)
            {
                return false;
            }
        }
    }
}
