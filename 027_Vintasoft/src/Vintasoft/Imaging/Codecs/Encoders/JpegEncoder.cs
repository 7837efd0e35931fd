/*
 * Saves a VintasoftImage as JPEG in one of two ways. It can build a new JpegFile from the image,
 * copy the metadata tree into it and write it to the stream. For an image loaded by a JpegDecoder,
 * it can instead save that decoder's JpegFile in place. GetEncodedImageInfo predicts what the
 * written file will hold: 8-bit gray or 24-bit colour for the formats it lists. The settings are
 * cloned at the start of each save, and the annotation format is stored inside them, with XMP and
 * binary annotations listed as supported.
 */
using System;
using System.IO;
using System.Drawing.Imaging;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Provides methods that allows to save an Vintasoft.Imaging.VintasoftImage as JPEG document.
    /// </summary>
    public sealed class JpegEncoder : EncoderBase
    {

        #region Constants

        private const double ENCODING_PROGRESS_PART = 0.9;

        #endregion



        #region Fields

        /// <summary>
        /// Read by AnnotationsFormat and cloned at each save; the Settings setter rejects null.
        /// </summary>
        private JpegEncoderSettings encoderSettings;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegEncoder"/> class. 
        /// </summary>
        public JpegEncoder()
            : this(new JpegEncoderSettings())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegEncoder"/> class. 
        /// </summary>
        /// <param name="encoderSettings">The JPEG encoder settings.</param>
        public JpegEncoder(JpegEncoderSettings encoderSettings)
        {
            this.encoderSettings = encoderSettings;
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
                return global::ColorConversion.StringTable.GetJpegCodecName();
            }
        }

        /// <summary>
        /// Gets or sets settings of encoder.
        /// </summary>
        public JpegEncoderSettings Settings
        {
            get
            {
                return this.encoderSettings;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(global::ColorConversion.StringTable.GetEncoderSettingsParameterName());
                this.encoderSettings = value;
            }
        }

        public override AnnotationsFormat SupportedAnnotationsFormat
        {
            get
            {
                return AnnotationsFormat.VintasoftXmp | AnnotationsFormat.VintasoftBinary;
            }
        }

        public override AnnotationsFormat AnnotationsFormat
        {
            get
            {
                // The annotation format is stored in the settings object, so replacing Settings
                // also replaces the annotation format.
                return encoderSettings.AnnotationsFormat;
            }
            set
            {
                encoderSettings.AnnotationsFormat = value;
            }
        }

        #endregion



        #region Methods

        public override ImageInfo GetEncodedImageInfo(VintasoftImage image)
        {
            // Formats not listed in the switch keep the image's own bit depth and palette; for
            // example, Gray8 stays 8 bits and Bgr24 stays 24.
            int bitsPerPixel = image.BitsPerPixel;

            Palette palette = image.Palette;
            switch (image.PixelFormat)
            {
                // One-bit images and 16-bit gray become 8-bit grayscale: a 100×50 BlackWhite page
                // is reported as 100×50 at 8 bits with a grayscale palette.
                case PixelFormat.Indexed1:
                case PixelFormat.BlackWhite:
                case PixelFormat.Gray16:
                    bitsPerPixel = 8;
                    palette = Palette.CreateGrayscalePalette();
                    break;
                // Paletted, 16-bit, 32-bit and 48/64-bit colour formats are all reported as 24-bit
                // with an empty palette, so any alpha channel does not appear in the result.
                case PixelFormat.Indexed4:
                case PixelFormat.Indexed8:
                case PixelFormat.Bgr555:
                case PixelFormat.Bgr565:
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                case PixelFormat.Bgr48:
                case PixelFormat.Bgra64:
                    bitsPerPixel = 24;
                    palette = new Palette();
                    break;
            }

            return new ImageInfo(image.Width, image.Height, bitsPerPixel,
                palette, image.Resolution);
        }

        protected override PageMetadata CreatePageVirtualMetadata()
        {
            return new JpegVirtualMetadata();
        }

        protected override void SaveMetadataChanges(VintasoftImage image, MetadataNode metadataTree, IProgressController progressController)
        {
            // Only an image decoded by a JpegDecoder can have its changes saved in place; any
            // other decoder, or a null one, ends in an EncoderException.
            JpegDecoder imageDecoder = image.SourceInfo.Decoder as JpegDecoder;
            if (imageDecoder == null)
                throw new EncoderException(global::ColorConversion.StringTable.GetImageNotLoadedFromJpegMessage());
            // The decoder supplies its JpegFile, creating it if needed, and that file writes its
            // own pending changes with the given progress controller.
            JpegFile jpegFile = imageDecoder.GetOrCreateJpegFile();
            JpegPage page = jpegFile.Page;

            jpegFile.SaveChanges(progressController);
        }

        protected override void SaveImageWithMetadataToStream(VintasoftImage image, MetadataNode metadataTree, Stream stream,
            IProgressController progressController)
        {
            bool saveInNonexistentStream = false;
            // When the target stream is the image's own source, the image has changes and its
            // pixels are not in memory, a clone is encoded instead, so the stream can be emptied
            // while the copy is still readable.
            if (image.SourceInfo.Stream == stream && image.IsChanged && !image.HasBitmapData)
            {
                image = (VintasoftImage)image.Clone();
                saveInNonexistentStream = true;
            }
            try
            {
                // Progress runs over two stages with weights 1.8 and 0.2 out of Start(2), so
                // encoding takes 90% of the range and writing 10%.
                if (progressController != null)
                    progressController.Start(2);
                // The JpegFile receives a copy, so changing Settings during a save does not affect
                // that save.
                JpegEncoderSettings localEncoderSettings = (JpegEncoderSettings)this.encoderSettings.Clone();
                if (progressController != null)
                    progressController.NextStage(image, 1.8, false);

                // The child controller reports progress while the JpegFile encodes the image
                // inside its constructor.
                IProgressController initiatedProgressController = (progressController != null)
                    ? ProgressControllerStepsConverter.CreateProgressController(progressController, image)
                    : null;
                using (JpegFile jpegFile =
                    new JpegFile(image, localEncoderSettings, initiatedProgressController))
                {
                    // If the save is cancelled during encoding, the method returns before
                    // SetLength, so the stream keeps its old contents and Finish is not called;
                    // the using block and the finally block still dispose the file and any clone.
                    if (progressController != null && progressController.IsCanceled)
                        return;

                    // The metadata tree is copied into the new file before writing, so metadata
                    // changes end up in the output.
                    MetadataTreeHelper.CopyTree(metadataTree, new JpegMetadata(jpegFile));
                    if (progressController != null)
                        progressController.NextStage(image, 0.2, false);
                    // The stream is emptied only after encoding succeeds, so an exception thrown
                    // while encoding leaves it unchanged.
                    stream.SetLength(0);

                    // A fresh child controller reports progress for the writing stage.
                    if (progressController != null)
                        jpegFile.Save(stream, ProgressControllerStepsConverter.CreateProgressController(progressController, image));
                    else
                        jpegFile.Save(stream);
                }

                // This is reached only when the save was not cancelled.
                if (progressController != null)
                    progressController.Finish(image);
            }
            finally
            {
                // Only the clone made above is disposed; the caller's image is left open.
                if (saveInNonexistentStream)
                    image.Dispose();
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="JpegEncoder"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to releases only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion


    }
}
