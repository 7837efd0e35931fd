using System;

using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents the XMP annotations of a TIFF page, stored in a TIFF tag of the page.
    /// </summary>
    public class TiffVintasoftXmpAnnotationsMetadata : VintasoftXmpAnnotationsMetadata
    {
        #region Fields

        /// <summary>
        /// The tags of the page.
        /// </summary>
        readonly TiffTagCollection _tiffTags;

        /// <summary>
        /// Identifier of the TIFF tag that holds the annotations.
        /// </summary>
        readonly ushort _tagId;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffVintasoftXmpAnnotationsMetadata"/> class.
        /// </summary>
        /// <param name="tiffTags">The tags of the page.</param>
        internal TiffVintasoftXmpAnnotationsMetadata(TiffTagCollection tiffTags)
            : this(tiffTags, (ushort)TiffTagId.VintasoftXmpAnnotations)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffVintasoftXmpAnnotationsMetadata"/> class
        /// for annotations kept in another tag of the page (the XMP tag).
        /// </summary>
        /// <param name="tiffTags">The tags of the page.</param>
        /// <param name="tag">The tag that holds the annotations.</param>
        internal TiffVintasoftXmpAnnotationsMetadata(TiffTagCollection tiffTags, TiffTag tag)
            : this(tiffTags, tag.Id)
        {
        }

        TiffVintasoftXmpAnnotationsMetadata(TiffTagCollection tiffTags, ushort tagId)
        {
            // The node reads and writes the tag collection directly, so the collection is
            // required.
            if (tiffTags == null)
                throw new ArgumentNullException();
            _tiffTags = tiffTags;
            _tagId = tagId;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets a byte array, that represents annotation.
        /// </summary>
        public override byte[] ValueAsByteArray
        {
            get
            {
                return TiffTagBytes.Get(_tiffTags, _tagId);
            }
            set
            {
                TiffTagBytes.Set(_tiffTags, _tagId, value);
                OnChanged(new MetadataNodeChangedEventArgs(this));
            }
        }

        #endregion

    }
}
