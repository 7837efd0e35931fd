using System;

using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a thumbnail of JPEG codec application 1 segment metadata.
    /// </summary>
    public class JpegApp1ThumbnailMetadata : JpegApp1ThumbnailVirtualMetadata
    {

        #region Fields

        /// <summary>
        /// The reference for the JPEG metadata.
        /// </summary>
        JpegPage _jpegImage;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegApp1ThumbnailMetadata"/> class.
        /// </summary>
        /// <param name="page">The JPEG metadata.</param>
        public JpegApp1ThumbnailMetadata(JpegPage page)
        {
            // A null page is rejected here, because every member uses it.
            if (page == null)
                throw new ArgumentNullException();
            _jpegImage = page;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the copy of thumbnail image.
        /// </summary>
        public override VintasoftImage ThumbnailImage
        {
            get
            {
                if (_jpegImage.Exif == null)
                    return null;
                if (_jpegImage.Exif.HasThumbnail)
                    try
                    {
                        // A thumbnail that fails to decode is reported as null rather than
                        // throwing.
                        return _jpegImage.Exif.GetThumbnail();
                    }
                    catch
                    {
                    }
                return null;
            }
            set
            {
                if (value != null)
                {
                    // Setting a thumbnail creates the EXIF data when it is missing. Clearing one
                    // never creates it.
                    if (_jpegImage.Exif == null)
                        _jpegImage.Exif = new Codecs.ImageFiles.Jpeg.ExifData();
                    _jpegImage.Exif.SetThumbnail(value);
                }
                else if (_jpegImage.Exif != null)
                {
                    _jpegImage.Exif.SetThumbnail(null);
                }
                OnChanged(new MetadataNodeChangedEventArgs(this));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this node has a value.
        /// </summary>
        /// <returns>
        /// <c>True</c> if this node has a value; otherwise, <c>false</c>.
        /// </returns>
        public override bool HasValue
        {
            get
            {
                return _jpegImage.Exif != null && _jpegImage.Exif.HasThumbnail;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Method, that is called, when metadata node is removed from parent node.
        /// </summary>
        protected override void OnRemoved()
        {
            // Only the thumbnail is cleared. The rest of the EXIF data stays on the page.
            if (_jpegImage.Exif != null)
                _jpegImage.Exif.SetThumbnail(null);
        }

        #endregion

    }
}
