using System;
using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles.JpegLs;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// Provides methods that allows to load an image from a JPEG-LS file.
    /// </summary>
    public sealed class JpegLsDecoder : DecoderBase
    {

        #region Fields

        /// <summary>
        /// The parsed JPEG-LS file; created by the stream constructor.
        /// </summary>
        JpegLsFile file;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegLsDecoder"/> class.
        /// </summary>
        public JpegLsDecoder()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegLsDecoder"/> class.
        /// </summary>
        /// <param name="stream">Stream from what source be read.</param>
        public JpegLsDecoder(Stream stream)
            : base(stream)
        {
            file = new JpegLsFile(stream);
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
                // the codec gives no name (JpegLsCodec passes string.Empty)
                return string.Empty;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Determines whether the stream begins with SOI followed by the JPEG-LS frame header marker (SOF55).
        /// </summary>
        public override bool IsValidFormat(Stream stream)
        {
            if (stream == null || !stream.CanRead || stream.Length - stream.Position < 4)
                return false;
            long position = stream.Position;
            byte[] format = new byte[4];
            stream.Read(format, 0, format.Length);
            stream.Position = position;
            return format[0] == 0xff && format[1] == 0xd8 && format[2] == 0xff && format[3] == 0xf7;
        }

        /// <summary>
        /// Returns the information about the only page of the JPEG-LS file.
        /// </summary>
        public override ImageInfo GetImageInfo(int pageIndex, RenderingSettings renderingSettings,
            DecodingSettings decodingSettings)
        {
            CheckPageIndexValue(pageIndex);
            CheckRenderingSettingsValue(renderingSettings);
            return new ImageInfo(file.Width, file.Height, file.PixelFormat, new Palette(), Resolution.Empty);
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
                lock (file)
                {
                    image = file.GetImage(progressDelegate == null ? null : new SimpleProgressController(progressDelegate));
                    if (image != null)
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
            return new PageMetadata(Name);
        }

        #endregion

    }
}
