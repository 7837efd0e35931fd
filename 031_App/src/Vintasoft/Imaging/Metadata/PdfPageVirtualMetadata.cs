using System;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using Vintasoft.Imaging.Codecs.Encoders;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Provides virtual metadata which is associated with PDF page.
    /// </summary>
    public class PdfPageVirtualMetadata : PageMetadata,
        ISupportsVintasoftBinaryAnnotationsMetadata,
        ISupportsVintasoftXmpAnnotationsMetadata
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageVirtualMetadata"/> class.
        /// </summary>
        public PdfPageVirtualMetadata()
            : base(VintasoftImagingPdfNetLocalization.Current.PdfPageVirtualMetadataString)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageVirtualMetadata"/> class.
        /// </summary>
        /// <param name="nodeName">Name of the node.</param>
        protected PdfPageVirtualMetadata(string nodeName):
            base(nodeName)
        {
        }

        #endregion
        

        #region Properties

        /// <summary>
        /// Gets binary annotations storage that is associated with PDF page.
        /// </summary>
        /// <value>Binary annotations storage.</value>
        [Browsable(false)]
        public VintasoftBinaryAnnotationsMetadata VintasoftBinaryAnnotations
        {
            get
            {
                // Returns null until CreateVintasoftBinaryAnnotations adds the node; callers must
                // check for null.
                return FindChildNode<VintasoftBinaryAnnotationsMetadata>();
            }
        }

        /// <summary>
        /// Gets XMP annotations storage that is associated with PDF page.
        /// </summary>
        /// <value>XMP annotations storage.</value>
        [Browsable(false)]
        public VintasoftXmpAnnotationsMetadata VintasoftXmpAnnotations
        {
            get
            {
                return FindChildNode<VintasoftXmpAnnotationsMetadata>();
            }
        }

        /// <summary>
        /// Gets thumbnail that is associated with PDF page.
        /// </summary>
        /// <value>Thumbnail.</value>
        [Browsable(false)]
        public ThumbnailMetadata Thumbnail
        {
            get
            {
                // Null when the page has no thumbnail node; the create and saving logic below both
                // test for this.
                return FindChildNode<ThumbnailMetadata>();
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Creates the thumbnail for image.
        /// </summary>
        public void CreateThumbnail()
        {
            // Size.Empty is passed through as is; only the saving handler supplies the encoder's
            // thumbnail size.
            CreateThumbnail(Size.Empty);
        }

        /// <summary>
        /// Creates the thumbnail for image with specified size.
        /// </summary>
        /// <param name="size">The size of thumbnail.</param>
        public virtual void CreateThumbnail(Size size)
        {
            // Does nothing if a thumbnail already exists, so the size argument is ignored in that
            // case; remove the old node first to resize.
            if (Thumbnail == null)
                AddChild(new ThumbnailMetadata(size));
        }

        /// <summary>
        /// Creates the binary annotations storage.
        /// </summary>
        public virtual void CreateVintasoftBinaryAnnotations()
        {
            if (VintasoftBinaryAnnotations == null)
                AddChild(new VintasoftBinaryAnnotationsMetadata());
        }

        /// <summary>
        /// Creates the XMP annotations storage.
        /// </summary>
        public virtual void CreateVintasoftXmpAnnotations()
        {
            if (VintasoftXmpAnnotations == null)
                AddChild(new VintasoftXmpAnnotationsMetadata());
        }

        /// <summary>
        /// Copies the state of the current node to the specified node.
        /// </summary>
        public override bool CopyTo(MetadataNode node)
        {
            // The base copy runs first, and the thumbnail is then added to the target only if it
            // lacks one, so an existing target thumbnail is kept.
            base.CopyTo(node);

            PdfPageVirtualMetadata node2 = (PdfPageVirtualMetadata)node;

            if (Thumbnail != null && node2.Thumbnail == null)
                node2.CreateThumbnail();

            // Returns false whatever the base copy returned.
            return false;
        }

        #endregion



        #region Event handlers

        /// <summary>
        /// Occurs when metadata node is saving by user.
        /// </summary>
        protected override void OnSaving(VintasoftImageMetadataSavingEventArgs e)
        {
            // This cast throws InvalidCastException if the node is saved by an encoder that is not
            // a PdfEncoder.
            PdfEncoder pdfEncoder = (PdfEncoder)e.Encoder;
            // The thumbnail follows the encoder setting: it is added when thumbnails are requested
            // and removed otherwise.
            if (pdfEncoder.Settings.CreateThumbnails)
            {
                if (Thumbnail == null)
                    CreateThumbnail(pdfEncoder.Settings.ThumbnailSize);
                else
                {
                    // A thumbnail the user has changed is kept as is, even if its size differs
                    // from the encoder setting.
                    if (!Thumbnail.IsChanged)
                    {
                        // Both the width and the height must differ to trigger a rebuild; e.g. an
                        // existing 100x80 with a setting of 100x120 is kept.
                        if (Thumbnail.ThumbnailSize.Width != pdfEncoder.Settings.ThumbnailSize.Width &&
                            Thumbnail.ThumbnailSize.Height != pdfEncoder.Settings.ThumbnailSize.Height)
                        {
                            // The thumbnail is removed before being recreated, because
                            // CreateThumbnail does nothing while a thumbnail still exists.
                            RemoveChild(Thumbnail);
                            CreateThumbnail(pdfEncoder.Settings.ThumbnailSize);
                        }
                    }
                }
            }
            else
            {
                if (Thumbnail != null)
                    RemoveChild(Thumbnail);
            }
            // The child nodes are adjusted before the base handler runs, so saving sees the
            // updated thumbnail state.
            base.OnSaving(e);
        }
        #endregion
    }
}
