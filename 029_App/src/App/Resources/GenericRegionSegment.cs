using System;

namespace App.Resources
{
    /// <summary>
    /// The flags of a generic region segment (ITU-T T.88, 7.4.6.2): MMR, template and typical prediction.
    /// </summary>
    internal sealed class GenericRegionFlags
    {
        private readonly bool mmr;
        private readonly byte template;
        private readonly bool typicalPrediction;

        internal GenericRegionFlags(bool mmr, byte template, bool typicalPrediction)
        {
            this.mmr = mmr;
            this.template = template;
            this.typicalPrediction = typicalPrediction;
        }

        /// <summary>
        /// Bit 0 is MMR, bits 1 and 2 the template, bit 3 typical prediction; higher bits are
        /// dropped. Example: 0x0B gives MMR, template 1, typical prediction on, and ToByte returns
        /// 0x0B again.
        /// </summary>
        internal GenericRegionFlags(byte value)
            : this((value & 1) != 0, (byte)((value >> 1) & 3), (value & 8) != 0)
        {
        }

        internal bool IsMmr() { return mmr; }
        internal byte GetTemplate() { return template; }
        internal bool GetTypicalPrediction() { return typicalPrediction; }

        internal byte ToByte()
        {
            return (byte)((mmr ? 1 : 0) | (template << 1) | (typicalPrediction ? 8 : 0));
        }
    }

    /// <summary>
    /// A generic region segment (ITU-T T.88, 7.4.6): the region information, the flags, the
    /// adaptive pixels and the coded bitmap.
    /// </summary>
    internal sealed class GenericRegionSegment : RegionSegment
    {
        #region Fields

        private GenericRegionFlags flags = new GenericRegionFlags(0);
        private sbyte[] adaptiveTemplate;
        private BinaryBitmap bitmap;
        private byte[] codedData;

        #endregion



        #region Constructors

        internal GenericRegionSegment(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, SegmentHeader header)
            : base(source, offset, header)
        {
        }

        internal GenericRegionSegment(Jbig2EncodingState state, int width, int height)
            : base(state, width, height)
        {
        }

        #endregion



        #region Methods

        internal void SetFlags(GenericRegionFlags value)
        {
            flags = value;
        }

        internal void SetAdaptiveTemplate(sbyte[] value)
        {
            adaptiveTemplate = value;
        }

        internal void SetBitmap(BinaryBitmap value)
        {
            bitmap = value;
        }

        /// <summary>
        /// Codes the bitmap of the region with the flags and adaptive pixels of this segment.
        /// </summary>
        internal void Encode()
        {
            // MMR data carry no adaptive pixels and no typical prediction flags, so the arithmetic
            // coder is not used at all.
            if (flags.IsMmr())
            {
                codedData = MmrEncoder.Encode(bitmap);
                return;
            }
            int template = flags.GetTemplate();
            sbyte[] at = GetAdaptivePixels();
            ArithmeticEncoder encoder = new ArithmeticEncoder();
            int width = bitmap.GetWidth();
            // Starts as not typical, so the first flag coded is 1 exactly when the first row
            // compares equal.
            bool isTypical = false;
            for (int y = 0; y < bitmap.GetHeight(); y++)
            {
                if (flags.GetTypicalPrediction())
                {
                    bool isSame = true;
                    for (int x = 0; x < width && isSame; x++)
                        isSame = bitmap.GetPixel(x, y) == bitmap.GetPixel(x, y - 1);
                    // The bit coded is the change of the typical state, not the state: a run of
                    // rows each equal to the row above costs a 1 at its first row and a 0 for each
                    // further row.
                    encoder.Encode(GenericRegionDecoder.TypicalPredictionContexts[template], isSame != isTypical ? 1 : 0);
                    isTypical = isSame;
                    // A typical row codes no pixels; the decoder repeats the row above.
                    if (isTypical)
                        continue;
                }
                for (int x = 0; x < width; x++)
                    encoder.Encode(GenericRegionDecoder.GetContext(bitmap, x, y, template, at), bitmap.GetPixel(x, y));
            }
            // GetSegmentData writes codedData, so Encode must run before it for a segment built
            // for writing.
            codedData = encoder.Flush();
        }

        /// <summary>
        /// Decodes the region bitmap from the data read from the file.
        /// </summary>
        internal BinaryBitmap Decode()
        {
            GenericRegionParams regionParams = new GenericRegionParams();
            regionParams.SetMmr(flags.IsMmr());
            regionParams.SetWidth(GetWidth());
            regionParams.SetHeight(GetHeight());
            regionParams.SetTemplate(flags.GetTemplate());
            regionParams.SetTypicalPrediction(flags.GetTypicalPrediction());
            regionParams.SetAdaptivePixels(adaptiveTemplate);
            DataSource source = new DataSource();
            source.Initialize(codedData);
            SetRegion(new GenericRegionDecoder().Decode(regionParams, source));
            return GetRegion();
        }

        protected override void Parse()
        {
            base.Parse();
            flags = new GenericRegionFlags(this.Source.ReadByte());
            // 17 bytes of region information plus the flag byte.
            int headerLength = 18;
            if (!flags.IsMmr())
            {
                // Template 0 has four adaptive pixels, the others one; each is an x and a y byte.
                int count = flags.GetTemplate() == 0 ? 8 : 2;
                adaptiveTemplate = this.Source.ReadSBytes(count);
                headerLength += count;
            }
            int dataLength = GetHeader().GetDataLength() - headerLength;
            // A data length shorter than these fields means a corrupt header.
            if (dataLength < 0)
                throw new Vintasoft.Imaging.Codecs.Jbig2DecoderException(LevelCode.Error);
            codedData = this.Source.ReadBytes(dataLength);
        }

        internal override byte[] GetSegmentData(out int length)
        {
            // Raw data, when present, are returned as they are and take precedence over the
            // fields.
            if (GetRawData() != null)
            {
                length = GetRawData().Length;
                return GetRawData();
            }
            ByteWriter storage = new ByteWriter();
            int regionLength;
            storage.WriteBytes(base.GetSegmentData(out regionLength));
            storage.WriteByte(flags.ToByte());
            // Adaptive pixels go out only for arithmetic coding, matching Parse, which reads them
            // only then.
            if (!flags.IsMmr())
                storage.WriteSBytes(GetAdaptivePixels());
            storage.WriteBytes(codedData);
            byte[] data = storage.ToArray();
            length = data.Length;
            return data;
        }

        private sbyte[] GetAdaptivePixels()
        {
            // Always returns the count the template needs: a missing or shorter array is padded
            // with zeros, a longer one is cut.
            int count = flags.GetTemplate() == 0 ? 8 : 2;
            sbyte[] at = new sbyte[count];
            if (adaptiveTemplate != null)
                Array.Copy(adaptiveTemplate, at, Math.Min(count, adaptiveTemplate.Length));
            return at;
        }

        #endregion
    }
}
