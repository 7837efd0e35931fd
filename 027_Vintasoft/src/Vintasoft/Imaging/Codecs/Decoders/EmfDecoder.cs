using System;
using System.Drawing;
using System.IO;

using Vintasoft.Imaging.Metadata;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// Provides methods that allows to load an image from EMF document.
    /// </summary>
    public sealed class EmfDecoder : DecoderBase
    {

        #region Fields

        /// <summary>
        /// The decoder keeps the caller's stream and does not parse it. Every call decodes it again
        /// through System.Drawing.
        /// </summary>
        Stream emfStream;

        /// <summary>
        /// Holds a page index that only the internal accessors below read and write.
        /// </summary>
        int renderedPageIndex;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EmfDecoder"/> class.
        /// </summary>
        public EmfDecoder()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmfDecoder"/> class.
        /// </summary>
        /// <param name="stream">Stream from what source be read.</param>
        public EmfDecoder(Stream stream)
            : base(stream)
        {
            this.emfStream = stream;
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
                return global::ColorConversion.EmfCodec.EmfCodecName;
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
            // Fewer than five bytes left counts as invalid, because the check uses >= rather than
            // >.
            if (stream.Position + 4 >= stream.Length)
                return valid;
            long pos = stream.Position;
            byte[] headerBuffer = new byte[4];
            stream.Read(headerBuffer, 0, 4);
            // Only the first four bytes are compared. The stream position is restored afterwards,
            // so probing does not consume input.
            if (headerBuffer[0] == 0x01 && headerBuffer[1] == 0x00 && headerBuffer[2] == 0x00 && headerBuffer[3] == 0x00)
                valid = true;
            stream.Position = pos;
            return valid;
        }

        public override ImageInfo GetImageInfo(int pageIndex, RenderingSettings renderingSettings,
            DecodingSettings decodingSettings)
        {
            // Bitmap reads from the current position and moves it. Saving and restoring the
            // position keeps later reads starting from the same place.
            long pos = this.emfStream.Position;

            ImageInfo imageInfo;
            // The metafile is rendered through GDI+ just to obtain its size, format and
            // resolution, and the Bitmap is disposed right away.
            using (Bitmap bmp = new Bitmap(this.emfStream))
            {
                imageInfo = new ImageInfo(bmp.Width, bmp.Height,
                    VintasoftImage.ConvertPixelFormat(bmp.PixelFormat),  new Palette(bmp.Palette),
                    new Resolution(bmp.HorizontalResolution, bmp.VerticalResolution));
            }
            this.emfStream.Position = pos;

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
            // The lock serialises access to the shared stream, because each decode moves its
            // position.
            lock (this.emfStream)
            {
                long pos = this.emfStream.Position;
                // The Bitmap is not disposed here; it is handed to the VintasoftImage created
                // below.
                img = new Bitmap(this.emfStream);
                GC.Collect();
                this.emfStream.Position = pos;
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

            // Metadata is built from a fresh GetImageInfo, so the stream is decoded once more on
            // every call.
            ImageInfo imageInfo = GetImageInfo(pageIndex);

            return new EmfMetadata(imageInfo);
        }
        #endregion


    }
}
