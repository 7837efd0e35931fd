using ColorConversion;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents the JFIF application segment (APP0) of JPEG file: density and thumbnail.
    /// </summary>
    public class JfifMetadata : MetadataNode
    {
        #region Fields

        /// <summary>
        /// JPEG file, which contains the segment.
        /// </summary>
        JpegFile _file;

        /// <summary>
        /// The JFIF segment.
        /// </summary>
        AppSegmentJfif _segment;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JfifMetadata"/> class.
        /// </summary>
        /// <param name="file">JPEG file, which contains the segment.</param>
        /// <param name="segment">The JFIF segment.</param>
        internal JfifMetadata(JpegFile file, AppSegmentJfif segment)
            : base("JFIF")
        {
            _file = file;
            _segment = segment;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the horizontal density.
        /// </summary>
        public int XDensity
        {
            get { return _segment.xDensity; }
        }

        /// <summary>
        /// Gets the vertical density.
        /// </summary>
        public int YDensity
        {
            get { return _segment.yDensity; }
        }

        /// <summary>
        /// Gets the units of density.
        /// </summary>
        internal JfifResolutionUnit ResolutionUnits
        {
            get { return _segment.units; }
        }

        /// <summary>
        /// Gets the thumbnail width.
        /// </summary>
        public int ThumbnailWidth
        {
            get { return _segment.thumbnailWidth; }
        }

        /// <summary>
        /// Gets the thumbnail height.
        /// </summary>
        public int ThumbnailHeight
        {
            get { return _segment.thumbnailHeight; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the thumbnail as 24-bit RGB data.
        /// </summary>
        public byte[] GetThumbnail24BitRGBData()
        {
            return _segment.thumbnailRgb;
        }

        /// <summary>
        /// Sets the density and its units.
        /// </summary>
        internal void SetDensity(int xDensity, int yDensity, JfifResolutionUnit units)
        {
            _segment.xDensity = xDensity;
            _segment.yDensity = yDensity;
            _segment.units = units;
            OnChanged(new MetadataNodeChangedEventArgs(this));
        }

        /// <summary>
        /// Sets the thumbnail width.
        /// </summary>
        internal void SetThumbnailWidth(int width)
        {
            _segment.thumbnailWidth = width;
            OnChanged(new MetadataNodeChangedEventArgs(this));
        }

        /// <summary>
        /// Sets the thumbnail height.
        /// </summary>
        internal void SetThumbnailHeight(int height)
        {
            _segment.thumbnailHeight = height;
            OnChanged(new MetadataNodeChangedEventArgs(this));
        }

        /// <summary>
        /// Sets the thumbnail as 24-bit RGB data.
        /// </summary>
        internal void SetThumbnail24BitRGBData(byte[] data)
        {
            _segment.thumbnailRgb = data ?? new byte[0];
            OnChanged(new MetadataNodeChangedEventArgs(this));
        }

        /// <summary>
        /// Removes the JFIF segment from JPEG file.
        /// </summary>
        protected override void OnRemoved()
        {
            if (_file != null && _file.JfifApplicationSegment == _segment)
                _file.JfifApplicationSegment = null;
        }

        #endregion

    }
}
