/*
 * Checks an RSA signature over license data. The constructor loads a public key from XML. Verify
 * joins the first three FrameHeaderInfo fields, hashes their ASCII bytes with SHA-1, and checks
 * that hash against the Base64-decoded fourth field.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ColorConversion
{
    internal sealed class LicenseVerifier
    {
        private RSACryptoServiceProvider rsaProvider;
        private int state;

        internal int State
        {
            get
            {
                return this.state;
            }
            set
            {
                this.state = value;
            }
        }

        internal LicenseVerifier(string publicKeyXml)
        {
            CspParameters parameters = new CspParameters();
            // Uses the machine key store instead of the user's profile store.
            parameters.Flags = CspProviderFlags.UseMachineKeyStore;
            this.rsaProvider = new RSACryptoServiceProvider(parameters);
            this.rsaProvider.FromXmlString(publicKeyXml);
        }

        internal bool Verify(FrameHeaderInfo info)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(info.FirstField);
            builder.Append(info.SecondField);
            builder.Append(info.ThirdField);
            // ASCII encoding turns any non-ASCII character into '?' before hashing.
            byte[] data = Encoding.ASCII.GetBytes(builder.ToString());
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            byte[] hash = sha1.ComputeHash(data);
            // Invalid Base64 makes this throw FormatException rather than return false.
            byte[] signature = Convert.FromBase64String(info.FourthField);
            return this.rsaProvider.VerifyHash(hash, null, signature);
        }
    }
}
