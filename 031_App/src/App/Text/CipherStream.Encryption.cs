using System;
using System.IO;
using System.Security.Cryptography;

namespace App.Text
{
	internal partial class CipherStream
	{
		static readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

		/// <summary>
		/// Encrypts data with AES in CBC mode: the result is a random initialization vector
		/// followed by the cipher text of the PKCS#7-padded data (ISO 32000-1, 7.6.2).
		/// </summary>
		internal byte[] Encrypt(byte[] key, byte[] data)
		{
			random.GetBytes(iv);
			using (ICryptoTransform transform = rijndael.CreateEncryptor(key, iv))
			{
				byte[] cipherText = transform.TransformFinalBlock(data, 0, data.Length);
				byte[] result = new byte[BlockSizeBytes + cipherText.Length];
				Array.Copy(iv, result, BlockSizeBytes);
				Array.Copy(cipherText, 0, result, BlockSizeBytes, cipherText.Length);
				return result;
			}
		}

		/// <summary>
		/// Decrypts data written by <see cref="Encrypt"/>: the first 16 bytes are the initialization vector.
		/// </summary>
		internal byte[] Decrypt(byte[] key, byte[] data)
		{
			if (data.Length < BlockSizeBytes)
				return new byte[0];
			Array.Copy(data, iv, BlockSizeBytes);
			// a cipher text that is not a whole number of blocks is cut to whole blocks
			int length = (data.Length - BlockSizeBytes) / BlockSizeBytes * BlockSizeBytes;
			if (length == 0)
				return new byte[0];
			using (ICryptoTransform transform = rijndael.CreateDecryptor(key, iv))
				return transform.TransformFinalBlock(data, BlockSizeBytes, length);
		}
	}
}
