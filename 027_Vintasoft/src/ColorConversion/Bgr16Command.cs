using System;
using System.ComponentModel;
using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    /// <summary>
    /// Converts image data to a 16-bit RGB format (Bgr555 or Bgr565).
    /// </summary>
    internal class Bgr16Command : ProcessingCommandBase
    {
        #region Fields

        /// <summary>
        /// Target format. Only Bgr565 selects the 5-6-5 packing below; any other value is packed as
        /// 5-5-5.
        /// </summary>
        PixelFormat pixelFormat;

        #endregion



        #region Constructors

        internal Bgr16Command(PixelFormat pixelFormat)
        {
            this.pixelFormat = pixelFormat;
        }

        #endregion



        #region Properties

        [Browsable(false)]
        public override string Name
        {
            get
            {
                return StringTable.GetConvertCommandName();
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Input formats this command does not support give Undefined rather than the target
        /// format.
        /// </summary>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return pixelFormat;

            return PixelFormat.Undefined;
        }

        public override object Clone()
        {
            // The clone gets the same target format; CopyTo carries over the base command
            // settings.
            Bgr16Command processingCommand = new Bgr16Command(pixelFormat);
            CopyTo(processingCommand);
            return processingCommand;
        }

        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // image already has the result pixel format
            if (image.PixelFormat == pixelFormat)
                return false;

            int width = image.Width;
            int height = image.Height;

            // the rows are read as Bgr24, so other formats are converted to Bgr24 first
            VintasoftImage bgrImage = image;
            // The conversion gives a separate image. It is disposed once the rows are read, and
            // the input stays as it is until SetImage.
            if (image.PixelFormat != PixelFormat.Bgr24)
                bgrImage = new ConvertToBgr24Command().Execute(image);

            VintasoftImage outImage = new VintasoftImage(width, height, pixelFormat);
            outImage.Resolution = image.Resolution;

            Rectangle rect = new Rectangle(0, 0, width, height);
            PixelManipulator srcM = bgrImage.GetPixelManipulator();
            srcM.LockPixelsForSerialAccess(rect, BitmapLockMode.Read, PixelFormat.Bgr24);
            byte[] srcPixels = srcM.SerialBuffer;

            PixelManipulator destM = outImage.GetPixelManipulator();
            destM.LockPixelsForSerialAccess(rect, BitmapLockMode.Write, pixelFormat);
            byte[] destPixels = destM.SerialBuffer;

            // Example for r=255, g=128, b=64: in 565 this is (31<<11)|(32<<5)|8 = 0xFC08, and in
            // 555 it is (31<<10)|(16<<5)|8 = 0x7E08.
            bool is565 = pixelFormat == PixelFormat.Bgr565;
            for (int y = 0; y < height; y++)
            {
                srcM.ReadRowAndMoveToNext();
                // The buffers hold one row, so i (3 bytes per pixel) and k (2 bytes per pixel)
                // start again at 0 on every row.
                for (int x = 0, i = 0, k = 0; x < width; x++, i += 3, k += 2)
                {
                    int b = srcPixels[i];
                    int g = srcPixels[i + 1];
                    int r = srcPixels[i + 2];
                    int value;
                    if (is565)
                        value = ((r >> 3) << 11) | ((g >> 2) << 5) | (b >> 3);
                    else
                        value = ((r >> 3) << 10) | ((g >> 3) << 5) | (b >> 3);
                    // The low byte is stored first.
                    destPixels[k] = (byte)value;
                    destPixels[k + 1] = (byte)(value >> 8);
                }
                destM.WriteRowAndMoveToNext();
            }

            destM.UnlockPixels();
            outImage.ClosePixelManipulator(true);
            srcM.UnlockPixels();
            bgrImage.ClosePixelManipulator(false);

            // Only the temporary Bgr24 copy is disposed. The input image gets the new pixels
            // through SetImage.
            if (bgrImage != image)
                bgrImage.Dispose();

            image.SetImage(outImage);
            return true;
        }

        #endregion
    }
}
