using System;

namespace ColorConversion
{
    internal partial class ParametricCurveBlock : CurveBlockBase
    {
        private ChannelOrder functionType;

        private Double coefficientA;

        private Double coefficientB;

        private Double coefficientC;

        private Double coefficientD;

        private Double coefficientE;

        private Double coefficientF;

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
            Source.Position += 2L;
            switch (functionType)
            {
                case ChannelOrder.Gamma:
                    gamma = dez();
                    SetLength(Source.Position - Offset + 4L);
                    Source.Position = position;
                    dey();
                    break;
                case ChannelOrder.Cie122:
                    gamma = dez();
                    coefficientA = dez();
                    coefficientB = dez();
                    SetLength(Source.Position - Offset + 4L);
                    Source.Position = position;
                    dey();
                    break;
                case ChannelOrder.Iec61966:
                    gamma = dez();
                    coefficientA = dez();
                    coefficientB = dez();
                    coefficientC = dez();
                    SetLength(Source.Position - Offset + 4L);
                    Source.Position = position;
                    dey();
                    return;
                case ChannelOrder.Srgb:
                    gamma = dez();
                    coefficientA = dez();
                    coefficientB = dez();
                    coefficientC = dez();
                    coefficientD = dez();
                    SetLength(Source.Position - Offset + 4L);
                    Source.Position = position;
                    dey();
                    break;
                case ChannelOrder.Extended:
                    gamma = dez();
                    coefficientA = dez();
                    coefficientB = dez();
                    coefficientC = dez();
                    coefficientD = dez();
                    coefficientE = dez();
                    coefficientF = dez();
                    SetLength(Source.Position - Offset + 4L);
                    Source.Position = position;
                    dey();
                    break;
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
