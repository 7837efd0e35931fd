using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace App.Resources
{
    /// <summary>
    /// A pattern dictionary segment (ITU-T T.88): the patterns a halftone region draws,
    /// coded as one collective bitmap.
    /// </summary>
    internal sealed class PatternDictionarySegment : Jbig2Segment
    {
        #region Fields

        private PatternDictionaryParams patternParams = new PatternDictionaryParams();
        private byte[] codedData;
        private BinaryBitmap[] patterns;

        #endregion



        #region Constructors

        internal PatternDictionarySegment(ImageFileSource source, long offset, SegmentHeader header)
            : base(source, offset, header)
        {
        }

        #endregion



        #region Methods

        internal int GetPatternWidth()
        {
            return patternParams.GetPatternWidth();
        }

        internal int GetPatternHeight()
        {
            return patternParams.GetPatternHeight();
        }

        /// <summary>
        /// Returns the patterns, decoding them first.
        /// </summary>
        internal BinaryBitmap[] GetPatterns()
        {
            if (patterns == null)
                patterns = RegionDecoder.DecodePatternDictionary(patternParams, codedData, new DataSource()).ToArray();
            return patterns;
        }

        /// <summary>
        /// Parses the flags (HDMMR in bit 0, HDTEMPLATE in bits 1 and 2), HDPW, HDPH and GRAYMAX.
        /// </summary>
        protected override void Parse()
        {
            byte flags = this.Source.ReadByte();
            patternParams.SetMmr((flags & 1) != 0);
            patternParams.SetTemplate((flags >> 1) & 3);
            patternParams.SetPatternWidth(this.Source.ReadByte());
            patternParams.SetPatternHeight(this.Source.ReadByte());
            patternParams.SetGrayMax(this.Source.ReadUInt32());
            int dataLength = GetHeader().GetDataLength() - 7;
            if (dataLength < 0)
                throw new Jbig2DecoderException(LevelCode.Error);
            codedData = this.Source.ReadBytes(dataLength);
        }

        #endregion
    }
}
