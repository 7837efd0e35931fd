/*
 * Parses an 8-bit lookup block: both channel counts must be 1, 3 or 4, each input and output table
 * has exactly 256 byte entries, and the CLUT takes one byte per value. Parse stores the raw bytes
 * and restores the source position. GetStages, parsing first if needed, expands the tables into
 * curves and splits the interleaved CLUT into one 0..1 array per output channel, with no PCS
 * rescaling of any kind.
 */
using System;

namespace ColorConversion
{
    internal class Lut8Block : TypedImageBlock
    {
        private Int32 inputChannels;

        private Int32 outputChannels;

        /// <summary>
        /// One grid size shared by every input dimension.
        /// </summary>
        private Int32 gridPoints;

        /// <summary>
        /// Total CLUT values across all output channels, one byte each.
        /// </summary>
        private Int32 clutSize;

        private Byte[][] inputTables;

        private Byte[] clutValues;

        private Byte[][] outputTables;

        internal Lut8Block(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source,
            long offset, long length) :
            base(source, offset, length, FourCcCode.Lut8)
        { }

        protected override void Parse()
        {
            long position = Source.Position;
            Source.Position = Offset;
            Source.Position += 4L;
            inputChannels = Source.ReadByte();
            outputChannels = Source.ReadByte();
            gridPoints = Source.ReadByte();
            // Unsupported channel counts throw before any table is read.
            if (inputChannels != 1 &&
                inputChannels != 3 &&
                inputChannels != 4)
            {
                throw new NotSupportedException();
            }
            if (outputChannels != 1 &&
                outputChannels != 3 &&
                outputChannels != 4)
            {
                throw new NotSupportedException();
            }
            // One byte after the counts is skipped, then the nine fixed-point values are read so
            // that the tables after them line up.
            Source.Position += 1L;
            Double m00 = ReadS15Fixed16();
            Double m01 = ReadS15Fixed16();
            Double m02 = ReadS15Fixed16();
            Double m10 = ReadS15Fixed16();
            Double m11 = ReadS15Fixed16();
            Double m12 = ReadS15Fixed16();
            Double m20 = ReadS15Fixed16();
            Double m21 = ReadS15Fixed16();
            Double m22 = ReadS15Fixed16();
            new Matrix3x3(m00, m01, m02, m10, m11, m12, m20, m21, m22);
            inputTables = new Byte[inputChannels][];
            for (Int32 channel = 0; channel < inputChannels; channel++)
            {
                // Table size is fixed at 256 here, unlike the 16-bit block, which reads its entry
                // counts from the data.
                inputTables[channel] = new Byte[256];
                for (Int32 i = 0; i < 256; i++)
                {
                    inputTables[channel][i] = Source.ReadByte();
                }
            }
            // E.g. 9 grid points, 4 inputs and 3 outputs give 6561 × 3 = 19683 CLUT bytes;
            // anything over the limit throws before the read.
            long clutLength = (Int64)(Math.Pow(gridPoints, inputChannels) * outputChannels);
            if (clutLength > 67108864L)
            {
                throw new Exception(StringTable.lgy());
            }
            clutSize = (Int32)clutLength;
            clutValues = Source.ReadBytes(clutSize);
            outputTables = new Byte[outputChannels][];
            for (Int32 channel = 0; channel < outputChannels; channel++)
            {
                outputTables[channel] = new Byte[256];
                for (Int32 i = 0; i < 256; i++)
                {
                    outputTables[channel][i] = Source.ReadByte();
                }
            }
            Source.Position = position;
            MarkParsed();
        }

        /// <summary>
        /// Gets the input tables, the CLUT (an array of values 0..1 for each output channel) with
        /// its grid points for each input, and the output tables; an identity table gives null.
        /// </summary>
        internal void GetStages(out Double[][] inputCurves, out Double[][] clut, out Int32[] clutGridPoints, out Double[][] outputCurves)
        {
            if (!IsParsed())
                Parse();
            inputCurves = new Double[inputChannels][];
            for (Int32 channel = 0; channel < inputChannels; channel++)
                inputCurves[channel] = CurveTables.ExpandCurve8(inputTables[channel]);
            clutGridPoints = new Int32[inputChannels];
            for (Int32 channel = 0; channel < inputChannels; channel++)
                clutGridPoints[channel] = gridPoints;
            clut = new Double[outputChannels][];
            for (Int32 channel = 0; channel < outputChannels; channel++)
                clut[channel] = new Double[clutSize / outputChannels];
            for (Int32 i = 0; i < clutSize; i++)
                clut[i % outputChannels][i / outputChannels] = clutValues[i] / 255.0;
            outputCurves = new Double[outputChannels][];
            for (Int32 channel = 0; channel < outputChannels; channel++)
                outputCurves[channel] = CurveTables.ExpandCurve8(outputTables[channel]);
        }
    }
}
