using System;

using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a Vintasoft binary data metadata of JPEG image.
    /// </summary>
    public class JpegVintasoftBinaryAnnotationsMetadata : VintasoftBinaryAnnotationsMetadata
    {
        #region Fields

        JpegPage _page;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegVintasoftBinaryAnnotationsMetadata"/> class.
        /// </summary>
        /// <param name="page">A JPEG page that has the specified metadata.</param>
        public JpegVintasoftBinaryAnnotationsMetadata(JpegPage page)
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
                return _page.BinaryAnnotations;
            }
            set
            {
                // The annotations are stored on the JPEG page, so they are written with the page.
                _page.BinaryAnnotations = value;
                OnChanged(new MetadataNodeChangedEventArgs(this));
            }
        }

        #endregion

    }
}
