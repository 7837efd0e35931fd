using System;

using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Metadata;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// Provides data for VintasoftImage.MetadataSaving event.
    /// </summary>
    public class VintasoftImageMetadataSavingEventArgs : EventArgs
    {
        #region Fields

        VintasoftImageMetadata _sourceImageMetadata;
                
        /// <summary>
        /// The destination metadata is a separate node from the source image metadata, which
        /// handlers receive for reading.
        /// </summary>
        MetadataNode _destinationMetadata;

        /// <summary>
        /// The encoder lets handlers tailor the metadata to the target format.
        /// </summary>
        EncoderBase _encoder;
        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="VintasoftImageMetadataSavingEventArgs"/> class.
        /// </summary>
        /// <param name="sourceImageMetadata">The source image metadata.</param>
        /// <param name="destinationMetadata">The destination metadata.</param>
        /// <param name="encoder">The encoder.</param>
        public VintasoftImageMetadataSavingEventArgs(VintasoftImageMetadata sourceImageMetadata,
            MetadataNode destinationMetadata, EncoderBase encoder)
        {
            _sourceImageMetadata = sourceImageMetadata;
            _destinationMetadata = destinationMetadata;
            _encoder = encoder;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the source metadata.
        /// </summary>
        public VintasoftImageMetadata SourceImageMetadata
        {
            get
            {
                return _sourceImageMetadata;
            }
        }

        /// <summary>
        /// Gets the destination image metadata.
        /// </summary>
        public MetadataNode DestinationMetadata
        {
            get
            {
                return _destinationMetadata;
            }
        }

        /// <summary>
        /// Gets the encoder.
        /// </summary>
        public EncoderBase Encoder
        {
            get
            {
                return _encoder;
            }
        }
        #endregion
    }
}
