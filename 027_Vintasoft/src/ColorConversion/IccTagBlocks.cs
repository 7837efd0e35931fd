/*
 * Holds lazily parsed ICC tag blocks read from an ImageFileSource, plus helpers for curve tables
 * and fixed-point numbers. TypedImageBlock and KindedImageBlock record an offset, a length and a
 * type signature or tag code. TextBlock and NameTable override Parse to read their data on first
 * use; each moves the source, reads, restores the saved position and calls MarkParsed. NameBlock
 * picks between those two by its value's type signature to produce a name. CurveTables expands 8-
 * and 16-bit transfer functions into 256-entry tables in 0..1, returns null for linear ones, and
 * builds inverse 16-bit curves; FixedPointConverter decodes big-endian fixed-point fields.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
    #region OptionallyParsedImageFileBlock classes

    partial class TypedImageBlock : ImageFileBlock
    {
        /// <summary>
        /// binTag is the block's type signature, and parsed is the flag that IsParsed reports.
        /// </summary>
        FourCcCode binTag;
        bool parsed;

        internal TypedImageBlock(
            ImageFileSource fileSource,
            long offset,
            long length,
            FourCcCode binTag)
            : base(fileSource, offset)
        {
            // A negative length is allowed here; GetLength then falls back to Parse to learn the
            // real length.
            SetLength(length);
            this.binTag = binTag;
        }


        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsParsed()
        {
            return parsed;
        }


        public override string ToString()
        {
            // Signatures with an enum name print that name; any other value is rendered as four
            // ASCII characters inside the format string.
            if (Enum.IsDefined(typeof(FourCcCode), binTag))
                return binTag.ToString();

            return string.Format(StringTable.lvg(), CurveTables.FourCcToString((uint)binTag));
        }
        protected override void Parse()
        {
            // The base block has no data layout, so only subclasses that override Parse can be
            // read.
            throw new NotSupportedException();
        }

        internal long GetLength()
        {
            // A negative Length triggers at most one Parse, and if Length is still negative an
            // exception is thrown.
            if (Length < 0)
            {
                if (!IsParsed())
                    Parse();

                if (Length < 0)
                    throw new Exception();
            }

            return Length;
        }
    }


    static class CurveTables
    {
        internal static double[] ExpandCurve16(ushort[] transferFunction)
        {
            // Null tells the caller the curve is linear, so no table is built.
            if (IsLinearCurve16(transferFunction))
                return null;

            // The ends are fixed at 0 and 1 regardless of the first and last table entries.
            double[] result = new double[256];
            result[0] = 0;
            result[result.Length - 1] = 1;

            double floatIndex1 = 0;
            double floatIndex2 = 0;
            int tableStep = 65535;
            // tableIndex1 is the spacing between table entries in output-index units; a 3-entry
            // table gives 255 / 2 = 127.5, so its entries sit at 0, 127.5 and 255.
            double tableIndex1 = (result.Length - 1) / (double)(transferFunction.Length - 1);

            int i1 = 0;
            for (int i = 1; i < result.Length - 1; i++)
            {
                // The loop advances until floatIndex1 < i ≤ floatIndex2 (within 0.001), with i1
                // indexing the entry at floatIndex2.
                while (floatIndex2 + .001 < i)
                {
                    floatIndex1 = floatIndex2;
                    floatIndex2 += tableIndex1;
                    i1++;
                }
                if (Math.Abs(floatIndex2 - i) < 0.001)
                {
                    // An output index that falls on a table entry takes that entry, and dividing
                    // by 65535 maps it into 0..1.
                    result[i] = transferFunction[i1] / (double)tableStep;
                }
                else
                {
                    // a is the fraction of the way from the previous entry; with a 3-entry table
                    // and i = 51, a = 51 / 127.5 = 0.4, so the result is 0.6 of entry 0 plus 0.4
                    // of entry 1, both scaled by 1/65535.
                    double a = (i - floatIndex1) / tableIndex1;
                    result[i] = transferFunction[i1 - 1] / (double)tableStep * (1 - a) + transferFunction[i1] / (double)tableStep * a;
                }
            }
            return result;
        }

        internal static bool TryBuildInverseCurve16(ushort[] transferFunction, out double[] transferTable)
        {
            int length = transferFunction.Length;

            // A curve that does not run from 0 to 65535 throws instead of returning false.
            if (transferFunction[0] != 0 || transferFunction[length - 1] != 65535)
                throw new NotSupportedException();

            transferTable = null;

            // Any decreasing step returns false and leaves transferTable null; flat runs are
            // accepted.
            for (int i1 = 1; i1 < length; i1++)
                if (transferFunction[i1 - 1] > transferFunction[i1])
                    return false;

            // Dividing by 257 maps 0..65535 onto 0..255, because 65535 / 257 = 255, so entries
            // compare directly with byte values.
            double[] table = new double[length];
            for (int i1 = 0; i1 < length; i1++)
                table[i1] = transferFunction[i1] / 257.0;

            // step is the input spacing in 0..1; for example a 5-entry curve has inputs 0, 0.25,
            // 0.5, 0.75 and 1.
            double step = 1 / (double)(length - 1);
            double y2 = 0;
            double y1 = 0;
            int index1 = 0;
            int curValue = 0;

            transferTable = new double[256];

            while (curValue < 256)
            {
                // This walks forward until y1 ≥ curValue, and y2 keeps the previous entry, so
                // curValue lies in the range (y2, y1].
                while (y1 < curValue)
                {
                    index1++;
                    y2 = y1;
                    y1 = table[index1];
                }

                if (y1 == curValue)
                {
                    // The last entry always scales to exactly 255, so the scan over flat runs used
                    // for other values could step past the end of the table.
                    if (curValue == 255)
                    {                        
                        double x1 = index1 * step;                        
                        transferTable[curValue] = x1;
                    }
                    else
                    {
                        // For an exact hit inside a flat run, the last index still equal to
                        // curValue is used, which gives the largest input with that output.
                        while (y1 == curValue)
                        {
                            index1++;
                            y1 = table[index1];
                        }
                        index1--;
                        y1 = table[index1];
                        double x1 = index1 * step;
                        transferTable[curValue] = x1;
                    }
                }
                else
                {
                    // A value between entries is interpolated linearly between x2 and x1; with y2
                    // = 100, y1 = 110 and curValue 104, the result is 0.6·x2 + 0.4·x1.
                    double x1 = index1 * step;
                    double x2 = x1 - step;

                    transferTable[curValue] = (x2 * (y1 - curValue) + x1 * (curValue - y2)) / (y1 - y2);
                }                
                curValue++;
            }

            return true;
        }

        /// <summary>
        /// Follows the same steps as ExpandCurve16 for byte entries, dividing by tableStep - 1 =
        /// 255 to reach 0..1.
        /// </summary>
        internal static double[] ExpandCurve8(byte[] transferFunction)
        {
            if (IsLinearCurve8(transferFunction))
                return null;

            double[] result = new double[256];
            result[0] = 0;
            result[result.Length - 1] = 1;

            double floatIndex1 = 0;
            double floatIndex2 = 0;
            int tableStep = result.Length;
            double tableIndex1 = (result.Length) / (double)(transferFunction.Length - 1);

            int i1 = 0;
            for (int i = 1; i < result.Length - 1; i++)
            {
                while (floatIndex2 + .001 < i)
                {
                    floatIndex1 = floatIndex2;
                    floatIndex2 += tableIndex1;
                    i1++;
                }
                if (Math.Abs(floatIndex2 - i) < 0.001)
                    result[i] = transferFunction[i1] / (double)(tableStep - 1);
                else
                {
                    double a = (i - floatIndex1) / tableIndex1;
                    result[i] = transferFunction[i1 - 1] / (double)(tableStep - 1) * (1 - a) + transferFunction[i1] / (double)(tableStep - 1) * a;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns transfer function table with specified gamma.
        /// </summary>
        /// <param name="gamma">Gamma value.</param>
        /// <returns>Transfer function table.</returns>
        internal static double[] CreateGammaCurve(double gamma)
        {
            // Zero or negative gamma throws; any positive gamma builds a table.
            if (gamma <= 0)
                throw new ArgumentOutOfRangeException(StringTable.lvf());

            double[] result = new double[256];
            result[0] = 0;
            result[result.Length - 1] = 1;

            // Each interior entry is (i/255)^gamma; for gamma 2.2, entry 128 is about 0.502^2.2 ≈
            // 0.22.
            for (int i = 1; i < result.Length - 1; i++)
                result[i] = Math.Pow(i / 255d, gamma);

            return result;
        }

        internal static double[] CreateIdentityCurve()
        {
            double[] result = new double[256];
            result[0] = 0;
            result[result.Length - 1] = 1;

            // Entry i is i/255, the table that maps each byte level onto its own value in 0..1.
            for (int i = 1; i < result.Length - 1; i++)
                result[i] = i / 255d;

            return result;
        }

        internal static bool IsIdentityCurve8(byte[] transferFunction)
        {
            // This check requires exactly 256 entries and throws otherwise.
            if (transferFunction.Length != 256)
                throw new ArgumentException();

            for (int i = 0; i < 255; i++)
                if (transferFunction[i] != i)
                    return false;

            return true;
        }

        internal static bool IsLinearCurve8(byte[] transferFunction)
        {
            int length = transferFunction.Length;

            if (length < 2)
                throw new ArgumentException();

            // A 256-entry table must match the identity exactly, while shorter or longer tables
            // are compared against a straight line with a tolerance of 1.
            if (length == 256)
                return IsIdentityCurve8(transferFunction);

            if (transferFunction[0] != 0 || transferFunction[length - 1] != 255)
                return false;

            if (length == 2)
                return true;

            // With length 5, step is 63.75, so entry 2 must be within 1 of 127.5 and either 127 or
            // 128 passes.
            double step = 255 / (double)(length - 1);

            for (int i = 1; i < length - 1; i++)
            {
                double linearValue = i * step;
                if (Math.Abs(linearValue - transferFunction[i]) > 1)
                    return false;
            }

            return true;
        }

        internal static bool IsLinearCurve16(ushort[] transferFunction)
        {
            int length = transferFunction.Length;

            if (length < 2)
                throw new ArgumentException();

            // The endpoints must be exact, and only the interior entries get the tolerance of 1 on
            // the 0..65535 scale.
            if (transferFunction[0] != 0 || transferFunction[length - 1] != 65535)
                return false;

            if (length == 2)
                return true;

            double step = 65535 / (double)(length - 1);

            for (int i = 1; i < length - 1; i++)
            {
                double linearValue = i * step;
                if (Math.Abs(linearValue - transferFunction[i]) > 1)
                    return false;
            }

            return true;
        }

        internal static string FourCcToString(uint value)
        {
            // The most significant byte becomes the first character, and each byte is decoded as
            // ASCII.
            byte[] bytes = new byte[4];

            bytes[0] = (byte)((value >> 24) & 0xFF);
            bytes[1] = (byte)((value >> 16) & 0xFF);
            bytes[2] = (byte)((value >> 8) & 0xFF);
            bytes[3] = (byte)(value & 0xFF);

            return Encoding.ASCII.GetString(bytes);
        }
    }

    static class FixedPointConverter
    {
        /// <summary>
        /// Three big-endian s15Fixed16 numbers (an XYZ number).
        /// </summary>
        internal static ColorTriple ToXyzNumber(byte[] data)
        {
            // Reads three values at byte offsets 0, 4 and 8, so data needs at least 12 bytes.
            return new ColorTriple(ReadS15Fixed16(data, 0), ReadS15Fixed16(data, 4), ReadS15Fixed16(data, 8));
        }

        static double ReadS15Fixed16(byte[] data, int index)
        {
            // The four big-endian bytes form a signed 32-bit value, and dividing by 65536 leaves
            // 16 fraction bits; 00 01 80 00 gives 1.5 and FF FF 00 00 gives -1.0.
            int value = (data[index] << 24) | (data[index + 1] << 16) | (data[index + 2] << 8) | data[index + 3];
            return value / 65536.0;
        }

        /// <summary>
        /// A big-endian 16-bit number.
        /// </summary>
        internal static int ToUInt16(byte high, byte low)
        {
            return (high << 8) | low;
        }

        /// <summary>
        /// b is the integer part and f is in 256ths; for example 2 and 128 give 2.5.
        /// </summary>
        internal static double ReadFixed88(byte b, byte f)
        {
            return (b + f / 256.0);
        }
    }

    class TextBlock : TypedImageBlock
    {
        private string text;

        internal TextBlock(
            ImageFileSource fileSource,
            long offset,
            long length)
            : base(fileSource, offset, length, FourCcCode.Text)
        {
        }


        protected override void Parse()
        {
            // The caller's stream position is saved and restored on both the success path and the
            // error path, so other readers are not disturbed.
            long storedPos = Source.Position;

            Source.Position = base.Offset;

            // Skip 4 bytes (tag size)
            Source.Position += 4;

            // Length counts the 4 skipped bytes and the rest is text; a negative Length, meaning
            // unknown, makes dataSize negative and raises FormatException.
            long dataSize = Length - 4;
            if (dataSize < 0 || dataSize > int.MaxValue)
            {
                Source.Position = storedPos;
                throw new FormatException();
            }

            int size = (int)dataSize;
            byte[] chars = Source.ReadBytes(size);
            // Trailing NUL characters are trimmed, and the bytes are decoded as ASCII.
            text = Encoding.ASCII.GetString(chars).TrimEnd('\0');

            Source.Position = storedPos;

            MarkParsed();
        }


        internal string GetText()
        {
            // The first call parses, and later calls return the cached text.
            if (!IsParsed())
                Parse();

            return text;
        }
    }


    partial class KindedImageBlock : ImageFileBlock
    {
        private TagCode tag;
        private TypedImageBlock value;

        internal KindedImageBlock(
            ImageFileSource fileSource,
            long offset,
            long length,
            TagCode tag)
            : base(fileSource, offset)
        {
            SetLength(length);
            this.tag = tag;
        }


        public override string ToString()
        {
            string tagStr;
            // Tag codes without an enum name fall back to a fixed string.
            if (Enum.IsDefined(typeof(TagCode), tag))
                tagStr = tag.ToString();
            else
                tagStr = StringTable.lvc();

            string valueStr;
            // A missing tag value is shown with a placeholder string instead of throwing.
            if (GetTagValue() == null)
                valueStr = StringTable.lvd();
            else
                valueStr = GetTagValue().ToString();

            string res = StringTable.lve();
            // The format arguments are the tag as four characters, the offset, the length, the
            // enum name and the value text.
            return string.Format(res, CurveTables.FourCcToString((uint)tag), base.Offset, base.Length, tagStr, valueStr);
        }
        protected override void Parse()
        {
            throw new NotSupportedException();
        }
    }

    partial class EmptyBlock
    {
        public EmptyBlock()
        {
        }
    }

    class NameBlock : KindedImageBlock
    {
        internal NameBlock(
            ImageFileSource fileSource,
            long offset,
            long length)
            : base(fileSource, offset, length, TagCode.Copyright)
        {
        }


        internal string GetName()
        {
            // Only MultiLocalizedUnicode and Text values can produce a name, and any other type
            // signature throws.
            switch (GetTagValue().GetTypeSignature())
            {
                case FourCcCode.MultiLocalizedUnicode:
                    return ((NameTable)GetTagValue()).GetUnicodeName();

                case FourCcCode.Text:
                    return ((TextBlock)GetTagValue()).GetText();

                default:
                    throw new NotSupportedException();
            }
        }
    }


    class NameTable : TypedImageBlock
    {
        /// <summary>
        /// These are the language and country codes that GetUnicodeName looks for first.
        /// </summary>
        private const ushort enID = 25966;
        private const ushort usID = 21843;

        /// <summary>
        /// The outer key is the language code and the inner key is the country code; the two
        /// dictionaries are always created and filled together, so they share every key.
        /// </summary>
        private Dictionary<ushort, Dictionary<ushort, int>> offsetDic;
        private Dictionary<ushort, Dictionary<ushort, int>> sizeDic;

        internal NameTable(
            ImageFileSource fileSource,
            long offset,
            long length)
            : base(fileSource, offset, length, FourCcCode.MultiLocalizedUnicode)
        {
        }


        protected override void Parse()
        {
            long storedPos = Source.Position;

            Source.Position = Offset;

            // Skip tag size
            Source.Position += 4;

            uint storedRecordCount = Source.ReadUInt32();
            // After a 12-byte header each record takes 12 bytes, so a Length of 60 allows at most
            // (60 - 12) / 12 = 4 records; a negative Length skips this bound.
            if (storedRecordCount > int.MaxValue ||
                (Length >= 0 && storedRecordCount > Math.Max(0, Length - 12) / 12))
            {
                Source.Position = storedPos;
                throw new FormatException();
            }
            int recordCount = (int)storedRecordCount;

            // Skip rec size
            Source.Position += 4;

            offsetDic = new Dictionary<ushort, Dictionary<ushort, int>>();
            sizeDic = new Dictionary<ushort, Dictionary<ushort, int>>();

            for (int i = 0; i < recordCount; i++)
            {
                ushort languageCode = Source.ReadUInt16();
                ushort countryCode = Source.ReadUInt16();
                int stringLength = (int)Source.ReadUInt32();
                int stringOffset = (int)Source.ReadUInt32();

                Dictionary<ushort, int> map1;
                Dictionary<ushort, int> map2;
                if (offsetDic.ContainsKey(languageCode))
                {
                    map1 = offsetDic[languageCode];
                    map2 = sizeDic[languageCode];
                }
                else
                {
                    map1 = new Dictionary<ushort, int>();
                    offsetDic[languageCode] = map1;
                    map2 = new Dictionary<ushort, int>();
                    sizeDic[languageCode] = map2;
                }

                // A repeated language and country pair overwrites the earlier record's offset and
                // length.
                map1[countryCode] = stringOffset;
                map2[countryCode] = stringLength;
            }

            Source.Position = storedPos;

            MarkParsed();
        }


        internal string GetUnicodeName()
        {
            if (!IsParsed())
                Parse();

            // An empty record list yields an empty string instead of an error.
            if (offsetDic.Count == 0)
                return "";

            int offset = 0;
            int length = 0;
            Dictionary<ushort, int> offsetMap = null;
            Dictionary<ushort, int> sizeMap = null;

            // The enID language is preferred; otherwise the code uses whichever language the
            // dictionary enumerates first, and that order is not specified.
            if (offsetDic.ContainsKey(enID))
            {
                offsetMap = offsetDic[enID];
                sizeMap = sizeDic[enID];
            }
            else
            {
                foreach (ushort key in offsetDic.Keys)
                {
                    offsetMap = offsetDic[key];
                    sizeMap = sizeDic[key];
                    break;
                }
            }

            // The country is chosen the same way: usID if present, otherwise the first country
            // enumerated.
            if (offsetMap.ContainsKey(usID))
            {
                offset = offsetMap[usID];
                length = sizeMap[usID];
            }
            else
            {
                foreach (ushort key in offsetMap.Keys)
                {
                    offset = offsetMap[key];
                    length = sizeMap[key];
                    break;
                }
            }

            // The string must fit within Length + 4 bytes of the offset base, and this bound is
            // skipped when Length is negative.
            if (offset < 0 || length < 0 ||
                (Length >= 0 && (long)offset + length > Length + 4))
                throw new FormatException();

            // Stored offsets are counted from 4 bytes before Offset, so the reader starts at
            // Offset + offset - 4.
            Source.Position = Offset + offset - 4;

            byte[] chars = Source.ReadBytes(length);
            // The string bytes are decoded as big-endian UTF-16.
            return Encoding.BigEndianUnicode.GetString(chars);
        }
    }

    #endregion
}
