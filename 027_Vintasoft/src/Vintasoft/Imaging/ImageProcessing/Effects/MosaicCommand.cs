namespace Vintasoft.Imaging.ImageProcessing.Effects
{
    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.ComponentModel;

    using ColorConversion;

    #endregion



    /// <summary>
    /// Mosaicfies the image.
    /// </summary>
    /// 
    /// <remarks>
    /// <para>
    /// You can use <see cref="VintasoftImage.ExecuteCommand(ProcessingCommandBase)"/> method of 
    /// <see cref="VintasoftImage"/> class to process image by command.
    /// </para>
    /// 
    /// <para>
    /// This command supports the following pixel formats:
    ///	<see cref="PixelFormat.Bgr24"/>, <see cref="PixelFormat.Bgr32"/>,
    /// <see cref="PixelFormat.Bgr48"/>, <see cref="PixelFormat.Bgra32"/>,
    /// <see cref="PixelFormat.Bgra64"/>.
    /// </para>
    /// </remarks>
    [Serializable()]
    public class MosaicCommand : ProcessingCommandWithRegion
    {

        #region Fields

        /// <summary>
        /// Only color formats are listed. Gray images are not supported by this command.
        /// </summary>
        private static readonly ReadOnlyCollection<PixelFormat> _supportedPixelFormats;

        /// <summary>
        /// Size of tile.
        /// </summary>
        private int _tileSize = 1;

        /// <summary>
        /// Color channels to process.
        /// </summary>
        private RgbColorChannel _colorChannel = RgbColorChannel.RGB;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="MosaicCommand"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "These are static fields initialization code, and they cannot be inline")]
        static MosaicCommand()
        {
            List<PixelFormat> pixelFormats = new List<PixelFormat>();
            pixelFormats.Add(PixelFormat.Bgr24);
            pixelFormats.Add(PixelFormat.Bgr32);
            pixelFormats.Add(PixelFormat.Bgr48);

            pixelFormats.Add(PixelFormat.Bgra32);
            pixelFormats.Add(PixelFormat.Bgra64);

            _supportedPixelFormats = pixelFormats.AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MosaicCommand"/> class.
        /// </summary>
        public MosaicCommand()
            : this(1)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MosaicCommand"/> class with specified tile size.
        /// </summary>
        /// <param name="tileSize">Size of tile.</param>
		public MosaicCommand(int tileSize)
            : this(tileSize, RgbColorChannel.RGB)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MosaicCommand"/> class with specified tile size and color channel.
        /// </summary>
        /// <param name="tileSize">Size of tile.</param>
        /// <param name="colorChannel">Color channel to process.</param>
        public MosaicCommand(int tileSize, RgbColorChannel colorChannel)
        {
            this.TileSize = tileSize;
            this.ColorChannel = colorChannel;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.MosaicCommand_Name();
            }
        }

		/// <summary>
		/// Gets the supported pixel formats.
		/// </summary>
		public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
		{
			get
			{
				return _supportedPixelFormats;
			}
		}
        
        /// <summary>
        /// Gets or sets the size of tile.
        /// </summary>
        /// <value>The size of tile.</value>
        /// <exception cref="ArgumentException">Size of tile is less than 1.</exception>
        [Description("Size of tile.\r\nValid value is 1 and more.")]
        [DefaultValue(1)]
        public int TileSize
        {
            get
            {
                return _tileSize;
            }
            set
            {
                // Zero or negative tiles would stop the tile loops from moving forward, so they
                // are rejected.
                if (value < 1)
                    throw new ArgumentException(StringTable.TileSizeShouldBeMore());
                _tileSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the color channel to process.
        /// </summary>
        /// <value>The color channel to process.</value>
        [Description("Color channel(s) to process.")]
        [DefaultValue(RgbColorChannel.RGB)]
        public RgbColorChannel ColorChannel
        {
            get
            {
                return _colorChannel;
            }
            set
            {
                _colorChannel = value;
            }
        }

        #endregion



        #region Methods

		/// <summary>
		/// Returns output pixel format for specified input pixel format.
		/// </summary>
		/// <param name="inputPixelFormat">The input pixel format.</param>
		/// <returns>
		/// The output pixel format.
		/// If specified input pixel format is not supported then <see cref="PixelFormat.Undefined"/>.
		/// </returns>
		public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
		{
			if (this.IsPixelFormatSupported(inputPixelFormat))
				return inputPixelFormat;
			return PixelFormat.Undefined;
		}

        /// <summary>
        /// Creates <see cref="ProcessingCommandBase"/> as a copy of current instance.
        /// </summary>
        /// <returns>
        /// <see cref="ProcessingCommandBase"/> that is a copy of current instance.
        /// </returns>
        public override object Clone()
        {
            MosaicCommand command = new MosaicCommand();
            this.CopyTo(command);
            return command;
        }

		/// <summary>
		/// Copies the parameters of this instance into specified command.
		/// </summary>
		/// <param name="command">Processing command, that is a copy of this instance.</param>
		public override void CopyTo(ProcessingCommandBase command)
		{
			base.CopyTo(command);
            MosaicCommand imageCommand = (MosaicCommand)command;

            imageCommand.TileSize = this.TileSize;
            imageCommand.ColorChannel = this.ColorChannel;
		}

        #region Protected

        /// <summary>
        /// Performs this command on specified bitmap data.
        /// </summary>
        /// <param name="image">Imaga data.</param>
        /// <returns>
        /// <b>True</b> - command executed succesfully;<br />
        /// <b>False</b> - command execution is failed.
        /// </returns>
        /// <exception cref="EmptyRegionOfInterestException">Is raised if region of interest is empty.</exception>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            int height = image.Height;
            int width = image.Width;

            // A tile size of 1 or a 1x1 image would change nothing, so it returns false.
            if ((width == height && height == 1) || _tileSize == 1)
                return false;

            PixelManipulator pixelManipulator = image.GetPixelManipulator();
            // Only the safe region is locked. Row indexes and buffer offsets in the helpers are
            // therefore relative to that region.
            pixelManipulator.LockPixels(GetSafeRegionOfInterest(image), BitmapLockMode.ReadWrite);

            switch (image.PixelFormat)
            {
                case PixelFormat.Bgr24:
                    MosaicByte(pixelManipulator, width, height, 3, false);
                    break;

                case PixelFormat.Bgr32:
                    MosaicByte(pixelManipulator, width, height, 4, false);
                    break;

				case PixelFormat.Bgra32:
					MosaicByte(pixelManipulator, width, height, 4, true);
					break;

                case PixelFormat.Bgr48:
                    MosaicShort(pixelManipulator, width, height, 3);
                    break;

				case PixelFormat.Bgra64:
					MosaicShort(pixelManipulator, width, height, 4);
					break;
            }
            pixelManipulator.UnlockPixels();
            image.ClosePixelManipulator(true);
			
            return !IsCanceled;
        }

        #endregion

        #region Private

		/// <summary>
		/// Mosaics the 8-bit image.
		/// </summary>
		/// <param name="image">The image.</param>
		/// <param name="imageWidth">Width of the image.</param>
		/// <param name="imageHeight">Height of the image.</param>
		/// <param name="pixelStride">The pixel stride.</param>
		/// <param name="isAlpha">Alpha channel presents in the image data.</param>
        private void MosaicByte(PixelManipulator image, int imageWidth, int imageHeight, int pixelStride, bool isAlpha)
		{
            int tileHeight = _tileSize;
            int tileWidth = _tileSize;

            Rectangle imageRectangle = GetSafeRegionOfInterest(imageWidth, imageHeight);

            int stride = pixelStride;
            int bufferStride = imageRectangle.Width * stride;

			int blue = 0;
			int green = 0;
			int red = 0;
            int alpha = 0;

            byte blueInByte;
            byte greenInByte;
            byte redInByte;
            byte alphaInByte;

            int count;

			// The buffer holds one band of _tileSize full rows of the region. Each band is read,
			// averaged in tiles and written back.
			byte[] buffer = new byte[bufferStride * _tileSize];

            int bufferPosition = 0;
            int currentRow = 0;

			// Progress is in percent per row. Example: 200 rows give 0.5% per row.
			float perc = 100f / imageRectangle.Height;
			int currProgress = 0;

            for (int y = 0; y < imageRectangle.Height; y += _tileSize)
            {
                // Only the last band can be shorter. tileHeight is not reset afterwards because no
                // band comes after it.
                if (imageRectangle.Height - y < _tileSize) 
                   tileHeight = imageRectangle.Height - y;

				for (int i = 0; i < _tileSize && y + i < imageRectangle.Height; i++)
				{
					image.ReadRowData(y + i, buffer, bufferStride * i, bufferStride);
				}

				// A cancel returns without writing the current band, so earlier bands stay
				// mosaiced and later ones do not.
				if ((int)(y * perc) != currProgress)
				{
					currProgress = (int)(y * perc);
					if (!RaiseProgress(currProgress, true))
					{
						return;
					}
				}
                
                // Tile width is reset for every band because the last tile in a row can be
                // narrower.
                tileWidth = _tileSize;
            
                for (int x = 0; x < imageRectangle.Width; x += _tileSize)
                {
                    blue = 0;
                    green = 0;
                    red = 0;
					alpha = 0;

                    currentRow = x * stride;

                    if (imageRectangle.Width - x < _tileSize)
                        tileWidth = imageRectangle.Width - x;

                    for (int i = 0; i < tileHeight; i++)
                    {
                        bufferPosition = bufferStride * i + currentRow;
						for (int j = 0; j < tileWidth; j++)
						{
							blue += buffer[bufferPosition];
							green += buffer[bufferPosition + 1];
							red += buffer[bufferPosition + 2];
							// Alpha is summed for both 4-byte formats. It is written back only
							// when isAlpha is true, so the unused byte in Bgr32 stays unchanged.
							if (pixelStride == 4)
								alpha += buffer[bufferPosition + 3];
							
							bufferPosition += stride;
						}
                    }

                    // Example: a 4x4 tile whose blue bytes add up to 1600 gets a blue average of
                    // 100. The sums fit in int for any tile that fits in memory.
                    count = tileHeight * tileWidth;
                    blueInByte = (byte)(blue / count);
                    greenInByte = (byte)(green / count);
                    redInByte = (byte)(red / count);
                    alphaInByte = (byte)(alpha / count);

                    for (int i = 0; i < tileHeight; i++)
                    {
                        bufferPosition = bufferStride * i + currentRow;
                        for (int j = 0; j < tileWidth; j++)
                        {
                            // Channels that are not selected keep their own pixel values. Only the
                            // selected channels receive the tile average.
                            if ((_colorChannel & RgbColorChannel.B) != 0)
                                buffer[bufferPosition] = blueInByte;
                            if ((_colorChannel & RgbColorChannel.G) != 0)
                                buffer[bufferPosition + 1] = greenInByte;
                            if ((_colorChannel & RgbColorChannel.R) != 0)
                                buffer[bufferPosition + 2] = redInByte;
                            if (isAlpha && (_colorChannel & RgbColorChannel.A) != 0)
                                buffer[bufferPosition + 3] = alphaInByte;

                            bufferPosition += stride;
                        }
                    }
                }
                for (int i = 0; i < _tileSize && y + i < imageRectangle.Height; i++)
                {
                    image.WriteRowData(y + i, buffer, bufferStride * i, bufferStride);
                }
            }
        }

		/// <summary>
		/// Mosaics the 16-bit image.
		/// </summary>
		/// <param name="image">The image.</param>
		/// <param name="imageWidth">Width of the image.</param>
		/// <param name="imageHeight">Height of the image.</param>
		/// <param name="pixelStride">The pixel stride.</param>
        private void MosaicShort(PixelManipulator image, int imageWidth, int imageHeight, int pixelStride)
        {
            int tileHeight = _tileSize;
            int tileWidth = _tileSize;

            Rectangle imageRectangle = GetSafeRegionOfInterest(imageWidth, imageHeight);

            // Each channel is 16 bits, stored as two bytes with the low byte first.
            int stride = pixelStride * 2;
            int bufferStride = imageRectangle.Width * stride;

            long blue = 0;
            long green = 0;
            long red = 0;
            long alpha = 0;

            int count;

            byte[] buffer = new byte[bufferStride * _tileSize];

            int bufferPosition = 0;
            int currentRow = 0;

			float perc = 100f / imageRectangle.Height;
			int currProgress = 0;

            for (int y = 0; y < imageRectangle.Height; y += _tileSize)
            {
                if (imageRectangle.Height - y < _tileSize)
                    tileHeight = imageRectangle.Height - y;

				for (int i = 0; i < _tileSize && y + i < imageRectangle.Height; i++)
				{
					image.ReadRowData(y + i, buffer, bufferStride * i, bufferStride);
				}

				if ((int)(y * perc) != currProgress)
				{
					currProgress = (int)(y * perc);
					if (!RaiseProgress(currProgress, true))
					{
						return;
					}
				}

                tileWidth = _tileSize;

                for (int x = 0; x < imageRectangle.Width; x += _tileSize)
                {
                    blue = 0;
                    green = 0;
                    red = 0;
                    alpha = 0;

                    currentRow = x * stride;

                    if (imageRectangle.Width - x < _tileSize)
                        tileWidth = imageRectangle.Width - x;

                    for (int i = 0; i < tileHeight; i++)
                    {
                        bufferPosition = bufferStride * i + currentRow;
                        for (int j = 0; j < tileWidth; j++)
                        {
                            // Shift binds tighter than |, so this is low | (high << 8). Example:
                            // bytes 0x34, 0x12 give 0x1234.
                            blue += buffer[bufferPosition] | buffer[bufferPosition + 1] << 8;
                            green += buffer[bufferPosition + 2] | buffer[bufferPosition + 3] << 8;
                            red += buffer[bufferPosition + 4] | buffer[bufferPosition + 5] << 8;
							if (pixelStride == 4)
								alpha += buffer[bufferPosition + 6] | buffer[bufferPosition + 7] << 8;

                            bufferPosition += stride;
                        }
                    }

                    // Per-channel sums are in long, so large tiles with all channels at full value
                    // do not overflow them.
                    count = tileHeight * tileWidth;

                    // Each average is below 65536 and fits a ushort. It is written back as a low
                    // byte and a high byte.
                    long blueInByte = (ushort)(blue / count);
                    long greenInByte = (ushort)(green / count);
                    long redInByte = (ushort)(red / count);
                    long alphaInByte = (ushort)(alpha / count);

                    for (int i = 0; i < tileHeight; i++)
                    {
                        bufferPosition = bufferStride * i + currentRow;
                        for (int j = 0; j < tileWidth; j++)
                        {
                            if ((_colorChannel & RgbColorChannel.B) != 0)
                            {
                                buffer[bufferPosition] = (byte)blueInByte;
                                buffer[bufferPosition + 1] = (byte)(blueInByte >> 8);
                            }
                            if ((_colorChannel & RgbColorChannel.G) != 0)
                            {
                                buffer[bufferPosition + 2] = (byte)greenInByte;
                                buffer[bufferPosition + 3] = (byte)(greenInByte >> 8);
                            }
                            if ((_colorChannel & RgbColorChannel.R) != 0)
                            {
                                buffer[bufferPosition + 4] = (byte)redInByte;
                                buffer[bufferPosition + 5] = (byte)(redInByte >> 8);
                            }
							if (pixelStride == 4 && (_colorChannel & RgbColorChannel.A) != 0)
							{
								buffer[bufferPosition + 6] = (byte)alphaInByte;
								buffer[bufferPosition + 7] = (byte)(alphaInByte >> 8);
							}

                            bufferPosition += stride;
                        }
                    }
                }
                for (int i = 0; i < _tileSize && y + i < imageRectangle.Height; i++)
                {
                    image.WriteRowData(y + i, buffer, bufferStride * i, bufferStride);
                }
            }
        }

        #endregion

        #endregion

    }
}
