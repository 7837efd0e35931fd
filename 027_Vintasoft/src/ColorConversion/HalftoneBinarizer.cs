using System;
using System.Collections.ObjectModel;
using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    /// <summary>
    /// Converts an image to black and white by halftoning: the luminosity error of each pixel is
    /// diffused to its neighbours (Floyd-Steinberg weights 7/16, 3/16, 5/16, 1/16).
    /// </summary>
    class HalftoneBinarizer : ProcessingCommandBase
    {
        /// <summary>
        /// When true, the output is BlackWhite; otherwise the output keeps the input format.
        /// </summary>
        bool image16bpp;

        /// <summary>
        /// The flag picks both the output format and whether Bgr555/Bgr565 inputs are accepted.
        /// </summary>
        internal HalftoneBinarizer(bool image16bpp)
        {
            this.image16bpp = image16bpp;
        }

        public override string Name
        {
            get { return StringTable.GetConvertCommandName(); }
        }

        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                // When the flag is off, the 16-bit formats are left out of the supported list.
                if (image16bpp)
                    return GetAllFormats();
                return GetFormatsWithoutBgr16();
            }
        }

        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (!IsPixelFormatSupported(inputPixelFormat))
                return PixelFormat.Undefined;
            return image16bpp ? PixelFormat.BlackWhite : inputPixelFormat;
        }

        public override object Clone()
        {
            HalftoneBinarizer command = new HalftoneBinarizer(image16bpp);
            CopyTo(command);
            return command;
        }

        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // Images that are already 1-bit are left as they are, and false is returned.
            if (image.PixelFormat == PixelFormat.BlackWhite || image.PixelFormat == PixelFormat.Indexed1)
                return false;
            int width = image.Width;
            int height = image.Height;
            VintasoftImage result = new VintasoftImage(width, height, image16bpp ? PixelFormat.BlackWhite : image.PixelFormat);
            result.Resolution = image.Resolution;

            VintasoftImage luminositySource = image;
            // Luminosity is read from a Bgr24 clone of a 16-bit image, so the input is not touched
            // before SetImage.
            if (image.PixelFormat == PixelFormat.Bgr555 || image.PixelFormat == PixelFormat.Bgr565)
            {
                luminositySource = (VintasoftImage)image.Clone();
                ConvertToBgr24Command bgr24Command = new ConvertToBgr24Command();
                bgr24Command.IsNested = true;
                // The nested conversion reports into the same results as this command.
                bgr24Command.Results = Results;
                bgr24Command.ExecuteInPlace(luminositySource);
            }

            bool completed = true;
            try
            {
                using (PaletteGrayscaleConverter imageWrapper = new PaletteGrayscaleConverter(new Rectangle(0, 0, width, height), luminositySource, result, LuminanceComputationMode.Sum))
                {
                    short[] luminosities = new short[width];
                    // One slot of padding on each side. Pixel x uses slot x+1, so the spread to
                    // x-1 and x+1 never needs a bounds check at the row edges.
                    int[] errors = new int[width + 2];
                    int[] nextErrors = new int[width + 2];
                    bool[] pixels = new bool[width];
                    for (int y = 0; y < height; y++)
                    {
                        imageWrapper.GetPixelLuminosity(luminosities, 0, width, LuminanceComputationMode.Sum);
                        // The next row's error sums must start from zero for every row.
                        Array.Clear(nextErrors, 0, nextErrors.Length);
                        for (int x = 0; x < width; x++)
                        {
                            // In Sum mode luminosity runs 0..765, and 383 is about half of that.
                            // Example: 500 with no carried error is at or above 383, so error =
                            // 500-765 = -265, and the right neighbour gets -265*7, which is read
                            // back as -115 after /16.
                            int value = luminosities[x] + errors[x + 1] / 16;
                            pixels[x] = value >= 383;
                            int error = value - (pixels[x] ? 765 : 0);
                            // The weights 7, 3, 5 and 1 add up to 16. The division by 16 happens
                            // when the value is read, not here.
                            errors[x + 2] += error * 7;
                            nextErrors[x] += error * 3;
                            nextErrors[x + 1] += error * 5;
                            nextErrors[x + 2] += error;
                        }
                        imageWrapper.SetPixelRow(pixels);
                        // The arrays are swapped rather than copied. The old array is cleared at
                        // the top of the next row.
                        int[] swap = errors;
                        errors = nextErrors;
                        nextErrors = swap;
                        // A cancel leaves the input unchanged and frees the partial result.
                        if (!RaiseProgress(y * 100f / height, true))
                        {
                            completed = false;
                            break;
                        }
                    }
                }
            }
            finally
            {
                // Only the Bgr24 clone is disposed, and this happens on an exception too.
                if (luminositySource != image)
                    luminositySource.Dispose();
            }

            if (!completed)
            {
                result.Dispose();
                return false;
            }
            image.SetImage(result);
            return true;
        }
    }
}
