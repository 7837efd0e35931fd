using System;
using System.Security.Cryptography;
using System.Text;

namespace Licensing
{
    /// <summary>
    /// Protects passwords kept in the configuration (bound to this machine) and encodes reports
    /// for transport.
    /// </summary>
    internal static class SecretDecryptor
    {
        /// <summary>
        /// Null is protected as an empty string. LocalMachine scope binds the result to this
        /// machine, not to the user: any account on the same machine can decrypt it, and another
        /// machine cannot.
        /// </summary>
        internal static string Encrypt(string plain)
        {
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(plain ?? ""), null, DataProtectionScope.LocalMachine);
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// Only undoes Encrypt from this machine; bad Base64 or data protected elsewhere throws
        /// instead of returning a value.
        /// </summary>
        internal static string Decrypt(string encrypted)
        {
            // Null or empty means no stored password, so DPAPI is never called for it.
            if (string.IsNullOrEmpty(encrypted))
                return string.Empty;
            byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(encrypted), null, DataProtectionScope.LocalMachine);
            return Encoding.UTF8.GetString(data);
        }

        /// <summary>
        /// Plain Base64 with no key: anyone can decode it. Null is encoded as an empty string.
        /// </summary>
        internal static string Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? ""));
        }
    }
}
