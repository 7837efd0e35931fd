using System;
using System.ComponentModel;

using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.TypeConverters;

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// Compression settings for PDF file.
    /// </summary>
    [TypeConverter(typeof(SimpleTypeConverter))]
    public sealed class PdfCompressionSettings
    {
        #region Fields

        /// <summary>
        /// Created lazily by the Jpeg2000Settings getter, so callers never see null even though the
        /// field starts as null.
        /// </summary>
        Jpeg2000EncoderSettings _jpeg2000EncoderSettings = null;
        JpegEncoderSettings _jpegEncoderSettings = new JpegEncoderSettings();
        int _zipCompressionLevel = 6;
        bool _jbig2UseGlobals = true;
        Jbig2EncoderSettings _jbig2EncoderSettings = new Jbig2EncoderSettings();
        bool _generateAlphaChannelForTransparentImages = true;
        ChangePixelFormatToBlackWhiteCommand _binarizationCommand = new ChangePixelFormatToBlackWhiteCommand();

        /// <summary>
        /// Shared by every caller that reads DefaultSettings; changing a property on it affects all
        /// later users of the default, not just one save.
        /// </summary>
        static PdfCompressionSettings _defaultSettings = new PdfCompressionSettings(); 

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCompressionSettings"/> class.
        /// </summary>
        public PdfCompressionSettings()
        {
            // The JpegQuality and JpegSaveAsGrayscale properties write through to this same
            // object, so replacing JpegSettings also replaces the values those properties report.
            _jpegEncoderSettings.GenerateOptimalHuffmanTables = true;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets the default compression settings.
        /// </summary>
        /// <value>Compression settings.</value>
        public static PdfCompressionSettings DefaultSettings
        {
            get
            {
                return _defaultSettings;
            }
            set
            {
                // No null check here, unlike the other reference setters, so null is stored as
                // given and returned by the getter.
                _defaultSettings = value;
            }
        }

        #region JPEG

        /// <summary>
        /// Gets or sets quality for JPEG compression.
        /// </summary>		
        /// <value>Quality for JPEG compression.</value>
        [DefaultValue(70)]
        [Description("Quality for JPEG compression.")]
        public int JpegQuality
        {
            get
            {
                return _jpegEncoderSettings.Quality;
            }
            set
            {
                // Forwarded to the current JpegSettings object; any range checking is left to
                // JpegEncoderSettings.
                _jpegEncoderSettings.Quality = value;
            }
        }


        /// <summary>
        /// Gets or sets JPEG settings.
        /// </summary>		
        /// <value>Settings for JPEG compression.</value>
        public JpegEncoderSettings JpegSettings
        {
            get
            {
                return _jpegEncoderSettings;
            }
            set
            {
                // Null is rejected because JpegQuality and JpegSaveAsGrayscale dereference this
                // field without checking.
                if (value == null)
                    throw new ArgumentNullException("JpegSettings");
                _jpegEncoderSettings = value;
            }
        }


        /// <summary>
        /// Option to save JPEG file as grayscale.
        /// </summary>		
        /// <value>
        /// <b>True</b> if grayscale is saved; otherwise <b>false</b>.
        /// </value>
        [DefaultValue(false)]
        [Description("Option to save JPEG file as grayscale.")]
        public bool JpegSaveAsGrayscale
        {
            get
            {
                return _jpegEncoderSettings.SaveAsGrayscale;
            }
            set
            {
                _jpegEncoderSettings.SaveAsGrayscale = value;
            }
        } 
        #endregion



        #region PNG

        /// <summary>
        /// Gets or sets ZIP compression level. 0 - no compression, 1 - best speed, 9 - best compression.
        /// </summary>		
        /// <value>Compression level.</value>
        [DefaultValue(6)]
        [Description("Gets or sets ZIP compression level. 0 - no compression, 1 - best speed, 9 - best compression.")]
        public int ZipCompressionLevel
        {
            get
            {
                return _zipCompressionLevel;
            }
            set
            {
                // Out-of-range values are clamped rather than rejected, e.g. 12 becomes 9 and -3
                // becomes 0.
                _zipCompressionLevel = Math.Min(Math.Max(value, 0), 9);
            }
        } 

        #endregion


        #region JBIG2

        /// <summary>
        /// Gets or sets value which indicates whether the encoder uses Jbig2Globals 
        /// when Jbig2 compression is available.
        /// </summary>
        /// <value>
        /// <b>true</b> if encoder uses Jbig2Globals; otherwise, <b>false</b>.
        /// </value>
        [DefaultValue(true)]
        [Description("Use Jbig2Globals when using Jbig2 encoder.")]
        public bool Jbig2UseGlobals
        {
            get
            {
                return _jbig2UseGlobals;
            }
            set
            {
                _jbig2UseGlobals = value;
            }
        } 
        #endregion


        #region JBIG2

        /// <summary>
        /// Gets or sets JBIG2 compression settings.
        /// </summary>
        /// <value>JBIG2 compression settings.</value>
        public Jbig2EncoderSettings Jbig2Settings
        {
            get
            {
                return _jbig2EncoderSettings;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Jbig2Settings");

                _jbig2EncoderSettings = value;
            }
        } 
        #endregion


        #region Other

        /// <summary>
        /// Gets or sets the value which indicates whether the alpha-channel should be generated for transparent images.
        /// </summary>		
        /// <value>
        /// <b>True</b> - alpha-channel must be generated for transparent images; otherwise <b>false</b>.
        /// </value>
        [DefaultValue(true)]
        [Description("Indicates whether the alpha channel must be generated for transparent images.")]
        public bool GenerateAlphaChannelForTransparentImages
        {
            get
            {
                return _generateAlphaChannelForTransparentImages;
            }
            set
            {
                _generateAlphaChannelForTransparentImages = value;
            }
        }


        /// <summary>
        /// Gets or sets JPEG 2000 compression settings.
        /// </summary>
        /// <value>JPEG 2000 compression settings.</value>
        public Jpeg2000EncoderSettings Jpeg2000Settings
        {
            get
            {
                // Builds the settings on first read, so a null assigned through the setter is
                // replaced by fresh default settings on the next read.
                if (_jpeg2000EncoderSettings == null)
                    _jpeg2000EncoderSettings = new Jpeg2000EncoderSettings();
                return _jpeg2000EncoderSettings;
            }
            set
            {
                // Null is accepted and resets the settings; the getter then builds a new default
                // instance.
                _jpeg2000EncoderSettings = value;
            }
        }


        /// <summary>
        /// Gets or sets command for changing pixel format to black and white.
        /// </summary>
        /// <value>The command for changing pixel format to black and white.</value>
        public ChangePixelFormatToBlackWhiteCommand BinarizationCommand
        {
            get
            {
                return _binarizationCommand;
            }
            set
            {
                // Null is rejected, so the getter always returns a command.
                if (value == null)
                    throw new ArgumentNullException();

                _binarizationCommand = value;
            }
        }  

        #endregion

        #endregion

    }
}
