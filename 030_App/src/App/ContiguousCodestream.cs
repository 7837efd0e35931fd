namespace App
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;

    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Codecs;
    using Vintasoft.Imaging.Codecs.Encoders;
    using Vintasoft.Imaging.Codecs.ImageFiles;
    using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg2000;
    using Vintasoft.Imaging.Codecs.Jpeg2000;

    /// <summary>
    /// The contiguous codestream box (jp2c), or the whole of a raw J2K codestream: its marker
    /// segments and tiles, the encoder that writes it from component samples and the decoder that
    /// gives the samples back.
    /// </summary>
    internal class ContiguousCodestream : BoxBase
    {
        /// <summary>
        /// The place in the target where the codestream is saved.
        /// </summary>
        internal class Position
        {
            internal long Offset;

            internal Position(long offset)
            {
                Offset = offset;
            }
        }

        /// <summary>Guard bits written in the quantization segment.</summary>
        const int GuardBits = 2;

        ImageFileSource _source;
        long _start;
        long _end;
        bool _inBox;
        ParseContext _context = new ParseContext();
        SizeSegment _size;
        CodingStyleSegment _codingStyle;
        QuantizationSegment _quantization;
        MainHeader _mainHeader = new MainHeader();
        TileManager _tileManager;
        byte[] _encoded;
        byte[] _uncompressed;
        Jpeg2000EncoderSettings _settings;
        EventHandler<ProgressEventArgs> _progress;
        bool _encodeOnly;
        Position _position;

        /// <summary>
        /// Creates a codestream that is to encode an image.
        /// </summary>
        internal ContiguousCodestream(int height, int width, int componentCount, int bitsPerPixel,
            Jpeg2000EncoderSettings settings, List<BoxBase> boxes, EventHandler<ProgressEventArgs> progress)
            : base(BoxType.ContiguousCodestream)
        {
            _settings = settings;
            _progress = progress;
            // Only a JP2 file wraps the codestream in a jp2c box. A raw J2K codestream is written
            // bare.
            _inBox = settings.FileFormat == Jpeg2000FileFormat.Jp2File;
            // the segment's constructor pairs its first size with the vertical fields
            _size = new SizeSegment(height, width, componentCount, 0, 0, _context);
            if (boxes != null)
                boxes.Add(this);
        }

        /// <summary>
        /// Reads a codestream of <paramref name="length"/> bytes at <paramref name="position"/>.
        /// </summary>
        internal ContiguousCodestream(ImageFileSource source, long position, uint length)
            : base(BoxType.ContiguousCodestream)
        {
            _source = source;
            _start = position;
            // A length running past the source is cut to the source length.
            _end = Math.Min(source.Length, position + length);
            ReadStructure();
        }

        /// <summary>
        /// Reads the codestream of a jp2c box.
        /// </summary>
        internal ContiguousCodestream(ImageFileSource source, long position, uint length, bool inBox)
            : this(source, position, length)
        {
            // Set after the chained constructor, so ReadStructure runs with _inBox still false.
            _inBox = inBox;
        }

        internal ImageComponent[] Components
        {
            get { return _size.ComponentData.Components; }
        }

        internal SizeSegment SizeBox
        {
            get { return _size; }
        }

        internal TileManager TileManager
        {
            get { return _tileManager; }
        }

        internal MainHeader MainHeader
        {
            get { return _mainHeader; }
        }

        internal void SetUncompressedData(byte[] data)
        {
            _uncompressed = data;
        }

        internal byte[] GetUncompressedData()
        {
            return _uncompressed;
        }

        internal bool TileDecoded()
        {
            return false;
        }

        internal void EncodeOnly(bool value)
        {
            _encodeOnly = value;
        }

        internal void SetPos(Position position)
        {
            _position = position;
        }

        internal bool PostBoxResizable()
        {
            return false;
        }

        internal bool IsLargeImage(int height, int width, int height2, int width2, int scale)
        {
            // Buffers of 85000 bytes and more go to the large object heap.
            return (long)height * width * Components.Length >= 85000;
        }

        internal Rectangle[] GetTilesGrid()
        {
            Rectangle[] rects = new Rectangle[_tileManager.TileCount];
            for (int i = 0; i < rects.Length; i++)
            {
                Rectangle r = _tileManager.GetTileRect(i);
                rects[i] = new Rectangle(r.X - _size.ImageLeft, r.Y - _size.ImageTop, r.Width, r.Height);
            }
            return rects;
        }

        #region Encoding

        /// <summary>
        /// Encodes the component samples into a codestream with one tile, one quality layer and
        /// one precinct per resolution, in layer-resolution-component-position order.
        /// </summary>
        internal void Encode()
        {
            bool reversible = _settings.CompressionType != Jpeg2000CompressionType.Lossy;
            ImageComponent[] components = Components;
            int count = components.Length;
            int width = _size.XSiz;
            int height = _size.YSiz;

            // samples, level-shifted
            Plane[] planes = new Plane[count];
            for (int c = 0; c < count; c++)
                planes[c] = new Plane(0, 0, width, height, reversible);
            // Multi-component input is interleaved BGR(A), so component 0 takes byte 2. Components
            // are stored as R, G, B, A.
            int[] order = { 2, 1, 0, 3 };
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    for (int c = 0; c < count; c++)
                    {
                        int v;
                        if (count == 1)
                            v = components[0].UncompressedData[y, x];
                        else
                            v = _uncompressed[(y * width + x) * count + order[c]];
                        // Level shift to a signed range: 8-bit samples 0..255 become -128..127.
                        v -= 1 << (components[c].Precision - 1);
                        if (reversible)
                            planes[c].I[y * width + x] = v;
                        else
                            planes[c].F[y * width + x] = v;
                    }
            // Any image with three or more components gets the colour transform. The coding style
            // segment records it for the decoder.
            bool colorTransform = count >= 3;
            if (colorTransform)
                ComponentTransform.Forward(planes, reversible);

            int levels = 5;
            // Levels are dropped until the smaller side survives the halving. For example, a 20x20
            // image gives 20 >> 5 = 0 and 20 >> 4 = 1, so it gets 4 levels.
            while (levels > 0 && (Math.Min(width, height) >> levels) == 0)
                levels--;
            _codingStyle = new CodingStyleSegment(levels, reversible, colorTransform, _context);

            // wavelet decomposition: bands[c][0] = LL, then HL, LH, HH from level NL down to 1
            List<Plane>[] bands = new List<Plane>[count];
            for (int c = 0; c < count; c++)
            {
                List<Plane> list = new List<Plane>();
                Plane ll = planes[c];
                List<Plane[]> perLevel = new List<Plane[]>();
                for (int n = 1; n <= levels; n++)
                {
                    // Each level splits the previous LL. split[0] is the next LL, and the rest are
                    // HL, LH, HH.
                    Plane[] split = ll.Decompose();
                    perLevel.Add(split);
                    ll = split[0];
                }
                list.Add(ll);
                // The list runs from the lowest resolution up, which gives the band index b used
                // in quantization and packets.
                for (int n = levels; n >= 1; n--)
                {
                    list.Add(perLevel[n - 1][1]);
                    list.Add(perLevel[n - 1][2]);
                    list.Add(perLevel[n - 1][3]);
                }
                bands[c] = list;
            }

            // quantization
            int bandCount = 3 * levels + 1;
            int[] steps = new int[bandCount];
            int[] bitPlanes = new int[bandCount];
            int[][][] quantized = new int[count][][];
            for (int c = 0; c < count; c++)
                quantized[c] = new int[bandCount][];
            for (int b = 0; b < bandCount; b++)
            {
                int gain = BandGain(b);
                if (reversible)
                {
                    int max = 0;
                    for (int c = 0; c < count; c++)
                    {
                        // One quantization segment serves every component, so the exponent is
                        // taken from the largest magnitude over all components.
                        quantized[c][b] = bands[c][b].I;
                        foreach (int v in quantized[c][b])
                            max = Math.Max(max, Math.Abs(v));
                    }
                    int bits = 0;
                    while ((max >> bits) != 0)
                        bits++;
                    // With 2 guard bits this is bits - 1. For example, a largest magnitude of 300
                    // takes 9 bits, giving exponent 8 and 9 magnitude bit planes.
                    int exponent = Math.Max(0, bits - GuardBits + 1);
                    // The exponent sits above an 11-bit mantissa of 0; StepFor and BitPlanesFor
                    // read it back with >> 11 and & 0x7FF.
                    steps[b] = exponent << 11;
                    bitPlanes[b] = GuardBits + exponent - 1;
                }
                else
                {
                    // exponent = nominal range of the subband, mantissa 0: a step of one sample unit
                    int exponent = components[0].Precision + gain;
                    steps[b] = exponent << 11;
                    bitPlanes[b] = GuardBits + exponent - 1;
                    int limit = (1 << bitPlanes[b]) - 1;
                    for (int c = 0; c < count; c++)
                    {
                        float[] f = bands[c][b].F;
                        int[] q = new int[f.Length];
                        for (int i = 0; i < f.Length; i++)
                        {
                            // Magnitudes are truncated toward zero and clamped so they fit in
                            // bitPlanes[b] bit planes.
                            int m = Math.Min(limit, (int)Math.Floor(Math.Abs(f[i])));
                            q[i] = f[i] < 0 ? -m : m;
                        }
                        quantized[c][b] = q;
                    }
                }
            }
            // The top three bits hold the guard bits. The low bits give the style: 0 means no
            // quantization (reversible) and 2 means one explicit step per band.
            _quantization = new QuantizationSegment((byte)((GuardBits << 5) | (reversible ? 0 : 2)), steps, _context);

            // tier-1 and tier-2
            MemoryStream body = new MemoryStream();
            for (int r = 0; r <= levels; r++)
            {
                for (int c = 0; c < count; c++)
                {
                    List<Subband> subbands = new List<Subband>();
                    // Resolution r holds bands 3r-2 to 3r (for example, r = 2 holds bands 4, 5,
                    // 6). Resolution 0 holds only the LL band 0.
                    int first = r == 0 ? 0 : 3 * r - 2;
                    int last = r == 0 ? 0 : 3 * r;
                    for (int b = first; b <= last; b++)
                    {
                        Plane p = bands[c][b];
                        // Code-block size exponents 6 and 6 give 64 x 64 code blocks.
                        Subband sb = new Subband(p.X0, p.Y0, p.X1, p.Y1, BandOrientation(b), 6, 6);
                        sb.EncodeBlocks(quantized[c][b], bitPlanes[b]);
                        subbands.Add(sb);
                    }
                    // A resolution whose subbands are all empty gets no packet. The decoder skips
                    // the same resolutions, so both sides must agree on this test.
                    if (ResolutionIsEmpty(subbands))
                        continue;
                    byte[] packet = Packet.Encode(subbands);
                    body.Write(packet, 0, packet.Length);
                }
                // Progress is divided by levels + 2, so it stays below 100 until the read-back has
                // finished.
                RaiseProgress((r + 1) * 100 / (levels + 2), false);
            }

            // the codestream
            MemoryStream output = new MemoryStream();
            BigEndianImageSource target = new BigEndianImageSource(output);
            target.WriteUInt16((ushort)NavigationKey.StartOfCodestream);
            _size.Save(target);
            _codingStyle.Save(target);
            _quantization.Save(target);
            byte[] data = body.ToArray();
            // The tile-part length counts from the start of the SOT marker: 12 bytes of SOT
            // segment, 2 bytes of SOD marker and the packet data.
            new TilePartSegment(0, 12 + 2 + data.Length, _context).Save(target);
            target.WriteUInt16((ushort)NavigationKey.StartOfData);
            target.WriteBytes(data);
            target.WriteUInt16((ushort)NavigationKey.EndOfCodestream);
            _encoded = output.ToArray();

            // the encoded data is read back as any codestream, for decoding and saving
            _source = new BigEndianImageSource(new MemoryStream(_encoded, false));
            _start = 0;
            _end = _encoded.Length;
            ReadStructure();
            RaiseProgress(100, false);
        }

        static int BandOrientation(int band)
        {
            return band == 0 ? 0 : (band - 1) % 3 + 1;
        }

        static int BandGain(int band)
        {
            int o = BandOrientation(band);
            return o == 0 ? 0 : (o == 3 ? 2 : 1);
        }

        static bool ResolutionIsEmpty(List<Subband> subbands)
        {
            foreach (Subband sb in subbands)
                if (sb.Width > 0 && sb.Height > 0)
                    return false;
            return true;
        }

        void RaiseProgress(int value, bool canCancel)
        {
            if (_progress == null)
                return;
            ProgressEventArgs args = new ProgressEventArgs(Math.Min(100, value), canCancel);
            _progress(this, args);
            if (canCancel && args.Cancel)
                throw new SignalToStopException();
        }

        #endregion

        #region Reading

        /// <summary>
        /// Reads the main header and finds the tile-parts.
        /// </summary>
        void ReadStructure()
        {
            // The stream position is shared with tile reads, so seeking and reading are done under
            // this lock.
            lock (_source.Stream)
            {
                _source.Position = _start;
                // The codestream must open with the start-of-codestream marker.
                Segment soc = CodestreamReader.ReadSegment(_source, _context, false);
                if (!(soc is StartOfCodestreamSegment))
                    throw new Jpeg2000FileException(ExceptionMessages.JP2_HEADER_STRUCTURE);
                _mainHeader = new MainHeader();
                _mainHeader.Segments = CodestreamReader.ReadSegmentsUntilMarker(_source, NavigationKey.StartOfTilePart, _context);
                foreach (Segment segment in _mainHeader.Segments)
                {
                    if (segment is SizeSegment)
                        _size = (SizeSegment)segment;
                    else if (segment is CodingStyleSegment)
                        _codingStyle = (CodingStyleSegment)segment;
                    else if (segment is QuantizationSegment && !(segment is QuantizationComponentSegment))
                        _quantization = (QuantizationSegment)segment;
                }
                if (_size == null || _codingStyle == null || _quantization == null)
                    throw new Jpeg2000DecoderException(ExceptionMessages.JP2_HEADER_STRUCTURE);
                foreach (ImageComponent component in Components)
                {
                    component.DecompositionLevelCount = _codingStyle.DecompositionLevelCount;
                    component.ProgressionOrder = (ProgressionOrder)_codingStyle.ProgressionOrder;
                    component.LayerCount = _codingStyle.LayerCount;
                }
                _tileManager = new TileManager(_size);

                // Reading a marker needs at least two bytes before _end.
                while (_source.Position <= _end - 2)
                {
                    long start = _source.Position;
                    NavigationKey key = (NavigationKey)_source.ReadUInt16();
                    if (key != NavigationKey.StartOfTilePart)
                        break;
                    _source.Position = start;
                    TilePartSegment sot = (TilePartSegment)CodestreamReader.ReadSegment(_source, _context, false);
                    List<Segment> tileHeader = CodestreamReader.ReadSegmentsUntilMarker(_source, NavigationKey.StartOfData, _context);
                    if ((NavigationKey)_source.ReadUInt16() != NavigationKey.StartOfData)
                        throw new Jpeg2000DecoderException(ExceptionMessages.JP2_HEADER_STRUCTURE);
                    // A tile-part length of 0 means the tile-part runs to the end of the
                    // codestream, stopping before the 2-byte end marker.
                    long dataEnd = sot.TilePartLength == 0 ? _end - 2 : start + sot.TilePartLength;
                    // A tile-part may not end past the codestream, and its tile index must exist
                    // in the grid.
                    if (dataEnd > _end || sot.TileIndex >= _tileManager.TileCount)
                        throw new Jpeg2000DecoderException(ExceptionMessages.JP2_HEADER_STRUCTURE);
                    _tileManager.GetTile(sot.TileIndex).AddPart(_source.Position, dataEnd - _source.Position);
                    _source.Position = dataEnd;
                }
                // Any marker other than a tile-part start, normally the end marker, is taken into
                // the codestream so that Save copies it too.
                if (_source.Position <= _end - 2)
                    _source.Position += 2;
                // _end shrinks to the last byte actually read, so bytes after the codestream
                // inside the given length are not saved.
                _end = _source.Position;
            }
        }

        #endregion

        #region Decoding

        /// <summary>
        /// Returns the pixels of the whole image: 1 byte (gray), 3 bytes (BGR) or 4 bytes (BGRA)
        /// a pixel, rows top to bottom.
        /// </summary>
        internal byte[] GetData(EventHandler<ProgressEventArgs> progress)
        {
            _progress = progress;
            int count = Components.Length;
            int width = _size.XSiz;
            int height = _size.YSiz;
            // Tiles are copied in at their place relative to the image origin, row by row.
            byte[] result = new byte[width * height * count];
            for (int t = 0; t < _tileManager.TileCount; t++)
            {
                int w, h;
                byte[] tile = DecodeTile(t, 0, out w, out h);
                Rectangle r = _tileManager.GetTileRect(t);
                int x0 = r.X - _size.ImageLeft;
                int y0 = r.Y - _size.ImageTop;
                for (int y = 0; y < h; y++)
                    Array.Copy(tile, y * w * count, result, ((y0 + y) * width + x0) * count, w * count);
                RaiseProgress((t + 1) * 100 / _tileManager.TileCount, true);
            }
            return result;
        }

        /// <summary>
        /// Returns the pixels of a tile with <paramref name="waveletLevels"/> inverse wavelet
        /// levels applied (fewer levels give a smaller image).
        /// </summary>
        internal byte[] GetData(int tileIndex, int waveletLevels, EventHandler<ProgressEventArgs> progress, out int width, out int height)
        {
            _progress = progress;
            // For example, with 5 levels and waveletLevels 3, reduce is 2, so each side is a
            // quarter of the full size, rounded up.
            byte[] data = DecodeTile(tileIndex, _codingStyle.DecompositionLevelCount - waveletLevels, out width, out height);
            RaiseProgress(100, true);
            return data;
        }

        /// <summary>
        /// Returns the pixels of a region (in image coordinates) of a tile, with
        /// <paramref name="waveletLevels"/> inverse wavelet levels applied.
        /// </summary>
        internal byte[] GetData(int tileIndex, int waveletLevels, EventHandler<ProgressEventArgs> progress, Rectangle region, out int width, out int height)
        {
            int reduce = _codingStyle.DecompositionLevelCount - waveletLevels;
            int tw, th;
            _progress = progress;
            byte[] tile = DecodeTile(tileIndex, reduce, out tw, out th);
            Rectangle r = _tileManager.GetTileRect(tileIndex);
            int tx0 = Reduce(r.Left, reduce), ty0 = Reduce(r.Top, reduce);
            // The region is moved to reduced canvas coordinates and clipped to the tile. With no
            // overlap, the width or height is 0 and an empty array is returned.
            int x0 = Math.Max(tx0, Reduce(_size.ImageLeft + region.Left, reduce)) - tx0;
            int y0 = Math.Max(ty0, Reduce(_size.ImageTop + region.Top, reduce)) - ty0;
            int x1 = Math.Min(tx0 + tw, Reduce(_size.ImageLeft + region.Right, reduce)) - tx0;
            int y1 = Math.Min(ty0 + th, Reduce(_size.ImageTop + region.Bottom, reduce)) - ty0;
            width = Math.Max(0, x1 - x0);
            height = Math.Max(0, y1 - y0);
            int count = Components.Length;
            byte[] result = new byte[width * height * count];
            for (int y = 0; y < height; y++)
                Array.Copy(tile, ((y0 + y) * tw + x0) * count, result, y * width * count, width * count);
            RaiseProgress(100, true);
            return result;
        }

        static int Reduce(int value, int reduce)
        {
            // Ceiling of value / 2^reduce, computed in long to avoid overflow. For example, 10
            // with reduce 2 gives 3.
            return (int)((value + (1L << reduce) - 1) >> reduce);
        }

        byte[] DecodeTile(int tileIndex, int reduce, out int width, out int height)
        {
            Tile tile = _tileManager.GetTile(tileIndex);
            // Cached pixels are reused only when they were decoded with the same reduction.
            lock (_tileManager.Tiles)
            {
                if (tile.Pixels != null && tile.Reduce == reduce)
                {
                    width = tile.PixelWidth;
                    height = tile.PixelHeight;
                    return tile.Pixels;
                }
            }
            if (reduce < 0 || reduce > _codingStyle.DecompositionLevelCount)
                throw new ArgumentOutOfRangeException("waveletLevels");
            // Only the default precinct size and the default code-block style can be decoded.
            if ((_codingStyle.Style & 1) != 0 || _codingStyle.CodeBlockStyle != 0)
                throw new NotSupportedException(ExceptionMessages.FILE_FORMAT_NOT_SUPPORTED);

            byte[] data;
            lock (_source.Stream)
                data = tile.ReadData(_source);

            // Transformation 1 is the reversible 5-3 filter with integer samples. Otherwise float
            // samples are used.
            bool reversible = _codingStyle.Transformation == 1;
            int levels = _codingStyle.DecompositionLevelCount;
            int count = Components.Length;
            Rectangle rect = _tileManager.GetTileRect(tileIndex);

            // the precincts (one a resolution) of each component
            Subband[][][] subbands = new Subband[count][][];
            for (int c = 0; c < count; c++)
            {
                ImageComponent component = Components[c];
                int cx0, cy0, cx1, cy1;
                // A component's tile bounds are the canvas bounds divided by its sub-sampling,
                // rounded up.
                cx0 = ImageArrayHelpers.DivideRoundUp(rect.Left, component.XStep);
                cy0 = ImageArrayHelpers.DivideRoundUp(rect.Top, component.YStep);
                cx1 = ImageArrayHelpers.DivideRoundUp(rect.Right, component.XStep);
                cy1 = ImageArrayHelpers.DivideRoundUp(rect.Bottom, component.YStep);
                subbands[c] = new Subband[levels + 1][];
                for (int r = 0; r <= levels; r++)
                {
                    if (r == 0)
                    {
                        subbands[c][0] = new Subband[] { new Subband(Reduce(cx0, levels), Reduce(cy0, levels),
                            Reduce(cx1, levels), Reduce(cy1, levels), 0, _codingStyle.CodeBlockWidthExponent, _codingStyle.CodeBlockHeightExponent) };
                    }
                    else
                    {
                        // n is the decomposition level whose HL, LH and HH bands form resolution
                        // r. Resolution 1 uses the deepest level.
                        int n = levels - r + 1;
                        Subband[] list = new Subband[3];
                        for (int o = 1; o <= 3; o++)
                        {
                            int xo = o == 2 ? 0 : 1;
                            int yo = o == 1 ? 0 : 1;
                            // Subband bounds are ceil((c - 2^(n-1)*xo) / 2^n), with xo and yo 1 on
                            // the high-pass axis. HL has xo 1 and yo 0, LH has xo 0 and yo 1, and
                            // HH has both 1. For example, x from 0 to 9 at n = 1 gives HL columns
                            // 0 to 4, while LL gets columns 0 to 5.
                            long half = 1L << (n - 1);
                            list[o - 1] = new Subband(
                                (int)((cx0 - half * xo + (1L << n) - 1) >> n), (int)((cy0 - half * yo + (1L << n) - 1) >> n),
                                (int)((cx1 - half * xo + (1L << n) - 1) >> n), (int)((cy1 - half * yo + (1L << n) - 1) >> n),
                                o, _codingStyle.CodeBlockWidthExponent, _codingStyle.CodeBlockHeightExponent);
                        }
                        subbands[c][r] = list;
                    }
                }
            }

            // the packets
            int position = 0;
            foreach (int[] p in PacketOrder(levels, count))
            {
                List<Subband> precinct = new List<Subband>(subbands[p[2]][p[1]]);
                // This must match the encoder, which writes no packet for an empty resolution.
                if (ResolutionIsEmpty(precinct))
                    continue;
                // Bits 2 and 4 of the coding style are the SOP and EPH marker flags.
                position = Packet.Decode(data, position, precinct, p[0], (_codingStyle.Style & 2) != 0, (_codingStyle.Style & 4) != 0);
            }

            // tier-1, dequantization and the inverse wavelet transform
            int[] order = { 2, 1, 0, 3 };
            Plane[] planes = new Plane[count];
            for (int c = 0; c < count; c++)
            {
                int precision = Components[c].Precision;
                // The LL band has gain 0. Other bands are reconstructed with precision plus their
                // band gain.
                Plane ll = subbands[c][0][0].Reconstruct(reversible, StepFor(0, levels), BitPlanesFor(0, levels), precision);
                // Stopping "reduce" levels early leaves the image at a lower resolution, each side
                // divided by 2^reduce and rounded up.
                for (int r = 1; r <= levels - reduce; r++)
                {
                    Plane[] four = new Plane[4];
                    four[0] = ll;
                    for (int o = 1; o <= 3; o++)
                    {
                        // Band indices follow the encoder's list. Resolution 1 holds bands 1 to 3.
                        int b = 3 * r - 3 + o;
                        four[o] = subbands[c][r][o - 1].Reconstruct(reversible, StepFor(b, levels), BitPlanesFor(b, levels), precision + BandGain(b));
                    }
                    int n = levels - r;
                    ImageComponent component = Components[c];
                    int cx0 = ImageArrayHelpers.DivideRoundUp(rect.Left, component.XStep);
                    int cy0 = ImageArrayHelpers.DivideRoundUp(rect.Top, component.YStep);
                    int cx1 = ImageArrayHelpers.DivideRoundUp(rect.Right, component.XStep);
                    int cy1 = ImageArrayHelpers.DivideRoundUp(rect.Bottom, component.YStep);
                    ll = Plane.Compose(four, Reduce(cx0, n), Reduce(cy0, n), Reduce(cx1, n), Reduce(cy1, n));
                }
                planes[c] = ll;
            }
            // The inverse colour transform runs only when the coding style flags it and there are
            // at least three components.
            if (_codingStyle.MultipleComponentTransform != 0 && count >= 3)
                ComponentTransform.Inverse(planes, reversible);

            width = planes[0].Width;
            height = planes[0].Height;
            byte[] pixels = new byte[width * height * count];
            for (int c = 0; c < count; c++)
            {
                int precision = Components[c].Precision;
                int shift = 1 << (precision - 1);
                int max = (1 << precision) - 1;
                // Samples above 8 bits are scaled down to a byte. For example, 12-bit samples are
                // shifted right by 4.
                int down = Math.Max(0, precision - 8);
                // Gray goes to byte 0. Otherwise components are written back in BGR(A) byte order,
                // the inverse of the mapping used by Encode.
                int target = count == 1 ? 0 : order[c];
                Plane p = planes[c];
                for (int i = 0; i < width * height; i++)
                {
                    int v = reversible ? p.I[i] : (int)Math.Round(p.F[i]);
                    // The level shift is added back, then the value is clamped, since rounding and
                    // the lossy path can leave the sample range.
                    v = Math.Max(0, Math.Min(max, v + shift));
                    pixels[i * count + target] = (byte)(v >> down);
                }
            }
            lock (_tileManager.Tiles)
            {
                tile.Pixels = pixels;
                tile.PixelWidth = width;
                tile.PixelHeight = height;
                tile.Reduce = reduce;
            }
            return pixels;
        }

        /// <summary>
        /// Lists the packets as (layer, resolution, component) in the progression order of the
        /// coding style; each resolution has one precinct.
        /// </summary>
        IEnumerable<int[]> PacketOrder(int levels, int count)
        {
            int layers = _codingStyle.LayerCount;
            switch ((ProgressionOrder)_codingStyle.ProgressionOrder)
            {
                case ProgressionOrder.LayerResolutionComponentPosition:
                    for (int l = 0; l < layers; l++)
                        for (int r = 0; r <= levels; r++)
                            for (int c = 0; c < count; c++)
                                yield return new int[] { l, r, c };
                    break;
                case ProgressionOrder.ResolutionLayerComponentPosition:
                    for (int r = 0; r <= levels; r++)
                        for (int l = 0; l < layers; l++)
                            for (int c = 0; c < count; c++)
                                yield return new int[] { l, r, c };
                    break;
                case ProgressionOrder.ResolutionPositionComponentLayer:
                    for (int r = 0; r <= levels; r++)
                        for (int c = 0; c < count; c++)
                            for (int l = 0; l < layers; l++)
                                yield return new int[] { l, r, c };
                    break;
                case ProgressionOrder.PositionComponentResolutionLayer:
                case ProgressionOrder.ComponentPositionResolutionLayer:
                    for (int c = 0; c < count; c++)
                        for (int r = 0; r <= levels; r++)
                            for (int l = 0; l < layers; l++)
                                yield return new int[] { l, r, c };
                    break;
                default:
                    throw new NotSupportedException(ExceptionMessages.FILE_FORMAT_NOT_SUPPORTED);
            }
        }

        /// <summary>
        /// Returns the step size value (exponent and mantissa) of a subband.
        /// </summary>
        int StepFor(int band, int levels)
        {
            int[] steps = _quantization.StepSizes;
            if ((_quantization.Style & 0x1F) == 1)
            {
                // Only the LL step is signalled in derived quantization. A band at level n gets
                // exponent e0 - levels + n. Bands 1 to 3 are at level "levels", bands 4 to 6 at
                // "levels - 1", and so on. With e0 = 10 and 5 levels, a band at level 3 gets
                // exponent 8.
                int n = band == 0 ? levels : levels - (band - 1) / 3;
                int exponent = (steps[0] >> 11) - levels + n;
                return (exponent << 11) | (steps[0] & 0x7FF);
            }
            // With one step per band, an index past the list uses the last step given.
            return steps[Math.Min(band, steps.Length - 1)];
        }

        int BitPlanesFor(int band, int levels)
        {
            // The number of magnitude bit planes is the guard bits plus the exponent minus 1.
            return (_quantization.Style >> 5) + (StepFor(band, levels) >> 11) - 1;
        }

        #endregion

        #region Saving

        /// <summary>
        /// Writes the codestream (in a jp2c box when it belongs to a JP2 file).
        /// </summary>
        internal void Save(ImageFileSource target)
        {
            byte[] bytes = _encoded;
            if (bytes == null)
            {
                lock (_source.Stream)
                {
                    _source.Position = _start;
                    bytes = _source.ReadBytes((int)(_end - _start));
                }
            }
            if (_inBox)
            {
                // The box length includes its own 8-byte header (length and type).
                target.WriteUInt32((uint)(bytes.Length + 8));
                target.WriteUInt32((uint)BoxType.ContiguousCodestream);
            }
            target.WriteBytes(bytes);
        }

        #endregion
    }
}
