using System;
using System.Drawing;
using System.IO;

using Vintasoft.Imaging.Metadata;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// Provides methods that allows to load an image from WMF document.
    /// </summary>
    public sealed class WmfDecoder : DecoderBase
    {

        #region Fields

        /// <summary>
        /// This field is internal and holds the caller's stream, which every call decodes again
        /// through System.Drawing.
        /// </summary>
        internal Stream sourceStream;

        /// <summary>
        /// Holds a page index that only the internal accessors below read and write.
        /// </summary>
        int renderedPageIndex;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WmfDecoder"/> class.
        /// </summary>
        public WmfDecoder()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WmfDecoder"/> class.
        /// </summary>
        /// <param name="stream">Stream from what source be read.</param>
        public WmfDecoder(Stream stream)
            : base(stream)
        {
            this.sourceStream = stream;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets name of codec.
        /// </summary>
        public override string Name
        {
            get
            {
                return global::ColorConversion.WmfCodec.WmfCodecName;
            }
        }

        #endregion



        #region Methods

        internal int GetRenderedPageIndex()
        {
            return renderedPageIndex;
        }

        internal void SetRenderedPageIndex(int value)
        {
            renderedPageIndex = value;
        }

        /// <summary>
        /// Determines whether the image has valid format.
        /// </summary>
        /// <param name="stream">Stream from what source be read.</param>
        /// <returns>
        /// <b>True</b> - image has valid format;<br />
        /// <b>False</b> - image does NOT has valid format.
        /// </returns>
        public override bool IsValidFormat(Stream stream)
        {
            bool valid = false;
            if (stream == null || !stream.CanRead)
                return valid;
            // A stream with four or fewer bytes left is rejected before any bytes are read.
            if (stream.Position + 4 >= stream.Length)
                return valid;
            long pos = stream.Position;

            byte[] headerBuffer = new byte[4];
            stream.Read(headerBuffer, 0, 4);
            // The stream position is restored after reading the four header bytes, whether or not
            // they match.
            if (headerBuffer[0] == 0x01 && headerBuffer[1] == 0x00 && headerBuffer[2] == 0x09 && headerBuffer[3] == 0x00)
                valid = true;
            stream.Position = pos;
            return valid;
        }

        public override ImageInfo GetImageInfo(int pageIndex, RenderingSettings renderingSettings,
            DecodingSettings decodingSettings)
        {
            // The position is saved because constructing a Bitmap advances the shared stream.
            long pos = this.sourceStream.Position;

            ImageInfo imageInfo;
            // GDI+ decodes the metafile only to obtain its dimensions, pixel format, palette and
            // resolution.
            using (Bitmap bmp = new Bitmap(this.sourceStream))
            {
                imageInfo = new ImageInfo(bmp.Width, bmp.Height,
                    VintasoftImage.ConvertPixelFormat(bmp.PixelFormat),  new Palette(bmp.Palette),
                    new Resolution(bmp.HorizontalResolution, bmp.VerticalResolution));
            }
            this.sourceStream.Position = pos;

            return imageInfo;
        }

        /// <summary>
        /// Gets image with specified page index.
        /// </summary>
        /// <param name="pageIndex">Index of image page.</param>
        /// <param name="decodingSettings">Image loading settings.</param>
        /// <param name="renderingSettings">Image rendering settings.</param>
        /// <param name="progressDelegate">Delegate that should be called during image loading.</param>
        /// <returns>Image that was loaded from file.</returns>
        public override VintasoftImage GetImage(int pageIndex, DecodingSettings decodingSettings,
            RenderingSettings renderingSettings, EventHandler<ProgressEventArgs> progressDelegate)
        {
            Image img = null;
            // Locking on the stream keeps two GetImage calls from moving its position at the same
            // time. GetImageInfo takes no such lock.
            lock (this.sourceStream)
            {
                long pos = this.sourceStream.Position;
                // Ownership of the Bitmap passes to the VintasoftImage below, so it is not
                // disposed here.
                img = new Bitmap(this.sourceStream);
                GC.Collect();
                this.sourceStream.Position = pos;
            }
            VintasoftImage image = new VintasoftImage(img);

            PerformColorCorrection(pageIndex, image, decodingSettings);
            
            return image;
        }

        /// <summary>
        /// Returns the metadata of specified image page.
        /// </summary>
        /// <param name="pageIndex">The page index.</param>
        /// <returns>Metadata of specified image page.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><i>pageIndex</i> is less than ZERO.<br/>- or -<br/>
        /// <i>pageIndex</i> is grater or equal than <see cref="DecoderBase.PageCount"/>.</exception>
        /// <exception cref="DecoderException">Error on reading metadata.</exception>
        public override PageMetadata GetPageMetadata(int pageIndex)
        {
            CheckPageIndexValue(pageIndex);

            // Each metadata request decodes the metafile again through GetImageInfo.
            ImageInfo imageInfo = GetImageInfo(pageIndex);

            return new WmfMetadata(imageInfo);
        }
        #endregion


    }
}
