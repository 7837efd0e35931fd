using System;
using System.Security.Cryptography.X509Certificates;

namespace App.Text
{
	/// <summary>
	/// Holds personal security variables. Implements PDF public key cryptography filter.
	/// </summary>
	internal partial class CertificateRecipient : RecipientBase
	{
		#region Fields

		/// <summary>
		/// Certificate used for decryption.
		/// </summary>
		X509Certificate2 certificate;
		/// <summary>
		/// Name of security handler.
		/// </summary>
		string handlerName;
		/// <summary>
		/// Name of public-key security handler.
		/// </summary>
		string handlerAlgorytm;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CertificateRecipient"/> class.
		/// </summary>
		/// <param name="handlerType">Type of the standard security handler.</param>
		/// <param name="certificate">Certificate used for decryption.</param>
		internal CertificateRecipient(RecipientInfo handlerType, X509Certificate2 certificate)
		{
			// A certificate without a private key cannot decrypt the session key, so it is
			// rejected before any field is set.
			if (!certificate.HasPrivateKey)
				throw new ArgumentException();

			this.certificate = certificate;

			this.handlerName = RecipientEncoder.ToString(handlerType);

			// Only RSA and DSA private keys are accepted; any other key type throws with that type
			// in the message.
			if (certificate.PrivateKey is System.Security.Cryptography.RSACryptoServiceProvider)
				this.handlerAlgorytm = StringTable.DecodeText297();
			else if (certificate.PrivateKey is System.Security.Cryptography.DSACryptoServiceProvider)
				this.handlerAlgorytm = StringTable.DecodeText298();
			else
				throw new ArgumentException(String.Format(StringTable.DecodeText299(), certificate.PrivateKey));
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets an algorithm that is used by cryptography handler.
		/// </summary>
		/// <value>
		/// An algorithm that is used by cryptography handler.
		/// </value>
		internal override string KeyAlgorithm
		{
			get
			{
				return handlerAlgorytm;
			}
		}
		#endregion
	}
}
