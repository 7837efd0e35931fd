using System.ComponentModel;

using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a main image branch of TIFF metadata tree of JPEG codec application 1 metadata.
    /// </summary>
    public class JpegApp1Ifd0Metadata : TiffIfdMetadata
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegApp1Ifd0Metadata"/> class.
        /// </summary>
        /// <param name="page">JPEG metadata.</param>
        internal JpegApp1Ifd0Metadata(JpegPage page)
            : this(page.Exif.ImageFileDirectory)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegApp1Ifd0Metadata"/> class.
        /// </summary>
        internal JpegApp1Ifd0Metadata()
            : this(new TiffImageFileDirectory(new TiffTagCollection()))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegApp1Ifd0Metadata"/> class.
        /// </summary>
        /// <param name="ifd">TIFF directory.</param>
        JpegApp1Ifd0Metadata(TiffImageFileDirectory ifd)
            : base(MetadataName.JpegApp1Ifd0, ifd)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets EXIF IFD directory.
        /// </summary>
        [Browsable(false)]
        public TiffIfdMetadata ExifIFD
        {
            get
            {
                // Returns null until CreateExifIFD, or a loaded EXIF IFD tag, adds the child.
                return FindChildNode<TiffIfdMetadata>(MetadataName.JpegApp1Ifd0ExifIfd);
            }
        }

        /// <summary>
        /// Gets GPS IFD directory.
        /// </summary>
        [Browsable(false)]
        public TiffIfdMetadata GpsIFD
        {
            get
            {
                return FindChildNode<TiffIfdMetadata>(MetadataName.JpegApp1Ifd0GpsIfd);
            }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Creates the EXIF IFD directory.
        /// </summary>
        public void CreateExifIFD()
        {
            // Both creators do nothing when the directory already exists, so calling them again is
            // harmless.
            if (ExifIFD == null)
                SetTiffTagMetadata((int)TiffTagId.ExifIfd, new TiffImageFileDirectory(new TiffTagCollection()));
        }

        /// <summary>
        /// Creates the GPS IFD directory.
        /// </summary>
        public void CreateGpsIFD()
        {
            if (GpsIFD == null)
                SetTiffTagMetadata((int)TiffTagId.GpsIfd, new TiffImageFileDirectory(new TiffTagCollection()));
        }

        /// <summary>
        /// Called before saving of image.
        /// </summary>
        /// <param name="e">An <see cref="VintasoftImageMetadataSavingEventArgs"/> that contains the event data.</param>
        protected internal override void OnSaving(VintasoftImageMetadataSavingEventArgs e)
        {
            // The encoder must be a JpegEncoder, or the cast throws.
            JpegEncoder encoder = (JpegEncoder)e.Encoder;
            if (encoder.Settings.CopyExifMetadata)
            {
                TiffIfdMetadata metadata = e.SourceImageMetadata.MetadataTree.FindChildNode<JpegApp1Ifd0Metadata>();
                // Falls back to any TIFF directory when the source is not a JPEG. If none is
                // found, nothing is copied.
                if (metadata == null)
                    metadata = e.SourceImageMetadata.MetadataTree.FindChildNode<TiffIfdMetadata>();
                if (metadata == null)
                {
                    base.OnSaving(e);
                    return;
                }

                foreach (MetadataNode node in metadata)
                {
                    if (node.CanCopy && node is TiffTagMetadata)
                    {
                        TiffTagMetadata tag = (TiffTagMetadata)node;
                        bool exists = false;
                        foreach (MetadataNode node1 in Children)
                        {
                            if (node1 is TiffTagMetadata)
                            {
                                TiffTagMetadata tag1 = (TiffTagMetadata)node1;
                                if (tag.Id == tag1.Id)
                                {
                                    exists = true;
                                    break;
                                }
                            }
                        }
                        // Tags already on this node take precedence. Only tag IDs missing here are
                        // brought over, and the source nodes themselves are added, not copies.
                        if (!exists)
                            Children.Add(tag);
                    }
                }

                TiffIfdMetadata exifIfdMetadata = metadata.FindChildNode<TiffIfdMetadata>(MetadataName.JpegApp1Ifd0ExifIfd);
                // The EXIF and GPS sub-directories are taken over whole, and only if this node
                // lacks them.
                if (ExifIFD == null && exifIfdMetadata != null)
                    Children.Add(exifIfdMetadata);

                TiffIfdMetadata gpsIfdMetadata = metadata.FindChildNode<TiffIfdMetadata>(MetadataName.JpegApp1Ifd0GpsIfd);
                if (GpsIFD == null && gpsIfdMetadata != null)
                    Children.Add(gpsIfdMetadata);
            }

            // The base save runs after the merge, so it sees the merged children.
            base.OnSaving(e);
        }

        #endregion

        #endregion

    }
}
