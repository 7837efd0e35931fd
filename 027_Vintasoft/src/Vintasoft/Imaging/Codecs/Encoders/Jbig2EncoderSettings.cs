using System;
using System.ComponentModel;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.TypeConverters;
using ColorConversion;

#region For IxbevelSoft Help


#endregion

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Provides settings of <see cref="JBig2FileEncoder"/>.
    /// </summary>
    #region For IxbevelSoft Help
    /// <example region="EncoderSettings" lang="C#"/>
    /// <example region="EncoderSettings" lang="Visual Basic"/>  
    #endregion
    [TypeConverter(typeof(SimpleTypeConverter<Jbig2EncoderSettings>))]
    public class Jbig2EncoderSettings : EncoderSettings
    {
        #region Fields

        bool _randomAccessFileOrganization;
        bool _useMmr;
        /// <summary>
        /// Each instance starts with its own binarization command, so the property is never null.
        /// </summary>
        ChangePixelFormatToBlackWhiteCommand _binarizationCommand = new ChangePixelFormatToBlackWhiteCommand();

        bool _lossy = false;
        /// <summary>
        /// Allowed range is 0 to 100; the Inaccuracy setter enforces it.
        /// </summary>
        int _inaccuracy = 50;
        bool _useTypicalPrediction = true;

        bool _useSymbolDictionary = true;
        /// <summary>
        /// The SymbolDictionarySize setter rejects values below 10.
        /// </summary>
        int _symbolDictionarySize = 6500;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2EncoderSettings"/> class.
        /// </summary>
        public Jbig2EncoderSettings()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2EncoderSettings"/> class.
        /// </summary>
        public Jbig2EncoderSettings(bool lossy)
            : this()
        {
            Lossy = lossy;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the encoder settings with default values.
        /// </summary>
        public static Jbig2EncoderSettings Default
        {
            get
            {
                // A new instance on every call, so callers may change it without affecting other
                // callers.
                return new Jbig2EncoderSettings();
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether to use random access file organization.
        /// </summary>
        /// <value>
        /// <b>true</b> if use random access file organization; otherwise, <b>false</b>.
        /// </value>
        /// <remarks>
        /// If value of this property is <b>true</b>, then size of output file is increased.
        /// </remarks>
        public bool RandomAccessFileOrganization
        {
            get
            {
                return _randomAccessFileOrganization;
            }
            set
            {
                _randomAccessFileOrganization = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether MMR coding is used.
        /// </summary>
        /// <value>
        /// <b>true</b> if MMR coding is used; otherwise, <b>false</b>.
        /// </value>
        public bool UseMmr
        {
            get
            {
                return _useMmr;
            }
            set
            {
                _useMmr = value;
            }
        }


        /// <summary>
        /// Gets or sets the binarization command, which is used to converting image to black and white pixel format.
        /// </summary>
        [Browsable(false)]
        public ChangePixelFormatToBlackWhiteCommand BinarizationCommand
        {
            get
            {
                return _binarizationCommand;
            }
            set
            {
                // Null is rejected so the encoder always has a binarization command to use.
                if (value == null)
                    throw new ArgumentNullException();

                _binarizationCommand = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether lossy encoding is allowed.
        /// </summary>
        /// <value>
        /// <b>true</b> if lossy encoding is allowed; otherwise, <b>false</b>.
        /// </value>
        public bool Lossy
        {
            get
            {
                return _lossy;
            }
            set
            {
                _lossy = value;
            }
        }

        /// <summary>
        /// Gets or sets the inaccuracy of lossy encoding.
        /// </summary>
        public int Inaccuracy
        {
            get
            {
                return _inaccuracy;
            }
            set
            {
                // Both ends are inclusive: 0 and 100 are accepted, -1 and 101 throw.
                if (value < 0 || value > 100)
                    throw new ArgumentOutOfRangeException(StringTable.GetArgumentName());

                _inaccuracy = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use typical prediction.
        /// </summary>
        /// <value>
        /// <b>true</b> if to use typical prediction; otherwise, <b>false</b>.
        /// </value>
        public bool UseTypicalPrediction
        {
            get
            {
                return _useTypicalPrediction;
            }
            set
            {
                _useTypicalPrediction = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether to use symbol dictionary.
        /// </summary>
        /// <value>
        /// <b>true</b> if to use symbol dictionary; otherwise, <b>false</b>.
        /// </value>
        public bool UseSymbolDictionary
        {
            get
            {
                return _useSymbolDictionary;
            }
            set
            {
                _useSymbolDictionary = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the symbol dictionary.
        /// </summary>
        public int SymbolDictionarySize
        {
            get
            {
                return _symbolDictionarySize;
            }
            set
            {
                // 10 is the smallest accepted size; 9 throws.
                if (value < 10)
                    throw new ArgumentOutOfRangeException(StringTable.GetArgumentName());

                _symbolDictionarySize = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a new <see cref="Jbig2EncoderSettings"/>
        /// that has the same values as current <see cref="Jbig2EncoderSettings"/>.
        /// </summary>
        /// <returns>
        /// A new <see cref="Jbig2EncoderSettings"/>
        /// that has the same values as current <see cref="Jbig2EncoderSettings"/>.
        /// </returns>
        public override object Clone()
        {
            // The binarization command is shared with the clone.
            Jbig2EncoderSettings settings = new Jbig2EncoderSettings();
            settings._binarizationCommand = _binarizationCommand;
            settings._inaccuracy = _inaccuracy;
            settings._lossy = _lossy;
            settings._symbolDictionarySize = _symbolDictionarySize;
            settings._randomAccessFileOrganization = _randomAccessFileOrganization;
            settings._useTypicalPrediction = _useTypicalPrediction;
            settings._useMmr = _useMmr;
            settings._useSymbolDictionary = _useSymbolDictionary;

            return settings;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            Jbig2EncoderSettings objSettings = obj as Jbig2EncoderSettings;
            // Equality compares the seven value fields and leaves out the binarization command.
            return objSettings != null &&
                  _inaccuracy == objSettings._inaccuracy &&
                  _lossy == objSettings._lossy &&
                  _symbolDictionarySize == objSettings._symbolDictionarySize &&
                  _randomAccessFileOrganization == objSettings._randomAccessFileOrganization &&
                  _useTypicalPrediction == objSettings._useTypicalPrediction &&
                  _useMmr == objSettings._useMmr &&
                  _useSymbolDictionary == objSettings._useSymbolDictionary;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash comes from the base class and not from the fields compared in Equals, so
            // equal settings may have different hash codes.
            return base.GetHashCode();
        }

        #endregion

    }
}
