using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    internal partial class Convert4BitPaletteCommand
    {
        internal Palette GetPalette()
        {
            return quantizationPalette;
        }

        /// <summary>
        /// The palette a 1-bit image is converted to: the palette of the command, or null (the
        /// image keeps its two colours).
        /// </summary>
        static Palette GetTargetPalette(VintasoftImage source, Palette palette)
        {
            return palette;
        }

        /// <summary>
        /// A nested conversion reports the first half of the progress.
        /// </summary>
        void NestedCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            e.Cancel = !RaiseProgress(e.Progress / 2f, e.CanCancel);
        }

        /// <summary>
        /// Maps the pixels of a true colour image to the palette of the command, or to a palette of
        /// 16 colours built with the quantization method, into the 4-bit target image.
        /// </summary>
        bool QuantizeTrueColorImage(VintasoftImage image, VintasoftImage target)
        {
            VintasoftImage trueColorImage = Convert8BitPaletteCommand.GetTrueColorImage(image, Results);
            try
            {
                if (!RaiseProgress(progressOffset + 5, true))
                    return false;
                Palette palette = quantizationPalette;
                if (palette == null)
                    palette = Convert8BitPaletteCommand.CreateQuantizationPalette(trueColorImage, PixelFormat.Indexed4, MaxColorCount, quantizationMethod, false);
                byte[] indexes = Convert8BitPaletteCommand.GetPaletteIndexes(trueColorImage, palette, -1);
                if (!RaiseProgress(progressOffset + (100 - progressOffset) * 0.9f, true))
                    return false;
                target.SetImage(Convert8BitPaletteCommand.CreateIndexedImage(trueColorImage, PixelFormat.Indexed4, palette, indexes));
                return true;
            }
            finally
            {
                if (trueColorImage != image)
                    trueColorImage.Dispose();
            }
        }
    }
}
