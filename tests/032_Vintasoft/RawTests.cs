using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Raw;
using Xunit;

namespace Tests
{
    public class RawTests
    {
        // ---- a little-endian TIFF writer for the test files ----
        class Ifd
        {
            /// <summary>
            /// One TIFF directory. The key is the tag id; the value is (field type, value count,
            /// value bytes). SortedDictionary writes entries in ascending tag order whatever the
            /// call order, and setting an id again replaces its value; offsets are filled in that
            /// way once the layout is known.
            /// </summary>
            public readonly SortedDictionary<ushort, Tuple<ushort, int, byte[]>> Tags = new SortedDictionary<ushort, Tuple<ushort, int, byte[]>>();
            public long Position;
            /// <summary>
            /// The count is the number of values, 2 bytes each, in BitConverter byte order. That
            /// order must match the "II" header.
            /// </summary>
            public void Short(ushort id, params ushort[] v) { var b = new byte[v.Length * 2]; for (int i = 0; i < v.Length; i++) BitConverter.GetBytes(v[i]).CopyTo(b, i * 2); Tags[id] = Tuple.Create((ushort)3, v.Length, b); }
            public void Long(ushort id, uint v) { Tags[id] = Tuple.Create((ushort)4, 1, BitConverter.GetBytes(v)); }
            /// <summary>
            /// NUL-terminated. The count includes the terminator.
            /// </summary>
            public void Ascii(ushort id, string s) { var b = Encoding.ASCII.GetBytes(s + "\0"); Tags[id] = Tuple.Create((ushort)2, b.Length, b); }
            public void Bytes(ushort id, ushort type, byte[] b) { Tags[id] = Tuple.Create(type, b.Length, b); }
            public void Rational(ushort id, uint n, uint d) { var b = new byte[8]; BitConverter.GetBytes(n).CopyTo(b, 0); BitConverter.GetBytes(d).CopyTo(b, 4); Tags[id] = Tuple.Create((ushort)5, 1, b); }
            /// <summary>
            /// 2 bytes of entry count + 12 per entry + 4 for the next-directory offset, plus every
            /// value longer than 4 bytes, rounded up to even. Example: 3 tags, one 5-byte string
            /// gives 6 + 36 + 6 = 48.
            /// </summary>
            public int Size { get { int s = 6 + Tags.Count * 12; foreach (var t in Tags.Values) if (t.Item3.Length > 4) s += (t.Item3.Length + 1) & ~1; return s; } }
            public void Write(BinaryWriter w)
            {
                // Out-of-line values start right after the entry table and the next-directory
                // offset.
                long extra = Position + 6 + Tags.Count * 12;
                w.BaseStream.Position = Position;
                w.Write((ushort)Tags.Count);
                var blobs = new List<byte[]>();
                foreach (var t in Tags)
                {
                    w.Write(t.Key); w.Write(t.Value.Item1); w.Write(t.Value.Item2);
                    byte[] v = t.Value.Item3;
                    // Values of up to 4 bytes sit in the entry itself, zero-padded to 4.
                    if (v.Length <= 4) { w.Write(v); w.Write(new byte[4 - v.Length]); }
                    else { w.Write((uint)extra); blobs.Add(v); extra += (v.Length + 1) & ~1; }
                }
                // A next-directory offset of 0 ends the chain. MakeCr2 overwrites it afterwards.
                w.Write(0u);
                // Odd blobs get one pad byte, so each later blob starts at an even offset, as Size
                // and `extra` assume.
                foreach (var b in blobs) { w.Write(b); if ((b.Length & 1) != 0) w.Write((byte)0); }
            }
        }

        /// <summary>
        /// 8x8 12-bit RGGB raw: red top-left 4x4 patch, grey elsewhere.
        /// </summary>
        static ushort[] MakeRaw()
        {
            // Inside the top-left 4x4 patch, only the even-row, even-column sites get 4095, the
            // 12-bit maximum; the other patch sites get 0. Every site outside the patch is 2048.
            ushort[] raw = new ushort[64];
            for (int y = 0; y < 8; y++)
                for (int x = 0; x < 8; x++)
                {
                    bool red = (y & 1) == 0 && (x & 1) == 0;
                    raw[y * 8 + x] = (ushort)(y < 4 && x < 4 ? (red ? 4095 : 0) : 2048);
                }
            return raw;
        }

        /// <summary>
        /// NEF: IFD0 = 4x4 RGB thumbnail (blue), SubIFD = 8x8 12-bit RGGB raw strip with a red
        /// top-left 4x4 patch (grey elsewhere), Exif IFD with ISO and a Nikon maker note.
        /// </summary>
        static MemoryStream MakeNef(string make, ushort orientation = 1, bool huffman = false)
        {
            // 4 x 4 pixels x 3 bytes = 48, the strip byte count given in IFD0.
            byte[] thumb = new byte[4 * 4 * 3];
            for (int i = 0; i < thumb.Length; i += 3) thumb[i + 2] = 255; // RGB: blue
            thumb[0] = 255; thumb[2] = 0; // top-left pixel red
            ushort[] raw = MakeRaw();
            // 64 samples x 12 bits = 768 bits = 96 bytes: two samples per three bytes.
            byte[] packed = new byte[96]; // 12 bits, big-endian
            for (int i = 0, j = 0; i < 64; i += 2, j += 3)
            {
                // Example: samples 4095 and 0 become FF F0 00.
                packed[j] = (byte)(raw[i] >> 4);
                packed[j + 1] = (byte)(((raw[i] & 15) << 4) | (raw[i + 1] >> 8));
                packed[j + 2] = (byte)raw[i + 1];
            }
            var makerNote = new List<byte>(Encoding.ASCII.GetBytes("Nikon\0"));
            if (huffman)
            {
                packed = NikonHuffman(raw);
                // maker note tags 1 (version) and 0x96 (12-bit lossless, row predictors 2048)
                makerNote.AddRange(new byte[] { 2, 16, 0, 0, (byte)'I', (byte)'I', 42, 0, 8, 0, 0, 0, 2, 0, 1, 0, 7, 0, 4, 0, 0, 0, 48, 50, 49, 48,
                    0x96, 0, 7, 0, 12, 0, 0, 0, 38, 0, 0, 0, 0, 0, 0, 0, 0x46, 0x30, 0, 8, 0, 8, 0, 8, 0, 8, 0, 0 });
            }
            else
                makerNote.AddRange(new byte[] { 2, 16, 0, 0, (byte)'I', (byte)'I', 42, 0, 8, 0, 0, 0, 1, 0, 1, 0, 7, 0, 4, 0, 0, 0, 48, 50, 49, 48, 0, 0, 0, 0 });

            var ifd0 = new Ifd { Position = 8 };
            var raw0 = new Ifd();
            var exif = new Ifd();
            // Offset tags get 0 here only so that Size already counts them. The real 4-byte values
            // set below leave every Size, and so every position, unchanged.
            ifd0.Long(254, 1); ifd0.Short(256, 4); ifd0.Short(257, 4); ifd0.Short(258, 8, 8, 8); ifd0.Short(259, 1); ifd0.Short(262, 2);
            ifd0.Ascii(271, make); ifd0.Ascii(272, "NIKON D1X"); ifd0.Short(277, 3); ifd0.Short(278, 4); ifd0.Long(279, 48);
            ifd0.Long(273, 0); ifd0.Long(330, 0); ifd0.Long(34665, 0);
            // The orientation tag is written only when it differs from 1.
            if (orientation != 1) ifd0.Short(274, orientation);
            raw0.Long(254, 0); raw0.Short(256, 8); raw0.Short(257, 8); raw0.Short(258, 12); raw0.Short(259, (ushort)(huffman ? 34713 : 1)); raw0.Short(262, 32803);
            raw0.Long(273, 0); raw0.Short(278, 8); raw0.Long(279, (uint)packed.Length); raw0.Rational(282, 300, 1); raw0.Rational(283, 300, 1);
            raw0.Short(33421, 2, 2); raw0.Bytes(33422, 1, new byte[] { 0, 1, 1, 2 }); raw0.Short(37399, 2);
            exif.Short(34855, 100); exif.Bytes(37500, 7, makerNote.ToArray());

            // Layout: 8-byte header, IFD0 at 8, raw IFD, Exif IFD, thumbnail, then the raw strip
            // right after it.
            raw0.Position = ifd0.Position + ifd0.Size;
            exif.Position = raw0.Position + raw0.Size;
            long thumbAt = exif.Position + exif.Size, rawAt = thumbAt + thumb.Length;
            ifd0.Long(273, (uint)thumbAt); ifd0.Long(330, (uint)raw0.Position); ifd0.Long(34665, (uint)exif.Position);
            raw0.Long(273, (uint)rawAt);

            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            // Little-endian header. The first directory is at offset 8.
            w.Write(new byte[] { (byte)'I', (byte)'I', 42, 0 }); w.Write(8u);
            // Each Write seeks to its own Position, so the order of these calls does not matter.
            ifd0.Write(w); raw0.Write(w); exif.Write(w);
            ms.Position = thumbAt; w.Write(thumb); w.Write(packed);
            ms.Position = 0;
            return ms;
        }

        /// <summary>
        /// Nikon Huffman coding (12-bit lossless table) of the 8x8 raw: each sample is the difference to
        /// the previous one of its colour in the row (the first two to those two rows above, 2048 at the top).
        /// </summary>
        static byte[] NikonHuffman(ushort[] raw)
        {
            // counts[i] is the number of codes of length i + 1. Codes are assigned in symbol
            // order, counting up within a length and shifting left at the next length. So 5 gets
            // "00", then 4, 6, 3, 7 get 010 to 101, then 2 and 8 get 1100 and 1101.
            byte[] counts = { 0, 1, 4, 2, 3, 1, 2 };
            byte[] symbols = { 5, 4, 6, 3, 7, 2, 8, 1, 9, 0, 10, 11, 12 };
            var codes = new Dictionary<int, Tuple<int, int>>();
            for (int length = 1, code = 0, k = 0; length <= counts.Length; length++, code <<= 1)
                for (int n = 0; n < counts[length - 1]; n++)
                    codes[symbols[k++]] = Tuple.Create(code++, length);
            var bits = new List<int>();
            Action<int, int> put = (v, n) => { for (int i = n - 1; i >= 0; i--) bits.Add((v >> i) & 1); };
            for (int y = 0; y < 8; y++)
                for (int x = 0; x < 8; x++)
                {
                    // The predictor is the sample two columns left (same colour in the row), else
                    // two rows up, else 2048.
                    int p = x >= 2 ? raw[y * 8 + x - 2] : y >= 2 ? raw[(y - 2) * 8 + x] : 2048;
                    // s is the bit length of |d|. For example, d = 2047 gives 11, and d = 0 gives
                    // 0 with no extra bits.
                    int d = raw[y * 8 + x] - p, s = 0;
                    while ((Math.Abs(d) >> s) != 0) s++;
                    put(codes[s].Item1, codes[s].Item2);
                    // A negative d is stored as d + 2^s - 1, so its leading bit is 0. For example,
                    // d = -3 with s = 2 is stored as 00.
                    if (s > 0) put(d < 0 ? d + (1 << s) - 1 : d, s);
                }
            while (bits.Count % 64 != 0) bits.Add(0);
            byte[] o = new byte[bits.Count / 8];
            // Bits are packed most significant first.
            for (int i = 0; i < bits.Count; i++) o[i / 8] |= (byte)(bits[i] << (7 - i % 8));
            return o;
        }

        /// <summary>
        /// Lossless JPEG (SOF3, predictor 1, one Huffman table with 4-bit codes for SSSS 0..12)
        /// of 2 components x 4 columns x 8 rows, 12 bits: the 8x8 raw of MakeRaw.
        /// </summary>
        static byte[] LosslessJpeg(ushort[] raw)
        {
            var bits = new List<int>();
            Action<int, int> put = (v, n) => { for (int i = n - 1; i >= 0; i--) bits.Add((v >> i) & 1); };
            for (int y = 0; y < 8; y++)
                for (int x = 0; x < 8; x++)
                {
                    // The first row predicts from two columns left, or 2048 for its first two
                    // samples. Other rows predict their first two columns from the row above, the
                    // rest from two columns left.
                    int p = y == 0 && x < 2 ? 2048 : y == 0 ? raw[y * 8 + x - 2] : x < 2 ? raw[(y - 1) * 8 + x] : raw[y * 8 + x - 2];
                    int d = raw[y * 8 + x] - p, s = 0;
                    while ((Math.Abs(d) >> s) != 0) s++;
                    // The table gives 13 four-bit codes to symbols 0 to 12 in order, so the code
                    // for s is s itself in 4 bits.
                    put(s, 4);
                    if (s > 0) put(d < 0 ? d + (1 << s) - 1 : d, s);
                }
            while (bits.Count % 8 != 0) bits.Add(1);
            // The DHT length 32 = 2 + 1 + 16 counts + 13 symbols.
            var o = new List<byte> { 0xFF, 0xD8, 0xFF, 0xC4, 0, 32, 0 };
            for (int i = 1; i <= 16; i++) o.Add((byte)(i == 4 ? 13 : 0));
            for (int i = 0; i < 13; i++) o.Add((byte)i);
            // The SOF length 14 = 2 + 1 precision + 2 height + 2 width + 1 component count + 2 x 3
            // per component.
            o.AddRange(new byte[] { 0xFF, 0xC3, 0, 14, 12, 0, 8, 0, 4, 2, 1, 0x11, 0, 2, 0x11, 0 });
            // The SOS length 10 = 2 + 1 + 2 x 2 per component + 3.
            o.AddRange(new byte[] { 0xFF, 0xDA, 0, 10, 2, 1, 0, 2, 0, 1, 0, 0 });
            for (int i = 0; i < bits.Count; i += 8)
            {
                int b = 0;
                for (int j = 0; j < 8; j++) b = (b << 1) | bits[i + j];
                o.Add((byte)b);
                // A 0xFF in entropy data must be followed by 0, or a decoder reads it as a marker.
                if (b == 0xFF) o.Add(0);
            }
            o.AddRange(new byte[] { 0xFF, 0xD9 });
            return o.ToArray();
        }

        /// <summary>
        /// A 16x16 JPEG filled with one colour.
        /// </summary>
        static byte[] Jpeg(System.Drawing.Color color)
        {
            using (var bitmap = new System.Drawing.Bitmap(16, 16))
            using (var ms = new MemoryStream())
            {
                using (var g = System.Drawing.Graphics.FromImage(bitmap)) g.Clear(color);
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// CR2: IFD0 (make, model, Exif with a maker note), IFD1 JPEG thumbnail (green),
        /// IFD2 (raw preview entry), IFD3 lossless JPEG raw data.
        /// </summary>
        static MemoryStream MakeCr2()
        {
            byte[] thumb = Jpeg(System.Drawing.Color.Lime);
            byte[] rawJpeg = LosslessJpeg(MakeRaw());
            // The first directory starts at 16. Bytes 8 to 15 stay zero after the 8-byte header.
            var ifd0 = new Ifd { Position = 16 };
            var ifd1 = new Ifd(); var ifd2 = new Ifd(); var ifd3 = new Ifd(); var exif = new Ifd();
            ifd0.Short(256, 16); ifd0.Short(257, 16); ifd0.Short(259, 6); ifd0.Ascii(271, "Canon"); ifd0.Ascii(272, "Canon EOS 5D");
            ifd0.Rational(282, 72, 1); ifd0.Rational(283, 72, 1); ifd0.Long(34665, 0);
            ifd1.Short(259, 6); ifd1.Long(513, 0); ifd1.Long(514, (uint)thumb.Length);
            ifd2.Short(256, 16); ifd2.Short(257, 16); ifd2.Short(259, 1);
            ifd3.Short(256, 4); ifd3.Short(257, 8); ifd3.Short(259, 6); ifd3.Long(273, 0); ifd3.Long(279, (uint)rawJpeg.Length);
            exif.Bytes(37500, 7, new byte[] { 1, 0, 1, 0, 3, 0, 1, 0, 0, 0, 5, 0, 0, 0, 0, 0, 0, 0 });
            Ifd[] all = { ifd0, ifd1, ifd2, ifd3, exif };
            for (int i = 1; i < all.Length; i++) all[i].Position = all[i - 1].Position + all[i - 1].Size + 4;
            long thumbAt = exif.Position + exif.Size, rawAt = thumbAt + thumb.Length;
            // Same-size values replace the placeholders, so the positions computed above stay
            // valid.
            ifd0.Long(34665, (uint)exif.Position); ifd1.Long(513, (uint)thumbAt); ifd3.Long(273, (uint)rawAt);
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            foreach (var ifd in all) ifd.Write(w);
            // Chains IFD0 to IFD3 by patching each next-directory field at Position + 2 + 12 x
            // entries. The Exif directory is not in the chain; IFD0 points to it.
            for (int i = 0; i < 3; i++) { ms.Position = all[i].Position + 2 + all[i].Tags.Count * 12; w.Write((uint)all[i + 1].Position); }
            // The header is written last. It ends before IFD0 at 16.
            ms.Position = 0; w.Write(new byte[] { (byte)'I', (byte)'I', 42, 0 }); w.Write(16u);
            ms.Position = thumbAt; w.Write(thumb); w.Write(rawJpeg);
            ms.Position = 0;
            return ms;
        }

        [Fact]
        public void Cr2FullImageIsDecodedFromLosslessJpeg()
        {
            TestLicence.Use();
            using (MemoryStream file = MakeCr2())
            using (RawDecoder decoder = new RawDecoder(file))
            using (VintasoftImage image = decoder.GetImage(0, new RawDecodingSettings(BayerGridInterpolationMethod.Bilinear, WhiteBalanceMethod.None), RenderingSettings.Empty, null))
            {
                Assert.IsType<Cr2Page>(decoder.Page);
                Assert.Equal(8, image.Width);
                Assert.Equal(8, image.Height);
                int[] patch = Bgr48Pixel(image, 1, 1);
                // (1,1) is a non-red site inside the patch. Red samples at the 12-bit maximum must
                // come out near the top of the 16-bit range, with little green and blue.
                Assert.True(patch[0] > 60000 && patch[1] < 1000 && patch[2] < 1000, string.Join(",", patch));
            }
        }

        [Fact]
        public void Cr2ThumbnailIsTheEmbeddedJpeg()
        {
            TestLicence.Use();
            using (MemoryStream file = MakeCr2())
            using (RawDecoder decoder = new RawDecoder(file))
            using (VintasoftImage thumbnail = decoder.Page.GetThumbnailImage())
            {
                Assert.Equal(16, thumbnail.Width);
                System.Drawing.Color c = System.Drawing.Color.FromArgb(ArgbAt(thumbnail, 8, 8));
                Assert.True(c.G > 200 && c.R < 60 && c.B < 60, c.ToString());
            }
        }

        static int[] Bgr48Pixel(VintasoftImage image, int x, int y)
        {
            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixels(new System.Drawing.Rectangle(0, 0, image.Width, image.Height), BitmapLockMode.Read);
            byte[] row = pm.ReadRowData(y);
            pm.UnlockPixels();
            image.ClosePixelManipulator(false);
            // 6 bytes per pixel: B, G, R as 16-bit little-endian values, returned as R, G, B.
            int o = x * 6;
            return new[] { row[o + 4] | (row[o + 5] << 8), row[o + 2] | (row[o + 3] << 8), row[o] | (row[o + 1] << 8) }; // R, G, B
        }

        static int ArgbAt(VintasoftImage image, int x, int y)
        {
            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixels(new System.Drawing.Rectangle(0, 0, image.Width, image.Height), BitmapLockMode.Read);
            int argb = pm.GetPixelArgbColor(x, y);
            pm.UnlockPixels();
            image.ClosePixelManipulator(false);
            return argb;
        }

        [Fact]
        public void NefFullImageIsDemosaiced()
        {
            TestLicence.Use();
            using (MemoryStream file = MakeNef("NIKON CORPORATION"))
            using (RawDecoder decoder = new RawDecoder(file))
            using (VintasoftImage image = decoder.GetImage(0, new RawDecodingSettings(BayerGridInterpolationMethod.Bilinear, WhiteBalanceMethod.None), RenderingSettings.Empty, null))
            {
                Assert.Equal(8, image.Width);
                Assert.Equal(8, image.Height);
                int[] patch = Bgr48Pixel(image, 1, 1);
                Assert.True(patch[0] > 60000 && patch[1] < 1000 && patch[2] < 1000, string.Join(",", patch));
                int[] grey = Bgr48Pixel(image, 6, 6);
                // With no white balance, uniform 2048 samples must give equal channels. 2048 is
                // half the 12-bit range, hence above 30000.
                Assert.True(grey[0] == grey[1] && grey[1] == grey[2] && grey[0] > 30000, string.Join(",", grey));
            }
        }

        [Theory]
        [InlineData(BayerGridInterpolationMethod.Vng)]
        [InlineData(BayerGridInterpolationMethod.Ahd)]
        public void AdaptiveInterpolationDiffersFromBilinearOnlyAtEdges(BayerGridInterpolationMethod method)
        {
            TestLicence.Use();
            using (MemoryStream file = MakeNef("NIKON CORPORATION"))
            using (RawDecoder decoder = new RawDecoder(file))
            using (VintasoftImage bilinear = decoder.GetImage(0, new RawDecodingSettings(BayerGridInterpolationMethod.Bilinear, WhiteBalanceMethod.None), RenderingSettings.Empty, null))
            using (VintasoftImage adaptive = decoder.GetImage(0, new RawDecodingSettings(method, WhiteBalanceMethod.None), RenderingSettings.Empty, null))
            {
                // (6,6) lies in the flat grey area, where the methods must agree. Columns 3 and 4
                // straddle the patch edge at x = 4.
                Assert.Equal(Bgr48Pixel(bilinear, 6, 6), Bgr48Pixel(adaptive, 6, 6));
                bool edgeDiffers = false;
                for (int y = 0; y < 8; y++)
                    for (int x = 3; x < 5; x++)
                        edgeDiffers |= string.Join(",", Bgr48Pixel(bilinear, x, y)) != string.Join(",", Bgr48Pixel(adaptive, x, y));
                Assert.True(edgeDiffers);
            }
        }

        [Fact]
        public void OrientationTagTurnsTheImage()
        {
            TestLicence.Use();
            using (MemoryStream file = MakeNef("NIKON CORPORATION", 6))
            using (RawDecoder decoder = new RawDecoder(file))
            using (VintasoftImage thumbnail = decoder.Page.GetThumbnailImage())
            {
                // turned 90 degrees clockwise: the red top-left pixel is now top-right
                Assert.Equal(System.Drawing.Color.FromArgb(255, 255, 0, 0).ToArgb(), ArgbAt(thumbnail, 3, 0));
                // Orientation 6 turns the 4x4 thumbnail. Top-right is x = 3, and the top-left now
                // shows a blue pixel from the former bottom row.
                Assert.Equal(System.Drawing.Color.FromArgb(255, 0, 0, 255).ToArgb(), ArgbAt(thumbnail, 0, 0));
            }
        }

        [Fact]
        public void NefHuffmanCompressedRawIsDecoded()
        {
            TestLicence.Use();
            using (MemoryStream file = MakeNef("NIKON CORPORATION", 1, true))
            using (RawDecoder decoder = new RawDecoder(file))
            using (VintasoftImage image = decoder.GetImage(0, new RawDecodingSettings(BayerGridInterpolationMethod.Bilinear, WhiteBalanceMethod.None), RenderingSettings.Empty, null))
            {
                int[] patch = Bgr48Pixel(image, 1, 1);
                Assert.True(patch[0] > 60000 && patch[1] < 1000 && patch[2] < 1000, string.Join(",", patch));
                int[] grey = Bgr48Pixel(image, 6, 6);
                Assert.True(grey[0] == grey[1] && grey[1] == grey[2] && grey[0] > 30000, string.Join(",", grey));
            }
        }

        [Fact]
        public void NefThumbnailIsTheFirstPage()
        {
            TestLicence.Use();
            using (MemoryStream file = MakeNef("NIKON CORPORATION"))
            using (RawDecoder decoder = new RawDecoder(file))
            using (VintasoftImage thumbnail = decoder.Page.GetThumbnailImage())
            {
                Assert.Equal(4, thumbnail.Width);
                Assert.Equal(System.Drawing.Color.FromArgb(255, 0, 0, 255).ToArgb(), ArgbAt(thumbnail, 2, 2));
            }
        }

        [Fact]
        public void NefPageInformation()
        {
            TestLicence.Use();
            using (MemoryStream file = MakeNef("NIKON CORPORATION"))
            using (RawDecoder decoder = new RawDecoder(file))
            {
                RawImagePageBase page = decoder.Page;
                Assert.IsType<NefPage>(page);
                Assert.Equal(8, page.Width);
                Assert.Equal(8, page.Height);
                // Three 16-bit channels.
                Assert.Equal(48, page.BitsPerPixel);
                // Comes from the raw directory's 300/1. IFD0 has no resolution tag.
                Assert.Equal(300f, page.Resolution.Horizontal);
                // Reported as "Nikon", not as the Make string written into the file.
                Assert.Equal("Nikon", page.Maker);
                Assert.Equal("NIKON D1X", page.Model);
            }
        }

        [Fact]
        public void UnknownMakerIsRefused()
        {
            TestLicence.Use();
            using (MemoryStream file = MakeNef("ACME"))
            {
                // A make outside the known ones fails the format check, and the constructor
                // throws.
                Assert.False(new RawDecoder().IsValidFormat(file));
                Assert.Throws<RawImageFileException>(() => new RawDecoder(file));
            }
        }
    }
}
