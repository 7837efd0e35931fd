namespace App
{
    using Vintasoft.Imaging.Codecs.ImageFiles;

    /// <summary>
    /// Represents a QCD (quantization default) marker segment: the quantization style byte
    /// (guard bits in the top 3 bits, style in the low 5) and one step size per subband.
    /// </summary>
    internal class QuantizationSegment : Segment
    {
        #region Fields

        byte _style;
        // Exponent (top 5 bits) and mantissa (low 11 bits) of each subband's step size;
        // with no quantization (style 0) only the exponent is stored.
        int[] _stepSizes;

        #endregion



        #region Constructors

        internal QuantizationSegment(ImageFileSource source, long offset, ParseContext jp2File)
            : this(source, offset, NavigationKey.QuantizationDefault, jp2File)
        {
        }

        protected QuantizationSegment(ImageFileSource source, long offset, NavigationKey key, ParseContext jp2File)
            : base(source, offset, key, jp2File)
        {
        }

        /// <summary>
        /// Creates a quantization default segment to be written.
        /// </summary>
        internal QuantizationSegment(byte style, int[] stepSizes, ParseContext jp2File)
            : base(NavigationKey.QuantizationDefault, jp2File)
        {
            _style = style;
            _stepSizes = stepSizes;
            SetLength(5 + stepSizes.Length * ((style & 0x1F) == 0 ? 1 : 2));
        }

        #endregion



        #region Properties

        internal byte Style
        {
            get { return _style; }
        }

        internal int[] StepSizes
        {
            get { return _stepSizes; }
        }

        #endregion



        #region Methods

        protected override void Parse()
        {
            _style = Source.ReadByte();
            bool reversible = (_style & 0x1F) == 0;
            long count = Offset + Length - Source.Position;
            if (!reversible)
                count /= 2;
            _stepSizes = new int[count];
            for (int i = 0; i < count; i++)
            {
                if (reversible)
                    _stepSizes[i] = (Source.ReadByte() >> 3) << 11;
                else
                    _stepSizes[i] = Source.ReadUInt16();
            }
        }

        protected override void Write(ImageFileSource source)
        {
            // QCC writes its own header and component index before these fields.
            if (Key == NavigationKey.QuantizationDefault)
                WriteLastWritTimeAndAddress(source);
            source.WriteByte(_style);
            bool reversible = (_style & 0x1F) == 0;
            for (int i = 0; i < _stepSizes.Length; i++)
            {
                if (reversible)
                    source.WriteByte((byte)((_stepSizes[i] >> 11) << 3));
                else
                    source.WriteUInt16((ushort)_stepSizes[i]);
            }
        }

        #endregion

    }
}
