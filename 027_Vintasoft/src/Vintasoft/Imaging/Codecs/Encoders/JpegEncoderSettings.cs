using System;
using System.ComponentModel;
using System.Drawing;

using ColorConversion;
using Vintasoft.Imaging.TypeConverters;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

#pragma warning disable 1591

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Defines settings of <see cref="JpegEncoder"/> class.
    /// </summary>
    [TypeConverter(typeof(SimpleTypeConverter))]
    public sealed class JpegEncoderSettings : EncoderSettings
	{
		#region Constructors

		/// <summary>
		/// Creates an instance of <see cref="JpegEncoderSettings"/> class.
		/// </summary>
		public JpegEncoderSettings()
            : this(70)
		{
		}

        /// <summary>
        /// Creates an instance of <see cref="JpegEncoderSettings"/> class.
        /// </summary>
        /// <param name="quality">The JPEG quality (between 1 and 100).</param>
        public JpegEncoderSettings(int quality)
		{
			// Goes through the property setter so the value is clamped to 1..100 and the quality
			// scale is derived in the same step.
			Quality = quality;
		}

		#endregion



		#region Fields

        #region default Fields

        /// <summary>
        /// Indicates whether thumbnail for image must be created.
        /// </summary>
        private bool _createThumbnail = false;

        /// <summary>
        /// Size of image thumbnail.
        /// </summary>
        private Size _thumbnailSize = new Size(160, 160);

        /// <summary>
        /// Indicates whether image must be copied with EXIF metadata.
        /// </summary>
        private bool _copyExifMetadata = true;

        /// <summary>
        /// Indicates whether image must be copied with some unknown application metadata.
        /// </summary>
        private bool _copyUnknownApplicationMetadata = true;

        /// <summary>
        /// Indicates whether the comments should be saved.
        /// </summary>
        private bool _saveComments = true;

        /// <summary>
        /// Quality of saved image.
        /// </summary>
        private int _quality = 70;

        /// <summary>
        /// Indicates whether the color subsampling is disabled.
        /// </summary>
        private bool _isSubsamplingDisabled = false;

        /// <summary>
        /// Indicates whether image will be saved as grayscale image.
        /// </summary>
        private bool _saveAsGrayscale = false;

        /// <summary>
        /// Indicates whether JPEG file with optimal Huffman tables must be created.
        /// </summary>
        private bool _generateOptimalHuffmanTables = false;

        /// <summary>
        /// Format in which annotations must be saved.
        /// </summary>
        AnnotationsFormat _vintasoftAnnotationsFormat = AnnotationsFormat.VintasoftBinary;

        /// <summary>
        /// Indicates whether the image's CMYK channels should be inverted.
        /// </summary>
        bool _invertCmykColorChannels = true;

        #endregion

        #region Static (Shared in Visual Basic) fields

        /// <summary>
        /// Default settings of <see cref="JpegEncoder"/> class.
        /// </summary>
        public static JpegEncoderSettings Default = new JpegEncoderSettings();

        #endregion

        #region Encoder parameters

        /// <summary>
        /// Indicates whether thumbnail for image must be created.
        /// </summary>
        [Description("Indicates whether thumbnail for image must be created.")]
        [DefaultValue(false)]
        public bool CreateThumbnail
        {
            get
            {
                return _createThumbnail;
            }
            set
            {
                _createThumbnail = value;
            }
        }
        
        /// <summary>
        /// Size of image thumbnail. Default value is 160x160.
        /// </summary>
        [Description("Size of image thumbnail. Default value is 160x160.")]
        public Size ThumbnailSize
        {
            get
            {
                return _thumbnailSize;
            }
            set
            {
                _thumbnailSize = value;
            }
        }

        /// <summary>
        /// Indicates whether image must be copied with EXIF metadata.
        /// </summary>
        [Description("Indicates whether image must be copied with EXIF metadata.")]
        [DefaultValue(true)]
        public bool CopyExifMetadata
        {
            get
            {
                return _copyExifMetadata;
            }
            set
            {
                _copyExifMetadata = value;
            }
        }

        /// <summary>
		/// Indicates whether image must be copied with unknown application metadata.
		/// </summary>
        [Description("Indicates whether image must be copied with unknown application metadata.")]
        [DefaultValue(true)]
        public bool CopyUnknownApplicationMetadata
        {
            get
            {
                return _copyUnknownApplicationMetadata;
            }
            set
            {
                _copyUnknownApplicationMetadata = value;
            }
        }

        /// <summary>
		/// Indicates whether image must be copied with comments.
		/// </summary>
        [DefaultValue(true)]
        [Description("Indicates whether image must be copied with comments.")]
        public bool SaveComments
        {
            get
            {
                return _saveComments;
            }
            set
            {
                _saveComments = value;
            }
        }

        /// <summary>
        /// Quality factor in percents.
        /// </summary>
        [Description("Quality factor in percents.")]
        [DefaultValue(70)]
        public int Quality
        {
            get
            {
                return _quality;
            }
            set
            {
                // Returns early on an unchanged value, so the scale is only recomputed when the
                // quality actually changes.
                if (value == _quality)
                    return;
                // Out-of-range input is clamped rather than rejected: 0 or negative becomes 1,
                // anything above 100 becomes 100.
                if (value < 1)
                    _quality = 1;
                else if (value > 100)
                    _quality = 100;
                else
                    _quality = value;

                // Integer division below 50: quality 10 gives 5000 / 10 = 500, quality 1 gives
                // 5000. From 50 to 99 the scale is linear, so 70 gives 200 - 140 = 60 and 99 gives
                // 2. Quality 100 gives 1.
                if (_quality < 50)
                    _qualityScale = 5000 / _quality;
                else if (_quality < 100)
                    _qualityScale = 200 - 2 * _quality;
                else
                    _qualityScale = 1.0;
            }
        }
        /// <summary>
        /// Starts at 60 to match the default quality of 70 (200 - 2 * 70), because the setter's
        /// early return skips the recompute when the constructor passes 70.
        /// </summary>
        double _qualityScale = 60;
        /// <summary>
        /// Gets the quality scale.
        /// </summary>
        internal double GetQualityScale()
        {
            return _qualityScale;
        }

        /// <summary>
        /// Indicates whether the color subsampling is disabled.
        /// </summary>
        [Description("Indicates whether the color subsampling is disabled.")]
        public bool IsSubsamplingDisabled
        {
            get
            {
                return _isSubsamplingDisabled;
            }
            set
            {
                _isSubsamplingDisabled = value;
            }
        }

        /// <summary>
        /// Indicates whether color images will be saved as grayscale JPEG files.
        /// </summary>
        [Description("Indicates whether color images will be saved as grayscale JPEG files.")]
        public bool SaveAsGrayscale
        {
            get
            {
                return _saveAsGrayscale;
            }
            set
            {
                _saveAsGrayscale = value;
            }
        }

        /// <summary>
        /// Indicates whether JPEG file with optimal Huffman tables must be created.
        /// </summary>
        [Description("Indicates whether JPEG file with the optimal Huffman tables must be created.")]
        [DefaultValue(false)]
        public bool GenerateOptimalHuffmanTables
        {
            get
            {
                return _generateOptimalHuffmanTables;
            }
            set
            {
                _generateOptimalHuffmanTables = value;
            }
        }

        /// <summary>
        /// Format in which annotations must be saved.
        /// </summary>
        [Description("Format in which annotations must be saved.")]
        [DefaultValue(AnnotationsFormat.VintasoftBinary)]
        public AnnotationsFormat AnnotationsFormat
        {
            get
            {
                return _vintasoftAnnotationsFormat;
            }
            set
            {
                // Both checks test single flags of the format mask, so a combined value is
                // rejected if either flag is set.
                if ((value & AnnotationsFormat.Wang) != 0)
                    throw new ArgumentException(StringTable.WangAnnotationsAreNotSupportedByFormat());
                if ((value & AnnotationsFormat.Unsupported) != 0)
                    throw new ArgumentException(StringTable.UnsupportedAnnotationsAreNotSupportedByFormat());
                _vintasoftAnnotationsFormat = value;
            }
        }

        /// <summary>
        /// Gets or sets the 2D array of quantization tables (optional).
        /// </summary>
        [Browsable(false)]
        public int[][] QuantizationTables
        {
            get
            {
                return _qtables;
            }
            set
            {
                if (value != null)
                {
                    // A non-null array must hold 1 to 4 tables; null is allowed and means no
                    // tables are set. The inner arrays are not checked here.
                    if (value.Length < 1)
                        throw new ArgumentOutOfRangeException("value", StringTable.TableArrayShouldContainAtLeastTables());
                    if (value.Length > 4)
                        throw new ArgumentOutOfRangeException("value", StringTable.TableArrayShouldContainMoreThanTables());
                }
                _qtables = value;
            }
        }
        int[][] _qtables = null;

        /// <summary>
        /// Gets or sets the array of eight sampling factors (optional).
        /// </summary>
        [Browsable(false)]
        public int[] SamplingFactors
        {
            get
            {
                return _samplingFactors;
            }
            set
            {
                // A non-null array must hold 2 to 8 values; null is allowed and means no factors
                // are set.
                if (value != null)
                {
                    if (value.Length < 2)
                        throw new ArgumentOutOfRangeException("value", StringTable.SamplingArrayShouldContainAtLeastElements());
                    if (value.Length > 8)
                        throw new ArgumentOutOfRangeException("value", StringTable.SamplingArrayShouldContainMoreThanElements());
                }
                _samplingFactors = value;
            }
        }
        int[] _samplingFactors = null;

        /// <summary>
        /// Indicates whether image's CMYK channels should be inverted.
        /// </summary>
        [Description("Indicates whether image's CMYK channels should be inverted.")]
        [DefaultValue(true)]
        public bool InvertCmykColorChannels
        {
            get
            {
                return _invertCmykColorChannels;
            }
            set
            {
                _invertCmykColorChannels = value;
            }
        }

        #endregion

        #endregion



		#region Methods

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public override object Clone()
		{
			// The new instance already holds the default quality of 70 and a scale of 60, so both
			// the quality and the scale are copied directly below instead of going through the
			// setter.
			JpegEncoderSettings newSettings = new JpegEncoderSettings();
			// copy properties
            newSettings._vintasoftAnnotationsFormat = _vintasoftAnnotationsFormat;
			newSettings._isSubsamplingDisabled = _isSubsamplingDisabled;
			newSettings._saveAsGrayscale = _saveAsGrayscale;
            newSettings._copyExifMetadata = _copyExifMetadata;
            newSettings._copyUnknownApplicationMetadata = _copyUnknownApplicationMetadata;
            newSettings._createThumbnail = _createThumbnail;
            newSettings._generateOptimalHuffmanTables = _generateOptimalHuffmanTables;
			newSettings._quality = _quality;
			newSettings._saveComments = _saveComments;
			// The scale is copied along with the quality because the setter is not run here, so
			// the two fields stay in step.
			newSettings._qualityScale = _qualityScale;
			newSettings._thumbnailSize = _thumbnailSize;
            newSettings._invertCmykColorChannels = _invertCmykColorChannels;
            
			if (_qtables == null)
			{
				newSettings._qtables = null;
			}
			else
			{
				// Deep copy: each inner table is cloned so that editing the copy never changes
				// this instance. Null entries stay null.
				newSettings._qtables = new int[_qtables.Length][];
				for (int i = 0; i < _qtables.Length; i++)
				{
					if (_qtables[i] != null)
					{
						newSettings._qtables[i] = (int[])_qtables[i].Clone();
					}
				}
			}
			if (_samplingFactors == null)
			{
				newSettings._samplingFactors = null;
			}
			else
			{
                // Cloned so that the copy does not share the array with this instance.
                newSettings._samplingFactors = (int[])_samplingFactors.Clone();
			}

			return newSettings;
		}

		#endregion
    }
}
