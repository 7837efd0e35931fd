/*
 * Reads a curve block whose entry count picks its form: zero entries means identity, one entry is
 * a gamma read from two bytes, and more entries form a table of 16-bit samples. Parsing is lazy,
 * and each method below parses on first use. GetForwardCurve gives the curve as a sampled table
 * and TryGetCurveValues gives its inverse, with null standing for an identity curve in both.
 */
using System;

namespace ColorConversion
{
    internal class CurveBlock : CurveBlockBase
    {
        private Double gamma;

        private UInt16[] table;

        /// <summary>
        /// Set by Parse to Identity, Gamma or Table; gamma is only meaningful for Gamma and table
        /// only for Table.
        /// </summary>
        private Quality curveType;

        internal CurveBlock(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source,
            long offset, long length) :
            base(source, offset, length, FourCcCode.Curve)
        { }

        /// <summary>
        /// Parses on first call, so the type is valid even before any curve is requested.
        /// </summary>
        internal Quality CurveType()
        {
            if (!IsParsed())
            {
                Parse();
            }
            return curveType;
        }

        protected override void Parse()
        {
            long position = Source.Position;
            Source.Position = Offset;
            Source.Position += 4L;
            // The 32-bit count decides the form: 0 gives Identity, 1 gives Gamma read from the
            // next two bytes, and any larger value gives a table of that many 16-bit entries.
            UInt32 count = Source.ReadUInt32();
            if (count == 0u)
            {
                curveType = Quality.Identity;
            }
            else if (count == 1u)
            {
                curveType = Quality.Gamma;
                Byte high = Source.ReadByte();
                Byte low = Source.ReadByte();
                gamma = FixedPointConverter.ReadFixed88(high, low);
            }
            else
            {
                curveType = Quality.Table;
                table = new UInt16[count];
                for (Int32 i = 0; i < count; i++)
                {
                    table[i] = Source.ReadUInt16();
                }
            }
            // The length is recomputed from the bytes consumed, counted from 4 bytes before
            // Offset, so a block created without a known size ends up with its real one; e.g. a
            // Gamma curve reads 4 + 4 + 2 bytes past Offset, giving 14.
            SetLength(Source.Position - Offset + 4L);
            Source.Position = position;
            MarkParsed();
        }

        internal override Double[] GetForwardCurve()
        {
            if (!IsParsed())
            {
                Parse();
            }
            switch (curveType)
            {
                case Quality.Gamma:
                    // A gamma within 1E-05 of 1 counts as identity, so null is returned rather
                    // than a table that changes nothing.
                    if (Math.Abs(gamma - 1.0) < 1E-05)
                    {
                        return null;
                    }
                    return CurveTables.CreateGammaCurve(gamma);
                case Quality.Identity:
                    return null;
                case Quality.Table:
                    return CurveTables.ExpandCurve16(table);
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Builds the inverse of the forward curve, either from the reciprocal gamma or from a
        /// table inverted by CurveTables; true with null values still means identity.
        /// </summary>
        internal override Boolean TryGetCurveValues(out Double[] values)
        {
            if (!IsParsed())
            {
                Parse();
            }
            values = null;
            switch (curveType)
            {
                case Quality.Gamma:
                    // A zero gamma has no reciprocal, so the call reports failure instead.
                    if (gamma == 0.0)
                    {
                        return false;
                    }
                    if (Math.Abs(gamma - 1.0) >= 1E-05)
                    {
                        // E.g. gamma 2.2 gives a curve with exponent 1 / 2.2, about 0.4545.
                        values = CurveTables.CreateGammaCurve(1.0 / gamma);
                    }
                    else
                    {
                        values = null;
                    }
                    return true;
                case Quality.Identity:
                    values = null;
                    return true;
                case Quality.Table:
                    // If CurveTables cannot invert the table, false is returned to the caller.
                    if (!CurveTables.TryBuildInverseCurve16(table, out values))
                    {
                        return false;
                    }
                    return true;
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
