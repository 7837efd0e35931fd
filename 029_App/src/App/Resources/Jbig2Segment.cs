using Vintasoft.Imaging.Codecs.ImageFiles;

namespace App.Resources
{
    /// <summary>
    /// A segment of a JBIG2 file: its header and its data. The segment's offset is the offset of its data.
    /// </summary>
    internal class Jbig2Segment : ImageFileBlock
    {
        #region Fields

        /// <summary>
        /// The segment header.
        /// </summary>
        private SegmentHeader header;

        /// <summary>
        /// The encoding state (file) the segment belongs to.
        /// </summary>
        private Jbig2EncodingState state;

        /// <summary>
        /// The data of a segment read from a file.
        /// </summary>
        private byte[] rawData;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2Segment"/> class, read from the source.
        /// </summary>
        /// <param name="source">The source stream of bytes.</param>
        /// <param name="offset">Offset of the segment data.</param>
        /// <param name="header">The segment header.</param>
        internal Jbig2Segment(ImageFileSource source, long offset, SegmentHeader header)
            : base(source, offset)
        {
            this.header = header;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2Segment"/> class, made by the encoder.
        /// </summary>
        /// <param name="state">The encoding state.</param>
        internal Jbig2Segment(Jbig2EncodingState state)
            : base(null, 0)
        {
            this.state = state;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the segment header.
        /// </summary>
        internal SegmentHeader Header
        {
            get { return header; }
        }

        #endregion



        #region Methods

        #region INTERNAL

        internal SegmentHeader GetHeader()
        {
            return header;
        }

        internal void SetHeader(SegmentHeader value)
        {
            header = value;
        }

        internal Jbig2EncodingState GetEncodingState()
        {
            return state;
        }

        internal void SetEncodingState(Jbig2EncodingState value)
        {
            state = value;
        }

        internal byte[] GetRawData()
        {
            return rawData;
        }

        /// <summary>
        /// Reads the data of the segment from the source and parses it.
        /// </summary>
        /// <param name="file">The page being read; the segments of this code base need none.</param>
        /// <param name="reader">The decoding context.</param>
        internal virtual void ParseData(Vintasoft.Imaging.Codecs.Jbig2.Jbig2Page file, SegmentDecodingContext reader)
        {
            this.Source.Position = this.Offset;
            rawData = this.Source.ReadBytes(header.GetDataLength());
            this.Source.Position = this.Offset;
            Parse();
        }

        /// <summary>
        /// Returns the data of the segment as read from the source.
        /// </summary>
        internal byte[] GetDataBuffer()
        {
            return rawData;
        }

        /// <summary>
        /// Returns the length of the segment data.
        /// </summary>
        internal int GetDataLength()
        {
            int length;
            GetSegmentData(out length);
            return length;
        }

        /// <summary>
        /// Returns the data of this segment; by default the data as it stands in the source.
        /// </summary>
        /// <param name="length">The length of the data.</param>
        internal virtual byte[] GetSegmentData(out int length)
        {
            if (rawData != null)
            {
                length = rawData.Length;
                return rawData;
            }
            length = header.GetDataLength();
            if (this.Source == null)
            {
                length = 0;
                return new byte[0];
            }
            this.Source.Position = this.Offset;
            return this.Source.ReadBytes(length);
        }

        #endregion

        #region PROTECTED

        /// <summary>
        /// Parses the segment data; the data of this segment type is not parsed.
        /// </summary>
        protected override void Parse()
        {
        }

        /// <summary>
        /// Writes the segment data; the file writes the header on its own, before the data.
        /// </summary>
        /// <param name="source">The source stream of bytes.</param>
        protected override void Write(ImageFileSource source)
        {
            int length;
            byte[] data = GetSegmentData(out length);
            source.WriteBytes(data, 0, length);
        }

        #endregion

        #endregion
    }
}
