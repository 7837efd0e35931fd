using System.Drawing;
using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Utils;

namespace ColorConversion
{
    /// <summary>
    /// Represents a TIFF image page, whose image data can be decoded by a JPEG decoder.
    /// </summary>
    internal abstract partial class TiffPageSourceBase : TiffImageBase
    {
        #region Fields

        JpegDecoder _jpegDecoder = null;
        Stream _jpegStream = null;

        /// <summary>
        /// The jpeg decoder lock object.
        /// </summary>
        object _jpegDecoderLock = new object();

        private const int _jpegBlockColorDecodingBufferSize = 512;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffPageSourceBase"/> class.
        /// </summary>
        /// <param name="tags">Basic TIFF tags.</param>
        /// <param name="source">Image source.</param>
        internal TiffPageSourceBase(TiffTagCollection tags, ImageFileSource source)
            : base(tags, source)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffPageSourceBase"/> class.
        /// </summary>
        /// <param name="image">Image to encode.</param>
        /// <param name="settings">Encoder settings to use.</param>
        /// <param name="progressController">The progress controller.</param>
        internal TiffPageSourceBase(VintasoftImage image, TiffEncoderSettings settings, IProgressController progressController)
            : base(image, settings, progressController)
        {

        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets the stream with JPEG data.
        /// </summary>
        /// <param name="stream">The stream with JPEG data.</param>
        /// <returns>True - stream is received.</returns>
        internal abstract bool TryGetJpegStream(out Stream stream);

        /// <summary>
        /// Determines whether the decoder is available.
        /// </summary>
        /// <returns>True - decoder is available.</returns>
        internal abstract bool IsDecoderAvailable();

        /// <summary>
        /// Determines whether the image region, specified by the page index, can be read.
        /// </summary>
        /// <param name="regionIndex">An image region index.</param>
        /// <returns>If true, the image region can be read.</returns>
        internal override bool CanReadRegion(int regionIndex)
        {
            // When a decoder is available, readability depends only on the first sub-file
            // directory's region 0, whatever regionIndex is passed.
            return IsDecoderAvailable() && GetFirstSubFileDirectory().CanReadImageRegion(0);
        }

        /// <summary>
        /// Gets the rectangles of image regions.
        /// </summary>
        internal override Rectangle[] GetImageRects()
        {
            if (IsDecoderAvailable())
            {
                // With a decoder the grid comes from the first sub-file directory; otherwise each
                // strip becomes one full-width row.
                return GetFirstSubFileDirectory().GetImageRectGrid(0);
            }
            else
            {
                // The strip rectangles are built once and cached; if there is no strip grid, the
                // cache stays null and null is returned.
                if (_regionRectangles == null)
                {
                    TiffTileInfo[] stripChunks = GetStripChunkGrid();
                    if (stripChunks != null)
                    {
                        Rectangle[] rectangles = new Rectangle[stripChunks.Length];
                        for (int i = 0; i < rectangles.Length; i++)
                            rectangles[i] = new Rectangle(0, stripChunks[i].TopY, Width, stripChunks[i].Height);
                        _regionRectangles = rectangles;
                    }
                }
                return _regionRectangles;
            }
        }

        /// <summary>
        /// Gets the scales of image regions.
        /// </summary>
        internal override int[] GetRegionRectangleScales()
        {
            // Without a decoder only one scale, 1, is available.
            if (IsDecoderAvailable())
                return GetFirstSubFileDirectory().GetImageRectScales(0);
            else
                return new int[] { 1 };
        }

        /// <summary>
        /// Releases the resources.
        /// </summary>
        /// <param name="isCanceled">If true, processing ends with canceling.</param>
        internal override void ReleaseResources(bool isCanceled)
        {
            // The decoder and its stream are released under the lock, so other users of the lock
            // never see a disposed decoder that has not yet been set to null.
            if (IsDecoderAvailable())
            {
                lock (_jpegDecoderLock)
                {
                    if (_jpegDecoder != null)
                    {
                        _jpegDecoder.Dispose();
                        _jpegDecoder = null;
                    }
                    if (_jpegStream != null)
                    {
                        _jpegStream.Dispose();
                        _jpegStream = null;
                    }
                }
            }
            // The base resources are always released, even when no decoder is available.
            base.ReleaseResources(isCanceled);
        }

        #endregion
    }
}
