using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

using ColorConversion;
using Vintasoft.Imaging.ImageProcessing.Info;
using Vintasoft.Imaging.TypeConverters;

namespace Vintasoft.Imaging.ImageProcessing.Color
{
    /// <summary>
    /// Converts the image to the image with black and while colors.
    /// </summary>
    public class BinarizeCommand : ProcessingCommandBase
    {

        #region Fields

        BinarizationMode _binarizationMode;

        LuminanceComputationMode _luminanceComputationMode = LuminanceComputationMode.Sum;

        /// <summary>
        /// 384 is roughly the middle of the 0 to 765 range, which is the sum of three 0 to 255
        /// channels.
        /// </summary>
        int _threshold = 384;

        int _minLevelDifference = 0;

        /// <summary>
        /// Must stay inside -765 to 765, the range the MaxLevelDifference setter clamps to.
        /// </summary>
        int _maxLevelDifference = -115;

        double _convertToBlackLevel = 0.0f;

        double _convertToWhiteLevel = 1.0f;

        int _windowRadius = 15;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BinarizeCommand"/> class.
        /// </summary>
        public BinarizeCommand()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BinarizeCommand"/> class.
        /// </summary>
        /// <param name="binarizationMode">The binarization mode.</param>
        public BinarizeCommand(BinarizationMode binarizationMode)
        {
            // Goes through the setter so that every assignment follows the same path.
            this.BinarizationMode = binarizationMode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BinarizeCommand"/> class.
        /// </summary>
        /// <param name="threshold">Threshold of binarization.
        /// Possible values are from 0 (black) to 765 (white).</param>
        public BinarizeCommand(int threshold)
        {
            this.BinarizationMode = BinarizationMode.Threshold;
            Threshold = threshold;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BinarizeCommand"/> class.
        /// </summary>
        /// <param name="minLevelDifference">Determines the sensibility of light pixels in dark regions.
        /// Possible values are from -765 to 765.</param>
        /// <param name="maxLevelDifference">Determines the sensibility of dark pixels in light regions.
        /// Possible values are from -765 to 765.</param>
        /// <param name="convertToBlackLevel">Determines the level to convert pixels with darker luminance to black.
        /// Possible values are from 0.0 (convert to black) to 1.0 (do not convert).</param>
        /// <param name="convertToWhiteLevel">Determines the level to convert pixels with lighter luminance to white.
        /// Possible values are from 0.0 (do not convert) to 1.0 (convert to white).</param>
        /// <param name="windowRadius">Determines the radius of the local window.
        /// Possible values are from 0 (the smallest window) to 256 (the largest window).</param>
        public BinarizeCommand(int minLevelDifference, int maxLevelDifference,
            double convertToBlackLevel, double convertToWhiteLevel, int windowRadius)
        {
            this.BinarizationMode = BinarizationMode.Adaptive;
            MinLevelDifference = minLevelDifference;
            // Each setter clamps its own value, so out-of-range arguments are stored as the
            // nearest limit instead of raising an error.
            MaxLevelDifference = maxLevelDifference;
            ConvertToBlackLevel = convertToBlackLevel;
            ConvertToWhiteLevel = convertToWhiteLevel;
            WindowRadius = windowRadius;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Returns the string that represents the name of command.
        /// </summary>
        public override string Name
        {
            get
            {
                return Resources.GetString("BinarizeCommandName");
            }
        }


        /// <summary>
        /// Gets the supported pixel formats.
        /// </summary>
        /// <value>
        /// <see cref="ReadOnlyCollection{T}"/> that represents the supported <see cref="PixelFormat"/> values.
        /// </value>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return GetAllFormats();
            }
        }


        /// <summary>
        /// Gets or sets computation mode of image luminance.
        /// </summary>
        /// <value>
        /// Luminance computation mode.
        /// Default value is <see cref="ImageProcessing.LuminanceComputationMode.Sum"/>.
        /// </value>
        [DefaultValue(LuminanceComputationMode.Sum)]
        [Description("Luminance computation mode.")]
        public LuminanceComputationMode LuminanceComputationMode
        {
            get
            {
                return _luminanceComputationMode;
            }
            set
            {
                _luminanceComputationMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the binarization mode.
        /// </summary>
        /// <value>
        /// The binarization mode.
        /// Default value is <see cref="ImageProcessing.BinarizationMode.Threshold"/>.
        /// </value>
        [DefaultValue(BinarizationMode.Threshold)]
        [Description("Binarization mode.")]
        public BinarizationMode BinarizationMode
        {
            get
            {
                return _binarizationMode;
            }
            set
            {
                _binarizationMode = value;
            }
        }

        /// <summary>
        /// Gets or sets threshold of binarization.
        /// </summary>
        /// <value>
        /// The threshold.
        /// Possible values are from 0 (black) to 765 (white).
        /// Default value is 384.
        /// </value>
        [Description("Threshold for threshold binarization mode.\r\n" +
            "Valid values are from 0 to 765.")]
        [DefaultValue(384)]
        public int Threshold
        {
            get
            {
                return _threshold;
            }
            set
            {
                // Negative values fall back to the default 384 rather than to 0, while values
                // above 765 are clamped to 765.
                if (value < 0)
                    _threshold = 384;
                else if (value > 765)
                    _threshold = 765;
                else
                    _threshold = value;
            }
        }

        /// <summary>
        /// Gets or sets the sensibility of light pixels in dark regions for adaptive binarization mode.
        /// </summary>
        [DefaultValue(0)]
        [Description("Sensibility of light pixels in dark regions for adaptive binarization mode.\r\n" +
            "Valid values are from -765 to 765.")]
        public int MinLevelDifference
        {
            get
            {
                return _minLevelDifference;
            }
            set
            {
                if (value < -765)
                    _minLevelDifference = -765;
                else if (value > 765)
                    _minLevelDifference = 765;
                else
                    _minLevelDifference = value;
            }
        }

        /// <summary>
        /// Gets or sets the sensibility of dark pixels in light regions for adaptive binarization mode.
        /// </summary>
        [Description("Sensibility of dark pixels in light regions for adaptive binarization mode.\r\n" +
            "Valid values are from -765 to 765.")]
        [DefaultValue(-115)]
        public int MaxLevelDifference
        {
            get
            {
                return _maxLevelDifference;
            }
            set
            {
                if (value < -765)
                    _maxLevelDifference = -765;
                else if (value > 765)
                    _maxLevelDifference = 765;
                else
                    _maxLevelDifference = value;
            }
        }

        /// <summary>
        /// Gets or sets the level to convert pixels with darker luminance to black for adaptive binarization mode.
        /// </summary>
        [DefaultValue(0.0)]
        [Description("Level to convert pixels with darker luminance to black for adaptive binarization mode.\r\n" +
            "Valid values are from 0.0 to 1.0.")]
        public double ConvertToBlackLevel
        {
            get
            {
                return _convertToBlackLevel;
            }
            set
            {
                if (value < 0)
                    _convertToBlackLevel = 0;
                else if (value > 1.0f)
                    _convertToBlackLevel = 1.0f;
                else
                    _convertToBlackLevel = value;
            }
        }

        /// <summary>
        /// Gets or sets the level to convert pixels with lighter luminance to white for adaptive binarization mode.
        /// </summary>
        [Description("Level to convert pixels with lighter luminance to white for adaptive binarization mode.\r\n" +
            "Valid values are from 0.0 to 1.0.")]
        [DefaultValue(1.0)]
        public double ConvertToWhiteLevel
        {
            get
            {
                return _convertToWhiteLevel;
            }
            set
            {
                if (value < 0)
                    _convertToWhiteLevel = 0;
                else if (value > 1.0f)
                    _convertToWhiteLevel = 1.0f;
                else
                    _convertToWhiteLevel = value;
            }
        }

        /// <summary>
        /// Gets or sets the radius of the local window for adaptive binarization mode.
        /// </summary>
        [Description("Radius of the local window for adaptive binarization mode.\r\n" +
            "Valid values are from 0 to 256.")]
        [DefaultValue(15)]
        public int WindowRadius
        {
            get
            {
                return _windowRadius;
            }
            set
            {
                if (value < 0)
                    _windowRadius = 0;
                else if (value > 256)
                    _windowRadius = 256;
                else
                    _windowRadius = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets a pixel format of the output image for specified pixel format of the input image.
        /// </summary>
        /// <param name="inputPixelFormat">Pixel format of input image.</param>
        /// <returns>
        /// Pixel format of the output image.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;

            // if command can not process the image of specified pixel format
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a copy of object.
        /// </summary>
        /// <returns>
        /// The copy of this object.
        /// </returns>
        public override object Clone()
        {
            BinarizeCommand tmp = new BinarizeCommand();
            CopyTo(tmp);
            return tmp;
        }

        /// <summary>
        /// Copies the current <see cref="ProcessingCommandBase"/> to the specified <see cref="ProcessingCommandBase"/>.
        /// </summary>
        /// <param name="command">The <see cref="ProcessingCommandBase"/>, to which this instance will be copied.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            // Settings are copied through the setters, so values are clamped again; any value
            // already in range copies exactly.
            base.CopyTo(command);
            BinarizeCommand commands = (BinarizeCommand)command;
            commands.BinarizationMode = this.BinarizationMode;
            commands.MinLevelDifference = MinLevelDifference;
            commands.MaxLevelDifference = MaxLevelDifference;
            commands.ConvertToBlackLevel = ConvertToBlackLevel;
            commands.ConvertToWhiteLevel = ConvertToWhiteLevel;
            commands.LuminanceComputationMode = this.LuminanceComputationMode;
            commands.Threshold = Threshold;
            commands.WindowRadius = WindowRadius;
        }

        /// <summary>
        /// Returns result of image processing.
        /// </summary>
        /// <param name="image">Image to be processed.</param>
        /// <returns>
        /// <b>True</b> - command complete work successfully;<br />
        /// <b>False</b> - command has not complete work (e.g. canceled, failed).
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // An unrecognised mode runs no binarization but still reaches the palette step below.
            switch (_binarizationMode)
            {
                case BinarizationMode.Threshold:
                    {
                        // initialize a binarize command with threshold mode
                        ThresholdCommand binarizeCommand = new ThresholdCommand(Threshold, false);
                        binarizeCommand.IsNested = true;
                        binarizeCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(binarizeCommand_Progress);
                        binarizeCommand.LuminanceMode = this.LuminanceComputationMode;
                        // execute the command
                        binarizeCommand.ExecuteInPlace(image);
                    }
                    break;

                case BinarizationMode.Global:
                    {
                        // initialize the command for threshold calculation
                        GetThresholdCommand thresholdCommand = new GetThresholdCommand();
                        thresholdCommand.IsNested = true;
                        thresholdCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(calcThresholdCommand_Progress);
                        // execute the command
                        thresholdCommand.Execute(image);

                        // set the threshold for the image
                        _threshold = thresholdCommand.Threshold;

                        // initialize a binarize command with threshold mode
                        ThresholdCommand binarizeCommand = new ThresholdCommand(_threshold, false);
                        binarizeCommand.IsNested = true;
                        binarizeCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(binarizeTresholdCommand_Progress);
                        binarizeCommand.LuminanceMode = this.LuminanceComputationMode;
                        // execute the command
                        binarizeCommand.ExecuteInPlace(image);
                    }
                    break;

                case BinarizationMode.Adaptive:
                    {
                        // initialize a binarize command with adaptive local mode
                        AdaptiveThresholdCommand binarizeCommand = new AdaptiveThresholdCommand(false);
                        binarizeCommand.IsNested = true;
                        binarizeCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(binarizeAdaptiveCommand_Progress);
                        binarizeCommand.LuminanceMode = this.LuminanceComputationMode;
                        binarizeCommand.StartLevel = MinLevelDifference;
                        binarizeCommand.EndLevel = MaxLevelDifference;
                        binarizeCommand.LowerLevel = ConvertToBlackLevel;
                        binarizeCommand.UpperLevel = ConvertToWhiteLevel;
                        binarizeCommand.Radius = WindowRadius;
                        // execute the command
                        binarizeCommand.ExecuteInPlace(image);
                    }
                    break;

                case BinarizationMode.Halftone:
                    {
                        HalftoneBinarizer command = new HalftoneBinarizer(false);
                        command.IsNested = true;
                        command.Progress += new EventHandler<ImageProcessingProgressEventArgs>(binarizeHalftoningCommand_Progress);
                        // execute the command
                        command.ExecuteInPlace(image);
                    }
                    break;
            }
            // set color palette to image, if image has indexed pixel format
            switch (image.PixelFormat)
            {
                case PixelFormat.Indexed1:
                case PixelFormat.Indexed4:
                case PixelFormat.Indexed8:
                    // The palette of an indexed image is replaced after the nested command has
                    // written its pixels.
                    image.Palette.MakeBlackWhite();
                    break;
            }
            // Returns true even when a nested command was canceled through progress.
            return true;
        }

        /// <summary>
        /// Called when another progress information is available (threshold binarization).
        /// </summary>
        /// <param name="sender">A source of event.</param>
        /// <param name="e">An event data.</param>
        void binarizeCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // Returning false from RaiseProgress means the caller asked to stop, so the cancel
            // request is passed on to the nested command.
            e.Cancel = !RaiseProgress(e.Progress, e.CanCancel);
        }

        /// <summary>
        /// Called when another progress information is available (global calculate threshold).
        /// </summary>
        /// <param name="sender">A source of event.</param>
        /// <param name="e">An event data.</param>
        void calcThresholdCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // The threshold search is shown as the first 20 percent of progress; for example, 50
            // percent done reports 10.
            e.Cancel = !RaiseProgress(e.Progress * 0.2f, e.CanCancel);
        }

        /// <summary>
        /// Called when another progress information is available.
        /// </summary>
        /// <param name="sender">A source of event.</param>
        /// <param name="e">An event data.</param>
        void binarizeTresholdCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // Binarization fills 20 to 100 percent, following the search; for example, 50 percent
            // done reports 60.
            e.Cancel = !RaiseProgress(20 + (0.8f * e.Progress), e.CanCancel);
        }

        /// <summary>
        /// Called when another progress information is available (adaptive threshold binarization calculation).
        /// </summary>
        /// <param name="sender">A source of event.</param>
        /// <param name="e">An event data.</param>
        void binarizeAdaptiveCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            e.Cancel = !RaiseProgress(e.Progress, e.CanCancel);
        }

        /// <summary>
        /// Called when another progress information is available.
        /// </summary>
        /// <param name="sender">A source of event.</param>
        /// <param name="e">An event data.</param>
        void binarizeHalftoningCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            e.Cancel = !RaiseProgress(e.Progress, e.CanCancel);
        }

        #endregion

    }
}
