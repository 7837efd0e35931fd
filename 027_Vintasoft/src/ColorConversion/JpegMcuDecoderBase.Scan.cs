using System;
using System.Drawing;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

namespace ColorConversion
{
    internal abstract partial class JpegMcuDecoderBase
    {
        /// <summary>
        /// Reads the MCUs of one restart interval (from segmentIndex * interval on; all MCUs when
        /// interval is 0) from the pixels, transforms and quantizes their blocks (ITU-T T.81, A.3)
        /// and hands each block to DecodeMcu in the order of the scan: the components in list order,
        /// each with its H x V blocks row by row (A.2.3). The pixels are 8-bit gray, 16-bit gray,
        /// 1/4/8-bit palette (one component), 24/32-bit BGR or 1/8-bit palette (three components).
        /// Gives false when the pixel format has no reader or the progress handler cancels.
        /// </summary>
        internal bool EncodeMcus(PixelManipulator pixelManipulator, ComponentList components, int segmentIndex, int interval, Color[] palette)
        {
            mcuBlocks = components;
            DetectReferenceComponents();
            imageWidth = pixelManipulator.GetImageWidth();
            imageHeight = pixelManipulator.GetImageHeight();
            pixelManipulator.LockPixels(new Rectangle(0, 0, imageWidth, imageHeight), BitmapLockMode.Read);
            try
            {
                PixelFormat pixelFormat = pixelManipulator.GetLockPixelFormat();
                bitsPerPixel = VintasoftBitmap.GetBitsPerPixel(pixelFormat);
                bytesPerPixel = bitsPerPixel / 8;
                stride = pixelManipulator.RowWidthInBytes;
                int componentCount = components.Count;
                Action<int, byte[]> reader = GetReader(pixelFormat, componentCount, palette);
                if (reader == null)
                    return false;

                int mcusPerLine = (imageWidth + mcuWidth - 1) / mcuWidth;
                int mcuCount = mcusPerLine * ((imageHeight + mcuHeight - 1) / mcuHeight);
                int firstMcu = segmentIndex * interval;
                int lastMcu = interval == 0 ? mcuCount - 1 : Math.Min(mcuCount - 1, firstMcu + interval - 1);
                byte[] pixels = new byte[stride * mcuHeight];
                int bandRow = -1;
                int[] coefficients = new int[64];
                for (int mcuIndex = firstMcu; mcuIndex <= lastMcu; mcuIndex++)
                {
                    int mcuRow = mcuIndex / mcusPerLine;
                    if (mcuRow != bandRow)
                    {
                        bandRow = mcuRow;
                        int top = mcuRow * mcuHeight;
                        for (int row = 0; row < mcuHeight && top + row < imageHeight; row++)
                            pixelManipulator.ReadRowData(top + row, pixels, row * stride, stride);
                        if (progressHandler != null)
                        {
                            ProgressEventArgs args = new ProgressEventArgs((mcuIndex - firstMcu) * 100 / (lastMcu - firstMcu + 1), true);
                            progressHandler(this, args);
                            isCanceled = args.Cancel;
                            if (isCanceled)
                                return false;
                        }
                    }
                    reader(mcuIndex, pixels);
                    for (int i = 0; i < componentCount; i++)
                    {
                        JpegComponentInfo component = components[i];
                        double[] samples = i == 0 ? firstBlock : (i == 1 ? secondBlock : (i == 2 ? thirdBlock : fourthBlock));
                        for (int blockRow = 0; blockRow < component.VerticalSampling; blockRow++)
                        {
                            for (int blockColumn = 0; blockColumn < component.HorizontalSampling; blockColumn++)
                            {
                                idctEngine.ForwardDct(samples, blockRow * 8 * component.BlockWidth + blockColumn * 8, component.BlockWidth,
                                    component.QuantTableId, coefficients);
                                DecodeMcu(component, mcuIndex, coefficients);
                            }
                        }
                    }
                }
                return true;
            }
            finally
            {
                pixelManipulator.UnlockPixels();
            }
        }

        /// <summary>
        /// Chooses the block reader for the pixel format and the components, and prepares the
        /// blocks, shifts, divisors and palette samples it uses.
        /// </summary>
        private Action<int, byte[]> GetReader(PixelFormat pixelFormat, int componentCount, Color[] palette)
        {
            if (componentCount == 1)
            {
                firstBlock = new double[64];
                if (pixelFormat == PixelFormat.Gray8)
                    return ReadGray8Block;
                if (pixelFormat == PixelFormat.Gray16)
                    return ReadGrayIndexedBlock;
                if (bitsPerPixel > 8 || palette == null)
                    return null;
                // a palette image is coded as the luminance of its colours (ITU-T T.871, clause 7)
                firstPalette = new double[1 << bitsPerPixel];
                for (int i = 0; i < palette.Length && i < firstPalette.Length; i++)
                    firstPalette[i] = 0.299 * palette[i].R + 0.587 * palette[i].G + 0.114 * palette[i].B - 128d;
                return ReadGrayIndexedBlock;
            }
            if (componentCount != 3)
                return null;
            firstComponent = mcuBlocks[0];
            secondComponent = mcuBlocks[1];
            thirdComponent = mcuBlocks[2];
            bool subsampled = firstComponent.HorizontalSampling == 2 && firstComponent.VerticalSampling == 2;
            bool sameSampling = firstComponent.HorizontalSampling == 1 && firstComponent.VerticalSampling == 1;
            for (int i = 1; i < 3; i++)
                if (mcuBlocks[i].HorizontalSampling != 1 || mcuBlocks[i].VerticalSampling != 1)
                    return null;
            if (bitsPerPixel == 24 || bitsPerPixel == 32)
            {
                if (subsampled)
                    return ReadSubsampledBgrBlock;
                if (!sameSampling)
                    return null;
                return (mcuIndex, pixels) =>
                {
                    firstBlock = new double[64];
                    secondBlock = new double[64];
                    thirdBlock = new double[64];
                    int left = mcuIndex % horizontalRefComponent.BlocksPerLine << 3;
                    int top = mcuIndex / verticalRefComponent.BlocksPerLine << 3;
                    ReadPartialBgrBlock(pixels, left * bytesPerPixel, Math.Min(8, imageWidth - left), Math.Min(8, imageHeight - top));
                };
            }
            if ((bitsPerPixel != 1 && bitsPerPixel != 8) || palette == null)
                return null;
            // each palette colour as level-shifted Y, Cb and Cr (ITU-T T.871, clause 7)
            firstPalette = new double[1 << bitsPerPixel];
            secondPalette = new double[firstPalette.Length];
            thirdPalette = new double[firstPalette.Length];
            for (int i = 0; i < palette.Length && i < firstPalette.Length; i++)
            {
                Color color = palette[i];
                firstPalette[i] = 0.299 * color.R + 0.587 * color.G + 0.114 * color.B - 128d;
                secondPalette[i] = -0.1687 * color.R - 0.3313 * color.G + 0.5 * color.B;
                thirdPalette[i] = 0.5 * color.R - 0.4187 * color.G - 0.0813 * color.B;
            }
            SetSubsampling(firstComponent, out firstHorizontalShift, out firstVerticalShift, out firstDivisor);
            SetSubsampling(secondComponent, out secondHorizontalShift, out secondVerticalShift, out secondDivisor);
            SetSubsampling(thirdComponent, out thirdHorizontalShift, out thirdVerticalShift, out thirdDivisor);
            if (bitsPerPixel == 1)
                return ReadIndexed1BitBlock;
            return ReadIndexed8BitBlock;
        }

        /// <summary>
        /// A component sampled at half the MCU's rate folds two pixel columns (rows) into one
        /// sample: shift 1; the divisor is the number of pixels that fall on one sample.
        /// </summary>
        private void SetSubsampling(JpegComponentInfo component, out byte horizontalShift, out byte verticalShift, out byte divisor)
        {
            horizontalShift = (byte)(verticalRefComponent.HorizontalSampling / component.HorizontalSampling - 1);
            verticalShift = (byte)(horizontalRefComponent.VerticalSampling / component.VerticalSampling - 1);
            divisor = (byte)((1 << horizontalShift) * (1 << verticalShift));
        }
    }
}
