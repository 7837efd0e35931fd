using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

using App;

using Vintasoft.Imaging.ImageProcessing.Info;
using Vintasoft.Twain;

namespace Vintasoft.Imaging.ImageProcessing.Document
{
    using Color = System.Drawing.Color;
    /// <summary>
    /// The command for removal of a binary noise.
    /// </summary>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    public class DespeckleCommand : ProcessingCommandWithRegion
    {
        #region Constants

        /// <summary>
        /// The minimal size of the image side where the despeckle algorithm is applied.
        /// </summary>
        const int minImageSize = 5;

        /// <summary>
        /// The default value of the Level1 property.
        /// </summary>
        const int DefaultLevel1 = 8;

        /// <summary>
        /// The default value of the Level2 property.
        /// </summary>
        const int DefaultLevel2 = 25;

        /// <summary>
        /// The default value of the Radius property.
        /// </summary>
        const int DefaultRadius = 30;

        /// <summary>
        /// The default value of the Level3 property.
        /// </summary>
        const int DefaultLevel3 = 400;

        /// <summary>
        /// The default value of the AutoConfigureLevels property.
        /// </summary>
        const bool DefaultUseLevels = true;

        #endregion



        #region Fields

        /// <summary>
        /// The border detection command.
        /// </summary>
        GetBorderColorCommand _borderDetectionCommand;

        /// <summary>
        /// A value indicating whether the progress was canceled.
        /// </summary>
        bool _isProgressCanceled;

        /// <summary>
        /// The supported pixel formats.
        /// </summary>
        static readonly ReadOnlyCollection<PixelFormat> _supportedPixelFormats;

        /// <summary>
        /// The border size.
        /// </summary>
        int _borderSize;

        /// <summary>
        /// Maximum pixel amount in a 'small' noise object.
        /// </summary>
        int _level1 = DefaultLevel1;

        /// <summary>
        /// Maximum pixel amount in a 'medium' noise object.
        /// </summary>
        int _level2 = DefaultLevel2;

        /// <summary>
        /// Radius around a 'medium' noise object which does not contain 'not-noise' objects.
        /// </summary>
        int _radius = DefaultRadius;

        /// <summary>
        /// Maximum pixel amount in a 'boundary' noise.
        /// </summary>
        int _level3 = DefaultLevel3;

        /// <summary>
        /// A value indicating whether automatic configuration of levels and radius should be used.
        /// </summary>
        bool _autoConfigureLevels = DefaultUseLevels;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes static members of the <see cref="DespeckleCommand"/> class.
        /// </summary>
        static DespeckleCommand()
        {
            // The list is built once for the type and shared read-only by every instance.
            _supportedPixelFormats =
                new System.Collections.Generic.List<PixelFormat>(
                    new PixelFormat[]{
					PixelFormat.Indexed1,
					PixelFormat.BlackWhite,
					PixelFormat.Indexed4,
					PixelFormat.Gray8,
					PixelFormat.Indexed8,
					PixelFormat.Gray16,
					PixelFormat.Bgr24,
					PixelFormat.Bgr48,
					PixelFormat.Bgr32,
					PixelFormat.Bgra32,
					PixelFormat.Bgra64,
				}).AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the DespeckleCommand class.
        /// </summary>
        public DespeckleCommand()
            : this(true)
        {
            _borderDetectionCommand = new GetBorderColorCommand();
            // The border command is marked nested, the same way the inner commands in
            // ProcessImageInPlace are.
            _borderDetectionCommand.IsNested = true;
        }

        /// <summary>
        /// Initializes a new instance of the DespeckleCommand class.
        /// </summary>
        /// <param name="level1">The value of the Level1 property.</param>
        /// <param name="level2">The value of the Level2 property.</param>
        /// <param name="radius">The value of the Radius property.</param>
        public DespeckleCommand(int level1, int level2, int radius)
            : this(false)
        {
            Level1 = level1;
            Level2 = level2;
            Radius = radius;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DespeckleCommand"/> class.
        /// </summary>
        /// <param name="useLevels">A value indicating whether levels must be configured automatically.</param>
        private DespeckleCommand(bool useLevels)
        {
            // Every public constructor chains here, so license validation runs for each new
            // instance.
            _autoConfigureLevels = useLevels;

            // validate the license
            LicenseManager.Validate(this.GetType());
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets name of the command.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.ReadText1826Len18();
            }
        }

        /// <summary>
        /// Gets a collection of supported pixel formats.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return _supportedPixelFormats;
            }
        }

        /// <summary>
        /// Gets or sets maximum pixel amount in a 'small' noise object.
        /// </summary>
        /// <remarks>
        /// Valid values are from 0 to 100.
        /// </remarks>
        [Description("Maximum pixel amount in a 'small' noise object.\r\n" +
        "Valid values are from 0 to 100.")]
        [DefaultValue(DefaultLevel1)]
        public int Level1
        {
            get
            {
                return _level1;
            }
            set
            {
                // Out-of-range values are clamped to 0 to 100 instead of raising an exception. For
                // example, 150 becomes 100.
                if (value < 0)
                    _level1 = 0;
                else if (value > 100)
                    _level1 = 100;
                else
                    _level1 = value;
            }
        }

        /// <summary>
        /// Gets or sets maximum pixel amount in a 'medium' noise object.
        /// </summary>
        /// <remarks>
        /// Valid values are from 0 to 100.
        /// </remarks>
        [Description("Maximum pixel amount in a 'medium' noise object.\r\n" +
        "Valid values are from 0 to 100.")]
        [DefaultValue(DefaultLevel2)]
        public int Level2
        {
            get
            {
                return _level2;
            }
            set
            {
                // Same clamp as Level1: 0 to 100.
                if (value < 0)
                    _level2 = 0;
                else if (value > 100)
                    _level2 = 100;
                else
                    _level2 = value;
            }
        }

        /// <summary>
        /// Gets or sets radius around a 'medium' noise object which does not contain 'not-noise' objects.
        /// </summary>
        /// <remarks>
        /// Valid values are from 0 to 100.
        /// </remarks>
        [Description("Radius around a 'medium' noise object which does not contain 'not-noise' objects.\r\n" +
        "Valid values are from 0 to 100.")]
        [DefaultValue(DefaultRadius)]
        public int Radius
        {
            get
            {
                return _radius;
            }
            set
            {
                // Same clamp: 0 to 100.
                if (value < 0)
                    _radius = 0;
                else if (value > 100)
                    _radius = 100;
                else
                    _radius = value;
            }
        }

        /// <summary>
        /// Gets or sets maximum pixel amount in a 'boundary' noise.
        /// </summary>
        /// <value>Valid values are from 0 to 3000.</value>
        [Description("Maximum pixel amount in a 'boundary' noise.\r\n" +
        "Valid values are from 0 to 3000.")]
        [DefaultValue(DefaultLevel3)]
        [Obsolete("This property is no longer supported. Use the " +
        "BorderClear command instead.")]
        public int Level3
        {
            get
            {
                return _level3;
            }
            set
            {
                // Level3 clamps to the wider range of 0 to 3000. ProcessImageInPlace never reads
                // this value.
                if (value < 0)
                    _level3 = 0;
                else if (value > 3000)
                    _level3 = 3000;
                else
                    _level3 = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether automatic configuration of levels and radius should be used.
        /// </summary>
        [Description("Indicates whether automatic configuration of levels and radius should be used.")]
        [DefaultValue(DefaultUseLevels)]
        public bool AutoConfigureLevels
        {
            get
            {
                return _autoConfigureLevels;
            }
            set
            {
                _autoConfigureLevels = value;
            }
        }

        /// <summary>
        /// Gets the size of the border.
        /// </summary>
        internal int GetIndex()
        {
            return _borderSize;
        }

        /// <summary>
        /// Sets the size of the border.
        /// </summary>
        /// <param name="value">The size of the border.</param>
        internal void SetIndex(int value)
        {
            _borderSize = value;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Sets the border detection command.
        /// </summary>
        /// <param name="borderDetectionCommand">The border detection command.</param>
        public void SetBorderDetectionCommand(GetBorderColorCommand borderDetectionCommand)
        {
            // A null argument is ignored, and the current border detection command is kept.
            if (borderDetectionCommand != null)
                _borderDetectionCommand = borderDetectionCommand;
        }

        /// <summary>
        /// Gets a pixel format of the output image.
        /// </summary>
        /// <param name="inputPixelFormat">The pixel format of the input image.</param>
        /// <returns>
        /// A pixel format of the output image.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // Any format outside the supported list returns Undefined, meaning there is no valid
            // output format.
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current ProcessingCommand instance.
        /// </summary>
        /// <returns>
        /// A copy of the current instance.
        /// </returns>
        public override object Clone()
        {
            DespeckleCommand command = new DespeckleCommand(Level1, Level2, Radius);
            command.AutoConfigureLevels = AutoConfigureLevels;
            command.RegionOfInterest = RegionOfInterest;
            command.IsNested = IsNested;

            command.Results = Results;

            return command;
        }

        /// <summary>
        /// Executes a command to image, that is specified in a constructor, and applies the result to the image.
        /// </summary>
        /// <param name="image">The image to which the comamnd must be applied.</param>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            int width = image.Width;
            int height = image.Height;
            // An image whose shorter side is 5 pixels or less is left unchanged, and the method
            // returns false. For example, a 5x1000 image is not processed.
            if (Math.Min(width, height) <= minImageSize)
                return false;

            // The painting step changes pixels only inside this region. Noise detection itself
            // always scans the whole image.
            Rectangle processingRegion = GetSafeRegionOfInterest(image);

            ImageMask despeckleCommand;
            bool isCanceled;

            Color borderColor = Color.Empty;
            byte backgroundColorIndex = 0;

            switch (image.PixelFormat)
            {
                case PixelFormat.Indexed4:
                case PixelFormat.Gray8:
                case PixelFormat.Indexed8:
                    // get background color for the 'DespeckleCommand'
                    GetBackgroundColorCommand backgroundColorCommand =
                        new GetBackgroundColorCommand();
                    backgroundColorCommand.IsNested = true;
                    // Background detection runs on the original image, before any binarization. If
                    // no background is found, the image is not changed.
                    backgroundColorCommand.ExecuteInPlace(image);
                    if (!backgroundColorCommand.IsBackgroundColorFound)
                        return false;
                    // Indexed and 8-bit gray images paint removed specks with a palette or gray
                    // index rather than a Color.
                    backgroundColorIndex = backgroundColorCommand.BackgroundColorIndex;
                    break;
                case PixelFormat.Gray16:
                case PixelFormat.Bgr24:
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                case PixelFormat.Bgr48:
                case PixelFormat.Bgra64:
                    // get background color for the 'DespeckleCommand'
                    backgroundColorCommand = new GetBackgroundColorCommand();
                    backgroundColorCommand.IsNested = true;
                    // Same detection as above. A failure here also leaves the image untouched.
                    backgroundColorCommand.ExecuteInPlace(image);
                    if (!backgroundColorCommand.IsBackgroundColorFound)
                        return false;
                    // Formats that have no usable index paint removed specks with the detected
                    // Color.
                    borderColor = backgroundColorCommand.BackgroundColor;
                    break;
            }

            // init
            double maximumOccurredProgress = 0;
            switch (image.PixelFormat)
            {
                case PixelFormat.BlackWhite:
                case PixelFormat.Indexed1:
                    despeckleCommand = new ImageMask();
                    // Bilevel images are masked directly with no conversion step, so the mask
                    // build alone covers progress from 0 to 5.
                    despeckleCommand.BuildMaskAuto(image, 0, 5, ProgressProcessor, out isCanceled);
                    // The automatic level search continues progress from 5.
                    maximumOccurredProgress = 5;
                    break;
                default:
                    {
                        // The flag lives in a field and persists between runs, so it must be
                        // cleared before each conversion.
                        _isProgressCanceled = false;

                        ChangePixelFormatToBlackWhiteCommand cmd =
                            new ChangePixelFormatToBlackWhiteCommand();
                        cmd.IsNested = true;
                        cmd.BinarizationMode = BinarizationMode.Global;
                        cmd.LuminanceComputationMode = LuminanceComputationMode.IsoRGB;
                        // The handlers forward the conversion's progress and cancel state into
                        // this command's own progress and cancel state.
                        cmd.Progress += new EventHandler<ImageProcessingProgressEventArgs>(ChangePixelFormatToBlackWhiteCommand_Progress);
                        cmd.Canceled += new EventHandler<ImageProcessingCanceledEventArgs>(ChangePixelFormatToBlackWhiteCommand_Canceled);
                        // The binarized copy exists only to build the mask and is disposed right
                        // after. The source image is not modified until the paint step.
                        using (VintasoftImage blackWhiteImage = cmd.Execute(image))
                        {
                            // This flag is set by the Canceled handler when the user stops the
                            // conversion.
                            if (_isProgressCanceled)
                                return false;

                            despeckleCommand = new ImageMask();
                            // The mask is built from the binarized copy and reports progress from
                            // 20 to 25, right after the conversion's 0 to 20 span.
                            despeckleCommand.BuildMaskAuto(blackWhiteImage, 20, 25, ProgressProcessor, out isCanceled);
                        }
                        // The level search starts its progress here, so it continues from where
                        // the mask build stopped.
                        maximumOccurredProgress = 25;
                    }
                    break;
            }

            if (isCanceled)
                return false;


            // configure levels
            if (_autoConfigureLevels)
            {
                int level1;
                int level2;
                // Progress for the level search runs from maximumOccurredProgress to 99. The final
                // 1 percent is left for the painting step, which reports nothing.
                despeckleCommand.LocateStartingSeed(
                    out level1, out level2, maximumOccurredProgress, 99, ProgressProcessor, out isCanceled);
                if (isCanceled)
                    return false;

                // These assignments write the fields directly and skip the 0 to 100 clamp in the
                // setters. After a run with automatic levels, Level1 and Level2 return the values
                // the search found.
                _level1 = level1;
                _level2 = level2;

                // With automatic levels the radius check is turned off, and Radius reads 0 after
                // the run.
                _radius = 0;
            }
            else
            {
                // The set limits are used exactly as stored, and progress for this step is
                // reported from 1 to 99.
                despeckleCommand.ScanComponentsInRange(
                    _level1, _level2, _radius, 1, 99, ProgressProcessor, out isCanceled);
                if (isCanceled)
                    return false;
            }

            // if command is canceled
            if (isCanceled)
                return false;
            switch (image.PixelFormat)
            {
                case PixelFormat.BlackWhite:
                case PixelFormat.Indexed1:
                    // For bilevel images the mask is applied directly, so no background colour is
                    // needed.
                    despeckleCommand.ApplyMaskToImage(image, processingRegion);
                    break;
                case PixelFormat.Indexed4:
                    // Each paint method is matched to the pixel layout of its format.
                    despeckleCommand.PaintFourBitPixels(image, backgroundColorIndex, processingRegion);
                    break;
                case PixelFormat.Gray8:
                case PixelFormat.Indexed8:
                    despeckleCommand.PaintGrayscale(image, backgroundColorIndex, processingRegion);
                    break;
                case PixelFormat.Gray16:
                    despeckleCommand.PaintSixteenBitGray(image, borderColor, processingRegion);
                    break;
                case PixelFormat.Bgr24:
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                case PixelFormat.Bgr48:
                case PixelFormat.Bgra64:
                    despeckleCommand.PaintColorPixels(image, borderColor, processingRegion);
                    break;
            }
            return !isCanceled;
        }

        /// <summary>
        /// Handles the progress of the noise detection.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ProgressEventArgs"/> instance containing the event data.</param>
        void ProgressProcessor(object sender, ProgressEventArgs e)
        {
            // RaiseProgress returns false when a cancel is requested. The mask routines read
            // e.Cancel and report the cancel back through isCanceled.
            if (!RaiseProgress(e.Progress, e.CanCancel))
                e.Cancel = true;
        }

        /// <summary>
        /// Handles the Progress event of the ChangePixelFormatToBlackWhiteCommand object.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Vintasoft.Imaging.ImageProcessing.ImageProcessingProgressEventArgs"/> instance containing the event data.</param>
        void ChangePixelFormatToBlackWhiteCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // The black-white conversion reports 0 to 100, and scaling by 0.2 maps that onto 0 to
            // 20. The mask build then continues from 20, so overall progress keeps rising; for
            // example, 50 percent conversion is reported as 10.
            e.Cancel = !RaiseProgress(0.2f * e.Progress, e.CanCancel);
        }

        /// <summary>
        /// Handles the Canceled event of the ChangePixelFormatToBlackWhiteCommand object.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Vintasoft.Imaging.ImageProcessing.ImageProcessingCanceledEventArgs"/> instance containing the event data.</param>
        void ChangePixelFormatToBlackWhiteCommand_Canceled(object sender, ImageProcessingCanceledEventArgs e)
        {
            // ProcessImageInPlace checks this flag after Execute returns and stops there.
            _isProgressCanceled = true;
        }

        #endregion
    }
}
