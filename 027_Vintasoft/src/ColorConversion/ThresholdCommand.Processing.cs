using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    partial class ThresholdCommand
    {
        internal LuminanceComputationMode LuminanceMode
        {
            get
            {
                return luminanceComputationMode;
            }
            set
            {
                luminanceComputationMode = value;
            }
        }

        /// <summary>
        /// Binarizes the image: a pixel whose luminosity (0..765) reaches the threshold becomes
        /// white, any other pixel black. The output is BlackWhite or keeps the source format (see
        /// image16bpp); a 1-bpp source only gets a black-white palette.
        /// </summary>
        private bool ProcessImage(VintasoftImage sourceImage, out VintasoftImage processedImage, bool inPlace)
        {
            processedImage = null;
            // A black-white source is already binary: progress jumps to 99 and false is returned.
            // In place, processedImage stays null; otherwise the caller gets a clone.
            if (sourceImage.PixelFormat == PixelFormat.BlackWhite)
            {
                RaiseProgress(99, false);
                if (!inPlace)
                    processedImage = (VintasoftImage)sourceImage.Clone();
                return false;
            }

            // For a 1-bit indexed image only the two palette entries are thresholded; the pixel
            // bits are left as they are.
            if (sourceImage.PixelFormat == PixelFormat.Indexed1)
            {
                int[] palette = sourceImage.Palette.GetAsArray();
                int firstLuminosity = PaletteGrayscaleConverter.ComputeLuminosity(palette[0], luminanceComputationMode);
                int secondLuminosity = PaletteGrayscaleConverter.ComputeLuminosity(palette[1], luminanceComputationMode);
                processedImage = inPlace ? sourceImage : (VintasoftImage)sourceImage.Clone();
                bool firstWhite = firstLuminosity >= threshold;
                bool secondWhite = secondLuminosity >= threshold;
                // -1 is 0xFFFFFFFF, opaque white in ARGB. unchecked is needed because 0xFF000000
                // (opaque black) is above int.MaxValue.
                processedImage.Palette.SetColors(new int[] { firstWhite ? -1 : unchecked((int)0xFF000000), secondWhite ? -1 : unchecked((int)0xFF000000) });
                return true;
            }

            int width = sourceImage.Width;
            int height = sourceImage.Height;
            // When image16bpp is set, the output is BlackWhite whatever the source format is.
            PixelFormat outPixelFormat = image16bpp ? PixelFormat.BlackWhite : sourceImage.PixelFormat;
            processedImage = new VintasoftImage(width, height, outPixelFormat);
            processedImage.Resolution = sourceImage.Resolution;

            VintasoftImage luminositySource = sourceImage;
            // 555/565 pixels are widened to Bgr24 on a clone, so the source stays untouched. The
            // finally block disposes the clone.
            if (sourceImage.PixelFormat == PixelFormat.Bgr555 || sourceImage.PixelFormat == PixelFormat.Bgr565)
            {
                luminositySource = (VintasoftImage)sourceImage.Clone();
                ConvertToBgr24Command bgr24Command = new ConvertToBgr24Command();
                bgr24Command.IsNested = true;
                bgr24Command.Results = this.Results;
                bgr24Command.ExecuteInPlace(luminositySource);
            }

            bool result = true;
            try
            {
                using (PaletteGrayscaleConverter imageWrapper = new PaletteGrayscaleConverter(new Rectangle(0, 0, width, height), luminositySource, processedImage, luminanceComputationMode))
                {
                    // Both buffers hold one row and are reused for every row.
                    short[] luminosities = new short[width];
                    bool[] pixels = new bool[width];
                    for (int y = 0; y < height; y++)
                    {
                        imageWrapper.GetPixelLuminosity(luminosities, 0, width, luminanceComputationMode);
                        for (int x = 0; x < width; x++)
                            pixels[x] = luminosities[x] >= threshold;
                        imageWrapper.SetPixelRow(pixels);
                        // The first row reports 0 and the last reports less than 100. A false
                        // return cancels the loop.
                        if (!RaiseProgress(y * 100f / height, true))
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (luminositySource != sourceImage)
                    luminositySource.Dispose();
            }

            // A cancelled in-place run discards the new image and returns null with false.
            if (!result && inPlace)
            {
                processedImage.Dispose();
                processedImage = null;
            }
            return result;
        }
    }
}
