/*
 * Sets up a Rijndael cipher with the caller's key size in bits, 128-bit blocks, CBC mode, PKCS7
 * padding and a 16-byte IV buffer. Dispose clears and releases the cipher, then nulls it, so a
 * later Dispose does nothing.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace App.Text
{
	internal partial class CipherStream : System.IDisposable
	{
		private const int BlockSizeBytes = 16;

		private System.Security.Cryptography.Rijndael rijndael;

		private byte[] iv;

		internal CipherStream(int size)
		{
			this.rijndael = System.Security.Cryptography.Rijndael.Create();
			this.rijndael.KeySize = size;
			// BlockSize is given in bits, so 16 bytes times 8 gives 128.
			this.rijndael.BlockSize = CipherStream.BlockSizeBytes * 8;
			this.rijndael.Mode = System.Security.Cryptography.CipherMode.CBC;
			this.rijndael.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
			this.iv = new byte[CipherStream.BlockSizeBytes];
		}

		public void Dispose()
		{
			if (this.rijndael != null)
			{
				this.rijndael.Clear();
				if (this.rijndael != null)
					((System.IDisposable)this.rijndael).Dispose();
				this.rijndael = null;
			}
		}
	}
}
