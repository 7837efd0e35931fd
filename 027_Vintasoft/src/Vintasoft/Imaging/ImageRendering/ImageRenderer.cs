/*
 * Renders one page, taken from a decoder or from a VintasoftImage, into a new image for a
 * requested source region and scale. It uses one of three paths: tiled raster decoding, vector
 * rendering, or decoding the whole page and rescaling it. InitDecoder works out what kind of
 * decoder it has and loads the tile grid for the page. RenderPage then clamps the region and scale
 * and sends the work to RenderImage, RenderVector, or the whole-page fallback through
 * GetDestImage. On the raster path, GetUnionInfos groups tiles into TileRanges and
 * GetChangedRectsOnSourceImage places them on the output; cached tiles are drawn first and
 * TileRenderTask workers do the rest. Decoded fragments go into an ImageRendererCache keyed by
 * source rectangle and scale, and every lookup or insert that locks a fragment is matched by a
 * release.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Drawing;
using System.Drawing.Drawing2D;

using ColorConversion;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.ImageProcessing;

namespace Vintasoft.Imaging.ImageRendering
{
    /// <summary>
    /// Renders an image to a <see cref="VintasoftImage"/>.
    /// </summary>
    public class ImageRenderer : IDisposable
    {

        #region Fields

        /// <summary>
        /// Shared compact requirements. They are handed out by GetLosslessRequirements and are not
        /// otherwise read in this class.
        /// </summary>
        static ImageRenderingRequirements renderingRequirements = ImageRenderingRequirements.CreateCompactRequirements();
        /// <summary>
        /// Shared thumbnail requirements. CanPerformImageRegionLosslessRendering tests against
        /// them, and GetRegionRequirements returns them.
        /// </summary>
        static ImageRenderingRequirements losslessImageRegionRenderingRequirements = ImageRenderingRequirements.CreateThumbnailRequirements();

        /// <summary>
        /// Guards InitDecoder while it replaces the decoder and resets all the decoder-derived
        /// fields below.
        /// </summary>
        object syncObj = new object();


        /// <summary>
        /// Set when the decoder exposes a tile grid, either directly or through a line-interlaced
        /// adapter. A non-null value sends RenderPage down the RenderImage path.
        /// </summary>
        IRasterGridDecoder rasterGridDecoder;
        /// <summary>
        /// Set only when the decoder matched none of the raster grid interfaces but is an
        /// IVectorDecoder. A non-null value selects RenderVector.
        /// </summary>
        IVectorDecoder vectorDecoder;

        /// <summary>
        /// Rectangles in source-page coordinates that every TileRange index in this class refers
        /// to. They equal readGrid unless UpdateTileLayout has merged whole rows into larger
        /// blocks.
        /// </summary>
        Rectangle[] srcGrid;
        /// <summary>
        /// Tile grid exactly as the decoder reports it for the current page.
        /// </summary>
        Rectangle[] readGrid;
        /// <summary>
        /// When non-null, entry i gives the range of readGrid tiles that make up srcGrid block i.
        /// ToReadRange uses it to turn block indices back into decoder tile indices.
        /// </summary>
        TileRange[] unionGrid;

        /// <summary>
        /// True when the decoder offers more than one decoding scale. GetUnionScale may then pick a
        /// reduced-resolution decode instead of always using scale 1.
        /// </summary>
        bool isRasterGridWithROIScale;
        /// <summary>
        /// Integer downscale divisors the decoder can decode the page at. GetUnionScale scans this
        /// list from the last entry backwards.
        /// </summary>
        int[] scaleList;

        /// <summary>
        /// Whether the decoder can decode a span of several tiles in one call. This enables tile
        /// grouping in GetUnionInfos and row merging in UpdateTileLayout.
        /// </summary>
        bool canReadImageRegion;
        /// <summary>
        /// Starts true, and InitDecoder resets it to true before asking a raster decoder. A
        /// non-raster decoder therefore keeps true here, but only the raster path reads it.
        /// </summary>
        bool canUseProgressiveDecoding = true;
        /// <summary>
        /// Info for the page as it will be rendered, meaning the edited image when it changed,
        /// otherwise the decoder. RenderPage and UpdateTileLayout refresh it, and the helpers read
        /// its width, height, bits per pixel and resolution.
        /// </summary>
        ImageInfo destImageInfo;

        /// <summary>
        /// Set for line-interlaced adapters and for region-readable TIFF pages that are not JPEG
        /// 2000. It makes GetUnionInfos split work into whole rows.
        /// </summary>
        bool isLineInterlacedDecoder;
        /// <summary>
        /// Marks the simple line-interlaced adapter. RenderImage then always decodes a single tile
        /// directly, even when progressive decoding is enabled.
        /// </summary>
        bool isSimpleLineInterlacedDecoder;

        /// <summary>
        /// Source image when the renderer was built from a VintasoftImage, otherwise null. When
        /// set, the decoder is read from the image and edits to the image switch rendering to the
        /// whole-bitmap path.
        /// </summary>
        VintasoftImage image;

        DecoderBase decoder;
        /// <summary>
        /// Becomes -1 after Dispose, and ExecuteRendering refuses to run while it is negative.
        /// </summary>
        int pageIndex = -1;

        ImageRendererCache cache;

        /// <summary>
        /// Stays null unless the source image supplied settings or a caller assigned them.
        /// </summary>
        DecodingSettings decodingSettings;
        RenderingSettings renderingSettings = RenderingSettings.Empty;

        /// <summary>
        /// When false, RenderPage skips the tile and vector paths and always decodes the whole
        /// page. GetCanRenderRegions and SetCanRenderRegions expose it.
        /// </summary>
        bool loadFromCache = true;

        /// <summary>
        /// Plain counter kept for callers through GetTaskCounter and SetTaskCounter. No method in
        /// this class changes it.
        /// </summary>
        int taskCounter;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageRenderer"/> class, using the specified image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <exception cref="ArgumentNullException">'image' is null.</exception>
        public ImageRenderer(VintasoftImage image)
            : this(image.SourceInfo.Decoder, image.SourceInfo.PageIndex)
        {
            if (image == null)
                throw new ArgumentNullException(StringTable.GetImageNullMessage());

            // The image is kept so the Decoder property and RenderPage can follow its current
            // state. Its settings are cloned; a null setting leaves RenderingSettings.Empty or
            // null decoding settings in place.
            this.image = image;
            if (this.image.RenderingSettings != null)
                this.renderingSettings = (RenderingSettings)this.image.RenderingSettings.Clone();
            if (this.image.DecodingSettings != null)
                this.decodingSettings = (DecodingSettings)this.image.DecodingSettings.Clone();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageRenderer"/> class, using the specified decoder and page index.
        /// </summary>
        /// <param name="decoder">Decodes required page.</param>
        /// <param name="pageIndex">Decoded page index.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="decoder"/> is null.
        /// </exception>
        public ImageRenderer(DecoderBase decoder, int pageIndex)
        {
            if (decoder == null)
                throw new ArgumentNullException(StringTable.GetDecoderNullMessage());

            // Each renderer owns its own cache. Dispose disposes it, and many methods stop once it
            // becomes null.
            this.cache = new ImageRendererCache();

            // pageIndex must be assigned before InitDecoder runs, because InitDecoder asks the
            // decoder for the grid, scales and capabilities of this page.
            this.pageIndex = pageIndex;
            InitDecoder(decoder);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the decoder used to render an image.
        /// </summary>
        public DecoderBase Decoder
        {
            // For an image-backed renderer the decoder is read from the image on every access.
            // RenderPage passes it to InitDecoder, so a changed source decoder is picked up on the
            // next render.
            get
            {
                if (image != null)
                    return image.SourceInfo.Decoder;
                return decoder;
            }
        }
        /// <summary>
        /// Gets the index of the decoded image page.
        /// </summary>
        public int PageIndex
        {
            get
            {
                // Returns -1 once the renderer has been disposed.
                return pageIndex;
            }
        }

        /// <summary>
        /// Gets the caches of rendered homogeneous image rectangles.
        /// </summary>
        public ImageRendererCache Cache
        {
            get
            {
                // Null after Dispose.
                return cache;
            }
        }

        /// <summary>
        /// Gets or sets the rendering settings.
        /// </summary>
        public RenderingSettings RenderingSettings
        {
            get
            {
                // Defaults to RenderingSettings.Empty, or to a clone of the image's settings when
                // built from an image.
                return renderingSettings;
            }
            set
            {
                // The new value is used as is, with no clone. RenderPage passes it to the decoder
                // and to the source image.
                renderingSettings = value;
            }
        }
        /// <summary>
        /// Gets or sets the decoding settings.
        /// </summary>
        public DecodingSettings DecodingSettings
        {
            get
            {
                // May be null. It is passed unchanged to the decoder calls.
                return decodingSettings;
            }
            set
            {
                // Takes effect on the next decoding call.
                decodingSettings = value;
            }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Returns the thumbnail for image of specified decoder.
        /// </summary>
        /// <param name="decoder">Decodes required page.</param>
        /// <param name="pageIndex">Decoded page index.</param>
        /// <param name="size">The size of a loading thumbnail.</param>
        /// <param name="decodingSettings">The decoding settings.</param>
        /// <param name="thumbnailLoadingProgress">The event that is fired when thumbnail loading progress is changed.</param>
        /// <returns>Thumbnail for the image of specified decoder.</returns>
        public static VintasoftImage GetThumbnail(DecoderBase decoder, int pageIndex, Size size, DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> thumbnailLoadingProgress)
        {
            // get image information
            ImageInfo imageInfo = decoder.GetImageInfo(pageIndex);
            // If the page already fits inside the requested size, no reduction is needed and the
            // whole page is decoded directly with empty rendering settings. Example: a 200x100
            // page with size 256x256 takes this branch; 300x100 does not.
            if (size.Width >= imageInfo.Width && size.Height >= imageInfo.Height)
                return decoder.GetImage(pageIndex, decodingSettings, RenderingSettings.Empty, thumbnailLoadingProgress);

            // The temporary renderer and its cache are disposed when the using block ends; the
            // returned thumbnail stays with the caller.
            using (ImageRenderer renderer = new ImageRenderer(decoder, pageIndex))
            {
                renderer.DecodingSettings = decodingSettings;
                // The thumbnail task is rendered into a Bgra32 image whatever the page's own pixel
                // format is.
                ImageRenderingTask renderingTask = ImageRenderingTask.CreateThumbnail(size);
                renderingTask.DestImagePixelFormat = PixelFormat.Bgra32;
                // BMP pages are rendered with a single worker thread.
                if (decoder.Name == BmpCodec.BmpCodecName)
                    renderingTask.MaxThreads = 1;
                // Only subscribes when a handler is given, so RenderPage creates no inner progress
                // handler for tasks without listeners.
                if (thumbnailLoadingProgress != null)
                    renderingTask.RenderingProgress += thumbnailLoadingProgress;

                // Runs synchronously on the calling thread and returns the finished image, or null
                // if the task was cancelled.
                return renderer.ExecuteRendering(renderingTask);
            }
        }

        /// <summary>
        /// Returns the thumbnail for the image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="size">The size of a loading thumbnail.</param>
        /// <param name="decodingSettings">The decoding settings.</param>
        /// <param name="thumbnailLoadingProgress">The event that is fired when thumbnail loading progress is changed.</param>
        /// <returns>Thumbnail for the image.</returns>
        public static VintasoftImage GetThumbnail(VintasoftImage image, Size size, DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> thumbnailLoadingProgress)
        {
            // Uses the image's source decoder and page rather than its current bitmap, so edits to
            // the image are not part of the thumbnail.
            return GetThumbnail(image.SourceInfo.Decoder,
                                image.SourceInfo.PageIndex,
                                size,
                                decodingSettings,
                                thumbnailLoadingProgress);
        }

        /// <summary>
        /// Determines whether image cat be losslessly rendered by <see cref="ImageRenderingTask.CreateImageRegion(Rectangle)"/> task.
        /// </summary>        
        /// <param name="image">The image.</param>        
        /// <returns>
        /// <b>True</b> - the image region lossless rendering is supported for specified image;
        /// <b>False</b> - the image region lossless rendering is not supported for specified image.
        /// </returns>
        public static bool CanPerformImageRegionLosslessRendering(VintasoftImage image)
        {
            // Both conditions must hold: the thumbnail requirements must report that rendering is
            // required for the image, and its pixel format must be one of the five listed. Any
            // other format, such as Gray16, returns false.
            if (losslessImageRegionRenderingRequirements.IsRenderingRequired2(image))
            {
                if (image.PixelFormat == PixelFormat.BlackWhite ||
                    image.PixelFormat == PixelFormat.Gray8 ||
                    image.PixelFormat == PixelFormat.Bgr24 ||
                    image.PixelFormat == PixelFormat.Bgr32 ||
                    image.PixelFormat == PixelFormat.Bgra32)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Starts the rendering.
        /// </summary>
        /// <param name="renderingTask">The rendering task.</param>
        public void StartRendering(ImageRenderingTask renderingTask)
        {
            // Asynchronous counterpart of ExecuteRendering. PerformRendering runs on a worker
            // thread at the task's priority, and the result is delivered only through the task's
            // completion.
            WorkerThreadPool.Run(new ParameterizedThreadStart(PerformRendering), renderingTask, renderingTask.TaskThreadsPriority);
        }

        /// <summary>
        /// Performs the rendering with specified parameters.
        /// </summary>
        /// <param name="renderingTask">The rendering task.</param>
        /// <returns>Rendered image.</returns>
        /// <exception cref="ObjectDisposedException">
        /// The decoder was not assigned.
        /// </exception>
        public VintasoftImage ExecuteRendering(ImageRenderingTask renderingTask)
        {
            // if rendering is disposed or renderer is not ready for rendering
            if (pageIndex < 0)
                throw new ObjectDisposedException(StringTable.GetRendererNotReadyMessage());

            // perform starting events
            ProgressEventArgs e = new ProgressEventArgs(0, true);
            // The start report can be cancelled. A cancel completes the task with a null image
            // before any decoding happens.
            renderingTask.ReportProgress(e);
            if (e.Cancel)
            {
                renderingTask.CancelRendering();
                renderingTask.CompleteTask(null);
                return null;
            }

            // build the image
            VintasoftImage resultImage = RenderPage(renderingTask);

            // convert image pixel format to source image pixel format
            if (resultImage != null)
            {
                // RenderPage may have widened the pixel format for drawing, for example Gray16 to
                // Gray8 or Bgr24 to Bgra32. When the task asks for it, the result is converted
                // back to the format in destImageInfo, which RenderPage has just refreshed.
                if (renderingTask.ConvertDestImageToSourceFormat)
                    ConvertTo(resultImage, destImageInfo);
            }

            // perform completition events
            renderingTask.ReportProgress(new ProgressEventArgs(100, false));
            // The task is always completed, with null when rendering produced nothing, so waiting
            // callers are released.
            renderingTask.CompleteTask(resultImage);

            return resultImage;
        }

        /// <summary>
        /// Determines that cache of rendered homogeneous image rectangles must be cleared.
        /// </summary>
        /// <param name="rect">The image region.</param>
        public void InvalidateSourceImage(Rectangle rect)
        {
            // Removes cached fragments for the region so the next render decodes it again instead
            // of drawing stale pixels.
            cache.Clear(rect);
        }

        /// <summary>
        /// Releases all resources used by this <see cref="ImageRenderer"/>.
        /// </summary>
        public void Dispose()
        {
            // Cache.Dispose runs once; later calls find cache null and skip it.
            if (cache != null)
            {
                cache.Dispose();
                cache = null;
            }

            decoder = null;
            // pageIndex set to -1 is the disposed marker that ExecuteRendering checks.
            pageIndex = -1;
        }

        #endregion



        #region INTERNAL

        /// <summary>
        /// Returns the compact requirements field.
        /// </summary>
        internal static ImageRenderingRequirements GetLosslessRequirements()
        {
            return renderingRequirements;
        }

        /// <summary>
        /// Returns the thumbnail requirements field.
        /// </summary>
        internal static ImageRenderingRequirements GetRegionRequirements()
        {
            return losslessImageRegionRenderingRequirements;
        }

        internal bool GetCanRenderRegions()
        {
            // Reports the loadFromCache flag that gates the tile and vector paths in RenderPage.
            return loadFromCache;
        }

        internal void SetCanRenderRegions(bool value)
        {
            // Setting false forces RenderPage to decode the whole page on every call.
            loadFromCache = value;
        }

        internal int GetTaskCounter()
        {
            return taskCounter;
        }

        internal void SetTaskCounter(int value)
        {
            taskCounter = value;
        }

        internal void UpdateTileLayout()
        {
            // Merging only applies when the grid has more than one tile and the decoder can read a
            // span of tiles at once; otherwise the decoder grid is restored at the end.
            if (readGrid != null && readGrid.Length > 1 && canReadImageRegion)
            {
                // Refreshes destImageInfo because the merge size depends on the current bits per
                // pixel.
                destImageInfo = GetDestImageInfo();
                // if grid information, is not available
                if (destImageInfo == null)
                    return;

                long cacheSize = Cache.CacheSize;
                // Byte size of one tile, computed from the first tile. Example: a 256x256 tile at
                // 24 bits per pixel is 256*256*24/8 = 196608 bytes.
                long rectSize = readGrid[0].Width * readGrid[0].Height * destImageInfo.BitsPerPixel / 8;
                // Counts the tiles in the first row, meaning consecutive tiles sharing its Y. That
                // count is taken as the row length for the whole grid.
                int blockLength = 1;
                for (int i = 1; i < readGrid.Length; i++)
                {
                    if (readGrid[i - 1].Y != readGrid[i].Y)
                        break;
                    blockLength++;
                }
                // Rows are merged only if the cache can hold at least one full row. Example: 4
                // tiles of 196608 bytes need 786432 bytes.
                if (cacheSize >= rectSize * blockLength)
                {
                    List<TileRange> ulist = new List<TileRange>();
                    // Number of whole rows per merged block. Example: a 10485760-byte cache
                    // divided by 786432 gives 13 rows.
                    int blockCount = (int)(cacheSize / (rectSize * blockLength));
                    // Each outer pass starts a block at row start beg and walks i to the last tile
                    // of up to blockCount rows. It steps onto the next row start only between
                    // rows, and the for loop's i++ then begins the next block. Example: 3 rows of
                    // 4 tiles with blockCount 2 give ranges 0-7 and 8-11.
                    for (int i = 0; i < readGrid.Length; i++)
                    {
                        int beg = i;
                        // The i < Length - 1 guard stops the block at the last tile, so a final
                        // short block is still added.
                        for (int j = 0; j < blockCount && i < readGrid.Length - 1; j++)
                        {
                            for (int k = i; k < readGrid.Length; k++)
                            {
                                if (k == readGrid.Length - 1 || readGrid[k].Y != readGrid[k + 1].Y)
                                {
                                    i = k;
                                    break;
                                }
                            }
                            if (j < blockCount - 1 && i < readGrid.Length - 1)
                                i++;
                        }
                        ulist.Add(new TileRange(beg, i));
                    }

                    // The cache is emptied before the grid is replaced, so no entry stored under
                    // the old grouping is reused.
                    Cache.Clear();

                    unionGrid = ulist.ToArray();
                    srcGrid = new Rectangle[unionGrid.Length];
                    for (int i = 0; i < unionGrid.Length; i++)
                    {
                        TileRange unionInfo = unionGrid[i];
                        // A block's rectangle is the union of its first tile (top-left) and last
                        // tile (bottom-right). This relies on a block being whole rows of the
                        // grid.
                        srcGrid[i] = Rectangle.Union(readGrid[unionInfo.GetStart()], readGrid[unionInfo.GetEnd()]);
                    }
                    return;
                }
            }

            // Without merging, srcGrid and readGrid are the same array and ToReadRange passes
            // ranges through unchanged.
            srcGrid = readGrid;
            unionGrid = null;
        }

        internal static void OverlayImage(VintasoftImage image, VintasoftImage part, bool isHighQuality)
        {
            // Stretches the whole of part over the whole of image.
            OverlayImageRegion(image,
                               new Rectangle(0, 0, image.Width, image.Height),
                               part,
                               new Rectangle(0, 0, part.Width, part.Height),
                               isHighQuality);
        }

        internal static void OverlayImageRegion(VintasoftImage image, Rectangle destRect, VintasoftImage part, Rectangle srcRect, bool isHighQuality)
        {
            // Fast path: when all of part is copied at its own size to a non-negative position, a
            // direct overlay replaces the scaled Graphics drawing.
            if (srcRect.Location == Point.Empty &&
                srcRect.Width == part.Width &&
                srcRect.Height == part.Height &&
                srcRect.Size == destRect.Size &&
                destRect.X >= 0 &&
                destRect.Y >= 0)
            {
                OverlayCommand command = new OverlayCommand(part, destRect.Location);
                command.ExecuteInPlace(image);
            }
            else
            {
                // The false argument to OpenGraphics is passed as is; the matching
                // CloseGraphics(true) follows both draws.
                Graphics graphics = image.OpenGraphics(false);
                bool disposePart = false;
                // A Gray16 part is first turned into a temporary Gray8 image for Graphics drawing.
                // The temporary is disposed at the end, and the caller's image is left untouched.
                if (part.PixelFormat == PixelFormat.Gray16)
                {
                    ToGray8Command command = new ToGray8Command();
                    part = command.Execute(part);
                    disposePart = true;
                }

                // The first draw uses a cheap mode: bilinear with half-pixel offset for 1-bit
                // parts, nearest neighbour for all others.
                bool isBinary = part.BitsPerPixel == 1;
                if (isBinary)
                {
                    graphics.PixelOffsetMode = PixelOffsetMode.Half;
                    graphics.InterpolationMode = InterpolationMode.Bilinear;
                }
                else
                {
                    graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                }

                part.Draw(graphics, destRect, srcRect);

                // The same region is then drawn a second time over the first with a finer mode.
                // This is HighQualityBicubic when isHighQuality, otherwise Bicubic for 1-bit parts
                // and HighQualityBilinear for the rest.
                graphics.PixelOffsetMode = PixelOffsetMode.Half;
                if (isHighQuality)
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                else if (isBinary)
                    graphics.InterpolationMode = InterpolationMode.Bicubic;
                else
                    graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;

                part.Draw(graphics, destRect, srcRect);

                image.CloseGraphics(true);

                // Only the Gray8 copy made above is disposed, never the caller's part.
                if (disposePart)
                    part.Dispose();
            }
        }

        internal static string GetDecoderKind(DecoderBase decoder, int pageIndex)
        {
            // A null decoder gives null, which matches no codec name in RenderImage.
            if (decoder == null)
                return null;

            // TIFF pages compressed with JPEG or old-style JPEG report the JPEG codec name.
            // RenderImage then applies the JPEG oversampling rule to them instead of the TIFF one.
            if (decoder is TiffDecoder)
            {
                TiffPageMetadata metadata = decoder.GetPageMetadata(pageIndex) as TiffPageMetadata;
                if (metadata != null)
                {
                    switch (metadata.Compression)
                    {
                        case TiffCompression.OldJpeg:
                        case TiffCompression.Jpeg:
                            return JpegCodec.JpegCodecName;
                    }
                }
            }

            // All other decoders and TIFF compressions report the decoder's own name.
            return decoder.Name;
        }

        internal void RenderProgressiveTile(ImageRenderingTask renderingTask,
                                            VintasoftImage destImage,
                                            Rectangle destRect,
                                            TileRange tileRange,
                                            int scale,
                                            HuffmanClass mode,
                                            EventHandler<ProgressEventArgs> progressHandler,
                                            IntermediateImageListener listener)
        {
            // Decodes at the given progressive scale, but the cache is searched with the final
            // task scale. The false arguments mean an undersized region is not skipped and no
            // intermediate images are produced during this decode.
            CachedImageEntry cachedImage = DecodeCachedImageItem(renderingTask, tileRange, scale, 1f / renderingTask.Scale, false, false, progressHandler);
            if (cachedImage != null)
            {
                // destRect is replaced by the rectangle actually drawn, which is what the
                // intermediate-image event reports.
                destRect = DrawCachedImage(destImage, destRect, tileRange, cachedImage, mode);
                // Releases the fragment lock taken by DecodeCachedImageItem. The entry is disposed
                // too if it never reached the cache.
                ReleaseCachedImage(cachedImage);

                // send the event through the listener if it must be raised in the main thread
                if (listener != null && renderingTask.InvokeIntermediateImageReadyEventInMainThread)
                {
                    listener.RaiseIntermediateImageReady(new IntermediateImageReadyEventArgs(destImage, destRect));
                    return;
                }
                renderingTask.ReportIntermediateImage(destImage, destRect);
            }
        }

        internal IntermediateImageReadyEventArgs ConvertIntermediateImage(ImageRenderingTask renderingTask, IntermediateImageReadyEventArgs e,
            float resultScale)
        {
            // Vector and raster intermediates use different coordinate rules below: vector
            // rectangles already refer to the rendered region, while raster ones refer to the full
            // page.
            bool hasVectorDecoder = vectorDecoder != null;

            VintasoftImage image = null;
            Rectangle changedRect;
            // If the intermediate already has the final scale and size, it becomes the destination
            // image as is, with no copying or resampling.
            if (Math.Abs(renderingTask.Scale - resultScale) < 1e-6 &&
                renderingTask.DestImageSize.Width == e.Image.Width &&
                renderingTask.DestImageSize.Height == e.Image.Height)
            {
                image = e.Image;
                changedRect = e.ChangedRectOnSourceImage;
                renderingTask.SetDestImage(image);
                return new IntermediateImageReadyEventArgs(image, changedRect);
            }

            // updating intermediate image
            Rectangle initRect = Rectangle.Round(renderingTask.SourceImageRect);

            // get changed rectangle
            if (hasVectorDecoder)
                changedRect = e.ChangedRectOnSourceImage;
            else
                changedRect = Rectangle.Intersect(initRect, e.ChangedRectOnSourceImage);
            // A change lying wholly outside the rendered region produces no event.
            if (changedRect.Width == 0 || changedRect.Height == 0)
                return null;

            // create/resize result image
            VintasoftImage resultImg = renderingTask.DestImage;
            // if result image is not initialized
            if (resultImg == null)
            {
                // create destination image
                resultImg = CreateImage(renderingTask, renderingTask.DestImageSize.Width, renderingTask.DestImageSize.Height,
                                        renderingTask.Scale, false);
                // The destination image is created on the first intermediate and then reused and
                // updated by later ones.
                renderingTask.SetDestImage(resultImg);
            }

            // get the source changed image rectangle in real page coordinate
            if (!hasVectorDecoder)
            {
                // Raster change rectangles are in page coordinates. They are shifted so they are
                // relative to the rendered region's origin before scaling.
                changedRect.X -= initRect.X;
                changedRect.Y -= initRect.Y;
            }

            // calculate rectangle size in destination image according chages in source image
            RectangleF resultChangedRect = changedRect;
            // coefficient of scale
            float scaleMultipler;
            // Vector intermediates are rendered at resultScale, so only the ratio is applied; for
            // example task scale 0.5 with resultScale 2 gives 0.25. Raster ones are in source
            // pixels and use the task scale directly: x 400 at scale 0.25 becomes 100.
            if (hasVectorDecoder)
                scaleMultipler = renderingTask.Scale / resultScale;
            else
                scaleMultipler = renderingTask.Scale;
            resultChangedRect.X *= scaleMultipler;
            resultChangedRect.Y *= scaleMultipler;
            resultChangedRect.Width *= scaleMultipler;
            resultChangedRect.Height *= scaleMultipler;

            // get the changed rectangle ON THE INTERMIDEATE
            RectangleF srcChangedRect = e.ChangedRectOnImage;
            // Intermediate pixels per source pixel. Example: a changed area 128 pixels wide on the
            // intermediate for 512 source pixels gives 0.25. The clipped source rectangle is
            // scaled by this to find the pixels to copy from the intermediate.
            float multW = e.ChangedRectOnImage.Width / (float)e.ChangedRectOnSourceImage.Width;
            float multH = e.ChangedRectOnImage.Height / (float)e.ChangedRectOnSourceImage.Height;
            if (hasVectorDecoder)
                srcChangedRect = e.ChangedRectOnSourceImage;
            else
                srcChangedRect = Rectangle.Intersect(initRect, e.ChangedRectOnSourceImage);
            srcChangedRect.X *= multW;
            srcChangedRect.Y *= multH;
            srcChangedRect.Width *= multW;
            srcChangedRect.Height *= multH;

            Graphics g = resultImg.OpenGraphics(false);
            HuffmanClass mode;
            // Normal and High progressive quality both draw bilinear; every other value draws
            // nearest neighbour.
            switch (renderingTask.ProgressiveDecodingRenderingQuality)
            {
                case ImageRenderingQuality.Normal:
                case ImageRenderingQuality.High:
                    mode = HuffmanClass.Bilinear;
                    break;
                default:
                    mode = HuffmanClass.NearestNeighbor;
                    break;
            }
            SetInterpolationMode(g, mode);

            if (hasVectorDecoder)
            {
                // Vector destination rectangles are snapped to whole pixels before drawing.
                resultChangedRect.X = (int)Math.Round(resultChangedRect.X);
                resultChangedRect.Y = (int)Math.Round(resultChangedRect.Y);
                resultChangedRect.Width = (int)Math.Round(resultChangedRect.Width);
                resultChangedRect.Height = (int)Math.Round(resultChangedRect.Height);
            }

            e.Image.Draw(g, resultChangedRect, srcChangedRect);
            resultImg.CloseGraphics(true);

            image = renderingTask.DestImage;
            // The reported change is the smallest integer rectangle enclosing the possibly
            // fractional destination area.
            changedRect = GeometryHelper.GetOuterRectangle(resultChangedRect);

            return new IntermediateImageReadyEventArgs(image, changedRect);
        }

        #endregion



        #region PRIVATE

        void InitDecoder(DecoderBase decoder)
        {
            // Checked once without the lock for speed and again inside it, so concurrent callers
            // reinitialise only once for the same decoder.
            if (decoder != this.decoder)
            {
                lock (syncObj)
                {
                    if (decoder != this.decoder)
                    {
                        this.decoder = decoder;
                        // Every decoder-derived field is reset before the new decoder is examined,
                        // so nothing from the previous decoder survives.
                        rasterGridDecoder = null;
                        vectorDecoder = null;
                        srcGrid = null;
                        readGrid = null;
                        unionGrid = null;
                        isRasterGridWithROIScale = false;
                        scaleList = null;
                        canReadImageRegion = false;

                        isLineInterlacedDecoder = false;
                        isSimpleLineInterlacedDecoder = false;
                        canUseProgressiveDecoding = true;

                        if (decoder != null && !decoder.IsDisposed)
                        {
                            // A BitmapImageDecoder matches none of the branches. It gets neither a
                            // grid nor a vector decoder, so RenderPage decodes its whole page.
                            if (!(decoder is BitmapImageDecoder))
                            {
                                // The order of the checks matters: a decoder with a native grid
                                // uses it even if it also implements a line-interlaced or vector
                                // interface.
                                if (decoder is IRasterGridDecoder)
                                {
                                    rasterGridDecoder = (IRasterGridDecoder)decoder;
                                }
                                else if (decoder is ILineInterlacedDecoder)
                                {
                                    // Line-interlaced decoders are wrapped in adapters that
                                    // present them as grid decoders.
                                    rasterGridDecoder = new LineInterlacedAdapter((ILineInterlacedDecoder)decoder);
                                    isLineInterlacedDecoder = true;
                                }
                                else if (decoder is ISimpleLineInterlacedDecoder)
                                {
                                    rasterGridDecoder = new SimpleLineInterlacedAdapter((ISimpleLineInterlacedDecoder)decoder);
                                    isLineInterlacedDecoder = true;
                                    isSimpleLineInterlacedDecoder = true;
                                }
                                else if (decoder is IVectorDecoder)
                                {
                                    vectorDecoder = (IVectorDecoder)decoder;
                                }
                            }
                        }

                        // if renderer is image renderer
                        if (rasterGridDecoder != null)
                        {
                            // Grid, scales and capabilities are all queried for the current page,
                            // so pageIndex must already be set.
                            readGrid = rasterGridDecoder.GetImageRectGrid(pageIndex);
                            srcGrid = readGrid;
                            scaleList = rasterGridDecoder.GetImageRectScales(pageIndex);
                            // More than one scale means reduced-resolution decoding is available
                            // to GetUnionScale.
                            isRasterGridWithROIScale = scaleList.Length > 1;
                            canReadImageRegion = rasterGridDecoder.CanReadImageRegion(pageIndex);
                            canUseProgressiveDecoding = rasterGridDecoder.CanUseProgressiveDecoding(pageIndex);

                            // The metadata cast assumes a decoder named as the TIFF codec returns
                            // TiffPageMetadata.
                            if (decoder.Name == TiffCodec.TiffCodecName && canReadImageRegion)
                            {
                                TiffPageMetadata metadata = (TiffPageMetadata)decoder.GetPageMetadata(pageIndex);
                                // The region rendering will be significantly faster,
                                // so we define the image as a line interlaced image.
                                if (metadata.Compression != TiffCompression.Jpeg2000)
                                    isLineInterlacedDecoder = true;
                            }
                        }
                    }
                }
            }
        }

        void PerformRendering(object param)
        {
            // Runs synchronously on the worker thread, then unregisters that thread from the
            // imaging environment.
            ExecuteRendering((ImageRenderingTask)param);
            ImagingEnvironment.UnregisterThread(Thread.CurrentThread);
        }

        VintasoftImage RenderPage(ImageRenderingTask renderingTask)
        {
            // Picks up a decoder change on an image-backed renderer and reloads the grid before
            // anything else reads it.
            InitDecoder(Decoder);
            // A null result means the image or decoder has been disposed, and the render returns
            // null without an error.
            destImageInfo = GetDestImageInfo();
            // if grid information, is not available
            if (destImageInfo == null)
                return null;

            // check rendering parameters
            if (destImageInfo.Width <= 0)
                throw new ArgumentException(StringTable.GetInvalidWidthMessage());
            // A page with zero or negative height is rejected, as is one with zero or negative
            // width.
            if (destImageInfo.Height <= 0)
                throw new ArgumentException(StringTable.GetInvalidHeightMessage());
            // A requested Bgr24 output is widened to Bgra32 when the page carries alpha, either
            // Bgra32 or Bgra64.
            if (renderingTask.DestImagePixelFormat == PixelFormat.Bgr24)
            {
                if (destImageInfo.PixelFormat == PixelFormat.Bgra32 || destImageInfo.PixelFormat == PixelFormat.Bgra64)
                    renderingTask.DestImagePixelFormat = PixelFormat.Bgra32;
            }

            // create progress handler
            EventHandler<ProgressEventArgs> progressHandler = null;
            // The inner progress handler is created only when the task has listeners. Otherwise
            // decoders receive a null handler.
            if (renderingTask.HasRenderingProgressListeners())
                progressHandler = new EventHandler<ProgressEventArgs>(renderingTask.OnInnerProgress);

            // get source image rectangle
            RectangleF renderingRect = renderingTask.SourceImageRect;

            // check source image size
            if (renderingRect.Width <= 0 || renderingRect.Width > destImageInfo.Width)
                renderingRect.Width = destImageInfo.Width;
            // A missing or oversized width or height falls back to the page size.
            if (renderingRect.Height <= 0 || renderingRect.Height > destImageInfo.Height)
                renderingRect.Height = destImageInfo.Height;

            // check source image location
            if (renderingRect.X < 0)
                renderingRect.X = 0;
            // Then the origin is clamped to 0 and the size trimmed to the page edge. Example on a
            // 1000x800 page: (-50,700,0,300) becomes (0,700,1000,100).
            if (renderingRect.X + renderingRect.Width > destImageInfo.Width)
                renderingRect.Width = destImageInfo.Width - renderingRect.X;
            if (renderingRect.Y < 0)
                renderingRect.Y = 0;
            if (renderingRect.Y + renderingRect.Height > destImageInfo.Height)
                renderingRect.Height = destImageInfo.Height - renderingRect.Y;
            if (renderingRect.Width <= 0 || renderingRect.Height <= 0)
                throw new ArgumentException(StringTable.GetEmptyRegionMessage());

            // calculate the rendering scale
            float scale = renderingTask.Scale;
            // if scale is automatic then
            if (scale < 0)
            {
                // get available size to draw image
                Size s = renderingTask.DestImageSize;
                // A negative task scale means "fit into DestImageSize": the smaller of the width
                // and height ratios is used. Example: 200x150 into a 1000x500 region gives
                // min(0.2, 0.3) = 0.2.
                if (s.IsEmpty)
                    throw new ArgumentException(StringTable.GetEmptyDestSizeMessage());

                // calculate the scale
                scale = Math.Min(s.Width / renderingRect.Width, renderingTask.DestImageSize.Height / renderingRect.Height);
            }
            // check image scale
            if (!(Decoder is IVectorDecoder) && scale > 1)
                scale = 1;
            // The scale is stored back on the task because later steps, such as GetDestImage,
            // DrawCachedTiles and RenderProgressiveTile, read renderingTask.Scale. Raster pages
            // have already been capped at 1 here, so they are never enlarged; vector pages keep
            // any scale.
            renderingTask.SetScale(scale);

            // An edited raster image is rendered from its current bitmap rather than from decoder
            // tiles. Vector decoders ignore the flag.
            bool isImageChanged = image != null && image.IsChanged && !(Decoder is IVectorDecoder);

            // if image is not changed and caching is not disabled
            if (!isImageChanged && loadFromCache)
            {
                // if image is not changed
                if (image == null || !image.IsChanged)
                {
                    // if rasterGridDecoder is found, render
                    if (rasterGridDecoder != null)
                    {
                        if (image != null)
                            return RenderImage(renderingTask, renderingRect, scale);
                        // Raster page with a grid: tiled rendering.
                        return RenderImage(renderingTask, renderingRect, scale);
                    }

                    // if vectorDecoder is not null
                    if (vectorDecoder != null)
                    {
                        // Vector page: rendering through the vector decoder, without the
                        // whole-page fallback.
                        return RenderVector(renderingTask, renderingRect, scale);
                    }
                }
            }

            Rectangle readRect = new Rectangle((int)Math.Round(renderingRect.X),
                                               (int)Math.Round(renderingRect.Y),
                                               (int)Math.Round(renderingRect.Width),
                                               (int)Math.Round(renderingRect.Height));

            // The fallback works on the whole page at scale 1. The cached entry created below
            // covers imageRect, not just the requested region.
            Rectangle imageRect = new Rectangle(0, 0, destImageInfo.Width, destImageInfo.Height);

            // get the image from cache
            CachedImageEntry cachedImage = cache.FindEntry(readRect, GetCorrectCacheScale(scale));
            // The cache is searched for the rounded region at the capped scale. A hit skips
            // decoding and only resamples.
            VintasoftImage resultImage = null;
            bool isImageReleased = false;
            try
            {
                bool saveImageToCache = true;
                // if image is not found in cache
                if (cachedImage == null)
                {
                    // The full 0 to 100 progress range is given to the whole-page decode.
                    renderingTask.SetProgressRange(0, 100);

                    VintasoftImage image = null;
                    if (this.image == null)
                    {
                        // Without a source image, the whole page is decoded by the decoder.
                        image = Decoder.GetImage(this.pageIndex, decodingSettings, renderingSettings, progressHandler);
                    }
                    else
                    {
                        // The image is locked while it is checked for disposal and prepared.
                        // isImageReleased records that ReleaseBitmap must be called in the finally
                        // block.
                        lock (this.image)
                        {
                            if (this.image.IsDisposed)
                                return null;
                            this.image.PrepareRenderingSettings(renderingSettings);
                            isImageReleased = true;
                        }

                        // Gets the image's current bitmap, including edits, and wraps it without
                        // decoding the file again.
                        VintasoftBitmap innerImage = this.image.GetVintasoftBitmap(progressHandler, renderingSettings, decodingSettings);
                        if (innerImage == null)
                            return null;
                        lock (innerImage)
                        {
                            if (innerImage.IsDisposed)
                                return null;
                            image = new VintasoftImage(innerImage, true);
                        }
                        saveImageToCache = true;
                    }
                    if (image == null)
                        return null;

                    // if rendering is terminated
                    if (renderingTask.IsCanceled)
                    {
                        image.Dispose();
                        return null;
                    }

                    // A Gray16 page is converted to Gray8 before caching and drawing.
                    ConvertTo(renderingTask, image);

                    // The new entry covers the whole page at scale 1 and is locked.
                    // ReleaseCachedImage below unlocks it, and disposes it if it never reached the
                    // cache.
                    cachedImage = new CachedImageEntry(image, imageRect, 1);
                    cachedImage.LockFragment();
                    // if render image to cache
                    if (saveImageToCache)
                        cache.SetCachedImage(cachedImage);
                }

                // The output is at least 1 pixel wide. Example: 3 * 0.2 = 0.6 rounds to 1, and 2 *
                // 0.2 = 0.4 rounds to 0 and is raised to 1.
                int renderingRectWidth = (int)Math.Round(renderingRect.Width * scale);
                if (renderingRectWidth < 1)
                    renderingRectWidth = 1;

                int renderingRectHeight = (int)Math.Round(renderingRect.Height * scale);
                if (renderingRectHeight < 1)
                    renderingRectHeight = 1;

                // Crops and scales the requested region out of the full-page fragment.
                resultImage = GetDestImage(null,
                                           renderingTask,
                                           cachedImage.GetImageFragment(),
                                           imageRect,
                                           renderingRect,
                                           scale,
                                           renderingRectWidth,
                                           renderingRectHeight);
            }
            finally
            {
                // If the source image was disposed during rendering, the result is discarded.
                // Otherwise the bitmap obtained above is released.
                if (this.image != null && this.image.IsDisposed)
                {
                    if (resultImage != null)
                    {
                        resultImage.Dispose();
                        resultImage = null;
                    }
                }
                else
                {
                    if (isImageReleased)
                        this.image.ReleaseBitmap(renderingSettings);
                }
            }

            // Balances the lock from FindEntry or LockFragment.
            ReleaseCachedImage(cachedImage);

            if (resultImage == null)
                return null;

            // if rendering must be stopped
            if (!renderingTask.ReportImageReady(resultImage))
                return resultImage;

            return resultImage;
        }

        ImageInfo GetDestImageInfo()
        {
            // An edited image reports its own current info. Otherwise the decoder's info for the
            // page and settings is used.
            if (image != null && image.IsChanged)
            {
                if (image.IsDisposed)
                    return null;
                return image.GetImageInfo(renderingSettings, decodingSettings);
            }
            else
            {
                DecoderBase decoder = this.Decoder;
                // A missing or disposed decoder gives null, which callers treat as "nothing to
                // render".
                if (decoder == null || decoder.IsDisposed)
                    return null;
                return decoder.GetImageInfo(this.pageIndex, renderingSettings, decodingSettings);
            }
        }

        /// <summary>
        /// Changes the number of bits per pixel in the bitmap.
        /// </summary>
        void ConvertTo(ImageRenderingTask renderingTask, VintasoftImage image)
        {
            PixelFormat destPixelFormat = PixelFormat.Undefined;

            // Only Gray16 is converted, to Gray8 in place; every other format is left as decoded.
            switch (image.PixelFormat)
            {
                // if source pixel format is not suitable for drawing
                case PixelFormat.Gray16:
                    destPixelFormat = PixelFormat.Gray8;
                    break;
            }

            if (destPixelFormat != PixelFormat.Undefined)
                new ChangePixelFormatToGrayscaleCommand(destPixelFormat).ExecuteInPlace(image);
        }

        void ConvertTo(VintasoftImage image, ImageInfo imageInfo)
        {
            // No conversion happens when the formats already match.
            if (image.PixelFormat == imageInfo.PixelFormat)
                return;

            ProcessingCommandBase command;
            switch (imageInfo.PixelFormat)
            {
                case PixelFormat.Indexed1:
                case PixelFormat.Indexed4:
                case PixelFormat.Indexed8:
                    // Indexed targets are rebuilt with the page's own palette rather than a
                    // generated one.
                    command = new ChangePixelFormatToPaletteCommand(imageInfo.PixelFormat, imageInfo.Palette);
                    break;

                default:
                    command = new ChangePixelFormatCommand(imageInfo.PixelFormat);
                    break;
            }
            command.ExecuteInPlace(image);
        }

        VintasoftImage CreateImage(ImageRenderingTask renderingTask, int width, int height, float scale, bool imageRectWasChanged)
        {
            // The image uses the task's destination pixel format.
            VintasoftImage resultImage = new VintasoftImage(width, height, renderingTask.DestImagePixelFormat);
            // Resolution scales with the image. Example: 300 dpi at scale 0.25 becomes 75 dpi.
            if (scale != 1)
                resultImage.Resolution = new Resolution(destImageInfo.Resolution.Horizontal * scale, destImageInfo.Resolution.Vertical * scale);

            // When asked, listeners get the blank image with an empty change rectangle before any
            // tile is drawn.
            if (imageRectWasChanged)
                renderingTask.ReportIntermediateImage(resultImage, Rectangle.Empty);

            return resultImage;
        }

        VintasoftImage GetDestImage(VintasoftImage resultImage,
                                    ImageRenderingTask renderingTask,
                                    VintasoftImage imageFragment,
                                    Rectangle imageFragmentRect,
                                    RectangleF renderingRect,
                                    float scale,
                                    int renderingRectWidth,
                                    int renderingRectHeight)
        {
            // if renderingRect is match to imageFragmentRect
            if (imageFragmentRect.X == renderingRect.X &&
                imageFragmentRect.Y == renderingRect.Y &&
                imageFragmentRect.Width == renderingRect.Width &&
                imageFragmentRect.Height == renderingRect.Height &&
                renderingRectWidth == imageFragment.Width &&
                renderingRectHeight == imageFragment.Height)
            {
                // Fragment and region match exactly and the fragment already has the target pixel
                // size, so no resampling is needed. The fragment is cloned as the result, or
                // overlaid onto an existing result at its own location.
                if (resultImage == null)
                    resultImage = (VintasoftImage)imageFragment.Clone();
                else if (imageFragment != resultImage)
                {
                    OverlayCommand overlayCommand = new OverlayCommand(imageFragment, imageFragmentRect.Location);
                    overlayCommand.ExecuteInPlace(resultImage);
                }
                return resultImage;
            }

            // When no result image is supplied, one of the target size is created.
            if (resultImage == null)
                resultImage = CreateImage(renderingTask, renderingRectWidth, renderingRectHeight, scale, false);

            // destRect is the whole fragment. srcRect below is the area of the result it lands on,
            // and they are passed to the drawing calls in that order.
            RectangleF destRect = new RectangleF(0,
                                                 0,
                                                 imageFragment.Width,
                                                 imageFragment.Height);

            // The fragment's offset from the rendering region is scaled into result pixels.
            // Example: fragment (0,0,1000,800), region (200,100,400,300), scale 0.5 gives
            // (-100,-50,500,400).
            RectangleF srcRect = new RectangleF(scale * (imageFragmentRect.X - renderingRect.X),
                                                scale * (imageFragmentRect.Y - renderingRect.Y),
                                                scale * imageFragmentRect.Width,
                                                scale * imageFragmentRect.Height);

            // Left, right, top and bottom edges are each rounded separately, so neighbouring areas
            // share edges instead of leaving one-pixel gaps.
            int nLeft = (int)Math.Round(srcRect.X);
            int nRight = (int)Math.Round(srcRect.X + srcRect.Width);
            int nTop = (int)Math.Round(srcRect.Y);
            int nBottom = (int)Math.Round(srcRect.Y + srcRect.Height);
            srcRect = new RectangleF(nLeft, nTop, nRight - nLeft, nBottom - nTop);

            // Progress 99 can be cancelled. A cancel, or a fragment disposed meanwhile, disposes
            // the result and returns null.
            ProgressEventArgs e = new ProgressEventArgs(99, true);
            renderingTask.ReportProgress(e);
            if (e.Cancel || imageFragment.IsDisposed)
            {
                renderingTask.CancelRendering();

                resultImage.Dispose();
                return null;
            }

            // A target smaller than one pixel is widened to one.
            if (srcRect.Width < 1)
                srcRect.Width = 1;
            if (srcRect.Height < 1)
                srcRect.Height = 1;

            // Low quality draws once with nearest neighbour. Other qualities go through
            // OverlayImageRegion with its two-step drawing, and High uses bicubic for the second
            // draw.
            if (renderingTask.RenderingQuality == ImageRenderingQuality.Low)
            {
                Graphics graphics = resultImage.OpenGraphics();
                graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                imageFragment.Draw(graphics, GeometryHelper.GetOuterRectangle(srcRect), GeometryHelper.GetOuterRectangle(destRect));
                resultImage.CloseGraphics(true);
            }
            else
            {
                bool highQuality = renderingTask.RenderingQuality == ImageRenderingQuality.High;
                OverlayImageRegion(resultImage, GeometryHelper.GetOuterRectangle(srcRect), imageFragment, GeometryHelper.GetOuterRectangle(destRect), highQuality);
            }

            return resultImage;
        }

        void ReleaseCachedImage(CachedImageEntry item)
        {
            // Always unlocks the fragment first.
            item.ReleaseFragment();

            // The entry is disposed only if it neither came from the cache nor was stored in it,
            // because then nothing else holds it.
            if (!item.IsLoadedFromCache() && !item.IsSavedToCache())
                item.Dispose();
        }

        private float GetCorrectCacheScale(float scale)
        {
            // Vector cache entries keep the exact scale. Raster entries are capped at 1, matching
            // the scale cap in RenderPage; for example 2 becomes 1 for raster.
            if (Decoder is IVectorDecoder)
                return scale;
            return Math.Min(1, scale);
        }

        VintasoftImage RenderImage(ImageRenderingTask renderingTask, RectangleF renderingRect, float scale)
        {
            VintasoftImage destImage = null;

            EventHandler<ProgressEventArgs> progressHandler = null;
            if (renderingTask.HasRenderingProgressListeners())
                progressHandler = new EventHandler<ProgressEventArgs>(renderingTask.OnInnerProgress);

            // Output size in pixels, at least 1 in each direction.
            int renderingRectWidth = (int)Math.Round(renderingRect.Width * scale);
            if (renderingRectWidth < 1) renderingRectWidth = 1;
            int renderingRectHeight = (int)Math.Round(renderingRect.Height * scale);
            if (renderingRectHeight < 1) renderingRectHeight = 1;

            // The task's destination size is replaced with the size actually produced.
            renderingTask.SetDestSize(new Size(renderingRectWidth, renderingRectHeight));

            string decoderName = GetDecoderKind(Decoder, this.pageIndex);
            // With high quality, JPEG pages decode at a higher resolution than the output, using a
            // scale factor of 1/(20*scale) clamped to 1.5 to 5. Example: scale 0.01 gives 5, and
            // scale 0.1 gives 0.5, raised to 1.5.
            if (decoderName == JpegCodec.JpegCodecName)
            {
                if (renderingTask.RenderingQuality == ImageRenderingQuality.High &&
                    !renderingTask.IsProgressiveDecodingEnabled)
                {
                    // The factor is used by GetUnionScale, which multiplies scales below 1 by it
                    // before choosing a decoder scale.
                    renderingTask.SetScaleFactor(Math.Max(Math.Min(1f / (scale * 20), 5), 1.5f));
                }
            }
            else if (decoderName == TiffCodec.TiffCodecName)
            {
                // High-quality TIFF uses 1/(6*scale): 1-bit pages clamp it to 5 to 8, other pages
                // to 1.5 to 6. Example: a 1-bit page at scale 0.05 gives about 3.33, raised to 5.
                if (renderingTask.RenderingQuality == ImageRenderingQuality.High)
                {
                    if (destImageInfo.BitsPerPixel == 1)
                        renderingTask.SetScaleFactor(Math.Max(Math.Min(1f / (scale * 6), 8), 5));
                    else
                        renderingTask.SetScaleFactor(Math.Max(Math.Min(1f / (scale * 6), 6), 1.5f));
                }
            }

            // gets rectangles of image, to which the rendering area intersects            
            int[] readTileIndices = GetTileIndicesOnRenderingRect(renderingRect);
            // Decoder downscale divisor for this render. For example, with divisors {1,2,4,8},
            // scale 0.1 and factor 1.5 give 1/0.15 ≈ 6.67, so 4 is chosen.
            int unionScale = GetUnionScale(scale, renderingTask);

            // A single intersecting tile is decoded and drawn directly, without workers or
            // cached-tile passes, unless progressive decoding applies to it.
            if (readTileIndices.Length == 1)
            {
                if (isSimpleLineInterlacedDecoder || !renderingTask.IsProgressiveDecodingEnabled)
                {
                    renderingTask.SetProgressRange(0, 99);
                    TileRange unionInfo = new TileRange(readTileIndices[0]);
                    // The tile is decoded at unionScale and searched in the cache with the same
                    // value. Intermediate images may be produced while it decodes.
                    CachedImageEntry cachedImage = DecodeCachedImageItem(renderingTask,
                                                                         unionInfo,
                                                                         unionScale,
                                                                         unionScale,
                                                                         false,
                                                                         true,
                                                                         progressHandler);
                    if (cachedImage == null)
                        return destImage;

                    // Draws into the task's existing destination image when there is one,
                    // otherwise into a new image.
                    destImage = GetDestImage(renderingTask.DestImage,
                                             renderingTask,
                                             cachedImage.GetImageFragment(),
                                             cachedImage.GetImageFragmentRect(),
                                             renderingRect,
                                             scale,
                                             renderingRectWidth,
                                             renderingRectHeight);

                    // Done after drawing, because the fragment must stay locked while GetDestImage
                    // reads it.
                    ReleaseCachedImage(cachedImage);

                    if (destImage == null)
                        return null;

                    renderingTask.ReportImageReady(destImage);

                    return destImage;
                }
            }

            // Tiled rendering starts from a blank image, which is reported to listeners at once.
            destImage = CreateImage(renderingTask, renderingRectWidth, renderingRectHeight, scale, true);
            if (renderingTask.IsCanceled)
                return destImage;

            // Fast progressive mode first fills the whole image with coarser full renderings, then
            // draws the real tiles over them.
            if (canUseProgressiveDecoding && renderingTask.IsProgressiveDecodingEnabled &&
                renderingTask.ProgressiveDecodingMode == ProgressiveDecodingMode.Fast)
            {
                // fast progressive decoding
                RenderAutoProgressive(renderingTask, destImage, renderingRect, unionScale);
            }

            // convert the priority source image rectangle to image, gets the "readRect" rectangle
            Rectangle readRect = GetRect(new TileRange(readTileIndices[0],
                                                       readTileIndices[readTileIndices.Length - 1]));
            // readRect spans from the first to the last intersecting tile, which is usually larger
            // than the rendering region. The tiles are then grouped into decoding ranges.
            TileRange[] unionInfos = GetUnionInfos(renderingTask, readTileIndices, readRect, unionScale);

            // One destination rectangle per range, sized so the ranges exactly tile the output
            // image.
            Rectangle[] changedRects = GetChangedRectsOnSourceImage(renderingRect,
                                                                    scale,
                                                                    renderingRectWidth,
                                                                    renderingRectHeight,
                                                                    unionInfos,
                                                                    readRect);

            RenderBeginToEnd(renderingTask,
                             destImage,
                             unionInfos,
                             unionScale,
                             changedRects,
                             progressHandler);

            return destImage;
        }

        TileRange[] GetUnionInfos(ImageRenderingTask renderingTask, int[] tileIndices, Rectangle readRect, int scale)
        {
            // A single tile forms a single range.
            if (tileIndices.Length == 1)
                return new TileRange[] { new TileRange(tileIndices[0]) };

            // Only region-readable decoders group tiles. All others get one range per tile at the
            // end of the method.
            if (canReadImageRegion)
            {
                // if the whole region is cached, decode it as one block
                CachedImageEntry cachedRegion = Cache.FindEntry(readRect, 1f / scale);
                // If the whole span is cached at this scale, one range covers it all so it is
                // drawn from a single cache hit. The lookup's lock is released straight away.
                if (cachedRegion != null)
                {
                    cachedRegion.ReleaseFragment();
                    return new TileRange[] { new TileRange(tileIndices[0], tileIndices[tileIndices.Length - 1]) };
                }

                // Each entry returned here is released at once, balancing the lookup.
                CachedImageEntry[] cachedEntries = Cache.GetEntries(readRect, 1f / scale);
                for (int i = 0; i < cachedEntries.Length; i++)
                    cachedEntries[i].ReleaseFragment();

                // Columns are counted along the first row of the selection, and rows follow by
                // division. This treats the selection as a full rectangle: 12 tiles with 4 per row
                // give 3 rows.
                int columnCount = 1;
                for (int i = 1; i < tileIndices.Length; i++)
                {
                    if (srcGrid[tileIndices[i - 1]].Y != srcGrid[tileIndices[i]].Y)
                        break;
                    columnCount++;
                }
                int rowCount = tileIndices.Length / columnCount;

                // A positive DecodingSteps overrides MaxThreads as the number of pieces to split
                // into.
                int threadCount = renderingTask.MaxThreads;
                if (renderingTask.DecodingSteps > 0)
                    threadCount = renderingTask.DecodingSteps;
                // With one piece, the whole span is decoded as one range.
                if (threadCount == 1)
                    return new TileRange[] { new TileRange(tileIndices[0], tileIndices[tileIndices.Length - 1]) };

                List<TileRange> ranges = new List<TileRange>();
                // With no more tiles than threads, line-interlaced pages get one range per row and
                // others one range per tile.
                if (tileIndices.Length <= threadCount)
                {
                    if (isLineInterlacedDecoder)
                    {
                        for (int row = 0; row < rowCount; row++)
                            ranges.Add(new TileRange(tileIndices[row * columnCount], tileIndices[row * columnCount + columnCount - 1]));
                    }
                    else
                    {
                        for (int i = 0; i < tileIndices.Length; i++)
                            ranges.Add(new TileRange(tileIndices[i]));
                    }
                }
                else if (threadCount == 2)
                {
                    // With two threads the span is cut in half, by rows when it is taller than
                    // wide or line-interlaced with more than one row, otherwise by columns.
                    if ((columnCount < rowCount || isLineInterlacedDecoder) && rowCount > 1)
                    {
                        // split by rows
                        int middleRow = rowCount == 2 ? 0 : rowCount / 2;
                        // Example: 5 rows give middleRow 2, so rows 0-2 and 3-4. Two rows give
                        // middleRow 0, so rows 0 and 1.
                        ranges.Add(new TileRange(tileIndices[0], tileIndices[middleRow * columnCount + columnCount - 1]));
                        ranges.Add(new TileRange(tileIndices[(middleRow + 1) * columnCount], tileIndices[tileIndices.Length - 1]));
                    }
                    else
                    {
                        // split by columns
                        int middleColumn = columnCount / 2;
                        // Column split: with 5 columns and 3 rows, middleColumn is 2. The first
                        // range ends at index 2*5+1 = 11, covering columns 0-1, and the second
                        // starts at column 2.
                        ranges.Add(new TileRange(tileIndices[0], tileIndices[(rowCount - 1) * columnCount + middleColumn - 1]));
                        ranges.Add(new TileRange(tileIndices[middleColumn], tileIndices[tileIndices.Length - 1]));
                    }
                }
                else
                {
                    int blockColumns;
                    int blockRows;
                    // Line-interlaced pages are split into threadCount horizontal bands. Other
                    // pages start from a square grid of about sqrt(threadCount) blocks per side,
                    // limited by the tile counts.
                    if (isLineInterlacedDecoder)
                    {
                        blockColumns = 1;
                        blockRows = threadCount;
                    }
                    else
                    {
                        blockColumns = Math.Max(1, (int)Math.Sqrt(threadCount));
                        blockRows = blockColumns;
                        if (blockColumns > columnCount)
                        {
                            blockRows = threadCount - columnCount;
                            blockColumns = columnCount;
                        }
                        if (blockRows > rowCount)
                        {
                            blockColumns = threadCount - rowCount;
                            blockRows = rowCount;
                        }
                    }

                    int step = 0;
                    // Blocks are added, alternating between columns and rows and favouring the
                    // longer side, until their count reaches threadCount. Example: 8 threads on
                    // 6x4 tiles go from 2x2 to 3x2, then 4x2 = 8.
                    while (blockColumns * blockRows < threadCount)
                    {
                        if ((blockColumns + 1) * blockRows == threadCount)
                        {
                            blockColumns++;
                            break;
                        }
                        if (blockColumns * (blockRows + 1) == threadCount)
                        {
                            blockRows++;
                            break;
                        }
                        if ((step % 2 == 0 && columnCount > rowCount) || (step % 2 != 0 && columnCount < rowCount))
                            blockColumns++;
                        else
                            blockRows++;
                        step++;
                    }

                    // Tiles per block. Any remainder columns and rows fall into the last block of
                    // each band and into the last band.
                    int columnsPerBlock = Math.Max(1, columnCount / blockColumns);
                    int rowsPerBlock = Math.Max(1, rowCount / blockRows);

                    int lastColumn = 0;
                    int blockRow = 0;
                    int first;
                    int last;
                    // Worked case: 8x4 tiles with 4 threads give 2x2 blocks of 4x2 tiles. This
                    // produces ranges 0-11, 4-15, 16-27 and 20-31, each start tile being a block's
                    // top-left and each end tile its bottom-right.
                    for (int row = 0; row < rowCount - rowsPerBlock; row += rowsPerBlock)
                    {
                        for (int column = 0; column < columnCount - columnsPerBlock; column += columnsPerBlock)
                        {
                            first = tileIndices[row * columnCount + column];
                            last = tileIndices[(row + rowsPerBlock - 1) * columnCount + (column + columnsPerBlock - 1)];
                            ranges.Add(new TileRange(first, last));
                            lastColumn = column + columnsPerBlock;
                        }
                        // blockRow equals row at this point, so the last block of each band starts
                        // after the columns already used and runs to the band's right edge.
                        first = tileIndices[blockRow * columnCount + lastColumn];
                        last = tileIndices[(blockRow + rowsPerBlock - 1) * columnCount + columnCount - 1];
                        ranges.Add(new TileRange(first, last));
                        blockRow = row + rowsPerBlock;
                    }
                    // The final band takes every row not covered above.
                    for (int column = 0; column < columnCount - columnsPerBlock; column += columnsPerBlock)
                    {
                        first = tileIndices[blockRow * columnCount + column];
                        last = tileIndices[(rowCount - 1) * columnCount + (column + columnsPerBlock - 1)];
                        ranges.Add(new TileRange(first, last));
                        lastColumn = column + columnsPerBlock;
                    }
                    first = tileIndices[blockRow * columnCount + lastColumn];
                    last = tileIndices[(rowCount - 1) * columnCount + columnCount - 1];
                    ranges.Add(new TileRange(first, last));
                }

                return ranges.ToArray();
            }

            // Without region reading, every tile is its own range.
            TileRange[] result = new TileRange[tileIndices.Length];
            for (int i = 0; i < tileIndices.Length; i++)
                result[i] = new TileRange(tileIndices[i]);
            return result;
        }

        /// <summary>
        /// Drops ranges whose destination rectangle has zero or negative size, keeping the order
        /// and the pairing of the two arrays. Such rectangles come from the rounding in
        /// GetChangedRectsOnSourceImage.
        /// </summary>
        void RemoveEmptyRects(ref TileRange[] ranges, ref Rectangle[] rects)
        {
            List<int> emptyIndices = new List<int>();
            for (int i = 0; i < ranges.Length; i++)
            {
                // Indices are collected in ascending order, so the copy loop below can step
                // through them one after another.
                if (rects[i].Width <= 0 || rects[i].Height <= 0)
                    emptyIndices.Add(i);
            }

            if (emptyIndices.Count > 0)
            {
                // New arrays are allocated only when something is dropped; otherwise the caller's
                // arrays are left as they were.
                TileRange[] newRanges = new TileRange[rects.Length - emptyIndices.Count];
                Rectangle[] newRects = new Rectangle[newRanges.Length];
                int nextEmptyIndex = emptyIndices[0];
                int emptyCounter = 0;
                int newIndex = 0;
                for (int i = 0; i < ranges.Length; i++)
                {
                    if (i != nextEmptyIndex)
                    {
                        newRanges[newIndex] = ranges[i];
                        newRects[newIndex] = rects[i];
                        newIndex++;
                    }
                    else
                    {
                        emptyCounter++;
                        if (emptyCounter < emptyIndices.Count)
                            nextEmptyIndex = emptyIndices[emptyCounter];
                        else
                            nextEmptyIndex = -1;
                    }
                }
                ranges = newRanges;
                rects = newRects;
            }
        }

        void RenderBeginToEnd(ImageRenderingTask renderingTask,
                              VintasoftImage destImage,
                              TileRange[] ranges,
                              int scale,
                              Rectangle[] rects,
                              EventHandler<ProgressEventArgs> progressHandler)
        {
            // Empty destination rectangles are removed first, so no worker is started for a range
            // that would draw nothing.
            RemoveEmptyRects(ref ranges, ref rects);

            HuffmanClass mode;
            // Normal maps to Normal drawing, High to HighQuality, and any other value to nearest
            // neighbour.
            switch (renderingTask.RenderingQuality)
            {
                case ImageRenderingQuality.Normal:
                    mode = HuffmanClass.Normal;
                    break;
                case ImageRenderingQuality.High:
                    mode = HuffmanClass.HighQuality;
                    break;
                default:
                    mode = HuffmanClass.NearestNeighbor;
                    break;
            }

            // draw the already cached tiles
            if (DrawCachedTiles(renderingTask, destImage, ref ranges, scale, 1f / renderingTask.Scale, ref rects, mode))
            {
                // Cached tiles are drawn first and removed from the work lists. If the report asks
                // to stop, or nothing is left to decode, no decoding starts.
                if (!renderingTask.ReportImageReady(destImage))
                    return;
                if (ranges.Length == 0)
                    return;
            }

            bool useProgressiveDecoding = false;
            int[] progressiveScales = null;
            // Replacement progressive mode renders the remaining ranges at coarser scales first.
            // Each later pass, and finally the full pass, draws over the earlier ones.
            if (canUseProgressiveDecoding && renderingTask.IsProgressiveDecodingEnabled &&
                renderingTask.ProgressiveDecodingMode == ProgressiveDecodingMode.Replacement)
            {
                progressiveScales = GetProgressiveScales(renderingTask, scale);
                if (progressiveScales.Length > 0)
                    useProgressiveDecoding = true;
            }

            // Ranges touching the task's priority rectangle are moved to the front, so they are
            // queued first.
            Rectangle priorityRect = renderingTask.SourceImagePriorityRect;
            if (!priorityRect.IsEmpty && renderingTask.SourceImagePriorityRect != renderingTask.SourceImageRect)
                SortByPriorityRect(renderingTask.SourceImagePriorityRect, ref ranges, ref rects);

            TileRenderTask[] tasks;
            ProgressTracker progressTracker;
            if (useProgressiveDecoding)
            {
                HuffmanClass progressiveMode;
                switch (renderingTask.ProgressiveDecodingRenderingQuality)
                {
                    case ImageRenderingQuality.Normal:
                        progressiveMode = HuffmanClass.Bilinear;
                        break;
                    case ImageRenderingQuality.High:
                        progressiveMode = HuffmanClass.Bicubic;
                        break;
                    default:
                        progressiveMode = HuffmanClass.NearestNeighbor;
                        break;
                }

                // Progress counts 100 units per range per progressive pass.
                progressTracker = new ProgressTracker(ranges.Length * 100 * progressiveScales.Length);
                // Progressive passes report within 1 to 25, and the final pass within 26 to 99.
                renderingTask.SetProgressRange(1, 25);
                for (int i = 0; i < progressiveScales.Length; i++)
                {
                    TileRange[] stepRanges = new TileRange[ranges.Length];
                    ranges.CopyTo(stepRanges, 0);
                    Rectangle[] stepRects = new Rectangle[rects.Length];
                    rects.CopyTo(stepRects, 0);

                    // Each pass works on copies of the lists, so tiles drawn from cache at a
                    // coarse scale are still rendered by the final pass. A stop request from the
                    // report ends rendering.
                    if (DrawCachedTiles(renderingTask, destImage, ref stepRanges, progressiveScales[i], progressiveScales[i], ref stepRects, progressiveMode) &&
                        !renderingTask.ReportImageReady(destImage))
                        return;

                    if (stepRanges.Length > 0)
                    {
                        tasks = new TileRenderTask[stepRanges.Length];
                        for (int j = 0; j < stepRanges.Length; j++)
                            tasks[j] = new TileRenderTask(this, renderingTask, destImage, stepRects[j], stepRanges[j], progressiveScales[i], progressiveMode, progressHandler, progressTracker);
                        // One worker task per remaining range at this pass's scale, run on up to
                        // MaxThreads threads.
                        WorkerThreadPool.Run(tasks, renderingTask.MaxThreads, renderingTask.TaskThreadsPriority);
                    }
                }
                renderingTask.SetProgressRange(26, 99);
            }
            else
            {
                renderingTask.SetProgressRange(1, 99);
            }

            // A cancel during the progressive passes skips the final pass.
            if (renderingTask.IsCanceled)
                return;

            // The priority order is applied again before the final pass.
            if (!renderingTask.SourceImagePriorityRect.IsEmpty && renderingTask.SourceImagePriorityRect != renderingTask.SourceImageRect)
                SortByPriorityRect(renderingTask.SourceImagePriorityRect, ref ranges, ref rects);

            tasks = new TileRenderTask[ranges.Length];
            // A new tracker is created because the final pass counts its own 100 units per range.
            progressTracker = new ProgressTracker(tasks.Length * 100);
            for (int i = 0; i < ranges.Length; i++)
                tasks[i] = new TileRenderTask(this, renderingTask, destImage, rects[i], ranges[i], scale, mode, progressHandler, progressTracker);
            WorkerThreadPool.Run(tasks, renderingTask.MaxThreads, renderingTask.TaskThreadsPriority);
        }

        int SortByPriorityRect(Rectangle priorityRect, ref TileRange[] ranges, ref Rectangle[] rects)
        {
            // Splits the ranges into those intersecting the priority rectangle and the rest,
            // keeping the original order within each group.
            int[] priorityIndices = new int[ranges.Length];
            int priorityCount = 0;
            int[] otherIndices = new int[ranges.Length];
            int otherCount = 0;
            for (int i = 0; i < ranges.Length; i++)
            {
                if (GetRect(ranges[i]).IntersectsWith(priorityRect))
                    priorityIndices[priorityCount++] = i;
                else
                    otherIndices[otherCount++] = i;
            }

            // The arrays are reordered only when some, but not all, ranges intersect. The method
            // returns the number of priority ranges, or the full length when nothing was
            // reordered.
            if (priorityCount != 0 && priorityCount != ranges.Length)
            {
                TileRange[] newRanges = new TileRange[ranges.Length];
                Rectangle[] newRects = new Rectangle[rects.Length];
                for (int i = 0; i < priorityCount; i++)
                {
                    newRanges[i] = ranges[priorityIndices[i]];
                    newRects[i] = rects[priorityIndices[i]];
                }
                for (int i = 0; i < otherCount; i++)
                {
                    newRanges[priorityCount + i] = ranges[otherIndices[i]];
                    newRects[priorityCount + i] = rects[otherIndices[i]];
                }
                ranges = newRanges;
                rects = newRects;
                return priorityCount;
            }
            return ranges.Length;
        }

        bool DrawCachedTiles(ImageRenderingTask renderingTask,
                             VintasoftImage destImage,
                             ref TileRange[] ranges,
                             int scale,
                             float scaleFactor,
                             ref Rectangle[] rects,
                             HuffmanClass mode)
        {
            // With an empty cache there is nothing to look up.
            if (Cache.CachedDataSize == 0)
                return false;

            List<int> drawnIndices = new List<int>();
            for (int i = 0; i < ranges.Length; i++)
            {
                Rectangle rect = GetRect(ranges[i]);
                // Cache scale is the reciprocal of scaleFactor, capped for raster pages. Example:
                // the final pass with task scale 0.25 passes 4 and looks up 0.25; a progressive
                // pass with divisor 8 looks up 0.125.
                float cacheScale = GetCorrectCacheScale(1f / scaleFactor);
                ImageRendererCache currentCache = Cache;
                // The cache is read into a local and checked each time, because Dispose sets it to
                // null.
                if (currentCache == null)
                    break;
                CachedImageEntry cachedImage = currentCache.FindEntry(rect, cacheScale);
                // Only non-empty hits are drawn. Each hit is drawn at its range's destination
                // rectangle and then unlocked.
                if (cachedImage != null && !cachedImage.IsEmpty())
                {
                    drawnIndices.Add(i);
                    DrawCachedImage(destImage, rects[i], ranges[i], cachedImage, mode);
                    cachedImage.ReleaseFragment();
                }
            }

            // Drawn ranges are removed from both arrays in parallel, keeping their pairing. True
            // means at least one tile came from the cache.
            if (drawnIndices.Count > 0)
            {
                List<TileRange> restRanges = new List<TileRange>();
                List<Rectangle> restRects = new List<Rectangle>();
                for (int i = 0; i < ranges.Length; i++)
                {
                    if (!drawnIndices.Contains(i))
                    {
                        restRanges.Add(ranges[i]);
                        restRects.Add(rects[i]);
                    }
                }
                ranges = restRanges.ToArray();
                rects = restRects.ToArray();
                return true;
            }
            return false;
        }

        void RenderAutoProgressive(ImageRenderingTask renderingTask, VintasoftImage destImage, RectangleF renderingRect, int scale)
        {
            HuffmanClass mode;
            switch (renderingTask.ProgressiveDecodingRenderingQuality)
            {
                case ImageRenderingQuality.Normal:
                    mode = HuffmanClass.Bilinear;
                    break;
                case ImageRenderingQuality.High:
                    mode = HuffmanClass.Bicubic;
                    break;
                default:
                    mode = HuffmanClass.NearestNeighbor;
                    break;
            }

            // Scales run from coarsest to finest, because GetProgressiveScales returns them
            // reversed.
            int[] progressiveScales = GetProgressiveScales(renderingTask, scale);
            for (int i = 0; i < progressiveScales.Length; i++)
            {
                Rectangle destRect = new Rectangle(0, 0, destImage.Width, destImage.Height);
                // Each step renders the same region at 1/divisor through a nested ExecuteRendering
                // on this renderer, which shares its cache and fields.
                ImageRenderingTask stepTask = ImageRenderingTask.CreateImageRegion(renderingRect, 1f / progressiveScales[i]);
                VintasoftImage stepImage = ExecuteRendering(stepTask);
                if (stepImage == null)
                    return;
                try
                {
                    Graphics graphics = destImage.OpenGraphics();
                    SetInterpolationMode(graphics, mode);
                    // The coarse step image is stretched over the whole destination and disposed
                    // afterwards, even if drawing throws.
                    stepImage.Draw(graphics, destRect, new Rectangle(0, 0, stepImage.Width, stepImage.Height));
                    destImage.CloseGraphics(true);
                }
                finally
                {
                    if (stepImage != null)
                        stepImage.Dispose();
                }

                // A listener can stop further coarse steps by returning false from the report.
                if (!renderingTask.ReportIntermediateImage(destImage, destRect))
                    return;
            }
        }

        Rectangle[] GetChangedRectsOnSourceImage(RectangleF renderingRect,
                                                 float scale,
                                                 int width,
                                                 int height,
                                                 TileRange[] ranges,
                                                 Rectangle readRect)
        {
            // sizes of tiles on the destination image, grouped by rows
            List<List<int>> widths = new List<List<int>>();
            // Tiles are grouped into rows by a change in Y. Each gets a rounded scaled size of at
            // least 1; for example a 256-pixel tile at scale 0.3 becomes 77.
            List<List<int>> heights = new List<List<int>>();
            widths.Add(new List<int>());
            heights.Add(new List<int>());
            int rowIndex = 0;
            for (int i = 0; i < ranges.Length; i++)
            {
                Rectangle rect = GetRect(ranges[i]);
                if (i > 0)
                {
                    if (GetRect(ranges[i - 1]).Y != rect.Y)
                    {
                        widths.Add(new List<int>());
                        heights.Add(new List<int>());
                        rowIndex++;
                    }
                }
                widths[rowIndex].Add(Math.Max(1, (int)Math.Round(rect.Width * scale)));
                heights[rowIndex].Add(Math.Max(1, (int)Math.Round(rect.Height * scale)));
            }

            // readRect covers whole tiles beyond the rendering region, so rows must sum to the
            // output size plus this overhang. Example: 1024 against 900 at scale 0.5 adds 62
            // pixels.
            int widthCorrection = (int)Math.Round((readRect.Width - renderingRect.Width) * scale);
            int heightCorrection = (int)Math.Round((readRect.Height - renderingRect.Height) * scale);

            // Two passes let the zero sizes produced by one direction feed into the correction of
            // the other.
            for (int pass = 0; pass < 2; pass++)
            {
                // distribute the width error in each row
                for (int row = 0; row < widths.Count; row++)
                {
                    // Rounding error of one row against the target width. Its sign says whether
                    // pixels are added or removed.
                    List<int> rowWidths = widths[row];
                    int count = rowWidths.Count;
                    int rowWidth = rowWidths[0];
                    for (int column = 1; column < count; column++)
                        rowWidth += rowWidths[column];

                    int error = width - rowWidth + widthCorrection;
                    int sign = Math.Sign(error);
                    if (error < 0)
                        error = -error;
                    while (error > 0)
                    {
                        int columnCount = widths[row].Count;
                        // Adjustments are spread evenly along the row. Example: 4 columns with an
                        // error of 1 give a step of 2, so column 2 grows by one.
                        double step = Math.Max(0.5, (double)columnCount / (error + 1));
                        int previousError = error;
                        for (double position = step; Math.Round(position) < columnCount && error > 0; position += step)
                        {
                            int index = (int)Math.Round(position);
                            // Only positive widths are adjusted, so a tile already shrunk to 0
                            // stays empty.
                            if (widths[row][index] > 0)
                            {
                                widths[row][index] += sign;
                                error--;
                            }
                        }
                        // If a sweep changed nothing, the error is reduced anyway so the loop
                        // always ends, leaving the remainder uncorrected.
                        if (previousError == error)
                            error--;
                    }
                }

                // A tile with zero width is also given zero height, so RemoveEmptyRects drops it
                // completely.
                for (int row = 0; row < widths.Count; row++)
                {
                    for (int column = 0; column < heights[row].Count; column++)
                    {
                        if (widths[row][column] == 0)
                            heights[row][column] = 0;
                    }
                }

                // distribute the height error in each column
                for (int column = 0; column < heights[0].Count; column++)
                {
                    // Heights are corrected per column in the same way as widths per row. Columns
                    // are indexed by the first row's tile count.
                    int columnHeight = heights[0][column];
                    for (int row = 1; row < heights.Count; row++)
                        columnHeight += heights[row][column];

                    int error = height - columnHeight + heightCorrection;
                    int sign = Math.Sign(error);
                    if (error < 0)
                        error = -error;
                    while (error > 0)
                    {
                        int rowCount = heights.Count;
                        double step = Math.Max(0.5, (double)rowCount / (error + 1));
                        int previousError = error;
                        for (double position = step; Math.Round(position) < rowCount && error > 0; position += step)
                        {
                            int index = (int)Math.Round(position);
                            if (heights[index][column] > 0)
                            {
                                heights[index][column] += sign;
                                error--;
                            }
                        }
                        if (previousError == error)
                            error--;
                    }
                }

                // A tile with zero height is given zero width for the next pass and for
                // RemoveEmptyRects.
                for (int row = 0; row < widths.Count; row++)
                {
                    for (int column = 0; column < heights[row].Count; column++)
                    {
                        if (heights[row][column] == 0)
                            widths[row][column] = 0;
                    }
                }
            }

            // Rectangles are produced in the same row-major order as the ranges, so index i of the
            // result belongs to range i.
            Rectangle[] result = new Rectangle[ranges.Length];
            int resultIndex = 0;
            // The start is the offset of readRect from the rendering region, scaled. It is
            // negative when the first tile starts before the region: x 0 against 100 at scale 0.5
            // gives -50.
            int top = (int)Math.Round((readRect.Y - renderingRect.Y) * scale);
            for (int row = 0; row < widths.Count; row++)
            {
                List<int> rowWidths = widths[row];
                int left = (int)Math.Round((readRect.X - renderingRect.X) * scale);
                for (int column = 0; column < rowWidths.Count; column++)
                {
                    int y = top;
                    // Each tile's y is the start plus the heights of the same column in the rows
                    // above, and x accumulates across the row.
                    for (int i = 0; i < row; i++)
                        y += heights[i][column];
                    result[resultIndex++] = new Rectangle(left, y, widths[row][column], heights[row][column]);
                    left += widths[row][column];
                }
            }
            return result;
        }

        Rectangle DrawCachedImage(VintasoftImage destImage, Rectangle destRect, TileRange tileRange, CachedImageEntry cachedImage, HuffmanClass mode)
        {
            // The tile's area inside the cached fragment is its offset from the fragment's origin,
            // times the fragment's scale. Example: tile (512,256,256,256) in a fragment at origin
            // 0 with scale 0.25 gives (128,64,64,64).
            Rectangle tileRect = GetRect(tileRange);
            Rectangle cachedRect = cachedImage.GetImageFragmentRect();
            float cachedScale = cachedImage.GetScale();
            Rectangle srcRect = new Rectangle((int)Math.Round((tileRect.X - cachedRect.X) * cachedScale),
                                              (int)Math.Round((tileRect.Y - cachedRect.Y) * cachedScale),
                                              (int)Math.Round(tileRect.Width * cachedScale),
                                              (int)Math.Round(tileRect.Height * cachedScale));
            return DrawImageFragment(destImage, destRect, cachedImage.GetImageFragment(), srcRect, mode);
        }

        Rectangle DrawImageFragment(VintasoftImage destImage, Rectangle destRect, VintasoftImage fragment, Rectangle srcRect, HuffmanClass mode)
        {
            // Locks the fragment, its bitmap, the destination, then the destination's bitmap,
            // always in that order in this method.
            lock (fragment)
            {
                string loadingError = null;
                // A fragment loading error is turned into a message naming the destination
                // rectangle. It is appended to any error already on the destination and stored
                // after drawing.
                if (fragment.LoadingError)
                {
                    loadingError = string.Format(StringTable.GetTileErrorFormat(), destRect, fragment.LoadingErrorString);
                    if (destImage.LoadingError)
                        loadingError = string.Format(StringTable.GetCombinedErrorFormat(), destImage.LoadingErrorString, loadingError);
                }

                lock (GetBitmap(fragment))
                {
                    lock (destImage)
                    {
                        lock (GetBitmap(destImage))
                        {
                            // The source rectangle is trimmed so it never extends past the
                            // fragment.
                            if (srcRect.X + srcRect.Width > fragment.Width)
                                srcRect.Width = fragment.Width - srcRect.X;
                            if (srcRect.Y + srcRect.Height > fragment.Height)
                                srcRect.Height = fragment.Height - srcRect.Y;

                            // An exact whole-fragment copy at a non-negative position is done with
                            // a direct overlay, without interpolation.
                            if (destRect.X >= 0 && destRect.Y >= 0 &&
                                destRect.Width == fragment.Width && destRect.Height == fragment.Height &&
                                srcRect.X == 0 && srcRect.Y == 0 &&
                                srcRect.Width == fragment.Width && srcRect.Height == fragment.Height)
                            {
                                OverlayCommand command = new OverlayCommand(fragment, destRect.Location);
                                command.ExecuteInPlace(destImage);
                            }
                            else
                            {
                                int srcWidth = srcRect.Width;
                                int srcHeight = srcRect.Height;
                                // Whether the page is 1-bit is read from destImageInfo, not from
                                // the fragment.
                                bool isBinary = destImageInfo.BitsPerPixel == 1;

                                // the last column and row of fragment are not used to avoid the border artifacts
                                bool stretchLastColumn = false;
                                // When the fragment is enlarged, its last column is left out. A
                                // fragment only one column wide cannot lose it, so it is stretched
                                // instead.
                                if (srcRect.X + srcWidth == fragment.Width && destRect.Width > srcWidth)
                                {
                                    if (srcWidth > 1)
                                        srcWidth--;
                                    else
                                        stretchLastColumn = true;
                                }
                                bool stretchLastRow = false;
                                if (srcRect.Y + srcHeight == fragment.Height && destRect.Height > srcHeight)
                                {
                                    if (srcHeight > 1)
                                        srcHeight--;
                                    else
                                        stretchLastRow = true;
                                }

                                Rectangle sourceRect = new Rectangle(srcRect.X, srcRect.Y, srcWidth, srcHeight);
                                // HighQuality, or Normal on a 1-bit page, goes through
                                // OverlayImageRegion, with its high-quality flag set only for
                                // 1-bit pages. Other modes draw once with SetInterpolationMode.
                                if (mode == HuffmanClass.HighQuality || (mode == HuffmanClass.Normal && isBinary))
                                {
                                    OverlayImageRegion(destImage, destRect, fragment, sourceRect, isBinary);
                                }
                                else
                                {
                                    Graphics graphics = destImage.OpenGraphics();
                                    SetInterpolationMode(graphics, mode);
                                    fragment.Draw(graphics, destRect, sourceRect);
                                    // For a one-column fragment, the source is drawn again into
                                    // each one-pixel column strip beyond the first.
                                    if (stretchLastColumn)
                                    {
                                        for (int i = 0; i < destRect.Width - srcWidth; i++)
                                            fragment.Draw(graphics, new Rectangle(destRect.X + i + 1, destRect.Y, 1, destRect.Height), sourceRect);
                                    }
                                    // The same is done for one-row fragments, using one-pixel row
                                    // strips.
                                    if (stretchLastRow)
                                    {
                                        for (int i = 0; i < destRect.Height - srcHeight; i++)
                                            fragment.Draw(graphics, new Rectangle(destRect.X, destRect.Y + i + 1, destRect.Width, 1), sourceRect);
                                    }
                                    destImage.CloseGraphics(true);
                                }
                            }
                        }
                    }
                }

                // The error string is set on the destination only after drawing has finished.
                if (loadingError != null)
                    destImage.SetLoadingErrorString(loadingError);
            }
            // The destination rectangle is returned unchanged.
            return destRect;
        }

        VintasoftBitmap GetBitmap(VintasoftImage image)
        {
            return image.GetVintasoftBitmap();
        }

        void SetInterpolationMode(Graphics graphics, HuffmanClass mode)
        {
            // HighQuality and any unlisted value leave the Graphics object's current interpolation
            // mode as it is.
            switch (mode)
            {
                case HuffmanClass.NearestNeighbor:
                    graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                    break;

                case HuffmanClass.Bilinear:
                case HuffmanClass.Normal:
                    graphics.InterpolationMode = InterpolationMode.Bilinear;
                    break;

                case HuffmanClass.Bicubic:
                    graphics.InterpolationMode = InterpolationMode.Bicubic;
                    break;
            }
        }

        int GetUnionScale(float scale, ImageRenderingTask renderingTask)
        {
            int result = 1;
            // Scales below 1 are first multiplied by the task's scale factor, so the decoder works
            // at a higher resolution than the output.
            if (scale < 1)
                scale *= renderingTask.GetScaleFactor();
            // The scale is inverted into a divisor. Example: scale 0.1 with factor 1.5 gives 0.15,
            // which becomes about 6.67.
            scale = 1f / scale;
            if (isRasterGridWithROIScale)
            {
                // Scanning from the last entry backwards, the first decoder divisor not greater
                // than the needed one is taken. With {1,2,4,8}, 6.67 gives 4.
                for (int i = scaleList.Length - 1; i >= 0; i--)
                {
                    if (scaleList[i] - scale <= 1e-06f)
                    {
                        result = scaleList[i];
                        break;
                    }
                }
            }
            // Without several decoder scales the result is always 1, meaning a full-resolution
            // decode.
            return result;
        }

        int[] GetProgressiveScales(ImageRenderingTask renderingTask, int scale)
        {
            // A depth of 0 disables the coarse passes.
            if (renderingTask.ProgressiveDecodingDepth == 0)
                return new int[0];

            List<int> scales = new List<int>();
            int previousScale = scale;
            // Each step tries a divisor larger by the progressive factor, then by at least 4. A
            // step stops the list when the chosen divisor is less than twice the previous one.
            int nextScale = scale * renderingTask.ProgressiveDecodingScaleFactor;
            for (int i = 0; i < renderingTask.ProgressiveDecodingDepth; i++)
            {
                // Example with scale 1, factor 2, divisors {1,2,4,8,16} and a task scale factor of
                // 1: 2 is accepted, then 8, then 32 maps to 16, giving 16, 8, 2 after reversal.
                int unionScale = GetUnionScale(1f / nextScale, renderingTask);
                if (unionScale < previousScale * 2)
                    break;
                scales.Add(unionScale);
                previousScale = nextScale;
                nextScale = unionScale * Math.Max(renderingTask.ProgressiveDecodingScaleFactor, 4);
            }
            scales.Reverse();
            return scales.ToArray();
        }

        int[] GetTileIndicesOnRenderingRect(RectangleF renderingRect)
        {
            int[] result;
            // For the full page every tile index is returned. Otherwise only the tiles
            // intersecting the region are returned, in grid order.
            if (renderingRect.X == 0 && renderingRect.Y == 0 &&
                renderingRect.Width == destImageInfo.Width && renderingRect.Height == destImageInfo.Height)
            {
                result = new int[srcGrid.Length];
                for (int i = 0; i < srcGrid.Length; i++)
                    result[i] = i;
            }
            else
            {
                List<int> indices = new List<int>();
                for (int i = 0; i < srcGrid.Length; i++)
                {
                    if (renderingRect.IntersectsWith(srcGrid[i]))
                        indices.Add(i);
                }
                result = indices.ToArray();
            }
            return result;
        }

        CachedImageEntry DecodeCachedImageItem(ImageRenderingTask renderingTask,
                                               TileRange unionInfo,
                                               int scale,
                                               float cacheScaleFactor,
                                               bool skipTooSmall,
                                               bool generateIntermediateImages,
                                               EventHandler<ProgressEventArgs> progressHandler)
        {
            // No decoder means nothing to decode.
            if (Decoder == null)
                return null;

            // initialize rectangles
            Rectangle srcRect = GetRect(unionInfo);
            Size s = srcRect.Size;
            float finalScale = 1f / scale;
            // If the region would shrink below one pixel at this divisor, it is either skipped or
            // decoded at a divisor chosen from its smaller side. Example: a 3x300 region at
            // divisor 8 falls back to a divisor near 3.
            if (s.Width * finalScale < 1 || s.Height * finalScale < 1)
            {
                if (skipTooSmall)
                    return null;
                scale = GetUnionScale(1f / Math.Min(s.Width, s.Height), renderingTask);
                finalScale = 1f / scale;
            }

            // check if image is contained in the cache
            float cacheScale = GetCorrectCacheScale(1f / cacheScaleFactor);
            // A non-empty cache hit is returned still locked, and the caller must release it.
            CachedImageEntry cachedImage = Cache.FindEntry(srcRect, cacheScale);
            if (cachedImage != null && !cachedImage.IsEmpty())
                return cachedImage;

            // Block indices are mapped back to decoder tile indices when rows were merged.
            TileRange readRange = ToReadRange(unionInfo);

            // create decoding progress handler
            VintasoftImage resultImage;
            // Intermediate images are forwarded only when the task needs them and the caller
            // allows them.
            EventHandler<IntermediateImageRequestEventArgs> createIntermediateEventImage = null;
            if (renderingTask.NeedGenerateIntermediateImage)
            {
                if (generateIntermediateImages)
                {
                    IntermediateImageForwarder forwarder = new IntermediateImageForwarder(this, renderingTask, 1f / scale);
                    createIntermediateEventImage = new EventHandler<IntermediateImageRequestEventArgs>(forwarder.OnIntermediateImageRequest);
                }
            }

            // decode the original image data in required size and rectangle
            if (readRange.IsSingle())
            {
                // A single tile uses the tile call; a span uses the region call from its first to
                // its last tile.
                resultImage = rasterGridDecoder.GetImageRect(pageIndex, readRange.GetStart(), scale, decodingSettings, progressHandler, createIntermediateEventImage);
            }
            else
            {
                resultImage = rasterGridDecoder.GetImageRegion(pageIndex,
                                                               readRange.GetStart(),
                                                               readRange.GetEnd(),
                                                               scale,
                                                               decodingSettings,
                                                               progressHandler,
                                                               createIntermediateEventImage);
            }

            if (resultImage == null)
                return null;

            // A cancel, or a renderer disposed during decoding, discards the decoded image.
            if (renderingTask.IsCanceled || cache == null)
            {
                resultImage.Dispose();
                return null;
            }

            // A Gray16 decode is converted to Gray8 before caching.
            ConvertTo(renderingTask, resultImage);

            // reduce the size of large images before caching
            if (Cache.CacheSize > 0 && resultImage.BitsPerPixel > 8 && resultImage.BitsPerPixel != 32 && scale == 1 && cacheScaleFactor > 4)
            {
                // A large full-resolution decode (more than 8 but not 32 bits per pixel, scale 1,
                // cache factor above 4) is shrunk before caching by the largest power of two that
                // fits, at most 16. Example: factor 10 gives 5, then shift 2, so 4; 1024x1024
                // becomes 256x256 with finalScale 0.25.
                float additionalScale = cacheScaleFactor / 2;
                if (additionalScale >= 2)
                {
                    int maxShift = 0;
                    for (; additionalScale >= 2; additionalScale /= 2)
                        maxShift++;
                    additionalScale = Math.Min(16, 1 << maxShift);

                    int mayWidth = (int)Math.Round(resultImage.Width / additionalScale);
                    int mayHeight = (int)Math.Round(resultImage.Height / additionalScale);
                    // Shrinking is skipped when the result would be 4 pixels or less on either
                    // side.
                    if (mayWidth > 4 && mayHeight > 4)
                    {
                        VintasoftImage img = new VintasoftImage(mayWidth, mayHeight, renderingTask.DestImagePixelFormat);
                        DrawImageFragment(img,
                                          new Rectangle(0, 0, mayWidth, mayHeight),
                                          resultImage,
                                          new Rectangle(0, 0, resultImage.Width, resultImage.Height),
                                          HuffmanClass.Bicubic);

                        resultImage.Dispose();
                        resultImage = img;
                        finalScale = 1f / (scale * additionalScale);
                    }
                }
            }

            // The entry records the scale actually stored, so later lookups and DrawCachedImage
            // map coordinates correctly.
            CachedImageEntry newCacheImage = new CachedImageEntry(resultImage, srcRect, finalScale);
            // The entry is locked before it enters the cache, so the fragment stays usable for the
            // caller until released.
            newCacheImage.LockFragment();

            Cache.SetCachedImage(newCacheImage);

            return newCacheImage;
        }

        TileRange ToReadRange(TileRange unionInfo)
        {
            // Without merged rows, block and tile indices are the same.
            if (unionGrid == null)
                return unionInfo;

            // Runs from the first decoder tile of the first block to the last decoder tile of the
            // last block.
            return new TileRange(unionGrid[unionInfo.GetStart()].GetStart(), unionGrid[unionInfo.GetEnd()].GetEnd());
        }

        Rectangle GetRect(TileRange unionInfo)
        {
            // Spans from the top-left of the first tile to the bottom-right of the last. Example:
            // (0,0,256,256) and (256,256,256,256) give (0,0,512,512).
            if (unionInfo.IsSingle())
                return srcGrid[unionInfo.GetStart()];

            Point p1 = srcGrid[unionInfo.GetStart()].Location;
            Rectangle r2 = srcGrid[unionInfo.GetEnd()];
            return new Rectangle(p1.X,
                                 p1.Y,
                                 r2.X + r2.Width - p1.X,
                                 r2.Y + r2.Height - p1.Y);
        }

        VintasoftImage RenderVector(ImageRenderingTask renderingTask, RectangleF renderingRect, float scale)
        {
            // Works through a local copy of the cache reference.
            ImageRendererCache cache = Cache;

            EventHandler<ProgressEventArgs> progressHandler = null;
            if (renderingTask.HasRenderingProgressListeners())
            {
                progressHandler = new EventHandler<ProgressEventArgs>(renderingTask.OnInnerProgress);

                // With listeners, a cancellable start report is sent; a cancel returns null before
                // any rendering.
                ProgressEventArgs e = new ProgressEventArgs(0, true);
                renderingTask.ReportProgress(e);
                if (e.Cancel)
                    return null;
            }

            // get the image from cache
            VintasoftImage result;
            // Output size in pixels, at least 1 in each direction, stored on the task.
            int width = (int)Math.Round(renderingRect.Width * scale);
            if (width < 1)
                width = 1;
            int height = (int)Math.Round(renderingRect.Height * scale);
            if (height < 1)
                height = 1;
            renderingTask.SetDestSize(new Size(width, height));

            // Vector entries are matched by rounded region and the exact scale.
            CachedImageEntry cachedImage = cache.FindEntry(Rectangle.Round(renderingRect), scale);
            if (cachedImage != null && !cachedImage.IsEmpty())
            {
                // A cache hit is only resampled to the output, then unlocked.
                result = GetDestImage(null,
                                      renderingTask,
                                      cachedImage.GetImageFragment(),
                                      cachedImage.GetImageFragmentRect(),
                                      renderingRect,
                                      scale,
                                      width,
                                      height);
                cachedImage.ReleaseFragment();
            }
            else
            {
                // Vectors may be rendered larger than needed. Example: scale 0.5 with quality
                // factor 2 renders at 1, and GetDestImage then scales by 0.5.
                float renderScale = scale * renderingTask.VectorRenderingQualityFactor;
                EventHandler<IntermediateImageRequestEventArgs> createIntermediateEventImage = null;
                if (renderingTask.NeedGenerateIntermediateImage)
                {
                    // Intermediate events are scaled using the oversampled render scale.
                    IntermediateImageForwarder forwarder = new IntermediateImageForwarder(this, renderingTask, renderScale);
                    createIntermediateEventImage = new EventHandler<IntermediateImageRequestEventArgs>(forwarder.OnIntermediateImageRequest);
                }

                // The vector render reports within 1 to 99.
                renderingTask.SetProgressRange(1, 99);
                if (renderingTask.IsCanceled)
                    return null;

                result = vectorDecoder.GetImage(pageIndex,
                                                renderingRect,
                                                renderScale, 
                                                DecodingSettings,
                                                RenderingSettings,
                                                progressHandler, 
                                                createIntermediateEventImage);
                if (result == null)
                    return null;

                VintasoftImage orgResult;
                // if scale is changed
                if (Math.Abs(renderScale - scale) > Single.Epsilon)
                {
                    // When oversampled, the render is resampled to the output size, and the larger
                    // original is disposed if a new image was produced.
                    orgResult = result;
                    result = GetDestImage(renderingTask.DestImage,
                                          renderingTask,
                                          result,
                                          new Rectangle(0, 0, result.Width, result.Height),
                                          new RectangleF(0, 0, result.Width, result.Height),
                                          scale / renderScale,
                                          width,
                                          height);
                    if (result == null)
                        return null;
                    if (result != orgResult)
                        orgResult.Dispose();
                }

                // The loading error string is saved first and set on the result again after the
                // clone is cached.
                string error = result.LoadingErrorString;
                if (!renderingTask.IsCanceled && cache.CacheSize > 0)
                {
                    // A clone is cached, and disposed if the cache does not accept it, so the
                    // returned image and the cached copy stay independent.
                    cachedImage = new CachedImageEntry((VintasoftImage)result.Clone(), Rectangle.Round(renderingRect), scale);
                    // if the image is not saved to cache
                    if (!cache.SetCachedImage(cachedImage))
                        cachedImage.Dispose();
                }

                result.SetLoadingErrorString(error);
            }

            // The ready report is sent and the image is returned whatever it answers.
            if (!renderingTask.ReportImageReady(result))
                return result;

            return result;
        }

        #endregion

        #endregion

    }
}
