using System;
using System.Drawing;
using System.IO;

namespace Vintasoft.Imaging.Decoders
{
    /// <summary>
    /// Represents a base class for image decoders.
    /// </summary>
    public abstract class DecoderBase : IDisposable
    {
        #region Fields

        /// <summary>
        /// The type of the image source.
        /// </summary>
        internal ImageSourceType imageSourceType;

        /// <summary>
        /// The filename of the image source.
        /// </summary>
        internal string imageSourceFilename;

        /// <summary>
        /// The stream with image source.
        /// </summary>
        internal Stream imageSourceStream;

        /// <summary>
        /// The image source.
        /// </summary>
        internal Image imageSource;

        /// <summary>
        /// The number of selected image frame.
        /// </summary>
        internal int selectedImageFrameNumber;

        /// <summary>
        /// The count of image frames in the image file.
        /// </summary>
        internal int imageFramesCount = 1;

        internal bool imageHeaderRead;

        /// <summary>
        /// A value indicating whether the object is disposed.
        /// </summary>
        internal bool disposed;

        /// <summary>
        /// The width in pixels of the image.
        /// </summary>
        internal int imageWidth;

        /// <summary>
        /// The height in pixels of the image.
        /// </summary>
        internal int imageHeight;

        /// <summary>
        /// The pixel format of the image.
        /// </summary>
        internal int imagePixelFormat;

        /// <summary>
        /// The horizontal resolution, in dots per inch, of the image.
        /// </summary>
        internal float imageHorizontalResolution;

        /// <summary>
        /// The vertical resolution, in dots per inch, of the image.
        /// </summary>
        internal float imageVerticalResolution;

        #endregion


        #region Properties

        /// <summary>
        /// Gets the count of image frames in the image file.
        /// </summary>
        internal virtual int FramesCount
        {
            get
            {
                return imageFramesCount;
            }
        }

        /// <summary>
        /// Gets or sets the number of selected image frame.
        /// </summary>
        internal virtual int SelectedFrameNumber
        {
            get
            {
                return selectedImageFrameNumber;
            }
            set
            {
                // Clamps rather than throws: with 3 frames, -1 becomes 0 and 5 becomes 2.
                if (value < 0)
                    value = 0;
                if (value >= imageFramesCount)
                    value = imageFramesCount - 1;
                selectedImageFrameNumber = value;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.Drawing.Image"/> object.
        /// </summary>
        internal virtual System.Drawing.Image Image
        {
            // File and Stream sources produce a new Image on every call, but an Image source
            // returns the stored instance itself, so disposing the result also disposes the
            // decoder's source.
            get
            {
                switch (imageSourceType)
                {
                    case ImageSourceType.File:
                        return System.Drawing.Image.FromFile(imageSourceFilename);

                    case ImageSourceType.Stream:
                        // Bitmap reads from the stream's current position, so this relies on
                        // ReadImageHeader having set the position back to 0.
                        return new Bitmap(imageSourceStream);

                    case ImageSourceType.Image:
                        return imageSource;
                }

                // Any other source type value yields null rather than an exception.
                return null;
            }
        }

        /// <summary>
        /// Returns a byte array that contains encoded image.
        /// </summary>
        internal virtual byte[] EncodedImage
        {
            get
            {
                // The base class holds no encoded bytes and always returns null; the property is
                // virtual so a derived decoder can supply them.
                return null;
            }
        }



        /// <summary>
        /// Gets the width in pixels of the image.
        /// </summary>
        internal int Width
        {
            get
            {
                return imageWidth;
            }
        }

        /// <summary>
        /// Gets the height in pixels of the image.
        /// </summary>
        internal int Height
        {
            get
            {
                return imageHeight;
            }
        }

        /// <summary>
        /// Gets the pixel format of the image.
        /// </summary>
        internal int PixelFormat
        {
            get
            {
                return imagePixelFormat;
            }
        }

        /// <summary>
        /// Gets the horizontal resolution, in dots per inch, of the image.
        /// </summary>
        internal float HorizontalResolution
        {
            get
            {
                return imageHorizontalResolution;
            }
        }

        /// <summary>
        /// Gets the vertical resolution, in dots per inch, of the image.
        /// </summary>
        internal float VerticalResolution
        {
            get
            {
                return imageVerticalResolution;
            }
        }
        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DecoderBase"/> class.
        /// </summary>
        protected DecoderBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DecoderBase"/> class.
        /// </summary>
        internal DecoderBase(string filename)
        {
            // The source is only stored here; nothing is opened or checked until ReadImageHeader
            // or Image is used.
            imageSourceFilename = filename;
            imageSourceType = ImageSourceType.File;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DecoderBase"/> class.
        /// </summary>
        internal DecoderBase(Stream stream)
        {
            imageSourceStream = stream;
            imageSourceType = ImageSourceType.Stream;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DecoderBase"/> class.
        /// </summary>
        internal DecoderBase(Image image)
        {
            imageSource = image;
            imageSourceType = ImageSourceType.Image;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Fills the size, pixel format and resolution fields from the source; these fields stay 0
        /// until this has run.
        /// </summary>
        internal virtual void ReadImageHeader()
        {
            if (imageSourceType == ImageSourceType.Image)
            {
                // A null image leaves every header field at 0.
                if (imageSource != null)
                {
                    this.imageWidth = imageSource.Width;
                    this.imageHeight = imageSource.Height;
                    // The format is stored as the translated int code, not as the GDI+ PixelFormat
                    // value.
                    this.imagePixelFormat = Vintasoft.Imaging.Utils.PixelFormatTranslator.FromGdiPlusToDicom(imageSource.PixelFormat);
                    this.imageHorizontalResolution = imageSource.HorizontalResolution;
                    this.imageVerticalResolution = imageSource.VerticalResolution;
                }
            }
            else
            {
                // Setting Position needs a seekable stream; on a non-seekable one it throws
                // NotSupportedException.
                if (imageSourceType == ImageSourceType.Stream)
                    imageSourceStream.Position = 0;
                // The bitmap is disposed as soon as the header values are copied, so only those
                // values outlive this block.
                using (Bitmap bitmap = imageSourceType == ImageSourceType.File ? new Bitmap(imageSourceFilename) : new Bitmap(imageSourceStream))
                {
                    this.imageWidth = bitmap.Width;
                    this.imageHeight = bitmap.Height;
                    this.imagePixelFormat = Vintasoft.Imaging.Utils.PixelFormatTranslator.FromGdiPlusToDicom(bitmap.PixelFormat);
                    this.imageHorizontalResolution = bitmap.HorizontalResolution;
                    this.imageVerticalResolution = bitmap.VerticalResolution;
                }
                // Rewinding again lets a later Image call decode from the start of the stream.
                if (imageSourceType == ImageSourceType.Stream)
                    imageSourceStream.Position = 0;
            }
        }

        #endregion



        #region IDisposable

        /// <summary>
        /// Releases unmanaged resources.
        /// </summary>
        ~DecoderBase()
        {
            // False keeps finalization away from managed objects that may already be finalized.
            Dispose(false);
        }

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer would have nothing left to do, so it is
            // skipped.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources used by this object and
        /// optionally - releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// Indicates whether this method is called by the consumer.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops. The base releases nothing itself and
            // never closes the stream or image it was given, so the caller keeps ownership of
            // them.
            if (!disposed)
            {
                disposed = true;
            }
        }

        #endregion

    }
}
