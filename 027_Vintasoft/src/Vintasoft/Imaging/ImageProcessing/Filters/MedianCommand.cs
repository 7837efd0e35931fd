using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing.Filters
{
    /// <summary>
    /// Applies a median filter to an image.
    /// </summary>
    public class MedianCommand : ProcessingCommandWithRegion
    {
        #region Fields

        /// <summary>
        /// Shared by every instance and read-only, so callers of SupportedPixelFormats cannot
        /// change the list that IsPixelFormatSupported checks against.
        /// </summary>
        static ReadOnlyCollection<PixelFormat> SharedPixelFormats;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the supported format list once per type: 24-bit and 32-bit color and 8-bit gray.
        /// </summary>
        static MedianCommand()
        {
            List<PixelFormat> list = new List<PixelFormat>();
            list.Add(PixelFormat.Bgr24);
            list.Add(PixelFormat.Bgra32);
            list.Add(PixelFormat.Gray8);

            SharedPixelFormats = list.AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MedianCommand"/> class.
        /// </summary>
        public MedianCommand()
            : this(3)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MedianCommand"/> class.
        /// </summary>
        /// <param name="windowSize">Window size for the filter. Any positive odd value is supported.</param>
        public MedianCommand(int windowSize)
            : this(windowSize, ImageProcessingDirection.Horizontal | ImageProcessingDirection.Vertical)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MedianCommand"/> class.
        /// </summary>
        /// <param name="windowSize">Window size for the filter. Any positive odd value is supported.</param>
        /// <param name="direction">Direction in which image should be processed.</param>
        public MedianCommand(int windowSize, ImageProcessingDirection direction)
            : this(windowSize, direction, RgbColorChannel.RGB)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MedianCommand"/> class.
        /// </summary>
        /// <param name="windowSize">Window size for the filter. Any positive odd value is supported.</param>
        /// <param name="direction">Direction in which image should be processed.</param>
        public MedianCommand(int windowSize, ImageProcessingDirection direction, RgbColorChannel colorChannel)
        {
            // Goes through the property setters, so an invalid window size throws at construction
            // instead of at processing.
            this.WindowSize = windowSize;
            this.Direction = direction;
            this.ColorChannel = colorChannel;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Window size.
        /// </summary>
        int _windowSize = 3;
        /// <summary>
        /// Specifies selected color channel.
        /// </summary>
        RgbColorChannel _colorChannel = RgbColorChannel.RGB;
        /// <summary>
        /// Processing direction.
        /// </summary>
        ImageProcessingDirection _direction = ImageProcessingDirection.Horizontal | ImageProcessingDirection.Vertical;

        #endregion

        #region Properties

        /// <summary>
        /// Gets readable name of the command.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.MedianCommand_Name();
            }
        }

        /// <summary>
        /// Returns supported pixel formats of image.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return SharedPixelFormats;
            }
        }

        /// <summary>
        /// Gets or sets window size for median filter.
        /// </summary>
        [Description("Window size for the filter.\r\nSupported value is any positive odd value.")]
        [DefaultValue(3)]
        public int WindowSize
        {
            get
            {
                return _windowSize;
            }
            set
            {
                // The window is centred on the pixel, so 1 is the smallest size accepted.
                if (value < 1)
                    throw new ArgumentException(StringTable.Errors_WindowSizeLessZero());

                // An even size has no centre pixel. For example, 4 is rejected while 5 is
                // accepted.
                if (value % 2 == 0)
                    throw new ArgumentException(StringTable.Errors_WindowSizeEven());

                _windowSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the color channel to process.
        /// </summary>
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

        /// <summary>
        /// Gets or sets direction in which image should be processed.
        /// </summary>
        [DefaultValue(ImageProcessingDirection.Horizontal | ImageProcessingDirection.Vertical)]
        [Description("Direction in which image should be processed.")]
        public ImageProcessingDirection Direction
        {
            get
            {
                return _direction;
            }
            set
            {
                _direction = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns pixel format, which will be obtained after execute this command for image with specified pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">Image pixel format before image processing.</param>
        /// <returns>Image pixel format after image processing.</returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // median filter can only process image with RGB or grayscale pixel format
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            // Undefined tells the caller that this command cannot handle the given format.
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>The copy of this instance.</returns>
        public override object Clone()
        {
            // Starts from the defaults of the parameterless constructor, then overwrites every
            // setting through CopyTo.
            MedianCommand clone = new MedianCommand();
            this.CopyTo(clone);
            return clone;
        }

        /// <summary>
        /// Copies values of properties of this command to the specified command.
        /// </summary>
        /// <param name="command">Command, in which to copy the property values of this instance</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            // copy base parameters
            base.CopyTo(command);

            // The cast throws InvalidCastException if the target is not a MedianCommand.
            MedianCommand commandTyped = (MedianCommand)command;
            commandTyped.ColorChannel = this.ColorChannel;
            commandTyped.Direction = this.Direction;
            commandTyped.WindowSize = this.WindowSize;
        }

        /// <summary>
        /// Returns a set non-overlapping regions, that together cover region "rect" of the source image,
        /// and can be executed in parallel.
        /// </summary>
        /// <param name="image">Source image.</param>
        /// <param name="rect">Rectangle that specifies source image region.</param>
        /// <param name="regionCount">Max count of processing regions.</param>
        /// <param name="requiredMargin">Vertical range (in pixels) that is required to process region specified by rectangle rect.</param>
        /// <returns>Source image regions for processing.</returns>
        public override Rectangle[] GetRegionOptimalDecomposition(
            VintasoftImage image,
            Rectangle rect,
            int regionCount,
            out int requiredMargin)
        {
            // Uses the same filter kind and parameters as ProcessImageInPlace, so the regions and
            // margin returned here match the processing that will actually run.
            SmoothingCommand filter = new SmoothingCommand(TableSelector.Median);
            filter.SetWindowSize(_windowSize);
            filter.SetDirection(_direction);
            filter.SetColorChannel(_colorChannel);

            return filter.GetRegionOptimalDecomposition(
                image,
                rect,
                regionCount,
                out requiredMargin);
        }

        /// <summary>
        /// In-place processes the specified image.
        /// </summary>
        /// <returns>
        /// <b>True</b> if image was processed successfully; otherwise, <b>false</b>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Image has incorrect pixel format.
        /// </exception>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // A new inner filter is built on each call from the current property values. Each
            // setting is independent, so the order of the setters here does not matter.
            SmoothingCommand filter = new SmoothingCommand(TableSelector.Median);
            filter.SetColorChannel(_colorChannel);
            filter.SetDirection(_direction);
            filter.SetWindowSize(_windowSize);

            // specify region of interest to process
            filter.RegionOfInterest = this.RegionOfInterest;

            // subscribe to the Progress event of the filter
            filter.Progress += new EventHandler<ImageProcessingProgressEventArgs>(medianFilter_Progress);
            // Marks the inner filter as running inside another command.
            filter.IsNested = true;

            // The result is passed through unchanged, including false on cancellation.
            bool result = filter.ExecuteInPlace(image);

            // unsubscribe from the Progress event of the filter
            filter.Progress -= new EventHandler<ImageProcessingProgressEventArgs>(medianFilter_Progress);

            // The handler has already been removed at this point, so the inner filter holds no
            // reference to this command.
            return result;
        }

        /// <summary>
        /// Handles the Progress event of the median filter.
        /// </summary>
        private void medianFilter_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // if processing is canceled
            if (!RaiseProgress(e.Progress, e.CanCancel))
                // cancel the median filter
                e.Cancel = true;
        }

        #endregion

    }
}
