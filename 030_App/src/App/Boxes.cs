namespace App
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Codecs.ImageFiles;
    using Vintasoft.Imaging.Codecs.Jpeg2000;

    /// <summary>
    /// The JPEG 2000 signature box ('jP  ').
    /// </summary>
    internal class Signature : BoxBase
    {
        /// <summary>
        /// The signature box always has the same 12 bytes: an 8-byte header and a 4-byte constant.
        /// </summary>
        internal Signature()
            : base(BoxType.Signature)
        {
        }

        internal void Save(ImageFileSource target)
        {
            // The length counts the 8-byte header plus the 4-byte content.
            target.WriteUInt32(12);
            target.WriteUInt32((uint)BoxType.Signature);
            target.WriteUInt32(0x0D0A870A);
        }
    }

    /// <summary>
    /// The file type box ('ftyp').
    /// </summary>
    internal class FileType : BoxBase
    {
        /// <summary>
        /// Written both as the brand and as the only compatibility entry.
        /// </summary>
        const uint Jp2Brand = 0x6A703220;

        byte[] _content;

        internal FileType()
            : base(BoxType.FileType)
        {
            // The content is the brand, minor version 0 and one compatibility entry, 12 big-endian
            // bytes in all.
            MemoryStream m = new MemoryStream();
            BigEndianImageSource s = new BigEndianImageSource(m);
            s.WriteUInt32(Jp2Brand);
            s.WriteUInt32(0);
            s.WriteUInt32(Jp2Brand);
            _content = m.ToArray();
        }

        /// <summary>
        /// The content is kept as read, so saving writes it back byte for byte.
        /// </summary>
        internal FileType(byte[] content)
            : base(BoxType.FileType)
        {
            _content = content;
        }

        internal string Brand
        {
            // Content shorter than 4 bytes gives an empty brand instead of throwing.
            get { return _content.Length < 4 ? string.Empty : ImageArrayHelpers.BytesToString(new byte[] { _content[0], _content[1], _content[2], _content[3] }); }
        }

        internal void Save(ImageFileSource target)
        {
            BoxParser.WriteBox(target, BoxType.FileType, _content);
        }
    }

    /// <summary>
    /// A box the codec keeps as it is.
    /// </summary>
    internal class UnknownBox : BoxBase
    {
        internal byte[] Content;

        internal UnknownBox(BoxType type, byte[] content)
            : base(type)
        {
            Content = content;
        }
    }

    /// <summary>
    /// The palette of a JP2 header (from its 'pclr' box) and the colour space it maps to.
    /// </summary>
    internal class ColorSpecificationBox
    {
        internal ColorSpaceType Method;
        internal int NumberOfColorPaletteEntries;
        /// <summary>The number of palette columns (3: RGB, 4: RGB and alpha).</summary>
        internal int PaletteBitDepth;
        /// <summary>The palette entries as ARGB values.</summary>
        internal int[] PaletteValues;
        /// <summary>The methods of the colour specification boxes of the header.</summary>
        internal List<IColorSpecificationMethod> ColorSpecificationMethods;
    }

    /// <summary>
    /// A capture ('resc') or default display ('resd') resolution box.
    /// </summary>
    internal class ResolutionValueBox
    {
        internal BoxType Type;
        int _vn, _vd, _hn, _hd, _ve, _he;

        internal ResolutionValueBox(BoxType type)
        {
            Type = type;
        }

        /// <summary>
        /// Needs at least 10 bytes, which the header reader checks first. Numerators and
        /// denominators are big-endian 16-bit values, vertical before horizontal, and the exponents
        /// are signed bytes.
        /// </summary>
        internal ResolutionValueBox(BoxType type, byte[] c)
            : this(type)
        {
            _vn = (c[0] << 8) | c[1];
            _vd = (c[2] << 8) | c[3];
            _hn = (c[4] << 8) | c[5];
            _hd = (c[6] << 8) | c[7];
            _ve = (sbyte)c[8];
            _he = (sbyte)c[9];
        }

        /// <summary>
        /// Converts the grid points per metre of the box to pixels per inch.
        /// </summary>
        internal Resolution GetResolutionInPixelPerInches()
        {
            // A zero denominator gives 0 instead of dividing by zero. Example: 30000 / 254 * 10^2
            // = 11811 points per metre, and times 0.0254 that is 300 pixels per inch.
            double v = _vd == 0 ? 0 : (double)_vn / _vd * Math.Pow(10, _ve) * 0.0254;
            double h = _hd == 0 ? 0 : (double)_hn / _hd * Math.Pow(10, _he) * 0.0254;
            // Resolution takes horizontal first, the reverse of the box order.
            return new Resolution((float)h, (float)v);
        }

        internal void SetResolution(Resolution resolution)
        {
            Encode(resolution.Vertical, out _vn, out _vd, out _ve);
            Encode(resolution.Horizontal, out _hn, out _hd, out _he);
        }

        /// <summary>
        /// Writes pixels per inch as n / 254 * 10^e grid points per metre (an inch is 0.0254 m).
        /// </summary>
        static void Encode(float dpi, out int n, out int d, out int e)
        {
            // With d = 254 and e = 2, setting n = dpi * 100 makes n / d * 10^e equal dpi / 0.0254
            // points per metre.
            d = 254;
            e = 2;
            double value = dpi * 100.0;
            // The numerator must fit in 16 bits, so each division by 10 is balanced by raising the
            // exponent. Example: 1000 dpi becomes n = 10000, e = 3, and the last digit is lost.
            while (value > 65535)
            {
                value /= 10;
                e++;
            }
            n = (int)Math.Round(value);
        }

        internal byte[] ToBytes()
        {
            // This is the same 10-byte layout the reading constructor expects; the exponents go
            // out as two's-complement bytes.
            return new byte[] {
                (byte)(_vn >> 8), (byte)_vn, (byte)(_vd >> 8), (byte)_vd,
                (byte)(_hn >> 8), (byte)_hn, (byte)(_hd >> 8), (byte)_hd,
                (byte)(sbyte)_ve, (byte)(sbyte)_he };
        }
    }

    /// <summary>
    /// The resolution box ('res ').
    /// </summary>
    internal class ResolutionBox
    {
        internal ResolutionValueBox CaptureResolutionBox;
        internal ResolutionValueBox DisplayResolutionBox;

        internal byte[] ToBytes()
        {
            MemoryStream m = new MemoryStream();
            BigEndianImageSource s = new BigEndianImageSource(m);
            // Capture goes before display, and an absent sub-box is left out, so with neither the
            // content is empty.
            if (CaptureResolutionBox != null)
                BoxParser.WriteBox(s, BoxType.CaptureResolution, CaptureResolutionBox.ToBytes());
            if (DisplayResolutionBox != null)
                BoxParser.WriteBox(s, BoxType.DisplayResolution, DisplayResolutionBox.ToBytes());
            return m.ToArray();
        }
    }

    /// <summary>
    /// The JP2 header box ('jp2h') and its image header, colour specification, palette and
    /// resolution boxes.
    /// </summary>
    internal class Jpeg2000Header : BoxBase
    {
        /// <summary>The child boxes in file order: raw boxes as (type, content), or the resolution box.</summary>
        List<object> _children = new List<object>();
        ResolutionBox _resolutionBox;
        ColorSpecificationBox _palette;
        /// <summary>
        /// Mirrors the colour specification boxes so readers need not re-parse the raw children;
        /// the palette shares this same list.
        /// </summary>
        List<IColorSpecificationMethod> _methods = new List<IColorSpecificationMethod>();

        /// <summary>
        /// Creates the header of an image to encode.
        /// </summary>
        internal Jpeg2000Header(int height, int width, int componentCount, bool isGray, Resolution resolution)
            : base(BoxType.Jp2Header)
        {
            // Image header content: height before width, then the 16-bit component count and four
            // single bytes, 14 bytes in all.
            MemoryStream m = new MemoryStream();
            BigEndianImageSource s = new BigEndianImageSource(m);
            s.WriteUInt32((uint)height);
            s.WriteUInt32((uint)width);
            s.WriteUInt16((ushort)componentCount);
            s.WriteByte(7);
            s.WriteByte(7);
            s.WriteByte(0);
            s.WriteByte(0);
            _children.Add(new UnknownBox(BoxType.ImageHeader, m.ToArray()));
            // Grayscale is chosen only for one component flagged gray; every other case, including
            // one non-gray component, is sRGB.
            uint colorSpace = (uint)(componentCount == 1 && isGray ? ColorSpaceType.Grayscale : ColorSpaceType.sRGB);
            // Method 1 and two zero bytes come first, then the enumerated colour space as four
            // big-endian bytes; the matching method is added to the list below.
            _children.Add(new UnknownBox(BoxType.ColourSpecification, new byte[] {
                1, 0, 0, (byte)(colorSpace >> 24), (byte)(colorSpace >> 16), (byte)(colorSpace >> 8), (byte)colorSpace }));
            _methods.Add(new EnumeratedColorSpaceMethod(0, (int)colorSpace));
            // Children are written in list order, so the resolution box comes after the colour
            // specification.
            SetResolution(resolution);
        }

        /// <summary>
        /// Reads a header from the content of a 'jp2h' box.
        /// </summary>
        internal Jpeg2000Header(ImageFileSource source, long end)
            : base(BoxType.Jp2Header)
        {
            // Reading stops at the end of the 'jp2h' content, and a child that runs past it
            // throws.
            foreach (UnknownBox child in BoxParser.ReadRawBoxes(source, end))
            {
                if (child.Type == BoxType.Resolution)
                {
                    // Only capture and display sub-boxes of at least 10 bytes are kept, and a
                    // later one of the same type replaces an earlier one. Saving rebuilds this box
                    // from them, so other sub-boxes are not written back.
                    _resolutionBox = new ResolutionBox();
                    MemoryStream m = new MemoryStream(child.Content, false);
                    foreach (UnknownBox r in BoxParser.ReadRawBoxes(new BigEndianImageSource(m), m.Length))
                    {
                        if (r.Type == BoxType.CaptureResolution && r.Content.Length >= 10)
                            _resolutionBox.CaptureResolutionBox = new ResolutionValueBox(r.Type, r.Content);
                        else if (r.Type == BoxType.DisplayResolution && r.Content.Length >= 10)
                            _resolutionBox.DisplayResolutionBox = new ResolutionValueBox(r.Type, r.Content);
                    }
                    // Stored parsed rather than raw so that SetResolution can replace it.
                    _children.Add(_resolutionBox);
                    continue;
                }
                if (child.Type == BoxType.Palette)
                    ReadPalette(child.Content);
                // A colour specification needs 3 bytes. Method 1 also needs the 4-byte colour
                // space, and methods 2 and 3 take everything after byte 3 as the profile. Other
                // methods add nothing to the list, but the box is still kept.
                if (child.Type == BoxType.ColourSpecification && child.Content.Length >= 3)
                {
                    byte[] c = child.Content;
                    if (c[0] == 1 && c.Length >= 7)
                        _methods.Add(new EnumeratedColorSpaceMethod(c[2], (c[3] << 24) | (c[4] << 16) | (c[5] << 8) | c[6]));
                    else if (c[0] == 2 || c[0] == 3)
                    {
                        byte[] profile = new byte[c.Length - 3];
                        System.Array.Copy(c, 3, profile, 0, profile.Length);
                        _methods.Add(new IccProfileMethod(c[0], c[2], profile));
                    }
                }
                // Every other child, palette and colour boxes included, is kept raw in file order
                // so Save writes it back unchanged.
                _children.Add(child);
            }
        }

        /// <summary>
        /// Content: a 16-bit entry count, a column count, one bit-depth byte per column, then
        /// entries of one byte per column. Throws when the first three bytes are missing.
        /// </summary>
        void ReadPalette(byte[] c)
        {
            if (c.Length < 3)
                throw new Jpeg2000FileException(ExceptionMessages.JP2_HEADER_STRUCTURE);
            int entries = (c[0] << 8) | c[1];
            int columns = c[2];
            int[] values = new int[entries];
            // Skips the bit-depth bytes.
            int pos = 3 + columns;
            for (int e = 0; e < entries; e++)
            {
                int argb = 0;
                // Columns 0 to 2 go to red, green and blue, and column 3 goes to alpha; when
                // content runs out, the rest stays 0. Example: bytes 10 20 30 FF (hex) give ARGB
                // FF102030.
                for (int k = 0; k < columns && k < 4 && pos < c.Length; k++, pos++)
                {
                    int shift = k == 3 ? 24 : 16 - 8 * k;
                    argb |= c[pos] << shift;
                }
                values[e] = argb;
            }
            _palette = new ColorSpecificationBox();
            // The palette always reports sRGB, whatever the colour specification says.
            _palette.Method = ColorSpaceType.sRGB;
            _palette.NumberOfColorPaletteEntries = entries;
            _palette.PaletteBitDepth = columns;
            _palette.PaletteValues = values;
            // This is the header's own list, so methods from later colour boxes show up here too.
            _palette.ColorSpecificationMethods = _methods;
        }

        internal List<IColorSpecificationMethod> ColorSpecificationMethods
        {
            get { return _methods; }
        }

        /// <summary>
        /// The colour specification methods of the header (whether or not it has a palette).
        /// </summary>
        internal ColorSpecificationBox ColorSpecification
        {
            get
            {
                // Each call builds a new box. Method comes from the first enumerated method and
                // keeps its default when there is none.
                ColorSpecificationBox box = new ColorSpecificationBox();
                box.ColorSpecificationMethods = _methods;
                foreach (IColorSpecificationMethod method in _methods)
                    if (method is EnumeratedColorSpaceMethod)
                    {
                        box.Method = (ColorSpaceType)((EnumeratedColorSpaceMethod)method).ColorSpace;
                        break;
                    }
                if (_palette != null)
                {
                    box.NumberOfColorPaletteEntries = _palette.NumberOfColorPaletteEntries;
                    box.PaletteBitDepth = _palette.PaletteBitDepth;
                    box.PaletteValues = _palette.PaletteValues;
                }
                return box;
            }
        }

        internal ResolutionBox ResolutionBox
        {
            get { return _resolutionBox; }
        }

        /// <summary>
        /// The palette of the header, or null when there is none.
        /// </summary>
        internal ColorSpecificationBox ColorspecificationBox
        {
            get { return _palette; }
        }

        /// <summary>
        /// Adds a palette ('pclr') and its component mapping ('cmap') for one paletted component.
        /// </summary>
        internal void SetPalette(int[] argbValues, bool encodeAlpha)
        {
            // Each entry is written as red, green, blue and then alpha, the order ReadPalette
            // expects.
            int columns = encodeAlpha ? 4 : 3;
            MemoryStream m = new MemoryStream();
            BigEndianImageSource s = new BigEndianImageSource(m);
            // The count is written as 16 bits, so more than 65535 entries would wrap.
            s.WriteUInt16((ushort)argbValues.Length);
            s.WriteByte((byte)columns);
            for (int k = 0; k < columns; k++)
                s.WriteByte(7);
            foreach (int v in argbValues)
            {
                s.WriteByte((byte)(v >> 16));
                s.WriteByte((byte)(v >> 8));
                s.WriteByte((byte)v);
                if (encodeAlpha)
                    s.WriteByte((byte)(v >> 24));
            }
            byte[] pclr = m.ToArray();
            // There is one 4-byte entry per column: component 0 in the first two bytes, then a
            // type byte of 1 and palette column k.
            byte[] cmap = new byte[columns * 4];
            for (int k = 0; k < columns; k++)
            {
                cmap[k * 4 + 2] = 1;
                cmap[k * 4 + 3] = (byte)k;
            }
            // Calling this again adds a second palette and mapping pair; nothing is removed.
            _children.Add(new UnknownBox(BoxType.Palette, pclr));
            _children.Add(new UnknownBox(BoxType.ComponentMapping, cmap));
            // Parsing the bytes just built keeps the palette fields identical to what Save writes.
            ReadPalette(pclr);
        }

        /// <summary>
        /// Adds a resolution box with the default display resolution.
        /// </summary>
        internal void SetResolution(Resolution resolution)
        {
            // Only the display resolution is written, and a capture resolution read from the file
            // is dropped.
            _resolutionBox = new ResolutionBox();
            _resolutionBox.DisplayResolutionBox = new ResolutionValueBox(BoxType.DisplayResolution);
            _resolutionBox.DisplayResolutionBox.SetResolution(resolution);
            // Any earlier resolution box is removed, so at most one is written and the new one
            // always goes last.
            _children.RemoveAll(c => c is ResolutionBox);
            _children.Add(_resolutionBox);
        }

        internal void Save(ImageFileSource target)
        {
            // Children are buffered first because the 'jp2h' length comes before its content.
            MemoryStream m = new MemoryStream();
            BigEndianImageSource s = new BigEndianImageSource(m);
            foreach (object child in _children)
            {
                // A child is either a raw box or the ResolutionBox; the cast below throws for
                // anything else.
                UnknownBox raw = child as UnknownBox;
                if (raw != null)
                    BoxParser.WriteBox(s, raw.Type, raw.Content);
                else
                    BoxParser.WriteBox(s, BoxType.Resolution, ((ResolutionBox)child).ToBytes());
            }
            BoxParser.WriteBox(target, BoxType.Jp2Header, m.ToArray());
        }
    }

    /// <summary>
    /// Reads the top-level boxes of a JP2 file.
    /// </summary>
    internal static class BoxParser
    {
        internal static void WriteBox(ImageFileSource target, BoxType type, byte[] content)
        {
            // The length includes the 8-byte header, and the extended 64-bit length form is never
            // written.
            target.WriteUInt32((uint)(content.Length + 8));
            target.WriteUInt32((uint)type);
            target.WriteBytes(content);
        }

        /// <summary>
        /// Reads a box header at the current position; returns the end of the box.
        /// </summary>
        static long ReadHeader(ImageFileSource source, long limit, out BoxType type, out long contentStart)
        {
            long start = source.Position;
            // A box needs at least 8 bytes before the limit.
            if (limit - start < 8)
                throw new Jpeg2000FileException(ExceptionMessages.JP2_HEADER_STRUCTURE);
            long size = source.ReadUInt32();
            type = (BoxType)source.ReadUInt32();
            // Length 1 means a 64-bit length follows the type, and length 0 means the box runs to
            // the limit.
            if (size == 1)
                size = (long)source.ReadUInt64();
            else if (size == 0)
                size = limit - start;
            contentStart = source.Position;
            // The length must cover the header just read (8 or 16 bytes) and end by the limit. A
            // 64-bit length above long.MaxValue turns negative and fails here too.
            if (size < contentStart - start || start + size > limit)
                throw new Jpeg2000FileException(ExceptionMessages.JP2_HEADER_STRUCTURE);
            return start + size;
        }

        internal static List<UnknownBox> ReadRawBoxes(ImageFileSource source, long end)
        {
            List<UnknownBox> boxes = new List<UnknownBox>();
            while (source.Position < end)
            {
                BoxType type;
                long contentStart;
                long boxEnd = ReadHeader(source, end, out type, out contentStart);
                // The whole content is read into memory, and the position is then set to the box
                // end.
                boxes.Add(new UnknownBox(type, source.ReadBytes((int)(boxEnd - contentStart))));
                source.Position = boxEnd;
            }
            return boxes;
        }

        internal static List<BoxBase> ParseBoxList(ImageFileSource source)
        {
            List<BoxBase> boxes = new List<BoxBase>();
            // Top-level boxes run to the end of the source.
            long end = source.Length;
            while (source.Position < end)
            {
                BoxType type;
                long contentStart;
                long boxEnd = ReadHeader(source, end, out type, out contentStart);
                switch (type)
                {
                    case BoxType.Signature:
                        boxes.Add(new Signature());
                        break;
                    case BoxType.FileType:
                        boxes.Add(new FileType(source.ReadBytes((int)(boxEnd - contentStart))));
                        break;
                    case BoxType.Jp2Header:
                        // The header is bounded by its own box end, so a child cannot run into the
                        // next top-level box.
                        boxes.Add(new Jpeg2000Header(source, boxEnd));
                        break;
                    case BoxType.ContiguousCodestream:
                        boxes.Add(new ContiguousCodestream(source, contentStart, (uint)(boxEnd - contentStart), true));
                        break;
                    default:
                        // Other top-level boxes keep only their type, and their content is
                        // skipped.
                        boxes.Add(new UnknownBox(type, new byte[0]));
                        break;
                }
                // The position is reset whatever each reader used up, so the next header is read
                // at the box end.
                source.Position = boxEnd;
            }
            // Fewer than two boxes is rejected; which boxes appear, and in what order, is not
            // checked.
            if (boxes.Count < 2)
                throw new Jpeg2000FileException(ExceptionMessages.JP2_HEADER_STRUCTURE);
            return boxes;
        }
    }
}
