using System;

using Vintasoft.Imaging.Codecs.ImageFiles.Png;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a Vintasoft binary data metadata of PNG image.
    /// </summary>
    public class PngVintasoftBinaryAnnotationsMetadata : VintasoftBinaryAnnotationsMetadata
    {
        #region Fields

        PngPage _page;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PngVintasoftBinaryAnnotationsMetadata"/> class.
        /// </summary>
        /// <param name="page">A PNG page that has the specified metadata.</param>
        public PngVintasoftBinaryAnnotationsMetadata(PngPage page)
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
                // The annotations are stored on the PNG page, not in the node, and raise OnChanged
                // like the other annotation nodes.
                _page.BinaryAnnotations = value;
                OnChanged(new MetadataNodeChangedEventArgs(this));
            }
        }

        #endregion

    }
}
