using System;
using System.Drawing;

namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// The thumbnail of a <see cref="VintasoftImage"/>: keeps the last rendered thumbnail image and its size, drops it
    /// when the source image changes.
    /// </summary>
    public class Thumbnail : IDisposable
    {
        VintasoftImage source;
        VintasoftImage cachedImage;
        Size cachedSize;
        bool isDisposed;
        string toolTip = string.Empty;

        internal Thumbnail(VintasoftImage source)
        {
            this.source = source;
            source.Changed += new EventHandler<ImageChangedEventArgs>(Source_Changed);
        }

        /// <summary>
        /// Gets the image of the thumbnail.
        /// </summary>
        public VintasoftImage Source
        {
            get { return source; }
        }

        /// <summary>
        /// Gets or sets the tooltip text of the thumbnail.
        /// </summary>
        public string ToolTip
        {
            get { return toolTip; }
            set { toolTip = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the thumbnail (or its image) is disposed.
        /// </summary>
        public bool IsDisposed
        {
            get { return isDisposed || source.IsDisposed; }
        }

        /// <summary>
        /// Returns whether a thumbnail image of the specified size is rendered.
        /// </summary>
        public bool IsThumbnailImageCached(int width, int height)
        {
            lock (this)
                return cachedImage != null && cachedSize.Width == width && cachedSize.Height == height;
        }

        /// <summary>
        /// Returns a copy of the rendered thumbnail image of the specified size (the caller disposes it), or null
        /// when no thumbnail of that size is rendered.
        /// </summary>
        public VintasoftImage GetCachedThumbnailImage(int width, int height)
        {
            lock (this)
            {
                if (!IsThumbnailImageCached(width, height))
                    return null;
                return (VintasoftImage)cachedImage.Clone();
            }
        }

        /// <summary>
        /// Renders the thumbnail image of the specified size from the source image and keeps it.
        /// </summary>
        internal void Render(int width, int height)
        {
            // The thumbnail is kept as a copy in plain memory; the rendered image (over a GDI+ bitmap) is released
            // at once.
            VintasoftImage image;
            lock (source)
                using (VintasoftImage rendered = source.GetThumbnail(new Size(width, height)))
                    image = (VintasoftImage)rendered.Clone();
            lock (this)
            {
                if (cachedImage != null)
                    cachedImage.Dispose();
                cachedImage = image;
                cachedSize = new Size(width, height);
            }
        }

        /// <summary>
        /// Releases the rendered thumbnail image.
        /// </summary>
        public void Dispose()
        {
            if (isDisposed)
                return;
            if (Disposing != null)
                Disposing(this, EventArgs.Empty);
            source.Changed -= new EventHandler<ImageChangedEventArgs>(Source_Changed);
            lock (this)
            {
                isDisposed = true;
                if (cachedImage != null)
                    cachedImage.Dispose();
                cachedImage = null;
            }
        }

        /// <summary>
        /// Drops the rendered thumbnail image when the source image is changed.
        /// </summary>
        void Source_Changed(object sender, ImageChangedEventArgs e)
        {
            lock (this)
            {
                if (cachedImage != null)
                    cachedImage.Dispose();
                cachedImage = null;
            }
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when the thumbnail is changed because its image is changed.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Occurs when the thumbnail is disposing.
        /// </summary>
        public event EventHandler Disposing;
    }
}
