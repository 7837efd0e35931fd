using System;
using System.IO;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// The saving steps that the multipage encoders of other assemblies call: the image and
    /// image collection events, the image lock and the switch of the image sources.
    /// </summary>
    public abstract partial class MultipageEncoderBase
    {
        /// <summary>
        /// Occurs when the saving of an image collection starts.
        /// </summary>
        public event EventHandler<ImageCollectionSavingEventArgs> ImageCollectionSaving;

        /// <summary>
        /// Occurs when the saving of an image collection progresses.
        /// </summary>
        public event EventHandler<ImageCollectionSavingProgressEventArgs> ImageCollectionSavingProgress;

        /// <summary>
        /// Occurs when an image collection has been saved.
        /// </summary>
        public event EventHandler<ImageCollectionSavedEventArgs> ImageCollectionSaved;

        protected void RaiseImageSavingEvent(VintasoftImage image, out bool cancel, out bool suppress)
        {
            ImageSavingEventArgs args = new ImageSavingEventArgs(image);
            OnImageSaving(args);
            cancel = args.Cancel;
            suppress = args.Suppress;
        }

        protected void RaiseImageSavingFinishedEvent(VintasoftImage image)
        {
            OnImageSavingFinished(new ImageEventArgs(image));
        }

        protected void RaiseImageSavedEvent(VintasoftImage image)
        {
            OnImageSaved(new ImageEventArgs(image));
        }

        /// <summary>
        /// Locks the image for this thread while it is saved; returns false when another thread holds it.
        /// </summary>
        protected bool LockImageBeforeSaving(VintasoftImage image)
        {
            return System.Threading.Monitor.TryEnter(image);
        }

        protected void UnlockImageAfterSaving(VintasoftImage image)
        {
            System.Threading.Monitor.Exit(image);
        }

        /// <summary>
        /// Makes the image read from the stream it was saved to, as its first page.
        /// </summary>
        protected void UpdateSource(VintasoftImage image, Stream stream)
        {
            using (ImageCollection images = new ImageCollection())
            {
                images.Add(image);
                ChangeSources(images, stream);
                images.Clear();
            }
        }

        /// <summary>
        /// Makes the images read from the stream they were saved to.
        /// </summary>
        protected void UpdateSources(ImageCollection images, Stream stream)
        {
            ChangeSources(images, stream);
        }

        protected virtual void OnImageCollectionSaving(ImageCollectionSavingEventArgs e)
        {
            if (ImageCollectionSaving != null)
                ImageCollectionSaving(this, e);
        }

        protected virtual void OnImageCollectionProgress(ImageCollectionSavingProgressEventArgs e)
        {
            if (ImageCollectionSavingProgress != null)
                ImageCollectionSavingProgress(this, e);
        }

        protected virtual void OnImageCollectionSaved(ImageCollectionSavedEventArgs e)
        {
            if (ImageCollectionSaved != null)
                ImageCollectionSaved(this, e);
        }
    }
}
