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
        internal abstract int GetValueSize();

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

        internal abstract uint GetOffset32(bool isLittleEndian);

        internal abstract long GetOffset64(bool isLittleEndian);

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
            if (fileVersion == TiffFileVersion.Tiff)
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
