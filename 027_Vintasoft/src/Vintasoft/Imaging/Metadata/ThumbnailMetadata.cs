using System.ComponentModel;
using System.Drawing;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a thumbnail metadata node.
    /// </summary>
    public class ThumbnailMetadata : MetadataNode
    {

        #region Fields

        /// <summary>
        /// Size of image thumbnail.
        /// </summary>
        Size _size;

        /// <summary>
        /// Thumbnail image.
        /// </summary>
        VintasoftImage _thumb;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ThumbnailMetadata"/> class.
        /// </summary>
        /// <param name="name">Name of the node.</param>
        protected ThumbnailMetadata(string name)
            : base(name)
        {
            // An empty size means ThumbnailSize is taken from the image itself.
            _size = Size.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThumbnailMetadata"/> class.
        /// </summary>
        /// <param name="name">Name of the node.</param>
        /// <param name="size">Size of image thumbnail.</param>
        protected ThumbnailMetadata(string name, Size size)
            : base(name)
        {
            _size = size;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThumbnailMetadata"/> class.
        /// </summary>
        public ThumbnailMetadata()
            : this(MetadataName.Thumbnail)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThumbnailMetadata"/> class.
        /// </summary>
        /// <param name="size">Size of image thumbnail.</param>
        public ThumbnailMetadata(Size size)
            : this()
        {
            _size = size;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the copy of thumbnail image.
        /// </summary>
        [Description("Copy of thumbnail image.")]
        public virtual VintasoftImage ThumbnailImage
        {
            get
            {
                // Callers always get a clone. Each caller owns and must dispose what it receives,
                // and this node keeps its own copy.
                if (_thumb != null)
                    return (VintasoftImage)_thumb.Clone();
                return _thumb;
            }
            set
            {
                // The previous copy is disposed before being replaced. The value passed in is
                // cloned, so the caller keeps ownership of its own image.
                if (_thumb != null)
                    _thumb.Dispose();
                _thumb = value != null ? (VintasoftImage)value.Clone() : null;
                OnChanged(new MetadataNodeChangedEventArgs(this));
            }
        }

        /// <summary>
        /// Gets the thumbnail size.
        /// </summary>
        [Description("Thumbnail size.")]
        public Size ThumbnailSize
        {
            get
            {
                // An explicit size takes precedence. Otherwise the size is measured from a
                // temporary clone, which is disposed straight away.
                if (_size.IsEmpty && HasValue)
                {
                    using (VintasoftImage thumb = ThumbnailImage)
                    {
                        return new Size(thumb.Width, thumb.Height);
                    }
                }
                else
                    return _size;
            }
        }

        /// <summary>
        /// Gets or sets the value of node.
        /// </summary>
        public override object Value
        {
            get
            {
                return ThumbnailImage;
            }
            set
            {
                ThumbnailImage = (VintasoftImage)value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Called before saving of image.
        /// </summary>
        /// <param name="e">An <see cref="VintasoftImageMetadataSavingEventArgs"/> that contains the event data.</param>
        protected internal override void OnSaving(VintasoftImageMetadataSavingEventArgs e)
        {
            base.OnSaving(e);

            // A thumbnail is filled in at save time only when this node has none. An existing one
            // is never replaced here.
            if (!HasThumbnailImage(this))
            {
                ThumbnailMetadata thumbnail = e.SourceImageMetadata.MetadataTree.FindChildNode<ThumbnailMetadata>();
                // Nothing is done unless a size was requested or the source already has a
                // thumbnail image.
                if (!_size.IsEmpty || (thumbnail != null && HasThumbnailImage(thumbnail)))
                {
                    // The thumbnail is regenerated when the source image changed or the source has
                    // no thumbnail. Otherwise the source thumbnail is copied.
                    if (e.SourceImageMetadata.Image.IsChanged || thumbnail == null || !HasThumbnailImage(thumbnail))
                    {
                        Size size = _size;
                        // If no size is set, thumbnail is non-null here, because of the condition
                        // above. Its dimensions are reused.
                        if (size.IsEmpty)
                        {
                            using (VintasoftImage sourceThumbnail = thumbnail.ThumbnailImage)
                            {
                                size = new Size(sourceThumbnail.Width, sourceThumbnail.Height);
                            }
                        }
                        // The setter clones the new thumbnail, so the temporary one can be
                        // disposed at the end of the using block.
                        using (VintasoftImage newThumbnail = e.SourceImageMetadata.Image.GetThumbnail(size))
                        {
                            ThumbnailImage = newThumbnail;
                        }
                    }
                    else
                    {
                        using (VintasoftImage thumbnailImage = thumbnail.ThumbnailImage)
                        {
                            ThumbnailImage = thumbnailImage;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies all subnodes from current node to the specified destination node.
        /// </summary>
        /// <param name="node">The destination node.</param>
        /// <returns>
        /// <b>False</b> - do not copy next nodes; <b>True</b> - copy next nodes.
        /// </returns>
        public override bool CopyTo(MetadataNode node)
        {
            ThumbnailMetadata thumbnail = (ThumbnailMetadata)node;
            // The getter clones on each call, so the copy taken in the using block is disposed
            // once the destination has cloned it.
            if (HasThumbnailImage(this))
            {
                using (VintasoftImage thumb = ThumbnailImage)
                {
                    thumbnail.ThumbnailImage = thumb;
                }
            }
            else
                thumbnail.ThumbnailImage = null;
            // Returning true lets the copy go on into following nodes.
            return true;
        }

        /// <summary>
        /// Determines whether the specified node has a thumbnail image.
        /// </summary>
        /// <param name="node">The node to check.</param>
        /// <returns><b>True</b> if the node has a thumbnail image; otherwise, <b>false</b>.</returns>
        private static bool HasThumbnailImage(ThumbnailMetadata node)
        {
            using (VintasoftImage image = node.ThumbnailImage)
            {
                return image != null;
            }
        }

        #endregion

    }
}
