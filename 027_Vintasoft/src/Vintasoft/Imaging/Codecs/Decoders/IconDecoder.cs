using System;
using System.Drawing;
using System.IO;

using Vintasoft.Imaging.Codecs.ImageFiles.Ico;
using Vintasoft.Imaging.Metadata;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// Provides methods that allows to load an image from ICO document.
    /// </summary>
    public sealed class IconDecoder : DecoderBase
    {

        #region Fields

        /// <summary>
        /// Holds the parsed icon file with one entry per page. It is null after Close, and
        /// PageCount then throws InvalidOperationException.
        /// </summary>
        IconFile icon;

        /// <summary>
        /// Holds a page index that only the internal accessors below read and write.
        /// </summary>
        int renderedPageIndex;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IconDecoder"/> class.
        /// </summary>
        public IconDecoder()
            : base()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="IconDecoder"/> class.
        /// </summary>
        /// <param name="stream">Stream from what source be read.</param>
        public IconDecoder(Stream stream)
            : base(stream)
        {
            this.icon = new IconFile(stream);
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
                return global::ColorConversion.IconCodec.IconCodecName;
            }
        }

        /// <summary>
        /// Gets the number of pages.
        /// </summary>
        public override int PageCount
        {
            get
            {
                if (this.icon == null)
                    throw new InvalidOperationException();
                return this.icon.Pages.Count;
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
            // The header is four bytes, and a stream without more than four bytes left is
            // rejected.
            if (stream.Position + 4 >= stream.Length)
                return valid;
            long pos = stream.Position;

            byte[] headerBuffer = new byte[4];
            stream.Read(headerBuffer, 0, 4);
            // The first four bytes must be zero, zero, one or two, then zero. Both 1 and 2 are
            // accepted in the third byte.
            if (headerBuffer[0] == 0 && headerBuffer[1] == 0 &&
                (headerBuffer[2] == 1 || headerBuffer[2] == 2) && headerBuffer[3] == 0)
                valid = true;
            stream.Position = pos;
            return valid;
        }

        public override ImageInfo GetImageInfo(int pageIndex, RenderingSettings renderingSettings,
            DecodingSettings decodingSettings)
        {
            CheckPageIndexValue(pageIndex);
            CheckRenderingSettingsValue(renderingSettings);

            IconPage page;
            lock (this.icon)
            {
                page = this.icon.Pages[pageIndex];
                // Every icon page is reported as 32 bits per pixel with an empty palette,
                // regardless of how the entry is stored.
                return new ImageInfo(page.Width, page.Height,
                    32, new Palette(), page.Resolution);
            }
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
            CheckPageIndexValue(pageIndex);

            // Pages share one file object, so decoding and color correction are done under the
            // lock to keep the file's reads serialised.
            lock (this.icon)
            {
                VintasoftImage image;

                image = this.icon.Pages[pageIndex].GetImage(progressDelegate);

                PerformColorCorrection(pageIndex, image, decodingSettings);

                return image;
            }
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

            // This access is not locked, unlike GetImageInfo and GetImage.
            IconPage page = this.icon.Pages[pageIndex];

            return new IconPageMetadata(page);
        }

        public override void Close()
        {
            if (this.icon != null)
            {
                this.icon.Dispose();
                this.icon = null;
            }
            base.Close();
        }

        #endregion

     
    }
}
