using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

using App;
using Vintasoft.Twain;

namespace Vintasoft.Imaging.ImageProcessing.Document
{
    using Color = System.Drawing.Color;
    /// <summary>
    /// Removes halftones from image.
    /// </summary>
    /// 
    /// <remarks>
    /// <para>
    /// This command can be used to produce high-quality Black/White image 
    /// with a small file size.
    /// </para>
    /// <para>
    /// For example, if there is a grayscale image that should be converted to
    /// Black/White image, the halftone-regions will become spotted and the image
    /// will become hardly readable. If <see cref="HalftoneRemovalCommand"/> is used, the
    /// halftone-regions become gray-filled (black-filled for Black/White image).
    /// While the text will be not damaged/retouched.
    /// </para>
    /// </remarks>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    public class HalftoneRemovalCommand : ProcessingCommandWithRegion
    {

        #region Fields

        /// <summary>
        /// Only BlackWhite input is accepted, unlike the fill helper, which handles many formats.
        /// </summary>
        private static ReadOnlyCollection<PixelFormat> _supportedPixelFormats;

        #endregion



        #region Constructors

        static HalftoneRemovalCommand()
        {
            List<PixelFormat> formats = new List<PixelFormat>();
            formats.Add(PixelFormat.BlackWhite);
            _supportedPixelFormats = formats.AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="HalftoneRemovalCommand"/> class.
        /// </summary>
        public HalftoneRemovalCommand()
        {
            // Every construction, including Clone, goes through the license check.
            LicenseManager.Validate(GetType());
        }

        #endregion


        #region Properties

        /// <summary>
        /// The defaults here must match the DefaultValue attributes on the properties below.
        /// </summary>
        int _maxSegmentSize = 10;
        int _cellSize = 20;
        int _minHalftoneHeight = 25;
        int _minHalftoneWidth = 25;
        int _blackPixelRemovalThreshold = 33;
        int _whitePixelRemovalThreshold = 33;

        bool _autoThreshold = true;

        /// <summary>
        /// Gets the text name of command.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.ReadText208Len32();
            }
        }

        /// <summary>
        /// Gets a collection that contains image pixel formats, which are 
        /// supported by this image processing command.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return _supportedPixelFormats;
            }
        }

        /// <summary>
        /// Gets or sets maximal length, in pixels, of a halftone segment.
        /// </summary>
        /// 
        /// <remarks>
        /// Valid values: from 2 to 50.
        /// </remarks>
        /// 
        /// <value>The maximum size of segment.</value>
        [Description("Maximal length, in pixels, of a halftone segment.\r\nValid values are from 2 to 50.")]
        [DefaultValue(10)]
        public int MaxSegmentSize
        {
            get
            {
                return _maxSegmentSize;
            }
            set
            {
                // Out-of-range values are clamped to 2 to 50, not rejected.
                _maxSegmentSize = Math.Max(2, Math.Min(50, value));
            }
        }

        /// <summary>
        /// Gets or sets size, in pixels, of cells the image is divided into.
        /// </summary>
        /// 
        /// <remarks>
        /// <para>
        /// To detect a pixel type (black/white), image is divided into a specific
        /// number of "cube."
        /// </para>
        /// <para>
        /// Bigger the cube size, faster the processing.
        /// But the processing quality became too low.
        /// </para>
        /// <para>
        /// Valid values: from 10 to 500.
        /// </para>
        /// </remarks>
        /// 
        /// <value>The size of cell.</value>
        [Description("Size, in pixels, of cells the image is divided into.\r\nValid values are from 10 to 500.")]
        [DefaultValue(20)]
        public int CellSize
        {
            get
            {
                return _cellSize;
            }
            set
            {
                // Clamped to 10 to 500; the setter never throws.
                _cellSize = Math.Max(10, Math.Min(500, value));
            }
        }

        /// <summary>
        /// Gets or sets minimal height, in pixels, of a halftone region.
        /// </summary>
        /// 
        /// <value>The minimal height of halftone region.</value>
        /// 
        /// <remarks>
        /// Minimal value: 10.
        /// </remarks>
        [Description("Minimal height, in pixels, of a halftone region.\r\nMinimal value is 10.")]
        [DefaultValue(25)]
        public int MinHalftoneHeight
        {
            get
            {
                return _minHalftoneHeight;
            }
            set
            {
                // Values below 10 are raised to 10, and there is no upper limit.
                _minHalftoneHeight = Math.Max(10, value);
            }
        }

        /// <summary>
        /// Gets or sets minimal width, in pixels, of a halftone region.
        /// </summary>
        /// 
        /// <remarks>
        /// Minimal value: 10.
        /// </remarks>
        /// 
        /// <value>The minimal width of halftone region.</value>
        [Description("Minimal width, in pixels, of a halftone region.\r\nMinimal value is 10.")]
        [DefaultValue(25)]
        public int MinHalftoneWidth
        {
            get
            {
                return _minHalftoneWidth;
            }
            set
            {
                _minHalftoneWidth = Math.Max(10, value);
            }
        }

        /// <summary>
        /// Gets or sets threshold, in percents, for black pixels removal.
        /// </summary>
        /// 
        /// <remarks>
        /// For example, threshold = 50% means that halftone pattern will not be
        /// removed if black pixels takes less than 50% (for selected half-tone cell size)
        /// </remarks>
        /// 
        /// <value>The black pixels removal threshold.</value>
        [DefaultValue(33)]
        [Description("Threshold, in percents, for black pixels removal.\r\nValid values are from 0 to 100.")]
        public int BlackPixelRemovalThreshold
        {
            get
            {
                return _blackPixelRemovalThreshold;
            }
            set
            {
                // Clamped to the 0 to 100 percent range.
                _blackPixelRemovalThreshold = Math.Max(0, Math.Min(100, value));
            }
        }

        /// <summary>
        /// Gets or sets threshold, in percents, for white pixels removal.
        /// </summary>
        /// 
        /// <remarks>
        /// For example, threshold = 50% means that halftone pattern will not be
        /// removed if white pixels takes less than 50% (for selected half-tone cell size)
        /// </remarks>
        /// 
        /// <value>The white pixels removal threshold.</value>
        [DefaultValue(33)]
        [Description("Threshold, in percents, for white pixels removal.\r\nValid values are from 0 to 100.")]
        public int WhitePixelRemovalThreshold
        {
            get
            {
                return _whitePixelRemovalThreshold;
            }
            set
            {
                _whitePixelRemovalThreshold = Math.Max(0, Math.Min(100, value));
            }
        }

        /// <summary>
        /// Gets or sets an value indicating whether the black and white pixels
        /// removal thresholds are calculated automatically.
        /// </summary>
        /// 
        /// <value>
        /// <b>true</b> if auto thresholding is used; otherwise, <b>false</b>.
        /// </value>
        [Description("Indicates whether the black and white pixels removal thresholds are calculated automatically.")]
        [DefaultValue(true)]
        public bool AutoThreshold
        {
            get
            {
                return _autoThreshold;
            }
            set
            {
                _autoThreshold = value;
            }
        }
        #endregion



        #region Methods

        #region Get\Set
        /// <summary>
        /// Stored and returned only; this command does not pass it to the inner commands.
        /// </summary>
        int _level;

        /// <summary>
        /// Returns the level.
        /// </summary>
        internal int GetLevel()
        {
            return _level;
        }

        /// <summary>
        /// Sets the level.
        /// </summary>
        internal void SetLevel(int level)
        {
            _level = level;
        }
        #endregion


        /// <summary>
        /// Returns a target image pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">
		/// The pixel format of input image.
		/// </param>
        /// <returns>The output pixel format.</returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            else
                return PixelFormat.Undefined;
        }

        /// <summary>
		/// Creates a deep copy of the operation.
		/// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
		public override object Clone()
		{
            // Properties are copied through their setters, which clamp them. The values are
            // already in range, so the result is the same.
            HalftoneRemovalCommand copy = new HalftoneRemovalCommand();

            copy.RegionOfInterest = RegionOfInterest;
            copy.IsNested = IsNested;
            copy.Results = Results;
            copy.MaxSegmentSize = MaxSegmentSize;
            copy.CellSize = CellSize;
            copy.MinHalftoneHeight = MinHalftoneHeight;
            copy.MinHalftoneWidth = MinHalftoneWidth;
            copy.BlackPixelRemovalThreshold = BlackPixelRemovalThreshold;
            copy.WhitePixelRemovalThreshold = WhitePixelRemovalThreshold;
            copy.AutoThreshold = AutoThreshold;

			return copy;
		}

        /// <summary>
        /// Removes halftones from image.
        /// </summary>
        /// <param name="image">The source image that should be processed.</param>
        /// <returns>
        /// <b>true</b> if the image is changed; otherwise, <b>false</b>.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // Create halftone recognition command with specific parameters
            Info.HalftoneRecognitionCommand halftoneRecognitionCommand = new Info.HalftoneRecognitionCommand();
            // Detection runs first and restoration second, as ordered in the composite below.
            // Restoration receives the region of interest; detection is given only the size
            // settings.
            halftoneRecognitionCommand.MaxSegmentSize = MaxSegmentSize;
            halftoneRecognitionCommand.MinHalftoneWidth = MinHalftoneWidth;
            halftoneRecognitionCommand.MinHalftoneHeight = MinHalftoneHeight;
            halftoneRecognitionCommand.CellSize = CellSize;

            // create text restoration operation with specific parameters
            RestoreTextFromHalftoneCommand textRestorationOperation = new RestoreTextFromHalftoneCommand();
            textRestorationOperation.RegionOfInterest = RegionOfInterest;
            textRestorationOperation.BlackPixelRemovalThreshold = BlackPixelRemovalThreshold;
            textRestorationOperation.WhitePixelRemovalThreshold = WhitePixelRemovalThreshold;
            textRestorationOperation.AutoThreshold = AutoThreshold;

            CompositeCommand cop = new CompositeCommand(new ProcessingCommandBase[] { halftoneRecognitionCommand, textRestorationOperation });
            // Marked nested so that it runs as part of this command, and shares this command's
            // results when there are any.
            cop.IsNested = true;
            if (Results == null)
                cop.Results = new ProcessingCommandResults();
            else
                cop.Results = Results;

            // Subscribed only for the duration of the run, so the composite keeps no reference to
            // this command afterward.
            cop.Progress += new EventHandler<ImageProcessingProgressEventArgs>(HalftoneRemoval_Progress);
            bool produced = cop.ExecuteInPlace(image);
            cop.Progress -= new EventHandler<ImageProcessingProgressEventArgs>(HalftoneRemoval_Progress);
            
            // With auto thresholding, the thresholds the restoration step ended with are copied
            // back, so the properties reflect the values used. This happens only when the image
            // was changed.
            if (produced && AutoThreshold)
            {
                this.BlackPixelRemovalThreshold = textRestorationOperation.BlackPixelRemovalThreshold;
                this.WhitePixelRemovalThreshold = textRestorationOperation.WhitePixelRemovalThreshold;
            }

            return produced;
        }

        #endregion



        #region EventHandler

        /// <summary>
        /// Progress event handler for image processing command.
        /// </summary>
        /// <param name="sender">The image processing command.</param>
        /// <param name="e">The progress information.</param>
        private void HalftoneRemoval_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // A request to stop is passed on only when the inner command allows cancelling.
            if (!RaiseProgress(e.Progress, e.CanCancel))
                if (e.CanCancel)
                    e.Cancel = true;
        }

        #endregion
    }
}
