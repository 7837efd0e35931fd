using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

using ColorConversion;
using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging.ImageRendering;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Metadata;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// Represents a decoder for Tiff-file (<b>.tif</b>).
    /// </summary>
    /// <remarks>
    /// <i>TiffDecoder</i> has the following features:
    /// <list type="number">
    /// <item>
    /// <description>
    /// It supports decoding data from the stream.
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// It supports metadata.
    /// </description>
    /// </item>
    /// </list>
    /// </remarks>
    /// <example>
    /// Example below shows how to get and load image page information.
    /// <code>
    /// // create TiffDecoder
    /// TiffDecoder decoder = new TiffDecoder();
    /// 
    /// // specify the path to tif-file
    /// string imageFile = @"C:\...\MultiPageFile.tif";
    /// 
    /// // if file is a compatible MultiPage Tiff-file
    /// if (decoder.IsValidFile(imageFile))
    /// {
    ///     // load decoder with image from the file
    ///     decoder.Open(imageFile);
    /// 
    ///     // get count of image pages in the document
    ///     int pageCount = decoder.PageCount;
    /// 
    ///     // declare new ImageInfo object
    ///     ImageInfo info = null;
    /// 
    ///     // create loadMode object that will contain the information
    ///     // about decoding settings and parameters
    ///     DecodingSettings decodingSettings = new DecodingSettings();
    /// 
    ///     // load information about every page of the document
    ///     for (int i = 0; i &lt; pageCount; i++)
    ///     {
    ///         info = decoder.GetImageInfo(i, decodingSettings);
    ///         Console.WriteLine(info.ToString());
    ///     }
    /// }
    /// </code>
    /// </example>
    public sealed class TiffDecoder : DecoderBase, IRasterGridDecoder
    {

        #region Fields

        /// <summary>
        /// Backing TIFF structure for the decoder. Close disposes it and sets it to null, so any
        /// member that dereferences it after Close will throw.
        /// </summary>
        TiffFile _tiffFile;
        /// <summary>
        /// Cached page count. Only the stream constructor and GetImageInfo refresh it, so after
        /// pages are inserted or removed through the raster grid editor it can be stale until
        /// GetImageInfo runs.
        /// </summary>
        int _pageCount;
        /// <summary>
        /// Holds the value handed to WriteCurrentPageIndex and returned by ReadCurrentPageIndex.
        /// Nothing else in this class reads or writes it.
        /// </summary>
        int imageGrid;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffDecoder"/> class.
        /// </summary>
        /// <remarks>
        /// The new instances of TiffDecoder should be opened by using the <see cref="DecoderBase.Open(string)"/>
        /// or <see cref="DecoderBase.Open(System.IO.Stream)"/> method.
        /// </remarks>
        public TiffDecoder()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffDecoder"/> class, using specified stream.
        /// </summary>
        /// <param name="stream">Stream that contains image.</param>
        /// <example>
        /// Example below shows how to instantiate TiffDecoder and decode image from the MemoryStream.
        /// <code>
        /// // create new MemoryStream
        /// MemoryStream memoryStream = new MemoryStream();
        /// 
        /// // load image from the file into MemoryStream
        /// using (FileStream filestream = new FileStream(@"C:\...\MultiPage.tif", FileMode.Open))
        ///     filestream.CopyTo(memoryStream);
        /// 
        /// // create TiffDecoder and load it with MemoryStream
        /// TiffDecoder decoder = new TiffDecoder(memoryStream);
        /// 
        /// // create DecodingSettings object
        /// DecodingSettings decodingSettings = new DecodingSettings();
        /// // set more speed and more low image quality by specifing DecodingMode.Fast value
        /// decodingSettings.Mode = DecodingMode.Fast;
        /// 
        /// // load first page from the loaded stream
        /// VintasoftImage image = decoder.GetImage(0, decodingSettings);
        /// 
        /// memoryStream.Dispose();
        /// </code>
        /// </example>
        public TiffDecoder(Stream stream)
            : base(stream)
        {
            // The TIFF structure is parsed eagerly here. A stream that is not a readable TIFF
            // fails in the constructor, not on first page access.
            _tiffFile = new TiffFile(stream);
            // Snapshot of the page count at open time. PageCount reports this value, not a live
            // count.
            _pageCount = _tiffFile.Pages.Count;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a friendly name of decoder.
        /// </summary>
        public override string Name
        {
            get
            {
                // Decoder and encoder share one codec name, so both resolve to the same TIFF
                // codec.
                return TiffCodec.TiffCodecName;
            }
        }

        /// <summary>
        /// Gets the count of pages in the image file.
        /// </summary>
        public override int PageCount
        {
            get
            {
                // Returns the cached count. It can lag behind in-place edits made to the TIFF file
                // until GetImageInfo refreshes it.
                return _pageCount;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a value indicating whether stream contains image of specified format.
        /// </summary>
        /// <param name="stream">Stream, which contains image.</param>
        /// <returns>
        /// <b>True</b> if stream contains image of the specified format; <b>false</b> otherwise.
        /// </returns>
        public override bool IsValidFormat(Stream stream)
        {
            if (stream == null)
                return false;

            // Locking the stream keeps other users of the same stream from moving its position
            // between the read and the restore below.
            lock (stream)
            {
                if (!stream.CanRead)
                    return false;

                // At least five bytes must remain after the current position. A stream holding
                // only the 4-byte signature is rejected, as is an empty one.
                if (stream.Position + 4 >= stream.Length)
                    return false;

                // Saved so the check leaves the stream where the caller had it.
                long startPosition = stream.Position;

                bool result = false;

                byte[] firstBytes = new byte[4];
                // The return value of Read is not checked. The length test above is what
                // guarantees the four bytes are there.
                stream.Read(firstBytes, 0, 4);

                // Byte order mark "II" or "MM" followed by version 42 (classic TIFF) or 43
                // (BigTIFF), in that order's endianness. Little-endian writes 42 as bytes 42, 0
                // and big-endian writes it as 0, 42.
                if (firstBytes[0] == 'I' && firstBytes[1] == 'I' &&
                    firstBytes[2] == 42 && firstBytes[3] == 0)
                    result = true;

                else if (firstBytes[0] == 'I' && firstBytes[1] == 'I' &&
                    firstBytes[2] == 43 && firstBytes[3] == 0)
                    result = true;

                else if (firstBytes[0] == 'M' && firstBytes[1] == 'M' &&
                    firstBytes[2] == 0 && firstBytes[3] == 42)
                    result = true;

                else if (firstBytes[0] == 'M' && firstBytes[1] == 'M' &&
                    firstBytes[2] == 0 && firstBytes[3] == 43)
                    result = true;

                // Restored on both the match and the no-match path, so probing several formats in
                // turn sees the same start position.
                stream.Position = startPosition;

                return result;
            }
        }

        /// <summary>
        /// Returns information about image, which located on the specified page.
        /// </summary>
        /// <param name="pageIndex">Index of page, where image is located.</param>
        /// <param name="renderingSettings">Rendering settings.</param>
        /// <param name="decodingSettings">The settings that are used during decoding image.</param>
        /// <remarks>
        /// Page indexing begins with 0.
        /// </remarks>
        /// <returns>
        /// Returns <see cref="ImageInfo"/> object that contains information about image, which located on the specified page.
        /// </returns>
        /// <example>
        /// Example below shows how to get and load image page information.
        /// <code>
        /// // create TiffDecoder
        /// TiffDecoder decoder = new TiffDecoder();
        /// 
        /// // specify the path to tif-file
        /// string imageFile = @"C:\...\MultiPageFile.tif";
        /// 
        /// // if file is a compatible MultiPage Tiff-file
        /// if (decoder.IsValidFile(imageFile))
        /// {
        ///     // load decoder with image from the file
        ///     decoder.Open(imageFile);
        /// 
        ///     // get count of image pages in the document
        ///     int pageCount = decoder.PageCount;
        /// 
        ///     // declare new ImageInfo object
        ///     ImageInfo info = null;
        /// 
        ///     // create loadMode object that will contain the information
        ///     // about decoding settings and parameters
        ///     DecodingSettings decodingSettings = new DecodingSettings();
        /// 
        ///     // load information about every page of the document
        ///     for (int i = 0; i &lt; pageCount; i++)
        ///     {
        ///         info = decoder.GetImageInfo(i, decodingSettings);
        ///         Console.WriteLine(info.ToString());
        ///     }
        /// }
        /// </code>
        /// </example>
        public override ImageInfo GetImageInfo(int pageIndex, RenderingSettings renderingSettings, DecodingSettings decodingSettings)
        {
            // check page index value
            CheckPageIndexValue(pageIndex);
            // check rendering settings object
            CheckRenderingSettingsValue(renderingSettings);

            // Refreshes the cached count from the live file, so PageCount reflects pages added or
            // removed since opening. The page index was already validated above, against the old
            // count.
            _pageCount = _tiffFile.Pages.Count;
            
            // get page
            TiffPage page = _tiffFile.Pages[pageIndex];

            // A page without a palette gets an empty Palette object, so callers never receive null
            // for the palette.
            return new ImageInfo(
                page.Width,
                page.Height,
                page.BitsPerPixel,
                page.Palette != null ? new Palette(page.Palette) : new Palette(),
                page.Resolution);
        }

        /// <summary>
        /// Returns image, which is located on the specified page.
        /// </summary>
        /// <param name="pageIndex">Index of page, where image is located.</param>
        /// <param name="decodingSettings">The settings that are used during decoding image.</param>
        /// <param name="renderingSettings">Rendering settings.</param>
        /// <param name="progressDelegate">EventHandler, which is raised, when the decoder is decoding image.</param>
        /// <remarks>
        /// Page indexing begins with 0.
        /// </remarks>
        /// <returns>
        /// An image, which is located on the specified page.
        /// </returns>
        /// <example>
        /// Example below shows how to save particular image page in the separated tif-file.
        /// <code>
        /// // create TiffDecoder
        /// TiffDecoder decoder = new TiffDecoder();
        /// 
        /// // specify the path to tif-file
        /// string imageFile = @"C:\...\MultiPageFile.tif";
        /// 
        /// // if file is a compatible MultiPage Tiff-file
        /// if (decoder.IsValidFile(imageFile))
        /// {
        ///     // load decoder with image from the file
        ///     decoder.Open(imageFile);
        /// 
        ///     // get count of image pages in the document
        ///     int pageCount = decoder.PageCount;
        /// 
        ///     // create loadMode object that will contain the information
        ///     // about decoding settings and parameters
        ///     DecodingSettings decodingSettings = new DecodingSettings();
        /// 
        ///     // load image from every page of the document
        ///     for (int i = 0; i &lt; pageCount; i++)
        ///     {
        ///         VintasoftImage image = decoder.GetImage(i, decodingSettings);
        ///         {
        ///             // create an expression for output image path
        ///             string outputImagePath = String.Format(@"C:\...\SavingResults\PageThumb_{0}.tif", i);
        ///             // save the image
        ///             decoder.GetImage(i, decodingSettings).Save(outputImagePath);
        ///         }
        ///     }
        /// }
        /// </code>
        /// </example>
        public override VintasoftImage GetImage(int pageIndex, DecodingSettings decodingSettings,
            RenderingSettings renderingSettings,
            EventHandler<ProgressEventArgs> progressDelegate)
        {
            // check input value
            CheckPageIndexValue(pageIndex);

            VintasoftImage image = null;

            // Serialises decoding on the shared TiffFile, because pages read from one underlying
            // stream and concurrent reads would move its position.
            lock (_tiffFile)
            {
                // get page
                TiffPage page = _tiffFile.Pages[pageIndex];

                image = page.GetImage(decodingSettings, progressDelegate);
            }

            return image;
        }


        /// <overloads>
        /// <summary>
        /// Returns a thumbnail (reduced and distorted copy) image associated with the selected page.
        /// </summary>
        /// </overloads>
        /// <summary>
        /// Returns a thumbnail (reduced and distorted copy) image of specified size, 
        /// which is associated with the selected page.
        /// </summary>
        /// <param name="pageIndex">Index of page to get the thumbnail from.</param>
        /// <param name="size">Keeps size of thumbnail image.</param>
        /// <param name="decodingSettings">Settings for decoding image.</param>
        /// <param name="renderingSettings">Rendering settings.</param>
        /// <param name="thumbnailLoadingProgress">EventHandler, which is raised, when the thumbnail is decoding.</param>
        /// <remarks>
        /// Page indexing begins with 0.
        /// </remarks>
        /// <exception cref="TiffDecoderException">
        /// Thumbnail image, associated with the specified page, can not be loaded due to some reasons.
        /// </exception>
        /// <returns>
        /// Returns a thumbnail (reduced and distorted copy) image of specified size of the associated with the selected page.
        /// </returns>
        public override VintasoftImage GetThumbnail(int pageIndex, Size size,
            DecodingSettings decodingSettings, RenderingSettings renderingSettings,
            EventHandler<ProgressEventArgs> thumbnailLoadingProgress)
        {
            CheckPageIndexValue(pageIndex);

            try
            {
                // If the lossless renderer already holds this page's region, the thumbnail is
                // built from that cache and the file is not decoded again.
                if (ImageRenderer.GetLosslessRequirements().IsRenderingRequiredForPage(this, pageIndex))
                    return ImageRenderer.GetThumbnail(this, pageIndex, size, decodingSettings, thumbnailLoadingProgress);
                return base.GetThumbnail(pageIndex, size, decodingSettings, renderingSettings, thumbnailLoadingProgress);
            }
            catch (Exception ex)
            {
                // Any failure is rewrapped as TiffDecoderException with the message only. The
                // original exception type and stack trace are lost.
                throw new TiffDecoderException(ex.Message);
            }
        }

        /// <summary>
        /// Returns metadata of page.
        /// </summary>
        /// <param name="pageIndex">Index of page, metadata of which must be returned.</param>
        /// <remarks>
        /// Page indexing begins with 0.
        /// </remarks>
        /// <returns>
        /// Returns metadata of page.
        /// </returns>
        public override PageMetadata GetPageMetadata(int pageIndex)
        {
            // check input value
            CheckPageIndexValue(pageIndex);

            // The metadata wraps the live page, so it refers to the page object rather than a
            // detached copy.
            return new TiffPageMetadata(_tiffFile.Pages[pageIndex]);
        }

        /// <summary>
        /// Returns a value indicating whether progressive decoding can be used for the specified page.
        /// </summary>
        /// <param name="pageIndex">Index of page, progressive decoding support for which must be checked.</param>
        public bool CanUseProgressiveDecoding(int pageIndex)
        {
            CheckPageIndexValue(pageIndex);

            TiffPage page = _tiffFile.Pages[pageIndex];

            // Progressive decoding is offered only for uncompressed and JPEG-family pages. Every
            // other compression returns false.
            if (page.Compression != TiffCompression.None &&
                page.Compression != TiffCompression.OldJpeg &&
                page.Compression != TiffCompression.Jpeg &&
                page.Compression != TiffCompression.Jpeg2000)
            {
                return false;
            }
            return true;
        }




        /// <summary>
        /// Determines whether image region support decoding for the specified page.
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        public bool CanReadImageRegion(int pageIndex)
        {
            CheckPageIndexValue(pageIndex);

            TiffPage page = _tiffFile.Pages[pageIndex];

            try
            {
                // A region can only be read from a strip layout. Tiled-only pages fall through and
                // return false.
                if (page.GetStripGrid() != null)
                {
                    // For JPEG-family codecs the page itself decides whether region reads are
                    // possible.
                    if (page.Compression == TiffCompression.Jpeg2000 ||
                        page.Compression == TiffCompression.Jpeg ||
                        page.Compression == TiffCompression.OldJpeg)
                        return page.CanReadImageRegion(pageIndex);
                    // Other compressions qualify when uncompressed or when samples are interleaved
                    // (chunky). Compressed planar data cannot be cut into rows per region.
                    return page.Compression == TiffCompression.None ||
                        page.IFD.ImageFormat.PlanarConfiguration != PlanarConfiguration.Planar;
                }
            }
            catch
            {
            }
            // Also reached when a grid query throws, since the exception is swallowed, so a
            // damaged page reports as not supporting regions.
            return false;
        }

        /// <summary>
        /// Returns a list of rectangles that are represented as one image (page).
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        public Rectangle[] GetImageRectGrid(int pageIndex)
        {
            CheckPageIndexValue(pageIndex);

            TiffPage page = _tiffFile.Pages[pageIndex];

            try
            {
                // Grids are tried in a fixed order: rectangle grid, then strips, then tiles. The
                // first one that is not null decides how rect indexes are interpreted.
                Rectangle[] result = page.GetRectangleGrid();
                if (result != null)
                    return result;
                result = page.GetStripGrid();
                if (result != null)
                    return result;
                result = page.GetTileGrid();
                if (result != null)
                    return result;
            }
            catch
            {
            }

            // With no usable grid, or on any error, the whole page is one rectangle, e.g.
            // 0,0,2480,3508 for a 2480x3508 page.
            Rectangle[] defaultGrid = new Rectangle[] { new Rectangle(0, 0, page.Width, page.Height) };
            return defaultGrid;
        }

        /// <summary>
        /// Returns a list of scales supported by the image.
        /// </summary>
        /// <param name="pageIndex">Index of the image page.</param>
        public int[] GetImageRectScales(int pageIndex)
        {
            CheckPageIndexValue(pageIndex);

            TiffPage page;
            int[] result;

            try
            {
                page = _tiffFile.Pages[pageIndex];
                result = page.GetImageRectScales();
            }
            catch
            {
                // When scales cannot be read, only full size (scale 1) is reported.
                int[] defaultScales = new int[] { 1 };
                return defaultScales;
            }

            return result;
        }

        /// <summary>
        /// Returns an image of a specified rectangle (one of the rectangles returned by <see cref="GetImageRectGrid"/>) from an image page.
        /// </summary>
        /// <param name="pageIndex">Index of the image page.</param>
        /// <param name="rectIndex">Index of the rectangle.</param>
        /// <param name="decodingSettings">Settings for decoding image.</param>
        /// <param name="imageLoadingProgress">Event handler that is invoked during image loading process.</param>
        public VintasoftImage GetImageRect(int pageIndex, int rectIndex, DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest)
        {
            // Scale 1 means full resolution.
            return GetImageRect(pageIndex, rectIndex, 1, decodingSettings, imageLoadingProgress, intermediateImageRequest);
        }

        /// <summary>
        /// Returns an image of a specified rectangle (one of the rectangles returned by <see cref="GetImageRectGrid"/>) from an image page, using the specified scale.
        /// </summary>
        /// <param name="pageIndex">Index of the image page.</param>
        /// <param name="rectIndex">Index of the rectangle.</param>
        /// <param name="scale">Scale of the returned image.</param>
        /// <param name="decodingSettings">Settings for decoding image.</param>
        /// <param name="imageLoadingProgress">Event handler that is invoked during image loading process.</param>
        public VintasoftImage GetImageRect(int pageIndex, int rectIndex, int scale, DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest)
        {
            CheckPageIndexValue(pageIndex);
            if (rectIndex < 0)
                throw new ArgumentOutOfRangeException(StringTable.RectIndexParameter());
            if (scale < 1)
                throw new ArgumentOutOfRangeException(StringTable.ScaleParameter());

            TiffPage page = _tiffFile.Pages[pageIndex];
            // The rectangle grid is used only for uncompressed pages. Compressed pages go straight
            // to strips or tiles even when a rectangle grid exists.
            if (page.Compression == TiffCompression.None)
            {
                Rectangle[] rectangleGrid = page.GetRectangleGrid();
                if (rectangleGrid != null)
                {
                    if (rectIndex >= rectangleGrid.Length)
                        throw new ArgumentOutOfRangeException(StringTable.RectIndexParameter());

                    // The same index is passed as both corners, so exactly one rectangle is
                    // decoded.
                    return page.GetImageRect(rectIndex, rectIndex, scale, decodingSettings, imageLoadingProgress);
                }
            }

            Rectangle[] stripGrid = page.GetStripGrid();
            if (stripGrid != null)
            {
                // A single strip at full scale is the whole page, so the ordinary page decode is
                // used. The operator is the non-short-circuit '&', which still yields a logical
                // AND for bools. This shortcut runs before the upper bound check, so any rectIndex
                // is accepted in this case.
                if (stripGrid.Length == 1 & scale == 1)
                    return GetImage(pageIndex, decodingSettings, RenderingSettings.Empty, imageLoadingProgress);
                if (rectIndex >= stripGrid.Length)
                    throw new ArgumentOutOfRangeException(StringTable.RectIndexParameter());
                return page.GetStripImage(rectIndex, rectIndex, scale, decodingSettings, imageLoadingProgress);
            }

            Rectangle[] tileGrid = page.GetTileGrid();
            if (tileGrid != null)
            {
                // Unlike the strip branch, the tile branch checks the bound before taking the
                // whole-page shortcut.
                if (rectIndex >= tileGrid.Length)
                    throw new ArgumentOutOfRangeException(StringTable.RectIndexParameter());
                if (tileGrid.Length == 1 & scale == 1)
                    return GetImage(pageIndex, decodingSettings, RenderingSettings.Empty, imageLoadingProgress);
                return page.GetTileImage(rectIndex, scale, decodingSettings, imageLoadingProgress);
            }
            // Returns null, rather than throwing, when the page has neither strips nor tiles.
            return null;
        }

        /// <summary>
        /// Returns an image of a region composed of a list of rectangles (list of the rectangles returned by <see cref="GetImageRectGrid"/>) that begins with <i>leftTopRectIndex</i> and ends with <i>rightBottomRectIndex</i>.
        /// </summary>
        /// <param name="pageIndex">Image page index.</param>
        /// <param name="leftTopRectIndex">Index of the left-top rectangle (block) in the rectangles list that are associated with the page.</param>
        /// <param name="rightBottomRectIndex">Index of the right-bottom rectangle (block) in the rectangles list that are associated with the page.</param>
        /// <param name="decodingSettings">Settings for decoding image.</param>
        /// <param name="imageLoadingProgress">Event handler that is invoked during image loading process.</param>
        public VintasoftImage GetImageRegion(int pageIndex, int leftTopRectIndex, int rightBottomRectIndex, DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest)
        {
            return GetImageRegion(pageIndex, leftTopRectIndex, rightBottomRectIndex, 1, decodingSettings, imageLoadingProgress, intermediateImageRequest);
        }

        /// <summary>
        /// Returns an image of a region composed of a list of rectangles (list of the rectangles returned by <see cref="GetImageRectGrid"/>) that begins with <i>leftTopRectIndex</i> and ends with <i>rightBottomRectIndex</i>, using the specified scale.
        /// </summary>
        /// <param name="pageIndex">Image page index.</param>
        /// <param name="leftTopRectIndex">Index of the left-top rectangle (block) in the rectangles list that are associated with the page.</param>
        /// <param name="rightBottomRectIndex">Index of the right-bottom rectangle (block) in the rectangles list that are associated with the page.</param>
        /// <param name="scale">Scale of the returned image.</param>
        /// <param name="decodingSettings">Settings for decoding image.</param>
    	/// <param name="imageLoadingProgress">Event handler that is invoked during image loading process.</param>
        public VintasoftImage GetImageRegion(int pageIndex, int leftTopRectIndex, int rightBottomRectIndex, int scale, DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest)
        {
            CheckPageIndexValue(pageIndex);
            // Validated first, so unsupported pages fail with InvalidOperationException before the
            // index arguments are checked.
            if (!CanReadImageRegion(pageIndex))
                throw new InvalidOperationException(StringTable.ImageRegionNotSupported());
            if (leftTopRectIndex < 0)
                throw new ArgumentOutOfRangeException(StringTable.LeftTopRectIndexParameter());
            if (rightBottomRectIndex < 0)
                throw new ArgumentOutOfRangeException(StringTable.RightBottomRectIndexParameter());
            if (scale < 1)
                throw new ArgumentOutOfRangeException(StringTable.ScaleParameter());

            TiffPage page = _tiffFile.Pages[pageIndex];
            if (page.Compression == TiffCompression.None)
            {
                Rectangle[] rectangleGrid = page.GetRectangleGrid();
                if (rectangleGrid != null)
                {
                    if (leftTopRectIndex >= rectangleGrid.Length)
                        throw new ArgumentOutOfRangeException(StringTable.LeftTopRectIndexParameter());
                    if (rightBottomRectIndex >= rectangleGrid.Length)
                        throw new ArgumentOutOfRangeException(StringTable.RightBottomRectIndexParameter());

                    return page.GetImageRect(leftTopRectIndex, rightBottomRectIndex, scale, decodingSettings, imageLoadingProgress);
                }
            }

            // CanReadImageRegion returns true only when a strip grid exists, so this grid is not
            // null here.
            Rectangle[] stripGrid = page.GetStripGrid();
            if (leftTopRectIndex >= stripGrid.Length)
                throw new ArgumentOutOfRangeException(StringTable.LeftTopRectIndexParameter());
            if (rightBottomRectIndex >= stripGrid.Length)
                throw new ArgumentOutOfRangeException(StringTable.RightBottomRectIndexParameter());
            // The two indexes are strip numbers. The region covers the rows from the top strip to
            // the bottom strip, in that order.
            return page.GetStripImage(leftTopRectIndex, rightBottomRectIndex, scale, decodingSettings, imageLoadingProgress);
        }

        /// <summary>
        /// Returns editor of the image.
        /// </summary>
        public override ImageFiles.IRasterGridEditor GetRasterGridEditor()
        {
            // Hands out the live TiffFile, so edits made through the editor change the pages this
            // decoder reads.
            return _tiffFile;
        }
        
        /// <summary>
        /// Closes open file and releases unmanaged resources which are kept
        /// by current instance of the decoder.
        /// </summary>
        public override void Close()
        {
            if (_tiffFile != null)
            {
                // Disposed before base.Close so the TIFF structure is released while the base
                // stream state still exists. Nulling the field makes a second Close a no-op.
                _tiffFile.Dispose();
                _tiffFile = null;
            }
            base.Close();
        }

        #endregion



        #region Internal methods

        /// <summary>
        /// Returns the stored page index value.
        /// </summary>
        internal int ReadCurrentPageIndex()
        {
            return this.imageGrid;
        }

        /// <summary>
        /// Sets the stored page index value.
        /// </summary>
        internal void WriteCurrentPageIndex(int value)
        {
            this.imageGrid = value;
        }

        /// <summary>
        /// Returns tiff-file, which is associated with the decoder.
        /// </summary>
        internal TiffFile GetTiffFile()
        {
            // The encoder uses this to edit the same TiffFile that a source image's decoder has
            // open, rather than reparsing the stream. It returns null after Close.
            return _tiffFile;
        }

        #endregion

    }
}
