namespace App.Resources 
{
	/*
	Page Information Segment Data:
		4		Page bitmap width
		4		Page bitmap height
		4		Horizontal resolution
		4		Vertical resolution
		1		Page flags
		2		Striping information
	*/
	internal class PageInformationSegment : Jbig2Segment
	{
		#region PageFlags

		[global::System.Flags]
		internal enum PageFlags : byte
		{
			EventuallyLossless=0x1,
			ContainsRefinement=0x2,
			DefaultPixelValue=0x4,
			DefaultCombinationOperator=0x18,
			RequiresAuxiliaryBuffers=0x20,
			CombinationOperatorOverridden=0x40,
		}

		#endregion

		ushort striping;
		int width;
		int height;
		global::Vintasoft.Imaging.Resolution resolution;
		PageFlags flags;

		/// <summary>
		/// Initializes a new instance of the <see cref="PageInformationSegment"/> class.
		/// </summary>
		/// <param name="source">The source to read the segment.</param>
		/// <param name="offset">The offset of  the segment.</param>
		/// <param name="segmentType">The type of the segment.</param>
		internal PageInformationSegment(global::Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source,
			long offset,
			global::App.Resources.SegmentHeader segmentType)
			: base(source, offset, segmentType)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PageInformationSegment"/> class.
		/// </summary>
		/// <param name="file">The encoding state.</param>
		/// <param name="width">Image width.</param>
		/// <param name="height">Image height.</param>
		internal PageInformationSegment(global::App.Resources.Jbig2EncodingState file, int width, int height)
			: base(file)
		{
			this.width = width;
			this.height = height;
		}

		#region Properties

		internal global::Vintasoft.Imaging.Resolution GetResolution()
		{ 
			return this.resolution; 
		}

		internal void SetResolution(global::Vintasoft.Imaging.Resolution value)
		{ 
			this.resolution = value;
			
			this.OnChanged(new global::Vintasoft.Imaging.Codecs.ImageFiles.ImageFileBlockSourceInfoChangedEventArgs(true));
		}

		/// <summary>
		/// Gets the page flags.
		/// </summary>
		internal global::App.Resources.PageInformationSegment.PageFlags GetFlags()
		{ 
			return flags; 
		}

		/// <summary>
		/// Sets the page flags.
		/// </summary>
		internal void SetFlags(global::App.Resources.PageInformationSegment.PageFlags value)
		{ 
			flags = value; 
		}
		
		/// <summary>
		/// Gets a <see cref="System.Boolean"/> indicating whether the default pixel value flag is set.
		/// </summary>
		internal int GetWidth()
		{
			return this.width;
		}

		internal int GetHeight()
		{
			return this.height;
		}

		internal bool GetDefaultPixelValue()
		{
			return (this.flags & PageFlags.DefaultPixelValue) != 0;
		}

		internal void SetDefaultPixelValue(bool value)
		{
			if (value)
				this.flags |= PageFlags.DefaultPixelValue;
			else
				this.flags &= ~PageFlags.DefaultPixelValue;
		}

		internal void SetDefaultCombinationOperator(ModeByte value)
		{
			this.flags = (this.flags & ~PageFlags.DefaultCombinationOperator) | (PageFlags)(((int)value & 3) << 3);
		}

		/// <summary>
		/// The page information has no coded part: its data is made when it is written.
		/// </summary>
		internal void Encode()
		{
		}

		internal bool HasRefinement()
		{ 
			return (this.flags & PageFlags.ContainsRefinement) != 0; 
		}
		#endregion

			
		/// <summary>
		/// Parses the page segment from source.
		/// </summary>
		protected override void Parse()
		{
			// read page bitmap width
			this.width = this.Source.ReadInt32();
			// read page bitmap height
			this.height = this.Source.ReadInt32();
			// read horizontal resoultion
			uint horizontalResolutionPixelsPer10M = this.Source.ReadUInt32();
			// read vertical resoultion
			uint verticalResolutionPixelsPer10M = this.Source.ReadUInt32();
			float hRes, vRes;
			if ((horizontalResolutionPixelsPer10M < 2400) && (verticalResolutionPixelsPer10M < 2400))
			{
				hRes = horizontalResolutionPixelsPer10M;
				vRes = verticalResolutionPixelsPer10M;
			}
			else
			{
				// convert resolution from ppm to dpi
				hRes = (float)System.Math.Round( horizontalResolutionPixelsPer10M / (double)100 * 2.54f, 1);
				vRes = (float)System.Math.Round(verticalResolutionPixelsPer10M / (double)100 * 2.54f, 1);
			}
			if (horizontalResolutionPixelsPer10M == 0 || verticalResolutionPixelsPer10M == 0)
			{
				if (horizontalResolutionPixelsPer10M == 0 && verticalResolutionPixelsPer10M == 0)
				{
					hRes = global::Vintasoft.Imaging.Resolution.ScreenResolution.Horizontal;
					vRes = global::Vintasoft.Imaging.Resolution.ScreenResolution.Vertical;
				}
				else if (horizontalResolutionPixelsPer10M == 0)
					hRes = vRes;
				else if (verticalResolutionPixelsPer10M == 0)
					vRes = hRes;
			}
			this.resolution = new Vintasoft.Imaging.Resolution(hRes, vRes);
			// read flags
			this.flags = (PageFlags)Source.ReadByte();
			// read striping information
			this.striping = this.Source.ReadUInt16();
		}

		internal override byte[] GetSegmentData(out int length)
		{
			// create storage for segment data
			global::App.Resources.ByteWriter storage = new global::App.Resources.ByteWriter();

			storage.WriteInt32(this.width, 4);
			storage.WriteInt32(this.height, 4);
			storage.Write(System.Convert.ToUInt32(this.resolution.Horizontal * 100 / 2.54f), 4);
			storage.Write(System.Convert.ToUInt32(this.resolution.Vertical * 100 / 2.54f), 4);
			storage.WriteByte((byte)flags);
			storage.Write(striping, 2);

			length = 19;
			return storage.ToArray();
		}

	}
}
