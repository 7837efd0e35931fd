namespace Vintasoft.Twain
{
    #region Using directives

    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;
    using System.IO;

    using Vintasoft.Twain.ImageProcessing;
    using Vintasoft.Twain.ImageEncoders;

    using Licensing;
    using AcquiredImageProcessing;


    #endregion


    /// <summary>
    /// Represents the image that is acquired from a scanner.
    /// </summary>
	[ComVisible(true)]
    public sealed class AcquiredImage : IDisposable
    {

        #region Fields

        AcquiredImageConverter imageProcessor;

        ImageInfo imageInfo;

        byte[] palette;
        byte[] imageBuffer;

        bool isMargined;

        bool hasInvalidRegion;
        ulong invalidRegionStart;
        byte invalidRegionLength;

        #region Variables for image transfer

        private bool isDisposed;

        int pageNumber;

        #region events

        /// <summary>
        /// Occurs when image processing is started.
        /// </summary>
        private EventHandler<AcquiredImageProcessingEventArgs> processing;
        /// <summary>
        /// Occurs during image processing.
        /// </summary>
        private EventHandler<AcquiredImageProcessingProgressEventArgs> imageProcessingProgress;
        /// <summary>
        /// Occurs when image processing is finished.
        /// </summary>
        private EventHandler<AcquiredImageProcessedEventArgs> processed;
        /// <summary>
        /// Occurs when image processing is canceled.
        /// </summary>
        private EventHandler<AcquiredImageProcessedEventArgs> processingCanceled;

        #endregion

        #endregion

        #endregion



        #region Constructors

        internal AcquiredImage(ImageInfo imageInfo, IntPtr dibMemoryHandle, float verticalResolution, float horizontalResolution)
        {
            IntPtr dibMemory = NativeMemory.GlobalLock(dibMemoryHandle);

            if (dibMemory == IntPtr.Zero)
                throw new ImagingException(TwainRes.FailedToAcquireImage);

            BitmapInfoHeader bitmapInfo = new BitmapInfoHeader();
            Marshal.PtrToStructure(dibMemory, bitmapInfo);

            // Only a 40-byte BITMAPINFOHEADER is trusted to correct the size and bit depth
            // reported by the source; with any other header size the values from imageInfo are
            // used as they are.
            if (bitmapInfo.Size == 40)
            {
                if (bitmapInfo.Width != imageInfo.Width)
                    imageInfo.SetWidth(bitmapInfo.Width);

                if (bitmapInfo.Height != imageInfo.Height)
                    imageInfo.SetHeight(bitmapInfo.Height);

                if (bitmapInfo.BitCount != imageInfo.BitCount)
                    imageInfo.SetBitCount(bitmapInfo.BitCount);
            }

            int paletteSize = 0;
            // Indexed images carry 2^BitCount palette entries. For example, 8 bits gives 256
            // entries, which is 1024 bytes; 1 bit gives 2 entries, which is 8 bytes.
            if (bitmapInfo.BitCount <= 8)
                paletteSize = 1 << bitmapInfo.BitCount;

            int imageScanLineLength = imageInfo.GetStride();
            int actualScanLineLength = imageInfo.GetBytesPerPixel();

            // A DIB stores its rows bottom-up, so reading starts at the last row in memory and
            // walks backwards, which leaves imageBuffer top-down. The offset skips the 40-byte
            // header and the palette of 4 bytes per entry.
            IntPtr sourceImage = new IntPtr((long)dibMemory + 40 + paletteSize * 4 + imageScanLineLength * (imageInfo.Height - 1));
            imageBuffer = new byte[imageScanLineLength * imageInfo.Height];
            int index = 0;
            for (int i = 0; i < imageInfo.Height; i++)
            {
                // Each row copies only GetBytesPerPixel() bytes, but the destination index moves
                // by the full stride, so the padding bytes at the end of every row stay zero.
                Marshal.Copy(sourceImage, imageBuffer, index, actualScanLineLength);
                sourceImage = new IntPtr((long)sourceImage - imageScanLineLength);
                index += imageScanLineLength;
            }

            if (paletteSize > 0)
            {
                IntPtr paletteMemory = new IntPtr((long)dibMemory + 40);

                palette = new byte[paletteSize * 4];

                Marshal.Copy(paletteMemory, palette, 0, palette.Length);
                // DIB palette entries are stored in blue, green, red, reserved order. Swapping
                // bytes 0 and 2 gives red, green, blue order, and a reserved byte of 0 is changed
                // to 255 so those entries are fully opaque.
                for (int i = 0; i < palette.Length; i += 4)
                {
                    byte temp = palette[i];
                    palette[i] = palette[i + 2];
                    palette[i + 2] = temp;

                    if (palette[i + 3] == 0)
                        palette[i + 3] = 255;
                }
            }

            // The unmanaged block is only read between the lock and this unlock; everything needed
            // has been copied into managed arrays by this point.
            NativeMemory.GlobalUnlock(dibMemoryHandle);

            this.imageInfo = imageInfo;

            // create image processor
            imageProcessor = new AcquiredImageConverter(imageInfo, palette, imageBuffer);

            // 24-bit pixel data arrives in blue, green, red order like the palette did, so it is
            // reordered once here before any caller can read it.
            if (imageInfo.BitCount == 24 )
                imageProcessor.SwapRedBlue24();
        }

        internal AcquiredImage(ImageInfo imageInfo, byte[] palette, MemoryStream imageStream, bool needArrangePixelsMemory)
        {
            TwainEnvironment.PrintToLog(string.Format(TwainRes.TwainlibraryWasUsedInTransferOneImageWithFilmSettings,
                imageInfo, palette == null ? 0 : palette.Length, imageStream == null ? 0 : imageStream.Length));

            this.imageInfo = imageInfo;

            this.palette = palette;
            // The stream may have been written by the caller, so reading starts from the
            // beginning.
            imageStream.Position = 0;
            // The data is taken as one block when it is compressed or when its rows need no
            // padding. Otherwise each row is spread out to the padded stride so the buffer has the
            // same layout as the one built from a DIB.
            if (imageInfo.Compression != CompressionType.UNCOMPRESSED || imageInfo.GetStride() == imageInfo.GetBytesPerPixel())
            {
                imageBuffer = new byte[imageStream.Length];
                imageStream.Read(imageBuffer, 0, imageBuffer.Length);
            }
            else
            {
                imageBuffer = new byte[imageInfo.GetStride() * imageInfo.Height];
                int index = 0;
                for (int i = 0; i < imageInfo.Height; i++)
                {
                    imageStream.Read(imageBuffer, index, imageInfo.GetBytesPerPixel());
                    index += imageInfo.GetStride();
                }
            }

            // create image processor
            imageProcessor = new AcquiredImageConverter(imageInfo, palette, imageBuffer);

            // if image must be arranged
            if (this.imageInfo.BitCount == 24)
            {
                // Only data that is still in blue, green, red order needs swapping; the caller
                // tells us which case applies.
                if(needArrangePixelsMemory)
                    imageProcessor.SwapRedBlue24();
            }
        }

        /// <summary>
        /// Destroys the <see cref="AcquiredImage"/> object.
        /// </summary>
        ~AcquiredImage()
        {
            this.InternalDispose(false);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets parameters of the image.
        /// </summary>
        public ImageInfo ImageInfo
        {
            get
            {
                CheckDisposed();

                return imageInfo;
            }
        }


        /// <summary>
        /// Gets a value indicating whether this object is disposed.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return isDisposed;
            }
        }

        #endregion



        #region Methods

        #region Internal members

        internal int GetPageNumber()
        {
            return pageNumber;
        }

        internal void SetPageNumber(int value)
        {
            pageNumber = value;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns a <see cref="Bitmap"/> that represents this <see cref="AcquiredImage"/>.
        /// </summary>
        /// <returns>A <see cref="Bitmap"/> that represents this <see cref="AcquiredImage"/>.</returns>
        public Bitmap GetAsBitmap()
        {
            return GetAsBitmap(false);
        }

        /// <summary>
        /// Returns a <see cref="Bitmap"/> that represents this <see cref="AcquiredImage"/>.
        /// </summary>
        /// <param name="safeBitmap">Value indicating whether safe <see cref="Bitmap"/> must be returned or not.</param>
        /// <returns>A <see cref="Bitmap"/> that represents this <see cref="AcquiredImage"/>.</returns>
        public Bitmap GetAsBitmap(bool safeBitmap)
        {
            CheckDisposed();

            // The bitmap is built under the same lock that the processing commands use, so it
            // never sees a buffer that is halfway through being replaced.
            lock (this)
            {
                return imageProcessor.CreateBitmap(safeBitmap);
            }
        }


        /// <summary>
        /// Returns a <see cref="MemoryStream"/> that contains acquired image encoded by specific encoder created from specified encoder settings.
        /// </summary>
        /// <param name="encoderSettings">The encoder settings.</param>
        /// <returns>A <see cref="MemoryStream"/> that contains acquired image encoded by specific encoder.</returns>
        public MemoryStream GetAsStream(TwainImageEncoderSettings encoderSettings)
        {
            CheckDisposed();

            MemoryStream memoryStream = new MemoryStream();
            imageProcessor.Encode(memoryStream, encoderSettings);
            return memoryStream;
        }


        /// <summary>
        /// Returns a base64 string that contains acquired image converted to array of byte and encoded by specific encoder created from specified encoder settings.
        /// </summary>
        /// <param name="encoderSettings">The encoder settings.</param>
        public string GetAsBase64String(TwainImageEncoderSettings encoderSettings)
        {
            CheckDisposed();

            using (MemoryStream memoryStream = GetAsStream(encoderSettings))
            {
                byte[] data = new byte[memoryStream.Length];
                memoryStream.Read(data, 0, data.Length);
                return Convert.ToBase64String(data);
            }
        }

        /// <overloads>
        /// Saves acquired image to the specified file.
        /// </overloads>
        /// 
        /// <summary>
        /// Saves acquired image to the specified file.
        /// </summary>
        /// <param name="filename">A path to the image file.</param>
        public void Save(String filename)
        {
            Save(filename, null);
        }

        /// <summary>
        /// Saves acquired image to the specified file.
        /// </summary>
        /// <param name="filename">A path to the image file.</param>
        /// <param name="encoderSettings">The encoder settings.</param>
        public void Save(String filename, TwainImageEncoderSettings encoderSettings)
        {
            CheckDisposed();

            if (filename == null)
                throw new ArgumentNullException("filename");

            // When no settings are given, they are chosen from the file extension, so the
            // extension decides the format.
            if (encoderSettings == null)
                encoderSettings = TwainImageEncoderSettings.CreateForFileExtension(filename);

            // This has to run before the FileStream opens below, because it may delete an existing
            // single-page target.
            SaveToDirectory(filename);

            PrepareImageFileSave(filename, encoderSettings);

            FileStream imageFile = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            try
            {
                if (!(encoderSettings is TwainPdfEncoderSettings) && !(encoderSettings is TwainTiffEncoderSettings))
                    imageFile.SetLength(0);
                imageProcessor.Encode(imageFile, encoderSettings);
            }
            finally
            {
                if (imageFile != null)
                {
                    imageFile.Flush();
                    imageFile.Close();
                    imageFile.Dispose();
                    imageFile = null;
                }
            }
        }

        /// <summary>
        /// Saves acquired image to the specified file.
        /// </summary>
        /// <param name="filename">A path to the image file.</param>
        /// <param name="encoderSettings">The encoder settings.</param>
        public void SaveToFile(string filename, TwainImageEncoderSettings encoderSettings)
        {
            Save(filename, encoderSettings);
        }


        /// <summary>
        /// Saves acquired image to the <see cref="Stream"/> in the specified format.
        /// </summary>
        /// <param name="stream">The <see cref="Stream"/> where the image will be saved.</param>
        /// <param name="encoderSettings">The encoder settings.</param>
        public void Save(System.IO.Stream stream, TwainImageEncoderSettings encoderSettings)
        {
            CheckDisposed();

            if (stream == null)
                throw new ArgumentNullException("stream");

            if (encoderSettings == null)
                throw new ArgumentNullException("encoderSettings");

            imageProcessor.Encode(stream, encoderSettings);
        }

        /// <summary>
        /// Saves acquired image to the specified <see cref="Stream"/>.
        /// </summary>
        /// <param name="stream">The <see cref="Stream"/> where the image will be saved.</param>
        /// <param name="encoderSettings">The encoder settings.</param>
        public void SaveToStream(Stream stream, TwainImageEncoderSettings encoderSettings)
        {
            Save(stream, encoderSettings);
        }


        /// <summary>
        /// Checks whether image is blank, that is noise level in image is less than specified max level of noise.
        /// </summary>
        /// <param name="maxNoiseLevel">The max level of noise.</param>
        /// <param name="currentNoiseLevel">The noise level.</param>
        public bool IsBlank(float maxNoiseLevel, ref float currentNoiseLevel)
        {
            lock (this)
            {
                CheckDisposed();

                BlankCheckFilter isBlankProcessCommand = new BlankCheckFilter(maxNoiseLevel);

                ProcessImageByCommand(isBlankProcessCommand);

                currentNoiseLevel = isBlankProcessCommand.GetNoiseLevel();
                return isBlankProcessCommand.GetIsBlank();
            }
        }

        /// <summary>
        /// Checks whether image is blank, that is noise level in image is less than specified max level of noise.
        /// </summary>
        /// <param name="maxNoiseLevel">The max noise level.</param>
        public bool IsBlank(float maxNoiseLevel)
        {
            float currentNoiseLevel = 0;
            return IsBlank(maxNoiseLevel, ref currentNoiseLevel);
        }


        /// <summary>
        /// Inverts the image colors.
        /// </summary>
        public void Invert()
        {
            lock (this)
            {
                CheckDisposed();

                DefaultImageProcessor invertProcessCommand = new DefaultImageProcessor();

                ProcessImageByCommand(invertProcessCommand);
            }
        }

        /// <summary>
        /// Changes the brightness of an image.
        /// </summary>
        /// <param name="brightness">The brightness value.</param>
        public void ChangeBrightness(int brightness)
        {
            lock (this)
            {
                CheckDisposed();

                // create brightness command
                BrightnessProcessor brightnessCommand = new BrightnessProcessor(brightness);

                // process image
                ProcessImageByCommand(brightnessCommand);
            }
        }

        /// <summary>
        /// Changes the contrast of an image.
        /// </summary>
        /// <param name="contrast">The contrast value.</param>
        public void ChangeContrast(int contrast)
        {
            lock (this)
            {
                CheckDisposed();

                // create contrast command
                ContrastProcessor contrastCommand = new ContrastProcessor(contrast);

                // process image
                ProcessImageByCommand(contrastCommand);
            }
        }

        /// <summary>
        /// Crops the image.
        /// </summary>
        /// <param name="x">The X-coordinate of the upper-left corner of a cropping rectangle.</param>
        /// <param name="y">The Y-coordinate of the upper-left corner of a cropping rectangle.</param>
        /// <param name="width">The width of a cropping rectangle.</param>
        /// <param name="height">The height of a cropping rectangle.</param>
        public bool Crop(int x, int y, int width, int height)
        {
            // Width and height are not checked for being positive here; only the far edges are
            // checked against the image size.
            if (x < 0 || y < 0)
                throw new ArgumentOutOfRangeException();

            if (x + width > imageInfo.Width)
                throw new ArgumentOutOfRangeException();

            if (y + height > imageInfo.Height)
                throw new ArgumentOutOfRangeException();

            // if no cropping
            if (x == 0 && y == 0 && width == imageInfo.Width && height == imageInfo.Height)
                return false;

            Rectangle cropRectangle;
            lock (this)
            {
                CheckDisposed();

                // create crop image command
                cropRectangle = new Rectangle(x, y, width, height);
                CropProcessor cropImageCommand = new CropProcessor(cropRectangle);

                // process image
                ProcessImageByCommand(cropImageCommand);
            }

            return true;
        }

        /// <summary>
        /// Resizes image canvas with specified border color.
        /// </summary>
        /// <param name="canvasWidth">New image canvas width.</param>
        /// <param name="canvasHeight">New image canvas height.</param>
        /// <param name="canvasColor">Border color</param>
        /// <param name="imageXPosition">Image X-Position.</param>
        /// <param name="imageYPosition">Image Y-Position.</param>
        public bool ResizeCanvas(int canvasWidth, int canvasHeight, BorderColor canvasColor, int imageXPosition, int imageYPosition)
        {

            if (imageInfo.Width > canvasWidth)
                throw new ArgumentOutOfRangeException(TwainRes.CanvasWidthTooSmall, TwainRes.InvalidCanvasWidth);

            if (imageInfo.Height > canvasHeight)
                throw new ArgumentOutOfRangeException(TwainRes.CanvasHeightTooSmall, TwainRes.InvalidCanvasWidth);

            if (imageXPosition < 0)
                throw new ArgumentOutOfRangeException(TwainRes.ImageXPositionTooSmall, TwainRes.InvalidImageXPosition);

            if (imageYPosition < 0)
                throw new ArgumentOutOfRangeException(TwainRes.ImageYPositionTooSmall, TwainRes.InvalidImageXPosition);

            // The image has to fit entirely inside the canvas at the given offset. For example, a
            // 100-pixel-wide image at X = 20 needs a canvas at least 120 pixels wide.
            if (imageXPosition + imageInfo.Width > canvasWidth)
                throw new ArgumentOutOfRangeException(TwainRes.ImageXPositionTooSmall, TwainRes.InvalidImageXPosition);

            if (imageYPosition + imageInfo.Height > canvasHeight)
                throw new ArgumentOutOfRangeException(TwainRes.ImageYPositionTooSmall, TwainRes.InvalidImageXPosition);

            // A canvas the same size as the image with the image at the origin would change
            // nothing, so false is returned.
            if (imageInfo.Width == canvasWidth && imageXPosition == 0 && imageInfo.Height == canvasHeight && imageYPosition == 0)
                return false;

            CanvasResizeProcessor resizeCommand;
            lock (this)
            {
                CheckDisposed();

                // The border and fill state left by earlier geometry operations is passed in, so a
                // new margin is filled the same way as the previous ones.
                resizeCommand = new CanvasResizeProcessor(canvasWidth, canvasHeight, canvasColor, imageXPosition, imageYPosition, isMargined, hasInvalidRegion, invalidRegionStart, invalidRegionLength);

                // process image
                ProcessImageByCommand(resizeCommand);

                // After any command that can add margins, the image is treated as margined from
                // then on; this flag is never reset.
                isMargined = true;

                // The fill data is recorded only the first time a command reports it. After that
                // hasInvalidRegion stays true and the first values are reused by every later
                // command.
                if (!hasInvalidRegion && resizeCommand.GetBorderConverted())
                {
                    hasInvalidRegion = true;
                    invalidRegionStart = resizeCommand.GetBorderValue();
                    invalidRegionLength = resizeCommand.GetPaletteIndex();
                }
            }

            return true;
        }

        /// <summary>
        /// Rotates the image clockwise. Rotation type depends on angle value.
        /// </summary>
        /// <param name="angle">Rotation angle of image.</param>
        /// <param name="borderColor">Border color to fill frame if it is necessary.</param>
        public void Rotate(float angle, BorderColor borderColor)
        {
            // The angle is reduced into the open range (-360, 360). This makes exact multiples of
            // 360 become 0, so they return below without processing.
            while (angle >= 360.0)
                angle -= 360.0f;
            while (angle <= -360.0)
                angle += 360.0f;

            // if no rotation
            if (angle == 0)
                return;

            ImageRotationAction rotateCommand;
            lock (this)
            {
                CheckDisposed();

                rotateCommand = new ImageRotationAction(angle, borderColor, isMargined, hasInvalidRegion, invalidRegionStart, invalidRegionLength);

                // process image
                ProcessImageByCommand(rotateCommand);

                isMargined = true;

                if (!hasInvalidRegion && rotateCommand.GetBorderFound())
                {
                    hasInvalidRegion = true;
                    invalidRegionStart = rotateCommand.GetFillPattern();
                    invalidRegionLength = rotateCommand.GetFillByte();
                }
            }
        }

        /// <summary>
        /// Remove spots from the image.
        /// </summary>
        /// <param name="level1">When a patch has fewer adjacency pixels than this value, the patch is removed from the image</param>
        /// <param name="level2">The number of pixels of <i>level2</i> among adjacent pixels that remove a patch</param>
        /// <param name="radius">The number of pixels in the patch that are affected by the specified removal level</param>
        /// <param name="level3">The number of pixels of <i>level3</i> among adjacent pixels that prevent the removal of the patch</param>
        public void Despeckle(int level1, int level2, int radius, int level3)
        {
            DespeckleFilter despeckleCommand;
            lock (this)
            {
                CheckDisposed();

                despeckleCommand = new DespeckleFilter(level1, level2, radius, level3);

                // The saved fill state is passed on only once it exists. For 24-bit and 32-bit
                // images the margin flag is not forwarded, so only indexed or low-depth images use
                // it.
                if (hasInvalidRegion)
                {
                    if (imageInfo.BitCount != 24 && imageInfo.BitCount != 32)
                    {
                        despeckleCommand.SetInitialized(isMargined);
                    }
                    despeckleCommand.SetSucceeded(hasInvalidRegion);
                    despeckleCommand.SetFillColor(invalidRegionStart);
                    despeckleCommand.SetFillValue(invalidRegionLength);
                }

                ProcessImageByCommand(despeckleCommand);

                isMargined = true;

                if (!hasInvalidRegion && despeckleCommand.GetSucceeded())
                {
                    hasInvalidRegion = true;
                    invalidRegionStart = despeckleCommand.GetFillColor();
                    invalidRegionLength = despeckleCommand.GetFillValue();
                }
            }
        }

        /// <summary>
        /// Deskews the image. (Deskew: automatically correct skewed images).
        /// </summary>
        /// <param name="borderColor">Border color to fill.</param>
        /// <param name="scanIntervalX">Scanning interval on X-axe direction.</param>
        /// <param name="scanIntervalY">Scanning interval on Y-axe direction.</param>
        public void Deskew(BorderColor borderColor, int scanIntervalX, int scanIntervalY)
        {
            BorderColorSettings deskewCommand;
            lock (this)
            {
                CheckDisposed();
    
                deskewCommand = new BorderColorSettings(borderColor, scanIntervalX, scanIntervalY);

                if (hasInvalidRegion)
                {
                    // Like the other commands, the margin flag is forwarded only for bit depths
                    // other than 24 and 32.
                    if (imageInfo.BitCount != 24 && imageInfo.BitCount != 32)
                    {
                        deskewCommand.SetPerformClear(isMargined);
                    }
                    deskewCommand.SetHasInvalidRegion(hasInvalidRegion);
                    deskewCommand.SetInvalidRegionStart(invalidRegionStart);
                    deskewCommand.SetInvalidRegionLength(invalidRegionLength);
                }

                // process image
                ProcessImageByCommand(deskewCommand);

                isMargined = true;

                if (!hasInvalidRegion && deskewCommand.GetHasInvalidRegion())
                {
                    hasInvalidRegion = true;
                    invalidRegionStart = deskewCommand.GetInvalidRegionStart();
                    invalidRegionLength = deskewCommand.GetInvalidRegionLength();
                }
            }
        }


        /// <summary>
        /// Detects the image border and removes small noise.
        /// </summary>
        /// <param name="borderSize">The max border size.</param>
        public void DetectBorder(int borderSize)
        {
            BorderDetectionAction detectBorderCommand;
            lock (this)
            {
                CheckDisposed();

                bool needClear = false;
                // For 24-bit and 32-bit images needClear always stays false.
                if (imageInfo.BitCount != 24 && imageInfo.BitCount != 32)
                {
                    needClear = isMargined;
                }

                detectBorderCommand = new BorderDetectionAction(borderSize, needClear, hasInvalidRegion, invalidRegionStart, invalidRegionLength);

                ProcessImageByCommand(detectBorderCommand);

                isMargined = true;

                if (!hasInvalidRegion && detectBorderCommand.IsBorderFound())
                {
                    hasInvalidRegion = true;
                    invalidRegionStart = detectBorderCommand.GetBorderPattern();
                    invalidRegionLength = detectBorderCommand.GetBorderValue();
                }
            }
        }


        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            InternalDispose(true);
        }

        #endregion

        #region Internal methods

        #region Static

        /// <summary>
        /// Calculates scanline length in bytes (in memory).
        /// </summary>
        /// <param name="width">Width of image (in pixels).</param>
        /// <param name="bitCount">Bit count of each pixel.</param>
        /// <returns>Scanline length in bytes (in memory).</returns>
        internal static int GetPixelBytes(int width, int bitCount)
        {
            if (bitCount >= 8)
            {
                // This returns the packed row length without padding. For example, a width of 10
                // at 24 bits gives 30 bytes, while GetStride gives 32 bytes for the same row.
                return width * (bitCount >> 3);
            }
            else
            {
                if (bitCount == 1)
                {
                    // Partial bytes are rounded up. For example, a width of 10 at 1 bit gives 2
                    // bytes. Bit depths of 2 or 3 fall through and return 0.
                    return (width / 8) + ((width % 8 == 0) ? 0 : 1);
                }
                else if (bitCount == 4)
                {
                    return (width / 2) + ((width % 2 == 0) ? 0 : 1);
                }
            }
            return 0;
        }

        /// <summary>
        /// Calculates a actual scanline length in bytes (in memory).
        /// </summary>
        /// <param name="width">Width of image (in pixels).</param>
        /// <param name="bitCount">Bit count of each pixel.</param>
        /// <returns>Actual scanline length in bytes (in memory).</returns>
        internal static int GetStride(int width, int bitCount)
        {
            // The row length is rounded up to a multiple of 32 bits. For example, a width of 10 at
            // 24 bits is 240 bits; adding 31 gives 271, masking down gives 256, and shifting right
            // by 3 gives a stride of 32 bytes.
            return (((bitCount * width) + 31) & ~31) >> 3;
        }

        #endregion

        #endregion


        #region Private methods

        /// <summary>
        /// Processes the image by the processing command.
        /// </summary>
        /// <param name="processCommand">The processing command.</param>
        private void ProcessImageByCommand(AcquiredImageProcessorBase processCommand)
        {
            // specify that progress and processed events must be raised from current thread
            processCommand.AddProgressChangedHandler(new EventHandler<AcquiredImageProcessingProgressEventArgs>(OnProcessing));
            processCommand.AddProcessedHandler(new EventHandler<AcquiredImageProcessedEventArgs>(OnProcessed));

            // fires Processing() event
            OnProcessing(new AcquiredImageProcessingEventArgs(processCommand.GetAction()));

            // get current buffer
            byte[] oldBuffer = imageBuffer;

            if (imageInfo.Compression != CompressionType.UNCOMPRESSED)
            {
                // A compressed image is passed to the command as decoded pixels, because the
                // commands work on raw rows.
                oldBuffer = imageProcessor.GetPixelBytes();
            }

            // process image
            processCommand.Process(imageInfo, palette, ref oldBuffer);
            // The reference changes when a command allocated a new buffer. For a compressed image
            // it always differs, because the decoded array replaces the compressed one. In both
            // cases the converter has to be pointed at the new data.
            if (imageBuffer != oldBuffer)
            {
                imageBuffer = null;
                imageBuffer = oldBuffer;
                imageProcessor.SetPixelData(imageBuffer);
                // The buffer now holds raw pixels, so keeping the compressed flag would make later
                // reads try to decode it again.
                if (imageInfo.Compression != CompressionType.UNCOMPRESSED)
                {
                    // clear imageInfo state
                    imageInfo.ClearCompression();
                }
            }

            // fires Processed() event
            OnProcessed(new AcquiredImageProcessedEventArgs(processCommand.GetAction()));

            // A new delegate for the same target and method compares equal to the one added above,
            // so this removes the handler that was registered.
            processCommand.RemoveProgressChangedHandler(new EventHandler<AcquiredImageProcessingProgressEventArgs>(OnProcessing));
            processCommand.RemoveProcessedHandler(new EventHandler<AcquiredImageProcessedEventArgs>(OnProcessed));
        }


        #region Fire events

        private void OnProcessing(AcquiredImageProcessingEventArgs e)
        {
            if (processing != null)
            {
                processing(this, e);
            }
        }
        private void OnProcessing(object sender, AcquiredImageProcessingProgressEventArgs e)
        {
            if (imageProcessingProgress != null)
            {
                // Listeners get a copy of the event data with this object as the sender. Their
                // Cancel choice is copied back to the command only when it allows cancelling.
                AcquiredImageProcessingProgressEventArgs args = new AcquiredImageProcessingProgressEventArgs(e.Action, e.Progress, e.CanCancel);
                imageProcessingProgress(this, args);
                if (e.CanCancel == true)
                {
                    e.Cancel = args.Cancel;
                }
            }
        }

        private void OnProcessed(AcquiredImageProcessedEventArgs e)
        {
            if (processed != null)
            {
                processed(this, e);
            }
        }
        private void OnProcessed(object sender, AcquiredImageProcessedEventArgs e)
        {
            if (processingCanceled != null)
            {
                processingCanceled(this, e);
            }
        }

        #endregion


        private void InternalDispose(bool isManualDispose)
        {
            lock (this)
            {
                // Repeated calls and the finalizer run after Dispose do nothing, because the flag
                // is checked under the lock.
                if (isDisposed == false)
                {
                    if (imageProcessor != null)
                        imageProcessor.Dispose();

                    imageInfo = null;
                    imageProcessor = null;
                    imageBuffer = null;
                    palette = null;

                    isDisposed = true;

                    // The finalizer is suppressed only on an explicit Dispose, since the finalizer
                    // path is already running.
                    if (isManualDispose == true)
                        GC.SuppressFinalize(this);
                }
            }
        }

        private void CheckDisposed()
        {
            if (isDisposed == true)
                throw new ObjectDisposedException(ToString());
        }

        /// <summary>
        /// Gets a value indicating a image pixel type by bit count.
        /// </summary>
        /// <param name="bitCount">Bit count of pixel.</param>
        /// <param name="validGray">Specify that a value can be used that specifies that pixel type is Gray.</param>
        /// <returns>PixelType. Type of image pixel.</returns>
        private PixelType GetPixelTypeByBitCount(int bitCount, bool validGray)
        {
            switch (bitCount)
            {
                case 1:
                    return PixelType.BW;
                case 4:
                case 8:
                    // 4-bit and 8-bit images count as Gray only when the caller says so; otherwise
                    // they are Palette.
                    return validGray ? PixelType.Gray : PixelType.Palette;
                case 16:
                    return PixelType.Gray;
                default:
                    // Any depth not listed, such as 24, 32 or 48, maps to RGB.
                    return PixelType.RGB;
            }
        }

        /// <summary>
        /// Gets the bit count of a pixel by pixel format.
        /// </summary>
        /// <param name="pixelFormat">Specifies the format of the color data for each pixel in the image.</param>
        /// <returns>Bit count of pixel in image.</returns>
        private int GetBitCountByPixelFormat(PixelFormat pixelFormat)
        {
            switch (pixelFormat)
            {
                case PixelFormat.Format1bppIndexed:
                    return 1;
                case PixelFormat.Format4bppIndexed:
                    return 4;
                case PixelFormat.Format8bppIndexed:
                    return 8;
                case PixelFormat.Format16bppGrayScale:
                    return 16;
                case PixelFormat.Format24bppRgb:
                    return 24;
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppPArgb:
                case PixelFormat.Format32bppArgb:
                    return 32;
                case PixelFormat.Format48bppRgb:
                    return 48;

                default:
                    // Pixel formats other than those listed, such as 16-bit RGB variants or 64-bit
                    // formats, are rejected.
                    throw new ImagingException(TwainRes.InvalidPixelFormat);
            }
        }

        /// <summary>
        /// Check a image that type of an image is grayscale or not.
        /// </summary>
        /// <param name="image">Bitmap</param>
        private bool IsGrayscale(Bitmap image)
        {
            // A bitmap with no palette is counted as grayscale here.
            if (image.Palette == null)
            {
                return true;
            }
            else
            {
                ColorPalette palette = image.Palette;
                int i = 0;
                int i1 = 0;

                while (i < palette.Entries.Length)
                {
                    // A palette counts as grayscale only when entry i is exactly (i, i, i) and
                    // fully opaque, so it must be an identity ramp starting at black.
                    if (palette.Entries[i].R != i ||
                        palette.Entries[i].G != i ||
                        palette.Entries[i].B != i ||
                        palette.Entries[i].A != 255)
                    {
                        return false;
                    }

                    i++;
                    i1 += 4;
                }
                return true;
            }
        }

        /// <summary>
        /// Prepares image file to save and ensures encode specified imageformat.
        /// </summary>
        /// <param name="filename">Name of the file.</param>
        /// <param name="encoderSettings">The encoder settings.</param>
        private void PrepareImageFileSave(string filename, TwainImageEncoderSettings encoderSettings)
        {
            FileStream fs;
            bool existFile = File.Exists(filename);
            // This checks that the path is writable before encoding. A missing file is created and
            // then deleted again, and an existing file is opened for read/write access; either
            // step throws if access is denied.
            if (!existFile)
            {
                FileStream f = new FileStream(filename, FileMode.CreateNew, FileAccess.ReadWrite);
                f.Close();
                File.Delete(filename);
            }
            else
            {
                fs = new FileStream(filename, FileMode.Open, FileAccess.ReadWrite);
                fs.Close();
            }

            string ext = Path.GetExtension(filename).ToUpperInvariant();
            if (ext == TwainRes.PdfExtension)
            {
                // The cast throws InvalidCastException when a .pdf name is paired with settings of
                // another type.
                TwainPdfEncoderSettings pdfSettings = (TwainPdfEncoderSettings)encoderSettings;
                // A single-page save replaces an existing file, while a multi-page save keeps the
                // file so the page can be added to it.
                if (!pdfSettings.PdfMultiPage)
                {
                    if (File.Exists(filename))
                        File.Delete(filename);
                }
            }
            else if (ext == TwainRes.TiffExtension || ext == TwainRes.TifExtension)
            {
                // As with PDF, the settings must be the TIFF type, and a single-page save removes
                // any existing file first.
                TwainTiffEncoderSettings tiffSettings = (TwainTiffEncoderSettings)encoderSettings;
                if (!tiffSettings.TiffMultiPage && File.Exists(filename))
                {
                    File.Delete(filename);

                }
            }
        }

        /// <summary>
        /// Checks the directory.
        /// </summary>
        /// <param name="filename">Name of the file.</param>
        private static void SaveToDirectory(string filename)
        {
            string dir = Path.GetDirectoryName(filename);
            // A bare file name has an empty directory part; in that case no directory is created.
            if (dir != string.Empty)
            {
                DirectoryInfo di = new DirectoryInfo(dir);
                if (!di.Exists)
                {
                    di.Create();
                }
            }
        }

        #endregion

        #endregion


        #region Events

        /// <summary>
        /// Occurs when image processing is started.
        /// </summary>
        public event EventHandler<AcquiredImageProcessingEventArgs> Processing
        {
            add { processing += value; }
            remove { processing -= value; }
        }
        /// <summary>
        /// Occurs during image processing.
        /// </summary>
        public event EventHandler<AcquiredImageProcessingProgressEventArgs> Progress
        {
            add { imageProcessingProgress += value; }
            remove { imageProcessingProgress -= value; }
        }
        /// <summary>
        /// Occurs when image processing is finished.
        /// </summary>
        public event EventHandler<AcquiredImageProcessedEventArgs> Processed
        {
            add { processed += value; }
            remove { processed -= value; }
        }
        /// <summary>
        /// Occurs when image processing is canceled.
        /// </summary>
        public event EventHandler<AcquiredImageProcessedEventArgs> ProcessingCanceled
        {
            add { processingCanceled += value; }
            remove { processingCanceled -= value; }
        }

        #endregion
    }
}
