/*
 * Holds one comment marker segment. Reading takes the declared length, pulls the remaining bytes
 * as the payload and also turns them into text. Writing emits the base header followed by the
 * payload. GetLength and IsValid both count the two length bytes plus the payload.
 */
namespace ColorConversion
{
	using System.Text;
	using Vintasoft.Imaging;
	using Vintasoft.Imaging.Codecs.ImageFiles;
	using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

	internal partial class CommentSegment : JpegSegment
	{
		#region Fields

		byte[] payload;
		string text = string.Empty;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentSegment"/> class.
		/// </summary>
		internal CommentSegment()
			: base(JpegMarker.COM)
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="CommentSegment"/> class.
		/// </summary>
		internal CommentSegment(ImageFileSource source)
			: base(source, JpegMarker.COM)
		{
		}

		#endregion

		#region Properties

		[System.Runtime.CompilerServices.SpecialName]
		internal override int GetLength()
		{
			return 2 + GetPayload().Length;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetPayload(byte[] value)
		{
			payload = value;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Reads this segment from stream.
		/// </summary>
		internal override void ReadHeader()
		{

			base.ReadHeader();

			// The length field counts its own two bytes, so a declared length of 10 leaves 8
			// payload bytes.
			int payloadLength = length - 2;

			payload = source.ReadBytes(payloadLength);

			StringBuilder stringBuilder = new StringBuilder();
			// Each byte becomes one char with the same code value, so 0xE9 gives U+00E9; no
			// multi-byte decoding happens.
			for (int i = 0; i < payloadLength; i++)
				stringBuilder.Append((char)payload[i]);
			text = stringBuilder.ToString();
		}

		internal override bool IsValid()
		{
			if (length != GetLength())
				return false;

			return true;
		}

		internal override void Write(ImageFileSource destination)
		{
			base.Write(destination);

			destination.WriteBytes(GetPayload(), 0, GetPayload().Length);
		}

		#endregion

	}
}
