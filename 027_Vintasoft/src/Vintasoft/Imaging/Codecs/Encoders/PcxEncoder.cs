namespace Vintasoft.Imaging.Codecs.Encoders
{
    using System;
    using System.IO;

    using Vintasoft.Imaging.Codecs.Decoders;
    using Vintasoft.Imaging.Codecs.ImageFiles.Pcx;
    using Vintasoft.Imaging.Metadata;
    using Vintasoft.Imaging.Utils;

    using ColorConversion;

    /// <summary>
    /// Saves an image to PCX image file.
    /// </summary>
    /// <example>
    /// The following example demonstrates how to save an image to a PCX image file.
    /// <code>
    /// // create an instance of the PCX image encoder
    /// PcxEncoder encoder = new PcxEncoder();
    /// 
    /// // load an image from file
    /// VintasoftImage image = new VintasoftImage(FileName1);
    /// 
    /// // save image to PCX
    /// encoder.Save(image, FileName2);
    /// 
    /// // free resources of the encoder
    /// encoder.Dispose();
    /// 
    /// // free resources of the image
    /// image.Dispose();
    /// </code>
    /// </example>
    public sealed class PcxEncoder : EncoderBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PcxEncoder "/> class.
        /// </summary>
        public PcxEncoder()
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of encoder.
        /// </summary>
        /// <value>
        /// The name of the PCX codec.
        /// </value>
        public override string Name
        {
            get
            {
                return PcxCodec.PcxCodecName;
            }
        }

        /// <summary>
        /// Gets annotation formats that supported by encoder.
        /// </summary>
        /// <value>Always <b>Vintasoft.Imaging.AnnotationsFormat.None</b>.</value>
        public override AnnotationsFormat SupportedAnnotationsFormat
        {
            get
            {
                return AnnotationsFormat.None;
            }
        }

        /// <summary>
        /// Gets or sets annotation format that used in encoder.
        /// </summary>
        /// <value>Always <b>Vintasoft.Imaging.AnnotationsFormat.None</b>.</value>
        public override AnnotationsFormat AnnotationsFormat
        {
            get
            {
                return AnnotationsFormat.None;
            }
            set
            {
                // PCX stores no annotations, so any attempt to set a format fails, including
                // setting None.
                throw new EncoderException(StringTable.GetImageEncoderNotSupportedAnnotationsFormat());
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Saves metadata changes of image.
        /// </summary>
        /// <param name="image">Source image.</param>
        /// <param name="metadataTree">The metadata tree for save (if <b>null</b> then <b>image.Metadata</b> will be used).</param>
        /// <param name="progressController">The progress controller which allows cancelling the process.</param>
        protected override void SaveMetadataChanges(VintasoftImage image, MetadataNode metadataTree, IProgressController progressController)
        {
            // Saving metadata in place needs the PCX file that the image was loaded from, so the
            // image must have been opened by the PCX decoder.
            PcxDecoder decoder = image.SourceInfo.Decoder as PcxDecoder;

            // Any other decoder, or no decoder at all, ends the save with an exception.
            if (decoder == null)
                throw new Decoders.BmpDecoderException(new InvalidOperationException(StringTable.GetPcxDecoderUnsupportedStreamError()));

            // Writes pending changes back into the source PCX file.
            decoder.GetPcxFile().SaveChanges();
        }

        /// <summary>
        /// Saves the image to PCX image file.
        /// </summary>
        /// <param name="image">Source image.</param>
        /// <param name="metadataTree">The metadata tree for save (if <b>null</b> then <b>image.Metadata</b> will be used).</param>
        /// <param name="stream">Stream into which the image is saved.</param>
        /// <param name="progressController">The progress controller which allows cancelling the process.</param>
        protected override void SaveImageWithMetadataToStream(VintasoftImage image, MetadataNode metadataTree, Stream stream, IProgressController progressController)
        {
            // Set only when a temporary clone is made below, so that just the clone is disposed.
            bool cloneWasCreated = false;

            // If the target is the stream the image was loaded from, the image is changed and its
            // pixels are not in memory, clearing the stream would destroy the data still to be
            // read. A clone is used so the pixels are taken before the stream is truncated.
            if (image.SourceInfo.Stream == stream && image.IsChanged && !image.HasBitmapData)
            {
                image = (VintasoftImage)image.Clone();
                cloneWasCreated = true;
            }

            // The stream is truncated first so that no bytes from the previous content remain
            // after the new, possibly shorter, file.
            try
            {
                // clear the stream
                stream.SetLength(0);

                // create PCX file from image
                using (PcxFile pcxFile = new PcxFile(image))
                    // save PCX file to stream
                    pcxFile.Save(stream, progressController);
            }
            finally
            {
                // The caller's image is never disposed here; only the clone made above is.
                if (cloneWasCreated)
                    image.Dispose();
            }
        }

        #endregion

    }
}
