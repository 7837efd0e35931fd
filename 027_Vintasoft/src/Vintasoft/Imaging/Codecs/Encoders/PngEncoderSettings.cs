using System;
using System.Collections.Generic;
using System.ComponentModel;
using ColorConversion;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Settings for <see cref="PngEncoder"/>.
    /// </summary>
    public class PngEncoderSettings : EncoderSettings, IEquatable<PngEncoderSettings>
    {
        private int _compressionLevel = 6;
        /// <summary>
        /// Gets or sets the compression level of the PNG file.
        /// </summary>
        /// <value>The compression level(0 - 9).</value>
        /// <remarks>
        /// <b>0</b> - no compression, <b>1</b> - best(Compressed)-Speed(Least Compression), <b>9</b> - best(Most)-Compression(Slowest).
        /// </remarks>
        [Description("Compression level: 0 - no compression, 1 - best speed, 9 - best compression.")]
        [DefaultValue(6)]
        public int CompressionLevel
        {
            get
            {
                return _compressionLevel;
            }
            set
            {
                // Clamped rather than rejected: -3 becomes 0 and 12 becomes 9.
                _compressionLevel = Math.Max(0, Math.Min(9, value));
            }
        }

        /// <summary>
        /// The field starts as Auto while the DefaultValue attribute names Adaptive.
        /// </summary>
        PngFilterMethod _filterMethod = PngFilterMethod.Auto;
        /// <summary>
        /// Gets or sets the filter method of the PNG file.
        /// </summary>
        /// <value>The filter method of the PNG file.</value>
        /// <remarks>
        /// The filter method of the PNG file - a bitwise mask of <see cref="PngFilterMethod"/>.
        /// </remarks>
        [Description("The preprocessing method applied to the image data before compression.")]
        [DefaultValue(PngFilterMethod.Adaptive)]
        public PngFilterMethod FilterMethod
        {
            get
            {
                return _filterMethod;
            }
            set
            {
                _filterMethod = value;
            }
        }

        Dictionary<string, string> _textualInformation = null;
        /// <summary>
        /// Gets or sets the textual information, that must be saved into PNG file.
        /// </summary>
        /// <value>Textual information.</value>
        [Browsable(false)]
        public Dictionary<string, string> TextualInformation
        {
            get
            {
                return _textualInformation;
            }
            set
            {
                _textualInformation = value;
            }
        }

        AnnotationsFormat _annotationsFormat = AnnotationsFormat.VintasoftBinary;
        /// <summary>
        /// Gets or sets the format in what annotation must be saved.
        /// </summary>
        public AnnotationsFormat AnnotationsFormat
        {
            get
            {
                return _annotationsFormat;
            }
            set
            {
                // Only VintasoftBinary or no flags pass; any XMP, Wang or unsupported flag throws
                // and leaves the field unchanged.
                if ((value & AnnotationsFormat.VintasoftXmp) != 0)
                    throw new ArgumentException(StringTable.VintasoftXmpAnnotationsAreNotSupportedByFormat());
                if ((value & AnnotationsFormat.Wang) != 0)
                    throw new ArgumentException(StringTable.WangAnnotationsAreNotSupportedByFormat());
                if ((value & AnnotationsFormat.Unsupported) != 0)
                    throw new ArgumentException(StringTable.UnsupportedAnnotationsAreNotSupportedByFormat());
                _annotationsFormat = value;
            }
        }

        #region Constructors

        /// <summary>
        /// Creates an instance of <see cref="PngEncoderSettings"/> class.
        /// </summary>
        public PngEncoderSettings()
        {
            
        }

        /// <summary>
        /// Creates an instance of <see cref="PngEncoderSettings"/> class.
        /// </summary>
        /// <param name="filterMethod">The filter method of the PNG file.</param>
        /// <param name="compressionLevel">The compression level of the PNG file.</param>
        public PngEncoderSettings(PngFilterMethod filterMethod, int compressionLevel)
            : this()
		{
            // The filter is stored directly, but the level goes through the setter so that it is
            // clamped.
            _filterMethod = filterMethod;
            CompressionLevel = compressionLevel;
		}

        #endregion

        #region Fields 
       
        /// <summary>
        /// Settings that provides the best encoding speed.
        /// </summary>
        [Browsable(false)]
        public static PngEncoderSettings BestSpeed
        {
            // Each preset getter returns a new instance, so changing the result never affects
            // later calls.
            get
            {
                return new PngEncoderSettings(PngFilterMethod.Unfiltered, 1);
            }
        }
        /// <summary>
        /// Settings that weights encoding speed more than compression.
        /// </summary>
        [Browsable(false)]
        public static PngEncoderSettings Fast
        {
            get
            {
                return new PngEncoderSettings(PngFilterMethod.SubFilter | PngFilterMethod.UpFilter | PngFilterMethod.PaethFilter, 4);
            }
        }
        /// <summary>
        /// Settings that weights compression more than speed.
        /// </summary>
        [Browsable(false)]
        public static PngEncoderSettings Normal
        {
            get
            {
                return new PngEncoderSettings();
            }
        }
        /// <summary>
        /// Settings that provides the best compression.
        /// </summary>
        [Browsable(false)]
        public static PngEncoderSettings BestCompression
        {
            get
            {
                return new PngEncoderSettings(PngFilterMethod.SubFilter | PngFilterMethod.UpFilter | PngFilterMethod.PaethFilter, 8);
            }
        }
		#endregion

        #region Methods

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        public bool Equals(PngEncoderSettings other)
        {
            // if other object is not null
            if (other != null)
            {
                // if FilterMethod property is not equal
                if (FilterMethod != other.FilterMethod)
                    return false;

                // if CompressionLevel property is not equal
                if (CompressionLevel != other.CompressionLevel)
                    return false;

                // if the TextualInformation properties is the same link
                if (_textualInformation == other.TextualInformation)
                    return true;
                // if one of TextualInformation is a nulls
                if (_textualInformation == null || other.TextualInformation == null)
                    return false;

                // if the count of records to the dictionaries is not equal
                if (_textualInformation.Count != other.TextualInformation.Count)
                    return false;

                // for each elemet as pair of the dictionary
                foreach (string key in _textualInformation.Keys)
                {
                    // if another dictionary does not contain this pair   
                    if (!other.TextualInformation.ContainsKey(key))
                        return false;
                    // if the value of pair in other dictionary is not same   
                    if (other.TextualInformation[key] != TextualInformation[key])
                        return false;

                }

                // Two dictionaries with the same keys and values count as equal. Annotation format
                // is not compared.
                return true;
            }    
            return false;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            PngEncoderSettings newSettings = new PngEncoderSettings();
            // copy properties
            newSettings._annotationsFormat = _annotationsFormat;
            newSettings._filterMethod = _filterMethod;
            // The dictionary reference is shared, not copied, so an edit through either object is
            // seen by both.
            newSettings._textualInformation = _textualInformation;
            newSettings._compressionLevel = _compressionLevel;
            return newSettings;
        }
        #endregion
    }
}
