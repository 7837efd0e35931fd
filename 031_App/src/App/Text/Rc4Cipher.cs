namespace App.Text
{
	/// <summary>
	/// Holds RC4 encryption routine.
	/// </summary>
	internal class Rc4Cipher
	{
		#region Fields

		byte[] sBox;
		byte[] key;

		#endregion


		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Rc4Cipher"/> class.
		/// </summary>
		internal Rc4Cipher()
		{
			// sBox is rebuilt from key at the start of every Transform, so one instance can be
			// reused with different keys.
			sBox = new byte[256];
			key = new byte[256];

			// The loop fills key with the identity permutation 1..255; key[0] keeps its default of
			// 0, so key[i] == i for every i.
			byte val = 0;
			while (val != 255)
			{
				val++;
				key[val] = val;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Encrypts the specified data by RC4 algorithm.
		/// </summary>
		/// <param name="source">The data to encrypt.</param>
		/// <param name="encryptKey">Encryption key.</param>
		internal void Transform(byte[] source, byte[] encryptKey)
		{
			byte[] box = sBox;
			// Keys longer than 256 bytes only use their first 256 bytes; an empty key throws on
			// the modulo below.
			key.CopyTo(box, 0);

			byte temp;
			int i = 0, j = 0;
			for (; i < 256; i++)
			{
				temp = box[i];
				j = (j + temp + encryptKey[i % encryptKey.Length]) % 256;
				box[i] = box[j];
				box[j] = temp;
			}

			i = 0;
			j = 0;
			// The data is transformed in place, and encryption and decryption are the same
			// operation.
			for (int n = 0; n < source.Length; n++)
			{
				i++;
				if (i == 256)
					i = 0;
				temp = box[i];
				j = (j + temp) % 256;
				box[i] = box[j];
				box[j] = temp;
				source[n] ^= box[(box[i] + temp) % 256];
			}
		}
		#endregion
	}
}
