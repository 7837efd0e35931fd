using System.IO;

using Vintasoft.Imaging.Codecs.Decoders;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// The constructors of <see cref="VintasoftImage"/> that load the image from a file or a stream
    /// through the decoder that <see cref="AvailableDecoders"/> selects.
    /// </summary>
    public partial class VintasoftImage
    {

        #region Fields

        /// <summary>
        /// The source of the image (decoder of the file or stream), or null.
        /// </summary>
        DecoderFactory _sourceHandle;

        /// <summary>
        /// The index of the image in its source.
        /// </summary>
        int _pageIndex = -1;

        DecodingSettings _decodingSettings;

        ImageSourceInfo _sourceInfo;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VintasoftImage"/> class
        /// from an image of an image source.
        /// </summary>
        internal VintasoftImage(DecoderFactory sourceHandle, int pageIndex, RenderingSettings renderingSettings)
        {
            _sourceHandle = sourceHandle;
            _pageIndex = pageIndex;
            _renderingSettings = renderingSettings;
            _sourceInfo = new ImageSourceInfo(this);
            // reads the size and format of the image and fails for a bad page index
            _sourceImageInfo = sourceHandle.GetDecoder().GetImageInfo(pageIndex, renderingSettings, _decodingSettings);
            sourceHandle.AddReference();
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the information about the source of the image.
        /// </summary>
        public ImageSourceInfo SourceInfo
        {
            get
            {
                if (_sourceInfo == null)
                    _sourceInfo = new ImageSourceInfo(this);
                return _sourceInfo;
            }
        }

        /// <summary>
        /// Gets or sets the decoding settings of the image.
        /// </summary>
        /// <summary>
        /// Gets the color space format of the pixels of the image.
        /// </summary>
        public Vintasoft.Imaging.ColorManagement.ColorSpaceFormat ColorSpaceFormat
        {
            get
            {
                switch (PixelFormat)
                {
                    case PixelFormat.Gray8:
                    case PixelFormat.Gray16:
                        return Vintasoft.Imaging.ColorManagement.ColorSpaceFormats.Gray;
                    default:
                        return Vintasoft.Imaging.ColorManagement.ColorSpaceFormats.Bgr;
                }
            }
        }

        public DecodingSettings DecodingSettings
        {
            get { return _decodingSettings; }
            set { _decodingSettings = value; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the source of the image.
        /// </summary>
        internal DecoderFactory GetSourceHandle()
        {
            return _sourceHandle;
        }

        /// <summary>
        /// Returns the index of the image in its source.
        /// </summary>
        internal int GetPageIndex()
        {
            return _pageIndex;
        }

        /// <summary>
        /// Decodes the bitmap of the image from the image source.
        /// </summary>
        partial void DecodeFromSource()
        {
            VintasoftImage decoded = _sourceHandle.GetDecoder().GetImage(_pageIndex, _decodingSettings, _renderingSettings, LoadingProgress);
            _bitmap = decoded.DetachVintasoftBitmap();
            _ownsBitmap = true;
            decoded.Dispose();
        }

        /// <summary>
        /// Releases the reference of this image to its source.
        /// </summary>
        partial void ReleaseSource()
        {
            if (_sourceHandle != null)
            {
                _sourceHandle.ReleaseReference();
                _sourceHandle = null;
            }
        }

        #endregion

    }
}
