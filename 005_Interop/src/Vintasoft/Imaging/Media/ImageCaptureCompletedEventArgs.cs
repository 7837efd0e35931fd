namespace Vintasoft.Imaging.Media
{
    #region Using directives

    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;

    #endregion

    /// <summary>
    /// Provides data for the <see cref="ImageCaptureSource.CaptureCompleted"/> event: a captured image.
    /// </summary>
    public class ImageCaptureCompletedEventArgs : EventArgs
    {

        #region Fields

        /// <summary>
        /// The pixels as the device delivered them: 24-bit RGB (blue first), rows padded to 4 bytes,
        /// bottom-up for a positive height.
        /// </summary>
        readonly byte[] _buffer;

        readonly ImageCaptureFormat _format;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageCaptureCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="buffer">The pixels of the image.</param>
        /// <param name="format">The format of the image.</param>
        internal ImageCaptureCompletedEventArgs(byte[] buffer, ImageCaptureFormat format)
        {
            _buffer = buffer;
            _format = format;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the format of the captured image.
        /// </summary>
        public ImageCaptureFormat Format
        {
            get
            {
                return _format;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the captured image as a new 24-bit bitmap.
        /// </summary>
        public Bitmap GetImage()
        {
            int width = _format.Width;
            int height = Math.Abs(_format.Height);
            int stride = (width * 3 + 3) & ~3;

            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            try
            {
                for (int y = 0; y < height; y++)
                {
                    // a positive height stores the bottom row first
                    int sourceRow = _format.Height > 0 ? height - 1 - y : y;
                    Marshal.Copy(_buffer, sourceRow * stride, new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), width * 3);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            return bitmap;
        }

        #endregion

    }
}
