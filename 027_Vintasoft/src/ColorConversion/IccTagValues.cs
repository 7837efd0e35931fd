using System;
using System.Text;

using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    /// <summary>
    /// A tag value of an ICC profile: its type signature, its parsed state and its fixed-point
    /// numbers.
    /// </summary>
    partial class TypedImageBlock
    {
        /// <summary>
        /// Marks the value as parsed.
        /// </summary>
        internal void MarkParsed()
        {
            parsed = true;
        }

        /// <summary>
        /// Gets the type signature of the value.
        /// </summary>
        internal FourCcCode GetTypeSignature()
        {
            return binTag;
        }

        /// <summary>
        /// Reads an s15Fixed16 number at the position of the source.
        /// </summary>
        internal double ReadS15Fixed16()
        {
            return (int)Source.ReadUInt32() / 65536.0;
        }
    }

    /// <summary>
    /// An entry of the tag table of an ICC profile and the value it points to.
    /// </summary>
    partial class KindedImageBlock
    {
        TypedImageBlock data;

        /// <summary>
        /// Gets the tag signature.
        /// </summary>
        internal TagCode Signature
        {
            get { return tag; }
        }

        /// <summary>
        /// Gets or sets the tag value (tags with the same offset and length share one value).
        /// </summary>
        internal TypedImageBlock Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Reads the tag value from the profile.
        /// </summary>
        internal void Init()
        {
            long position = Source.Position;
            Source.Position = Offset;
            data = EmptyBlock.CreateTagValue(Source, Length);
            Source.Position = position;
        }

        /// <summary>
        /// Gets the tag value, reading it when it is not read yet.
        /// </summary>
        internal TypedImageBlock GetTagValue()
        {
            if (data == null)
                Init();
            return data;
        }

        /// <summary>
        /// Marks the tag as read.
        /// </summary>
        internal void EnsureRead()
        {
            if (data == null)
                Init();
        }
    }

    partial class EmptyBlock
    {
        /// <summary>
        /// Creates the tag value that starts at the position of the source, by its type
        /// signature. The value's offset is the one after the signature and its length leaves
        /// the signature out; a negative length means the value finds its length when parsed.
        /// </summary>
        internal static TypedImageBlock CreateTagValue(ImageFileSource source, long length)
        {
            FourCcCode type = (FourCcCode)source.ReadUInt32();
            long offset = source.Position;
            if (length >= 0)
                length -= 4;
            switch (type)
            {
                case FourCcCode.Curve:
                    return new CurveBlock(source, offset, length);
                case FourCcCode.Parametric:
                    return new ParametricCurveBlock(source, offset, length);
                case FourCcCode.Lut16:
                    return new Lut16Block(source, offset, length);
                case FourCcCode.Lut8:
                    return new Lut8Block(source, offset, length);
                case FourCcCode.LutAToB:
                case FourCcCode.LutBToA:
                    return new LutAtoBBlock(source, offset, length, type);
                case FourCcCode.Xyz:
                    return new ColorantTableBlock(source, offset, length);
                case FourCcCode.Text:
                    return new TextBlock(source, offset, length);
                case FourCcCode.Description:
                    return new TextDescriptionBlock(source, offset, length);
                case FourCcCode.MultiLocalizedUnicode:
                    return new NameTable(source, offset, length);
                default:
                    return new TypedImageBlock(source, offset, length, type);
            }
        }
    }

    /// <summary>
    /// A text description tag value ('desc'): the ASCII description.
    /// </summary>
    class TextDescriptionBlock : TypedImageBlock
    {
        string description;

        internal TextDescriptionBlock(ImageFileSource fileSource, long offset, long length)
            : base(fileSource, offset, length, FourCcCode.Description)
        {
        }

        protected override void Parse()
        {
            long position = Source.Position;
            Source.Position = Offset + 4;
            int count = (int)Source.ReadUInt32();
            if (count < 0 || (Length >= 0 && count > Length - 8))
            {
                Source.Position = position;
                throw new FormatException();
            }
            description = Encoding.ASCII.GetString(Source.ReadBytes(count)).TrimEnd('\0');
            Source.Position = position;
            MarkParsed();
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        internal string GetDescription()
        {
            if (!IsParsed())
                Parse();
            return description;
        }
    }

    partial class ColorantTableBlock
    {
        /// <summary>
        /// Gets the XYZ numbers of the value.
        /// </summary>
        internal ColorTriple[] GetColors()
        {
            if (!IsParsed())
                Parse();
            return colors;
        }
    }

    partial class RawTagBlock
    {
        /// <summary>
        /// Gets the tone curve of the tag (null for the identity curve).
        /// </summary>
        internal double[] Table
        {
            get { return ((CurveBlockBase)GetTagValue()).GetForwardCurve(); }
        }

        /// <summary>
        /// Gets the inverse of the tone curve of the tag.
        /// </summary>
        internal bool TryGetInverted(out double[] values)
        {
            return ((CurveBlockBase)GetTagValue()).TryGetCurveValues(out values);
        }
    }

    partial class ReservedTagBlock
    {
        /// <summary>
        /// Gets the stages of a device to PCS lookup table tag.
        /// </summary>
        internal void GetComponentsForTransformSourceToPcs(ColorSpaceType sourceSpace, ColorSpaceType pcsSpace,
            out double[][] curvesA, out double[][] clut, out double[][] curvesM, out Matrix3x3 matrix,
            out XyzVector offset, out double[][] curvesB, out int numOfInputs, out int[] numOfGridPoints)
        {
            LutAtoBBlock lut = GetTagValue() as LutAtoBBlock;
            if (lut == null)
            {
                GetLutStages(GetTagValue(), sourceSpace, pcsSpace, out curvesA, out clut, out numOfGridPoints, out curvesB);
                curvesM = null;
                matrix = default(Matrix3x3);
                offset = default(XyzVector);
            }
            else
                lut.GetChannelData(sourceSpace, pcsSpace, out curvesA, out clut, out curvesM, out matrix, out offset, out curvesB, out numOfGridPoints);
            numOfInputs = numOfGridPoints != null && numOfGridPoints.Length > 0 ? numOfGridPoints[0] : 0;
        }

        /// <summary>
        /// Gets the stages of a lut16 or lut8 tag: input tables, CLUT and output tables (the
        /// matrix of these tags serves XYZ input only and is left out).
        /// </summary>
        internal static void GetLutStages(TypedImageBlock value, ColorSpaceType inputSpace, ColorSpaceType outputSpace,
            out double[][] inputCurves, out double[][] clut, out int[] numOfGridPoints, out double[][] outputCurves)
        {
            if (value is Lut16Block)
                ((Lut16Block)value).GetStages(inputSpace, outputSpace, out inputCurves, out clut, out numOfGridPoints, out outputCurves);
            else if (value is Lut8Block)
                ((Lut8Block)value).GetStages(out inputCurves, out clut, out numOfGridPoints, out outputCurves);
            else
                throw new NotSupportedException();
        }
    }

    partial class OpaqueTagBlock
    {
        /// <summary>
        /// Gets the stages of a PCS to device lookup table tag.
        /// </summary>
        internal void GetComponentsForTransformPcsToSource(ColorSpaceType pcsSpace, ColorSpaceType destSpace,
            out double[][] curvesA, out double[][] clut, out double[][] curvesM, out Matrix3x3 matrix,
            out XyzVector offset, out double[][] curvesB, out int numOfInputs, out int[] numOfGridPoints)
        {
            LutAtoBBlock lut = GetTagValue() as LutAtoBBlock;
            if (lut == null)
            {
                ReservedTagBlock.GetLutStages(GetTagValue(), pcsSpace, destSpace, out curvesA, out clut, out numOfGridPoints, out curvesB);
                curvesM = null;
                matrix = default(Matrix3x3);
                offset = default(XyzVector);
            }
            else
                lut.GetChannelData(pcsSpace, destSpace, out curvesA, out clut, out curvesM, out matrix, out offset, out curvesB, out numOfGridPoints);
            numOfInputs = numOfGridPoints != null && numOfGridPoints.Length > 0 ? numOfGridPoints[0] : 0;
        }
    }
}
