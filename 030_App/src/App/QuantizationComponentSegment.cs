namespace App
{
    /// <summary>
    /// Represents a QCC (quantization component) marker segment.
    /// </summary>
    internal class QuantizationComponentSegment : QuantizationSegment
    {
        #region Fields

        private int componentIndex;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="QuantizationComponentSegment"/> class.
        /// </summary>
        /// <param name="source">File source.</param>
        /// <param name="offset">Marker offset.</param>
        /// <param name="jp2File">The JPEG2000 file.</param>
        internal QuantizationComponentSegment(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, ParseContext jp2File)
            : base(source, offset, NavigationKey.QuantizationComponent, jp2File)
        {
        }

        #endregion



        #region Methods

        protected override void Parse()
        {
            // The component index is read as a single byte ahead of the shared quantization
            // fields, so the base parser must run after it.
            componentIndex = base.Source.ReadByte();
            base.Parse();
        }

        protected override void Write(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source)
        {
            WriteLastWritTimeAndAddress(source);

            // The index is written as one byte, so components above 255 cannot be written.
            source.WriteByte((byte)componentIndex);

            base.Write(source);
        }

        #endregion

    }
}
