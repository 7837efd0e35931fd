using System;
using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles.Pcx;
using Vintasoft.Imaging.Metadata;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// Provides methods that allows to load an image from PCX document.
    /// </summary>
    public sealed class PcxDecoder : DecoderBase
    {

        #region Fields

        /// <summary>
        /// The parsed PCX file; created by the stream constructor, null after Close.
        /// </summary>
        PcxFile pcx;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PcxDecoder"/> class.
        /// </summary>
        public PcxDecoder()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PcxDecoder"/> class.
        /// </summary>
        /// <param name="stream">Stream from what source be read.</param>
        public PcxDecoder(Stream stream)
            : base(stream)
        {
            pcx = new PcxFile(stream);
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
                return global::ColorConversion.PcxCodec.PcxCodecName;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Determines whether the image has valid format.
        /// </summary>
        public override bool IsValidFormat(Stream stream)
        {
            return PcxFile.IsValidPcxHeader(stream);
        }

        /// <summary>
        /// Returns the information about the only page of the PCX file.
        /// </summary>
        public override ImageInfo GetImageInfo(int pageIndex, RenderingSettings renderingSettings,
            DecodingSettings decodingSettings)
        {
            CheckPageIndexValue(pageIndex);
            CheckRenderingSettingsValue(renderingSettings);

            PcxPage page = pcx.Page;
            Palette palette = page.Palette;
            if (palette == null)
                palette = new Palette();
            return new ImageInfo(page.Width, page.Height, page.PixelFormat, palette, page.Resolution);
        }

        /// <summary>
        /// Gets image with specified page index.
        /// </summary>
        public override VintasoftImage GetImage(int pageIndex, DecodingSettings decodingSettings,
            RenderingSettings renderingSettings, EventHandler<ProgressEventArgs> progressDelegate)
        {
            CheckPageIndexValue(pageIndex);
            CheckRenderingSettingsValue(renderingSettings);

            try
            {
                VintasoftImage image;
                lock (pcx)
                {
                    image = pcx.Page.GetImage(decodingSettings, progressDelegate);
                    PerformColorCorrection(pageIndex, image, decodingSettings);
                }
                return image;
            }
            catch (Exception e)
            {
                throw new DecoderException(e.Message, e);
            }
        }

        /// <summary>
        /// Returns the metadata of specified image page.
        /// </summary>
        public override PageMetadata GetPageMetadata(int pageIndex)
        {
            CheckPageIndexValue(pageIndex);
            return new PcxMetadata(pcx.Page);
        }

        /// <summary>
        /// Closes the PCX file.
        /// </summary>
        public override void Close()
        {
            if (pcx != null)
            {
                pcx.Dispose();
                pcx = null;
            }
            base.Close();
        }

        /// <summary>
        /// Returns the PCX file, which PcxEncoder saves metadata changes to.
        /// </summary>
        internal PcxFile GetPcxFile()
        {
            return pcx;
        }

        #endregion

    }
}
