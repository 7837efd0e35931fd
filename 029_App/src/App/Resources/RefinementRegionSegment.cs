using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace App.Resources
{
    /// <summary>
    /// A generic refinement region segment (ITU-T T.88): a region coded against a reference
    /// bitmap, the region of another segment or the part of the page it covers.
    /// </summary>
    internal sealed class RefinementRegionSegment : RegionSegment
    {
        #region Fields

        private byte refinementFlags;
        private sbyte[] adaptiveTemplate;
        private byte[] codedData;

        #endregion



        #region Constructors

        internal RefinementRegionSegment(ImageFileSource source, long offset, SegmentHeader header)
            : base(source, offset, header)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Decodes the region against the specified reference bitmap.
        /// </summary>
        internal BinaryBitmap Decode(BinaryBitmap reference)
        {
            RegionParams regionParams = new RegionParams();
            regionParams.SetWidth(GetWidth());
            regionParams.SetHeight(GetHeight());
            regionParams.SetTemplate((refinementFlags & 1) != 0);
            regionParams.SetTypicalPrediction((refinementFlags & 2) != 0);
            regionParams.SetReference(reference);
            regionParams.SetAdaptivePixels(adaptiveTemplate);
            DataSource source = new DataSource();
            source.Initialize(codedData);
            SetRegion(RegionDecoder.DecodeWithTypicalPrediction(regionParams, source));
            return GetRegion();
        }

        /// <summary>
        /// Parses the flags (GRTEMPLATE in bit 0, TPGRON in bit 1) and, for template 0, the adaptive pixels.
        /// </summary>
        protected override void Parse()
        {
            base.Parse();
            refinementFlags = this.Source.ReadByte();
            int headerLength = 18;
            if ((refinementFlags & 1) == 0)
            {
                adaptiveTemplate = this.Source.ReadSBytes(4);
                headerLength += 4;
            }
            int dataLength = GetHeader().GetDataLength() - headerLength;
            if (dataLength < 0)
                throw new Jbig2DecoderException(LevelCode.Error);
            codedData = this.Source.ReadBytes(dataLength);
        }

        #endregion
    }
}
