/*
 * Builds an RSA provider in the machine-level key store and imports one of two stored XML key
 * strings, chosen by the recognizer flag.
 */
using System;
using System.Security.Cryptography;

namespace App.Strings
{
    internal sealed class LicenseKeyVerifier
    {
        private RSACryptoServiceProvider rsa;

        private int keySize;
        internal int GetKeySize() {
		    return this.keySize;
		}  

        internal LicenseKeyVerifier(bool recognizer) {
			CspParameters cspParams = new CspParameters();
			// The machine store avoids depending on the current user's profile key container.
			cspParams.Flags = CspProviderFlags.UseMachineKeyStore;
		    this.rsa = new RSACryptoServiceProvider(cspParams);
            if(recognizer) {
                this.rsa.FromXmlString(BlobTextReader.ReadText251());
            } else {
                this.rsa.FromXmlString(BlobTextReader.ReadText252());
            }
		}
    }
}
