using System;
using System.Security.Cryptography;

namespace App.Text
{
	/// <summary>
	/// Base cryptography handler.
	/// </summary>
	internal abstract class RecipientBase
	{
		#region Abstract methods

		/// <summary>
		/// When implemented in derived class, gets a name of cryptography handler.
		/// </summary>
		/// <value>The name of cryptography handler.</value>
		internal abstract string Filter { get; }

		/// <summary>
		/// When implemented in derived class, gets an algorithm that is used by cryptography handler.
		/// </summary>
		/// <value>An algorithm that is used by cryptography handler.</value>
		internal abstract string KeyAlgorithm { get; }

		/// <summary>
		/// When implemented in derived class, gets a version of cryptography handler.
		/// </summary>
		/// <value>A version of cryptography handler.</value>
		internal abstract int Version { get; }

		/// <summary>
		/// When implemented in derived class, encrypts the encryption key.
		/// </summary>
		/// <param name="source">The source data that must be encrypted.</param>
		/// <returns>
		/// Encrypted data.
		/// </returns>
		internal abstract byte[] EncryptSessionKey(byte[] source);

		/// <summary>
		/// When implemented in derived class, decrypts the encryption key.
		/// </summary>
		/// <param name="source">The source encrypted data.</param>
		/// <returns>
		/// Decrypted data.
		/// </returns>
		internal abstract byte[] DecryptSessionKey(byte[] source);
		#endregion

		#region Methods

		/// <summary>
		/// Returns a System.String that represents the current System.Object.
		/// </summary>
		/// <returns>A System.String that represents the current System.Object.</returns>
		public override string ToString()
		{
			// Filter and KeyAlgorithm are abstract, so the text depends on the derived handler.
			return String.Format(StringTable.DecodeText300(), Filter, KeyAlgorithm);
		}
		#endregion

	}
}
