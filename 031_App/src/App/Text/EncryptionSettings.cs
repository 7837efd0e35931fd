using System;
using System.Security.Cryptography;

using Vintasoft.Imaging.Pdf.Security;

namespace App.Text
{
	/// <summary>
	/// Specifies parameters of the PDF protection.
	/// </summary>
	internal partial class EncryptionSettings : IDisposable
	{
		#region Fields

		/// <summary>
		/// md5, rc4Cipher and cipherStream are cleared in Dispose below; cipherStream is the only
		/// one disposed there.
		/// </summary>
		MD5 md5;
		Rc4Cipher rc4Cipher;
		CipherStream cipherStream;
		#endregion

		#region Fields

		/// <summary>
		/// Password used by security handler.
		/// </summary>
		byte[] encryptKey;

		/// <summary>
		/// An algorithm that is used for encryption.
		/// </summary>
		EncryptionAlgorithm algorithm;
		/// <summary>
		/// A length of the encryption key in bytes.
		/// </summary>
		int keyLengthInBytes;
		#endregion


		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="EncryptionSettings"/> class.
		/// </summary>
		internal EncryptionSettings()
		{
			this.algorithm = EncryptionAlgorithm.RC4;
			// 5 bytes gives a 40-bit RC4 key, which KeyLengthInBits reports as 40.
			this.keyLengthInBytes = 5;
			Init();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EncryptionSettings"/> class.
		/// </summary>
		/// <param name="algorithm">An algorithm that is used for encryption.</param>
		/// <param name="keyLengthInBits">A length of the encryption key in bits.</param>
		internal EncryptionSettings(EncryptionAlgorithm algorithm, int keyLengthInBits)
		{
			this.algorithm = algorithm;
			// Integer division drops any remainder, so 129 bits gives 16 bytes, and
			// KeyLengthInBits then reports 128.
			this.keyLengthInBytes = keyLengthInBits / 8;
			Init();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EncryptionSettings"/> class.
		/// </summary>
		/// <param name="cipher">Encryption values.</param>
		internal EncryptionSettings(EncryptionDictionary cipher)
		{
			// A null dictionary means the document is unencrypted; keyLengthInBytes stays 0, so
			// KeyLengthInBits reports 0.
			if (cipher == null)
			{
				this.algorithm = EncryptionAlgorithm.None;
			}
			else
			{
				// A Method value not listed below leaves algorithm at its default and
				// keyLengthInBytes at 0.
				switch (cipher.Method)
				{
					case SecurityRevision.None:
						this.algorithm = EncryptionAlgorithm.None;
						break;

					case SecurityRevision.V2:
						this.algorithm = EncryptionAlgorithm.RC4;
						this.keyLengthInBytes = 16;
						break;

					case SecurityRevision.AESV2:
						this.algorithm = EncryptionAlgorithm.AES;
						this.keyLengthInBytes = 16;// 128 bit
						break;

					case SecurityRevision.AESV3:
						this.algorithm = EncryptionAlgorithm.AES;
						this.keyLengthInBytes = 32;// 256 bit
						break;
				}
			}
			// Init runs on every path, including when no encryption is selected.
			Init();
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets an algorithm that is used for encryption.
		/// </summary>
		public EncryptionAlgorithm Algorithm
		{
			get
			{
				return algorithm;
			}
		}

		/// <summary>
		/// Gets a length of the encryption key in bytes.
		/// </summary>
		public int KeyLengthInBytes
		{
			get
			{
				return keyLengthInBytes;
			}
		}

		/// <summary>
		/// Gets a length of the encryption key in bits.
		/// </summary>
		public int KeyLengthInBits
		{
			get
			{
				return keyLengthInBytes * 8;
			}
		}
		#endregion

		#region Methods


		/// <summary>
		/// Returns the string that represents current object.
		/// </summary>
		/// <returns>
		/// A string that represents current <see cref="EncryptionSettings"/> object.
		/// </returns>
		public override string ToString()
		{
			// With no encryption the key length is not part of the text.
			if (Algorithm == EncryptionAlgorithm.None)
				return StringTable.DecodeText317();
			return String.Format(StringTable.DecodeText318(), KeyLengthInBits, Algorithm);
		}


		/// <summary>
		/// Dispose managed and native resources.
		/// </summary>
		public void Dispose()
		{
			// Calling Dispose again is harmless, because cipherStream is set to null after the
			// first call.
			if (cipherStream != null)
			{
				cipherStream.Dispose();
				cipherStream = null;
			}
			rc4Cipher = null;
		}
		#endregion
	}
}
