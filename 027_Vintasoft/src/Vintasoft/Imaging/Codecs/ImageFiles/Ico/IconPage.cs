using System;
using System.IO;

using ColorConversion;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Png;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageProcessing.Color;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Ico
{
    /// <summary>
    /// Encapsulate an icon page of ico-file.
    /// </summary>
    public class IconPage : ImagePage
    {
        #region Fields

        /// <summary>
        /// Indicates that icon page is parsed.
        /// </summary>
        bool isParsed;

        /// <summary>
        /// Buffer for storing an icon page.
        /// </summary>
        byte[] pageBuffer;

        /// <summary>
        /// Length of icon page (in bytes).
        /// </summary>
        int imageSize;

        /// <summary>
        /// Indicates that image resolution must be saved in source file.
        /// </summary>
        bool saveResolution;

        /// <summary>
        /// Width of embedded image.
        /// </summary>
        int width;

        /// <summary>
        /// Height of embedded image.
        /// </summary>
        int height;

        /// <summary>
        /// Bits per pixel for embedded source image.
        /// </summary>
        int sourceBitsPerPixel;

        /// <summary>
        /// Current bits per pixel.
        /// </summary>
        int currentBitsPerPixel;

        /// <summary>
        /// Resolution of embedded image.
        /// </summary>
        Resolution resolution;

        /// <summary>
        /// Indicates that image has resolution.
        /// </summary>
        bool hasResolution;

        /// <summary>
        /// Indexed color palette.
        /// </summary>
        Palette palette;

        /// <summary>
        /// Compression of icon page.
        /// </summary>
        IconCompression iconCompression;

        /// <summary>
        /// Indicates that icon page has a mask image.
        /// </summary>
        bool hasMaskImage;

        /// <summary>
        /// X coordinate of cursor's hot spot.
        /// </summary>
        int hotspotX;

        /// <summary>
        /// Y coordinate of cursor's hot spot.
        /// </summary>
        int hotspotY;
        #endregion



        #region Constructors

        #region Constructors

        internal IconPage(VintasoftImage image)
            : this(image, null)
        {

        }

        internal IconPage(VintasoftImage image, IconCompression compression)
            : this(image, null, compression)
        {

        }

        internal IconPage(VintasoftImage image, VintasoftImage mask)
            : this(image, mask, IconCompression.Bmp)
        {

        }

        internal IconPage(VintasoftImage image, VintasoftImage mask, IconCompression compression)
            : base(null, -1L)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            // if image is not valid for source file
            if (image.Width > 256 || image.Height > 256)
                throw new ArgumentException(IconResourceStrings.FirstString);

            // if mask image is not null
            if (mask != null)
            {
                // if image size is not equal to size of mask image
                if (mask.Width != image.Width || mask.Height != image.Height)
                    throw new ArgumentException(IconResourceStrings.SecondString);

                // if mask image has not 1 bit per pixel size, but source file supports masks only with 1 bit per pixel
                if (mask.PixelFormat != PixelFormat.BlackWhite && mask.PixelFormat != PixelFormat.Indexed1)
                    throw new ArgumentException(IconResourceStrings.ThirdString);
            }

            width = image.Width;
            height = image.Height;
            resolution = image.Resolution;
            iconCompression = compression == IconCompression.Bmp ? IconCompression.Bmp : IconCompression.Png;

            if (compression == IconCompression.Bmp)
            {
                // indicates that mask image object is not created by user
                bool isMaskCreated = false;
                // if mask image is not defined
                if (mask == null)
                {
                    // A BMP page always stores a mask after the color data, so a blank one is made
                    // when none is given. It is disposed below because this method created it.
                    mask = new VintasoftImage(image.Width, image.Height, PixelFormat.BlackWhite);
                    isMaskCreated = true;
                }

                // conver image data in internal format
                this.ConvertToBmp(image, mask, out currentBitsPerPixel, out palette);

                // if mask image is created by user
                if (isMaskCreated == true)
                    mask.Dispose();

                // BMP pages always carry a mask, and PNG pages never do. Parse sets the same
                // values from the stored data.
                this.hasMaskImage = true;
            }
            else
            {
                // PNG has no separate mask, so any mask given is merged into the alpha channel
                // while converting.
                ConvertToPng(image, mask, out currentBitsPerPixel, out palette);

                this.hasMaskImage = false;
            }

            // The page data was just encoded from the image, so the source and current depth are
            // equal.
            sourceBitsPerPixel = currentBitsPerPixel;

            // indicates that icon page modified and needs to parsing
            isParsed = true;

            // generate event about changing of BlockSourceInfo
            OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
        }

        internal IconPage(ImageFileSource fileSource, IconDirectoryEntry dirItem, IconType type)
            : base(fileSource, dirItem.ImageOffset)
        {
            // The number of bytes the page occupies at its offset. The copy constructor, Save and
            // GetDataLength read exactly this many bytes.
            imageSize = dirItem.BytesInResource;

            // if width is not equal to 0
            width = dirItem.Width != 0 ? dirItem.Width : 256;

            // if height is not equal to 0
            height = dirItem.Height != 0 ? dirItem.Height : 256;

            if (type == IconType.Cursor)
            {
                // In a cursor directory entry the planes and bit-count fields hold the hot spot
                // instead. For example, Planes = 5 and BitCount = 10 give a hot spot at (5, 10).
                // Icon pages keep (0, 0).
                hotspotX = dirItem.Planes;
                hotspotY = dirItem.BitCount;
            }

            SetLength(imageSize);
        }

        internal IconPage(IconPage srcPage)
            : base(null, -1L)
        {
            // The copy is built without a file source and owns its data in pageBuffer, so later
            // changes to srcPage do not affect it.
            imageSize = srcPage.imageSize;

            isParsed = srcPage.isParsed;
            width = srcPage.width;
            height = srcPage.height;
            currentBitsPerPixel = srcPage.currentBitsPerPixel;
            sourceBitsPerPixel = srcPage.sourceBitsPerPixel;

            // The palette is cloned so that edits to one page's palette do not show up in the
            // other.
            palette = srcPage.palette == null ? null : srcPage.palette.Clone();

            resolution = srcPage.resolution;
            hasResolution = srcPage.hasResolution;
            saveResolution = srcPage.saveResolution;
            hasMaskImage = srcPage.hasMaskImage;

            iconCompression = srcPage.iconCompression;

            hotspotX = srcPage.hotspotX;
            hotspotY = srcPage.hotspotY;

            // if icon page is virtual
            if (srcPage.IsVirtual == true)
            {
                pageBuffer = new byte[srcPage.pageBuffer.Length];
                Array.Copy(srcPage.pageBuffer, pageBuffer, pageBuffer.Length);
            }
            else
            {
                // The stream is shared, so positioning and reading must happen under the same lock
                // or another reader could move the position in between.
                lock (srcPage.Source.Stream)
                {
                    srcPage.Source.Position = srcPage.Offset;
                    pageBuffer = srcPage.Source.ReadBytes(imageSize);
                }
            }
        }

        #endregion

        #endregion



        #region Properties

        /// <summary>
        /// Gets width of embedded image.
        /// </summary>
        public override int Width
        {
            get
            {
                return width;
            }
        }

        /// <summary>
        /// Gets height of embedded image.
        /// </summary>
        public override int Height
        {
            get
            {
                return height;
            }
        }

        /// <summary>
        /// Gets bits per pixel for the image.
        /// </summary>
        public override int BitsPerPixel
        {
            get
            {
                // Width and Height come from the directory entry, while the other properties need
                // the page data and parse it on first use.
                if (isParsed == false)
                    Parse();

                return currentBitsPerPixel;
            }
        }

        /// <summary>
        /// Gest bits per pixel for the source file.
        /// </summary>
        public override int SourceBitsPerPixel
        {
            get
            {
                if (isParsed == false)
                    Parse();

                return sourceBitsPerPixel;
            }
        }

        /// <summary>
        /// Gets the resolution information for the image.
        /// </summary>
        public override Resolution Resolution
        {
            get
            {
                if (isParsed == false)
                    Parse();

                return resolution;
            }
            set
            {
                // Zero is rejected on either axis. Negative values are not checked here.
                if (value.Horizontal == 0 || value.Vertical == 0)
                    throw new ArgumentOutOfRangeException("value");

                // Reading Resolution parses the page first. Without that, a later Parse would
                // overwrite the value set here, and the comparison would use a stale field.
                if (Resolution != value)
                {
                    resolution = value;

                    // The new resolution is written into the page data later by SaveChanges, which
                    // runs from Save or GetDataLength.
                    saveResolution = true;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the image has the resolution information, such as dots-per-inch.
        /// </summary>
        public override bool HasResolution
        {
            get
            {
                if (isParsed == false)
                    Parse();

                return hasResolution;
            }
        }

        /// <summary>
        /// Pixel palette of the image.
        /// </summary>
        public override Palette Palette
        {
            get
            {
                if (isParsed == false)
                    Parse();

                return palette;
            }
        }

        #region Ico file

        /// <summary>
        /// Gets a compression of icon page.
        /// </summary>
        public IconCompression Compression
        {
            get
            {
                if (isParsed == false)
                    Parse();

                return iconCompression;
            }
        }

        /// <summary>
        /// Gets a value which indicates that icon page contains (or can contain) a mask image
        /// of icon page. This value is used together with MaskImage. Writing
        /// of page to ico-file may have different values of HasMask and MaskImage,
        /// depending on compression of icon page, mask image type and other parameters.
        /// </summary>
        public bool HasMaskImage
        {
            get
            {
                // if image is not parsed
                if (isParsed == false)
                    Parse();

                return hasMaskImage;
            }
        }
        #endregion

        #region Cursor file

        /// <summary>
        /// X coordinate of cursor's hot spot.
        /// </summary>
        public int HotspotX
        {
            get
            {
                return hotspotX;
            }
        }

        /// <summary>
        /// Y coordinate of cursor's hot spot.
        /// </summary>
        public int HotspotY
        {
            get
            {
                return hotspotY;
            }
        }
        #endregion

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Gets a source image (<see cref="IconPage.GetSourceImage"/>) combined with mask image (<see cref="IconPage.GetMaskImage"/>).
        /// </summary>
        public override VintasoftImage GetImage(DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> progressDelegate)
        {
            // HasMaskImage parses the page if needed. PNG pages have no mask and return the
            // decoded image directly.
            if (HasMaskImage)
            {
                IProgressController progressController = null;
                if (progressDelegate != null)
                {
                    progressController = new SimpleProgressController(progressDelegate);
                    // There are three stages: source image, mask image, and rendering.
                    progressController.Start(3);

                    // NextStage returns false when the operation is canceled, and then no image is
                    // returned.
                    if (progressController.NextStage(this, true) == false)
                        return null;
                }

                EventHandler<ProgressEventArgs> pd = null;
                if (progressDelegate != null)
                    pd = ProgressControllerStepsConverter.CreateProgressEventHandler(progressController, this);

                // RenderImage returns a new image, so the source and mask are disposed once it is
                // built.
                using (VintasoftImage sourceImage = GetSourceImage(pd))
                {
                    if (progressController != null)
                    {
                        if (progressController.IsCanceled == true)
                            return null;

                        if (progressController.NextStage(this, true) == false)
                            return null;
                    }

                    if (progressDelegate != null)
                        pd = ProgressControllerStepsConverter.CreateProgressEventHandler(progressController, this);

                    VintasoftImage mask = GetMaskImage(pd);
                    try
                    {
                        if (progressController != null)
                        {
                            if (progressController.IsCanceled == true)
                                return null;

                            if (progressController.NextStage(this, true) == false)
                                return null;
                        }

                        try
                        {
                            return RenderImage(sourceImage, mask);
                        }
                        finally
                        {
                            if (progressController != null)
                                progressController.Finish(this);
                        }
                    }
                    finally
                    {
                        if (mask != null)
                            mask.Dispose();
                    }
                }
            }
            // Without a mask, the caller receives and owns the decoded image itself.
            return GetSourceImage(progressDelegate);
        }

        /// <summary>
        /// Returns the source color image (only color without mask).
        /// </summary>
        public VintasoftImage GetSourceImage(EventHandler<ProgressEventArgs> progressDelegate)
        {
            ImageFileSource source;
            Stream stream;
            long offset;
            if (IsVirtual)
            {
                // A page without a file source decodes from its own buffer, starting at offset 0.
                stream = new MemoryStream(pageBuffer);
                source = new ImageFileSource(stream);
                offset = 0;
            }
            else
            {
                stream = Source.Stream;
                source = Source;
                offset = Offset;
            }

            // The lock is held for the whole decode, because decoding reads from the shared stream
            // at this page's position.
            lock (source.Stream)
            {
                // set position to newly determined "real page offset"
                source.Position = offset;

                // if stream contains PNG file
                if (PngFile.IsValidFormat(stream))
                {
                    using (PngDecoder dec = new PngDecoder(stream))
                        return dec.GetImage(0);
                }
                else
                {
                    IconImagePage icoImageFile = new IconImagePage(source);
                    return icoImageFile.GetImage(progressDelegate);
                }
            }
        }

        /// <summary>
        /// Returns the mask image.
        /// </summary>
        public VintasoftImage GetMaskImage(EventHandler<ProgressEventArgs> progressDelegate)
        {
            // PNG pages have no mask, so this throws for them.
            if (!HasMaskImage)
                throw new InvalidOperationException(IconResourceStrings.FourthString);

            ImageFileSource source;
            long offset;

            if (IsVirtual)
            {
                source = new ImageFileSource(new MemoryStream(pageBuffer));
                offset = 0;
            }
            else
            {
                source = Source;
                offset = Offset;
            }

            lock (source.Stream)
            {
                // set position to newly determined "real page offset"
                source.Position = offset;

                IconImagePage mask = new IconImagePage(source);

                return mask.ReadAndMaskImage();
            }
        }

        /// <summary>
        /// Saves image page to the file.
        /// </summary>
        public override void Save(ImageFileSource source, IProgressController progressController)
        {
            // Pending resolution changes must reach pageBuffer before it is written out.
            SaveChanges();

            // The position before writing is where this page starts in the new source. The saved
            // event reports it when the page switches to that source.
            long tmpOldOffsetPosition = source.Position;
            OnSaving(EventArgs.Empty);

            // pageBuffer must hold this page's bytes before WriteBytes. A page backed by a file
            // reads them from its source first.
            if (!IsVirtual)
                lock (Source.Stream)
                {
                    Source.Position = Offset;
                    pageBuffer = Source.ReadBytes(imageSize);
                }
            source.WriteBytes(pageBuffer);

            ImageFileBlockSourceInfoChangedEventArgs a;
            if (source.SwitchToThisSource)
                a = new ImageFileBlockSourceInfoChangedEventArgs(source, tmpOldOffsetPosition);
            else
                a = new ImageFileBlockSourceInfoChangedEventArgs();

            OnSaved(a);

            // Once the page lives in the new source, its bytes are read from there, so the
            // in-memory copy is released.
            if (source.SwitchToThisSource)
                pageBuffer = null;
        }

        /// <summary>
        /// Sets the x-coordinate and y-coordinate of the upper-left corner of
        /// the cursor's hot spot when this page is a cursor.
        /// </summary>
        /// <param name="hotspotX">The x-coordinate of the upper-left corner of the cursor's
        /// hot spot.</param>
        /// <param name="hotspotY">The y-coordinate of the upper-left corner of the cursor's
        /// hot spot.</param>
        public void SetHotspotForCursor(int hotspotX, int hotspotY)
        {
            // The hot spot must lie inside the image: 0 to Width − 1 and 0 to Height − 1.
            if (hotspotX < 0 || hotspotX >= Width)
                throw new ArgumentOutOfRangeException("hotspotX");
            if (hotspotY < 0 || hotspotY >= Height)
                throw new ArgumentOutOfRangeException("hotspotY");

            this.hotspotX = hotspotX;
            this.hotspotY = hotspotY;
        }

        /// <summary>
        /// Gets a image that contain source color image with defined alpha image (mask).
        /// </summary>
        /// <param name="sourceImage">Color image without mask.</param>
        /// <param name="maskImage">Image that contains mask.</param>
        /// <returns>Image that contains mask.</returns>
        public static VintasoftImage RenderImage(
            VintasoftImage sourceImage,
            VintasoftImage maskImage)
        {
            if (sourceImage == null)
                throw new ArgumentNullException("sourceImage");
            if (maskImage == null)
                throw new ArgumentNullException("maskImage");
            // Icon masks are 1 bit per pixel. Both the inversion and the alpha subtraction depend
            // on that.
            if (maskImage.BitsPerPixel != 1)
                throw new ArgumentException(IconResourceStrings.ThirdString);
            if (sourceImage.Width != maskImage.Width || sourceImage.Height != maskImage.Height)
                throw new InvalidOperationException(IconResourceStrings.SecondString);

            // A Bgra32 image already has alpha, so the mask is merged into it rather than
            // replacing it.
            if (sourceImage.PixelFormat == PixelFormat.Bgra32)
                return OverlayWithMask(sourceImage, maskImage, false);

            // In the mask, set pixels mean transparent, so the inverted mask is the alpha channel
            // for images that have none of their own.
            InvertCommand invert = new InvertCommand();
            using (VintasoftImage imageWithoutAlphaChannel = invert.Execute(maskImage))
            {
                SetAlphaChannelMaskCommand cmd = new SetAlphaChannelMaskCommand(imageWithoutAlphaChannel);
                return cmd.Execute(sourceImage);
            }
        }
        #endregion

        #region INTERNAL

        /// <summary>
        /// Analyze source data of icon page.
        /// </summary>
        protected override void Parse()
        {
            ImageFileSource source;
            Stream stream;
            long offset;
            if (IsVirtual)
            {
                stream = new MemoryStream(pageBuffer);
                source = new ImageFileSource(stream);
                offset = 0;
            }
            else
            {
                stream = Source.Stream;
                source = Source;
                offset = Offset;
            }

            lock (source.Stream)
            {
                // set position to newly determined "real page offset"
                source.Position = offset;

                PngFile pngFile = null;
                ImagePage page;

                // if stream contains PNG file
                if (PngFile.IsValidFormat(stream))
                {
                    pngFile = new PngFile(stream);
                    page = pngFile.Page;
                    iconCompression = IconCompression.Png;
                    this.hasMaskImage = false;
                }
                else
                {
                    IconImagePage imageFile = new IconImagePage(source);
                    page = imageFile;
                    iconCompression = IconCompression.Bmp;
                    this.hasMaskImage = true;
                }

                currentBitsPerPixel = page.BitsPerPixel;

                sourceBitsPerPixel = page.SourceBitsPerPixel;

                palette = page.Palette;

                // Callers always get a palette object. It is empty for images that have none.
                if (palette == null)
                    palette = new Palette();

                resolution = page.Resolution;
                hasResolution = page.HasResolution;

                // A missing or non-positive resolution falls back to screen resolution, so the
                // Resolution getter never returns zero.
                if (resolution.Horizontal <= 0 || resolution.Vertical <= 0)
                    resolution = Resolution.ScreenResolution;

                // The PNG file is disposed only after all values have been read from its page.
                if (pngFile != null)
                    pngFile.Dispose();
            }

            isParsed = true;
        }

        /// <summary>
        /// Gets icon page size in bytes.
        /// </summary>
        internal int GetDataLength()
        {
            // A pending resolution change can change the data length, for example when the PNG is
            // re-encoded, so it is applied before measuring.
            SaveChanges();

            if (IsVirtual)
                return pageBuffer.Length;
            else
                return imageSize;
        }

        /// <summary>
        /// Frees the memory in "virtual" file source that was allocated for storing the page's original data.
        /// </summary>
        internal void ClearData()
        {
            // Only the in-memory copy is released. Pages that have no source still need this
            // buffer to be read.
            pageBuffer = null;
        }
        #endregion

        #region PRIVATE

        void ConvertToBmp(VintasoftImage image, VintasoftImage mask, out int newBitsPerPixel, out Palette newPalette)
        {
            int tmpWidth = image.Width;
            int tmpHeight = image.Height;

            PixelFormat pixelFormat = PixelFormat.Undefined;
            bool clone = false;

            // Formats the BMP path stores directly are kept. Deeper or packed formats are reduced
            // to the nearest supported one, and any other format throws.
            switch (image.PixelFormat)
            {
                case PixelFormat.Indexed1:
                case PixelFormat.BlackWhite:
                case PixelFormat.Indexed4:
                case PixelFormat.Indexed8:
                case PixelFormat.Gray8:
                case PixelFormat.Bgr24:
                case PixelFormat.Bgra32:
                    break;

                case PixelFormat.Bgr555:
                case PixelFormat.Bgr565:
                case PixelFormat.Bgr48:
                    pixelFormat = PixelFormat.Bgr24;
                    break;

                case PixelFormat.Gray16:
                    pixelFormat = PixelFormat.Gray8;
                    break;

                case PixelFormat.Bgr32:
                case PixelFormat.Bgra64:
                    pixelFormat = PixelFormat.Bgra32;
                    break;

                default:
                    throw new NotImplementedException();
            }

            if (pixelFormat != PixelFormat.Undefined)
            {
                ChangePixelFormatCommand command = new ChangePixelFormatCommand(pixelFormat);
                image = command.Execute(image);
                clone = true;
            }

            // A Bgra32 image gets the mask merged into its alpha. A converted copy is changed in
            // place, while the caller's image is copied so that it is left untouched.
            if (image.PixelFormat == PixelFormat.Bgra32)
            {
                if (clone)
                    OverlayWithMask(image, mask, true);
                else
                {
                    image = OverlayWithMask(image, mask, false);
                    clone = true;
                }
            }

            newBitsPerPixel = image.BitsPerPixel;
            // The palette comes from the converted image, because the stored data was encoded from
            // that image.
            newPalette = new Palette(image.Palette);

            MemoryStream sourceStream = new MemoryStream();
            try
            {
                ImageFileSource srcSource = new ImageFileSource(sourceStream);
                try
                {
                    MemoryStream tmpStream = new MemoryStream();
                    try
                    {
                        ImageFileSource tmpSource = new ImageFileSource(tmpStream);
                        try
                        {
                            IconImagePage ico = new IconImagePage(tmpSource, image);
                            // The saved IconImagePage switches to srcSource, so its bytes land in
                            // sourceStream ahead of the mask that is appended next.
                            srcSource.SwitchToThisSource = true;
                            ico.Save(srcSource);
                        }
                        finally
                        {
                            if (tmpSource != null)
                                tmpSource.Dispose();
                        }
                    }
                    finally
                    {
                        if (tmpStream != null)
                            tmpStream.Dispose();
                    }

                    PixelManipulator pm = mask.GetPixelManipulator();
                    pm.LockPixels(new System.Drawing.Rectangle(0, 0, tmpWidth, tmpHeight), BitmapLockMode.Read);

                    // Stride can be negative for bottom-up pixel layouts, so its absolute value is
                    // used as the row length in bytes.
                    int abs_stride = Math.Abs(pm.Stride);

                    byte[] maskLineBuffer = new byte[abs_stride];

                    // Mask rows are written from the last line up to the first, so the stored mask
                    // follows the bottom-up row order of the color data before it. Every row is
                    // written at full stride.
                    for (int line = tmpHeight - 1; line >= 0; line--)
                    {
                        pm.ReadRowDataUnsafe(line, maskLineBuffer, 0, abs_stride);
                        sourceStream.Write(maskLineBuffer, 0, abs_stride);
                    }

                    pm.UnlockPixels();
                    mask.ClosePixelManipulator(false);

                    // The page buffer is the color bitmap saved by IconImagePage followed directly
                    // by the mask rows.
                    SetNewBuffer(sourceStream.ToArray());
                }
                finally
                {
                    if (srcSource != null)
                        srcSource.Dispose();
                }
            }
            finally
            {
                if (sourceStream != null)
                    sourceStream.Dispose();
            }

            // Only images created here are disposed. The caller's image is never disposed.
            if (clone)
                image.Dispose();
        }

        void ConvertToPng(VintasoftImage image, VintasoftImage mask, out int newBitsPerPixel, out Palette newPalette)
        {
            bool mustClearImage = false;

            // PNG pages are always encoded from Bgra32, so they always report 32 bits per pixel
            // and an empty palette.
            if (image.PixelFormat != PixelFormat.Bgra32)
            {
                ChangePixelFormatCommand changePixelFormat = new ChangePixelFormatCommand(PixelFormat.Bgra32);
                image = changePixelFormat.Execute(image);
                mustClearImage = true;
            }

            if (mask != null)
            {
                // A converted copy is already owned here and can take the mask in place. Otherwise
                // a new image is made so the caller's image stays unchanged.
                if (mustClearImage)
                {
                    OverlayWithMask(image, mask, true);
                }
                else
                {
                    image = OverlayWithMask(image, mask, false);
                    mustClearImage = true;
                }
            }

            newBitsPerPixel = 32;
            newPalette = new Palette();

            // create new PNG file
            using (MemoryStream newStream = new MemoryStream())
            using (PngEncoder encoder = new PngEncoder())
            {
                encoder.SaveImage(image, newStream);
                SetNewBuffer(newStream.ToArray());
            }

            if (mustClearImage)
                image.Dispose();
        }

        private void SaveChanges()
        {
            if (saveResolution)
            {
                OnSaveResolution(resolution);

                saveResolution = false;
            }
        }

        /// <summary>
        /// Save info about icon attributes.
        /// </summary>
        /// <param name="newResolution">New resolution.</param>
        private void OnSaveResolution(Resolution newResolution)
        {
            // dispatch the events that page be chaged
            OnChanging(EventArgs.Empty);

            if (!IsVirtual)
                lock (Source.Stream)
                {
                    Source.Position = Offset;
                    pageBuffer = Source.ReadBytes(imageSize);
                }

            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(pageBuffer, 0, pageBuffer.Length);
                ms.Position = 0;

                if (Compression == IconCompression.Png)
                {
                    using (PngFile file = new PngFile(ms))
                    {
                        file.Page.Resolution = newResolution;
                        file.SaveChanges();
                    }

                    // If the re-saved PNG has the same length, it is copied into the existing
                    // array. Otherwise the array is replaced, so imageSize no longer matches and
                    // only pageBuffer.Length gives the size.
                    if (ms.Length == pageBuffer.Length)
                    {
                        ms.Position = 0;
                        ms.Read(pageBuffer, 0, pageBuffer.Length);
                    }
                    else
                        pageBuffer = ms.ToArray();
                }
                else
                {
                    using (ImageFileSource fileSource = new ImageFileSource(ms))
                    {
                        IconImagePage icoImageFile = new IconImagePage(fileSource);
                        // headerLen is where the page header ends. Only the header is rewritten
                        // with the new resolution, and the bytes after it are appended unchanged.
                        int headerLen = (int)(icoImageFile.GetInfoHeader().Offset + icoImageFile.GetInfoHeader().Length);
                        using (MemoryStream newStream = new MemoryStream())
                        {
                            icoImageFile.Resolution = newResolution;

                            using (ImageFileSource output = new ImageFileSource(newStream))
                            {
                                icoImageFile.Save(output);
                            }

                            // The size of the unchanged remainder. For example, a 1000-byte buffer
                            // with a 40-byte header leaves 960 bytes.
                            byte[] tempbytes = new byte[pageBuffer.Length - headerLen];

                            // The remainder is read from ms starting at the end of the header, and
                            // is written right after the rewritten header.
                            ms.Position = headerLen;
                            ms.Read(tempbytes, 0, tempbytes.Length);
                            newStream.SetLength(headerLen);
                            newStream.Position = headerLen;
                            newStream.Write(tempbytes, 0, tempbytes.Length);

                            pageBuffer = newStream.ToArray();
                        }
                    }
                }
            }
            OnChanged(new ImageFileBlockSourceInfoChangedEventArgs(true));
        }

        private static VintasoftImage OverlayWithMask(VintasoftImage image, VintasoftImage mask, bool releaseFirstImage)
        {
            GetAlphaChannelMaskCommand getAlpha = new GetAlphaChannelMaskCommand();
            using (VintasoftImage imageWithAlpha = getAlpha.Execute(image))
            {
                OverlayWithBlendingCommand maskAlpha = new OverlayWithBlendingCommand(mask);
                // Subtracting the mask from the alpha channel lowers alpha wherever mask pixels
                // are set, so those pixels become transparent. Alpha that is already low stays
                // low.
                maskAlpha.BlendingMode = BlendingMode.Sub;
                maskAlpha.ExecuteInPlace(imageWithAlpha);

                SetAlphaChannelMaskCommand setAlpha = new SetAlphaChannelMaskCommand(imageWithAlpha);
                // With releaseFirstImage set, the image itself is changed and returned. Otherwise
                // a new image is returned and the input is left unchanged.
                if (releaseFirstImage)
                {
                    setAlpha.ExecuteInPlace(image);
                    return image;
                }
                else
                    return setAlpha.Execute(image);
            }
        }

        /// <summary>
        /// Sets a new data buffer and updates the page length fields.
        /// </summary>
        /// <param name="newBuffer">New data buffer.</param>
        private void SetNewBuffer(byte[] newBuffer)
        {
            pageBuffer = newBuffer;
            // imageSize always follows the current buffer length after a conversion.
            imageSize = pageBuffer.Length;
        }
        #endregion

        #endregion
    }
}
