namespace App.Resources 
{
	
	/// <summary>
	/// Represents JBIG2 Region segment information field.
	/// </summary>
	internal abstract class RegionSegment : Jbig2Segment
	{
		// Bitmap width
		int width;

		// Bitmap height
		int height;

		// Bitmap X location (top-left corner) of the subimage
		int x;

		// Bitmap Y location (top-left corner) of the subimage
		int y;

		// Flags
		ModeByte flags;

		// Segment region 
		BinaryBitmap region;

		/// <summary>
		/// Initializes a new instance of the <see cref="RegionSegment"/> class.
		/// </summary>
		/// <param name="source">The source to read the segment.</param>
		/// <param name="offset">The offset of  the segment.</param>
		/// <param name="segmentType">The type of the segment.</param>
		internal RegionSegment(global::Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source,
			long offset,
			global::App.Resources.SegmentHeader segmentType)
			: base(source, offset, segmentType)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RegionSegment"/> class.
		/// </summary>
		/// <param name="file">The encoding state.</param>
		/// <param name="width">Image width.</param>
		/// <param name="height">Image height.</param>
		internal RegionSegment(global::App.Resources.Jbig2EncodingState file, int width, int height)
			: base(file)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Gets the region bitmap.
		/// </summary>
		internal BinaryBitmap GetRegion()
		{ 
			return this.region; 
		}

		internal void SetRegion(BinaryBitmap value)
		{
			this.region = value;
		}

		internal int GetWidth()
		{
			return this.width;
		}

		internal int GetHeight()
		{
			return this.height;
		}

		internal int GetX()
		{
			return this.x;
		}

		internal void SetX(int value)
		{
			this.x = value;
		}

		internal int GetY()
		{
			return this.y;
		}

		internal void SetY(int value)
		{
			this.y = value;
		}

		internal ModeByte GetCombinationOperator()
		{
			return this.flags;
		}

		internal void SetCombinationOperator(ModeByte value)
		{
			this.flags = value;
		}


	    /// <summary>
		/// Parses the region segment information field from source.
		/// </summary>
		protected override void Parse()
		{
			// read bitmap width
			this.width = this.Source.ReadInt32();

			// read bitmap height
			this.height = this.Source.ReadInt32();

			// read bitmap X location (top-left corner) of the subimage
			this.x = this.Source.ReadInt32();

			// read bitmap Y location (top-left corner) of the subimage
			this.y = this.Source.ReadInt32();

			// read flags
			this.flags = (ModeByte)(byte)(this.Source.ReadByte() & 0x07);

			// Negative sizes are rejected, as is any area of 2^35 pixels or more. The product is
			// taken in long so it cannot overflow: 65536 x 65536 = 2^32 passes, while 2^18 x 2^18
			// = 2^36 throws.
			if (width < 0 || height < 0 || ((width * (long)height) >> 35) > 0)
				throw new global::Vintasoft.Imaging.Codecs.Jbig2DecoderException(global::App.Resources.LevelCode.InvalidImageSize);
		}

		internal override byte[] GetSegmentData(out int length)
		{
			// create storage for segment data
			global::App.Resources.ByteWriter storage = new global::App.Resources.ByteWriter();

			storage.WriteInt32(this.width, 4);
			storage.WriteInt32(this.height, 4);
			storage.WriteInt32(this.x, 4);
			storage.WriteInt32(this.y, 4);
			storage.WriteByte((byte)this.flags);

			// 17 = four 4-byte fields plus the flags byte. Only the 3-bit combination operator is
			// kept in flags.
			length = 17;
			return storage.ToArray();
		}
	}
}
