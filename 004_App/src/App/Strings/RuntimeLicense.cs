/*
 * Holds a license text and a signature string as a System.ComponentModel license. One constructor
 * stores the two strings as given. The other assembles the text from fixed pieces, the company
 * name, the key, the version with one selector character removed, and a suffix picked by that
 * character, then keeps the checksum as signature. Any rejected input leaves LicenseKey null, and
 * Dispose clears both strings.
 */
using System;
using System.Drawing.Imaging;

using Vintasoft.Barcode.GS1;

namespace App.Strings
{
	internal sealed class RuntimeLicense : System.ComponentModel.License
	{
		private string licenseKey;
		private string signature;
		private int licenseCode;

		internal int GetLicenseCode() {
		    return this.licenseCode;
		}

		internal bool isTrial;
		internal bool isExpired;

        internal RuntimeLicense(string company, string key)
		{
			// With a null argument both strings stay null; otherwise company becomes LicenseKey
			// and key the signature, unchanged.
			if(null == company || null == key)
				return;

            this.licenseKey = company;
            this.signature = key;
		}

		internal RuntimeLicense(string company, string key, string version, string checksum)
		{
			if(null == company || null == key || null == version || null == checksum)
				return;

            company = company.Trim();
            key = key.Trim();
			version = version.Trim();

            // A version shorter than 150 characters after trimming is rejected.
            if(version.Length < 150)
			{
				this.licenseKey = null;
				return;
			}

			company = company.Replace('&', ' ');

            this.licenseKey = BlobTextReader.ReadText253() + company + BlobTextReader.ReadText254() + key + BlobTextReader.ReadText255();

            // Drops the character at index 5, so a 150-character version contributes 149
            // characters.
            this.licenseKey += version.Substring(0, 5) + version.Substring(6, version.Length - 1 - 5) + BlobTextReader.ReadText256();

			// Eight recognised characters each pick a suffix; anything else nulls the key and
			// leaves the signature unset.
			switch(version[5])
			{
				case 'l' :
                    this.licenseKey += BlobTextReader.ReadText233();
					break;
				case 't' :
                    this.licenseKey += BlobTextReader.ReadText234();
					break;
				case 'r' :
                    this.licenseKey += BlobTextReader.ReadText237();
					break;
				case 'u' :
                    this.licenseKey += BlobTextReader.ReadText239();
					break;
				case 'g' :
                    this.licenseKey += BlobTextReader.ReadText235();
					break;
				case 's' :
                    this.licenseKey += BlobTextReader.ReadText236();
					break;
				case 'v' :
                    this.licenseKey += BlobTextReader.ReadText238();
					break;
				case 'm' :
                    this.licenseKey += BlobTextReader.ReadText240();
					break;
				default :
					this.licenseKey = null;
					return;
			}//switch

            this.licenseKey += BlobTextReader.ReadText257();
            // The checksum is stored untrimmed.
            this.signature = checksum;
		}
		public override string LicenseKey {get {return this.licenseKey;}}
        internal string GetSignature() {
		    return this.signature;
		}
		public override void Dispose()
		{
            this.licenseKey = null;
            this.signature = null;
		}
	}
}
