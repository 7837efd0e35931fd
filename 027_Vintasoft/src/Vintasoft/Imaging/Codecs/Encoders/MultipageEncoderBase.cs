using System;
using System.IO;

using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging.Metadata;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// The base class for encoders that can save multiple images to the file.
    /// </summary>
    public abstract partial class MultipageEncoderBase : EncoderBase
    {

    #region Fields
        
        /// <summary>
        /// New instances create a new file unless a constructor or the CreateNewFile property turns
        /// this off, in which case data is appended at the end of the existing file.
        /// </summary>
        bool _createNewFile = true;

    #endregion



    #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipageEncoderBase"/> class.
        /// </summary>
        protected MultipageEncoderBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipageEncoderBase"/> class.
        /// </summary>
        /// <param name="createNewFile">A value indicating whether to create a new file
        /// (otherwise - append data at the end of the file).</param>
        protected MultipageEncoderBase(bool createNewFile)
        {
            // False means the encoder appends to the end of an existing file instead of replacing
            // it.
            _createNewFile = createNewFile;
        }

    #endregion



    #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether to create a new file.
        /// </summary>
        public bool CreateNewFile
        {
            get
            {
                return _createNewFile;
            }
            set
            {
                // Set this before calling SaveImages; a value changed during a save is not guarded
                // here.
                _createNewFile = value;
            }
        }

    #endregion



    #region Methods

        /// <summary>
        /// Saves the image to the destination.
        /// </summary>
        /// <param name="image">The image to save.</param>
        /// <param name="stream">Output stream that encoder uses to save the image.</param>
        /// <param name="imageSavingProgress">The event handler of image saving progress.</param>
        /// <exception cref="ArgumentNullException"><paramref name="image" /> is <b>null</b>-reference.-or-
        /// <paramref name="stream" /> is <b>null</b>-reference.</exception>
        public override bool SaveImage(VintasoftImage image, Stream stream, EventHandler<ProgressEventArgs> imageSavingProgress)
        {
            // The single image is wrapped in a temporary collection so that every save goes
            // through the one abstract multi-image SaveImages. The using block disposes the
            // collection after saving, whatever it does to the images it holds.
            using (ImageCollection imageInCollectionList = new ImageCollection())
            {
                imageInCollectionList.Add(image);
                // The result of the multi-image save is returned unchanged, so a single-image save
                // succeeds or fails exactly as a one-element collection would.
                return SaveImages(imageInCollectionList, stream, imageSavingProgress);
            }
        }

        /// <summary>
        /// Saves the image to the destination.
        /// </summary>
        /// <param name="image">The image to save.</param>
        /// <param name="stream">Output stream that encoder uses to save the image.</param>
        /// <param name="progressController">The progress controller.</param>
        /// <exception cref="ArgumentNullException"><paramref name="image" /> is <b>null</b>-reference.-or-
        /// <paramref name="stream" /> is <b>null</b>-reference.</exception>
        public override bool SaveImage(VintasoftImage image, Stream stream, IProgressController progressController)
        {
            // Same wrapping as the event-handler overload, but the progress controller is passed
            // through unchanged.
            using (ImageCollection imageInCollectionList = new ImageCollection())
            {
                imageInCollectionList.Add(image);
                return SaveImages(imageInCollectionList, stream, progressController);
            }
        }

        /// <summary>
        /// Saves the images to the file.
        /// </summary>
        /// <param name="images">The images to save.</param>
        /// <param name="stream">The output stream.</param>
        /// <exception cref="ArgumentNullException"><paramref name="images" /> is <b>null</b>-reference.-or-
        /// <paramref name="stream" /> is <b>null</b>-reference.</exception>
        public bool SaveImages(ImageCollection images, Stream stream)
        {
            // The cast picks the IProgressController overload; a bare null would be ambiguous
            // between the two three-argument overloads.
            return SaveImages(images, stream, (IProgressController)null);
        }

        /// <summary>
        /// Saves the images to the file.
        /// </summary>
        /// <param name="images">The images to save.</param>
        /// <param name="stream">The output stream.</param>
        /// <param name="progressDelegate">The progress delegate.</param>
        /// <seealso cref="ProgressEventArgs" />
        /// <exception cref="ArgumentNullException"><paramref name="images" /> is <b>null</b>-reference.-or-
        /// <paramref name="stream" /> is <b>null</b>-reference.</exception>
        public bool SaveImages(ImageCollection images, Stream stream, EventHandler<ProgressEventArgs> progressDelegate)
        {
            // A null delegate stays a null controller, so no progress adapter is created when
            // nobody listens.
            IProgressController progressController = null;
            if (progressDelegate != null)
                progressController = new SimpleProgressController(progressDelegate);

            return SaveImages(images, stream, progressController);
        }
        
        /// <summary>
        /// Saves the images to the file.
        /// </summary>
        /// <param name="images">The images to save.</param>
        /// <param name="stream">The output stream.</param>
        /// <param name="progressController">The progress controller.</param>
        /// <exception cref="ArgumentNullException"><paramref name="images" /> is <b>null</b>-reference.-or-
        /// <paramref name="stream" /> is <b>null</b>-reference.</exception>
        public abstract bool SaveImages(ImageCollection images, Stream stream, IProgressController progressController);

        /// <summary>
        /// Saves the image with its metadata to the stream, through <see cref="SaveImages(ImageCollection, Stream, IProgressController)"/>.
        /// </summary>
        protected override void SaveImageWithMetadataToStream(VintasoftImage image, MetadataNode metadataTree,
            Stream stream, IProgressController progressController)
        {
            using (ImageCollection imageInCollectionList = new ImageCollection())
            {
                imageInCollectionList.Add(image);
                SaveImages(imageInCollectionList, stream, progressController);
            }
        }

        /// <summary>
        /// Saves changed metadata of the image to its source: the pages are written again to the source stream.
        /// </summary>
        protected override void SaveMetadataChanges(VintasoftImage image, MetadataNode metadataTree, IProgressController progressController)
        {
            SaveImageWithMetadataToStream(image, metadataTree, image.SourceInfo.Stream, progressController);
        }

    #endregion



    #region Events

        /// <summary>
        /// Occurs when image is saving.
        /// </summary>
        public event EventHandler<ImageSavingEventArgs> ImageSaving;

        /// <summary>
        /// Occurs when image is saved.
        /// </summary>
        public event EventHandler<ImageEventArgs> ImageSaved;

        /// <summary>
        /// Occurs when all images are saved and the stream is closed.
        /// </summary>
        public event EventHandler<ImageEventArgs> ImageSavingFinished;

        /// <summary>
        /// Raises the <see cref="ImageSaving" /> event.
        /// </summary>
        /// <param name="e">A <see cref="ImageSavingEventArgs" /> that contains the event data.</param>
        protected override void OnImageSaving(ImageSavingEventArgs e)
        {
            // The base class handler runs first, so its handlers see the event before subscribers
            // of this class.
            base.OnImageSaving(e);

            // Raising the event only when it has subscribers avoids invoking a null delegate.
            if (ImageSaving != null)
                ImageSaving(this, e);
        }

        /// <summary>
        /// Raises the <see cref="ImageSaved" /> event.
        /// </summary>
        /// <param name="e">A <see cref="ImageEventArgs" /> that contains the event data.</param>
        protected override void OnImageSaved(ImageEventArgs e)
        {
            // Base handlers run before the ImageSaved subscribers of this class.
            base.OnImageSaved(e);

            if (ImageSaved != null)
                ImageSaved(this, e);
        }

        /// <summary>
        /// Raises the <see cref="ImageSavingFinished" /> event.
        /// </summary>
        /// <param name="e">A <see cref="ImageEventArgs" /> that contains the event data.</param>
        protected override void OnImageSavingFinished(ImageEventArgs e)
        {
            // Base handlers run before the ImageSavingFinished subscribers of this class.
            base.OnImageSavingFinished(e);

            if (ImageSavingFinished != null)
                ImageSavingFinished(this, e);
        }

        /// <summary>
        /// Removes the bad images from the image collection.
        /// </summary>
        /// <param name="images">The images.</param>
        protected void RemoveBadImages(ImageCollection images)
        {
            // Count is read again on every pass because items are removed inside the loop.
            for (int i = 0; i < images.Count; i++)
            {
                VintasoftImage image = images[i];
                // Null entries are left in place; only non-null images whose IsBad flag is set are
                // removed.
                if (image != null && image.IsBad)
                {
                    images.RemoveAt(i);
                    // Stepping back after RemoveAt keeps the element that shifted into slot i from
                    // being skipped. For example, if items 2 and 3 are both bad, item 3 moves to
                    // index 2 and is checked on the next pass.
                    i--;
                }
            }
        }

    #endregion

    }
}
