using ColorConversion;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents an application segment (APPn) of JPEG file, which is kept as raw data.
    /// </summary>
    public class JpegApplicationSegmentMetadata : MetadataNode
    {
        #region Fields

        /// <summary>
        /// JPEG file, which contains the segment; null for a segment that is not in a file yet.
        /// </summary>
        JpegFile _file;

        /// <summary>
        /// The application segment.
        /// </summary>
        ApplicationSegment _segment;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegApplicationSegmentMetadata"/> class.
        /// </summary>
        /// <param name="markerCode">Marker code of application segment.</param>
        /// <param name="data">Data of application segment.</param>
        public JpegApplicationSegmentMetadata(ApplicationMarkerCode markerCode, byte[] data)
            : this(null, new AppSegment((JpegMarker)(ushort)markerCode, data))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegApplicationSegmentMetadata"/> class.
        /// </summary>
        /// <param name="file">JPEG file, which contains the segment.</param>
        /// <param name="segment">The application segment.</param>
        internal JpegApplicationSegmentMetadata(JpegFile file, ApplicationSegment segment)
            : base(segment.GetMarker().ToString())
        {
            _file = file;
            _segment = segment;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the marker code of application segment.
        /// </summary>
        public ApplicationMarkerCode MarkerCode
        {
            get { return (ApplicationMarkerCode)(ushort)_segment.GetMarker(); }
        }

        /// <summary>
        /// Gets the data of application segment.
        /// </summary>
        public byte[] Data
        {
            get { return _segment.GetData(); }
        }

        /// <summary>
        /// Gets the application segment.
        /// </summary>
        internal ApplicationSegment ApplicationSegment
        {
            get { return _segment; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Removes the application segment from JPEG file.
        /// </summary>
        protected override void OnRemoved()
        {
            if (_file != null)
                _file.GetSegments().Remove(_segment);
        }

        #endregion

    }
}
