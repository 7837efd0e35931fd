using System;

using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents the Wang annotations of a TIFF page, stored in a TIFF tag of the page.
    /// </summary>
    public class TiffWangAnnotationsMetadata : WangAnnotationsMetadata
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
        /// Initializes a new instance of the <see cref="TiffWangAnnotationsMetadata"/> class.
        /// </summary>
        /// <param name="tiffTags">The tags of the page.</param>
        internal TiffWangAnnotationsMetadata(TiffTagCollection tiffTags)
            : this(tiffTags, (ushort)TiffTagId.WangAnno)
        {
        }

        TiffWangAnnotationsMetadata(TiffTagCollection tiffTags, ushort tagId)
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
