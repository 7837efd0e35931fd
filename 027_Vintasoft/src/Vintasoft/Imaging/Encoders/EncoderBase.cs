using System;
using System.IO;

using Vintasoft.Imaging.Resources;

namespace Vintasoft.Imaging.Encoders
{
    /// <summary>
    /// Represents a base class for image encoders.
    /// </summary>
    public abstract class EncoderBase : IDisposable
    {

        #region Fields

        /// <summary>
        /// The type of the image source.
        /// </summary>
        private ImageSourceType imageSourceType;

        /// <summary>
        /// The filename of the image source.
        /// </summary>
        private string imageSourceFilename = string.Empty;

        /// <summary>
        /// The stream with image source.
        /// </summary>
        private Stream imageSourceStream;

        /// <summary>
        /// A value indicating whether the object is disposed.
        /// </summary>
        private bool disposed;

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the type of image file destination.
        /// </summary>
        internal ImageSourceType ImageSourceType
        {
            get
            {
                return this.imageSourceType;
            }
            set
            {
                this.imageSourceType = value;
            }
        }

        /// <summary>
        /// Gets or sets the filename of image file destination.
        /// </summary>
        internal string ImageSourceFilename
        {
            get
            {
                return imageSourceFilename;
            }
            // Unlike the constructor, this setter does no null check, and the previous stream is
            // kept.
            set
            {
                this.imageSourceType = ImageSourceType.File;
                imageSourceFilename = value;
            }
        }

        /// <summary>
        /// Gets or sets the image file destination.
        /// </summary>
        internal Stream ImageSourceStream
        {
            get
            {
                return this.imageSourceStream;
            }
            // Switches the destination type to Stream without checking for null and without
            // clearing the stored filename.
            set
            {
                this.imageSourceType = ImageSourceType.Stream;
                this.imageSourceStream = value;
            }
        }

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EncoderBase"/> class.
        /// </summary>
        protected EncoderBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EncoderBase"/> class.
        /// </summary>
        internal EncoderBase(string filename)
        {
            this.imageSourceFilename = filename;
            this.imageSourceType = ImageSourceType.File;

            // Validation runs after both fields are set because SetImageSource picks its check
            // from imageSourceType.
            SetImageSource();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EncoderBase"/> class.
        /// </summary>
        internal EncoderBase(Stream stream)
        {
            this.imageSourceStream = stream;
            this.imageSourceType = ImageSourceType.Stream;

            SetImageSource();
        }

        #endregion



        #region Methods

        /// <summary>
        /// Checks correctness of image.
        /// </summary>
        internal static void CheckImage(VintasoftImage image)
        {
            // A null image is reported as ArgumentException, not ArgumentNullException.
            if (image == null)
                throw new ArgumentException(PublicException.GetImageIsNull());
        }

        /// <summary>
        /// Sets the image source.
        /// </summary>
        private void SetImageSource()
        {
            switch (imageSourceType)
            {
                case ImageSourceType.File:
                    // Only null is rejected; an empty filename passes. The field starts as
                    // string.Empty, so the protected constructor never leaves it null.
                    if (imageSourceFilename == null)
                        throw new ArgumentException(PublicException.GetImageSourceFilenameIsNull());
                    break;
                case ImageSourceType.Stream:
                    if (imageSourceStream == null)
                        throw new ArgumentException(PublicException.GetImageSourceStreamIsNull());
                    break;
                // An Image destination has no separate field, so there is nothing to check.
                case ImageSourceType.Image:
                    break;
            }
        }

        #endregion



        #region IDisposable

        /// <summary>
        /// Releases unmanaged resources.
        /// </summary>
        ~EncoderBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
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
            // The guard makes repeated calls harmless, and the base holds nothing to release, so
            // the destination stream stays open.
            if (!disposed)
            {
                disposed = true;
            }
        }

        #endregion



        #region Abstract methods

        internal abstract bool Encode(System.Drawing.Image image);

        internal abstract bool Encode(VintasoftImage image);

        #endregion

    }
}
