/*
 * Parses a parametric curve block whose 16-bit function type, read into a ChannelOrder value, sets
 * how many fixed-point parameters follow: one for Gamma, three for Cie122, four for Iec61966, five
 * for Srgb and seven for Extended. Each case stores gamma first and then coefficients from A
 * onward, sets the block length from the bytes read and restores the source position.
 */
using System;

namespace ColorConversion
{
    internal partial class ParametricCurveBlock : CurveBlockBase
    {
        /// <summary>
        /// Selects which of the fields below Parse fills; coefficients beyond the type's parameter
        /// count are not touched.
        /// </summary>
        private ChannelOrder functionType;

        private Double coefficientA;

        private Double coefficientB;

        private Double coefficientC;

        private Double coefficientD;

        private Double coefficientE;

        private Double coefficientF;

        /// <summary>
        /// Read first in every case, before any coefficient.
        /// </summary>
        private Double gamma;

        internal ParametricCurveBlock(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source,
            long offset, long length) :
            base(source, offset, length, FourCcCode.Parametric)
        { }

        protected override void Parse()
        {
            long position = Source.Position;
            Source.Position = Offset;
            Source.Position += 4L;
            functionType = (ChannelOrder)Source.ReadUInt16();
            // Two bytes after the type are skipped before the parameters.
            Source.Position += 2L;
            switch (functionType)
            {
                case ChannelOrder.Gamma:
                    gamma = ReadS15Fixed16();
                    // The length counts from 4 bytes before Offset; if each parameter takes 4
                    // bytes, a Gamma curve ends 12 bytes past Offset and gets length 16, and an
                    // Extended one gets 40.
                    SetLength(Source.Position - Offset + 4L);
                    Source.Position = position;
                    MarkParsed();
                    break;
                case ChannelOrder.Cie122:
                    gamma = ReadS15Fixed16();
                    coefficientA = ReadS15Fixed16();
                    coefficientB = ReadS15Fixed16();
                    SetLength(Source.Position - Offset + 4L);
                    Source.Position = position;
                    MarkParsed();
                    break;
                case ChannelOrder.Iec61966:
                    gamma = ReadS15Fixed16();
                    coefficientA = ReadS15Fixed16();
                    coefficientB = ReadS15Fixed16();
                    coefficientC = ReadS15Fixed16();
                    SetLength(Source.Position - Offset + 4L);
                    Source.Position = position;
                    MarkParsed();
                    return;
                case ChannelOrder.Srgb:
                    gamma = ReadS15Fixed16();
                    coefficientA = ReadS15Fixed16();
                    coefficientB = ReadS15Fixed16();
                    coefficientC = ReadS15Fixed16();
                    coefficientD = ReadS15Fixed16();
                    SetLength(Source.Position - Offset + 4L);
                    Source.Position = position;
                    MarkParsed();
                    break;
                case ChannelOrder.Extended:
                    gamma = ReadS15Fixed16();
                    coefficientA = ReadS15Fixed16();
                    coefficientB = ReadS15Fixed16();
                    coefficientC = ReadS15Fixed16();
                    coefficientD = ReadS15Fixed16();
                    coefficientE = ReadS15Fixed16();
                    coefficientF = ReadS15Fixed16();
                    SetLength(Source.Position - Offset + 4L);
                    Source.Position = position;
                    MarkParsed();
                    break;
                default:
                    // Unknown types throw, so the block is never marked parsed and the source
                    // position is not restored.
                    throw new NotSupportedException();
            }
        }
    }
}
