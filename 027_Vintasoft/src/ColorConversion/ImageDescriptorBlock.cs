/*
 * Reads and writes an image descriptor: width, height, a flags byte, two reserved bytes and an
 * optional local colour table. The flags byte packs four things: a local-palette bit (bit 7), a
 * three-bit size code (bits 4–6), an interlace bit (bit 3), and in bits 0–2 an exponent that gives
 * the table's entry count. Parse decodes these bits and reads the table. Write rebuilds the flags
 * byte from the current fields and writes the table after the reserved bytes. Assigning ColorTable
 * or Palette keeps the palette flag, the colour count and the cached Palette consistent with each
 * other.
 */
using System;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging.Codecs.ImageFiles.Dib;
namespace ColorConversion
{
    /// <summary>
    /// Image descriptor block. It is read just after its one-byte introducer, so only 7 bytes of
    /// fields are counted here. When the local-palette flag is set, a colour table follows.
    /// </summary>
    internal class ImageDescriptorBlock : ImageFileBlockBase
    {
        /// <summary>
        /// Two bytes each for width and height, one flags byte and two reserved bytes: 7 in total.
        /// </summary>
        private const int DescriptorLength = 7;
        private const int LocalPaletteFlag = 0x80;
        internal const byte MaxSizeCode = 0x7;
        internal const int SizeShift = 4;
        internal const int InterlaceFlag = 8;
        internal const int SizeCodeMask = 7;
        private ushort width;
        private ushort height;
        private bool hasLocalPalette;
        private ColorTable colorTable;
        private Vintasoft.Imaging.Palette palette;
        private int sizeCode;
        private bool interlaced;
        private uint colorCount;
        private byte reservedByte1;
        private byte reservedByte2;
        /// <summary>
        /// Parses at the current source position during construction, including any local colour
        /// table.
        /// </summary>
        internal ImageDescriptorBlock(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source) : base(source)
        {
            Parse();
        }

        /// <summary>
        /// Builds a descriptor for writing. It starts with no colour table, so colorCount and the
        /// flags stay zero until ColorTable or Palette is assigned.
        /// </summary>
        internal ImageDescriptorBlock(ushort width, ushort height) : base()
        {
            this.width = width;
            this.height = height;
            hasLocalPalette = false;
        }
        
        internal ushort Width
        {
            get {
                return width;
            }
            set {
                width = value;
            }
        }
        
        internal ushort Height
        {
            get {
                return height;
            }
            set {
                height = value;
            }
        }
        
        internal bool HasLocalPalette
        {
            get {
                return hasLocalPalette;
            }
        }
        
        internal ColorTable ColorTable
        {
            get {
                return colorTable;
            }
            // Every assignment drops the cached Palette, so the next Palette read rebuilds it from
            // the new table. Both branches clear interlaced, so an interlace flag read by Parse is
            // lost once a table is assigned. A null table also clears the palette flag and sets
            // the count to 0.
            set { 
                colorTable = value;
                palette = null;
                if (colorTable == null) {
                    colorCount = 0;
                    hasLocalPalette = false;
                    interlaced = false;
                } else {
                    colorCount = colorTable.EntryCount;
                    hasLocalPalette = true;
                    interlaced = false;
                }
            }
        }
        
        internal Vintasoft.Imaging.Palette Palette
        {
            get {
                // Built lazily from the table's colours and cached. Without a local palette this
                // returns null.
                if (palette == null && HasLocalPalette) {
                    palette = new Vintasoft.Imaging.Palette(ColorTable.Colors);
                }

                return palette;
            }
            set {
                if (value == null) {
                    throw new System.ArgumentNullException();
                }
                // Assigning through ColorTable first is required: that setter clears the cached
                // palette, and only afterwards is the given instance stored as the cache.
                ColorTable = new ColorTable(value);
                palette = value;
            }
        }
        
        internal int SizeCode
        {
            get {
                return sizeCode;
            }
        }
        
        internal bool Interlaced
        {
            get {
                return interlaced;
            }
        }
        
        internal uint ColorCount
        {
            get {
                return colorCount;
            }
        }
        
        internal byte ReservedByte1
        {
            get {
                return reservedByte1;
            }
        }
        
        internal byte ReservedByte2
        {
            get {
                return reservedByte2;
            }
        }

        protected override void Parse()
        {
            width = Source.ReadUInt16();
            height = Source.ReadUInt16();
            byte flags = Source.ReadByte();
            hasLocalPalette = (flags & LocalPaletteFlag) != 0;
            // The shift binds before the mask, so this extracts bits 4–6 as a value from 0 to 7.
            sizeCode = (byte)(flags >> SizeShift & SizeCodeMask);
            interlaced = (flags & InterlaceFlag) != 0;
            // Addition binds tighter than the shift, so this is 1 << ((flags & 7) + 1). Low bits
            // of 0 give 2 entries and low bits of 7 give 256. The value is computed even when
            // there is no local palette.
            colorCount = 1u << (flags & MaxSizeCode) + 1;
            reservedByte1 = Source.ReadByte();
            reservedByte2 = Source.ReadByte();
            if (HasLocalPalette) {
                // The table follows directly after the two reserved bytes and holds ColorCount
                // entries.
                colorTable = new ColorTable(Source, ColorCount);
            }
        }

        protected override void Write(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source)
        {
            // The size code is recomputed from colorCount before writing and replaces the value
            // Parse read.
            sizeCode = BitUtil.GetBitCount(colorCount - 1u) - 1;
            source.WriteUInt16(width);
            source.WriteUInt16(height);
            byte flags = 0;
            if (hasLocalPalette) {
                flags |= LocalPaletteFlag;
            }
            // Places the size code in bits 4–6, the same bits Parse reads it from.
            flags |= (byte)((sizeCode & SizeCodeMask) << SizeShift);
            if (interlaced) {
                flags |= InterlaceFlag;
            }
            if (hasLocalPalette) {
                // Bits 0–2 receive the bit count of colorCount - 1, minus one, masked to three
                // bits. This mirrors the exponent Parse turns into an entry count. It is set only
                // when a local palette is present.
                flags |= (byte)(BitUtil.GetBitCount(colorCount - 1u) - 1 & MaxSizeCode);
            }
            source.WriteByte(flags);
            source.WriteByte(reservedByte1);
            source.WriteByte(reservedByte2);
            if (hasLocalPalette) {
                // Written last, in the same position Parse reads it from.
                colorTable.Save(source);
            }
        }

        /// <summary>
        /// The length is 7 plus the colour table length, when one exists.
        /// </summary>
        private void UpdateLength()
        {
            long length = DescriptorLength;
            if (HasLocalPalette) {
                length += ColorTable.Length;
            }
            SetLength(length);
        }

        /// <summary>
        /// Points the block at the source that now holds its data.
        /// </summary>
        internal void CreateBlock(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source)
        {
            SetSource(source);
        }
    }
}
