using System;

namespace Vintasoft.Imaging.Codecs.Encoders
{
	/// <summary>
	/// The exception that is thrown when error is occurred on JBIG2 encoding.
	/// </summary>
	[Serializable]
	public sealed class Jbig2EncoderException : EncoderException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Jbig2EncoderException"/> class.
		/// </summary>
		/// <param name="message">The message that describes the exception.</param>
		internal Jbig2EncoderException(string message)
			: base(message)
		{
		}
	}
}
