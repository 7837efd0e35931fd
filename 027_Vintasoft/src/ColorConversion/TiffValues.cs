using System;
using System.Collections.Generic;

namespace ColorConversion
{
    using Vintasoft.Imaging.Codecs.ImageFiles;
    using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

    /// <summary>
    /// Base for the typed values of a tag entry: it decides whether the data fits in the entry's
    /// own value field or lives at a separate offset.
    /// </summary>
    abstract class TiffTagValue : ImageFileBlock
    {
        /// <summary>
        /// Number of values.
        /// </summary>
        internal long dataCount;

        /// <summary>
        /// Offset of the data in the file when it does not fit in the entry; otherwise it holds the
        /// raw value field.
        /// </summary>
        internal long dataOffset;

        /// <summary>
        /// Size in bytes of the value or offset field, depending on file version.
        /// </summary>
        internal int offsetSize;

        /// <summary>
        /// Determines whether the values are stored inside the tag entry.
        /// </summary>
        internal bool fitsInline;

        /// <summary>
        /// The length of a single value.
        /// </summary>
        int valueSize;

        /// <summary>
        /// Gets the tag's value type.
        /// </summary>
        /// <returns>The tag's value type.</returns>
        internal abstract TiffTagDataType GetDataType();

        /// <summary>
        /// Gets the length of a single value.
        /// </summary>
        /// <returns>The length of a single value.</returns>
        internal virtual int GetValueSize()
        {
            return TiffTag.GetDataTypeSize(GetDataType());
        }

        /// <summary>
        /// Returns the tag's real data.
        /// </summary>
        /// <returns>The real data that is stored in tag.</returns>
        internal abstract object GetValue();

        /// <summary>
        /// Gets the size in bytes.
        /// </summary>
        /// <returns>The size in bytes.</returns>
        internal abstract int GetByteSize();

        internal abstract object GetStoredValue();

        /// <summary>
        /// Returns the 4-byte value field of the entry: the values themselves when they fit in it,
        /// otherwise the offset of the data.
        /// </summary>
        internal virtual uint GetOffset32(bool isBigEndian)
        {
            return (uint)GetValueField(4, isBigEndian);
        }

        /// <summary>
        /// Returns the 8-byte value field of the entry (BigTIFF).
        /// </summary>
        internal virtual long GetOffset64(bool isBigEndian)
        {
            return GetValueField(8, isBigEndian);
        }

        /// <summary>
        /// Returns the values, loading them from the source when they are not in memory yet.
        /// </summary>
        /// <param name="values">The field that holds the values.</param>
        /// <param name="keep">Whether the loaded values are kept in the field.</param>
        internal T LoadValue<T>(ref T values, bool keep) where T : class
        {
            if (values != null || Source == null)
                return values;
            T loaded = (T)GetStoredValue();
            if (keep)
                values = loaded;
            return loaded;
        }

        /// <summary>
        /// Returns the position at the end of the source, where the data of this value is written
        /// (TIFF data starts on a word boundary).
        /// </summary>
        internal long AllocateDataOffset(ImageFileSource source)
        {
            long position = source.Length;
            if ((position & 1) != 0)
            {
                source.Position = position;
                source.WriteByte(0);
                position++;
            }
            return position;
        }

        /// <summary>
        /// Returns the sum of the values.
        /// </summary>
        internal virtual int GetSum()
        {
            int sum = 0;
            foreach (double value in GetNumbers())
                sum += (int)value;
            return sum;
        }

        /// <summary>
        /// Returns the value when the tag holds exactly one value, otherwise 0.
        /// </summary>
        internal virtual int GetFirstValue()
        {
            if (dataCount != 1)
                return 0;
            return ToInt32();
        }

        /// <summary>
        /// Returns the palette that the values describe (only 16-bit colour maps do).
        /// </summary>
        internal virtual Vintasoft.Imaging.Palette ToPalette()
        {
            return new Vintasoft.Imaging.Palette();
        }

        /// <summary>
        /// Returns the first value as a 64-bit integer.
        /// </summary>
        internal long GetLongValue()
        {
            double[] numbers = GetNumbers();
            return numbers.Length > 0 ? (long)numbers[0] : 0;
        }

        /// <summary>
        /// Returns the first value as a floating point number (a rational gives its quotient).
        /// </summary>
        internal float GetSingleValue()
        {
            double[] numbers = GetNumbers();
            return numbers.Length > 0 ? (float)numbers[0] : 0;
        }

        /// <summary>
        /// Returns the first value as a 32-bit integer.
        /// </summary>
        internal int ToInt32()
        {
            return (int)GetLongValue();
        }

        /// <summary>
        /// Returns the values as numbers.
        /// </summary>
        internal double[] GetNumbers()
        {
            object value = GetValue();
            Array array = value as Array;
            if (array == null)
                array = value == null ? new object[0] : new object[] { value };
            double[] numbers = new double[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                object item = array.GetValue(i);
                if (item is TiffRational)
                    numbers[i] = ((TiffRational)item).Denominator == 0 ? 0 : (double)((TiffRational)item).Numerator / ((TiffRational)item).Denominator;
                else if (item is TiffSRational)
                    numbers[i] = ((TiffSRational)item).Denominator == 0 ? 0 : (double)((TiffSRational)item).Numerator / ((TiffSRational)item).Denominator;
                else if (item is IConvertible)
                    numbers[i] = Convert.ToDouble(item);
            }
            return numbers;
        }

        /// <summary>
        /// Builds the value field of the entry: the value bytes in the file's byte order when
        /// they fit in a field of <paramref name="fieldSize"/> bytes, otherwise the data offset.
        /// </summary>
        long GetValueField(int fieldSize, bool isBigEndian)
        {
            if (dataCount == 0)
                return 0;
            if (dataCount * GetValueSize() > fieldSize)
                return dataOffset;

            object value;
            if (Source != null)
            {
                // loading moves the shared stream, which the caller may be writing
                long position = Source.Position;
                value = GetValue();
                Source.Position = position;
            }
            else
            {
                value = GetValue();
            }
            if (value is string)
                value = System.Text.Encoding.ASCII.GetBytes((string)value + "\0");
            Array array = value as Array;
            if (array == null)
                array = new object[] { value };

            byte[] field = new byte[fieldSize];
            int pos = 0;
            for (int i = 0; i < array.Length; i++)
            {
                object item = array.GetValue(i);
                if (item is TiffRational)
                {
                    PutBytes(field, ref pos, ((TiffRational)item).Numerator, 4, isBigEndian);
                    PutBytes(field, ref pos, ((TiffRational)item).Denominator, 4, isBigEndian);
                }
                else if (item is TiffSRational)
                {
                    PutBytes(field, ref pos, (uint)((TiffSRational)item).Numerator, 4, isBigEndian);
                    PutBytes(field, ref pos, ((TiffSRational)item).Denominator, 4, isBigEndian);
                }
                else if (item is float)
                    PutBytes(field, ref pos, (uint)BitConverter.ToInt32(BitConverter.GetBytes((float)item), 0), 4, isBigEndian);
                else if (item is double)
                    PutBytes(field, ref pos, (ulong)BitConverter.DoubleToInt64Bits((double)item), 8, isBigEndian);
                else if (item is char)
                    PutBytes(field, ref pos, (byte)(char)item, 1, isBigEndian);
                else if (item is ulong)
                    PutBytes(field, ref pos, (ulong)item, 8, isBigEndian);
                else
                    PutBytes(field, ref pos, unchecked((ulong)Convert.ToInt64(item)), GetValueSize(), isBigEndian);
            }

            // the field is written as one number in the file's byte order
            long result = 0;
            for (int i = 0; i < fieldSize; i++)
            {
                int shift = isBigEndian ? (fieldSize - 1 - i) * 8 : i * 8;
                result |= (long)field[i] << shift;
            }
            return result;
        }

        static void PutBytes(byte[] field, ref int pos, ulong value, int size, bool isBigEndian)
        {
            for (int i = 0; i < size && pos + i < field.Length; i++)
            {
                int shift = isBigEndian ? (size - 1 - i) * 8 : i * 8;
                field[pos + i] = (byte)(value >> shift);
            }
            pos += size;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffTagValue"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="offset">The file offset, where tag value is placed.</param>
        /// <param name="valueCount">Number of items in the values.</param>
        /// <param name="valueOffset">
        /// The offset of the tag's value in the file. Used, if tag contains data, which size is bigger than the value field.
        /// </param> 
        internal TiffTagValue(ImageFileSource source, long offset, long valueCount, long valueOffset)
            : base(source, offset)
        {
            dataCount = valueCount;

            this.dataOffset = valueOffset;

            // The source is cast to TiffFileSource without a null check, so a null source throws
            // here.
            TiffFileVersion fileVersion = ((TiffFileSource)source).GetFileVersion();
            if (fileVersion == TiffFileVersion.StandardTIFF)
                offsetSize = 4;
            else // if (fileVersion == TiffFileVersion.BigTiff)
                offsetSize = 8;

            // Items that fit inline: for example 4-byte field / 2-byte Short = 2 items, while
            // 8-byte field / 8-byte Double = 1; a value size above the field size gives 0, so such
            // data always sits at an offset.
            int maxSizeDataForBigTag = offsetSize / GetValueSize();
            fitsInline = dataCount <= maxSizeDataForBigTag;
            // Only data outside the entry moves the block to dataOffset; inline data stays at the
            // entry's value field.
            if (!fitsInline)
                SetOffset(dataOffset);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffTagValue"/> Virtual class.
        /// </summary>
        internal TiffTagValue()
            : base(null, 0)
        {
            OnChanging(EventArgs.Empty);

            // A value with no source assumes the classic 4-byte field.
            offsetSize = 4;

            OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffTagValue"/> class.
        /// </summary>
        /// <param name="exif">The value to copy.</param>
        internal TiffTagValue(TiffTagValue exif)
            : base(exif.Source, exif.Offset)
        {
            OnChanging(EventArgs.Empty);
            
            this.dataCount = exif.dataCount;
            this.dataOffset = exif.dataOffset;
            this.offsetSize = exif.offsetSize;
            this.fitsInline = exif.fitsInline;

            OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
        }

        /// <summary>
        /// Parses the block.
        /// </summary>
        protected override void Parse()
        {
            // Values are read by their own classes and are never parsed through this path.
            throw new NotSupportedException();
        }
    }

    abstract class ImageFileBlockBase : ImageFileBlock
    {
        internal ImageFileBlockBase(ImageFileSource source)
            : base(source, source.Position)
        {
        }

        internal ImageFileBlockBase(ImageFileSource source, long offset)
            : base(source, offset)
        {
        }

        internal ImageFileBlockBase()
            : base(null, -1)
        {
        }
    }

    class GifBlockReader
    {
        internal static GifBlock[] ReadBlocks(ImageFileSource source)
        {
            List<GifBlock> blocks = new List<GifBlock>();
            // Blocks are read until the trailer byte or the end of the stream; any unknown block
            // or extension id throws.
            while (source.Position != source.Length)
            {
                byte id = source.ReadByte();
                if (id == 0x3b) //';'
                    break;
                else if (id == 0x21) //'!'
                {
                    byte extensionId = source.ReadByte();
                    // Each extension class is expected to read its own data, leaving the stream at
                    // the next block id.
                    switch (extensionId)
                    {
                        //Single Block Extensions

                        case 0xf9://GraphicControl Extension
                            blocks.Add(new GraphicControlExtension(source));
                            break;

                        case 0xff://Application Extension 
                            blocks.Add(new ApplicationExtension(source));
                            break;

                        case 0xfe://Comment Extension 
                            blocks.Add(new CommentExtension(source));
                            break;

                        case 0x01://Plain Text Extension 
                            blocks.Add(new PlainTextExtension(source));
                            break;

                        default:
                            throw new Vintasoft.Imaging.Codecs.ImageFiles.Gif.GifFileException(ErrorCode.UnsupportedExtension, extensionId.ToString());
                    }
                }
                else if (id == 0x2c)//','
                    blocks.Add(new ImageDescriptor(source));
                else
                    throw new Vintasoft.Imaging.Codecs.ImageFiles.Gif.GifFileException(ErrorCode.UnsupportedBlock, id.ToString());
            }
            return blocks.ToArray();
        }
    }
}
