/*
 * DIB page for one icon image. Its stored bitmap height covers two stacked parts: the colour
 * pixels followed by a one-bit mask. Height therefore reports half the stored height.
 * ReadAndMaskImage seeks past the colour data and copies the mask rows into a new black-and-white
 * image. Both constructors turn on the alpha channel for 32-bit images.
 */
namespace ColorConversion
{
    internal class IconImagePage : Vintasoft.Imaging.Codecs.ImageFiles.Dib.DibPage
    {
        internal IconImagePage(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source) : base(source)
        {
            UseAlphaChannelIn32bppImages = true;
        }

        /// <summary>
        /// Passes twice the image height as the stored height, so that Height, which halves it,
        /// reports the real image height. For example, a 32-pixel-high image is stored as 64 and
        /// reported as 32.
        /// </summary>
        internal IconImagePage(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, Vintasoft.Imaging.VintasoftImage image) : base(source, image, (image.Height * 2), false)
        {
            UseAlphaChannelIn32bppImages = true;
        }
        
        public override int Height
        {
            get {
                // Integer division, so an odd stored height such as 65 reports 32.
                return (base.Height / 2);
            }
        }

        internal Vintasoft.Imaging.VintasoftImage ReadAndMaskImage()
        {
            int width = Width;
            int height = Height;
            // The mask has the same width and reported height as the colour image. Its pixel
            // format is one bit per pixel, matching the stride used for each row read.
            Vintasoft.Imaging.VintasoftImage mask = new Vintasoft.Imaging.VintasoftImage(width, height, Vintasoft.Imaging.PixelFormat.BlackWhite);
            int stride = Vintasoft.Imaging.VintasoftBitmap.GetStride(mask.PixelFormat, mask.Width);
            byte[] row = new byte[stride];
            Vintasoft.Imaging.PixelManipulator manipulator = mask.OpenPixelManipulator();
            manipulator.LockPixelsForSerialAccess(new System.Drawing.Rectangle(0, 0, width, height), Vintasoft.Imaging.BitmapLockMode.Write, Vintasoft.Imaging.PixelFormat.BlackWhite, row, true);
            // The mask begins right after the colour pixel data. This seek moves the shared source
            // position, so any later read from this page must reposition first.
            Source.Position = GetImageDataOffset() + GetImageDataSize();
            // Each pass reads one stride-length mask row into the buffer locked for serial access,
            // then hands it to the manipulator. The read must come before WriteRowAndMoveToNext,
            // or a stale row would be written.
            for (int y = 0; y < height; y++)
            {
                Source.ReadBytes(row);
                manipulator.WriteRowAndMoveToNext();
            }
            // The pixels are unlocked before the manipulator is closed, and the finished mask is
            // returned to the caller, who owns it.
            manipulator.UnlockPixels();
            mask.ClosePixelManipulator(true);
            return mask;
        }
    }
}
