using System;

using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a Vintasoft XMP metadata of JPEG image.
    /// </summary>
    public class JpegVintasoftXmpAnnotationsMetadata : VintasoftXmpAnnotationsMetadata
    {

        #region Fields

        JpegPage _page;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegVintasoftXmpAnnotationsMetadata"/> class.
        /// </summary>
        /// <param name="page">A JPEG page that has the specified metadata.</param>
        public JpegVintasoftXmpAnnotationsMetadata(JpegPage page)
        {
            // A null page is rejected here, because every read and write goes through it.
            if (page == null)
                throw new ArgumentNullException();
            _page = page;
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
                return _page.XmpAnnotations;
            }
            set
            {
                // The XMP annotations are stored on the JPEG page, not in the node.
                _page.XmpAnnotations = value;
                OnChanged(new MetadataNodeChangedEventArgs(this));
            }
        }

        #endregion

    }
}
