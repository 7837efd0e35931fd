using System;
using System.ComponentModel;
using Vintasoft.Imaging.TypeConverters;

using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Bmp;

using ColorConversion;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Contains BMP-specific settings for the encoder.
    /// </summary>
    [TypeConverter(typeof(SimpleTypeConverter))]
    public class BmpEncoderSettings : EncoderSettings
    {
        #region Fields

        /// <summary>
        /// Holds the compression used on save. The constructors store it without the Unsupported
        /// check that the property setter makes.
        /// </summary>
        BmpCompression compression;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BmpEncoderSettings"/> class.
        /// </summary>
        public BmpEncoderSettings()
            : this(BmpCompression.RLE)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BmpEncoderSettings"/> class.
        /// </summary>
        /// <param name="compression">Bmp compression.</param>
        public BmpEncoderSettings(BmpCompression compression)
        {
            // The value is assigned directly here, so only the Compression setter rejects
            // BmpCompression.Unsupported.
            this.compression = compression;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Specifies the compression type of the image.
        /// </summary>
        /// <exception cref="T:System.ArgumentException">
        /// Value is BmpCompression.Unsupported.
        /// </exception>
        public BmpCompression Compression
        {
            get
            {
                return this.compression;
            }
            set
            {
                // Rejects the value before storing it, so a failed set keeps the previous
                // compression.
                if (value == BmpCompression.Unsupported)
                    throw new ArgumentException(StringTable.GetBmpCompressionIsUnsupported());
                this.compression = value;
            }
        }


        #endregion



        #region Methods

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>		
        public override object Clone()
        {
            // The copy carries only the compression value. Nothing else of this instance is taken
            // over.
            return new BmpEncoderSettings(this.Compression);
        }

        #endregion

    }
}
