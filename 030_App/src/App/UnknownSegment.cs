namespace App
{
    /// <summary>
    /// Represents a marker segment whose content is not parsed.
    /// </summary>
    internal class UnknownSegment : Segment
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UnknownSegment"/> class.
        /// </summary>
        /// <param name="source">File source.</param>
        /// <param name="offset">Marker offset.</param>
        /// <param name="token">Token.</param>
        /// <param name="jp2File">The JPEG2000 file.</param>
        internal UnknownSegment(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, NavigationKey token, ParseContext jp2File)
            : base(source, offset, token, jp2File)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Parsing reads nothing, so the segment's bytes are passed over by the caller using its
        /// length.
        /// </summary>
        protected override void Parse()
        {
        }

        #endregion

    }
}
