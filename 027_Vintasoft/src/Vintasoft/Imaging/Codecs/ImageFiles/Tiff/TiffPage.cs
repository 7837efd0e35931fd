using System;
using System.Drawing;

using ColorConversion;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// A page of a TIFF file: one image file directory and the image data it describes.
    /// </summary>
    public sealed class TiffPage : ImagePage, IDisposable
    {
        TiffImageFileDirectory _ifd;

        internal TiffPage(TiffImageFileDirectory ifd, ImageFileSource source)
            : base(source, ifd.Offset)
        {
            _ifd = ifd;
        }

        /// <summary>
        /// Gets the image file directory of the page.
        /// </summary>
        public TiffImageFileDirectory IFD
        {
            get { return _ifd; }
        }

        TiffImageBase Image
        {
            get
            {
                TiffImageBase image = _ifd.ImageFormat;
                if (image == null)
                    throw new TiffFileException("StripOffsets");
                return image;
            }
        }

        public override int Width
        {
            get { return Image.ImageWidth; }
        }

        public override int Height
        {
            get { return Image.ImageHeight; }
        }

        public override int BitsPerPixel
        {
            get { return Image.GetBitsPerPixel(); }
        }

        public TiffCompression Compression
        {
            get { return Image.Compression; }
        }

        public override Resolution Resolution
        {
            get { return _ifd.Resolution; }
            set { _ifd.SetResolution(value); }
        }

        public override bool HasResolution
        {
            get { return _ifd.Tags.Find(TiffTagId.XResolution) != null; }
        }

        public override Palette Palette
        {
            get { return Image.GetPalette(); }
        }

        public override VintasoftImage GetImage(DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> progressDelegate)
        {
            VintasoftImage image = Image.GetImage();
            image.Resolution = Resolution;
            return image;
        }

        /// <summary>
        /// Returns the rectangles of the strips, or null for a tiled page.
        /// </summary>
        public Rectangle[] GetStripGrid()
        {
            TiffImageBase image = Image;
            if (image.Strips == null)
                return null;
            Rectangle[] grid = new Rectangle[image.Strips.Length];
            for (int i = 0; i < grid.Length; i++)
            {
                int top = i * image.RowsPerStrip;
                grid[i] = new Rectangle(0, top, image.ImageWidth, Math.Min(image.RowsPerStrip, image.ImageHeight - top));
            }
            return grid;
        }

        /// <summary>
        /// Returns the rectangles of the tiles, or null for a page in strips.
        /// </summary>
        public Rectangle[] GetTileGrid()
        {
            TiffImageBase image = Image;
            if (image.Tiles == null || image.TileWidth <= 0)
                return null;
            int across = (image.ImageWidth + image.TileWidth - 1) / image.TileWidth;
            Rectangle[] grid = new Rectangle[image.Tiles.Length];
            for (int i = 0; i < grid.Length; i++)
            {
                int x = (i % across) * image.TileWidth;
                int y = (i / across) * image.TileHeight;
                grid[i] = new Rectangle(x, y, Math.Min(image.TileWidth, image.ImageWidth - x), Math.Min(image.TileHeight, image.ImageHeight - y));
            }
            return grid;
        }

        /// <summary>
        /// Returns the rectangles of separately stored regions other than strips and tiles; a
        /// page has none.
        /// </summary>
        internal Rectangle[] GetRectangleGrid()
        {
            return null;
        }

        internal bool CanReadImageRegion(int pageIndex)
        {
            return GetStripGrid() != null;
        }

        internal int[] GetImageRectScales()
        {
            return new int[] { 1 };
        }

        internal VintasoftImage GetImageRect(int firstRectIndex, int lastRectIndex, int scale, DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> progressDelegate)
        {
            return GetStripImage(firstRectIndex, lastRectIndex, scale, decodingSettings, progressDelegate);
        }

        /// <summary>
        /// Decodes the strips from <paramref name="firstStrip"/> to <paramref name="lastStrip"/>
        /// (only the full scale is stored).
        /// </summary>
        internal VintasoftImage GetStripImage(int firstStrip, int lastStrip, int scale, DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> progressDelegate)
        {
            VintasoftImage image = Image.GetStripsImage(Math.Min(firstStrip, lastStrip), Math.Max(firstStrip, lastStrip));
            image.Resolution = Resolution;
            return image;
        }

        /// <summary>
        /// Decodes one tile: the page is decoded and the tile's rectangle cut from it.
        /// </summary>
        internal VintasoftImage GetTileImage(int tileIndex, int scale, DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> progressDelegate)
        {
            Rectangle rect = GetTileGrid()[tileIndex];
            using (VintasoftImage page = GetImage(decodingSettings, progressDelegate))
            using (Bitmap bitmap = page.GetAsBitmap())
            using (Bitmap tile = bitmap.Clone(rect, bitmap.PixelFormat))
                return new VintasoftImage(tile);
        }

        /// <summary>
        /// Replaces the pixels of one tile (the image has the size of the tile's rectangle).
        /// </summary>
        internal void SetTileImage(int tileIndex, VintasoftImage image, EventHandler<ProgressEventArgs> progressDelegate)
        {
            Image.SetBlockImage(tileIndex, image);
        }

        /// <summary>
        /// Replaces the pixels of one strip (the image has the size of the strip's rectangle).
        /// </summary>
        internal void SetStripImage(int stripIndex, VintasoftImage image, EventHandler<ProgressEventArgs> progressDelegate)
        {
            Image.SetBlockImage(stripIndex, image);
        }

        public void Dispose()
        {
            _ifd.Dispose();
        }

        protected override void Parse()
        {
        }
    }
}
