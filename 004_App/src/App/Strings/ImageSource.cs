namespace App.Strings
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;

	/// <summary>
	/// Provides pixel gray scale values of the source barcode image.
	/// </summary>
	internal partial class ImageSource : IDisposable
	{
		/// <summary>
		/// Gray scale values array (1 pixel of the barcode image is 1 element).
		/// </summary>
		private short[] grayValues;

		/// <summary>
		/// A black-white value array (1 pixel of the barcode image is 1 bit).
		/// </summary>
		private byte[] bitValues;


		/// <summary>
		/// The width of the pixel value arrays (in pixels).
		/// </summary>
		private int valuesWidth;

		/// <summary>
		/// The height of the pixel value arrays (in pixels).
		/// </summary>
		private int valuesHeight;

		/// <summary>
		/// The length of one row of the pixel value arrays.
		/// </summary>
		private int valuesStride;
		
		private int[] histogram;
		private int histogramMode;
		private bool releaseImage;
		private Stream stream;
		private bool closeStream;
		private Bitmap bitmap;
		private int imageWidth;
		private int imageHeight;

        private System.Drawing.Rectangle bounds;

		/// <summary>
		/// Creates an instance of the <see cref="ImageSource"/> class.
		/// </summary>
		/// <param name="img">The source image.</param>
		/// <param name="rect">The region of the source image.</param>
		/// <param name="bReleaseImage">Whether the source image is disposed together with this object.</param>
        internal ImageSource(Image img, Rectangle rect, bool bReleaseImage)
        {
            // The cast throws if the image is not a Bitmap, for example a Metafile.
            bitmap = (Bitmap)img;

            // A zero resolution is replaced by the screen DPI, so later code that reads the
            // resolution never gets zero.
            if (bitmap.VerticalResolution == (float) 0 || bitmap.HorizontalResolution == (float) 0)
            {
                bitmap.SetResolution((float)ScreenDpi.GetHorizontalDpi(), (float)ScreenDpi.GetVerticalDpi());
            }

            releaseImage = bReleaseImage;

            imageWidth = bitmap.Width;
            imageHeight = bitmap.Height;

            SetBounds(rect);
        }

        /// <summary>
		/// Creates an instance of the <see cref="ImageSource"/> class.
		/// </summary>
		/// <param name="img">The source image.</param>
        /// <param name="rect">The region of the source image.</param>
        internal ImageSource(Image img, Rectangle rect) : this(img, rect, false)
        {
        }

		/// <summary>
		/// Creates an instance of the <see cref="ImageSource"/> class.
		/// </summary>
		/// <param name="name">The name of the source image file.</param>
		/// <param name="rect">The region of the source image.</param>
        internal ImageSource(string name, Rectangle rect)
        {
            // Files with this extension are rejected before any file is opened, so nothing needs
            // to be closed on that path.
            if (Path.GetExtension(name).ToUpper() == BlobTextReader.ReadTextAt15290Length8())
            {
                ThrowUnsupportedFormat();
            }
            // The file stream is owned by this object and is closed in Dispose, so the stream is
            // passed to Initialize with ownership.
            Stream vsr = new FileStream(name, FileMode.Open, FileAccess.Read);
            try
            {
                this.Initialize(vsr, rect, true);
            }
            catch
            {
                vsr.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Creates an instance of the <see cref="ImageSource"/> class.
		/// </summary>
		/// <param name="fs">The stream of the source image.</param>
		/// <param name="rect">The region of the source image.</param>
        internal ImageSource(Stream fs, Rectangle rect)
        {
            // A stream supplied by the caller is not closed by this object; the caller still owns
            // it.
            this.Initialize(fs, rect, false);
        }


		/// <summary>
		/// Gets the height of the barcode source image.
		/// </summary>
		/// <value>The height of the barcode source image (in pixels).</value>
		internal int Height
		{
			get
			{
				return imageHeight;
			}
		}


		/// <summary>
		/// Gets the vertical resolution of the barcode source image.
		/// </summary>
		/// <value>The vertical resolution of the barcode source image (in DPI).</value>
		internal double VerticalResolution
		{
			get
			{
				return bitmap.VerticalResolution;
			}
		}


		/// <summary>
		/// Creates an array with the values of the pixels of the source barcode image.
		/// </summary>
        internal void Load()
        {
            // Black-white images are kept as packed bits, one bit per pixel, and other images as
            // gray values; only the gray path also builds a histogram and its mode.
            if (IsBlackWhite)
            {
                GetPixels(ref bitValues, out valuesWidth, out valuesHeight, out valuesStride);
            }
            else
            {
                GetPixels(ref grayValues, out valuesWidth, out valuesHeight, out valuesStride, true, out histogram, out histogramMode);
            }
		}

        /// <summary>
		/// Releases the resources of this object.
		/// </summary>
		public void Dispose()
		{
			// The bitmap is disposed only when the caller handed over ownership; the reference is
			// cleared in either case.
			if (releaseImage)
			{
				bitmap.Dispose();
			}
			bitmap = null;
			// Only a stream opened by this object is closed.
			if (stream != null && closeStream)
			{
				stream.Close();
				stream.Dispose();
				stream = null;
			}
			grayValues = null;
			bitValues = null;
			histogram = null;
		}

		private void ThrowUnsupportedFormat()
        {
            throw new ArgumentException(BlobTextReader.ReadTextAt11262Length168());
        }
	}
}
