/*
 * Saves a VintasoftImage as PNG. It builds a PngFile from the image with the current settings,
 * copies the metadata tree into it and writes it to the stream. For an image loaded through a
 * PngDecoder, it instead lets that decoder's PngFile save its pending changes. Settings start as
 * PngEncoderSettings.Fast, the setter rejects null, and only binary annotations are listed as
 * supported.
 */
using System;
using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles.Png;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Provides methods that allows to save an VintasoftImage as PNG document.
    /// </summary>
    public sealed class PngEncoder : EncoderBase
    {
        #region Fields

        /// <summary>
        /// AnnotationsFormat writes into whatever object this field holds, not into a copy.
        /// </summary>
        PngEncoderSettings settings = PngEncoderSettings.Fast;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PngEncoder"/> class.
        /// </summary>
        public PngEncoder()
        {
        }

        #endregion



        #region Properies

        /// <summary>
        /// Gets name of codec.
        /// </summary>
        public override string Name
        {
            get
            {
                return global::ColorConversion.PngCodec.PngCodecName;
            }
        }

        /// <summary>
        /// Gets or sets settings of encoder.
        /// </summary>
        public PngEncoderSettings Settings
        {
            get
            {
                return settings;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(global::ColorConversion.StringTable.GetEncoderSettingsParameterName());
                settings = value;
            }
        }

        public override AnnotationsFormat SupportedAnnotationsFormat
        {
            get
            {
                return AnnotationsFormat.VintasoftBinary;
            }
        }

        public override AnnotationsFormat AnnotationsFormat
        {
            get
            {
                return Settings.AnnotationsFormat;
            }
            set
            {
                // The value changes the settings object itself, so any other holder of the same
                // settings object sees it too.
                this.Settings.AnnotationsFormat = value;
            }
        }

        #endregion



        #region Methods

        protected override PageMetadata CreatePageVirtualMetadata()
        {
            return new PngPageVirtualMetadata();
        }

        protected override void SaveMetadataChanges(VintasoftImage image, MetadataNode metadataTree, IProgressController progressController)
        {
            // Only an image decoded by a PngDecoder has a PngFile to save back into; any other
            // decoder, or a null one, ends in an EncoderException.
            PngDecoder imageDecoder = image.SourceInfo.Decoder as PngDecoder;

            if (imageDecoder == null)
                throw new EncoderException(global::ColorConversion.StringTable.GetImageNotLoadedFromPngMessage());
            imageDecoder.GetPngFile().SaveChanges(progressController);
        }

        protected override void SaveImageWithMetadataToStream(VintasoftImage image, MetadataNode metadataTree, Stream stream,
            IProgressController progressController)
        {
            // The cast requires the tree to be a PngPageVirtualMetadata; any other node type
            // throws InvalidCastException, while a null tree passes the cast.
            PngPageVirtualMetadata virtualMetadata = (PngPageVirtualMetadata)metadataTree;
            bool saveInTemporaryImage = false;
            // A clone is encoded when writing back into the image's own source stream with
            // unloaded changes, so emptying that stream does not cut off the pixels still to be
            // read.
            if (image.SourceInfo.Stream == stream && image.IsChanged && !image.HasBitmapData)
            {
                image = (VintasoftImage)image.Clone();
                saveInTemporaryImage = true;
            }

            try
            {
                IProgressController initiatedProgressController = null;
                if (progressController != null)
                {
                    // A single child controller, built for this encoder, serves both PngFile
                    // construction and Save.
                    initiatedProgressController = ProgressControllerStepsConverter.CreateProgressController(progressController, this);
                    progressController.Start(2);
                    // A false result from NextStage ends the save before anything is encoded or
                    // written, and Finish is not called.
                    if (!progressController.NextStage(image, 1.9, true))
                        return;
                }
                using (PngFile pngFile = new PngFile(image, this.settings, initiatedProgressController))
                {
                    MetadataTreeHelper.CopyTree(metadataTree, new PngPageMetadata(pngFile.Page));
                    if (progressController != null)
                    {
                        // 1.0/5.0/2.0 is 0.1, so the two stage weights 1.9 and 0.1 add up to 2,
                        // matching Start(2); a false result here returns after encoding but before
                        // the stream is emptied.
                        if (!progressController.NextStage(image, 1.0 / 5.0 / 2.0, true))
                            return;
                    }
                    // The stream is emptied only once encoding and metadata copying have
                    // succeeded, so a shorter PNG leaves none of the old bytes behind.
                    stream.SetLength(0);
                    pngFile.Save(stream, initiatedProgressController);
                }
                if (progressController != null)
                    progressController.Finish(image);
            }
            finally
            {
                // Only the clone made above is disposed; the caller's image is left open.
                if (saveInTemporaryImage)
                    image.Dispose();
            }
        }
        #endregion
    }
}
