/*
 * Parses a multi-stage lookup block that may hold B curves, a 3x3 matrix with offset, M curves, a
 * CLUT and A curves, each located by an offset from the tag start and left out when that offset is
 * zero. The same class serves both directions: the constructor records whether the type is
 * LutBToA, and GetCurveCounts then swaps which channel count sizes the A and B curve sets. Parse
 * stores the curve sub-blocks and raw CLUT bytes; GetChannelData later turns them into sampled
 * curves, per-channel CLUT arrays in 0..1 and the matrix, scaling the B curves when a side is
 * PCSXYZ.
 */
using System;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    internal class LutAtoBBlock : TypedImageBlock
    {
        private Int32 inputChannels;

        private Int32 outputChannels;

        /// <summary>
        /// Curve sub-blocks, one per channel on the B side; each is cast to CurveBlockBase when its
        /// values are read.
        /// </summary>
        private TypedImageBlock[] bCurves;

        private Matrix3x3 matrix;

        private XyzVector matrixOffset;

        private TypedImageBlock[] mCurves;

        private Byte[] clutData;

        private Int32 clutPrecision;

        /// <summary>
        /// Total CLUT values across all output channels; clutData holds clutPrecision bytes for
        /// each.
        /// </summary>
        private Int32 clutValueCount;

        private Int32[] gridPoints;

        private TypedImageBlock[] aCurves;

        /// <summary>
        /// True when the constructor's type is LutBToA; GetCurveCounts uses it to decide which
        /// channel count sizes each curve set.
        /// </summary>
        private Boolean isBToA;

        internal LutAtoBBlock(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source,
            long offset, long length, FourCcCode type) :
            base(source, offset, length, type)
        {
            isBToA = type == FourCcCode.LutBToA;
        }

        protected override void Parse()
        {
            long position = Source.Position;
            Source.Position = Offset;
            Source.Position += 4L;
            // Unlike the 8-bit and 16-bit blocks, no single grid size is read here; grid sizes
            // come per input from the CLUT section.
            inputChannels = Source.ReadByte();
            outputChannels = Source.ReadByte();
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
            int aCurveCount, bCurveCount;
            // Curve counts are fixed before the offsets are read, since every curve array below is
            // sized from them.
            GetCurveCounts(out aCurveCount, out bCurveCount);
            // Two bytes after the channel counts are skipped.
            Source.Position += 2L;
            var bCurvesOffset = (Int32)Source.ReadUInt32();
            var matrixDataOffset = (Int32)Source.ReadUInt32();
            var mCurvesOffset = (Int32)Source.ReadUInt32();
            var clutOffset = (Int32)Source.ReadUInt32();
            var aCurvesOffset = (Int32)Source.ReadUInt32();
            // Every sub-block offset is counted from 4 bytes before Offset, not from Offset
            // itself; e.g. an offset of 32 points at Offset + 28.
            var tagStart = Offset - 4L;
            // An offset of 0 marks a stage as absent, and its field then stays null.
            if (bCurvesOffset > 0)
            {
                bCurves = new TypedImageBlock[bCurveCount];
                var curvePosition = tagStart + bCurvesOffset;
                for (var i = 0; i < bCurves.Length; i++)
                {
                    Source.Position = curvePosition;
                    // The sub-block is created at the current position with length -1, and its
                    // real length comes back through GetLength.
                    bCurves[i] = EmptyBlock.CreateTagValue(Source, -1L);
                    // Curves are packed end to end on four-byte boundaries, so the next one starts
                    // after the rounded length of the previous one.
                    curvePosition += AlignToFourBytes(bCurves[i].GetLength());
                }
            }
            if (matrixDataOffset > 0)
            {
                Source.Position = tagStart + matrixDataOffset;
                var m00 = ReadS15Fixed16();
                var m01 = ReadS15Fixed16();
                var m02 = ReadS15Fixed16();
                var m10 = ReadS15Fixed16();
                var m11 = ReadS15Fixed16();
                var m12 = ReadS15Fixed16();
                var m20 = ReadS15Fixed16();
                var m21 = ReadS15Fixed16();
                var m22 = ReadS15Fixed16();
                // The three offset values follow the nine matrix values directly.
                var offsetX = ReadS15Fixed16();
                var offsetY = ReadS15Fixed16();
                var offsetZ = ReadS15Fixed16();
                matrix = new Matrix3x3(m00, m01, m02, m10, m11, m12, m20, m21, m22);
                matrixOffset = new XyzVector(offsetX, offsetY, offsetZ);
            }
            if (mCurvesOffset > 0)
            {
                // M curves sit between the matrix and the B side, so they take the B curve count.
                mCurves = new TypedImageBlock[bCurveCount];
                var curvePosition = tagStart + mCurvesOffset;
                for (var i = 0; i < mCurves.Length; i++)
                {
                    Source.Position = curvePosition;
                    mCurves[i] = EmptyBlock.CreateTagValue(Source, -1L);
                    curvePosition += AlignToFourBytes(mCurves[i].GetLength());
                }
            }
            if (clutOffset > 0)
            {
                Source.Position = tagStart + clutOffset;
                gridPoints = new Int32[inputChannels];
                for (var i = 0; i < inputChannels; i++)
                {
                    gridPoints[i] = Source.ReadByte();
                }
                // The grid sizes occupy a 16-byte field; the bytes beyond the input count are
                // skipped, e.g. 13 bytes with 3 inputs.
                Source.Position += 16 - inputChannels;
                // Precision 1 means one byte per CLUT value and 2 means two; any other value
                // throws.
                clutPrecision = Source.ReadByte();
                if (clutPrecision != 1 &&
                    clutPrecision != 2)
                {
                    throw new Exception();
                }
                // The value count is outputChannels times every grid size; e.g. 3 outputs and
                // grids 9, 9, 9 give 2187.
                long clutLength = outputChannels;
                for (var i = 0; i < gridPoints.Length; i++)
                {
                    clutLength *= gridPoints[i];
                }
                if (clutLength > 67108864L)
                {
                    throw new Exception(StringTable.lgy());
                }
                clutValueCount = (Int32)clutLength;
                // Three bytes after the precision are skipped before the data.
                Source.Position += 3L;
                clutData = Source.ReadBytes(clutPrecision * clutValueCount);
            }
            if (aCurvesOffset > 0)
            {
                aCurves = new TypedImageBlock[aCurveCount];
                var curvePosition = tagStart + aCurvesOffset;
                for (var i = 0; i < aCurves.Length; i++)
                {
                    Source.Position = curvePosition;
                    aCurves[i] = EmptyBlock.CreateTagValue(Source, -1L);
                    curvePosition += AlignToFourBytes(aCurves[i].GetLength());
                }
            }
            Source.Position = position;
            MarkParsed();
        }

        /// <summary>
        /// Parses first if needed. Stages that are absent come back null, or as default values for
        /// the matrix and offset.
        /// </summary>
        internal void GetChannelData(ColorSpaceType inputSpace, ColorSpaceType outputSpace, out Double[][] aCurveValues,
            out Double[][] clutValues, out Double[][] mCurveValues, out Matrix3x3 matrixValue, out XyzVector offsetValue,
            out Double[][] bCurveValues, out Int32[] clutGridPoints)
        {
            if (!IsParsed())
            {
                Parse();
            }
            aCurveValues = null;
            clutValues = null;
            clutGridPoints = null;
            mCurveValues = null;
            matrixValue = default(Matrix3x3);
            offsetValue = default(XyzVector);
            int aCurveCount, bCurveCount;
            GetCurveCounts(out aCurveCount, out bCurveCount);
            // The A curves and the CLUT are returned only together; if either is missing, both
            // stay null along with clutGridPoints.
            if (aCurves != null &&
                clutData != null)
            {
                aCurveValues = new Double[aCurveCount][];
                for (var i = 0; i < aCurveCount; i++)
                {
                    // A null entry from GetForwardCurve stands for an identity curve.
                    aCurveValues[i] = ((CurveBlockBase)aCurves[i]).GetForwardCurve();
                }
                // The parsed grid array itself is handed out, not a copy.
                clutGridPoints = gridPoints;
                clutValues = new Double[outputChannels][];
                // pointCount is the number of grid points; the data runs point by point, with all
                // output channels of one point side by side.
                var pointCount = clutValueCount / outputChannels;
                for (var channel = 0; channel < outputChannels; channel++)
                {
                    clutValues[channel] = new Double[pointCount];
                }
                var dataIndex = 0;
                if (clutPrecision == 1)
                {
                    for (var point = 0; point < pointCount; point++)
                    {
                        for (var channel = 0; channel < outputChannels; channel++)
                        {
                            clutValues[channel][point] = clutData[dataIndex] / 255.0;
                            dataIndex++;
                        }
                    }
                }
                else
                {
                    for (var point = 0; point < pointCount; point++)
                    {
                        for (var channel = 0; channel < outputChannels; channel++)
                        {
                            // Two bytes are joined into one 16-bit value, and dataIndex moves on
                            // by 2 for each.
                            var value = FixedPointConverter.ToUInt16(clutData[dataIndex], clutData[dataIndex + 1]);
                            clutValues[channel][point] = value / 65535.0;
                            dataIndex += 2;
                        }
                    }
                }
            }
            // The matrix and offset are returned only when M curves are present; otherwise they
            // stay default even if a matrix was parsed.
            if (mCurves != null)
            {
                mCurveValues = new Double[bCurveCount][];
                for (var i = 0; i < bCurveCount; i++)
                {
                    mCurveValues[i] = ((CurveBlockBase)mCurves[i]).GetForwardCurve();
                }
                matrixValue = matrix;
                offsetValue = matrixOffset;
            }
            // B curves are read in every case, with one entry for each B channel.
            bCurveValues = new Double[bCurveCount][];
            for (var i = 0; i < bCurveCount; i++)
            {
                var curve = ((CurveBlockBase)bCurves[i]).GetForwardCurve();
                // When both spaces are PCSXYZ and the curve is null, it stays null; otherwise a
                // PCSXYZ input stretches the curve and a PCSXYZ output multiplies its values, each
                // first turning a null curve into an identity table.
                if (inputSpace != ColorSpaceType.PCSXYZ ||
                    outputSpace != ColorSpaceType.PCSXYZ ||
                    curve != null)
                {
                    if (inputSpace == ColorSpaceType.PCSXYZ)
                    {
                        if (curve == null)
                        {
                            curve = CurveTables.CreateIdentityCurve();
                        }
                        // The stretch factor 65535 / 32768 is the same one Lut16Block uses for
                        // PCSXYZ.
                        ColorConstants.StretchCurve(curve, 65535.0 / 32768.0);
                    }
                    if (outputSpace == ColorSpaceType.PCSXYZ)
                    {
                        if (curve == null)
                        {
                            curve = CurveTables.CreateIdentityCurve();
                        }
                        for (var j = 0; j < curve.Length; j++)
                        {
                            // E.g. a curve value of 0.5 becomes about 0.99998.
                            curve[j] *= 65535.0 / 32768.0;
                        }
                    }
                }
                bCurveValues[i] = curve;
            }
        }

        /// <summary>
        /// For LutAtoB the A curves follow the inputs and the B curves the outputs; LutBToA swaps
        /// them, so 3 inputs and 4 outputs give 4 A curves and 3 B curves.
        /// </summary>
        private void GetCurveCounts(out Int32 aCurveCount, out Int32 bCurveCount)
        {
            if (isBToA)
            {
                aCurveCount = outputChannels;
                bCurveCount = inputChannels;
            }
            else
            {
                aCurveCount = inputChannels;
                bCurveCount = outputChannels;
            }
        }

        /// <summary>
        /// Rounds up to a multiple of 4; e.g. 14 becomes 16, and 16 stays 16.
        /// </summary>
        private static long AlignToFourBytes(long length)
        {
            return (length + 3L) / 4L * 4L;
        }
    }
}
