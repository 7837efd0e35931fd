/*
 * Writes a VintasoftImage to a stream as BMP through a new BmpFile, or, for an image loaded by a
 * BmpDecoder, has that decoder's BmpFile save its own pending changes. Settings are given at
 * construction and can never become null, because both the constructor and the setter reject null.
 * Annotations are not supported: the format always reads as None, and setting it throws. The two
 * saving methods are protected overrides, so EncoderBase decides when each one runs.
 */
using System;
using System.ComponentModel;
using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Bmp;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Provides methods that allows to save an VintasoftImage as BMP document.
    /// </summary>
    public sealed class BmpEncoder : EncoderBase
    {

        #region Fields

        /// <summary>
        /// Encoding options passed to every BmpFile created in SaveImageWithMetadataToStream; kept
        /// non-null by the constructor and the Settings setter.
        /// </summary>
        BmpEncoderSettings settings;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BmpEncoder"/> class.
        /// </summary>
        public BmpEncoder()
            : this(new BmpEncoderSettings())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BmpEncoder"/> class.
        /// </summary>
        /// <param name="settings">The BMP encoder settings.</param>
        public BmpEncoder(BmpEncoderSettings settings)
        {
            // Checked here as well as in the setter so that this exception carries the parameter
            // name, which the setter's exception does not.
            if (settings == null)
                throw new ArgumentNullException(global::ColorConversion.StringTable.GetSettingsParameterName());

            Settings = settings;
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
                return global::ColorConversion.BmpCodec.BmpCodecName;
            }
        }

        /// <summary>
        /// Gets or sets settings of encoder.
        /// </summary>
        public BmpEncoderSettings Settings
        {
            get
            {
                return settings;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                settings = value;
            }
        }

        public override AnnotationsFormat SupportedAnnotationsFormat
        {
            get
            {
                return AnnotationsFormat.None;
            }
        }

        public override AnnotationsFormat AnnotationsFormat
        {
            get
            {
                return AnnotationsFormat.None;
            }
            set
            {
                // Every assignment fails, even AnnotationsFormat.None, so callers must not set
                // this property on a BMP encoder.
                throw new EncoderException(global::ColorConversion.StringTable.GetAnnotationsFormatNotSupportedMessage());
            }
        }

        #endregion

        #region Methods


        protected override void SaveMetadataChanges(VintasoftImage image, MetadataNode metadataTree, IProgressController progressController)
        {
            // Only an image decoded by a BmpDecoder has a BmpFile to write back to; any other
            // decoder, or a null one, ends in a BmpDecoderException.
            BmpDecoder imageDecoder = image.SourceInfo.Decoder as BmpDecoder;
            if (imageDecoder == null)
                throw new BmpDecoderException(new InvalidOperationException(global::ColorConversion.StringTable.GetImageNotLoadedFromBmpMessage()));
            BmpFile bmpFile = imageDecoder.GetBmpFile();

            // The metadata tree and progress controller are not passed on; the BmpFile writes its
            // pending changes by itself.
            bmpFile.SaveChanges();
        }

        protected override void SaveImageWithMetadataToStream(VintasoftImage image, MetadataNode metadataTree,
            Stream stream, IProgressController progressController)
        {
            LicenseManager.Validate(GetType());

            bool saveInNonexistentStream = false;
            // When the target stream is the image's own source, the image has changes and its
            // pixels are not in memory, a clone is encoded instead, so the encoder works on a
            // separate copy while SetLength(0) below empties that stream.
            if (image.SourceInfo.Stream == stream && image.IsChanged && !image.HasBitmapData)
            {
                image = (VintasoftImage)image.Clone();
                saveInNonexistentStream = true;
            }

            try
            {
                // Emptying the stream first means a shorter BMP leaves none of the old bytes at
                // its end.
                stream.SetLength(0);
                using (BmpFile bmpFile = new BmpFile(image, this.Settings))
                {
                    bmpFile.Save(stream, progressController);
                }
            }
            finally
            {
                // Only the clone made above is disposed; the caller's image is left open.
                if (saveInNonexistentStream)
                    image.Dispose();
            }
        }

        #endregion
    }
}
