/*
 * Wraps a GDI+ Bitmap for row-by-row pixel writing and palette setup. One constructor decodes an
 * encoded image from bytes. The others create a blank indexed or 24-bit RGB bitmap, lock all of it
 * for read/write, and record the row stride and start address that WriteScanLine writes through.
 * Palettes come from a lookup mapper, a shared grayscale table, RGB triples or a fixed black/white
 * pair. All row writes must come before UnlockBitmap, and DetachBitmap then hands the bitmap to
 * the caller.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace App.Strings
{
    internal class BitmapBuffer
    {
        /// <summary>
        /// Signed row step from LockBits, negative for bottom-up rows; row addresses use it, while
        /// copy lengths use absstride.
        /// </summary>
        private int stride;
        private int width;
        private int height;
        private int bpp;
        private Bitmap bitmap;
        private BitmapData bitmapData;
        private long address;
        /// <summary>
        /// Built once by the first 8bpp buffer that needs it, then assigned to every later one.
        /// </summary>
        private static ColorPalette palette;
        private int absstride;

        /// <summary>
        /// Decodes only and never locks bits, so stride, address and bitmapData stay unset.
        /// </summary>
        internal BitmapBuffer(byte[] rawdib)
        {
            MemoryStream img = new MemoryStream(rawdib);

            this.bitmap = (Bitmap)Image.FromStream(img);

            // Этот фикс нужен потому, что в GDI+ баг - при создании изображения с высотой или шириной
            // больше 5000 ломается работа с палитрой
            if (this.bitmap.Width < 5000 && this.bitmap.Height < 5000)
            {
                // Copying into a new Bitmap frees it from the GDI+ rule that a stream-loaded image
                // keeps its stream open, so both can be disposed; larger images keep the
                // stream-backed original.
                Image loadedImage = this.bitmap;
                this.bitmap = new Bitmap(loadedImage);
                loadedImage.Dispose();
                img.Dispose();
            }

            this.width = this.bitmap.Width;
            this.height = this.bitmap.Height;
            this.bpp = Image.GetPixelFormatSize(this.bitmap.PixelFormat);
        }

        internal BitmapBuffer(int w, int h, BitmapPixelFormat pf):this(w, h, pf, null)
        {
        }

        internal BitmapBuffer(int w, int h, BitmapPixelFormat pf, PaletteMapper pal)
        {// Инициализируем изображение

            this.width = w;
            this.height = h;
            // BitsPerPixel reports the enum member's integer value, not a size read from the
            // bitmap.
            this.bpp = (int)pf;

            PixelFormat pImg;
            switch (pf)
            {
                case BitmapPixelFormat.Format1bppIndexed: pImg = PixelFormat.Format1bppIndexed; break;
                case BitmapPixelFormat.Format4bppIndexed: pImg = PixelFormat.Format4bppIndexed; break;
                case BitmapPixelFormat.Format8bppIndexed: pImg = PixelFormat.Format8bppIndexed; break;
                case BitmapPixelFormat.Format24bppRgb: pImg = PixelFormat.Format24bppRgb; break;
                default: throw new NotSupportedException(pf.ToString());
            }
            this.bitmap = new Bitmap(w, h, pImg);
            this.bitmapData = this.bitmap.LockBits(new Rectangle(new Point(0, 0), this.bitmap.Size), ImageLockMode.ReadWrite, pImg);

            this.stride = this.bitmapData.Stride;
            this.absstride = Math.Abs(this.stride);
            this.address = this.bitmapData.Scan0.ToInt64();

            if (null != pal)
            {
                
                // A lookup mapper always fills its own entries; any other mapper only triggers the
                // grayscale table, and only for 8bpp. A null pal keeps the format's default
                // palette.
                bool bDx = pal is LookupPaletteMapper;
                if (bDx)
                {
                    InitLookupPalette((LookupPaletteMapper)pal);
                }
                
                if (!bDx && pImg == PixelFormat.Format8bppIndexed)
                {
                    InitGrayPalette();
                }
            }
        }

        internal int GetStride()
        {
            return this.absstride;
        }

        // Returns bitmap width
        public int Width
        {
            get { return this.width; }
        }

        // Returns bitmap height
        public int Height
        {
            get { return this.height; }
        }

        public int BitsPerPixel
        {
            get { return this.bpp; }
        }

        // Unlocks bitmap data and returns bitmap
        internal Bitmap UnlockBitmap()
        {
            // Repeat calls are harmless because bitmapData is cleared after the first unlock;
            // after DetachBitmap the null bitmap makes this throw.
            if (this.bitmap == null)
                throw new ObjectDisposedException(BlobTextReader.ReadText277());

            if (this.bitmapData != null)
            {
                this.bitmap.UnlockBits(this.bitmapData);
                this.bitmapData = null;
            }

            return this.bitmap;
        }

        internal Bitmap DetachBitmap()
        {
            // The caller now owns the bitmap and must dispose it.
            Bitmap bmp = UnlockBitmap();
            this.bitmap = null;
            return bmp;
        }

        // Copies data from array to the specified row of bitmap
        internal void WriteScanLine(int offset, byte[] array)
        {
            // offset is a row index: with stride 12, row 3 starts 36 bytes past Scan0, or 36 bytes
            // before it at stride -12. absstride bytes are copied, padding included, so array must
            // hold that many and the bits must still be locked.
            Marshal.Copy(array, 0, new IntPtr(address + offset * this.stride), this.absstride);
        }

        // Sets RGB palette
        internal void SetPalette(byte[] palette)
        {
            // Three bytes per entry, R then G then B; a partial trailing triple is ignored, so 770
            // bytes give 256 entries.
            int nEntries = palette.Length / 3;

            ColorPalette pal = this.bitmap.Palette;

            if (nEntries > pal.Entries.Length)
                nEntries = pal.Entries.Length;

            for (int i = 0; i < nEntries; i++)
            {
                int j = i * 3;
                pal.Entries[i] = Color.FromArgb(palette[j], palette[j + 1], palette[j + 2]);
            }

            // Bitmap.Palette hands out a copy, so edits only apply once it is assigned back.
            this.bitmap.Palette = pal;
        }

        // Swap colors in the palette
        internal void ReversePalette()
        {
            ColorPalette pal = this.bitmap.Palette;
            int nEntries = pal.Entries.Length;

            // Pairs i with n-1-i; an odd count leaves the middle entry in place.
            for (int i = 0; i < nEntries / 2; i++)
            {
                Color tmp = pal.Entries[i];
                pal.Entries[i] = pal.Entries[nEntries - i - 1];
                pal.Entries[nEntries - i - 1] = tmp;
            }

            this.bitmap.Palette = pal;
        }

        // Sets black and white color palette of 1bpp image
        internal void SetMonochromePalette(bool inverted)
        {
            ColorPalette pal = this.bitmap.Palette;

            if (inverted)
            {// Max means white color
                pal.Entries[0] = Color.White;
                pal.Entries[1] = Color.Black;
            }
            else
            {// Min means white color
                pal.Entries[0] = Color.Black;
                pal.Entries[1] = Color.White;
            }

            this.bitmap.Palette = pal;
        }

        // Initializes 8bpp grayscale color palette
        private void InitGrayPalette()
        {
            if (palette == null)
            {
                // Starting from an 8bpp palette gives 256 entries, entry i being gray level i.
                palette = this.bitmap.Palette;

                for (int i = 0; i < palette.Entries.Length; i++)
                {
                    palette.Entries[i] = Color.FromArgb(i, i, i);
                }
            }

            // Setup palette
            this.bitmap.Palette = palette;
        }

        private void InitLookupPalette(LookupPaletteMapper mapper)
        {
            // The entry count is blx() plus one, clamped to the palette size.
            int ei = mapper.blx() + 1;

            ColorPalette pal = this.bitmap.Palette;

            if (ei > pal.Entries.Length)
                ei = pal.Entries.Length;

            for (int i = 0; i < ei; i++)
            {
                pal.Entries[i] = mapper.blw(i);
            }

            this.bitmap.Palette = pal;
        }
    }
}
