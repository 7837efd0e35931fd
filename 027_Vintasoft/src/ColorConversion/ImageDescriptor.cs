namespace ColorConversion
{
	/// <summary>
	/// Represents an image descriptor block of GIF file.
	/// </summary>
	internal partial class ImageDescriptor : GifBlock
	{
		internal const byte ImageSeparator = 0x2c;
		
		/// <summary>
		/// Flag indicates that the file has a local color table for this image.
		/// </summary>
		internal const int LocalColorTableFlag = 0x80;
	
		/// <summary>
		/// Flag indicates that the image is interlaced.
		/// </summary>
		internal const int InterlaceFlag = 0x40;

		/// <summary>
		/// Flag indicates that the local color table is sorted.
		/// </summary>
		internal const int SortFlag = 0x20;

		/// <summary>
		/// Mask of the Least Significant Three Bits of the packed fields,
		/// which are used to determine the size of the Local Color Table.
		/// </summary>
		internal const int ColorTableSizeMask = 0x07;

		/// <summary>
		/// Size of ImageDescriptor block.
		/// </summary>
		internal const int ImageDescriptorSize = 0x09;
		
		
		/// <summary>
		/// Left position offset.
		/// </summary>
		private ushort _left;
		
		/// <summary>
		/// Top position offset.
		/// </summary>
		private ushort _top;
		
		/// <summary>
		/// Image width.
		/// </summary>
		private ushort _width;
		
		/// <summary>
		/// Image height.
		/// </summary>
		private ushort _height;
		
		/// <summary>
		/// Indicates has an image descriptor a local color table or not.
		/// </summary>
		private bool _hasLocalColorTable;

		/// <summary>
		/// Indicates whether images should be displayed in an interlaced mode or a non-interlaced (sequential) mode.
		/// </summary>
		private bool _isInterlaced;

		/// <summary>
		/// Indicates whether image descriptor has a local color table sorted or not.
		/// </summary>
		private bool _isSorted;

		/// <summary>
		/// Local color table length.
		/// </summary>
		private uint _colorCount;
		
		/// <summary>
		/// Local color table.
		/// </summary>
		private ColorTable _localColorTable;
		
		/// <summary>
		/// LZW minimum code size.
		/// </summary>
		private byte _lzwMinimumCodeSize;
		
		/// <summary>
		/// Raster data.
		/// </summary>
		private SubBlockCollection _rasterData;
		
		/// <summary>
		/// Current image interlacing pass number.
		/// </summary>
		private int _interlacePass;

	
		
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ImageDescriptor"/> class.
		/// </summary>
		/// <param name="source">Image file from which data is read.</param>
		internal ImageDescriptor( Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource  source ) : base( source, source.Position - 1 )
		{
			Parse();
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ImageDescriptor"/> class.
		/// </summary>
		/// <param name="image">Image which will be used.</param>
		/// <param name="x">X position in source image.</param>
		/// <param name="y">Y position in source image.</param>
		/// <param name="width">Image width.</param>
		/// <param name="height">Image height.</param>
		/// <param name="palette">Local color table.</param>
		internal ImageDescriptor( Vintasoft.Imaging.VintasoftImage image, int x, int y, int width, int height, Vintasoft.Imaging.Palette palette )
		{
			if (palette != null)
				SetLocalColorTable( new ColorTable( palette ));
			StoreImage( image, x, y, width, height );
		}
		
		
		/// <summary>
		/// Gets a width of image.
		/// </summary>
		internal ushort ImageWidth
		{
			get
			{
				return  _width;
			}
		}
		
		
		/// <summary>
		/// Gets a color table size.
		/// </summary>
		internal uint ColorCount
		{
			get
			{
				return  _colorCount;
			}
		}
		
		/// <summary>
		/// Gets the local color table.
		/// </summary>
		internal ColorTable LocalColorTable
		{
			get
			{
				return  _localColorTable;
			}
		}
		
		/// <summary>
		/// Gets an LZW minimum code size.
		/// </summary>
		internal byte LzwMinimumCodeSize
		{
			get
			{
				return  _lzwMinimumCodeSize;
			}
		}
		
		
		/// <summary>
		/// Parses an image descriptor from ImageFile source.
		/// </summary>
		protected override void Parse()
		{
			_left = Source.ReadUInt16();
			_top = Source.ReadUInt16();
			_width = Source.ReadUInt16();
			_height = Source.ReadUInt16();

			byte packed = Source.ReadByte();
			_hasLocalColorTable  = ((packed & LocalColorTableFlag) > 0);
			_isInterlaced  = ((packed & InterlaceFlag) > 0);
			_isSorted  = ((packed & SortFlag) > 0);
			
			//size
			_colorCount = (uint)1 << (packed & ColorTableSizeMask) + 1;

			// The count is computed even without a local table; the table is read only when the
			// flag is set.
			if (_hasLocalColorTable) // it has a local color table
				_localColorTable = new ColorTable( Source, ColorCount );

			_lzwMinimumCodeSize = Source.ReadByte();

			// Raster data is read up to the terminator and kept compressed until CreateImage.
			_rasterData = new SubBlockCollection( Source );
			SetParsedLength();
		}
		
		/// <summary>
		/// Writes an image descriptor data to ImageFile source.
		/// </summary>
		protected override void Write( Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource  source )
		{
			source.WriteByte( ImageSeparator );

			source.WriteUInt16( _left );
			source.WriteUInt16( _top );
			source.WriteUInt16( _width );
			source.WriteUInt16( _height );
			
			// image, interlaced, sorted & colortable size
			byte packed = 0;
			if (_hasLocalColorTable)
				packed |= LocalColorTableFlag;

			if (_isInterlaced)
				packed |= InterlaceFlag;

			if (_isSorted)
				packed |= SortFlag;

			if (_hasLocalColorTable)
				packed |= (byte) ((BitUtil.GetBitLength( _colorCount - 1 ) - 1) & 0x07);

			source.WriteByte( packed );

			if (_hasLocalColorTable)
				_localColorTable.Save( source );

			source.WriteByte( _lzwMinimumCodeSize );
			_rasterData.Save( source );
		}
		
		
		/// <summary>
		/// Gets an image descriptor as VintasoftImage.
		/// </summary>
		internal Vintasoft.Imaging.VintasoftImage CreateImage()
		{
			Vintasoft.Imaging.VintasoftImage image = new Vintasoft.Imaging.VintasoftImage(ImageWidth,
                                ImageHeight,
								Vintasoft.Imaging.PixelFormat.Indexed8 );
			Vintasoft.Imaging.PixelManipulator pixelManipulator = image.OpenPixelManipulator();
			pixelManipulator.LockPixels( new System.Drawing.Rectangle( 0, 0, ImageWidth, ImageHeight), 
			                                Vintasoft.Imaging.BitmapLockMode.Write ); 
			LzwDecoder decompresser = new LzwDecoder();

			byte[] data = _rasterData.GetAllData();
			using( System.IO.Stream stream = new System.IO.MemoryStream())
			{
				decompresser.Decompress( data,
								data.Length,
								stream,
								LzwMinimumCodeSize );
				// The decompressed stream is rewound so the rows are read from the first pixel.
				stream.Position = 0;
				if (IsInterlaced())
				{
					// Interlaced rows come in four passes: every 8th row from 0, every 8th from 4,
					// every 4th from 2, then every 2nd from 1. The order must match the stored row
					// order.
					ReadRows( pixelManipulator,stream, 0, 8 );
					ReadRows( pixelManipulator,stream, 4, 8 );
					ReadRows( pixelManipulator,stream, 2, 4 );
					ReadRows( pixelManipulator,stream, 1, 2 );
				}
				else
					ReadRows( pixelManipulator,stream, 0, 1 );
			}
			// Pixels are unlocked before the manipulator is closed.
			pixelManipulator.UnlockPixels();
			image.ClosePixelManipulator(true);
			return image;
		}
	}
}
