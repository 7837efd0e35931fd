/*
 * Derives a repeatable ID from a host name and user name: the SHA-1 hash of both joined with a
 * fixed suffix, written out as hex.
 */
using System;
using System.Linq;
using System.Text;

namespace DocuWareConnectorSvc.Meta
{
    class IDCreator
    {
        public static String createID(String hostname, String username)
        {
            
            StringBuilder sb = new System.Text.StringBuilder();
            // SHA-1 yields 20 bytes and X2 writes each one as two uppercase hex digits, so every
            // ID is 40 characters long.
            foreach (byte b in getHash(hostname + username+"XYC"))
                sb.Append(b.ToString("X2"));

            return sb.ToString();
        }

        private static byte[] getHash(String inputString)
        {

            System.Security.Cryptography.HashAlgorithm algorithm = System.Security.Cryptography.SHA1.Create();
            return algorithm.ComputeHash(System.Text.Encoding.UTF8.GetBytes(inputString));
        }
    }
}
