using System;
using System.Security.Cryptography;

using Vintasoft.Imaging.Pdf.Security;

namespace App.Text
{
	internal partial class EncryptionSettings
	{
		/// <summary>
		/// Creates the cipher objects the algorithm needs.
		/// </summary>
		void Init()
		{
			md5 = MD5.Create();
			if (algorithm == EncryptionAlgorithm.RC4)
				rc4Cipher = new Rc4Cipher();
			else if (algorithm == EncryptionAlgorithm.AES)
				cipherStream = new CipherStream(keyLengthInBytes == 32 ? 256 : 128);
		}

		/// <summary>
		/// Sets the file encryption key of the security handler.
		/// </summary>
		internal void SetEncryptKey(byte[] key)
		{
			encryptKey = key;
		}

		/// <summary>
		/// Encrypts the data of a string or stream of the specified indirect object.
		/// </summary>
		internal byte[] Encrypt(byte[] data, int objectNumber, int generation)
		{
			switch (algorithm)
			{
				case EncryptionAlgorithm.RC4:
					byte[] result = (byte[])data.Clone();
					rc4Cipher.Transform(result, GetObjectKey(objectNumber, generation));
					return result;
				case EncryptionAlgorithm.AES:
					return cipherStream.Encrypt(GetObjectKey(objectNumber, generation), data);
			}
			return data;
		}

		/// <summary>
		/// Decrypts the data of a string or stream of the specified indirect object.
		/// </summary>
		internal byte[] Decrypt(byte[] data, int objectNumber, int generation)
		{
			if (algorithm == EncryptionAlgorithm.AES)
				return cipherStream.Decrypt(GetObjectKey(objectNumber, generation), data);
			// RC4 is its own inverse
			return Encrypt(data, objectNumber, generation);
		}

		/// <summary>
		/// Returns the key of an object (ISO 32000-1, 7.6.2, algorithm 1; AES-256 uses the file key itself).
		/// </summary>
		byte[] GetObjectKey(int objectNumber, int generation)
		{
			if (algorithm == EncryptionAlgorithm.AES && keyLengthInBytes == 32)
				return encryptKey;
			bool aes = algorithm == EncryptionAlgorithm.AES;
			byte[] buffer = new byte[encryptKey.Length + 5 + (aes ? 4 : 0)];
			Array.Copy(encryptKey, buffer, encryptKey.Length);
			int i = encryptKey.Length;
			buffer[i++] = (byte)objectNumber;
			buffer[i++] = (byte)(objectNumber >> 8);
			buffer[i++] = (byte)(objectNumber >> 16);
			buffer[i++] = (byte)generation;
			buffer[i++] = (byte)(generation >> 8);
			if (aes)
			{
				// the bytes "sAlT"
				buffer[i++] = 0x73;
				buffer[i++] = 0x41;
				buffer[i++] = 0x6C;
				buffer[i++] = 0x54;
			}
			byte[] hash = md5.ComputeHash(buffer);
			int length = Math.Min(encryptKey.Length + 5, 16);
			byte[] key = new byte[length];
			Array.Copy(hash, key, length);
			return key;
		}
	}
}
