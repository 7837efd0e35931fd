using System;
using System.IO;
using System.Threading;

using Vintasoft.Imaging.Codecs.Jbig2;

namespace Vintasoft.Imaging.Codecs
{
    /// <summary>
    /// Decodes JBIG2 (*.jb2) images.
    /// </summary>
    public class Jbig2Decoder : DecoderBase
    {
        #region Fields

        /// <summary>
        /// Image in JBIG2 format.
        /// </summary>
        Jbig2File _image = null;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2Decoder"/> class.
        /// </summary>
        public Jbig2Decoder()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2Decoder"/> class.
        /// </summary>
        /// <param name="stream">JBIG2 file stream.</param>
        public Jbig2Decoder(Stream stream)
            : base(stream)
        {
            if (stream == null)
                _image = new Jbig2File();
            else
                _image = JbigFileUtils.GetJbig2FileFromStream(stream);
        }

        #endregion



        #region Properties

        public override string Name
        {
            get
            {
                return ResourceMessage.Jbig2Decoder_Name;
            }
        }
        public override bool CanScale
        {
            get
            {
                // image scaling is not supported
                return false;
            }
        }
        public override int PageCount
        {
            get
            {
                return this._image.Pages.Count;
            }
        }

        #endregion



        #region Methods

        public override bool IsValidFormat(System.IO.Stream stream)
        {
            bool result = false;
            if (stream == null)
                return result;
            if (!stream.CanRead)
                return result;
            // Streams of 8 bytes or fewer are rejected without reading, since the header check
            // needs more than the 8 bytes read.
            if (stream.Length > 8)
            {
                // save position
                long dp = stream.Position;

                // set stream position to begin
                stream.Position = 0;

                // read file header
                byte[] header = new byte[8];
                // The return value is not checked; the header check runs on whatever bytes were
                // filled.
                stream.Read(header, 0, header.Length);

                // check the header
                result = Jbig2FileHeader.CheckFileHeader(header);

                // The caller's position is restored so format probing has no side effect on the
                // stream.
                stream.Position = dp;
            }
            return result;
        }
        public override ImageInfo GetImageInfo(int pageIndex, RenderingSettings renderingSettings)
        {
            CheckPageIndexValue(pageIndex);
            CheckRenderingSettingsValue(renderingSettings);

            // An empty page list is reported as an empty file rather than as an out-of-range page
            // index.
            if (_image.Pages.Count == 0)
                throw new Jbig2DecoderException(Jbig2DecoderExceptionState.FileIsEmpty);

            // get information about *.jb2 image file
            Jbig2Page pageInfo;
            ImageInfo result;
            try
            {
                // Pages share one parser and stream, so all access to a file is serialized on the
                // file object.
                Monitor.Enter(_image);
                pageInfo = _image.Pages[pageIndex];
                PageInformationSegment pageInfoSegment = pageInfo.PageInformationSegment;
                result = new ImageInfo(pageInfoSegment.GetWidth(),
                    pageInfoSegment.GetHeight(), 1, pageInfo.Palette,
                    pageInfoSegment.GetResolution());
            }
            finally
            {
                Monitor.Exit(_image);
            }
            return result;
        }
        public override VintasoftImage GetImage(int pageIndex, RenderingSettings renderingSettings, EventHandler<ProgressEventArgs> imageLoadingProgress)
        {
            CheckPageIndexValue(pageIndex);
            CheckRenderingSettingsValue(renderingSettings);

            if (_image.Pages.Count == 0)
                throw new Jbig2DecoderException(Jbig2DecoderExceptionState.FileIsEmpty);

            VintasoftImage result;
            try
            {
                Monitor.Enter(_image);
                try
                {
                    // Page decoding runs under the lock because it moves the shared parser through
                    // the file's segments.
                    result = _image.Pages[pageIndex].GetImage(imageLoadingProgress);
                }
                finally
                {
                    Monitor.Exit(_image);
                }
            }
            catch (NotSupportedException ex)
            {
                // Unsupported features are rewrapped so callers only need to catch the decoder's
                // own exception type.
                throw new Jbig2DecoderException(ex.Message, ex);
            }
            return result;
        }

        /// <summary>
        /// Reads an image from a stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        /// <returns>
        /// An <see cref="VintasoftImage"/> class that corresponds to the image that has been read from the stream.
        /// </returns>
        public VintasoftImage GetImage(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(ResourceMessage.StreamIsNull);
            try
            {
                Monitor.Enter(_image);
                try
                {
                    // The stream is attached to the already parsed file, so segments from earlier
                    // calls can be reused; page 0 is then decoded through the base class.
                    _image.SetParsingStateBetweenGetImageCalls(stream);
                }
                finally
                {
                    Monitor.Exit(_image);
                }
            }
            catch (NotSupportedException ex)
            {
                throw new Jbig2DecoderException(ex.Message, ex);
            }
            return base.GetImage(0);
        }

        public override void Close()
        {
            if (_image != null)
            {
                // Separate-call mode is switched off before disposal so no parsing state outlives
                // the file.
                if (JbigFileUtils.IsSeparateGetImageCallsEnabled(_image))
                {
                    JbigFileUtils.DisableSeparateGetImageCalls(_image);
                }
                _image.Dispose();
                // Clearing the field makes repeated Close calls, including the one from Dispose,
                // do nothing.
                _image = null;
            }
            base.Close();
        }

        /// <summary>
        /// Releases all resources used by current object.
        /// </summary>
        /// <param name="disposing">
        /// If disposing is true, disposes all managed resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // close the instance of the decoder
            Close();
            base.Dispose(disposing);
        }

        #endregion

    }
}
