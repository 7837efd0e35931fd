using System;
using System.IO;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Codecs.ImageFiles.Jbig2;
using Vintasoft.Imaging.Codecs.Jbig2;

using App.Resources;

namespace Vintasoft.Imaging.Codecs.Decoders
{
	/// <summary>
	/// Decodes JBIG2 encoded images.
	/// </summary>
	public sealed class Jbig2Decoder : DecoderBase
	{
        #region Fields

        // Jbig2 file
		Jbig2File jbig2File;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2Decoder"/> class.
        /// </summary>
        public Jbig2Decoder()
        {
            this.jbig2File = new Jbig2File();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2Decoder"/> class
        /// with specified stream.
        /// </summary>
        /// <param name="stream">The stream with JBIG2 encoded image.</param>
        public Jbig2Decoder(Stream stream)
            : base(stream)
        {
            // A null stream gives an empty file, so PageCount is 0 and image requests throw.
            if (stream == null)
                this.jbig2File = new Jbig2File();
            else
                this.jbig2File = Jbig2FileExtension.ReadFile(stream);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the decoder name.
        /// </summary>
        /// <returns>
        /// JBIG2 decoder name.
        /// </returns>
        public override string Name
        {
            get
            {
                return StringTable.DecodeString06();
            }
        }


        /// <summary>
        /// Gets the number of images.
        /// </summary>
        /// <returns>
        /// The number of images.
        /// </returns>
        public override int PageCount
        {
            get
            {
                return this.jbig2File.Pages.Count;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Determines whether the specified stream contains an image that can be decoded.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>
        /// <b>True</b> if the specified stream contains an image that can be decoded;
        /// otherwise, <b>false</b>.
        /// </returns>
        /// <exception cref="System.IO.IOException">File read error.</exception>
        public override bool IsValidFormat(Stream stream)
        {
            // create the return value
            bool isValid = false;
            if (stream == null || !stream.CanRead)
                return isValid;

            // Streams of 8 bytes or fewer are rejected. Reading Length and Position requires a
            // seekable stream, otherwise the stream throws.
            if (stream.Length > 8)
            {
                //
                long pos = stream.Position;
                // seek to the beginning of the stream
                stream.Position = 0;
                // read the first 8 bytes
                byte[] data = new byte[8];
                // The caller's position is restored after the signature check, so the check does
                // not consume the stream.
                stream.Read(data, 0, data.Length);
                // find JBIG2 format signature
                isValid = Jbig2FileHeader.MatchesSignature(data);

                // restore the stream position
                stream.Position = pos;
            }

            return isValid;
        }

		/// <summary>
		/// Gets the information about the image which will be decoded.
		/// </summary>
		/// <returns>
		/// <see cref="ImageInfo"/> object which is filled with an information 
		/// about image's settings before decoding.
		/// </returns>
		/// <param name="pageIndex">Index of the page which information will be returned.</param>
		/// <param name="renderingSettings">Rendering settings for image codec.
		/// If <b>null</b> then rendering will be performed with the
		/// setting specified in
		/// <see cref="Vintasoft.Imaging.ImagingGlobalSettings.RenderingSettings"/>.</param>
		/// <param name="decodingSettings">Settings for decoding of image.</param>
		public override ImageInfo GetImageInfo(int pageIndex, RenderingSettings renderingSettings, DecodingSettings decodingSettings)
        {
            // The index is checked before the empty-file check, so an empty file is reported by
            // whichever check fails first.
            CheckPageIndexValue(pageIndex);
            CheckRenderingSettingsValue(renderingSettings);
            // if ImageFileType doesn't contain any pages - ERROR: format error
            if (this.jbig2File.Pages.Count == 0) // there aren't any images
                throw new Jbig2DecoderException(LevelCode.Jbig2FileNotContainsInformation);

            Jbig2Page page;

			PageInformationSegment jpis;

            // Only fetching the page and its information segment is done under the lock. The sizes
            // and resolution are read after it is released.
            lock(this.jbig2File)
            {
                // fill array of source images with Jbig2Image objects
                page = jbig2File.Pages[pageIndex];
                // fill main page with required information
                jpis = page.PageInformationSegment;
            }

            return new ImageInfo(
                jpis.GetWidth(),
                jpis.GetHeight(),
                1,
                page.Palette,
                jpis.GetResolution()
                );
        }


        /// <summary>
        /// Returns single image from stream.
        /// </summary>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="decodingSettings">Settings for decoding of image.</param>
        /// <param name="renderingSettings">Rendering settings for image codec. If it is <b>null</b>
        /// then rendering will be performed with settings specified in
        /// <see cref="ImagingGlobalSettings.RenderingSettings"/>.</param>
        /// <param name="imageLoadingProgress">Occurs when image has been loaded.</param>
        /// <returns>
        /// <see cref="T:Vintasoft.Imaging.VintasoftImage"/> at the specified position.
        /// </returns>
        public override VintasoftImage GetImage(int pageIndex, DecodingSettings decodingSettings, RenderingSettings renderingSettings, EventHandler<ProgressEventArgs> imageLoadingProgress)
        {
            // check the page index
            CheckPageIndexValue(pageIndex);
			
            CheckRenderingSettingsValue(renderingSettings);
            // if ImageFileType doesn't contain any pages - ERROR: format error
            if (jbig2File.Pages.Count == 0) // there aren't any images
                throw new Jbig2DecoderException(LevelCode.Jbig2FileNotContainsInformation);

            // NotSupportedException from page decoding is rethrown as a decoder exception, keeping
            // the original as the inner exception.
            try
            {
                lock (jbig2File)
                {
                    // fill array of source images with Jbig2Image objects
                    return jbig2File.Pages[pageIndex].GetImage(imageLoadingProgress);
                }
            }
            catch (NotSupportedException ex)
            {
                throw new Jbig2DecoderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns the first image according to the specified stream.
        /// </summary>
        /// <param name="stream">Stream to read a source image.</param>
        /// <returns>
        /// <see cref="VintasoftImage"/> object from image.
        /// </returns>
        /// <exception cref="ArgumentNullException"><i>stream</i> is equal to null.</exception>
        public VintasoftImage GetImage(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(StringTable.DecodeString05());

            try
            {
                lock (jbig2File)
                {
                    // Reloading replaces the pages of this decoder, so earlier page indexes refer
                    // to the new stream afterwards.
                    jbig2File.ReloadPages(stream);
                }
            }
            catch (NotSupportedException ex)
            {
                throw new Jbig2DecoderException(ex.Message, ex);
            }

            return GetImage(0);
        }

		/// <summary>
		/// Returns the metadata of the specified page.
		/// </summary>
		/// <param name="pageIndex">Index of the page.</param>
		public override PageMetadata GetPageMetadata(int pageIndex)
		{
			CheckPageIndexValue(pageIndex);

			Jbig2Page jbig2Page = jbig2File.Pages[pageIndex];
			return new Jbig2PageMetadata(jbig2Page);
		}

        /// <summary>
        /// Closes image codec and frees associated resources.
        /// </summary>
        public override void Close()
        {
            // The field is cleared after release, so a second Close skips this block.
            if (jbig2File != null)
            {
                if (Jbig2FileExtension.IsClone(jbig2File))
				{
                    Jbig2FileExtension.ReadFile(jbig2File);
				}
                else
				{
                    jbig2File.Dispose();
                }

                jbig2File = null;
            }

            base.Close();
        }

        #endregion
    }
}
