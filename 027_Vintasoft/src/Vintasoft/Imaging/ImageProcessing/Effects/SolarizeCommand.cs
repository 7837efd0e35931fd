/*
 * Solarizes the region of interest by inverting the colour channels of every pixel whose summed B,
 * G and R values fall below a threshold. The threshold comes from a nested GetThresholdCommand run
 * on the same image before any pixels are locked here. ProcessImageInPlace then locks the region
 * and picks ProcessImage8 or ProcessImage16 by pixel format and bytes per pixel. Each helper
 * reads, changes and writes back one row at a time, raising progress as it goes. When the helper
 * returns, the caller unlocks the pixels and closes the manipulator.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

using Vintasoft.Imaging.ImageProcessing.Info;

namespace Vintasoft.Imaging.ImageProcessing.Effects
{
    /// <summary>
    /// A solarize image processing command.
    /// </summary>
    /// <include file='IPDocs.xml' path='//class[@name="SolarizeCommand"]/doc/*'/>
    public class SolarizeCommand : ProcessingCommandWithRegion
    {

        #region Static fields

        /// <summary>
        /// Pixel formats, that are supported by this command.
        /// </summary>
        private static readonly ReadOnlyCollection<PixelFormat> _supportedPixelFormats;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes static members of the <see cref="SolarizeCommand"/> class.
        /// </summary>
        static SolarizeCommand()
        {
            // The list is built once for the type and exposed read-only, so every instance shares
            // the same five Bgr/Bgra formats.
            List<PixelFormat> pixelFormats = new List<PixelFormat>();
            pixelFormats.Add(PixelFormat.Bgr24);
            pixelFormats.Add(PixelFormat.Bgr32);
            pixelFormats.Add(PixelFormat.Bgr48);
            pixelFormats.Add(PixelFormat.Bgra32);
            pixelFormats.Add(PixelFormat.Bgra64);
            _supportedPixelFormats = pixelFormats.AsReadOnly();
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the image processing command.
        /// </summary>
        public override string Name
        {
            get
            {
                return "SolarizeCommand";
            }
        }

        /// <overloads>Gets a value indicating pixel formats supported by this command.</overloads>
        /// <include file='IPDocs.xml' path='//property[@name="SupportedPixelFormats"]/doc/*'/>
        /// <inheritdoc />
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return _supportedPixelFormats;
            }
        }

        #endregion



        #region Methods

        /// <overloads>Gets the output pixel format for the specific input pixel format.</overloads>
        /// <include file='IPDocs.xml' path='//method[@name="GetOutputPixelFormat"]/doc/*'/>
        /// <inheritdoc />
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // Output keeps the input format, because pixels are changed in place. Any unsupported
            // format maps to Undefined.
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;

            return PixelFormat.Undefined;
        }

        /// <overloads>Returns a copy of this object.</overloads>
        /// <include file='IPDocs.xml' path='//method[@name="Clone"]/doc/*'/>
        /// <inheritdoc />
        public override object Clone()
        {
            // A default instance is enough, since the command has no settings of its own; CopyTo
            // carries over the base state such as the region.
            SolarizeCommand newCommand = new SolarizeCommand();
            CopyTo(newCommand);
            return newCommand;
        }

        /// <summary>
        /// Processes the image in place.
        /// </summary>
        /// <param name="image">A source and destination image.</param>
        /// <returns>
        /// <b>True</b> if image is processed successfully;
        /// otherwise, <b>false</b>.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // Being nested, the threshold command runs in place on this same image. It finishes
            // before this command opens its own pixel manipulator.
            GetThresholdCommand getThreshold = new GetThresholdCommand();
            getThreshold.IsNested = true;
            getThreshold.ExecuteInPlace(image);
            int threshold = getThreshold.Threshold;

            PixelManipulator pixelManipulator = image.GetPixelManipulator();
            // Only the safe region is locked, so the helpers' row index 0 means the region's first
            // row, not the image's.
            pixelManipulator.LockPixels(GetSafeRegionOfInterest(image), BitmapLockMode.ReadWrite);

            int height = image.Height;
            int width = image.Width;

            // Formats outside these cases get no processing but still reach the unlock and close
            // below.
            switch (image.PixelFormat)
            {
                case PixelFormat.Bgr24:
                    ProcessImage8(pixelManipulator, width, height, 3, threshold);
                    break;
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                    ProcessImage8(pixelManipulator, width, height, 4, threshold);
                    break;
                case PixelFormat.Bgr48:
                    ProcessImage16(pixelManipulator, width, height, 3, threshold);
                    break;
                case PixelFormat.Bgra64:
                    ProcessImage16(pixelManipulator, width, height, 4, threshold);
                    break;
            }
            pixelManipulator.UnlockPixels();
            image.ClosePixelManipulator(true);
            // The helpers stop early when progress reporting is refused, and this result reflects
            // that cancellation.
            return !IsCanceled;
        }

        private void ProcessImage8(PixelManipulator pixelManipulator, int width, int height, int pixelSize, int threshold)
        {
            Rectangle region = GetSafeRegionOfInterest(width, height);
            int regionRowSize = pixelSize * region.Width;
            byte[] rowArray = new byte[regionRowSize];
            int pos = 0;
            float progressDelta = 100.0f / region.Height;
            int progress = 0;
            for (int i = 0; i < region.Height; i++)
            {
                // Progress is raised only when the whole percent changes. For a 200-row region the
                // delta is 0.5, so it fires every second row, and row 0 never fires.
                if ((int)(i * progressDelta) != progress)
                {
                    progress = (int)(i * progressDelta);
                    if (!RaiseProgress(progress, true))
                        return;
                }

                pixelManipulator.ReadRowData(i, rowArray, 0, regionRowSize);
                pos = 0;
                for (int j = 0; j < region.Width; j++)
                {
                    // The sum of three bytes ranges from 0 to 765. For threshold 300, pixel (50,
                    // 60, 70) sums to 180 and becomes (205, 195, 185).
                    if ((rowArray[pos] + rowArray[pos + 1] + rowArray[pos + 2]) < threshold)
                    {
                        rowArray[pos] = (byte)(255 - rowArray[pos]);
                        rowArray[pos + 1] = (byte)(255 - rowArray[pos + 1]);
                        rowArray[pos + 2] = (byte)(255 - rowArray[pos + 2]);
                    }
                    // Stepping by pixelSize skips the fourth byte of 32-bit formats, so alpha is
                    // never changed.
                    pos += pixelSize;
                }
                pixelManipulator.WriteRowData(i, rowArray, 0, regionRowSize);
            }
        }

        private void ProcessImage16(PixelManipulator pixelManipulator, int width, int height, int pixelSize, int threshold)
        {
            // Shifting left by 8 multiplies by 256, putting the threshold on the 16-bit channel
            // scale; for example, 300 becomes 76800.
            threshold <<= 8;

            Rectangle region = GetSafeRegionOfInterest(width, height);
            int realPixelSize = pixelSize * 2;
            int regionRowSize = realPixelSize * region.Width;
            int sumPixels, b, g, r;
            int stride = pixelManipulator.Stride;
            byte[] rowArray = new byte[stride];
            int pos = 0;
            float progressDelta = 100.0f / region.Height;
            int progress = 0;
            for (int i = 0; i < region.Height; i++)
            {
                if ((int)(i * progressDelta) != progress)
                {
                    progress = (int)(i * progressDelta);
                    if (!RaiseProgress(progress, true))
                        return;
                }

                // Only regionRowSize bytes of the stride-sized buffer are filled and used for each
                // row.
                pixelManipulator.ReadRowData(i, rowArray, 0, regionRowSize);
                pos = 0;
                for (int j = 0; j < region.Width; j++)
                {
                    // Each 16-bit channel is stored low byte first, so bytes 0x34, 0x12 give
                    // 0x1234.
                    b = rowArray[pos] | rowArray[pos + 1] << 8;
                    g = rowArray[pos + 2] | rowArray[pos + 3] << 8;
                    r = rowArray[pos + 4] | rowArray[pos + 5] << 8;

                    if ((b + g + r) < threshold)
                    {
                        // Inverting 0x1234 gives 0xEDCB. It is written back as low byte 0xCB, then
                        // high byte 0xED.
                        b = 0xffff - b;
                        rowArray[pos] = (byte)(b);
                        rowArray[pos + 1] = (byte)(b >> 8);
                        g = 0xffff - g;
                        rowArray[pos + 2] = (byte)(g);
                        rowArray[pos + 3] = (byte)(g >> 8);
                        r = 0xffff - r;
                        rowArray[pos + 4] = (byte)(r);
                        rowArray[pos + 5] = (byte)(r >> 8);
                    }

                    // Each pixel spans 6 or 8 bytes. The alpha word of Bgra64 is skipped the same
                    // way as in the 8-bit path.
                    pos += realPixelSize;
                }
                pixelManipulator.WriteRowData(i, rowArray, 0, regionRowSize);
            }
        }

        #endregion

    }
}
