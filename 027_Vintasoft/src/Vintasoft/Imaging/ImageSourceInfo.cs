namespace Vintasoft.Imaging
{
    using System.IO;

    using Codecs.Decoders;

    using ColorConversion;

    /// <summary>
    /// Information about source of the image.
    /// </summary>
    public class ImageSourceInfo
    {
        #region Fields

        /// <summary>
        /// Null for an image with no source; every property below then returns its "no source"
        /// value.
        /// </summary>
        VintasoftImage _image;

        #endregion



        #region Properties

        /// <summary>
        /// Gets the type of the image source.
        /// </summary>
        /// <value>
        /// An object that represents the type of the image source.
        /// </value>
        public ImageSourceType SourceType
        {
            get
            {
                // With no source handle, the source type is None rather than an exception.
                if (GetSourceHandle() == null)
                    return ImageSourceType.None;

                return GetSourceHandle().GetSourceType();
            }
        }

        /// <summary>
        /// Gets the decoder which allows to read the specified image file.
        /// </summary>
        /// <value>The decoder which allows to read the specific image file.</value>
        /// <remarks>The given property makes sense only when image is opened from file or stream.</remarks>
        public DecoderBase Decoder
        {
            get 
            {
                if (GetSourceHandle() == null)
                    return null;
                return GetSourceHandle().GetDecoder();
            }
        }

        /// <summary>
        /// Gets the name of a decoder which allows to read this image file.
        /// </summary>
        /// <value>The name of a decoder which allows to read this image file.</value>
        /// <remarks>The given property makes sense only when image is opened from file or stream.</remarks>
        public string DecoderName
        {
            get 
            { 
                // With no source, a localized "undefined" text is returned instead of null.
                if (GetSourceHandle() == null)
                    return StringTable.GetImageSourceUndefined();
                return GetSourceHandle().GetDecoderName();
            }
        }

        /// <summary>
        /// Gets the file name from which the image was opened.
        /// </summary>
        /// <value>The file name from which the image was opened.</value>
        public string Filename
        {
            get
            {
                // With no source, the file name is empty rather than null.
                if (GetSourceHandle() == null)
                    return string.Empty;

                return GetSourceHandle().GetFilename();
            }
        }

        /// <summary>
        /// Gets the stream from which the image was loaded.
        /// </summary>
        /// <value>The stream from which the image was loaded.</value>
        public Stream Stream
        {
            get 
            {
                // With no source, null is returned; callers compare this to the target stream when
                // saving.
                if (GetSourceHandle() == null)
                    return null;

                return GetSourceHandle().GetStream();
            }
        }

        /// <summary>
        /// Gets the total pages count in file.
        /// </summary>
        /// <value>The total pages count in file.</value>
        public int PageCount
        {
            get
            {
                if (GetSourceHandle() == null)
                    return 0;

                return GetSourceHandle().GetPageCount();
            }
        }

        /// <summary>
        /// Gets index of source page in source image file.
        /// </summary>
        /// <value>The index of source page in source image file.</value>
        public int PageIndex
        {
            get
            {
                // Returns -1 when there is no owning image, which is never a valid page index.
                if (_image == null)
                    return -1;

                return _image.GetPageIndex();
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Null whenever there is no owning image; every property above checks for this.
        /// </summary>
        internal DecoderFactory GetSourceHandle()
        {
            if (_image == null)
                return null;
            return _image.GetSourceHandle();
        }

        #endregion



        #region Constructors

        internal ImageSourceInfo(VintasoftImage image)
        {
            _image = image;
        }

        #endregion

    }
}
