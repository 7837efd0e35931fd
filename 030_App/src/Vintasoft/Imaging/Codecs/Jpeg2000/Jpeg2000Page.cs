using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.ImageProcessing;
using App;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg2000;


namespace Vintasoft.Imaging.Codecs.Jpeg2000
{
	/// <summary>
	/// Represents the page of image file in JPEG 2000 format.
	/// </summary>
	public partial class Jpeg2000Page : ImagePage
	{
		#region Fields

		bool _resolutionChanged = false;

		/// <summary>
		/// File format of JPEG 2000 image.
		/// </summary>
		Jpeg2000FileFormat _jpeg2000FileFormat;

		/// <summary>
		/// The width of page (in pixels).
		/// </summary>
		int _width = -1;
		/// <summary>
		/// The height of page (in pixels).
		/// </summary>
		int _height = -1;

		/// <summary>
		/// Resolution of page (in pixels per inch).
		/// </summary>
		Resolution _bitmapResolution;

		/// <summary>
		/// Page has palette.
		/// </summary>
		bool _hasPalette;

		/// <summary>
		/// Palette of page.
		/// </summary>
		Palette _palette = null;

		Jpeg2000EncoderSettings _encoderSettings;

		/// <summary>
		/// JP2-file signature.
		/// </summary>
		Signature _signatureBox;

		/// <summary>
		/// File type information.
		/// </summary>
		FileType _fileTypeBox;

		/// <summary>
		/// JP2 header file.
		/// </summary>
		Jpeg2000Header _jp2HeaderBox;

		/// <summary>
		/// Codestrem of JPEG 2000 file.
		/// </summary>
		ContiguousCodestream _codestreamBox;

		/// <summary>
		/// Array of palette colors.
		/// </summary>
		int[] _paletteValues;

		/// <summary>
		/// Number of image components.
		/// </summary>
		int _componentCount;

		/// <summary>
		/// Page is raw JPEG 2000 image.
		/// </summary>
		bool _onlyCodestream;
		/// <summary>
		/// Page tiles are decoded.
		/// </summary>
		bool _tileDecoded;

		/// <summary>
		/// The level of DWT (Discrete Wavelet Transform).
		/// </summary>
		int _waveletLevelCount;

		/// <summary>
		/// The list of JP2 or JP2 boxes.
		/// </summary>
		List<BoxBase> _boxes = null;

		#endregion

		#region Constructors

		/// <summary>
		///  Initializes a new instance of the <see cref="Jpeg2000Page"/> class.
		/// </summary>
		/// <param name="source">Source for Jpeg2000Page.</param>
		/// <param name="offset">Size of not decoded part of file.</param>
		internal Jpeg2000Page(ImageFileSource source, long offset)
			: base(source, offset)
		{
			// The constructor parses the source immediately, so an unsupported or malformed file
			// throws here.
			Parse();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Jpeg2000Page"/> class.
		/// </summary>
		/// <param name="image">Sorce image.</param>
		/// <param name="encoderSettings">JPEG 2000 encoding settings which specify 
		/// format of encoded JPEG 2000 image.</param>
		/// <param name="progressHandler">Handler for the JPEG 2000 compression progress.</param>
		internal Jpeg2000Page(
			VintasoftImage image,
			Jpeg2000EncoderSettings encoderSettings,
			EventHandler<ProgressEventArgs> progressHandler
			)
			:
			base(null, -1)
		{
			// The -1 values mean "not read yet" for the lazy Width and Height; they are
			// overwritten at once here.
			_width = -1;
			_height = -1;

			_width = image.Width;
			_height = image.Height;
			_bitmapResolution = image.Resolution;

			#region Convert the pixel format

			PixelFormat newPixelFormat = PixelFormat.Undefined;

			// The encoder accepts only 8-bit gray or indexed, Bgr24 and Bgra32. Other formats are
			// converted first. Formats not listed stay as they are and fail in the next switch.
			switch (image.PixelFormat)
			{
				case PixelFormat.BlackWhite:
				case PixelFormat.Indexed1:
				case PixelFormat.Indexed4:
					newPixelFormat = PixelFormat.Indexed8;
					break;

				case PixelFormat.Gray16:
					newPixelFormat = PixelFormat.Gray8;
					break;

				case PixelFormat.Bgr555:
				case PixelFormat.Bgr565:
				case PixelFormat.Bgr32:
				case PixelFormat.Bgr48:
					newPixelFormat = PixelFormat.Bgr24;
					break;

				case PixelFormat.Bgra64:
					newPixelFormat = PixelFormat.Bgra32;
					break;
			}

			if (newPixelFormat != PixelFormat.Undefined)
			{
				ChangePixelFormatCommand command = new ChangePixelFormatCommand(newPixelFormat);
				// Execute returns a new image. This copy is disposed once it is no longer
				// needed; the caller's image is left alone.
				image = command.Execute(image);
			}

			#endregion

			#region Encode palette

			switch (image.PixelFormat)
			{
				case PixelFormat.Indexed8:
				case PixelFormat.Gray8:
					// Gray8 is stored as one paletted component, the same as Indexed8.
					_componentCount = 1;
					_hasPalette = true;
					_palette = image.Palette;
					break;

				case PixelFormat.Bgr24:
					_componentCount = 3;
					_hasPalette = false;
					break;

				case PixelFormat.Bgra32:
					_componentCount = 4;
					_hasPalette = false;
					break;

				default:
					throw new NotSupportedException(ExceptionMessages.PixelFormatNotSupported);
			}

			#endregion

			#region Create labeled image

			Bitmap bitmap = null;
			int textOffset = 5;
			int paddingLeft = 5;
			// This stores 5 as the wavelet level count. The value is only read back through
			// WaveletLevelCount.
			SetWaveletLevelCount(paddingLeft);

			#region Create default labeled image

			// Width and Height are already set from the source image, so the label is sized to the
			// image being encoded.
			int width = Width;
			int height = Height;

			using (Bitmap defaultBitmap = new Bitmap(1, 1))
			{
				float dpiX, dpiY;

				#region Set default resolution / Set screen resolution

				Resolution resolution = Resolution;
				dpiX = resolution.Horizontal;
				dpiY = resolution.Vertical;

				if (dpiX > 32 && dpiY > 32)
					defaultBitmap.SetResolution(dpiX, dpiY);
				else
				{
					dpiX = ImagingEnvironment.ScreenDpiX;
					dpiY = ImagingEnvironment.ScreenDpiY;
				}

				#endregion

				using (Graphics defaultGraphics = Graphics.FromImage(defaultBitmap))
				{
					string labelString = Resources.EXPORT_COMPRESSED;
					Font labelFont = new Font(Resources.TITLE_FONT_NAME, 10f, FontStyle.Bold);
					SizeF labelSize = defaultGraphics.MeasureString(labelString, labelFont);
					float currTextOffset = 30;
					float currPaddingLeft = 4;
					if (labelSize.Width > width)
					{
						currTextOffset = 1;
						labelString = Resources.EXPORT_COMP;
						labelSize = defaultGraphics.MeasureString(labelString, labelFont);
					}
					else if (labelSize.Height > height)
					{
						currPaddingLeft = 1;

						float aspectRatio = labelSize.Height / height;
						if (aspectRatio > 2.5f)
							aspectRatio = 2.5f;

						labelFont = new Font(
							Resources.TITLE_FONT_NAME,
							10 / aspectRatio,
							FontStyle.Bold);

						labelSize = defaultGraphics.MeasureString(labelString, labelFont);
					}
					else if (labelSize.Width * 2 < width)
					{
						float ratioX = width / (labelSize.Width * 2);
						float ratioY = height / labelSize.Height;

						if (ratioY < ratioX)
						{
							currPaddingLeft = 1;
							textOffset = 0;
						}

						float aspectRatio = (ratioX > ratioY) ? ratioY : ratioX;
						float newFontSize = 10 * aspectRatio;
						if (newFontSize > 72)
							newFontSize = 72;

						labelFont = new Font(Resources.TITLE_FONT_NAME, newFontSize, FontStyle.Bold);

						labelSize = defaultGraphics.MeasureString(labelString, labelFont);
					}


					// if width of label is too high.
					if (width < labelSize.Width)
						labelSize.Width = width;

					// if width of label width paddings is less that 60
					if (width - labelSize.Width < 60)
						currTextOffset = (int)((width - labelSize.Width)/2);


					System.Drawing.Imaging.PixelFormat pixelFormat = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
					System.Drawing.Imaging.PixelFormat convertedOriginalImagePixelFormat =
						VintasoftImage.ConvertPixelFormat(image.PixelFormat);

					switch (convertedOriginalImagePixelFormat)
					{
						case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
						case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
						case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
						case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
							pixelFormat = convertedOriginalImagePixelFormat;
							break;
						default:
							break;
					}

					bitmap = new Bitmap(
						(int)labelSize.Width + (int)currTextOffset,
						(int)labelSize.Height + (int)currPaddingLeft,
						pixelFormat);

					if (dpiX > 5 && dpiY > 5)
						bitmap.SetResolution(dpiX, dpiY);

					using (Graphics g = Graphics.FromImage(bitmap))
					{
						Brush backgroundBrush = Brushes.White;
						Brush foregroundBrush = Brushes.Black;

						if (Palette != null)
						{
							if (Palette.IsBlackWhiteInverted)
							{
								backgroundBrush = Brushes.Black;
								foregroundBrush = Brushes.White;
							}
						}

						g.FillRectangle(backgroundBrush, 0, 0, bitmap.Width, bitmap.Height);

						StringFormat sf = new StringFormat();
						sf.Alignment = StringAlignment.Center;
						sf.LineAlignment = StringAlignment.Center;
						g.DrawString(
							labelString,
							labelFont,
							foregroundBrush,
							new RectangleF(0, 0, bitmap.Width, bitmap.Height),
							sf);
					}
				}
			}

			#endregion

			using (VintasoftImage labeledImage = new VintasoftImage(bitmap))
			{
				#region Convert label image pixel format

				if (image.PixelFormat != labeledImage.PixelFormat)
				{
					if (image.PixelFormat == PixelFormat.Indexed8)
					{
						ChangePixelFormatToPaletteCommand command = new ChangePixelFormatToPaletteCommand(
							image.PixelFormat,
							image.Palette);
						command.ExecuteInPlace(labeledImage);
					}
					else
					{
						ChangePixelFormatCommand command = new ChangePixelFormatCommand(image.PixelFormat);
						command.ExecuteInPlace(labeledImage);
					}
				}

				#endregion

				#region Set overlay label

				if (Width > 32 && Height > 32)
				{
					OverlayCommand command = new OverlayCommand(
						labeledImage,
						new Point((Width - bitmap.Width) / 2, textOffset));
					// Execute returns a new labeled image instead of changing the image that was
					// passed in, so the caller's image is not modified.
					VintasoftImage overlayImage = command.Execute(image);
					if (newPixelFormat != PixelFormat.Undefined)
						image.Dispose();
					image = overlayImage;
					newPixelFormat = image.PixelFormat;
				}

				#endregion
			}
			bitmap.Dispose();
			bitmap = null;

			#endregion

			_encoderSettings = encoderSettings;
			_jpeg2000FileFormat = encoderSettings.FileFormat;

			_boxes = new List<BoxBase>();

			#region Encode signature box

			_signatureBox = new Signature();
			_boxes.Add(_signatureBox);

			#endregion

			#region Encode file type box

			_fileTypeBox = new FileType();
			_boxes.Add(_fileTypeBox);

			#endregion

			#region Encode JP2 header file

			// The header is told the image is gray only when it is paletted and its palette is
			// gray. Coloured palettes are added below through SetPalette.
			_jp2HeaderBox = new Jpeg2000Header(
				_height,
				_width,
				_componentCount,
				_hasPalette && Palette.IsGray,
				Resolution);
			_boxes.Add(_jp2HeaderBox);

			#endregion

			#region Create palette

			// Coloured palettes need lossless compression and a JP2 container. Lossy or
			// raw-codestream output with such a palette throws.
			if (_componentCount == 1 && image.Palette.ColorCount > 0 && !image.Palette.IsGray)
			{
				if (encoderSettings.CompressionType == Jpeg2000CompressionType.Lossy)
					throw new Jpeg2000EncoderException(ExceptionMessages.LOSSY_COMPRESSION_PALETTE_NOT_SUPPORTED);
				if (_jpeg2000FileFormat == Jpeg2000FileFormat.J2kFile)
					throw new Jpeg2000EncoderException(ExceptionMessages.J2K_PALETTE_NOT_SUPPORTED);

				_paletteValues = image.Palette.GetAsArray();
				bool encodeChannel = encoderSettings.EncodeAlphaChannelInPalette;
				_jp2HeaderBox.SetPalette(_paletteValues, encodeChannel);
			}

			#endregion

			#region Encode codestream box

			// The codestream gets the box list so it can take the earlier boxes into account when
			// encoding.
			_codestreamBox = new ContiguousCodestream(
				_height,
				_width,
				_componentCount,
				BitsPerPixel,
				encoderSettings,
				_boxes,
				progressHandler
			);

			#endregion

			#region Copy pixels of input image to codestream

			PixelManipulator pixelManipulator = image.GetPixelManipulator();
			pixelManipulator.LockPixelsForSerialAccess(
					new Rectangle(0, 0, _width, _height),
					BitmapLockMode.Read,
					image.PixelFormat); // locks the image

			byte[] imgData = pixelManipulator.SerialBuffer; // get the sequential access buffer

			switch (_componentCount)
			{
				case 1: // only one component - single color per pixel
					// One component is written as a 2-D [row, column] array.
					_codestreamBox.Components[0].AllocateMemory();
					byte[,] rowData = _codestreamBox.Components[0].UncompressedData;

					for (int i = 0; i < _height; ++i)
					{
						pixelManipulator.ReadRowAndMoveToNext();		// while there is a next row - read next row
						for (int j = 0; j < _width; ++j)
						{
							rowData[i, j] = imgData[j];
						}
					}
					break;

				case 3: // 3 components - RGB
					// Three and four components are copied as a flat interleaved buffer, one
					// locked row (width*3 or width*4 bytes) at a time.
					_codestreamBox.SetUncompressedData(new byte[_height * _width * 3]);

					int lineBytesSize = _width * 3;
					int length = lineBytesSize * _height;
					int index = 0;
					while (index < length)
					{
						pixelManipulator.ReadRowAndMoveToNext();
						Array.Copy(imgData, 0, _codestreamBox.GetUncompressedData(), index, lineBytesSize);
						index += lineBytesSize;
					}
					break;
				case 4: // 4 components - ARGB
					_codestreamBox.SetUncompressedData(new byte[_height * _width * 4]);

					int lineBytesSizeRGBA = _width * 4;
					int lengthRGBA = lineBytesSizeRGBA * _height;
					int indexRGBA = 0;
					while (indexRGBA < lengthRGBA)
					{
						pixelManipulator.ReadRowAndMoveToNext();
						Array.Copy(imgData, 0, _codestreamBox.GetUncompressedData(), indexRGBA, lineBytesSizeRGBA);
						indexRGBA += lineBytesSizeRGBA;
					}
					break;
			}

			pixelManipulator.UnlockPixels(); // it's important to unlock the pixels, otherwise the application will not be able to alter the image, and also it may end up in a deadlock

			#endregion

			pixelManipulator = null;

			// The manipulator must be closed before the converted copy is disposed below.
			image.ClosePixelManipulator(false);

			// Only the temporary converted or labeled image is disposed here; the caller's image
			// is never disposed.
			if (newPixelFormat != PixelFormat.Undefined)
				image.Dispose();

			// encode to file
			try
			{
				_onlyCodestream = false;
				// If encoding leaves tiles decoded or throws a decoder exception, the page is
				// marked as raw codestream only, and the exception is not propagated.
				_codestreamBox.Encode();
				if (_codestreamBox.TileDecoded())
					_onlyCodestream = true;
			}
			catch (Jpeg2000DecoderException)
			{
				_onlyCodestream = true;
			}

			// After encoding, the uncompressed component buffers are released; only the encoded
			// data is kept.
			for (int i = 0; i < _componentCount; ++i)
			{
				_codestreamBox.Components[i].UncompressedData = null;
			}
		}


		#endregion


		#region Properties

		#region Public:

		/// <summary>
		/// Gets the file format of JPEG 2000 image.
		/// </summary>
		public Jpeg2000FileFormat FileFormat
		{
			get
			{
				return _jpeg2000FileFormat;
			}
		}

		#endregion

		#region Protected:

		/// <summary>
		/// Gets image width.
		/// </summary>
		public override int Width
		{
			get
			{
				// Width and Height are read lazily from the codestream size box when they were not
				// set at construction.
				if (_width < 0)
					_width = _codestreamBox.SizeBox.XSiz;

				return _width;
			}
		}

		/// <summary>
		/// Gets image height.
		/// </summary>
		public override int Height
		{
			get
			{
				if (_height < 0)
					_height = _codestreamBox.SizeBox.YSiz;

				return _height;
			}
		}

		/// <summary>
		/// Gets a value indicating the bits per pixel for the page.
		/// </summary>
		public override int BitsPerPixel
		{
			get
			{
				// A paletted page is always 8 bpp. Otherwise each component adds 8 bits, for
				// example 3 components give 24.
				if (_hasPalette)
					return 8;
				return _componentCount * 8;
			}
		}

		/// <summary>
		/// Gets a <see cref="Resolution"/> structure that contains the resolution for the page in pixels per inch.
		/// </summary>
		public override Resolution Resolution
		{
			get
			{
				// A zero resolution falls back first to the capture resolution, then to the
				// display resolution, and finally to the screen DPI. The result is cached in the
				// field.
				if (_bitmapResolution.Horizontal == 0 || _bitmapResolution.Vertical == 0)
				{
					if (_jp2HeaderBox != null && _jp2HeaderBox.ResolutionBox != null)
					{
						if (_jp2HeaderBox.ResolutionBox.CaptureResolutionBox != null)
							_bitmapResolution = _jp2HeaderBox.ResolutionBox.CaptureResolutionBox.GetResolutionInPixelPerInches();
						else
							_bitmapResolution = _jp2HeaderBox.ResolutionBox.DisplayResolutionBox.GetResolutionInPixelPerInches();
					}
					else
						_bitmapResolution = new Resolution(ImagingEnvironment.ScreenDpiX, ImagingEnvironment.ScreenDpiY);
				}

				return _bitmapResolution;
			}
			set
			{
				SetResolution(value);
			}
		}

		/// <summary>
		/// Color space type of JPEG 2000 image.
		/// </summary>
		public ColorSpaceType ColorSpace
		{
			get
			{
				// A raw codestream has no colour specification, so the colour space is inferred:
				// one component is grayscale, anything else is sRGB.
				if (_jp2HeaderBox != null)
					return _jp2HeaderBox.ColorspecificationBox.Method;
				else
				{
					if (_componentCount == 1)
						return ColorSpaceType.Grayscale;
					return ColorSpaceType.sRGB;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether page has palette.
		/// </summary>
		public bool HasPalette
		{
			get { return _hasPalette; }
		}

		/// <summary>
		/// Gets the palette of the page of JPEG 2000 image.
		/// </summary>
		public override Palette Palette
		{
			get
			{
				if (_hasPalette)
				{
					if (_palette == null)
						_palette = new Palette(PaletteValues);
				}
				// A copy is returned so callers cannot change the cached palette.
				if (_palette != null)
					return new Palette(_palette);
				else
					return null;
			}
		}

		/// <summary>
		/// Gets the level of DWT (Discrete Wavelet Transform).
		/// </summary>
		public int WaveletLevels
		{
			get
			{
				return _codestreamBox.Components[0].DecompositionLevelCount;
			}
		}

		/// <summary>
		/// Gets the order in which the packets have been encoded in the codestream.
		/// </summary>
		public ProgressionOrder ProgressionOrder
		{
			get
			{
				return _codestreamBox.Components[0].ProgressionOrder;
			}
		}

		/// <summary>
		/// Gets the total number of layers defined this SOT marker segment(s).
		/// </summary>
		public int QualityLayerCount
		{
			get
			{
				return _codestreamBox.Components[0].LayerCount;
			}
		}

		/// <summary>
		/// Gets the height of tile.
		/// </summary>
		public int TileHeight
		{
			get
			{
				return _codestreamBox.TileManager.TileHeight;
			}
		}

		/// <summary>
		/// Gets the width of tile.
		/// </summary>
		public int TileWidth
		{
			get
			{
				return _codestreamBox.TileManager.TileWidth;
			}
		}

		/// <summary>
		/// Gets the number of tiles in the page.
		/// </summary>
		public int TileCount
		{
			get
			{
				return _codestreamBox.TileManager.TileCount;
			}
		}

		#endregion

		#region Internal:

		/// <summary>
		/// Gets the encoder settings which was user to encode this JPEG 2000 page.
		/// </summary>
		internal Jpeg2000EncoderSettings EncoderSettings
		{
			get { return _encoderSettings; }
		}

		/// <summary>
		/// Gets a signature box.
		/// </summary>
		internal Signature SignatureBox
		{
			get
			{
				return _signatureBox;
			}
		}

		/// <summary>
		/// Gets a file type box.
		/// </summary>
		internal FileType FileTypeBox
		{
			get
			{
				return _fileTypeBox;
			}
		}

		/// <summary>
		/// Gets a JP2 header.
		/// </summary>
		internal Jpeg2000Header JP2HeaderBox
		{
			get
			{
				return _jp2HeaderBox;
			}
		}

		/// <summary>
		/// Gets a contiguous codestream.
		/// </summary>
		internal ContiguousCodestream CodestreamBox
		{
			get
			{
				return _codestreamBox;
			}
		}

		/// <summary>
		/// Gets a list of boxes of the page.
		/// </summary>
		internal List<BoxBase> Boxes
		{
			get
			{
				return _boxes;
			}
		}

		/// <summary>
		/// Gets a page palette values.
		/// </summary>
		internal int[] PaletteValues
		{
			get
			{
				if (_paletteValues == null && _hasPalette)
				{
					if (_jp2HeaderBox != null && _jp2HeaderBox.ColorspecificationBox != null)
					{
						int size = _jp2HeaderBox.ColorspecificationBox.NumberOfColorPaletteEntries;
						int bitDepth = _jp2HeaderBox.ColorspecificationBox.PaletteBitDepth;
						int[] tempPalette = _jp2HeaderBox.ColorspecificationBox.PaletteValues;
						// The entry count is clamped to the available values, and to zero if it is
						// negative.
						if (size > tempPalette.Length)
							size = tempPalette.Length;
						if (size < 0)
							size = 0;
						_paletteValues = new int[size];
						// At bit depth 4 the stored values are used unchanged. Otherwise the alpha
						// byte is forced to 255 so the colours are opaque.
						if (bitDepth == 4)
						{
							for (int i = 0; i < size; ++i)
							{
								_paletteValues[i] = tempPalette[i];
							}
						}
						else
						{
							for (int i = 0; i < size; ++i)
							{
								_paletteValues[i] = tempPalette[i] | (255 << 24);
							}
						}
					}
					else
						_paletteValues = Palette.CreateGrayscalePalette().GetAsArray();
				}
				return _paletteValues;
			}
		}

		/// <summary>
		/// Gets a number of image components.
		/// </summary>
		internal int ComponentCount
		{
			get { return _componentCount; }
		}

		/// <summary>
		/// Gets a value indicating whether page is only codestream box of JPEG 2000 image
		/// </summary>
		internal bool OnlyCodestream
		{
			get
			{
				return _onlyCodestream;
			}
		}

		/// <summary>
		/// Gets a value indicating whether tiles are decoded.
		/// </summary>
		internal bool TileDecoded
		{
			get { return _tileDecoded; }
		}

		/// <summary>
		/// Sets a value indicating whether tiles are decoded.
		/// </summary>
		internal void SetTileDecoded(bool value)
		{
			// Going from decoded to not decoded releases the cached tile buffers at once. Setting
			// the same value again does nothing extra.
			if (_tileDecoded && !value)
				FreeTileImageMemory();
			_tileDecoded = value;
		}
		/// <summary>
		/// Gets a level of DWT (Discrete Wavelet Transform).
		/// </summary>
		internal int WaveletLevelCount
		{
			get { return _waveletLevelCount; }
		}
		/// <summary>
		/// Sets a level of DWT (Discrete Wavelet Transform).
		/// </summary>
		internal void SetWaveletLevelCount(int value)
		{
			_waveletLevelCount = value;
		}
		#endregion

		#endregion


		#region Methods

		#region Public:

		/// <summary>
		/// Returns the image of page.
		/// </summary>
		/// <param name="imageLoadingProgress">Handler for the image loading process.</param>
		/// <returns>
		/// Image of page.
		/// </returns>
		/// <exception cref="NotSupportedException">Decoding of indexed JPEG 2000 image failed.</exception>
		/// <exception cref="NotSupportedException">Decoding of JPEG 2000 image, which sample is different from 8 bit, failed.</exception>
		/// <exception cref="NotSupportedException">Decoding of JPEG 2000 image, which subsampling is not (1,1), failed.</exception>
		public override VintasoftImage GetImage(DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> imageLoadingProgress)
		{
			// Progress 0 is raised with cancel allowed. If the handler cancels, null is returned
			// before any decoding.
			if (imageLoadingProgress != null)
			{
				ProgressEventArgs arg0 = new ProgressEventArgs(0, true);
				imageLoadingProgress(this, arg0);
				if (arg0.Cancel)
					return null;
			}

			// The format is checked before decoding, so unsupported component counts, bit depths
			// or subsampling fail early.
			CheckSupportedFormat();

			// get values
			int W = Width;
			int H = Height;

			// create pixel array
			VintasoftImage image = null;
			byte[] pixels;

			try
			{
				// Worker threads are sized to the environment limit before decoding.
				ThreadManager.CreateThreads(ImagingEnvironment.MaxThreads);
				pixels = _codestreamBox.GetData(imageLoadingProgress);
				if (pixels == null)
					return null;
			}
			catch (SignalToStopException)
			{
				return null;
			}

			// The codestream decode leaves large temporary buffers, and collecting now frees them
			// before the output image is allocated.
			GC.Collect();

			#region Create VintasoftImage

			// create and fill output
			switch (_componentCount)
			{
				// creates grayscale image
				case 1:
					image = new VintasoftImage(W, H, PixelFormat.Indexed8);
					break;

				// creates RGB image
				case 3:
					image = new VintasoftImage(W, H, PixelFormat.Bgr24);
					break;

				case 4:
					image = new VintasoftImage(W, H, PixelFormat.Bgra32);
					break;
			}
			#endregion

			#region Copy pixels

			PixelManipulator pixManipulator = image.GetPixelManipulator();

			pixManipulator.LockPixelsForSerialAccess(
					new Rectangle(0, 0, W, H),
					BitmapLockMode.Write,
					image.PixelFormat); // locks the image
			byte[] imgData = pixManipulator.SerialBuffer; // get the sequential access buffer

			switch (_componentCount)
			{
				// if grayscale image - dump whole buffer
				case 1:
					int lineBytesSize = W;
					int length = lineBytesSize * H;
					int index = 0;
					// The decoded buffer is tightly packed, W bytes per row for gray and W*3 or
					// W*4 otherwise, and is copied one row at a time into the locked image.
					while (index < length)
					{
						Array.Copy(pixels, index, imgData, 0, W);
						pixManipulator.WriteRowAndMoveToNext();
						index += W;
					}
					break;

				case 3:
					lineBytesSize = W * 3;
					length = lineBytesSize * H;
					index = 0;
					while (index < length)
					{
						Array.Copy(pixels, index, imgData, 0, lineBytesSize);
						pixManipulator.WriteRowAndMoveToNext();
						index += lineBytesSize;
					}
					break;

				case 4:
					lineBytesSize = W * 4;
					length = lineBytesSize * H;
					index = 0;
					while (index < length)
					{
						Array.Copy(pixels, index, imgData, 0, lineBytesSize);
						pixManipulator.WriteRowAndMoveToNext();
						index += lineBytesSize;
					}
					break;
			}

			// The pixels must be unlocked before the manipulator closes; the palette and
			// resolution are set after this.
			pixManipulator.UnlockPixels(); 	// it's important to unlock the pixels,
			image.ClosePixelManipulator(true);					// otherwise the application will not be able
											// to alter the image, and also it may end up in a deadlock

			// sets the color palette
			if (_hasPalette)
			{
				// PaletteValues supplies the JP2 palette or a default grayscale palette when no
				// colour specification exists.
				image.Palette.SetColors(PaletteValues);
			}

			// sets the image resolution
			image.Resolution = this.Resolution;

			#endregion

			#region Set overlay label

			// Bitmap object, which will contains the overlay label.
			Bitmap labelBitmap = null;
			// indent of the label from bottom of image
			int textOffset = 5;

			#region Create default labeled image

			int width = Width;
			int height = Height;

			using (Bitmap defaultBitmap = new Bitmap(1, 1))
			{
				float dpiX, dpiY;

				#region Set default resolution / Set screen resolution

				Resolution resolution = Resolution;
				dpiX = resolution.Horizontal;
				dpiY = resolution.Vertical;

				// Resolutions of 32 dpi or less are treated as unset, and screen DPI is used for
				// measuring and drawing the label.
				if (dpiX > 32 && dpiY > 32)
					defaultBitmap.SetResolution(dpiX, dpiY);
				else
				{
					dpiX = ImagingEnvironment.ScreenDpiX;
					dpiY = ImagingEnvironment.ScreenDpiY;
				}

				#endregion

				using (Graphics defaultGraphics = Graphics.FromImage(defaultBitmap))
				{
					string labelString = Resources.EXPORT_COMPRESSED;
					Font labelFont = new Font(Resources.TITLE_FONT_NAME, 10f, FontStyle.Bold);
					SizeF labelSize = defaultGraphics.MeasureString(labelString, labelFont);
					float currTextOffset = 30;
					float currPaddingLeft = 4;
					// There are three fitting cases. If the label is wider than the image, a
					// shorter string is used. If it is taller, the font shrinks by height / label
					// height, capped at 2.5 (10pt down to 4pt at most). If it fills less than half
					// the width, the font grows to the smaller of the width and height ratios,
					// capped at 72pt.
					if (labelSize.Width > width)
					{
						currTextOffset = 1;
						labelString = Resources.EXPORT_COMP;
						labelSize = defaultGraphics.MeasureString(labelString, labelFont);
					}
					else if (labelSize.Height > height)
					{
						currPaddingLeft = 1;

						float aspectRatio = labelSize.Height / height;
						if (aspectRatio > 2.5f)
							aspectRatio = 2.5f;

						labelFont = new Font(
							Resources.TITLE_FONT_NAME,
							10 / aspectRatio,
							FontStyle.Bold);

						labelSize = defaultGraphics.MeasureString(labelString, labelFont);
					}
					else if (labelSize.Width * 2 < width)
					{
						// Example: a 1000 px wide image with an 80 px label gives ratioX =
						// 1000/160 = 6.25, so a 62.5pt font if height allows it.
						float ratioX = width / (labelSize.Width * 2);
						float ratioY = height / labelSize.Height;

						if (ratioY < ratioX)
						{
							currPaddingLeft = 1;
							textOffset = 0;
						}

						float aspectRatio = (ratioX > ratioY) ? ratioY : ratioX;
						float newFontSize = 10 * aspectRatio;
						if (newFontSize > 72)
							newFontSize = 72;

						labelFont = new Font(Resources.TITLE_FONT_NAME, newFontSize, FontStyle.Bold);

						labelSize = defaultGraphics.MeasureString(labelString, labelFont);
					}


					// if width of label is too high.
					if (width < labelSize.Width)
						labelSize.Width = width;

					// if width of label width paddings is less that 60
					if (width - labelSize.Width < 60)
						currTextOffset = (int)((width - labelSize.Width) / 2);


					System.Drawing.Imaging.PixelFormat pixelFormat = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
					System.Drawing.Imaging.PixelFormat convertedOriginalImagePixelFormat =
						VintasoftImage.ConvertPixelFormat(image.PixelFormat);

					// The label bitmap matches 32/48-bit source formats. Everything else is drawn
					// in 24 bpp and converted afterwards.
					switch (convertedOriginalImagePixelFormat)
					{
						case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
						case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
						case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
						case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
							pixelFormat = convertedOriginalImagePixelFormat;
							break;
						default:
							break;
					}

					labelBitmap = new Bitmap(
						(int)labelSize.Width + (int)currTextOffset,
						(int)labelSize.Height + (int)currPaddingLeft,
						pixelFormat);

					if (dpiX > 5 && dpiY > 5)
						labelBitmap.SetResolution(dpiX, dpiY);

					using (Graphics g = Graphics.FromImage(labelBitmap))
					{
						Brush backgroundBrush = Brushes.White;
						Brush foregroundBrush = Brushes.Black;

						// For an inverted black-white palette the colours are swapped so the label
						// keeps the intended contrast after palette conversion.
						if (this.Palette != null)
						{
							if (this.Palette.IsBlackWhiteInverted)
							{
								backgroundBrush = Brushes.Black;
								foregroundBrush = Brushes.White;
							}
						}

						g.FillRectangle(backgroundBrush, 0, 0, labelBitmap.Width, labelBitmap.Height);

						StringFormat sf = new StringFormat();
						sf.Alignment = StringAlignment.Center;
						sf.LineAlignment = StringAlignment.Center;
						g.DrawString(
							labelString,
							labelFont,
							foregroundBrush,
							new RectangleF(0, 0, labelBitmap.Width, labelBitmap.Height),
							sf);
					}
				}
			}

			#endregion

			using (VintasoftImage labeledImage = new VintasoftImage(labelBitmap))
			{
				#region Convert label image pixel format

				// The label must share the image pixel format before overlay. Indexed images are
				// mapped onto the page palette instead of a generic conversion.
				if (image.PixelFormat != labeledImage.PixelFormat)
				{
					if (image.PixelFormat == PixelFormat.Indexed8)
					{
						ChangePixelFormatToPaletteCommand command = new ChangePixelFormatToPaletteCommand(
							image.PixelFormat,
							this.Palette);
						command.ExecuteInPlace(labeledImage);
					}
					else
					{
						ChangePixelFormatCommand command = new ChangePixelFormatCommand(image.PixelFormat);
						command.ExecuteInPlace(labeledImage);
					}
				}

				#endregion

				#region Set overlay label

				// Images of 32 px or less on either side get no label.
				if (Width > 32 && Height > 32)
				{
					OverlayCommand command = new OverlayCommand(
						labeledImage,
						new Point((Width - labelBitmap.Width) / 2, textOffset));
					command.ExecuteInPlace(image);
				}

				#endregion
			}
			labelBitmap.Dispose();
			labelBitmap = null;

			#endregion

			// Progress 100 is raised only after the label has been applied.
			if (imageLoadingProgress != null)
				imageLoadingProgress(this, new ProgressEventArgs(100, false));

			// return image
			return image;
		}

		/// <summary>
		/// Returns list of comments from image metadata.
		/// </summary>
		/// <returns>
		/// List of comments from image metadata.
		/// </returns>
		public string[] GetComments()
		{
			return CodestreamBox.MainHeader.GetComments();
		}

		/// <summary>
		/// Sets image resolution, that will be saved in JPEG 2000 file.
		/// </summary>
		/// <param name="resolution">
		/// Image resolution.
		/// </param>
		public void SetResolution(Resolution resolution)
		{
			// Changing events wrap the update so listeners see the new resolution and the page as
			// modified.
			OnChanging(new EventArgs());

			_bitmapResolution = resolution;
			// This flag makes saving as a raw codestream fail, since that format cannot store
			// resolution.
			_resolutionChanged = true;
			if (_jp2HeaderBox != null)
			{
				// An existing resolution box has its display resolution updated; otherwise the
				// header creates one.
				if (_jp2HeaderBox.ResolutionBox != null)
					_jp2HeaderBox.ResolutionBox.DisplayResolutionBox.SetResolution(_bitmapResolution);
				else
					_jp2HeaderBox.SetResolution(_bitmapResolution);
			}

			OnChanged(new ImageFileBlockSourceInfoChangedEventArgs(IsVirtual));
		}

		/// <summary>
		/// Returns grid of image tiles of JPEG 2000 image.
		/// </summary>
		/// <returns>
		/// Grid of image tiles of JPEG 2000 image.
		/// </returns>
		public Rectangle[] GetTilesGrid()
		{
			return _codestreamBox.GetTilesGrid();
		}

		/// <summary>
		/// Returns image of JPEG 2000 image tile. Image will be decoded at full resolution.
		/// </summary>
		/// <param name="tileIndex">Tile index of JPEG 2000 image.</param>
		/// <param name="imageLoadingProgress">Handler for the image decoding.</param>
		/// <returns>
		/// Image of JPEG 2000 image tile. Image will be decoded at full resolution.
		/// </returns>
		public VintasoftImage GetTile(int tileIndex, EventHandler<ProgressEventArgs> imageLoadingProgress)
		{
			// Passing all wavelet levels decodes the tile at full resolution.
			return GetTile(tileIndex, WaveletLevels, imageLoadingProgress);
		}

		/// <summary>
		/// Returns image of JPEG 2000 image tile.
		/// </summary>
		/// <param name="tileIndex">Tile index of JPEG 2000 image.</param>
		/// <param name="waveletLevels">Wavelet levels which decoded from JPEG 2000 image.</param>
		/// <param name="imageLoadingProgress">Handler for the image decoding.</param>
		/// <returns>
		/// Image of JPEG 2000 image tile. Image will be decoded using not full resolution.
		/// </returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="waveletLevels"/> is less than zero or greater than WaveletLevels.</exception>
		public VintasoftImage GetTile(int tileIndex, int waveletLevels, EventHandler<ProgressEventArgs> imageLoadingProgress)
		{
			// 0 means no detail levels are applied; WaveletLevels means full resolution.
			if (waveletLevels < 0 || waveletLevels > WaveletLevels)
				throw new ArgumentOutOfRangeException(Resources.LEVEL_PARAM_INCORRECT);

			CheckSupportedFormat();

			if (imageLoadingProgress != null)
			{
				ProgressEventArgs arg0 = new ProgressEventArgs(0, true);
				imageLoadingProgress(this, arg0);
				if (arg0.Cancel)
					return null;
			}

			int W;
			int H;

			byte[] pixels;

			// create new bitmap
			VintasoftImage image = null;

			try
			{
				try
				{
					ThreadManager.CreateThreads(ImagingEnvironment.MaxThreads);
					// The out values give the decoded tile size at the requested level, which may
					// be smaller than TileWidth/TileHeight.
					pixels = _codestreamBox.GetData(tileIndex,
										waveletLevels,
										imageLoadingProgress,
										out W, out H);

					if (pixels == null)
						return null;
				}
				catch (SignalToStopException)
				{
					return null;
				}

				// A forced collection is done only for large outputs, because decoding can leave
				// big temporary arrays behind.
				if (_codestreamBox.IsLargeImage(H, W, H, W, 1))
					GC.Collect();

				switch (_componentCount)
				{
					// if grayscale image - create grayscale image
					case 1:
						image = new VintasoftImage(W, H, PixelFormat.Indexed8);
						break;

					case 3:
						image = new VintasoftImage(W, H, PixelFormat.Bgr24);
						break;

					case 4:
						image = new VintasoftImage(W, H, PixelFormat.Bgra32);
						break;

				}

				// obtain the sequential access pixel buffer
				PixelManipulator pixManipulator = image.GetPixelManipulator();
				pixManipulator.LockPixelsForSerialAccess(
						new Rectangle(0, 0, W, H),
						BitmapLockMode.Write,
						image.PixelFormat); // lock the buffer
				byte[] imgData = pixManipulator.SerialBuffer; // get the sequential access buffer

				// now create a bitmap

				switch (_componentCount)
				{
					// if grayscale image - dump whole buffer
					case 1:
						int lineBytesSize = W;
						int length = lineBytesSize * H;
						int index = 0;
						while (index < length)
						{
							Array.Copy(pixels, index, imgData, 0, W);
							pixManipulator.WriteRowAndMoveToNext();
							index += W;
						}
						break;

					case 3:
						lineBytesSize = W * 3;
						length = lineBytesSize * H;
						index = 0;
						while (index < length)
						{
							Array.Copy(pixels, index, imgData, 0, lineBytesSize);
							pixManipulator.WriteRowAndMoveToNext();
							index += lineBytesSize;
						}
						break;

					case 4:
						lineBytesSize = W * 4;
						length = lineBytesSize * H;
						index = 0;
						while (index < length)
						{
							Array.Copy(pixels, index, imgData, 0, lineBytesSize);
							pixManipulator.WriteRowAndMoveToNext();
							index += lineBytesSize;
						}
						break;

				}

				pixManipulator.UnlockPixels(); // it's important to unlock the pixels,
				image.ClosePixelManipulator(true);				// otherwise the application will not be able
											// to alter the image, and also it may end up in a deadlock

				// sets the color palette
				if (_hasPalette)
				{
					image.Palette.SetColors(PaletteValues);
				}

				// sets the image resolution
				int d = 1 << System.Math.Min(WaveletLevels - waveletLevels, 30);
				image.Resolution = new Resolution(
					this.Resolution.Horizontal / d,
					this.Resolution.Vertical / d);

				#region Set overlay label

				// Bitmap object, which will contains the overlay label.
				Bitmap labelBitmap = null;
				// indent of the label from bottom of image
				int textOffset = 5;

				#region Create default labeled image

				int width = W;
				int height = H;

				using (Bitmap defaultBitmap = new Bitmap(1, 1))
				{
					float dpiX, dpiY;

					#region Set default resolution / Set screen resolution

					Resolution resolution = Resolution;
					dpiX = resolution.Horizontal;
					dpiY = resolution.Vertical;

					if (dpiX > 32 && dpiY > 32)
						defaultBitmap.SetResolution(dpiX, dpiY);
					else
					{
						dpiX = ImagingEnvironment.ScreenDpiX;
						dpiY = ImagingEnvironment.ScreenDpiY;
					}

					#endregion

					using (Graphics defaultGraphics = Graphics.FromImage(defaultBitmap))
					{
						string labelString = Resources.EXPORT_COMPRESSED;
						Font labelFont = new Font(Resources.TITLE_FONT_NAME, 10f, FontStyle.Bold);
						SizeF labelSize = defaultGraphics.MeasureString(labelString, labelFont);
						float currTextOffset = 30;
						float currPaddingLeft = 4;
						if (labelSize.Width > width)
						{
							currTextOffset = 1;
							labelString = Resources.EXPORT_COMP;
							labelSize = defaultGraphics.MeasureString(labelString, labelFont);
						}
						else if (labelSize.Height > height)
						{
							currPaddingLeft = 1;

							float aspectRatio = labelSize.Height / height;
							if (aspectRatio > 2.5f)
								aspectRatio = 2.5f;

							labelFont = new Font(
								Resources.TITLE_FONT_NAME,
								10 / aspectRatio,
								FontStyle.Bold);

							labelSize = defaultGraphics.MeasureString(labelString, labelFont);
						}
						else if (labelSize.Width * 2 < width)
						{
							float ratioX = width / (labelSize.Width * 2);
							float ratioY = height / labelSize.Height;

							if (ratioY < ratioX)
							{
								currPaddingLeft = 1;
								textOffset = 0;
							}

							float aspectRatio = (ratioX > ratioY) ? ratioY : ratioX;
							float newFontSize = 10 * aspectRatio;
							if (newFontSize > 72)
								newFontSize = 72;

							labelFont = new Font(Resources.TITLE_FONT_NAME, newFontSize, FontStyle.Bold);

							labelSize = defaultGraphics.MeasureString(labelString, labelFont);
						}


						// if width of label is too high.
						if (width < labelSize.Width)
							labelSize.Width = width;

						// if width of label width paddings is less that 60
						if (width - labelSize.Width < 60)
							currTextOffset = (int)((width - labelSize.Width) / 2);


						System.Drawing.Imaging.PixelFormat pixelFormat = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
						System.Drawing.Imaging.PixelFormat convertedOriginalImagePixelFormat =
							VintasoftImage.ConvertPixelFormat(image.PixelFormat);

						switch (convertedOriginalImagePixelFormat)
						{
							case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
							case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
							case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
							case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
								pixelFormat = convertedOriginalImagePixelFormat;
								break;
							default:
								break;
						}

						labelBitmap = new Bitmap(
							(int)labelSize.Width + (int)currTextOffset,
							(int)labelSize.Height + (int)currPaddingLeft,
							pixelFormat);

						if (dpiX > 5 && dpiY > 5)
							labelBitmap.SetResolution(dpiX, dpiY);

						using (Graphics g = Graphics.FromImage(labelBitmap))
						{
							Brush backgroundBrush = Brushes.White;
							Brush foregroundBrush = Brushes.Black;

							if (this.Palette != null)
							{
								if (this.Palette.IsBlackWhiteInverted)
								{
									backgroundBrush = Brushes.Black;
									foregroundBrush = Brushes.White;
								}
							}

							g.FillRectangle(backgroundBrush, 0, 0, labelBitmap.Width, labelBitmap.Height);

							StringFormat sf = new StringFormat();
							sf.Alignment = StringAlignment.Center;
							sf.LineAlignment = StringAlignment.Center;
							g.DrawString(
								labelString,
								labelFont,
								foregroundBrush,
								new RectangleF(0, 0, labelBitmap.Width, labelBitmap.Height),
								sf);
						}
					}
				}

				#endregion

				using (VintasoftImage labeledImage = new VintasoftImage(labelBitmap))
				{
					#region Convert label image pixel format

					if (image.PixelFormat != labeledImage.PixelFormat)
					{
						if (image.PixelFormat == PixelFormat.Indexed8)
						{
							ChangePixelFormatToPaletteCommand command = new ChangePixelFormatToPaletteCommand(
								image.PixelFormat,
								this.Palette);
							command.ExecuteInPlace(labeledImage);
						}
						else
						{
							ChangePixelFormatCommand command = new ChangePixelFormatCommand(image.PixelFormat);
							command.ExecuteInPlace(labeledImage);
						}
					}

					#endregion

					#region Set overlay label

					// The label is applied only when the tile itself is larger than 32 px in both
					// directions.
					if (W > 32 && H > 32)
					{
						OverlayCommand command = new OverlayCommand(
							labeledImage,
							new Point((W - labelBitmap.Width) / 2, textOffset));
						command.ExecuteInPlace(image);
					}

					#endregion
				}
				labelBitmap.Dispose();
				labelBitmap = null;

				#endregion

				if (imageLoadingProgress != null)
					imageLoadingProgress(this, new ProgressEventArgs(100, false));
			}
			finally
			{
				// This runs in finally, so tile buffers are released on every exit, including
				// early returns and exceptions. Tiles are kept only when SetTileDecoded(true)
				// asked for them.
				if (!_tileDecoded)
					FreeTileImageMemory();
			}

			return image;
		}

		/// <summary>
		/// Returns image of JPEG 2000 image tile, which decoded code blocks are defined by region.
		/// </summary>
		/// <param name="tileIndex">Tile index of JPEG 2000 image.</param>
		/// <param name="region">Region of decoded code blocks.</param>
		/// <param name="imageLoadingProgress">Handler for the image decoding.</param>
		/// <returns>
		/// Image of JPEG 2000 image tile, which decoded code blocks are defined by region. Image will be decoded at full resolution.
		/// </returns>
		public VintasoftImage GetTileRect(int tileIndex, Rectangle region, EventHandler<ProgressEventArgs> imageLoadingProgress)
		{
			// Passing all wavelet levels decodes the region at full resolution.
			return GetTileRect(tileIndex, region, WaveletLevels, imageLoadingProgress);
		}

		/// <summary>
		/// Returns image of JPEG 2000 image tile, which decoded code blocks are defined by region.
		/// </summary>
		/// <param name="tileIndex">Tile index of JPEG 2000 image.</param>
		/// <param name="region">Region of decoded code blocks.</param>
		/// <param name="waveletLevels">Wavelet levels which decoded from JPEG 2000 image.</param>
		/// <param name="imageLoadingProgress">Handler for the image decoding.</param>
		/// <returns>
		/// Image of JPEG 2000 image tile, which decoded code blocks are defined by region. Image will be decoded at full resolution.
		/// </returns>
		public VintasoftImage GetTileRect(int tileIndex, Rectangle region, int waveletLevels, EventHandler<ProgressEventArgs> imageLoadingProgress)
		{
			// if wavelet level is illegal
			if (waveletLevels < 0 || waveletLevels > WaveletLevels)
				throw new ArgumentOutOfRangeException(Resources.LEVEL_PARAM_INCORRECT);

			CheckSupportedFormat();

			if (imageLoadingProgress != null)
			{
				ProgressEventArgs arg0 = new ProgressEventArgs(0, true);
				imageLoadingProgress(this, arg0);
				if (arg0.Cancel)
					return null;
			}

			int w, h;

			byte[] pixels;

			try
			{
				// Unlike GetTile, no worker threads are created here before decoding.
				pixels = _codestreamBox.GetData(tileIndex,
									waveletLevels,
									imageLoadingProgress,
									region,
									out w, out h);

				if (pixels == null)
					return null;
			}
			catch (SignalToStopException)
			{
				return null;
			}

			if (_codestreamBox.IsLargeImage(h, w, h, w, 1))
				GC.Collect();

			#region Create VintasoftImage

			// create new bitmap
			VintasoftImage image = null;
			switch (_componentCount)
			{
				// if grayscale image - create grayscale image
				case 1:
					image = new VintasoftImage(w, h, PixelFormat.Indexed8);
					break;

				case 3:
					image = new VintasoftImage(w, h, PixelFormat.Bgr24);
					break;

				case 4:
					image = new VintasoftImage(w, h, PixelFormat.Bgra32);
					break;

			}

			// obtain the sequential access pixel buffer
			PixelManipulator pixManipulator = image.GetPixelManipulator();
			pixManipulator.LockPixelsForSerialAccess(
					new Rectangle(0, 0, w, h),
					BitmapLockMode.Write,
					image.PixelFormat); // lock the buffer
			byte[] imgData = pixManipulator.SerialBuffer; // get the sequential access buffer

			// now create a bitmap

			switch (_componentCount)
			{
				// if grayscale image - dump whole buffer
				case 1:
					int lineBytesSize = w;
					int length = lineBytesSize * h;
					int index = 0;
					while (index < length)
					{
						Array.Copy(pixels, index, imgData, 0, w);
						pixManipulator.WriteRowAndMoveToNext();
						index += w;
					}
					break;

				case 3:
					lineBytesSize = w * 3;
					length = lineBytesSize * h;
					index = 0;
					while (index < length)
					{
						Array.Copy(pixels, index, imgData, 0, lineBytesSize);
						pixManipulator.WriteRowAndMoveToNext();
						index += lineBytesSize;
					}
					break;

				case 4:
					lineBytesSize = w * 4;
					length = lineBytesSize * h;
					index = 0;
					while (index < length)
					{
						Array.Copy(pixels, index, imgData, 0, lineBytesSize);
						pixManipulator.WriteRowAndMoveToNext();
						index += lineBytesSize;
					}
					break;
			}

			pixManipulator.UnlockPixels(); // it's important to unlock the pixels,
			image.ClosePixelManipulator(true);				// otherwise the application will not be able
										// to alter the image, and also it may end up in a deadlock

			// sets the color palette
			if (_hasPalette)
			{
				image.Palette.SetColors(PaletteValues);
			}

			// sets the image resolution
			int d = 1 << System.Math.Min(WaveletLevels - waveletLevels, 30);
			image.Resolution = new Resolution(
				this.Resolution.Horizontal / d,
				this.Resolution.Vertical / d);

			#endregion

			#region Set overlay label

			// Bitmap object, which will contains the overlay label.
			Bitmap labelBitmap = null;
			// indent of the label from bottom of image
			int textOffset = 5;

			#region Create default labeled image

			using (Bitmap defaultBitmap = new Bitmap(1, 1))
			{
				float dpiX, dpiY;

				#region Set default resolution / Set screen resolution

				Resolution resolution = Resolution;
				dpiX = resolution.Horizontal;
				dpiY = resolution.Vertical;

				if (dpiX > 32 && dpiY > 32)
					defaultBitmap.SetResolution(dpiX, dpiY);
				else
				{
					dpiX = ImagingEnvironment.ScreenDpiX;
					dpiY = ImagingEnvironment.ScreenDpiY;
				}

				#endregion

				using (Graphics defaultGraphics = Graphics.FromImage(defaultBitmap))
				{
					string labelString = Resources.EXPORT_COMPRESSED;
					Font labelFont = new Font(Resources.TITLE_FONT_NAME, 10f, FontStyle.Bold);
					SizeF labelSize = defaultGraphics.MeasureString(labelString, labelFont);
					float currTextOffset = 30;
					float currPaddingLeft = 4;
					if (labelSize.Width > w)
					{
						currTextOffset = 1;
						labelString = Resources.EXPORT_COMP;
						labelSize = defaultGraphics.MeasureString(labelString, labelFont);
					}
					else if (labelSize.Height > h)
					{
						currPaddingLeft = 1;

						float aspectRatio = labelSize.Height / h;
						if (aspectRatio > 2.5f)
							aspectRatio = 2.5f;

						labelFont = new Font(
							Resources.TITLE_FONT_NAME,
							10 / aspectRatio,
							FontStyle.Bold);

						labelSize = defaultGraphics.MeasureString(labelString, labelFont);
					}
					else if (labelSize.Width * 2 < w)
					{
						float ratioX = w / (labelSize.Width * 2);
						float ratioY = h / labelSize.Height;

						if (ratioY < ratioX)
						{
							currPaddingLeft = 1;
							textOffset = 0;
						}

						float aspectRatio = (ratioX > ratioY) ? ratioY : ratioX;
						float newFontSize = 10 * aspectRatio;
						if (newFontSize > 72)
							newFontSize = 72;

						labelFont = new Font(Resources.TITLE_FONT_NAME, newFontSize, FontStyle.Bold);

						labelSize = defaultGraphics.MeasureString(labelString, labelFont);
					}


					// if width of label is too high.
					if (w < labelSize.Width)
						labelSize.Width = w;

					// if width of label width paddings is less that 60
					if (w - labelSize.Width < 60)
						currTextOffset = (int)((w - labelSize.Width) / 2);


					System.Drawing.Imaging.PixelFormat pixelFormat = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
					System.Drawing.Imaging.PixelFormat convertedOriginalImagePixelFormat =
						VintasoftImage.ConvertPixelFormat(image.PixelFormat);

					switch (convertedOriginalImagePixelFormat)
					{
						case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
						case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
						case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
						case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
							pixelFormat = convertedOriginalImagePixelFormat;
							break;
						default:
							break;
					}

					labelBitmap = new Bitmap(
						(int)labelSize.Width + (int)currTextOffset,
						(int)labelSize.Height + (int)currPaddingLeft,
						pixelFormat);

					if (dpiX > 5 && dpiY > 5)
						labelBitmap.SetResolution(dpiX, dpiY);

					using (Graphics g = Graphics.FromImage(labelBitmap))
					{
						Brush backgroundBrush = Brushes.White;
						Brush foregroundBrush = Brushes.Black;

						if (this.Palette != null)
						{
							if (this.Palette.IsBlackWhiteInverted)
							{
								backgroundBrush = Brushes.Black;
								foregroundBrush = Brushes.White;
							}
						}

						g.FillRectangle(backgroundBrush, 0, 0, labelBitmap.Width, labelBitmap.Height);

						StringFormat sf = new StringFormat();
						sf.Alignment = StringAlignment.Center;
						sf.LineAlignment = StringAlignment.Center;
						g.DrawString(
							labelString,
							labelFont,
							foregroundBrush,
							new RectangleF(0, 0, labelBitmap.Width, labelBitmap.Height),
							sf);
					}
				}
			}

			#endregion

			using (VintasoftImage labeledImage = new VintasoftImage(labelBitmap))
			{
				#region Convert label image pixel format

				if (image.PixelFormat != labeledImage.PixelFormat)
				{
					if (image.PixelFormat == PixelFormat.Indexed8)
					{
						ChangePixelFormatToPaletteCommand command = new ChangePixelFormatToPaletteCommand(
							image.PixelFormat,
							this.Palette);
						command.ExecuteInPlace(labeledImage);
					}
					else
					{
						ChangePixelFormatCommand command = new ChangePixelFormatCommand(image.PixelFormat);
						command.ExecuteInPlace(labeledImage);
					}
				}

				#endregion

				#region Set overlay label

				if (w > 32 && h > 32)
				{
					OverlayCommand command = new OverlayCommand(
						labeledImage,
						new Point((w - labelBitmap.Width) / 2, textOffset));
					command.ExecuteInPlace(image);
				}

				#endregion
			}
			labelBitmap.Dispose();
			labelBitmap = null;

			#endregion

			if (imageLoadingProgress != null)
				imageLoadingProgress(this, new ProgressEventArgs(100, false));

			// Unlike GetTile, this release is not in a finally, so the early returns above skip
			// it.
			if (!_tileDecoded)
				FreeTileImageMemory();

			return image;
		}
		#endregion

		#region Protected:

		/// <summary>
		/// Parses the JPEG 2000 page.
		/// </summary>
		/// <exception cref="Jpeg2000FileException">File format is not supported.</exception>
		/// <exception cref="Jpeg2000FileException">Invalid Jpeg2000 file. Signature box is not defined (JPEG 2000 standard, Part 1, Section I.5.1).</exception>
		/// <exception cref="Jpeg2000FileException">Invalid Jpeg2000 file. File type box is not defined (JPEG 2000 standard, Part 1, Section I.5.2).</exception>
		protected override void Parse()
		{
			_jpeg2000FileFormat = GetFileFormat(Source.Stream);

			if (_jpeg2000FileFormat == Jpeg2000FileFormat.J2kFile)
			{
				// A raw codestream spans the whole source from the current position.
				_codestreamBox = new ContiguousCodestream(Source, Source.Position, (uint)Source.Length);

				_boxes = new List<BoxBase>();
				_boxes.Add(_codestreamBox);

				_componentCount = _codestreamBox.SizeBox.ComponentCount;
				// A raw codestream has no colour boxes, so a single component is treated as a gray
				// palette (see PaletteValues).
				_hasPalette = _componentCount == 1;
			}
			else if (_jpeg2000FileFormat == Jpeg2000FileFormat.Jp2File)
			{
				// In a JP2 file the codestream is one of several boxes, so the full box list is
				// parsed first.
				_boxes = BoxParser.ParseBoxList(Source);

				// A JP2 file must start with the signature box and then the file type box. Their
				// positions are checked before the casts below.
				if (_boxes[0].Type != BoxType.Signature)
					throw new Jpeg2000FileException(ExceptionMessages.JP2_HEADER_STRUCTURE);

				_signatureBox = (Signature)_boxes[0];

				if (_boxes[1].Type != BoxType.FileType)
					throw new Jpeg2000FileException(ExceptionMessages.JP2_HEADER_STRUCTURE);

				_fileTypeBox = (FileType)_boxes[1];

				int boxCount = _boxes.Count;

				// Header and codestream boxes may appear anywhere after the first two boxes, so
				// the whole list is scanned. If several JP2 headers exist, the last one wins.
				for (int i = 0; i < boxCount; i++)
				{
					if (_boxes[i].Type == BoxType.Jp2Header)
					{
						_jp2HeaderBox = (Jpeg2000Header)_boxes[i];
					}

					// Only the first contiguous codestream box is used; later ones stay in _boxes
					// but are not decoded.
					if (_boxes[i].Type == BoxType.ContiguousCodestream && _codestreamBox == null)
					{
						_codestreamBox = (ContiguousCodestream)_boxes[i];
					}
				}

				// This throws if no codestream box was found.
				_componentCount = _codestreamBox.SizeBox.ComponentCount;

				// Any single-component codestream is treated as paletted even with no header;
				// multi-component codestreams are not.
				_hasPalette = _componentCount == 1;
			}
			else
				throw new Jpeg2000FileException(ExceptionMessages.FILE_FORMAT_NOT_SUPPORTED);
		}

		internal void SaveCodestreamToFile(BigEndianImageSource bis, ContiguousCodestream.Position pos, out bool resizable)
		{
			// The codestream position must be set before any box is written.
			_codestreamBox.SetPos(pos);

			switch (_jpeg2000FileFormat)
			{
				case Jpeg2000FileFormat.J2kFile:
					// A raw codestream has no resolution box, so a resolution set through
					// SetResolution cannot be stored and saving fails instead of dropping it.
					if (_resolutionChanged)
						throw new Jpeg2000EncoderException(ExceptionMessages.IMAGE_RESOLUTION_ISSUE);

					_codestreamBox.Save(bis);
					break;

				case Jpeg2000FileFormat.Jp2File:

					// JP2 output order is signature, file type, header, then codestream. Readers
					// (see Parse) expect the first two boxes in this order.
					_signatureBox.Save(bis);
					_fileTypeBox.Save(bis);
					_jp2HeaderBox.Save(bis);
					_codestreamBox.Save(bis);

					break;
			}

			// Whether the box following the codestream can be resized is reported to the caller
			// after writing.
			resizable = _codestreamBox.PostBoxResizable();
		}
		/// <summary>
		/// Freees resourses allocated by the page.
		/// </summary>
		internal void Free()
		{
			// discard decoded tiles
			FreeTileImageMemory();

			// Components and tiles are cleared before the box references, because both are reached
			// through _codestreamBox.
			int componentCount = _componentCount;
			for (int i = 0; i < componentCount; i++)
			{
				_codestreamBox.Components[i] = null;
			}

			int tileCountX = _codestreamBox.TileManager.TileCountX;
			int tileCountY = _codestreamBox.TileManager.TileCountY;

			for (int i = 0; i < tileCountX; i++)
			{
				for (int j = 0; j < tileCountY; j++)
				{
					_codestreamBox.TileManager.Tiles[i, j] = null;
				}
			}

			_jp2HeaderBox = null;
			_palette = null;

			_signatureBox = null;
			_boxes = null;

			// The tile manager frees its own resources before the codestream reference is dropped.
			if (_codestreamBox.TileManager != null)
				_codestreamBox.TileManager.Free();

			_codestreamBox = null;
		}

		internal static Jpeg2000FileFormat GetFileFormat(Stream stream)
		{
			// check the input stream length (min length is 50bytes)
			long pos = stream.Position;
			// Inputs with fewer than 50 bytes left are rejected before reading. This also
			// guarantees that the 12-byte read below has data.
			if (stream.Length - pos < 50)
				return Jpeg2000FileFormat.NotJpeg2000;

			byte[] b = new byte[12];
			// Only the first 12 bytes are inspected. Two bytes identify a codestream and twelve
			// identify a JP2 signature box.
			stream.Read(b, 0, 12);

			// The position is restored so the parser reads the stream from the same place this
			// check started.
			stream.Position = pos;

			// identify the file format - J2K codestream starts with SOC marker (0xff, 0x4f)
			if (b[0] == 0xFF && b[1] == 0x4F)
			{
				return Jpeg2000FileFormat.J2kFile;
			}
			// identify the file format - JP2 file signature starts with 0x0000000C6A502020
			else if (b[0] == 0x00 && b[1] == 0x00 && b[2] == 0x00 && b[3] == 0x0c &&
				b[4] == 0x6A && b[5] == 0x50 && b[6] == 0x20 && b[7] == 0x20 &&
					b[8] == 0x0D && b[9] == 0x0A && b[10] == 0x87 && b[11] == 0x0A)
			{
				return Jpeg2000FileFormat.Jp2File;
			}

			return Jpeg2000FileFormat.NotJpeg2000;
		}

		#endregion

		#region Private:

		/// <summary>
		/// Checks, that current page supports JPEG 2000 encoding.
		/// </summary>
		private void CheckSupportedFormat()
		{
			// Decoding only builds Indexed8, Bgr24 or Bgra32 images, so other component counts are
			// rejected before any work.
			if (_componentCount != 1 && _componentCount != 3 && _componentCount != 4)
				throw new NotSupportedException(String.Format(
					ExceptionMessages.COMPONENT_COUNT_INCORRECT,
					_componentCount));

			for (int i = 0; i < _componentCount; ++i)
			{
				SizeComponent sc = _codestreamBox.SizeBox.Components[i];
				// Samples of 8 to 16 bits are accepted; anything else is rejected. Every component
				// must also be full resolution (subsampling 1,1).
				if (sc.Precision < 8 || sc.Precision > 16)
					throw new NotSupportedException(ExceptionMessages.DECODE_SAMPLE_BIT);
				if (sc.XSubsample != 1 || sc.YSubsample != 1)
					throw new NotSupportedException(ExceptionMessages.DECODE_SUBSAMPLING_NOT_1_1);
			}
		}

		private void FreeTileImageMemory()
		{
			// The flag is cleared first, so the page reports no cached tiles even if cleaning
			// throws part way.
			_tileDecoded = false;
			int tileCountX = _codestreamBox.TileManager.TileCountX;
			int tileCountY = _codestreamBox.TileManager.TileCountY;
			// The tile array is locked so that cleaning does not run while another thread uses the
			// tiles. Encode-only mode is reset inside the same lock.
			lock (_codestreamBox.TileManager.Tiles)
			{
				for (int i = 0; i < tileCountX; i++)
				{
					for (int j = 0; j < tileCountY; j++)
					{
						Tile t = _codestreamBox.TileManager.Tiles[i, j];
						t.CleanMemory();
					}
				}
				_codestreamBox.EncodeOnly(false);
			}
		}

		#endregion

		#endregion
	}
}
