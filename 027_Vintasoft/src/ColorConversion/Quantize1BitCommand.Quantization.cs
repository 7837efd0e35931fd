using System;
using System.Collections.Generic;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    internal partial class Quantize1BitCommand
    {
        /// <summary>
        /// Gives a 1-bit image the palette: each of its two colours takes the nearest palette entry.
        /// </summary>
        bool ApplyPalette(VintasoftImage image, Palette palette)
        {
            int[] colors = image.Palette.GetAsArray();
            byte[] map = new byte[] { palette.FindNearestColorIndex(colors[0]), palette.FindNearestColorIndex(colors[1]) };
            if (!RaiseProgress(10, true))
                return false;
            byte[] indexes = Convert8BitPaletteCommand.ReadIndexes(image, map);
            image.SetImage(Convert8BitPaletteCommand.CreateIndexedImage(image, PixelFormat.Indexed1, palette, indexes));
            return true;
        }

        /// <summary>
        /// Quantizes a 4/8-bit indexed or 8-bit gray image through a 24-bit copy of it.
        /// </summary>
        bool QuantizeIndexedImage(VintasoftImage image, VintasoftImage target, Palette palette)
        {
            VintasoftImage trueColorImage = Convert8BitPaletteCommand.GetTrueColorImage(image, Results);
            try
            {
                return QuantizeTrueColorImage(trueColorImage, target, palette);
            }
            finally
            {
                trueColorImage.Dispose();
            }
        }

        /// <summary>
        /// Builds the 2-colour palette of the image with the quantization method; no index table
        /// is made (indexes is null), so each pixel takes the nearest palette colour.
        /// </summary>
        Palette CreatePalette(VintasoftImage source, out Dictionary<int, byte> indexes)
        {
            indexes = null;
            VintasoftImage trueColorImage = Convert8BitPaletteCommand.GetTrueColorImage(source, Results);
            try
            {
                return Convert8BitPaletteCommand.CreateQuantizationPalette(trueColorImage, PixelFormat.Indexed1, 2, quantizationMethod, false);
            }
            finally
            {
                if (trueColorImage != source)
                    trueColorImage.Dispose();
            }
        }

        /// <summary>
        /// Releases the pixels of both images and gives the target image the palette.
        /// </summary>
        void CompleteProcessing(VintasoftImage source, PixelManipulator pixels, VintasoftImage target, PixelManipulator tPixels, Palette palette)
        {
            tPixels.UnlockPixels();
            target.ClosePixelManipulator(true);
            pixels.UnlockPixels();
            source.ClosePixelManipulator(false);
            target.Palette.SetColors(palette.GetAsArray());
        }

        /// <summary>
        /// A nested conversion reports the first half of the progress.
        /// </summary>
        void NestedCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            e.Cancel = !RaiseProgress(e.Progress / 2f, e.CanCancel);
        }
    }
}
