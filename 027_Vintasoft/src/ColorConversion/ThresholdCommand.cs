using System.Collections.ObjectModel;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    /// <summary>
    /// Converts an image to black and white mode using a global threshold.
    /// </summary>
    partial class ThresholdCommand : ProcessingCommandBase
    {
        #region Fields

        /// <summary>
        /// The default threshold.
        /// </summary>
        internal const int DefaultThreshold = 384;

        /// <summary>
        /// When true, inputs are limited to the 16-bpp set and the output is BlackWhite. Otherwise
        /// the output keeps the input format.
        /// </summary>
        bool image16bpp;

        /// <summary>
        /// Threshold on the 0..765 luminosity scale. The default of 384 lies near its middle.
        /// </summary>
        int threshold = DefaultThreshold;

        LuminanceComputationMode luminanceComputationMode = LuminanceComputationMode.Sum;

        #endregion



        #region Constructors

        /// <summary>
        /// Uses DefaultThreshold.
        /// </summary>
        internal ThresholdCommand(bool image16bpp)
            : this(DefaultThreshold, image16bpp)
        {
        }

        /// <summary>
        /// Goes through the property, so the constructor argument is clamped too.
        /// </summary>
        internal ThresholdCommand(int threshold, bool image16bpp)
        {
            Threshold = threshold;
            this.image16bpp = image16bpp;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets name of command.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override string Name
        {
            get { return StringTable.GetConvertCommandName(); }
        }

        /// <summary>
        /// Gets a list of pixel formats, supported by command.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                if (image16bpp)
                    return GetAllFormats();
                return GetFormatsWithoutBgr16();
            }
        }

        internal int Threshold
        {
            get
            {
                return threshold;
            }
            set
            {
                // A negative value falls back to the default, not to 0. Values above 765 are
                // clamped.
                if (value < 0)
                    threshold = DefaultThreshold;
                else if (value > 765)
                    threshold = 765;
                else
                    threshold = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns resulting image pixel format after execution of command with image specified by pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">Specifies pixel format of image for command.</param>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
            {
                if (!image16bpp)
                    return inputPixelFormat;
                else
                    return PixelFormat.BlackWhite;
            }
            else
                return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a new copy of the image processing command with the same parameters.
        /// </summary>
        /// <returns>
        /// A new <see cref="ProcessingCommandBase"/> object that is a copy of the current command.
        /// </returns>
        public override object Clone()
        {
            // The threshold and flag go through the constructor. The luminosity mode is copied
            // separately after CopyTo.
            ThresholdCommand command = new ThresholdCommand(this.Threshold, this.image16bpp);
            CopyTo(command);
            command.LuminanceMode = this.LuminanceMode;
            return command;
        }

        /// <summary>
        /// Converts the image to binary.
        /// </summary>
        /// <param name="sourceImage">The source image.</param>
        /// <param name="processedImage">The processed image.</param>
        /// <returns><b>True</b> if image is converted; otherwise, <b>false</b>.</returns>
        protected override bool ProcessImage(VintasoftImage sourceImage, out VintasoftImage processedImage)
        {
            return ProcessImage(sourceImage, out processedImage, false);
        }

        /// <summary>
        /// Converts the image to binary.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns><b>True</b> if image is converted; otherwise, <b>false</b>.</returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // processed image
            VintasoftImage processedImage;
            // The result may be the same object as the input, in which case SetImage is skipped.
            if (ProcessImage(image, out processedImage, true))
            {
                if (image != processedImage)
                    image.SetImage(processedImage);
                return true;
            }
            return false;
        }

        #endregion
    }
}
