using System;
using System.Drawing;

namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// Data of the thumbnail events of the <see cref="ThumbnailViewer"/>.
    /// </summary>
    public class ThumbnailEventArgs : EventArgs
    {
        Thumbnail thumbnail;

        public ThumbnailEventArgs(Thumbnail thumbnail)
        {
            this.thumbnail = thumbnail;
        }

        /// <summary>
        /// Gets the thumbnail.
        /// </summary>
        public Thumbnail Thumbnail
        {
            get { return thumbnail; }
        }
    }

    /// <summary>
    /// Data of the ThumbnailLoaded event: the thumbnail and the size it is rendered at.
    /// </summary>
    public class ThumbnailLoadedEventArgs : ThumbnailEventArgs
    {
        int width;
        int height;

        public ThumbnailLoadedEventArgs(Thumbnail thumbnail, int width, int height)
            : base(thumbnail)
        {
            this.width = width;
            this.height = height;
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }
    }

    /// <summary>
    /// Data of the ThumbnailLoadingException event: the thumbnail and the error of its rendering.
    /// </summary>
    public class ThumbnailLoadingExceptionEventArgs : ThumbnailEventArgs
    {
        Exception exception;

        public ThumbnailLoadingExceptionEventArgs(Thumbnail thumbnail, Exception exception)
            : base(thumbnail)
        {
            this.exception = exception;
        }

        public Exception Exception
        {
            get { return exception; }
        }
    }

    /// <summary>
    /// Data of the ThumbnailAppearanceSelected event; a handler may replace the appearance of the thumbnail.
    /// </summary>
    public class ThumbnailAppearanceSelectedEventArgs : ThumbnailEventArgs
    {
        ThumbnailAppearance thumbnailAppearance;

        public ThumbnailAppearanceSelectedEventArgs(Thumbnail thumbnail, ThumbnailAppearance thumbnailAppearance)
            : base(thumbnail)
        {
            this.thumbnailAppearance = thumbnailAppearance;
        }

        public ThumbnailAppearance ThumbnailAppearance
        {
            get { return thumbnailAppearance; }
            set { thumbnailAppearance = value; }
        }
    }

    /// <summary>
    /// Data of the ThumbnailPainting and ThumbnailPainted events.
    /// </summary>
    public class ThumbnailPaintEventArgs : ThumbnailEventArgs
    {
        Rectangle thumbnailRect;
        RectangleF canvasRect;
        RectangleF destRect;
        int index;
        VintasoftImage thumbnailImage;
        Graphics graphics;
        bool handled;

        public ThumbnailPaintEventArgs(Thumbnail thumbnail, Rectangle thumbnailRect, RectangleF canvasRect, RectangleF destRect,
            int index, VintasoftImage thumbnailImage, Graphics graphics)
            : base(thumbnail)
        {
            this.thumbnailRect = thumbnailRect;
            this.canvasRect = canvasRect;
            this.destRect = destRect;
            this.index = index;
            this.thumbnailImage = thumbnailImage;
            this.graphics = graphics;
        }

        /// <summary>
        /// Gets the rectangle of the thumbnail in the viewer.
        /// </summary>
        public Rectangle ThumbnailRect
        {
            get { return thumbnailRect; }
        }

        /// <summary>
        /// Gets the rectangle of the canvas the thumbnail is drawn on.
        /// </summary>
        public RectangleF CanvasRect
        {
            get { return canvasRect; }
        }

        /// <summary>
        /// Gets the rectangle of the thumbnail image on the canvas.
        /// </summary>
        public RectangleF DestRect
        {
            get { return destRect; }
        }

        /// <summary>
        /// Gets the index of the thumbnail.
        /// </summary>
        public int Index
        {
            get { return index; }
        }

        /// <summary>
        /// Gets the thumbnail image.
        /// </summary>
        public VintasoftImage ThumbnailImage
        {
            get { return thumbnailImage; }
        }

        /// <summary>
        /// Gets the graphics of the canvas.
        /// </summary>
        public Graphics Graphics
        {
            get { return graphics; }
        }

        /// <summary>
        /// Gets or sets whether a handler has drawn the thumbnail image itself.
        /// </summary>
        public bool Handled
        {
            get { return handled; }
            set { handled = value; }
        }
    }

    /// <summary>
    /// Data of the ThumbnailsLoadingProgress event: the percentage of rendered thumbnails.
    /// </summary>
    public class ThumbnailsLoadingProgressEventArgs : ProgressEventArgs
    {
        public ThumbnailsLoadingProgressEventArgs(int progress)
            : base(progress)
        {
        }
    }

    /// <summary>
    /// Data of the ThumbnailSizeChanged event.
    /// </summary>
    public class ThumbnailSizeChangedEventArgs : EventArgs
    {
        Size thumbnailSize;

        public ThumbnailSizeChangedEventArgs(Size thumbnailSize)
        {
            this.thumbnailSize = thumbnailSize;
        }

        public Size ThumbnailSize
        {
            get { return thumbnailSize; }
        }
    }
}
