using System;
using System.ComponentModel;
using System.Linq;
using System.Text;

using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Codecs.Encoders;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// IFD metadata of TIFF page with Vintasoft-specific tags.
    /// </summary>
    public class TiffPageIfdMetadata : TiffIfdMetadata, ISupportsVintasoftBinaryAnnotationsMetadata, ISupportsVintasoftXmpAnnotationsMetadata, ISupportsWangAnnotationsMetadata
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffPageIfdMetadata"/> class.
        /// </summary>
        /// <param name="tags">The IFD with actual TIFF tags.</param>
        internal TiffPageIfdMetadata(TiffImageFileDirectory tags)
            : base(LocalizableStrings.TiffPageProperties, tags)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffPageIfdMetadata"/> class.
        /// </summary>
        /// <param name="name">The IFD name.</param>
        /// <param name="ifd">The IFD with actual TIFF tags.</param>
        internal TiffPageIfdMetadata(string name, TiffImageFileDirectory ifd)
            : base(name, ifd)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether this node can be removed.
        /// </summary>
        /// <value><c>true</c> if this node can be removed; otherwise, <c>false</c>.</value>
        public override bool CanRemove
        {
            // The page node is never removable, so callers cannot delete a page's directory from
            // the metadata tree.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the Exif child IFD.
        /// </summary>
        /// <value>Returns metadata of Exif child IFD.</value>
        [Browsable(false)]
        public TiffIfdMetadata ExifIFD
        {
            get
            {
                return FindChildNode<TiffIfdMetadata>(TiffTagId.ExifIfd);
            }
        }

        /// <summary>
        /// Gets the GPS child IFD.
        /// </summary>
        /// <value>Returns metadata of GPS child IFD.</value>
        [Browsable(false)]
        public TiffIfdMetadata GpsIFD
        {
            get
            {
                return FindChildNode<TiffIfdMetadata>(TiffTagId.GpsIfd);
            }
        }

        /// <summary>
        /// Gets the Vintasoft binary annotations.
        /// </summary>
        [Browsable(false)]
        public VintasoftBinaryAnnotationsMetadata VintasoftBinaryAnnotations
        {
            get
            {
                return FindChildNode<VintasoftBinaryAnnotationsMetadata>();
            }
        }

        /// <summary>
        /// Gets the Vintasoft XMP annotations.
        /// </summary>
        [Browsable(false)]
        public VintasoftXmpAnnotationsMetadata VintasoftXmpAnnotations
        {
            get
            {
                return FindChildNode<VintasoftXmpAnnotationsMetadata>();
            }
        }

        /// <summary>
        /// Gets the Wang annotations.
        /// </summary>
        [Browsable(false)]
        public WangAnnotationsMetadata WangAnnotations
        {
            get
            {
                return FindChildNode<WangAnnotationsMetadata>();
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Creates the Vintasoft binary annotations.
        /// </summary>
        public void CreateVintasoftBinaryAnnotations()
        {
            // Safe to call repeatedly: a second call finds the existing node and adds nothing. The
            // node wraps the whole tag collection of this page.
            if (VintasoftBinaryAnnotations == null)
                AddChild(new TiffVintasoftBinaryAnnotationsMetadata(ImageFileDirectory.Tags));
        }

        /// <summary>
        /// Creates the Vintasoft XMP annotations.
        /// </summary>
        public void CreateVintasoftXmpAnnotations()
        {
            if (VintasoftXmpAnnotations == null)
                AddChild(new TiffVintasoftXmpAnnotationsMetadata(ImageFileDirectory.Tags));
        }

        /// <summary>
        /// Creates the Wang annotations.
        /// </summary>
        public void CreateWangAnnotations()
        {
            if (WangAnnotations == null)
                AddChild(new TiffWangAnnotationsMetadata(ImageFileDirectory.Tags));
        }

        /// <summary>
        /// Creates the ExifIFD.
        /// </summary>
        public void CreateExifIFD()
        {
            // An empty directory is added under the Exif IFD tag only when none exists, so an
            // existing Exif IFD and its tags are kept.
            if (ExifIFD == null)
                SetTiffTagMetadata((ushort)TiffTagId.ExifIfd, new TiffImageFileDirectory(new TiffTagCollection()));
        }

        /// <summary>
        /// Creates the GpsIFD.
        /// </summary>
        public void CreateGpsIFD()
        {
            // Same rule as for the Exif IFD: an existing GPS IFD is never replaced.
            if (GpsIFD == null)
                SetTiffTagMetadata((ushort)TiffTagId.GpsIfd, new TiffImageFileDirectory(new TiffTagCollection()));
        }

        /// <summary>
        /// Called when this metadata is saving.
        /// </summary>
        /// <param name="e">A <see cref="VintasoftImageMetadataSavingEventArgs"/> that contains the event data.</param>
        protected internal override void OnSaving(VintasoftImageMetadataSavingEventArgs e)
        {
            // The cast throws InvalidCastException if the saving encoder is not a TiffEncoder.
            TiffEncoder encoder = (TiffEncoder)e.Encoder;

            // get page IFD from source metadata
            TiffIfdMetadata pageIFD = e.SourceImageMetadata.MetadataTree.FindChildNode<TiffPageIfdMetadata>();
            // If the source has no page node of this type, any IFD node in the source tree is used
            // instead.
            if (pageIFD == null)
                pageIFD = e.SourceImageMetadata.MetadataTree.FindChildNode<TiffIfdMetadata>();

            if (pageIFD != null)
            {
                // if the standard tags should be copied
                if (encoder.Settings.CopyCommonMetadata)
                {
                    foreach (MetadataNode sourceNode in pageIFD)
                    {
                        // Nodes that refuse copying are skipped, whatever the encoder settings
                        // say.
                        if (sourceNode.CanCopy)
                        {
                            TiffTagMetadata sourceTag = sourceNode as TiffTagMetadata;

                            if (sourceTag != null)
                            {
                                // Tags already on this page win. A source tag is added only when
                                // no child has the same Id, so an edited value is never
                                // overwritten.
                                bool isTagFound = false;
                                foreach (MetadataNode destNode in Children)
                                {
                                    TiffTagMetadata destTag = destNode as TiffTagMetadata;

                                    // if tag exists - exit from loop
                                    if (destTag != null && sourceTag.Id == destTag.Id)
                                    {
                                        isTagFound = true;
                                        break;
                                    }
                                }

                                // if tag is not exist
                                if (!isTagFound)
                                    // add tag to current metadata
                                    Children.Add(sourceTag);
                            }
                        }
                    }
                }

                // if the Exif metadata should be copied
                if (encoder.Settings.CopyExifMetadata)
                {
                    TiffIfdMetadata sourceExifIFD = pageIFD.FindChildNode<TiffIfdMetadata>((TiffTagId.ExifIfd));
                    // The source Exif IFD is attached only when this page has none. An existing
                    // Exif IFD is never merged with the source one.
                    if (ExifIFD == null && sourceExifIFD != null)
                        Children.Add(sourceExifIFD);
                }

                // if the Gps metadata should be copied
                if (encoder.Settings.CopyGpsMetadata)
                {
                    TiffIfdMetadata sourceGpsIFD = pageIFD.FindChildNode<TiffIfdMetadata>((TiffTagId.GpsIfd));
                    // Same rule for GPS: an existing GPS IFD stays untouched.
                    if (GpsIFD == null && sourceGpsIFD != null)
                        Children.Add(sourceGpsIFD);
                }
            }

            // Called after the merge, so the base handling runs over the merged children.
            base.OnSaving(e);
        }

        /// <summary>
        /// Determines whether the specified data is XMP data.
        /// </summary>
        /// <param name="data">The data.</param>
        private static bool IsXmpData(byte[] data)
        {
            // if data  length is large enough
            if (data.Length >= 500)
            {
                string dataStart;
                // A length of at least 500 bytes guarantees that both index reads are valid. The
                // bytes 0xFF 0xFE are the UTF-16 little-endian byte order mark, which is why
                // Encoding.Unicode is used. All other data is decoded with the system ANSI code
                // page. The whole array is decoded, not only its start.
                if (data[0] == 0xFF && data[1] == 0xFE)
                    // convert binary data to string (variant for unicode data encoding)
                    dataStart = Encoding.Unicode.GetString(data);
                else
                    // convert binary data to string 
                    dataStart = Encoding.Default.GetString(data);

                // if string contains the "<?xpacket" and "<x:xmpmeta" substrings
                if (dataStart.Contains("<?xpacket") && dataStart.Contains("<x:xmpmeta"))
                    // this is XMP data
                    return true;
            }

            // Data shorter than 500 bytes is never treated as XMP, even if it holds both markers.
            return false;
        }

        /// <summary>
        /// Creates a metadata node that corresponds to specified TIFF tag.
        /// </summary>
        /// <param name="tags">The tag collection that contains <paramref name="tag"/>.</param>
        /// <param name="tag">The TIFF tag.</param>
        /// <returns>
        /// Instance of MetadataNode class, that corresponds to specified TIFF tag.
        /// </returns>
        protected override MetadataNode CreateMetadataNode(TiffTagCollection tags, TiffTag tag)
        {
            // if tag contains the Vintasoft binary annotations
            if (tag.Id == (ushort)TiffTagId.VintasoftBinaryAnnotations)
                return new TiffVintasoftBinaryAnnotationsMetadata(tags);

            // if tag contains the Vintasoft XMP annotations
            if (tag.Id == (ushort)TiffTagId.VintasoftXmpAnnotations)
                return new TiffVintasoftXmpAnnotationsMetadata(tags);

            // if tag contains the XMP annotations
            if (tag.Id == (ushort)TiffTagId.XMP)
            {
                // if tag value is binary data
                byte[] data = tag.Data as byte[];
                // if Vintasoft XMP annotations tag is not found
                if (tags.Find(TiffTagId.VintasoftXmpAnnotations) == null &&
                    data != null && IsXmpData(data))
                    // this tag contains the Vintasoft XMP annotations
                    return new TiffVintasoftXmpAnnotationsMetadata(tags, tag);
            }

            // if tag contains the Wang annotations
            if (tag.Id == (ushort)TiffTagId.WangAnno)
                return new TiffWangAnnotationsMetadata(tags);

            // if tag contains the ICC profile
            if (tag.Id == (ushort)TiffTagId.ICCProfile)
                return new TiffPageIccProfileMetadata(tags);

            // The checks run in order and the first match wins. A generic XMP tag becomes
            // Vintasoft XMP annotations only if all three hold: the collection has no dedicated
            // Vintasoft XMP annotations tag, the value is a byte array, and the bytes hold both
            // XMP markers. Otherwise the XMP tag falls through to the base node.
            if (tag.Id == (ushort)TiffTagId.PhotoshopImageResources)
                return new TiffPhotoshopResourcesMetadata(tags);

            // Tags without special handling get the base node type.
            return base.CreateMetadataNode(tags, tag);
        }

        #endregion

    }
}
