using System.ComponentModel;

using Vintasoft.Imaging;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Calculates the threshold value.
    /// </summary>
    public class GetThresholdCommand : ProcessingCommandBase
    {
        #region Fields

        int threshold;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GetThresholdCommand"/> class.
        /// </summary>
        public GetThresholdCommand()
        {
        }
        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of command.
        /// </summary>
        public override string Name
        {
            get { return ColorConversion.StringTable.GetThresholdCalculationCommandName(); }
        }

        /// <summary>
        /// Gets a value that indicates whether command can modify a source image.
        /// </summary>
        public override bool CanModifyImage
        {
            // The command only measures the image. It reports the threshold through the Threshold
            // property and Results.
            get { return false; }
        }



        /// <summary>
        /// Gets the calculated threshold.
        /// </summary>
        [Browsable(false)]
        public int Threshold
        {
            get
            {
                return threshold;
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
                return inputPixelFormat;
            else
                return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a new copy of the image converting command with same parameters.
        /// </summary>
        /// <returns>
        /// A new <see cref="ProcessingCommandBase"/> object that is a copy of the current command.
        /// </returns>
        public override object Clone()
        {
            GetThresholdCommand command = new GetThresholdCommand();
            CopyTo(command);
            return command;
        }

        /// <summary>
        /// Calculates the threshold value.
        /// </summary>
        /// <param name="image">The input image.</param>
        /// <returns>Always <b>false</b>.</returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // Formats not listed leave the previous threshold value unchanged.
            switch (image.PixelFormat)
            {
                case PixelFormat.BlackWhite:
                    {
                        // A black-and-white image gets a fixed threshold of 384 on the 0..765
                        // scale.
                        threshold = 384;
                        break;
                    }
                case PixelFormat.Indexed1:
                    {
                        int[] palette = image.Palette.GetAsArray();
                        // Standard luminance is used here whatever mode the binarizing commands
                        // are set to. The palette must have at least two entries.
                        short a = ColorConversion.PaletteGrayscaleConverter.ComputeLuminosity(palette[0], LuminanceComputationMode.Standard);
                        short b = ColorConversion.PaletteGrayscaleConverter.ComputeLuminosity(palette[1], LuminanceComputationMode.Standard);
                        // The threshold is the midpoint of the two palette luminosities. For
                        // example, 0 and 765 give 382, since integer division truncates.
                        threshold = (a + b) / 2;
                        break;
                    }
                case PixelFormat.Indexed4:
                case PixelFormat.Indexed8:
                case PixelFormat.Gray8:
                case PixelFormat.Gray16:
                case PixelFormat.Bgr24:
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                case PixelFormat.Bgr48:
                case PixelFormat.Bgra64:
                    {
                        threshold = GetThresholdFromHistogram(image);
                        break;
                    }
                case PixelFormat.Bgr555:
                case PixelFormat.Bgr565:
                    {
                        // The 16-bit image is converted on a clone, so the input image stays
                        // untouched. The finally block disposes the clone even if conversion
                        // throws.
                        VintasoftImage image24bpp = (VintasoftImage)image.Clone();
                        try
                        {
                            ColorConversion.ConvertToBgr24Command bgr24Command = new ColorConversion.ConvertToBgr24Command();
                            bgr24Command.IsNested = true;
                            bgr24Command.Results = Results;
                            bgr24Command.ExecuteInPlace(image24bpp);
                            threshold = GetThresholdFromHistogram(image24bpp);
                        }
                        finally
                        {
                            if (image24bpp != null)
                            {
                                image24bpp.Dispose();
                            }
                        }
                        break;
                    }
            }

            // The threshold is also published as a result entry when a results list is attached.
            if (Results != null)
            {
                Results.Add(new GetThresholdCommandResult(threshold));
            }

            // Always false, because the image is never modified.
            return false;
        }

        private int GetThresholdFromHistogram(VintasoftImage image)
        {
            GetHistogramCommand getHistogramCommand = new GetHistogramCommand();

            getHistogramCommand.IsNested = true;
            // Shares this command's results list, so the nested histogram run reports into the
            // same list.
            getHistogramCommand.Results = Results;
            getHistogramCommand.HistogramType = HistogramType.Luminosity;
            getHistogramCommand.ExecuteInPlace(image);

            int[] luminosityHistogram = getHistogramCommand.LuminosityHistogram;
            int numberOfPixels = image.Width * image.Height;
            int thresh = ColorConversion.Placeholder.GetLocationPercentile(luminosityHistogram, numberOfPixels);
            // Scaled by 3 onto the 0..765 scale used by the threshold commands. For example, 128
            // becomes 384.
            return 3 * thresh;
        }

        #endregion

    }
}
