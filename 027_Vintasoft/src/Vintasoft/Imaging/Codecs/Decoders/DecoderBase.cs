using Vintasoft.Twain;
namespace Vintasoft.Imaging.Codecs.Decoders
{
    #region Using directives

    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;

    using Vintasoft.Imaging;
    using Vintasoft.Imaging.ColorManagement;
    using Vintasoft.Imaging.ImageProcessing;
    using Vintasoft.Imaging.ImageProcessing.Color;
    using Vintasoft.Imaging.Metadata;
    using Vintasoft.Imaging.Codecs.ImageFiles;

    using ColorConversion;

    #endregion

    /// <summary>
    /// Defines the methods and properties that supports decoding of images.
    /// </summary>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    public abstract class DecoderBase : IDisposable
    {

        /// <summary>
        /// This runs once before the first use of DecoderBase or any derived type. If validation
        /// throws, the type fails to initialize and cannot be used for the rest of the application
        /// domain.
        /// </summary>
        static DecoderBase()
        {
            LicenseManager.Validate(typeof(DecoderBase));

        }


        /// <summary>
        /// The flag is only ever set to true, never cleared, so a disposed decoder stays disposed.
        /// </summary>
        bool isDisposed = false;

        /// <summary>
        /// Gets a value indicating whether this image decoder decodes vector images.
        /// </summary>
        public virtual bool IsVectorDecoder
        {
            get
            {
                // The base decoder is raster only. Vector decoders override this to return true.
                return false;
            }
        }

        /// <summary>
        /// Gets the number of pages in image.
        /// </summary>
        public virtual int PageCount
        {
            get
            {
                // This defaults to a single page. CheckPageIndexValue bounds page indexes by this
                // value, so multi-page decoders must override it.
                return 1;
            }
        }

        /// <summary>
        /// Gets a value indicating whether object is disposed.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return isDisposed;
            }
        }

        int flags;
        internal int GetFlags()
        {
            return flags;
        }
        internal void SetFlags(int value)
        {
            flags = value;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Vintasoft.Imaging.Codecs.Decoders.DecoderBase" /> class from the specified stream.
        /// </summary>
        protected DecoderBase(Stream stream) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Vintasoft.Imaging.Codecs.Decoders.DecoderBase" /> class.
        /// </summary>
        protected DecoderBase() { }


        /// <summary>
        /// Releases all resources used by this <see cref="Vintasoft.Imaging.Codecs.Decoders.DecoderBase" /> object.
        /// </summary>
        ~DecoderBase()
        {
            // Dispose all image resources
            Dispose(false);

        }

        #region IRasterImageDecoder members

        /// <summary>
        /// Gets the image information.
        /// </summary>
        /// <param name="pageIndex">The index of page.</param>
        /// <param name="renderingSettings">The rendering settings.</param>
        /// <param name="decodingSettings">The image decoding settings.</param>
        /// <returns>The image information.</returns>
        /// <exception cref="System.ArgumentNullException">renderingSettings == null</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">pageIndex &lt; 0 || pageIndex &gt;= PageCount</exception>
        /// <exception cref="System.ObjectDisposedException">Object is disposed.</exception>
        public abstract ImageInfo GetImageInfo(int pageIndex, RenderingSettings renderingSettings,
            DecodingSettings decodingSettings);

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <param name="pageIndex">The index of page.</param>
        /// <param name="decodingSettings">The image decoding settings.</param>
        /// <param name="renderingSettings">The rendering settings.</param>
        /// <param name="progressDelegate">The page loading progress.</param>
        /// <returns>The image.</returns>
        /// <exception cref="System.ArgumentNullException">renderingSettings == null</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">pageIndex &lt; 0 || pageIndex &gt;= PageCount</exception>
        /// <exception cref="System.ObjectDisposedException">Object is disposed.</exception>
        public abstract VintasoftImage GetImage(int pageIndex, DecodingSettings decodingSettings,
            RenderingSettings renderingSettings, EventHandler<ProgressEventArgs> progressDelegate);

        /// <summary>
        /// Gets the image information.
        /// </summary>
        /// <param name="pageIndex">The index of page.</param>
        /// <returns>The image information.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">pageIndex &lt; 0 || pageIndex &gt;= PageCount</exception>
        /// <exception cref="System.ObjectDisposedException">Object is disposed.</exception>
        public ImageInfo GetImageInfo(int pageIndex)
        {
            // RenderingSettings.Empty is passed instead of null because the abstract overload
            // rejects null rendering settings. Decoding settings are passed as null, so
            // implementations must accept null.
            return GetImageInfo(pageIndex, RenderingSettings.Empty, null);
        }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <param name="pageIndex">The index of page.</param>
        /// <returns>The image.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">pageIndex &lt; 0 || pageIndex &gt;= PageCount</exception>
        /// <exception cref="System.ObjectDisposedException">Object is disposed.</exception>
        public VintasoftImage GetImage(int pageIndex)
        {
            // This uses the empty rendering settings for the same reason as GetImageInfo(int).
            return GetImage(pageIndex, RenderingSettings.Empty);
        }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <param name="pageIndex">The index of page.</param>
        /// <param name="progressDelegate">The page loading progress.</param>
        /// <returns>The image.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">pageIndex &lt; 0 || pageIndex &gt;= PageCount</exception>
        /// <exception cref="System.ObjectDisposedException">Object is disposed.</exception>
        public VintasoftImage GetImage(int pageIndex, EventHandler<ProgressEventArgs> progressDelegate)
        {
            // Implementations of the abstract GetImage must accept both null decoding settings and
            // a null progress delegate.
            return GetImage(pageIndex, null, RenderingSettings.Empty, progressDelegate);
        }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <param name="pageIndex">The index of page.</param>
        /// <param name="renderingSettings">The rendering settings.</param>
        /// <returns>The image.</returns>
        /// <exception cref="System.ArgumentNullException">renderingSettings == null</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">pageIndex &lt; 0 || pageIndex &gt;= PageCount</exception>
        /// <exception cref="System.ObjectDisposedException">Object is disposed.</exception>	
        public VintasoftImage GetImage(int pageIndex, RenderingSettings renderingSettings)
        {
            // The progress delegate is null here, so implementations must tolerate the absence of
            // a progress callback.
            return GetImage(pageIndex, null, renderingSettings, null);
        }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <param name="pageIndex">The index of page.</param>
        /// <param name="renderingSettings">The rendering settings.</param>
        /// <param name="decodingSettings">The image decoding settings.</param>
        /// <returns>The image.</returns>
        /// <exception cref="System.ArgumentNullException">renderingSettings == null</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">pageIndex &lt; 0 || pageIndex &gt;= PageCount</exception>
        /// <exception cref="System.ObjectDisposedException">Object is disposed.</exception>
        public VintasoftImage GetImage(int pageIndex, DecodingSettings decodingSettings,
            RenderingSettings renderingSettings)
        {
            return GetImage(pageIndex, decodingSettings, renderingSettings, null);
        }

        /// <summary>
        /// Gets the page thumbnail with size less than specified or null if thumbnail is not exists or unsupported by specified decoder.
        /// </summary>
        /// <param name="pageIndex">The index of page.</param>
        /// <param name="size">The size.</param>
        /// <returns>
        /// The thumbnail.
        /// </returns>
        public VintasoftImage GetThumbnail(int pageIndex, Size size)
        {
            return GetThumbnail(pageIndex, size, null);
        }

        /// <summary>
        /// Gets the page thumbnail with size less than specified or null if thumbnail is not exists or unsupported by specified decoder.
        /// </summary>
        /// <param name="thumbnailLoadingProgress">The page loading progress.</param>
        /// <param name="pageIndex">The index of page.</param>
        /// <param name="size">The size.</param>
        /// <returns>
        /// The thumbnail.
        /// </returns>
        public VintasoftImage GetThumbnail(int pageIndex, Size size, EventHandler<ProgressEventArgs> thumbnailLoadingProgress)
        {
            // Decoding settings are null and rendering settings are empty, so the virtual overload
            // must handle both.
            return GetThumbnail(pageIndex, size, null, RenderingSettings.Empty, thumbnailLoadingProgress);
        }

        /// <summary>
        /// Gets the page thumbnail with size less than specified or null if thumbnail is not exists or unsupported by specified decoder.
        /// </summary>
        /// <param name="pageIndex">The index of page.</param>
        /// <param name="size">The size.</param>
        /// <param name="decodingSettings">The image decoding settings.</param>
        /// <param name="renderingSettings">The rendering settings.</param>
        /// <param name="thumbnailLoadingProgress">The page loading progress.</param>
        /// <returns>
        /// The thumbnail.
        /// </returns>
        public virtual VintasoftImage GetThumbnail(int pageIndex, Size size,
            DecodingSettings decodingSettings, RenderingSettings renderingSettings, EventHandler<ProgressEventArgs> thumbnailLoadingProgress)
        {
            // The page index is validated before decoding, so a bad index or a disposed decoder
            // fails here rather than inside GetImage.
            CheckPageIndexValue(pageIndex);

            // The thumbnail is declared outside the using block so it survives disposal of the
            // page image it was built from.
            VintasoftBitmap thumbnail = null;
            // get page image
            using (VintasoftImage image = GetImage(pageIndex, decodingSettings, renderingSettings, thumbnailLoadingProgress))
            {
                // A decoder that yields no image for the page produces a null thumbnail instead of
                // an exception.
                if (image == null)
                    return null;

                VintasoftBitmap imageBitmap = image.GetVintasoftBitmap();

                // if the page image is 16-bit grayscale
                if (imageBitmap.PixelFormat == PixelFormat.Gray16)
                {
                    // copy image
                    using (VintasoftImage imageCopy = new VintasoftImage(imageBitmap, false))
                    {
                        // create command that converts image to it 8-bit grayscale pixel representation
                        ChangePixelFormatToGrayscaleCommand changePixelFormatCommand = new ChangePixelFormatToGrayscaleCommand(PixelFormat.Gray8);
                        // convert page image
                        changePixelFormatCommand.ExecuteInPlace(imageCopy);

                        // Take the converted bitmap before imageCopy is disposed at the end of its
                        // using block.
                        imageBitmap = imageCopy.GetVintasoftBitmap();
                        imageCopy.DetachVintasoftBitmap();
                    }
                }

                // create thumbnail
                thumbnail = DecoderFactory.CreateThumbnail(imageBitmap, size);
            }

            // create and return VintasoftImage
            return new VintasoftImage(thumbnail, true);
        }
        #endregion

        /// <summary>
        /// Gets the default image decoding settings.
        /// </summary>
        /// <param name="pageIndex">The index of page.</param>
        /// <returns>
        /// The image decoding settings.
        /// </returns>
        public virtual DecodingSettings GetDefaultDecodingSettings(int pageIndex)
        {
            // The base decoder has no default decoding settings. Callers must accept null unless a
            // derived decoder overrides this.
            return null;
        }

        /// <summary>
        /// Gets raster grid editor or <b>null</b> if decoder does not support editing of raster grid.
        /// </summary>
        public virtual IRasterGridEditor GetRasterGridEditor()
        {
            // Null means raster grid editing is not supported by this decoder.
            return null;
        }

        /// <summary>
        /// Closes decoder and free all associated resources.
        /// </summary>
        public virtual void Close() { }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // The lock makes the check and set of isDisposed in Dispose(bool) atomic, so two
            // threads disposing at once cannot both call Close. SuppressFinalize runs after it, so
            // the finalizer never repeats the work.
            lock (this)
                Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs color correction of specified <see cref="VintasoftImage"/>.
        /// </summary>
        /// <param name="pageIndex">The page index.</param>
        /// <param name="image">The image.</param>
        /// <param name="decodingSettings">The image decoding settings.</param>
        protected virtual void PerformColorCorrection(int pageIndex, VintasoftImage image,
            DecodingSettings decodingSettings)
        {
            // A null image is ignored, so callers may pass the result of a decode that produced
            // nothing.
            if (image == null)
                return;

            // Colour correction only happens when colour management is configured. A null
            // decodingSettings skips it entirely.
            if (decodingSettings != null && decodingSettings.ColorManagement != null)
            {
                // The same format is used as both source and destination, so the transform changes
                // colours but keeps the image's colour space format.
                ColorSpaceFormat colorSpaceFormat = image.ColorSpaceFormat;

                // get ICC Profile metadata
                IccProfileMetadata iccProfileMetadata = GetPageMetadata(pageIndex).FindChildNode<IccProfileMetadata>();

                // create color transform for the image with specified color spaces
                ColorTransform colorTransform = decodingSettings.ColorManagement.GetColorTransformUsingEmbeddedProfileMetadata(colorSpaceFormat,
                    colorSpaceFormat, iccProfileMetadata);

                // When no transform is available, the image is left unchanged.
                if (colorTransform != null)
                {
                    ColorTransformCommand iccProfileCorrectionCommand = new ColorTransformCommand(colorTransform);
                    // The transform modifies the caller's image in place; no new image is
                    // returned.
                    iccProfileCorrectionCommand.ExecuteInPlace(image);
                }
            }
        }

        /// <summary>
        /// Gets the page metadata.
        /// </summary>
        /// <param name="pageIndex">The index of page.</param>
        /// <returns>The metadata of the page.</returns>
        public abstract Vintasoft.Imaging.Metadata.PageMetadata GetPageMetadata(int pageIndex);

        /// <summary>
        /// Determines whether specified stream has image format that supported by current image decoder.
        /// </summary>
        /// <param name="stream">Stream that contains image.</param>
        /// <returns>
        /// True - specified stream has image format that supported by current image decoder;
        /// otherwise, false.
        /// </returns>
        public abstract bool IsValidFormat(Stream stream);


        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="Vintasoft.Imaging.Codecs.Decoders.DecoderBase" />
        /// and optionally releases the managed resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // This guard makes disposal idempotent. The flag is set before Close runs, so if Close
            // throws, the object still counts as disposed and a later Dispose will not call Close
            // again.
            if (!isDisposed)
            {
                isDisposed = true;

                // On the finalizer path (disposing is false), Close is skipped, because other
                // managed objects may already have been finalized by then.
                if (disposing)
                {
                    // close decoder and free all associated resources
                    Close();
                }

            }
        }

        /// <summary>
        /// Gets a friendly name of decoder.
        /// </summary>
        public abstract string Name
        {
            get;
        }

        /// <summary>
        /// Checks the page index value.
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <exception cref="System.ObjectDisposedException">Object is disposed.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">pageIndex &lt; 0 || pageIndex &gt;= PageCount</exception>
        protected void CheckPageIndexValue(int pageIndex)
        {
            // The disposed check comes before the range check, so a disposed decoder always
            // reports ObjectDisposedException, even for an out-of-range index.
            if (IsDisposed)
                throw new ObjectDisposedException(string.Format(StringTable.mdy(), this.Name));

            // The valid range is 0 to PageCount - 1. With the default PageCount of 1, only index 0
            // passes. A PageCount of 0 rejects every index.
            if (pageIndex < 0 || pageIndex >= PageCount)
                throw new ArgumentOutOfRangeException(StringTable.lnm());
        }

        /// <summary>
        /// Checks the rendering settings.
        /// </summary>
        /// <param name="renderingSettings">The rendering settings.</param>
        /// <exception cref="System.ArgumentNullException">renderingSettings == null</exception>
        protected void CheckRenderingSettingsValue(RenderingSettings renderingSettings)
        {
            // Only null is rejected. RenderingSettings.Empty, which the convenience overloads
            // pass, is accepted.
            if (renderingSettings == null)
                throw new ArgumentNullException(StringTable.lpb());
        }

        /// <summary>
        /// Returns the number of bits per pixel from specified <see cref="System.Drawing.Imaging.PixelFormat"/>.
        /// </summary>
        /// <param name="pixelFormat">The pixel format.</param>
        /// <returns>
        ///   The number of bits per pixel.
        /// </returns>
        /// <exception cref="System.NotImplementedException">
        /// The pixel format is not supported.
        /// </exception>
        internal static int GetBitsPerPixel(System.Drawing.Imaging.PixelFormat pixelFormat)
        {
            // Each result is the storage size of one pixel, not the number of meaningful bits. For
            // example, Format32bppRgb returns 32 although one byte of each pixel is unused, and
            // Format16bppRgb555 returns 16 for 15 colour bits.
            switch (pixelFormat)
            {
                case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
                    return 1;

                case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
                    return 4;

                case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                    return 8;

                case System.Drawing.Imaging.PixelFormat.Format16bppRgb555:
                case System.Drawing.Imaging.PixelFormat.Format16bppRgb565:
                case System.Drawing.Imaging.PixelFormat.Format16bppArgb1555:
                case System.Drawing.Imaging.PixelFormat.Format16bppGrayScale:
                    return 16;

                case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                    return 24;

                case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
                case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
                case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                    return 32;

                case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
                    return 48;

                case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
                    return 64;

                // Any format not listed above throws, so callers must map only the formats handled
                // here.
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
