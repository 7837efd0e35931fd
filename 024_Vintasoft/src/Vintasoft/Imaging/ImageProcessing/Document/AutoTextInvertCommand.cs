using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using App;

using Vintasoft.Imaging;
using Vintasoft.Imaging.TypeConverters;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageProcessing.Document;
using Vintasoft.Twain;

namespace Vintasoft.Imaging.ImageProcessing.Document
{
    using Color = System.Drawing.Color;
    /// <summary>
    /// Inverts areas with dark background and light small text inside.
    /// </summary>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    public class AutoTextInvertCommand : ProcessingCommandWithRegion
    {
        #region Fields

        /// <summary>
        /// Lower bound used when clamping every width and height property; a value below 10 is
        /// raised to 10 and never rejected.
        /// </summary>
        const int MIN_BLOCK_SIZE = 10;

        /// <summary>
        /// Upper bound used when clamping every width and height property; a value above 16384 is
        /// lowered to 16384.
        /// </summary>
        const int MAX_BLOCK_SIZE = 16384;

        /// <summary>
        /// Set by the Canceled handlers of the nested binarization and detection commands and reset
        /// at the start of every run, so processing stops after the nested command returns.
        /// </summary>
        bool commandCanceled = false;

        static readonly ReadOnlyCollection<PixelFormat> pixelFormatSupported;

        int depth;

        #endregion



        #region Constructors

        /// <summary>
        /// Builds the list of supported pixel formats once for all instances; the Binarization
        /// setter checks every one of these formats.
        /// </summary>
        static AutoTextInvertCommand()
        {
            List<PixelFormat> pixelFormats = new List<PixelFormat>();
            pixelFormats.Add(PixelFormat.BlackWhite);
            pixelFormats.Add(PixelFormat.Gray8);
            pixelFormats.Add(PixelFormat.Gray16);
            pixelFormats.Add(PixelFormat.Bgr24);
            pixelFormats.Add(PixelFormat.Bgr48);
            pixelFormats.Add(PixelFormat.Bgr32);
            pixelFormats.Add(PixelFormat.Bgra32);
            pixelFormats.Add(PixelFormat.Bgra64);
            pixelFormatSupported = pixelFormats.AsReadOnly();
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="AutoTextInvertCommand" /> class.
        /// </summary>
        public AutoTextInvertCommand()
            : this(50, 1500, 20, 200, 1, 40)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoTextInvertCommand" /> class.
        /// </summary>
        /// <param name="minWidth">Minimum width of inverted text block.</param>
        /// <param name="maxWidth">Maximum width of inverted text block.</param>
        /// <param name="minHeight">Minimum height of inverted text block.</param>
        /// <param name="maxHeight">Maximum height of inverted text block.</param>
        /// <param name="minWhitePercentage">Minimum percentage of white pixels in inverted text block.</param>
        /// <param name="maxWhitePercentage">Maximum percentage of white pixels in inverted text block.</param>
        public AutoTextInvertCommand(int minWidth, int maxWidth, int minHeight, int maxHeight,
            double minWhitePercentage, double maxWhitePercentage)
        {
            // The setters clamp each value, so out-of-range arguments are silently adjusted, and
            // min/max ordering is checked only when the image is processed.
            this.MinWidth = minWidth;
            this.MaxWidth = maxWidth;
            this.MinHeight = minHeight;
            LicenseManager.Validate(base.GetType());
            this.MaxHeight = maxHeight;
            this.MinWhitePercentage = minWhitePercentage;
            this.MaxWhitePercentage = maxWhitePercentage;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of command.
        /// </summary>
        public override string Name
        {
            get { return StringTable.ReadAutoTextInvertName(); }
        }

        /// <summary>
        /// Gets a read-only collection of the pixel formats, which are supported by current processing command.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return pixelFormatSupported;
            }
        }

        int minWidth = 50;
        /// <summary>
        /// Gets or sets the minimum width of inverted text block.
        /// Possible values are from 10 to 16384.
        /// </summary>
        [Description("Minimum width of inverted text block.\r\n" +
            "Possible values are from 10 to 16384.")]
        [DefaultValue(50)]
        public int MinWidth
        {
            get
            {
                return minWidth;
            }
            set
            {
                // Clamps to the range 10..16384; for example, 5 becomes 10 and 20000 becomes
                // 16384.
                minWidth = Math.Max(MIN_BLOCK_SIZE, Math.Min(MAX_BLOCK_SIZE, value));
            }
        }

        int maxWidth = 1500;
        /// <summary>
        /// Gets or sets the maximum width of inverted text block.
        /// Possible values are from 10 to 16384.
        /// </summary>
        [DefaultValue(1500)]
        [Description("Maximum width of inverted text block.\r\n" +
            "Possible values are from 10 to 16384.")]
        public int MaxWidth
        {
            get
            {
                return maxWidth;
            }
            set
            {
                maxWidth = Math.Max(MIN_BLOCK_SIZE, Math.Min(MAX_BLOCK_SIZE, value));
            }
        }

        int minHeight = 20;
        /// <summary>
        /// Gets or sets the minimum height of inverted text block.
        /// Possible values are from 10 to 16384.
        /// </summary>
        [DefaultValue(20)]
        [Description("Minimum height of inverted text block.\r\n" +
           "Possible values are from 10 to 16384.")]
        public int MinHeight
        {
            get
            {
                return minHeight;
            }
            set
            {
                minHeight = Math.Max(MIN_BLOCK_SIZE, Math.Min(MAX_BLOCK_SIZE, value));
            }
        }

        int maxHeight = 200;
        /// <summary>
        /// Gets or sets the maximum height of inverted text block.
        /// Possible values are from 10 to 16384.
        /// </summary>
        [Description("Maximum height of inverted text block.\r\n" +
            "Possible values are from 10 to 16384.")]
        [DefaultValue(200)]
        public int MaxHeight
        {
            get
            {
                return maxHeight;
            }
            set
            {
                maxHeight = Math.Max(MIN_BLOCK_SIZE, Math.Min(MAX_BLOCK_SIZE, value));
            }
        }

        double minWhitePercentage = 1;
        /// <summary>
        /// Gets or sets the minimum percentage of white pixels in inverted text block.
        /// Possible values are from 0.0 (0%) to 49.0 (49%).
        /// </summary>
        [Description("Minimum percentage of white pixels in inverted text block.\r\n" +
            "Possible values are from 0.0 (0%) to 49.0 (49%).")]
        [DefaultValue(1d)]
        public double MinWhitePercentage
        {
            get
            {
                return minWhitePercentage;
            }
            set
            {
                // Clamps to the range 0..49; for example, 60 becomes 49 and -3 becomes 0.
                minWhitePercentage = Math.Max(0, Math.Min(49, value));
            }
        }

        double maxWhitePercentage = 40;
        /// <summary>
        /// Gets or sets the maximum percentage of white pixels in inverted text block.
        /// Possible values are from 0.0 (0%) to 49.0 (49%).
        /// </summary>
        [Description("Maximum percentage of white pixels in inverted text block.\r\n" +
            "Possible values are from 0.0 (0%) to 49.0 (49%).")]
        [DefaultValue(40d)]
        public double MaxWhitePercentage
        {
            get
            {
                return maxWhitePercentage;
            }
            set
            {
                maxWhitePercentage = Math.Max(0, Math.Min(49, value));
            }
        }

        Color backgroundColor = Color.White;
        /// <summary>
        /// Gets or sets the color for filling of inverted text block background.
        /// </summary>
        [DefaultValue(typeof(Color), "255, 255, 255")]
        [Description("Color for filling of inverted text block background.")]
        public Color BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
            set
            {
                backgroundColor = value;
            }
        }

        Color textColor = Color.Black;
        /// <summary>
        /// Gets or sets the color for filling of inverted text.
        /// </summary>
        [Description("Color for filling of inverted text.")]
        [DefaultValue(typeof(Color), "0, 0, 0")]
        public Color TextColor
        {
            get
            {
                return textColor;
            }
            set
            {
                textColor = value;
            }
        }

        ProcessingCommandBase binarization = new ChangePixelFormatToBlackWhiteCommand(BinarizationMode.Global);
        /// <summary>
        /// Gets or sets the binarization command, which is applied to a not-black-white images.
        /// </summary>
        [Browsable(true)]
        [TypeConverter(typeof(SimpleTypeConverter))]
        [Description("Binarization command applied to a not-black-white images")]
        public ProcessingCommandBase Binarization
        {
            get
            {
                return binarization;
            }
            set
            {
                // The binarization command is executed for every image that is not black-white, so
                // it can never be null.
                if (value == null)
                    throw new ArgumentNullException();

                // Each supported input format must come out as black-white or be rejected as
                // Undefined, because the detection step accepts only black-white images.
                foreach (PixelFormat format in SupportedPixelFormats)
                {
                    PixelFormat outputPixelFormat = value.GetOutputPixelFormat(format);
                    if (outputPixelFormat != PixelFormat.BlackWhite &&
                        outputPixelFormat != PixelFormat.Undefined)
                        throw new ArgumentException(string.Format(StringTable.ReadText1844Len68(), value));
                }
                
                binarization = value;
            }
        }

        internal int Depth
        {
            get
            {
                return depth;
            }
            set
            {
                depth = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns pixel format of command output image when a specified pixel format is used as input format.
        /// </summary>
        /// <param name="inputPixelFormat">Input pixel format.</param>
        /// <returns>
        /// Output pixel format of command.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // if input image pixel format is supported
            if (IsPixelFormatSupported(inputPixelFormat))
                // return output image pixel format
                return inputPixelFormat;
            // input image pixel format is not supported
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a deep copy of command, includes all properties and settings.
        /// </summary>
        /// <returns>
        /// The deep copy of command.
        /// </returns>
        public override object Clone()
        {
            AutoTextInvertCommand cmd = new AutoTextInvertCommand(MinWidth, MaxWidth, MinHeight, MaxHeight,
                MinWhitePercentage, MaxWhitePercentage);
            cmd.RegionOfInterest = this.RegionOfInterest;
            cmd.IsNested = this.IsNested;
            // Results and Binarization are assigned by reference, so the clone shares these
            // objects with the original command.
            cmd.Results = this.Results;

            cmd.BackgroundColor = this.BackgroundColor;
            cmd.Binarization = this.Binarization;
            cmd.TextColor = this.TextColor;
            return cmd;
        }

        /// <summary>
        /// Processes the <i>image</i>.
        /// </summary>
        /// <param name="image">Image to process.</param>
        /// <returns>
        /// true if low-level image is changed;
        /// otherwise, false.
        /// </returns>
        /// <exception cref="ImageProcessingException">The error occurred during processing of image.</exception>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // Reset on every run so that a cancellation from an earlier run does not stop this
            // one.
            commandCanceled = false;

            // The properties clamp each value on its own, so an inverted minimum and maximum can
            // only be caught here.
            if (minWidth > maxWidth)
                throw new ImageProcessingException(ResourceStrings.FormatText);
            if (minHeight > maxHeight)
                throw new ImageProcessingException(ResourceStrings.NameText);
            if (minWhitePercentage > maxWhitePercentage)
                throw new ImageProcessingException(ResourceStrings.HelpText);

            Rectangle safeRegionOfInterest = GetSafeRegionOfInterest(image);

            int roiWidth = safeRegionOfInterest.Width;
            int roiHeight = safeRegionOfInterest.Height;

            // A region one pixel wide or high cannot hold a block within the size limits, which
            // are at least 10, so nothing is done.
            if (safeRegionOfInterest.Width <= 1 || safeRegionOfInterest.Height <= 1)
                // region of interest is so small
                return false;

            bool isChanged;


            // get blocks of areas
            TextBlockDetectCommand fillNotWithinCharsCmd = new TextBlockDetectCommand();
            fillNotWithinCharsCmd.IsNested = true;
            fillNotWithinCharsCmd.RegionOfInterest = new RegionOfInterest(safeRegionOfInterest);
            List<ComponentFilter> filters = new List<ComponentFilter>();
            // The filter expects fractions, not percentages; for example, the default 1 and 40
            // become 0.01 and 0.4.
            filters.Add(new RegionFinder(minWidth, maxWidth, minHeight, maxHeight,
                minWhitePercentage / 100, maxWhitePercentage / 100));
            fillNotWithinCharsCmd.Filters = filters;
            fillNotWithinCharsCmd.Canceled += new EventHandler<ImageProcessingCanceledEventArgs>(FillNotWithinCharsCommand_Canceled);

            // if image should be binarized
            bool imageClonned = false;
            VintasoftImage imageToProcess = null;
            ReadOnlyCollection<DetectedBlock> blocks;
            ImageMask fgArea = new ImageMask();
            try
            {
                // if image is black-white
                if (image.PixelFormat == PixelFormat.BlackWhite)
                {
                    // set the progress event for detect command
                    fillNotWithinCharsCmd.Progress += new EventHandler<ImageProcessingProgressEventArgs>(Progress1);
                    // A black-white image is analysed directly and must not be disposed in the
                    // finally block.
                    imageToProcess = image;
                    imageClonned = false;
                }
                else
                {
                    // The same event handlers are attached and then detached around the call, so
                    // repeated runs do not add duplicate subscriptions to the shared binarization
                    // command.
                    binarization.IsNested = true;
                    binarization.Progress += new EventHandler<ImageProcessingProgressEventArgs>(Binarization_Progress1);
                    binarization.Canceled += new EventHandler<ImageProcessingCanceledEventArgs>(Binarization_Canceled);

                    // Binarization returns a new image, which is disposed in the finally block;
                    // the source image is left unchanged until painting.
                    imageToProcess = binarization.Execute(image);
                    imageClonned = true;

                    binarization.Progress -= new EventHandler<ImageProcessingProgressEventArgs>(Binarization_Progress1);
                    binarization.Canceled -= new EventHandler<ImageProcessingCanceledEventArgs>(Binarization_Canceled);

                    if (commandCanceled)
                        return false;

                    // set the progress event for detect command
                    fillNotWithinCharsCmd.Progress += new EventHandler<ImageProcessingProgressEventArgs>(Progress2);
                }

                fillNotWithinCharsCmd.ExecuteInPlace(imageToProcess);

                // if command was canceled
                if (commandCanceled)
                    return false;

                blocks = fillNotWithinCharsCmd.Blocks;
                // if blocks are not found
                if (blocks.Count == 0)
                    return false;

                // The mask is built from the black-white copy before the finally block disposes
                // it; the numbers 20 and 50 are the progress span handed to Canceled1.
                fgArea.LoadBitonalMask(imageToProcess, safeRegionOfInterest, true, 20, 50, new EventHandler<ProgressEventArgs>(Canceled1), out isChanged);
            }
            finally
            {
                // Only an image created by binarization is disposed, never the caller's image.
                if (imageClonned && imageToProcess != null)
                {
                    imageToProcess.Dispose();
                    imageToProcess = null;
                }
            }

            List<int> pixels = new List<int>();
            for (int i = 0; i < blocks.Count; i++)
            {
                PixelRegion area = blocks[i] as PixelRegion;
                if (area != null)
                {
                    // get the foreground area
                    List<DetectedBlock> regions = new List<DetectedBlock>();
                    regions.Add(area);
                    Rectangle roi = area.Rectangle;
                    // The mask is built from this block alone, so ContainsPoint works in
                    // block-local coordinates.
                    ShapeMask roiRegion = new ShapeMask(roi, regions);
                    int roiRectX = roi.X;
                    int roiRectY = roi.Y;
                    int roiRectWidth = roi.Width;
                    int roiRectHeight = roi.Height;

                    // Every pixel inside the block's own shape is toggled, which swaps foreground
                    // and background within the block.
                    for (int y = 0; y < roiRectHeight; y++)
                        for (int x = 0; x < roiRectWidth; x++)
                            if (roiRegion.ContainsPoint(x, y))
                                fgArea.ToggleMaskPixel(x + roiRectX, y + roiRectY);
                    // Pixel offsets are row-major within the region of interest; with roiWidth
                    // 100, offset 250 means x 50, y 2.
                    foreach (int pixelOffset in area.Indices)
                    {
                        int pixelX = pixelOffset % roiWidth;
                        int pixelY = pixelOffset / roiWidth;

                        // left
                        if ((pixelX > 0)
                            && ((pixelX - roiRectX == 0)
                            || (!roiRegion.ContainsPoint(pixelX - roiRectX - 1, pixelY - roiRectY))))
                            fgArea.FloodFillRegion(pixelX - 1, pixelY, 10, pixels);
                        // right
                        if ((pixelX < roiWidth - 1)
                            && ((pixelX - roiRectX == roiRectWidth - 1)
                            || (!roiRegion.ContainsPoint(pixelX - roiRectX + 1, pixelY - roiRectY))))
                            fgArea.FloodFillRegion(pixelX + 1, pixelY, 10, pixels);
                        // top
                        if ((pixelY > 0)
                            && ((pixelY - roiRectY == 0)
                            || (!roiRegion.ContainsPoint(pixelX - roiRectX, pixelY - roiRectY - 1))))
                            fgArea.FloodFillRegion(pixelX, pixelY - 1, 10, pixels);
                        // bottom
                        if ((pixelY < roiHeight - 1)
                            && ((pixelY - roiRectY == roiRectHeight - 1)
                            || (!roiRegion.ContainsPoint(pixelX - roiRectX, pixelY - roiRectY + 1))))
                            fgArea.FloodFillRegion(pixelX, pixelY + 1, 10, pixels);
                    }
                }
            }

            // Painting is chosen by the format of the original image, not the black-white copy
            // that was analysed.
            PixelFormat pixelFormat = image.PixelFormat;
            switch( pixelFormat )
            {
                case PixelFormat.BlackWhite: // 1 bit per pixel
                    fgArea.PaintBitonalPixels(image, safeRegionOfInterest, image.Palette.IsBlackWhite);
                    break;
                case PixelFormat.Gray8: // 8-bpp image (greyscale)
                    {
                        // Gray output uses the plain average of R, G and B; for example, (255, 0,
                        // 0) becomes 85.
                        byte fillColor = (byte)((backgroundColor.R + backgroundColor.G + backgroundColor.B) / 3);
                        byte drawColor = (byte)((textColor.R + textColor.G + textColor.B) / 3);
                        fgArea.PaintGrayscalePixels(image, fillColor, true, drawColor, safeRegionOfInterest);
                        break;
                    }
                case PixelFormat.Gray16: // 16-bpp image (greyscale)
                    fgArea.PaintSixteenBitGrayPixels(image, backgroundColor, true, textColor, safeRegionOfInterest);
                    break;
                case PixelFormat.Bgr24: // 24-bpp, 3 bytes per pixel
                    fgArea.PaintRgbPixels(image, backgroundColor, true, textColor, 3, safeRegionOfInterest);
                    break;
                case PixelFormat.Bgr32: // 32-bpp, 4 bytes per pixel
                case PixelFormat.Bgra32: // 32-bpp with alpha-channel, 4 bytes per pixel
					// Bgr32 and Bgra32 share the 4-byte pixel layout, so the same painting call
					// serves both.
					fgArea.PaintRgbPixels(image, backgroundColor, true, textColor, 4, safeRegionOfInterest);
                    break;
                case PixelFormat.Bgr48: // 48-bpp, 6 bytes per pixel
                    fgArea.PaintHighDepthPixels(image, backgroundColor, true, textColor, 6, safeRegionOfInterest);
                    break;
                case PixelFormat.Bgra64: // 64-bpp, 8 bytes per pixel
                    fgArea.PaintHighDepthPixels(image, backgroundColor, true, textColor, 8, safeRegionOfInterest);
                    break;
                default:
                    // this code should never be reached
                    throw new NotSupportedException();
            }

            return true;
        }

        void FillNotWithinCharsCommand_Canceled(object sender, ImageProcessingCanceledEventArgs e)
        {
            commandCanceled = true;
        }

        void Progress1(object sender, ImageProcessingProgressEventArgs e)
        {
            // Scales the nested progress into the first 20 percent of the overall range; returning
            // false from RaiseProgress cancels the nested command.
            e.Cancel = !RaiseProgress(0.2f * e.Progress, e.CanCancel);
        }

        void Progress2(object sender, ImageProcessingProgressEventArgs e)
        {
            e.Cancel = !RaiseProgress(0.2f * e.Progress, e.CanCancel);
        }

        void Binarization_Canceled(object sender, ImageProcessingCanceledEventArgs e)
        {
            commandCanceled = true;
        }

        void Binarization_Progress1(object sender, ImageProcessingProgressEventArgs e)
        {
            e.Cancel = !RaiseProgress(0.2f * e.Progress, e.CanCancel);
        }

        void Canceled1(object sender, ProgressEventArgs e)
        {
            // Passes through the mask-loading progress without scaling and asks the loader to stop
            // when RaiseProgress returns false.
            if (!RaiseProgress(e.Progress, e.CanCancel))
            {
                e.Cancel = true;
            }
        }

        #endregion

    }
}
