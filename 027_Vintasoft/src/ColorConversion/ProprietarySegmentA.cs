/*
 * Handles an APP7 segment that starts with a fixed identifier, followed by two 16-bit words and a
 * block of data. Reading records where the data starts and how long it is, then skips over it.
 * Write first loads the data when it is not yet loaded, then emits the identifier, both words and
 * the data.
 */
namespace ColorConversion
{
	using Vintasoft.Imaging;
	using Vintasoft.Imaging.Codecs.ImageFiles;
	using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

	/// <summary>
	/// Application marker segment with a proprietary identifier.
	/// </summary>
	internal partial class ProprietarySegmentA : ApplicationSegment
	{
		static byte[] identifier = new byte[] { 0x56, 0x53, 0x42, 0x41, 0x00 };

		ushort firstWord;

		ushort secondWord;


		internal ProprietarySegmentA()
		  : base(JpegMarker.APP7)
	{
	}


		internal ProprietarySegmentA(ImageFileSource source)
		  : base(source, JpegMarker.APP7)
		{
		}


		#region Properties and methods

		[System.Runtime.CompilerServices.SpecialName]
		internal override int GetLength()
		{
			// Counts the length field, the identifier, the two words and the data; data must be
			// non-null here.
			return 2 + identifier.Length + 4 + data.Length;
		}


		[System.Runtime.CompilerServices.SpecialName]
		internal void SetFirstWord(ushort value)
		{
			firstWord = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetSecondWord(ushort value)
		{
			secondWord = value;
		}

		#endregion

		#region Methods

		internal override void ReadContent()
		{
			if (!HasIdentifier(source.Stream))
				return;

			length = source.ReadUInt16();
			source.Position += identifier.Length;

			firstWord = source.ReadUInt16();
			secondWord = source.ReadUInt16();
			dataOffset = source.Position;
			// The length counts its own two bytes, the identifier and the four word bytes: a
			// length of 30 leaves 30 - 2 - 5 - 4 = 19 data bytes.
			dataLength = length - 2 - identifier.Length - 2 - 2;// this bytes include user tag length (4 bytes)
			source.Position += length - 2 - identifier.Length - 2 - 2;// skib data for performance reason
		}

		internal override bool IsValid()
		{
			return true;
		}

		internal override void Write(ImageFileSource destination)
		{
			if (!isDataLoaded)
				LoadData();
			base.Write(destination);

			destination.WriteBytes(identifier, 0, identifier.Length);
			destination.WriteUInt16(firstWord);
			destination.WriteUInt16(secondWord);

			destination.WriteBytes(data, 0, data.Length);
		}

		#endregion

	}
}
