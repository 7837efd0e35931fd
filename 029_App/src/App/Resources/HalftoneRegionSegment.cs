using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace App.Resources
{
    /// <summary>
    /// A halftone region segment (ITU-T T.88): a grid of gray-scale values, each drawn as a
    /// pattern of the pattern dictionary the segment refers to.
    /// </summary>
    internal sealed class HalftoneRegionSegment : RegionSegment
    {
        #region Fields

        private GrayScaleParams halftoneParams = new GrayScaleParams();
        private byte[] codedData;

        #endregion



        #region Constructors

        internal HalftoneRegionSegment(ImageFileSource source, long offset, SegmentHeader header)
            : base(source, offset, header)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Decodes the region with the patterns of the referred pattern dictionary.
        /// </summary>
        internal BinaryBitmap Decode(Jbig2EncodingState state)
        {
            PatternDictionarySegment dictionary = null;
            foreach (int number in GetHeader().GetReferredSegments())
            {
                int index = state.GetPageSegmentIndex(number);
                if (index >= 0 && state.GetCurrentSegments()[index] is PatternDictionarySegment)
                    dictionary = (PatternDictionarySegment)state.GetCurrentSegments()[index];
            }
            if (dictionary == null)
                throw new Jbig2DecoderException(LevelCode.Error);
            halftoneParams.SetWidth(GetWidth());
            halftoneParams.SetHeight(GetHeight());
            halftoneParams.SetPatternWidth(dictionary.GetPatternWidth());
            halftoneParams.SetPatternHeight(dictionary.GetPatternHeight());
            halftoneParams.SetPatterns(dictionary.GetPatterns());
            SetRegion(RegionDecoder.DecodeGrayScaleImage(halftoneParams, codedData, new DataSource()));
            return GetRegion();
        }

        /// <summary>
        /// Parses the flags (HMMR, HTEMPLATE, HENABLESKIP, HCOMBOP, HDEFPIXEL), the grid size and
        /// position and the grid vector.
        /// </summary>
        protected override void Parse()
        {
            base.Parse();
            byte flags = this.Source.ReadByte();
            halftoneParams.SetMmr((flags & 1) != 0);
            halftoneParams.SetTemplate((flags >> 1) & 3);
            halftoneParams.SetSkipEnabled((flags & 8) != 0);
            halftoneParams.SetCombinationOperator((ModeByte)((flags >> 4) & 7));
            halftoneParams.SetDefaultPixel((flags & 0x80) != 0);
            halftoneParams.SetGridWidth((int)this.Source.ReadUInt32());
            halftoneParams.SetGridHeight((int)this.Source.ReadUInt32());
            halftoneParams.SetGridX(this.Source.ReadInt32());
            halftoneParams.SetGridY(this.Source.ReadInt32());
            halftoneParams.SetVectorX(this.Source.ReadUInt16());
            halftoneParams.SetVectorY(this.Source.ReadUInt16());
            int dataLength = GetHeader().GetDataLength() - 38;
            if (dataLength < 0)
                throw new Jbig2DecoderException(LevelCode.Error);
            codedData = this.Source.ReadBytes(dataLength);
        }

        #endregion
    }
}
