using System;
using System.ComponentModel;
using System.Drawing;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// Changes pixel format of the image.
    /// </summary>
    /// <seealso cref="Vintasoft.Imaging.ImageProcessing.ProcessingCommandBase"/>
    public class ChangePixelFormatCommand : ProcessingCommandBase
    {
        
        #region Fields

        bool performAnnotationsAdjusting = false;
        PixelFormat pixelFormat;
        
        #endregion
        


        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePixelFormatCommand"/> class.
        /// </summary>
        public ChangePixelFormatCommand()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePixelFormatCommand"/> class.
        /// </summary>
        /// <param name="pixelFormat">Destination pixel format.</param>
        public ChangePixelFormatCommand(PixelFormat pixelFormat)
        {
            this.pixelFormat = pixelFormat;
        }
        
        #endregion
        


        #region Properties

        /// <summary>
        /// Gets the command name.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.ChangePixelFormatCommand_Name();
            }
        }

        /// <summary>
        /// Gets or sets destination pixel format.
        /// </summary>
        [Description("Destination pixel format.")]
        [DefaultValue(PixelFormat.Undefined)]
        public PixelFormat PixelFormat
        {
            get
            {
                return pixelFormat;
            }
            set
            {
                pixelFormat = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the pixel format of the output image that will be
        /// created after applying the command on the image.
        /// </summary>
        /// <param name="inputPixelFormat">Pixel format of the input image.</param>
        /// <returns>
        /// The pixel format of the output image that will be created
        /// after applying the command on the image.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // Only the input format is checked here; the returned value is the configured target
            // even when it is Undefined, which ProcessImage later rejects with an exception.
            if (IsPixelFormatSupported(inputPixelFormat))
                return pixelFormat;
            return PixelFormat.Undefined;
        }
        
        /// <summary>
        /// Returns copy of the ProcessingCommand object.
        /// </summary>
        public override object Clone()
        {
            // The parameterless constructor leaves the target format at its default; CopyTo
            // supplies it afterwards.
            ChangePixelFormatCommand command = new ChangePixelFormatCommand();
            this.CopyTo(command);
            return command;
        }
        
        /// <summary>
        /// Copies the parameters of the ProcessingCommand object to the specified ProcessingCommand object.
        /// </summary>
        /// <param name="command">The ProcessingCommand object to which to copy parameters
        /// of the ProcessingCommand object.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);

            // The cast throws InvalidCastException if the target is a different command type.
            ChangePixelFormatCommand newCommand = ((ChangePixelFormatCommand)command);
            newCommand.PixelFormat = this.PixelFormat;
        }

        /// <summary>
        /// Processes the specified image.
        /// </summary>
        /// <param name="sourceImage">The source image for processing.</param>
        /// <param name="processedImage">The processed image.</param>
        /// <returns>
        /// <b>True</b> if the source image processed successfully; otherwise <b>false</b>.
        /// </returns>
        /// <exception cref="Vintasoft.Imaging.ImageProcessing.ImageProcessingException">
        /// <b>PixelFormat</b> property of the command is <b>Undefined</b>.
        /// </exception>
        protected override bool ProcessImage(VintasoftImage sourceImage, out VintasoftImage processedImage)
        {
            VintasoftImage sourceImageObj = sourceImage;
            processedImage = null;

            // Checked before any nested command is built, so an Undefined target fails without
            // touching the image.
            if (pixelFormat == PixelFormat.Undefined)
                throw new ImageProcessingException(StringTable.ExceptionMessage_InvalidPixelFormat());

            ProcessingCommandBase specialCommandForSourceImage;
            ProcessingCommandBase specialCommandForProcessedImage;
            InitializeSpecialProcessingCommands(
                sourceImageObj,
                out specialCommandForSourceImage,
                out specialCommandForProcessedImage);

            // The source pre-conversion produces a new image; the main conversion then runs in
            // place on that copy, so the caller's source image is never modified.
            if (specialCommandForSourceImage != null)
            {
                // change the settings for command
                specialCommandForSourceImage.IsNested = true;
                // Sharing Results lets nested commands write into the same result collection as
                // this command.
                specialCommandForSourceImage.Results = this.Results;
                // apply command to source image
                processedImage = specialCommandForSourceImage.Execute(sourceImageObj);
            }

            // Progress of the nested command is forwarded only when this command reports progress;
            // cancellation from our listeners flows back through ProcessImage_Progress.
            if (IsProgressChangedHandled())
                specialCommandForProcessedImage.Progress += new EventHandler<ImageProcessingProgressEventArgs>(ProcessImage_Progress);

            // Finished sets performAnnotationsAdjusting, which is the value returned below, so
            // this subscription must happen before execution.
            specialCommandForProcessedImage.Finished +=new EventHandler<ImageProcessedEventArgs>(ProcessImage_Finished);

            // change the settings for command
            specialCommandForProcessedImage.IsNested = true;
            specialCommandForProcessedImage.Results = this.Results;
            // if processed image is created already
            if (processedImage != null)
                // apply command to processed image
                specialCommandForProcessedImage.ExecuteInPlace(processedImage);
            else
                // apply command to source image
                processedImage = specialCommandForProcessedImage.Execute(sourceImageObj);

            // Returns whether the nested conversion reported the image as changed, not whether a
            // new image was produced.
            return performAnnotationsAdjusting;
        }
        /// <summary>
        /// Processes the specified image.
        /// </summary>
        /// <param name="image">The image for processing.</param>
        /// <returns>
        /// <b>True</b> if the image processed successfully; otherwise <b>false</b>.
        /// </returns>
        /// <exception cref="Vintasoft.Imaging.ImageProcessing.ImageProcessingException">
        /// <b>PixelFormat</b> property of the command is <b>Undefined</b>.
        /// </exception>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            if (pixelFormat == PixelFormat.Undefined)
                throw new ImageProcessingException(StringTable.ExceptionMessage_InvalidPixelFormat());

            ProcessingCommandBase specialCommandForSourceImage;
            ProcessingCommandBase specialCommandForProcessedImage;
            InitializeSpecialProcessingCommands(
                image,
                out specialCommandForSourceImage,
                out specialCommandForProcessedImage);

            // For in-place processing the pre-conversion rewrites the caller's image, so a Bgr555
            // or Bgr565 image may end up Bgr24 even if the main step later stops.
            if (specialCommandForSourceImage != null)
            {
                // change the settings for command
                specialCommandForSourceImage.IsNested = true;
                specialCommandForSourceImage.Results = this.Results;
                // apply command to image
                specialCommandForSourceImage.ExecuteInPlace(image);
            }

            if (IsProgressChangedHandled())
                specialCommandForProcessedImage.Progress += new EventHandler<ImageProcessingProgressEventArgs>(ProcessImage_Progress);

            specialCommandForProcessedImage.Finished += new EventHandler<ImageProcessedEventArgs>(ProcessImage_Finished);

            // change the settings for command
            specialCommandForProcessedImage.IsNested = true;
            specialCommandForProcessedImage.Results = this.Results;
            // apply command to image
            specialCommandForProcessedImage.ExecuteInPlace(image);

            return performAnnotationsAdjusting;
        }

        /// <summary>
        /// Initializes the additional commands.
        /// </summary>
        /// <param name="sourceImage">Source image.</param>
        /// <param name="specialCommandForSourceImage">Command that must be applied
        /// to <paramref name="sourceImage"/> before
        /// applying <paramref name="specialCommandForProcessedImage"/>.</param>
        /// <param name="specialCommandForProcessedImage">Command that must be applied to processed image.</param>
        void InitializeSpecialProcessingCommands(
            VintasoftImage sourceImage,
            out ProcessingCommandBase specialCommandForSourceImage,
            out ProcessingCommandBase specialCommandForProcessedImage)
        {
            // Stays null unless the source is Bgr555 or Bgr565 and the target is outside the
            // 16-bit/Bgr24 group, e.g. Bgr555 to Gray8 goes through Bgr24 first.
            specialCommandForSourceImage = null;

            PixelFormat sourceImagePixelFormat = sourceImage.PixelFormat;

            switch (sourceImagePixelFormat)
            {
                case PixelFormat.Bgr555:
                    switch (pixelFormat)
                    {
                        // Conversions among Bgr555, Bgr565 and Bgr24 need no intermediate step.
                        case PixelFormat.Bgr565:
                        case PixelFormat.Bgr24:
                            break;
                        default:
                            // convert source image to 24-bit BGR format
                            specialCommandForSourceImage = new ConvertToBgr24Command();
                            break;
                    }
                    break;
                case PixelFormat.Bgr565:
                    switch (pixelFormat)
                    {
                        case PixelFormat.Bgr555:
                        case PixelFormat.Bgr24:
                            break;
                        default:
                            // convert source image to 24-bit BGR format
                            specialCommandForSourceImage = new ConvertToBgr24Command();
                            break;
                    }
                    break;
            }

            // Stays null for any target not listed below; callers dereference it without a null
            // check.
            specialCommandForProcessedImage = null;

            switch (pixelFormat)
            {
                case PixelFormat.BlackWhite:
                    specialCommandForProcessedImage = new ChangePixelFormatToBlackWhiteCommand();
                    break;

                case PixelFormat.Indexed1:
                    specialCommandForProcessedImage = new Quantize1BitCommand();
                    break;

                case PixelFormat.Indexed4:
                    specialCommandForProcessedImage = new Convert4BitPaletteCommand();
                    break;

                case PixelFormat.Indexed8:
                    specialCommandForProcessedImage = new Convert8BitPaletteCommand();
                    break;

                case PixelFormat.Gray8:
                    specialCommandForProcessedImage = new ToGray8Command();
                    break;

                case PixelFormat.Gray16:
                    specialCommandForProcessedImage = new ToGray16Command();
                    break;

                case PixelFormat.Bgr555:
                    specialCommandForProcessedImage = new Bgr555Command();
                    break;

                case PixelFormat.Bgr565:
                    specialCommandForProcessedImage = new Bgr565Command();
                    break;

                case PixelFormat.Bgr24:
                    specialCommandForProcessedImage = new ConvertToBgr24Command();
                    break;

                case PixelFormat.Bgr32:
                    specialCommandForProcessedImage = new Bgr32Command();
                    break;

                case PixelFormat.Bgr48:
                    specialCommandForProcessedImage = new Bgr48Command();
                    break;

                case PixelFormat.Bgra32:
                    specialCommandForProcessedImage = new Bgra32Command();
                    break;

                case PixelFormat.Bgra64:
                    specialCommandForProcessedImage = new Bgra64Command();
                    break;
            }
        }

        /// <summary>
        /// Image processing is progressed.
        /// </summary>
        /// <param name="sender">Source of event.</param>
        /// <param name="e">The <see cref="Vintasoft.Imaging.ImageProcessing.ImageProcessingProgressEventArgs"/> instance
        /// containing the event data.</param>
        void ProcessImage_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // RaiseProgress returns false when a listener cancels; the negation turns that into a
            // cancel request for the nested command.
            e.Cancel = !RaiseProgress(e.Progress, e.CanCancel);
        }
        /// <summary>
        /// Image processing is finished.
        /// </summary>
        /// <param name="sender">Source of event.</param>
        /// <param name="e">The <see cref="Vintasoft.Imaging.ImageProcessing.ImageProcessedEventArgs"/> instance
        /// containing the event data.</param>
        void ProcessImage_Finished(object sender, ImageProcessedEventArgs e)
        {
            // Last Finished event wins; with two nested commands, only the ones subscribed here
            // report, so this reflects the main conversion.
            performAnnotationsAdjusting = e.IsImageChanged;
        }
        #endregion

    }
}

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// Converts an image to black-white (1-bit) image by the chosen binarization mode.
    /// </summary>
    public partial class ChangePixelFormatToBlackWhiteCommand : ProcessingCommandBase
    {

        BinarizationMode _binarizationMode = BinarizationMode.Global;

        LuminanceComputationMode _luminanceComputationMode = LuminanceComputationMode.Sum;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePixelFormatToBlackWhiteCommand"/> class.
        /// </summary>
        public ChangePixelFormatToBlackWhiteCommand()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePixelFormatToBlackWhiteCommand"/> class.
        /// </summary>
        /// <param name="binarizationMode">Binarization mode.</param>
        public ChangePixelFormatToBlackWhiteCommand(BinarizationMode binarizationMode)
        {
            BinarizationMode = binarizationMode;
        }

        /// <summary>
        /// Gets the name of the processing command.
        /// </summary>
        public override string Name
        {
            get
            {
                return Resources.GetString("ChangePixelFormatToBlackWhiteCommandName");
            }
        }

        /// <summary>
        /// Gets or sets the binarization mode.
        /// </summary>
        [DefaultValue(BinarizationMode.Global)]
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
        /// Gets or sets the luminance computation mode.
        /// </summary>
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
        /// Gets the pixel format of image at processing.
        /// </summary>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return PixelFormat.BlackWhite;
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        public override object Clone()
        {
            ChangePixelFormatToBlackWhiteCommand copy = new ChangePixelFormatToBlackWhiteCommand();
            CopyTo(copy);
            return copy;
        }

        /// <summary>
        /// Copies settings of this command to the specified command of the same type.
        /// </summary>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);
            ChangePixelFormatToBlackWhiteCommand blackWhiteCommand = (ChangePixelFormatToBlackWhiteCommand)command;
            blackWhiteCommand.BinarizationMode = BinarizationMode;
            blackWhiteCommand.LuminanceComputationMode = LuminanceComputationMode;
        }

        /// <summary>
        /// Binarizes the image into a black-white image in the same object.
        /// </summary>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            if (image.PixelFormat == PixelFormat.BlackWhite)
                return false;
            ProcessingCommandBase binarizeCommand;
            switch (_binarizationMode)
            {
                case BinarizationMode.Threshold:
                    ThresholdCommand thresholdCommand = _threshold < 0 ? new ThresholdCommand(true) : new ThresholdCommand(_threshold, true);
                    thresholdCommand.LuminanceMode = _luminanceComputationMode;
                    binarizeCommand = thresholdCommand;
                    break;

                case BinarizationMode.Global:
                    Info.GetThresholdCommand getThresholdCommand = new Info.GetThresholdCommand();
                    getThresholdCommand.IsNested = true;
                    getThresholdCommand.Execute(image);
                    ThresholdCommand globalCommand = new ThresholdCommand(getThresholdCommand.Threshold, true);
                    // the threshold comes from a weighted luminosity histogram, so it is read under that measure
                    globalCommand.LuminanceMode = LuminanceComputationMode.Standard;
                    binarizeCommand = globalCommand;
                    break;

                case BinarizationMode.Adaptive:
                    AdaptiveThresholdCommand adaptiveCommand = new AdaptiveThresholdCommand(true);
                    adaptiveCommand.LuminanceMode = _luminanceComputationMode;
                    binarizeCommand = adaptiveCommand;
                    break;

                case BinarizationMode.Halftone:
                    binarizeCommand = new HalftoneBinarizer(true);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("BinarizationMode");
            }
            binarizeCommand.IsNested = true;
            return binarizeCommand.ExecuteInPlace(image);
        }

    }
}
