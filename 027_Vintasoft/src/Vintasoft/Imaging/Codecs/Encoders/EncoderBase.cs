using System;
using System.IO;

using ColorConversion;

using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Represents a base class for image encoders.
    /// </summary>
    public abstract partial class EncoderBase : IDisposable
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



        #region Encoding

        /// <summary>
        /// Gets the name of the encoder.
        /// </summary>
        public abstract string Name
        {
            get;
        }

        /// <summary>
        /// Gets the annotations format that the encoder can save.
        /// </summary>
        public virtual AnnotationsFormat SupportedAnnotationsFormat
        {
            get
            {
                return AnnotationsFormat.None;
            }
        }

        /// <summary>
        /// Gets or sets the annotations format that the encoder saves.
        /// </summary>
        public virtual AnnotationsFormat AnnotationsFormat
        {
            get
            {
                return AnnotationsFormat.None;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        bool saveAndSwitchSource;

        /// <summary>
        /// Gets or sets a value indicating whether the saved file becomes the source of the saved images.
        /// </summary>
        public bool SaveAndSwitchSource
        {
            get
            {
                return saveAndSwitchSource;
            }
            set
            {
                saveAndSwitchSource = value;
            }
        }

        /// <summary>
        /// Returns the information about the image that the encoder writes for specified image.
        /// </summary>
        public virtual ImageInfo GetEncodedImageInfo(VintasoftImage image)
        {
            return new ImageInfo(image.Width, image.Height, image.PixelFormat, image.Palette, image.Resolution);
        }

        /// <summary>
        /// Saves the image to the stream.
        /// </summary>
        public bool SaveImage(VintasoftImage image, Stream stream)
        {
            return SaveImage(image, stream, (IProgressController)null);
        }

        /// <summary>
        /// Saves the image to the stream.
        /// </summary>
        public virtual bool SaveImage(VintasoftImage image, Stream stream, EventHandler<ProgressEventArgs> imageSavingProgress)
        {
            IProgressController progressController = null;
            if (imageSavingProgress != null)
                progressController = new SimpleProgressController(imageSavingProgress);
            return SaveImage(image, stream, progressController);
        }

        /// <summary>
        /// Saves the image to the stream: raises the saving events, builds the metadata of the
        /// page and writes the image with it.
        /// </summary>
        public virtual bool SaveImage(VintasoftImage image, Stream stream, IProgressController progressController)
        {
            CheckImage(image);
            if (stream == null)
                throw new ArgumentNullException();

            ImageSavingEventArgs savingArgs = new ImageSavingEventArgs(image);
            OnImageSaving(savingArgs);
            if (savingArgs.Cancel)
                return false;
            try
            {
                PageMetadata metadataTree = GetPageMetadata(stream, image);
                SaveImageWithMetadataToStream(image, metadataTree, stream, progressController);
                OnImageSaved(new ImageEventArgs(image));
            }
            finally
            {
                OnImageSavingFinished(new ImageEventArgs(image));
            }
            return true;
        }

        /// <summary>
        /// Creates the metadata of a page that the encoder writes.
        /// </summary>
        protected virtual PageMetadata CreatePageVirtualMetadata()
        {
            return null;
        }

        /// <summary>
        /// Returns the metadata that is saved with the image.
        /// </summary>
        protected virtual PageMetadata GetPageMetadata(Stream encodeStream, VintasoftImage image)
        {
            PageMetadata metadata = CreatePageVirtualMetadata();
            if (metadata != null)
                image.Metadata.SaveTo(metadata, this);
            return metadata;
        }

        /// <summary>
        /// Saves the image with its metadata to the stream.
        /// </summary>
        protected abstract void SaveImageWithMetadataToStream(VintasoftImage image, MetadataNode metadataTree,
            Stream stream, IProgressController progressController);

        /// <summary>
        /// Saves changed metadata of the image to its source.
        /// </summary>
        protected abstract void SaveMetadataChanges(VintasoftImage image, MetadataNode metadataTree, IProgressController progressController);

        /// <summary>
        /// Raises the image saving event of the image.
        /// </summary>
        protected virtual void OnImageSaving(ImageSavingEventArgs e)
        {
            e.Image.RaiseSaving(e);
        }

        /// <summary>
        /// Raises the image saved event of the image.
        /// </summary>
        protected virtual void OnImageSaved(ImageEventArgs e)
        {
            e.Image.RaiseSaved(e);
        }

        /// <summary>
        /// Raises the image saving finished event of the image.
        /// </summary>
        protected virtual void OnImageSavingFinished(ImageEventArgs e)
        {
            e.Image.RaiseSavingFinished(e);
        }

        #endregion

    }
}
