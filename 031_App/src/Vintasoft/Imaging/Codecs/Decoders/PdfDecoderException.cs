using System;
using System.Runtime.Serialization;

namespace Vintasoft.Imaging.Codecs.Decoders
{
	/// <summary>
	/// Exception of the <see cref="PdfDecoder"/>.
	/// </summary>
	[Serializable]
	public class PdfDecoderException : DecoderException
	{

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfDecoderException"/> class.
		/// </summary>
		public PdfDecoderException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfDecoderException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public PdfDecoderException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfDecoderException"/> class with serialized data.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		protected PdfDecoderException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfDecoderException"/> class with a specified 
		/// error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
		public PdfDecoderException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		#endregion

	}
}
