namespace ColorConversion
{
	using Vintasoft.Imaging;
	using Vintasoft.Imaging.Codecs.ImageFiles;
	using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

	/// <summary>
	/// <b>DRI</b> marker segment.
	/// </summary>
	internal class RestartIntervalSegment : JpegSegment
	{
		#region Fields

		ushort restartInterval;

		internal ushort GetRestartInterval() => restartInterval;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RestartIntervalSegment"/> class.
		/// </summary>
		internal RestartIntervalSegment()
			: base(JpegMarker.DRI)
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="RestartIntervalSegment"/> class.
		/// </summary>
		internal RestartIntervalSegment(ImageFileSource source)
			: base(source, JpegMarker.DRI)
		{
		}

		#endregion

		#region Properties

		[System.Runtime.CompilerServices.SpecialName]
		internal override int GetLength()
		{
			// Fixed size: two length bytes and one 16-bit interval, always 4.
			return 2 + 2;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Reads this segment from stream.
		/// </summary>
		internal override void ReadHeader()
		{
			base.ReadHeader();

			// An unsigned 16-bit interval, from 0 to 65535.
			restartInterval = source.ReadUInt16();
		}

		internal override bool IsValid()
		{
			// Any other declared length makes the segment invalid, even though ReadHeader reads
			// only two bytes.
			if (length != GetLength())
				return false;

			return true;
		}

		internal override void Write(ImageFileSource destination)
		{
			base.Write(destination);
			destination.WriteUInt16(restartInterval);
		}

		#endregion
	}
}
