using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;

using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Codecs.Encoders;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a JPEG codec application 1 segment metadata.
    /// </summary>
    public class JpegApp1ExifSegmentMetadata : MetadataNode
    {

        #region Fields

        /// <summary>
        /// Reference to the JPEG metadata.
        /// </summary>
        JpegPage _jpegImage;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegApp1ExifSegmentMetadata"/> class.
        /// </summary>
        /// <param name="jpegPage">An instance of the JPEG metadata.</param>
        internal JpegApp1ExifSegmentMetadata(JpegPage jpegPage)
            : this()
        {
            _jpegImage = jpegPage;
            // A child is created only for the EXIF parts that exist. The thumbnail and IFD1 always
            // come together.
            if (jpegPage.Exif != null)
            {
                if (jpegPage.Exif.ImageFileDirectory != null)
                    AddChild(new JpegApp1Ifd0Metadata(jpegPage));
                if (jpegPage.Exif.ThumbnailFileDirectory != null)
                {
                    AddChild(new JpegApp1Ifd1Metadata(jpegPage));
                    AddChild(new JpegApp1ThumbnailMetadata(jpegPage));
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegApp1ExifSegmentMetadata"/> class.
        /// </summary>
        internal JpegApp1ExifSegmentMetadata()
            : base(MetadataName.JpegExifApp1Segment)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether metadata node can be removed from parent node.
        /// </summary>
        /// <returns>
        /// <b>True</b> if metadata node can be removed from parent node; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanRemove
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets main image EXIF IFD-0 directory metadata.
        /// </summary>
        [Browsable(false)]
        public JpegApp1Ifd0Metadata IFD0
        {
            get
            {
                return FindChildNode<JpegApp1Ifd0Metadata>();
            }
        }

        /// <summary>
        /// Gets thumbnail EXIF IFD-1 directory metadata.
        /// </summary>
        [Browsable(false)]
        public JpegApp1Ifd1Metadata IFD1
        {
            get
            {
                return FindChildNode<JpegApp1Ifd1Metadata>();
            }
        }

        /// <summary>
        /// Gets EXIF thumbnail directory metadata.
        /// </summary>
        [Browsable(false)]
        public ThumbnailMetadata Thumbnail
        {
            get
            {
                return FindChildNode<ThumbnailMetadata>();
            }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Creates the EXIF IFD-0 directory in this JPEG metadata.
        /// </summary>
        public void CreateIFD0()
        {
            if (IFD0 == null)
            {
                if (_jpegImage == null)
                {
                    // A segment without a page, as made for a new image, gets a detached, empty
                    // IFD0.
                    Children.Add(new JpegApp1Ifd0Metadata());
                    return;
                }

                // remove thumbnail metadata, because for ifd-0 main image is removed.
                Children.Remove(Thumbnail);
                Children.Remove(IFD1);

                // create a new EXIF data
                _jpegImage.Exif = new ExifData();
                Children.Add(new JpegApp1Ifd0Metadata(_jpegImage));
            }
        }

        /// <summary>
        /// Creates the EXIF thumbnail in this JPEG metadata.
        /// </summary>
        public void CreateThumbnail()
        {
            CreateThumbnail(Size.Empty);
        }

        /// <summary>
        /// Creates the EXIF thumbnail in this JPEG metadata.
        /// </summary>
        /// <param name="size">The size of thumbnail image.</param>
        public void CreateThumbnail(Size size)
        {
            if (Thumbnail == null)
            {
                if (_jpegImage == null)
                {
                    // Without a page, only the requested size is recorded. The image itself is
                    // produced at save time by ThumbnailMetadata.OnSaving.
                    Children.Add(new JpegApp1ThumbnailVirtualMetadata(size));
                    return;
                }
                Children.Add(new JpegApp1ThumbnailMetadata(_jpegImage));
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
            // Only the structure is created: IFD0 and the thumbnail. Returning false leaves the
            // filling to the generic copier.
            JpegApp1ExifSegmentMetadata destination = (JpegApp1ExifSegmentMetadata)node;
            if (IFD0 != null && destination.IFD0 == null)
                destination.CreateIFD0();
            if (Thumbnail != null && destination.Thumbnail == null)
                destination.CreateThumbnail(Thumbnail.ThumbnailSize);
            return false;
        }

        /// <summary>
        /// Removes metadata node from this node.
        /// </summary>
        /// <param name="node">The metadata node.</param>
        /// <returns><b>True</b> if node is removed; otherwise, <b>false</b></returns>
        public override bool RemoveChild(MetadataNode node)
        {
            if (base.RemoveChild(node))
            {
                // Removing the thumbnail also removes IFD1, since the two are only ever present
                // together.
                if (node is ThumbnailMetadata && IFD1 != null)
                    Children.Remove(IFD1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Method, that is called, when metadata node is removed from parent node.
        /// </summary>
        protected override void OnRemoved()
        {
            if (_jpegImage != null)
                _jpegImage.Exif = null;
        }

        /// <summary>
        /// Called before saving of image.
        /// </summary>
        /// <param name="e">An <see cref="VintasoftImageMetadataSavingEventArgs"/> that contains the event data.</param>
        protected internal override void OnSaving(VintasoftImageMetadataSavingEventArgs e)
        {
            JpegEncoder encoder = (JpegEncoder)e.Encoder;
            // if copying the same EXIF tags is enabled
            if (encoder.Settings.CopyExifMetadata)
            {
                TiffIfdMetadata metadata = e.SourceImageMetadata.MetadataTree.FindChildNode<JpegApp1Ifd0Metadata>();
                if (metadata == null) // some codecs doesn't have JpegApp1Ifd0Metadata
                    metadata = e.SourceImageMetadata.MetadataTree.FindChildNode<TiffIfdMetadata>();

                // CopyExifMetadata only makes sure IFD0 exists here. IFD0's own OnSaving merges
                // the tags.
                if (IFD0 == null && metadata != null)
                    CreateIFD0();
            }

            // if thumbnail creating is enabled
            if (encoder.Settings.CreateThumbnail)
            {
                if (Thumbnail == null)
                    CreateThumbnail(encoder.Settings.ThumbnailSize);
                else
                {
                    // An unchanged thumbnail is rebuilt only when both width and height differ
                    // from the settings. A difference in just one dimension keeps the existing
                    // thumbnail.
                    if (!Thumbnail.IsChanged && Thumbnail.ThumbnailSize.Width != encoder.Settings.ThumbnailSize.Width &&
                                                Thumbnail.ThumbnailSize.Height != encoder.Settings.ThumbnailSize.Height)
                    {
                        Children.Remove(Thumbnail);
                        CreateThumbnail(encoder.Settings.ThumbnailSize);
                    }
                }
            }
            else if (Thumbnail != null)
            {
                // With CreateThumbnail off, an existing thumbnail is removed before saving.
                Children.Remove(Thumbnail);
            }

            // The base save runs after the children change, so it sees the final IFD0 and
            // thumbnail.
            base.OnSaving(e);
        }

        #endregion

        #endregion

    }
}
