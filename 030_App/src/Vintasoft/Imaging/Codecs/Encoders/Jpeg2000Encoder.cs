using System;
using System.IO;

using App;

using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg2000;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Codecs.Jpeg2000;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Utils;


namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// An encoder that saves <see cref="VintasoftImage"/> into a JPEG2000 file.
    /// </summary>
    public sealed class Jpeg2000Encoder : EncoderBase, IJpeg2000Encoder
    {
        #region Constants

        /// <summary>
        /// Smoothing coefficient used for progress calculation.
        /// </summary>
        private const double SMOOTHING_COEFF = 0.9;

        #endregion



        #region Fields

        /// <summary>
        /// The encoder settings.
        /// </summary>
        Jpeg2000EncoderSettings _settings;

        /// <summary>
        /// Estimated number of bits per one pixel in data.
        /// </summary>
        int _bitsPerPixelEstimated;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000Encoder"/> class.
        /// </summary>
        public Jpeg2000Encoder()
        {
            _settings = new Jpeg2000EncoderSettings();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000Encoder"/> class.
        /// </summary>
        /// <param name="encoderSettings">Encoder settings.</param>
        public Jpeg2000Encoder(Jpeg2000EncoderSettings encoderSettings)
        {
            _settings = encoderSettings;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a target format of Jpeg2000 encoder.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.ResourceText04();
            }
        }

        /// <summary>
        /// Gets or sets an encoder settings.
        /// </summary>
        public Jpeg2000EncoderSettings Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(StringTable.ResourceText03());
                _settings = value;
            }
        }

        /// <summary>
        /// Gets a format of the supported vector graphics,
        /// which can be used by encoder for drawing on the encoding image.
        /// </summary>
        public override AnnotationsFormat SupportedAnnotationsFormat
        {
            get
            {
                return AnnotationsFormat.None;
            }
        }

        /// <summary>
        /// Gets or sets a format of the vector graphics,
        /// which encoder uses for drawing on the encoding image.
        /// </summary>
        public override AnnotationsFormat AnnotationsFormat
        {
            get
            {
                return AnnotationsFormat.None;
            }
            set
            {
                throw new EncoderException(StringTable.ResourceText02());
            }
        }

        /// <summary>
        /// Estimated number of bits per one pixel in data.
        /// </summary>
        private int BitsPerPixelEstimated
        {
            get
            {
                return _bitsPerPixelEstimated;
            }
            set
            {
                _bitsPerPixelEstimated = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns an information about the future Jpeg2000 image.
        /// </summary>
        /// <param name="image">An image to encode.</param>
        /// <returns>
        /// The information about the future Jpeg2000 image.
        /// </returns>
        public override ImageInfo GetEncodedImageInfo(VintasoftImage image)
        {
            // get count of bits per pixels
            int bpp = image.BitsPerPixel;

            // get image palette
            Palette palette = image.Palette;

            // Formats the encoder does not write directly are reported with the depth and palette
            // they are widened to, so callers see the image as it will be stored.
            switch (image.PixelFormat)
            {
                // cases for BlackWhite, Indexed1, Indexed4
                case PixelFormat.BlackWhite:
                case PixelFormat.Indexed1:
                case PixelFormat.Indexed4:
                    // Palettes with fewer than 256 entries are copied into a 256-entry palette,
                    // with the unused entries left at zero, to match the 8-bit output.
                    bpp = 8;
                    palette = new Palette(new int[256]);
                    for (int i = 0; i < image.Palette.ColorCount; i++)
                        palette.SetColor(i, image.Palette.GetColor(i));
                    break;

                // cases for Gray16
                case PixelFormat.Gray16:
                    bpp = 8;
                    palette = Palette.CreateGrayscalePalette();
                    break;

                // cases for Bgr555, Bgr565, Bgr32, Bgr48
                case PixelFormat.Bgr555:
                case PixelFormat.Bgr565:
                case PixelFormat.Bgr32:
                case PixelFormat.Bgr48:
                    // Packed, padded and 16-bit-per-channel colour formats are all reported as
                    // 24-bit colour with no palette.
                    bpp = 24;
                    palette = new Palette();
                    break;

                // cases for Bgra64
                case PixelFormat.Bgra64:
                    // 16-bit-per-channel colour with alpha is reported as 32-bit.
                    bpp = 32;
                    palette = new Palette();
                    break;
            }
            return new ImageInfo(
                image.Width,
                image.Height,
                bpp,
                palette,
                image.Resolution);
        }

        // SaveChanges version: image must have the file source.

        /// <summary>
        /// Saves the metadata changes of image.
        /// </summary>
        /// <param name="image">The image which metadata to save.</param>
        /// <param name="metadataTree">The metadata tree used for saving.</param>
        /// <param name="progressController">Object that allows cancel the operation and monitor the cancellation process.</param>
        /// <exception cref="Decoders.Jpeg2000DecoderException">Decoder is not a Jpeg2000 decoder.</exception>
        protected override void SaveMetadataChanges(VintasoftImage image, MetadataNode metadataTree, IProgressController progressController)
        {
            // Saving metadata in place writes through the decoder's own file, so it only works for
            // images that were loaded by the JPEG2000 decoder.
            Jpeg2000Decoder decoder = image.SourceInfo.Decoder as Jpeg2000Decoder;
            if (decoder == null)
                throw new Jpeg2000DecoderException(StringTable.ResourceText01());
            decoder.ImageFile.SaveChanges();
        }

        /// <summary>
        /// Saves the image with specified metadata to specified file using specified progress controller.
        /// </summary>
        /// <param name="image">The image to save.</param>
        /// <param name="metadataTree">The metadata tree used for saving.</param>
        /// <param name="stream">The stream where the image will be saved.</param>
        /// <param name="progressController">Object that allows cancel the operation and monitor the cancellation process.</param>
        protected override void SaveImageWithMetadataToStream(VintasoftImage image, MetadataNode metadataTree, Stream stream, IProgressController progressController)
        {
            EventHandler<ProgressEventArgs> progressHandler = null;
            // if the progress controller is not null
            if (progressController != null)
            {
                // setup progress controller
                progressController.Start(2);
            }

            // Truncating the stream below would destroy the image's own source data before a
            // changed image, with no bitmap in memory, could be read back. A clone is encoded
            // instead and disposed in the finally block.
            bool isImageCopy = false;
            // if im same stream and image was modified and image does not has bitmap data
            if (image.SourceInfo.Stream == stream && image.IsChanged && !image.HasBitmapData)
            {
                // clone it
                image = (VintasoftImage)image.Clone();
                isImageCopy = true;
            }
            try
            {
                // Any earlier content is dropped, so a shorter result leaves no trailing bytes
                // from the old file.
                stream.SetLength(0);

                // if the progress controller is not null
                if (progressController != null)
                {
                    // move progress controller to next stage
                    progressController.NextStage(image, SMOOTHING_COEFF, false);

                    // create progress event handler for the image
                    progressHandler = ProgressControllerStepsConverter.CreateProgressEventHandler(progressController, image);
                }

                // create JPEG2000 file
                using (Jpeg2000File jpeg2000File = new Jpeg2000File(image, _settings, progressHandler))
                {
                    // if the progress controller is not null
                    if (progressController != null)
                    {
                        // A cancel during file construction returns before anything is written,
                        // leaving the stream empty and Finish uncalled.
                        if (progressController.IsCanceled)
                            return;
                        // move progress controller to next stage
                        progressController.NextStage(image, 1.0 - SMOOTHING_COEFF, false);

                        // save JPEG2000 file to stream
                        jpeg2000File.Save(stream, ProgressControllerStepsConverter.CreateProgressController(progressController, this));
                    }
                    else
                    {
                        // save JPEG2000 file to stream
                        jpeg2000File.Save(stream);
                    }
                }

                // if the progress controller is not null
                if (progressController != null)
                    // setup progress controller
                    progressController.Finish(image);
            }
            finally
            {
                if (isImageCopy)
                    image.Dispose();
            }
        }

        #endregion

    }
}
