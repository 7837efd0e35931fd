using System;
using System.IO;
using System.Drawing;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs;
using System.Drawing.Imaging;
using Vintasoft.Imaging.Codecs.Jpeg2000;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.ImageRendering;
using Vintasoft.Imaging.Metadata;

namespace Vintasoft.Imaging.Codecs
{
    //** Jpeg2000Decoder

    /// <summary>
    /// Provides access to the JPEG2000 decoder.
    /// </summary>
    /// <version version="10.3.0">Added the "GetImageRectScales" method.</version>
    /// <version version="10.3.0">Added the "GetImageRegion" method overloads.</version>
    /// <version version="11.1">Updated the "GetImage" method.</version>
    /// <version version="11.1">The "CanUseProgressiveDecoding" method implementation is fixed.</version>
    /// <version version="13.0.0">Updated the GetImageInfo method.</version>
    /// <version version="13.0.0">Updated the GetImage method.</version>
    public sealed partial class Jpeg2000Decoder : DecoderBase, IRasterGridDecoder
    {
        #region Constants

        /// <summary>
        /// Default tile width for JPEG2000 parser.
        /// </summary>
        const int DefaultParserTileWidth = 512;
        /// <summary>
        /// Default tile height for JPEG2000 parser.
        /// </summary>
        const int DefaultParserTileHeight = 512;

        #endregion


        #region Fields

        /// <summary>
        /// Jpeg2000 file.
        /// </summary>
        Jpeg2000File _jpeg2000File;

        #endregion

        #region Constructor
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000Decoder"/> class.
        /// </summary>
        public Jpeg2000Decoder()
        {

        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000Decoder"/> class.
        /// </summary>
        /// <param name="stream">The stream from which to decode JPEG2000 image.</param>
        public Jpeg2000Decoder(Stream stream)
            : base(stream)
        {
            // The file is parsed here, so a stream that is not JPEG2000 fails during construction
            // rather than on first decode.
            _jpeg2000File = new Jpeg2000File(stream);
        }
        #endregion



        #region Properties

        /// <summary>
        /// Gets name of the decoder.
        /// </summary>
        public override string Name
        {
            get
            {
                return "JPEG2000";
            }
        }
        #endregion



        #region Methods

        #region Public

        /// <summary>
        /// Determines whether stream contains information that can be read by this decoder.
        /// </summary>
        /// <param name="stream">The stream that contains image data.</param>
        /// <returns>
        /// true - stream contains valid data, that can be read by this decoder;
        /// false - otherwise.
        /// </returns>
        public override bool IsValidFormat(Stream stream)
        {
            return Jpeg2000File.IsValidFormat(stream);
        }

        /// <summary>
        /// Returns information about the image that is read from specified index.
        /// </summary>
        /// <param name="pageIndex">Index of the image, which information must be returned.</param>
        /// <param name="renderingSettings">The rendering settings.</param>
        /// <returns>
        /// <see cref="ImageInfo"/> object that contains information about the image.
        /// </returns>
        /// <version version="10.3.0">Updated the method implementation.</version>
        public override ImageInfo GetImageInfo(int pageIndex, RenderingSettings renderingSettings, DecodingSettings decodingSettings)
        {
            // check that page index is valid
            CheckPageIndexValue(pageIndex);
            // Settings are validated even though the returned info does not depend on them.
            CheckRenderingSettingsValue(renderingSettings);

            Jpeg2000Page page = _jpeg2000File.Page;
            Vintasoft.Imaging.Palette palette = page.Palette;
            // A page with no palette gets an empty palette, so callers of ImageInfo never receive
            // null.
            if (palette == null)
                palette = new Vintasoft.Imaging.Palette();
            return new ImageInfo(page.Width, page.Height, page.BitsPerPixel, palette, page.Resolution);
        }

        /// <summary>
        /// Returns <see cref="VintasoftImage"/> class created from image that is read from 
        /// specified index.
        /// </summary>
        /// <param name="pageIndex">Index of the image, which must be decoded.</param>
        /// <param name="renderingSettings">The rendering settings.</param>
        /// <param name="imageLoadingProgress">The imageLoadingProgress to track the progress of image loading.</param>
        /// <returns>
        /// <see cref="VintasoftImage"/> class created from decoded image.
        /// </returns>
        /// <version version="10.3.0">Updated the method implementation.</version>
        public override VintasoftImage GetImage(int pageIndex, DecodingSettings decodingSettings, RenderingSettings renderingSettings, EventHandler<ProgressEventArgs> imageLoadingProgress)
        {
            CheckPageIndexValue(pageIndex);
            CheckRenderingSettingsValue(renderingSettings);

            VintasoftImage result;

            try
            {
                // The file object is shared by all decoding calls on this decoder; page decoding
                // is serialized on it.
                lock (_jpeg2000File)
                {
                    result = _jpeg2000File.Page.GetImage(imageLoadingProgress);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Thread aborts and decoder exceptions pass through unchanged; any other failure
                // is wrapped so callers see a Jpeg2000DecoderException with the original as inner
                // exception.
                throw;
            }
            catch (DecoderException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new Jpeg2000DecoderException(ex.Message, ex);
            }

            return result;
        }

        /// <summary>
        /// Returns <see cref="VintasoftImage"/> class created from the thumbnail of image that is read from currect stream.
        /// </summary>
        /// <param name="pageIndex">Index of the image which thumbnail must be decoded.</param>
        /// <param name="size">Desired size for thumbnail.</param>
        /// <param name="thumbnailLoadingProgress">The thumbnailLoadingProgress.</param>
        /// <returns>
        /// <see cref="VintasoftImage"/> class created from thumbnail of image.
        /// </returns>
        /// <version version="10.3.0">Updated the method implementation.</version>
        /// <version version="13.0.0">Updated the method implementation.</version>
        public override VintasoftImage GetThumbnail(int pageIndex, Size size, DecodingSettings decodingSettings, RenderingSettings renderingSettings, EventHandler<ProgressEventArgs> thumbnailLoadingProgress)
        {
            // check that page index is valid
            CheckPageIndexValue(pageIndex);

            // When the requested thumbnail is not smaller than the image in both dimensions, the
            // full image is decoded without scaling.
            if (size.Width >= _jpeg2000File.Page.Width && size.Height >= _jpeg2000File.Page.Height)
            {
                return GetImage(pageIndex, thumbnailLoadingProgress);
            }

            using (var renderer = new Vintasoft.Imaging.ImageRendering.ImageRenderer(this, pageIndex))
            {
                var task = Vintasoft.Imaging.ImageRendering.ImageRenderingTask.CreateThumbnail(size);

                // A single-tile image gives nothing to split across threads, so rendering is
                // limited to one thread.
                if (_jpeg2000File.Page.TileCount == 1)
                    task.MaxThreads = 1;

                if (thumbnailLoadingProgress != null)
                    task.RenderingProgress += thumbnailLoadingProgress;

                return renderer.ExecuteRendering(task);
            }
        }

        /// <summary>
        /// Closes stream with image file.
        /// </summary>
        public override void Close()
        {
            // Close may run more than once (directly and again from Dispose); the null check makes
            // later calls skip the file disposal.
            if (_jpeg2000File != null)
            {
                _jpeg2000File.Dispose();
                _jpeg2000File = null;
            }
            base.Close();
        }

        #region Progressive decoding

        /// <summary>
        /// Determines whether JPEG2000 decoder can perform progressive decoding of the
        /// specified page.
        /// </summary>
        /// <param name="pageIndex">The zero-based page index.</param>
        /// <returns>
        /// <b>True</b> - progressive decoding can be performed for the specified page;
        /// <b>False</b> - progressive decoding cannot be performed for the specified page.
        /// </returns>
        public bool CanUseProgressiveDecoding(int pageIndex)
        {
            CheckPageIndexValue(pageIndex);

            lock (_jpeg2000File)
            {
                // Only a non-gray palette disables progressive decoding; images without a palette
                // and gray-palette images allow it.
                if (_jpeg2000File.Page.HasPalette)
                {
                    Vintasoft.Imaging.Palette palette = _jpeg2000File.Page.Palette;
                    if (!palette.IsGray)
                        return false;
                }
            }

            return true;
        }

        #endregion


        #region IRasterGridDecoder methods

        /// <summary>
        /// Returns the grid of rectangles that represents the reading positions
        /// of all fragments of the image.
        /// </summary>
        /// <param name="pageIndex">Index of the image, which rectangles positions grid
        /// must be returned.</param>
        /// <returns>
        /// Grid of rectangles that represents the reading positions of all
        /// fragments of the image.
        /// </returns>
        /// <remarks>The grid must be stored in vertical direction.</remarks>
        /// <version version="10.3.0">Updated the method implementation.</version>
        /// <version version="11.1">Updated the method implementation.</version>
        public System.Drawing.Rectangle[] GetImageRectGrid(int pageIndex)
        {
            CheckPageIndexValue(pageIndex);

            lock (_jpeg2000File)
            {
                // tiles grid of JPEG2000 file
                Rectangle[] rects = _jpeg2000File.Page.GetTilesGrid();

                // if the image has more then one tile - return such tiles
                if (rects.Length > 1)
                    return rects;

                // the image is tiled by DefaultParserTileWidth x DefaultParserTileHeight blocks
                return GetJpeg2000ParserTilesGrid(_jpeg2000File.Page);
            }
        }

        /// <summary>
        /// Returns the supported scales for reading images from different rectangles.
        /// </summary>
        /// <param name="pageIndex">Index of the image.</param>
        /// <returns>
        /// Array that contains the supported scales that can be used
        /// for reading images from different image rectangles.
        /// </returns>
        /// <version version="10.3.0">Added the "GetImageRectScales" method.</version>
        public int[] GetImageRectScales(int pageIndex)
        {
            CheckPageIndexValue(pageIndex);
            lock (_jpeg2000File)
            {
                Jpeg2000Page page = _jpeg2000File.Page;

                // if palette exists
                if (page.HasPalette)
                {
                    // get palette
                    Vintasoft.Imaging.Palette pageColors = page.Palette;
                    // if pixel color is not gray
                    if (!pageColors.IsGray)
                    {
                        // A color palette allows only full-scale reading, because reduced scales
                        // would average palette indices.
                        return new int[] { 1 };
                    }
                }
                int tileWidth;
                int tileHeight;
                // parser collects image information
                {
                    // A real tiling narrower than the image is used as is; a single tile is
                    // replaced by parser blocks of at most 512 pixels. Example: a 3000x200
                    // single-tile image gives 512 by 200.
                    tileWidth = page.TileWidth < page.Width ?
                        page.TileWidth :
                        Math.Min(page.Width, DefaultParserTileWidth);

                    tileHeight = page.TileHeight < page.Height ?
                        page.TileHeight :
                        Math.Min(page.Height, DefaultParserTileHeight);
                }

                // The smallest side of a block caps how many halvings are possible. Example: a
                // 512x200 block gives Log2(200), which is 7 if Log2 rounds down.
                int maxScale = Math.Min(tileWidth, tileHeight);

                int maxLevels = Vintasoft.Imaging.Codecs.Jpeg2000.DataEncoding.MathHelper.Log2(maxScale);

                // Levels are also capped by the wavelet levels in the stream and by 29, so 1
                // shifted by the level stays inside a positive int.
                int minLevels = Math.Min(maxLevels, Math.Min(page.WaveletLevels, 29));

                int[] scales = new int[minLevels + 1];

                // Scales are consecutive powers of two starting from 1. Example: 3 levels give 1,
                // 2, 4, 8.
                for (int i = 0; i <= minLevels; i++)
                {
                    scales[i] = 1 << i;
                }
                return scales;
            }
        }

        /// <summary>
        /// Returns <see cref="VintasoftImage"/> class that was created from image that is read from 
        /// specified rectangle.
        /// </summary>
        /// <param name="pageIndex">Index of the image.</param>
        /// <param name="rectIndex">Index of the rectangle, that must be decoded.</param>
        /// <param name="imageLoadingProgress">Delegate to get progress information about loading.</param>
        /// <returns>
        /// <see cref="VintasoftImage"/> class that was created from decoded image.
        /// </returns>
        /// <version version="10.3.0">Updated the method implementation.</version>
        public VintasoftImage GetImageRect(int pageIndex, int rectIndex, EventHandler<ProgressEventArgs> imageLoadingProgress)
        {
            return GetImageRect(pageIndex, rectIndex, 1, imageLoadingProgress);
        }

        /// <summary>
        /// Returns <see cref="VintasoftImage"/> class that was created from image that is read from 
        /// specified rectangle.
        /// </summary>
        /// <param name="pageIndex">Index of the image.</param>
        /// <param name="rectIndex">Index of the rectangle, that must be decoded.</param>
        /// <param name="scale">An image scale.</param>
        /// <param name="imageLoadingProgress">Delegate to get progress information about loading.</param>
        /// <returns>
        /// <see cref="VintasoftImage"/> class that was created from decoded image.
        /// </returns>
        /// <version version="10.3.0">Updated the method implementation.</version>
        public VintasoftImage GetImageRect(int pageIndex, int rectIndex, int scale, EventHandler<ProgressEventArgs> imageLoadingProgress)
        {           
            CheckPageIndexValue(pageIndex);
            try
            {
                Jpeg2000Page page = _jpeg2000File.Page;
                // Tile components are read before WaveletLevels is used, because the level count
                // is taken from them.
                page.ReadTileComponents(true);
                int wvCount = page.WaveletLevels;

                int wvLevel = -1;
                // The scale must be an exact power of two up to 2 to the wavelet level count;
                // scale 1 maps to the finest level wvCount, and each doubling lowers the level by
                // one. Example: wvCount 5 and scale 4 give level 3.
                for (int i = 0; i <= wvCount; i++)
                {
                    int currentScale = 1 << i;
                    if (currentScale == scale)
                    {
                        wvLevel = wvCount - i;
                        break;
                    }
                }

                // Any scale not matched above, including zero, negative and non-power-of-two
                // values, is rejected.
                if (wvLevel == -1)
                    throw new ArgumentOutOfRangeException("scale");

                Rectangle[] rects = page.GetTilesGrid();
                // For a truly tiled image the rectangle index is the tile index; otherwise it
                // indexes the parser grid and is cut from tile 0.
                if (rects.Length > 1)
                    return _jpeg2000File.Page.GetTile(rectIndex, wvLevel, imageLoadingProgress);

                rects = GetJpeg2000ParserTilesGrid(page);

                Rectangle r = rects[rectIndex];
                return _jpeg2000File.Page.GetTileRect(0, r, wvLevel, imageLoadingProgress);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (DecoderException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new Jpeg2000DecoderException(exc.Message, exc);
            }
        }

        /// <summary>
        /// Determines whether image region reading is supported.
        /// </summary>
        /// <param name="pageIndex">Index of the image.</param>
        /// <returns>
        /// <b>True</b> - image region reading is supported;
        /// <b>False</b> - image region reading is not supported.
        /// </returns>
        /// <version version="10.3.0">Added the "CanReadImageRegion" method.</version>
        public bool CanReadImageRegion(int pageIndex)
        {
            CheckPageIndexValue(pageIndex);
            Rectangle[] rects = _jpeg2000File.Page.GetTilesGrid();
            // Region reading is allowed only for a single-tile image, where regions are cut from
            // tile 0.
            return (rects.Length == 1);
        }

        /// <summary>
        /// Returns <see cref="VintasoftImage"/> class that was created from image that is read from 
        /// specified rectangle.
        /// </summary>
        /// <param name="pageIndex">Index of the image.</param>
        /// <param name="leftTopRectIndex">Index of the top-left rectangle of the region.</param>
        /// <param name="rightBottomRectIndex">Index of the bottom-right rectangle of the region.</param>
        /// <param name="imageLoadingProgress">Delegate to get progress information about loading.</param>
        /// <returns>
        /// <see cref="VintasoftImage"/> class that was created from decoded image.
        /// </returns>
        /// <version version="10.3.0">Added the "GetImageRegion" method overload.</version>
        public VintasoftImage GetImageRegion(int pageIndex, int leftTopRectIndex, int rightBottomRectIndex, EventHandler<ProgressEventArgs> imageLoadingProgress)
        {
            return GetImageRegion(pageIndex, leftTopRectIndex, rightBottomRectIndex, 1, imageLoadingProgress);
        }

        /// <summary>
        /// Returns <see cref="VintasoftImage"/> class that was created from image that is read from 
        /// specified rectangle.
        /// </summary>
        /// <param name="pageIndex">Index of the image.</param>
        /// <param name="leftTopRectIndex">Index of the top-left rectangle of the region.</param>
        /// <param name="rightBottomRectIndex">Index of the bottom-right rectangle of the region.</param>
        /// <param name="scale">A scale of an image.</param>
        /// <param name="imageLoadingProgress">Delegate to get progress information about loading.</param>
        /// <returns>
        /// <see cref="VintasoftImage"/> class that was created from decoded image.
        /// </returns>
        /// <version version="10.3.0">Added the "GetImageRegion" method overload.</version>
        public VintasoftImage GetImageRegion(int pageIndex, int leftTopRectIndex, int rightBottomRectIndex, int scale, EventHandler<ProgressEventArgs> imageLoadingProgress)
        {
            CheckPageIndexValue(pageIndex);
            try
            {
                if (!CanReadImageRegion(pageIndex))
                    throw new InvalidOperationException(App.Resources.ExceptionMessages.WholeImageMustBeStoredInOneRegion);

                Jpeg2000Page jp2page = _jpeg2000File.Page;
                jp2page.ReadTileComponents(true);
                int wvCount = jp2page.WaveletLevels;

                int wvLevel = -1;
                for (int i = 0; i <= wvCount; i++)
                {
                    int currentScale = 1 << i;
                    if (currentScale == scale)
                    {
                        wvLevel = wvCount - i;
                        break;
                    }
                }

                if (wvLevel == -1)
                    throw new ArgumentOutOfRangeException("scale");

                Rectangle[] rects = GetJpeg2000ParserTilesGrid(jp2page);

                Rectangle tileRect0 = rects[leftTopRectIndex];
                Rectangle tileRect = rects[rightBottomRectIndex];
                // The second rectangle must not lie left of or above the first, otherwise the
                // region width or height would be negative.
                if (tileRect.X < tileRect0.X ||
                   tileRect.Y < tileRect0.Y)
                {
                    throw new InvalidOperationException(App.Resources.ExceptionMessages.NeedLeftTopTile);
                }
                // The region spans from the top-left corner of the first block to the bottom-right
                // corner of the second. Example: blocks at x 512 and 1024 with width 512 give
                // width 1024.
                int w = tileRect.X + tileRect.Width - tileRect0.X;
                int h = tileRect.Y + tileRect.Height - tileRect0.Y;
                Rectangle r = new Rectangle(tileRect0.Location, new Size(w, h));

                return jp2page.GetTileRect(0, r, wvLevel, imageLoadingProgress);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (DecoderException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new Jpeg2000DecoderException(exc.Message, exc);
            }
        }
        #endregion



        #region DecoderBase.Dispose methods

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="DecoderBase"/>.
        /// </summary>
        /// <param name="disposing">
        /// <b>True</b> - releasing is started
        /// from the <see cref="DecoderBase.Dispose()"/> method;<br />
        /// <b>False</b> - releasing is started from destructor.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Close releases the parsed file before the base class disposes the stream.
            Close();
            base.Dispose(disposing);
        }
        #endregion

        #endregion



        #region Private

        /// <summary>
        /// Returns the grid of rectangles that represents the image tiles of the
        /// JPEG2000 parser.
        /// </summary>
        /// <param name="page">JPEG2000 page.</param>
        /// <returns>
        /// Grid of rectangles that represents the image tiles of the
        /// JPEG2000 parser.
        /// </returns>
        private Rectangle[] GetJpeg2000ParserTilesGrid(Jpeg2000Page page)
        {
            int defaultW = DefaultParserTileWidth;
            int defaultH = DefaultParserTileHeight;

            int w = page.Width;
            int h = page.Height;
            // Ceiling division, so a partial block at the right or bottom edge still gets a
            // rectangle. Example: width 1100 gives 3 columns.
            int xCount = (w + defaultW - 1) / defaultW;
            int yCount = (h + defaultH - 1) / defaultH;

            Rectangle[] rects = new Rectangle[yCount * xCount];
            for (int i = 0; i < yCount; i++)
            {
                for (int j = 0; j < xCount; j++)
                {
                    int x = defaultW * j;
                    int y = defaultH * i;
                    // Edge blocks are clipped to the image. Example: for width 1100 the third
                    // column starts at 1024 and is 76 pixels wide.
                    int widthBlock = Math.Min(x + defaultW, w);
                    int heightBlock = Math.Min(y + defaultH, h);

                    int wb = widthBlock - x;
                    int hb = heightBlock - y;
                    // Rectangles are stored row by row, left to right.
                    rects[i * xCount + j] = new Rectangle(x, y, wb, hb);
                }
            }
            return rects;
        }

        #endregion

        #endregion
    }
}
