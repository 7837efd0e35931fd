/*
 * Parses a 16-bit lookup block of input tables, a colour lookup table (CLUT) and output tables,
 * after checking that both channel counts are 1, 3 or 4. Parse keeps the raw 16-bit tables and
 * CLUT bytes and restores the source position. GetStages, which parses first if needed, expands
 * the tables into curves, splits the interleaved CLUT into one array per output channel scaled to
 * 0..1, and rescales the outer curves when a side is a PCS space, using the factor from
 * GetPcsScale.
 */
using System;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    internal class Lut16Block : TypedImageBlock
    {
        private Int32 inputChannels;

        private Int32 outputChannels;

        /// <summary>
        /// One grid size shared by every input dimension; GetStages copies it into each entry of
        /// clutGridPoints.
        /// </summary>
        private Int32 gridPoints;

        private Int32 inputEntries;

        private Int32 outputEntries;

        /// <summary>
        /// Total CLUT values across all output channels, not per channel; each takes 2 bytes in
        /// clutData.
        /// </summary>
        private Int32 clutSize;

        private UInt16[][] inputTables;

        private Byte[] clutData;

        private UInt16[][] outputTables;

        internal Lut16Block(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source,
            long offset, long length) :
            base(source, offset, length, FourCcCode.Lut16)
        { }

        protected override void Parse()
        {
            long position = Source.Position;
            Source.Position = Offset;
            Source.Position += 4L;
            inputChannels = Source.ReadByte();
            outputChannels = Source.ReadByte();
            gridPoints = Source.ReadByte();
            // Channel counts other than 1, 3 or 4 throw NotSupportedException before any table is
            // read.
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
            // One byte after the three counts is skipped.
            Source.Position += 1L;
            // The nine fixed-point values are read so that the entry counts and tables after them
            // start at the right position.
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
            // The two entry counts size every input table and every output table; each entry is a
            // 16-bit value.
            inputEntries = Source.ReadUInt16();
            outputEntries = Source.ReadUInt16();
            inputTables = new UInt16[inputChannels][];
            for (Int32 channel = 0; channel < inputChannels; channel++)
            {
                inputTables[channel] = new UInt16[inputEntries];
                for (Int32 i = 0; i < inputEntries; i++)
                {
                    inputTables[channel][i] = Source.ReadUInt16();
                }
            }
            // The CLUT holds gridPoints to the power inputChannels points, each with one value per
            // output; e.g. 17 grid points, 3 inputs and 3 outputs give 4913 × 3 = 14739 values, or
            // 29478 bytes.
            long clutLength = (Int64)(Math.Pow(gridPoints, inputChannels) * outputChannels);
            // Larger CLUTs are refused before the cast to Int32 and before any CLUT byte is read.
            if (clutLength > 67108864L)
            {
                throw new Exception(StringTable.lgy());
            }
            clutSize = (Int32)clutLength;
            clutData = Source.ReadBytes(clutSize * 2);
            outputTables = new UInt16[outputChannels][];
            for (Int32 channel = 0; channel < outputChannels; channel++)
            {
                outputTables[channel] = new UInt16[outputEntries];
                for (Int32 i = 0; i < outputEntries; i++)
                {
                    outputTables[channel][i] = Source.ReadUInt16();
                }
            }
            Source.Position = position;
            MarkParsed();
        }

        /// <summary>
        /// Gets the input tables, the CLUT (an array of values 0..1 for each output channel) with
        /// its grid points for each input, and the output tables; an identity table gives null.
        /// PCS values are given as lutAtoB tags give them: lut16 holds XYZ 1.0 at 0x8000 and Lab
        /// in the legacy encoding, L 100 at 0xFF00.
        /// </summary>
        internal void GetStages(ColorSpaceType inputSpace, ColorSpaceType outputSpace,
            out Double[][] inputCurves, out Double[][] clut, out Int32[] clutGridPoints, out Double[][] outputCurves)
        {
            if (!IsParsed())
                Parse();
            inputCurves = new Double[inputChannels][];
            for (Int32 channel = 0; channel < inputChannels; channel++)
                inputCurves[channel] = CurveTables.ExpandCurve16(inputTables[channel]);
            clutGridPoints = new Int32[inputChannels];
            for (Int32 channel = 0; channel < inputChannels; channel++)
                clutGridPoints[channel] = gridPoints;
            clut = new Double[outputChannels][];
            for (Int32 channel = 0; channel < outputChannels; channel++)
                clut[channel] = new Double[clutSize / outputChannels];
            // Values are interleaved by output channel, so value i goes to channel i %
            // outputChannels at point i / outputChannels; with 3 outputs, value 7 is channel 1,
            // point 2. Each byte pair is joined into a 16-bit value and divided by 65535.
            for (Int32 i = 0; i < clutSize; i++)
                clut[i % outputChannels][i / outputChannels] = FixedPointConverter.ToUInt16(clutData[2 * i], clutData[2 * i + 1]) / 65535.0;
            outputCurves = new Double[outputChannels][];
            for (Int32 channel = 0; channel < outputChannels; channel++)
                outputCurves[channel] = CurveTables.ExpandCurve16(outputTables[channel]);
            Double inputScale = GetPcsScale(inputSpace);
            Double outputScale = GetPcsScale(outputSpace);
            // The loop is skipped when the scale is 1, so non-PCS sides keep their curves as they
            // are, nulls included.
            for (Int32 channel = 0; channel < inputChannels && inputScale != 1; channel++)
            {
                // A null identity curve must become a real table before it can be stretched.
                inputCurves[channel] = inputCurves[channel] ?? CurveTables.CreateIdentityCurve();
                ColorConstants.StretchCurve(inputCurves[channel], inputScale);
            }
            for (Int32 channel = 0; channel < outputChannels && outputScale != 1; channel++)
            {
                outputCurves[channel] = outputCurves[channel] ?? CurveTables.CreateIdentityCurve();
                // Output curves are multiplied rather than stretched; e.g. for PCSXYZ, a curve
                // value of 32768 / 65535 times 65535 / 32768 gives 1.0.
                for (Int32 i = 0; i < outputCurves[channel].Length; i++)
                    outputCurves[channel][i] *= outputScale;
            }
        }

        /// <summary>
        /// Returns 65535 / 32768 for PCSXYZ, about 2.0, and 65535 / 65280 for PCSLab, about 1.0039;
        /// any other space gets 1, which leaves its curves unchanged.
        /// </summary>
        static Double GetPcsScale(ColorSpaceType space)
        {
            if (space == ColorSpaceType.PCSXYZ)
                return 65535.0 / 32768.0;
            return space == ColorSpaceType.PCSLab ? 65535.0 / 65280.0 : 1;
        }
    }
}
