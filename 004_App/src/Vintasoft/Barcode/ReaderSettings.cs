/*
 * Holds the options a barcode reader uses in private fields with initial values. Properties expose
 * them; some setters bound the numbers they receive and the rest store the value as given. Clone
 * passes the instance to a private constructor that copies the settings into a new object.
 * WriteXml writes one text element per setting under names from BlobTextReader, and ReadXml
 * matches incoming element names against the same calls and parses each value straight into its
 * field. ToString lists the settings line by line, and internal members let reader code read a
 * flag, overwrite the threshold and run the verification delegate.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Resources;
using System.Text;
using App.Strings;

namespace Vintasoft.Barcode
{
	/// <summary>
	/// The class-container for barcode reader settings.
	/// </summary>
    public sealed class ReaderSettings : IXmlSerializable
    {
        #region Constants

        /// <summary>
        /// Definition of the maximal value for the threashold interation count.
        /// </summary>
        public const int MaxThresholdInterations = 32;

        /// <summary>
        /// Definition of the default value for a "scan interval" property.
        /// </summary>
        public const int DefaultScanInterval = 5;

        /// <summary>
        /// Definition of value that indicates that confidence is not supported for found barcode.
        /// </summary>
        public const int ConfidenceNotAviable = 101;

        #endregion
        
        

        #region Fields

        internal static readonly string infoText = BlobTextReader.ReadTextAt4572Length12();

        /// <summary>
        /// Holds 95, the same number _minConfidence and scanLimit start with; the MinConfidence
        /// setter bounds its values to 0 through 100.
        /// </summary>
        internal const int DefaultMaxConfidence = 95;

        /// <summary>
        /// searchEnabled and scanLimit are internal state for reader code. The copy constructor
        /// does not copy them, so a clone always starts with true and 95, and neither ReadXml nor
        /// WriteXml carries them.
        /// </summary>
        internal bool searchEnabled = true;
        internal int scanLimit = 95;

        /// <summary>
        /// Starts at Code39, matching its DefaultValue attribute; ReadXml replaces it through
        /// Enum.Parse and WriteXml writes its ToString text.
        /// </summary>
        private BarcodeType _barcodeType = BarcodeType.Code39;
        private ScanDirection _scanDirection = ScanDirection.LeftToRight;
        /// <summary>
        /// Starts equal to DefaultScanInterval (5), which the ScanInterval setter also passes to
        /// GeometryHelper.ValueInRangeOr.
        /// </summary>
        private int _scanInterval = 5;
        /// <summary>
        /// The all-zero rectangle is the initial state. WriteXml writes no element while width or
        /// height is 0, and ReadRectangle returns this same all-zero value for empty text or a part
        /// count other than four.
        /// </summary>
        private Rectangle _scanRectangle = new Rectangle(0, 0, 0, 0);
        /// <summary>
        /// Starts at 1; no setter or loader in this class bounds it.
        /// </summary>
        private int _expectedBarcodes = 1;
        /// <summary>
        /// Has no initializer, so it starts at 0. Clone copies it, but it has no XML element, so
        /// WriteXml and ReadXml neither save nor restore it.
        /// </summary>
        private int _recognitionTimeout;
        private int _minConfidence = 95;
        /// <summary>
        /// Without an initializer this starts at the zero value of ThresholdMode, as do
        /// _australianPostCustomerInfoFormat and _barcodeCharacteristics below.
        /// </summary>
        private ThresholdMode _thresholdMode;
        /// <summary>
        /// The initial thresholds 500, 200 and 600 all sit inside the bounds 0 and 765 (3 * 255)
        /// that the Threshold, ThresholdMin and ThresholdMax setters pass to
        /// GeometryHelper.ClampInt.
        /// </summary>
        private int _threshold = 500;
        private int _thresholdMin = 200;
        private int _thresholdMax = 600;
        private int _thresholdIterations = 1;
        private bool _optionalChecksum = false;
        /// <summary>
        /// Has no XML element, so WriteXml and ReadXml do not carry it; the copy constructor does
        /// copy it.
        /// </summary>
        private bool _removePostnetPlanetCheckSum = true;
        /// <summary>
        /// WriteXml writes this field only when it differs from
        /// AustralianPostCustomerInfoFormat.None; otherwise ReadXml finds no element and leaves the
        /// reading instance's value untouched.
        /// </summary>
        private Vintasoft.Barcode.BarcodeInfo.AustralianPostCustomerInfoFormat _australianPostCustomerInfoFormat;
        private bool _erode = false;
        /// <summary>
        /// The unknown-linear limits start at 8 scanlines, bar width 4 and 16 to 128 bars. Each
        /// already fits what its setter allows: at least 4 scanlines, width 1 to 8, and at least 3
        /// bars.
        /// </summary>
        private int _unknownLinearMinScanlines = 8;
        private int _unknownLinearMaxBarWide = 4;
        private int _unknownLinearMinBars = 16;
        private int _unknownLinearMaxBars = 128;
        private bool _removePeas = true;
        private bool _invertImageColors = false;
        /// <summary>
        /// The public constructor replaces the initial 1 with SystemHelper.ProcessorCount; the copy
        /// constructor copies the source's value instead.
        /// </summary>
        private int _maximalThreadsCount = 1;
        private bool _useCode39ExtendedDecodeTable = true;
        private bool _code128UseFnc4ShiftToExtendedAsciiTable = true;
        private bool _searchDistortedDataMatrixBarcodes = true;
        private bool _searchDistortedQRBarcodes = true;
        /// <summary>
        /// Starts at 2, the lower bound the DataMatrixMinCellSize setter passes to ClampInt.
        /// </summary>
        private int _dataMatrixMinCellSize = 2;
        /// <summary>
        /// Starts at Mod10, matching its DefaultValue attribute.
        /// </summary>
        private Vintasoft.Barcode.BarcodeInfo.MSIChecksumType _msiChecksum = Vintasoft.Barcode.BarcodeInfo.MSIChecksumType.Mod10;
        private bool _enableTelepenNumericMode = false;
        private bool _automaticRecognition = false;
        private BarcodeCharacteristics _barcodeCharacteristics;
        /// <summary>
        /// Null means InvokeVerifyBarcode calls nothing. WriteXml never writes it, and the copy
        /// constructor copies the reference, so a clone invokes the same delegate.
        /// </summary>
        private VerifyBarcodeDelegate _verifyBarcodeMethod = null;
        private bool _tryTransmitGs1Value;
        private bool _collectTestInformation = false;
        
        /// <summary>
        /// Reached only through GetCustomFlag and SetCustomFlag. The copy constructor copies it,
        /// but WriteXml, ReadXml and ToString leave it out.
        /// </summary>
        private bool writeValueOnly = false;
        #endregion
        
        /// <summary>Initializes a new instance of the ReaderSettings class.</summary>
		public ReaderSettings()
		{
            // Stored in the field directly rather than through MaximalThreadsCount, so the
            // processor count is not passed through the 1 to 64 bounds that setter gives
            // GeometryHelper.ClampInt.
            _maximalThreadsCount = SystemHelper.ProcessorCount;
		}

        #region Copy constructor
        
        /// <summary>
        /// Initializes a new instance of the ReaderSettings class.
        /// </summary>
        /// <param name="settings">Settings that should be cloned.</param>
        private ReaderSettings(ReaderSettings settings)
        {
            // Copies field by field without running any setter, so each value carries over
            // exactly, whether bounded or not. Enum, bool and int fields and the Rectangle struct
            // are copied by value, while _verifyBarcodeMethod keeps the same delegate reference.
            // This constructor does not chain to the public one, so SystemHelper.ProcessorCount is
            // not read for a clone.
            _australianPostCustomerInfoFormat = settings._australianPostCustomerInfoFormat;
            _automaticRecognition = settings._automaticRecognition;
            _code128UseFnc4ShiftToExtendedAsciiTable = settings._code128UseFnc4ShiftToExtendedAsciiTable;
            _collectTestInformation = settings._collectTestInformation;
            _dataMatrixMinCellSize = settings._dataMatrixMinCellSize;
            _enableTelepenNumericMode = settings._enableTelepenNumericMode;
            _erode = settings._erode;
            _expectedBarcodes = settings._expectedBarcodes;
            _recognitionTimeout = settings._recognitionTimeout;
            _invertImageColors = settings._invertImageColors;
            _maximalThreadsCount = settings._maximalThreadsCount;
            _minConfidence = settings._minConfidence;
            _optionalChecksum = settings._optionalChecksum;
            writeValueOnly = settings.writeValueOnly;
            _removePeas = settings._removePeas;
            _removePostnetPlanetCheckSum = settings._removePostnetPlanetCheckSum;
            _barcodeType = settings._barcodeType;
            _scanDirection = settings._scanDirection;
            _scanInterval = settings._scanInterval;
            _scanRectangle = settings._scanRectangle;
            _searchDistortedDataMatrixBarcodes = settings._searchDistortedDataMatrixBarcodes;
            _searchDistortedQRBarcodes = settings._searchDistortedQRBarcodes;
            _threshold = settings._threshold;
            _thresholdIterations = settings._thresholdIterations;
            _thresholdMax = settings._thresholdMax;
            _thresholdMin = settings._thresholdMin;
            _thresholdMode = settings._thresholdMode;
            _tryTransmitGs1Value = settings._tryTransmitGs1Value;
            _useCode39ExtendedDecodeTable = settings._useCode39ExtendedDecodeTable;
            _verifyBarcodeMethod = settings._verifyBarcodeMethod;
            _msiChecksum = settings._msiChecksum;
            _unknownLinearMaxBars = settings._unknownLinearMaxBars;
            _unknownLinearMaxBarWide = settings._unknownLinearMaxBarWide;
            _unknownLinearMinBars = settings._unknownLinearMinBars;
            _unknownLinearMinScanlines = settings._unknownLinearMinScanlines;
            _barcodeCharacteristics = settings._barcodeCharacteristics;
        }
        #endregion

        #region Properties

        #region Editor

        /// <summary>
        /// Barcode types to search.
        /// </summary>
		[Description("Barcode types to search.")]
        [DefaultValue(BarcodeType.Code39)]
        public BarcodeType ScanBarcodeTypes
        {
            get
            {
                return _barcodeType;
            }
            set
            {
                _barcodeType = value;
            }
        }

        /// <summary>
        /// Direction for barcode search.
        /// </summary>
        [DefaultValue(ScanDirection.LeftToRight)]
        [Description("Direction for barcode search.")]
        public ScanDirection ScanDirection
        {
            get
            {
                return _scanDirection;
            }
            set
            {
                _scanDirection = value;
            }
        }

        /// <summary>
        /// Scan interval for barcode search.
        /// </summary>
		[Description("Scan interval for barcode search.")]
        [DefaultValue(ReaderSettings.DefaultScanInterval)]
        public int ScanInterval
        {
            get
            {
                return _scanInterval;
            }
            set
            {
                // The value kept is what GeometryHelper.ValueInRangeOr returns for the bounds 1
                // and byte.MaxValue (255), with DefaultScanInterval (5) as its last argument.
                // ReadXml skips this call and stores the parsed number as it is.
                _scanInterval = GeometryHelper.ValueInRangeOr(value, 1, byte.MaxValue, DefaultScanInterval);
            }
        }
	
		/// <summary>
        /// Rectangle in the image to search barcodes.
        /// </summary>
        [Description("Rectangle in the image to search barcodes.")]
        public Rectangle ScanRectangle
        {
            get
            {
                return _scanRectangle;
            }
            set
            {
                _scanRectangle = value;
            }
        }

        /// <summary>
        /// Expected number of barcodes to search.
        /// </summary>
		[DefaultValue(1)]
        [Description("Expected number of barcodes to search.")]
        public int ExpectedBarcodes
        {
            get
            {
                return _expectedBarcodes;
            }
            set
            {
                // Stored without any check, so 0 or a negative count is kept as given; ReadXml
                // also writes this field straight from int.Parse.
                _expectedBarcodes = value;
            }
        }
		
        /// <summary>
        /// Time limit of one recognition, in milliseconds; 0 means no limit.
        /// </summary>
        [DefaultValue(0)]
        [Description("Time limit of one recognition, in milliseconds.")]
        public int RecognitionTimeout
        {
            get
            {
                return _recognitionTimeout;
            }
            set
            {
                // Stored without any check; a negative value is kept as given.
                _recognitionTimeout = value;
            }
        }

		/// <summary>
        /// Minimal value of confidence, in percents.
        /// </summary>
		[DefaultValue(51)]
        [Description("Minimal value of confidence, in percents.")]
        public int MinConfidence
        {
            get
            {
                return _minConfidence;
            }
            set
            {
                // The value kept is what GeometryHelper.ClampInt returns for the bounds 0 and 100.
                // ReadXml writes _minConfidence straight from int.Parse, so a loaded 150 reaches
                // the field without passing through ClampInt.
                _minConfidence = GeometryHelper.ClampInt(value, 0, 100);
            }
        }

        /// <summary>
        /// Mode of threshold detection.
        /// </summary>
		[Description("Mode of threshold detection.")]
        [DefaultValue(ThresholdMode.Automatic)]
        public ThresholdMode ThresholdMode
        {
            get
            {
                return _thresholdMode;
            }
            set
            {
                if (_thresholdMode == value)
                    return;
                _thresholdMode = value;
            }
        }

        /// <summary>
        /// Threshold value for algorithm of color conversion.
        /// </summary>
		[DefaultValue(500)]
        [Description("Threshold value for algorithm of color conversion.")]
        public int Threshold
        {
            get
            {
                return _threshold;
            }
            set
            {
                // The bounds passed to GeometryHelper.ClampInt are 0 and 765 (3 * 255).
                // SetThresholdValue and ReadXml both write _threshold without this call.
                _threshold = GeometryHelper.ClampInt(value, 0, 3 * 255);
            }
        }

        /// <summary>
        /// The min threshold value of algorithm color conversion in the barcode reading iteration process.
        /// </summary>
		[DefaultValue(200)]
        [Description("The min threshold value of algorithm color conversion in the barcode reading iteration process.")]
        public int ThresholdMin
        {
            get
            {
                return _thresholdMin;
            }
            set
            {
                // Bounded on its own with 0 and 765. Nothing here compares it with ThresholdMax or
                // puts the two in order.
                _thresholdMin = GeometryHelper.ClampInt(value, 0, 3 * 255);
            }
        }

        /// <summary>
        /// Maximal threshold value of algorithm color conversion in the barcode reading iteration process.
        /// </summary>
		[Description("Maximal threshold value of algorithm color conversion in the barcode reading iteration process.")]
        [DefaultValue(600)]
        public int ThresholdMax
        {
            get
            {
                return _thresholdMax;
            }
            set
            {
                // Uses the same bounds, 0 and 765, as Threshold and ThresholdMin, applied
                // independently of them.
                _thresholdMax = GeometryHelper.ClampInt(value, 0, 3 * 255);
            }
        }

        /// <summary>
        /// Number of steps in barcode reading iteration process.
        /// </summary>
		[Description("Number of steps in barcode reading iteration process.")]
        [DefaultValue(1)]
        public int ThresholdIterations
        {
            get
            {
                return _thresholdIterations;
            }
            set
            {
                // The bounds passed to ClampInt are 1 and MaxThresholdInterations (32); ReadXml
                // stores the parsed count without them.
                _thresholdIterations = GeometryHelper.ClampInt(value, 1, MaxThresholdInterations);
            }
        }

        /// <summary>
        /// Barcode reader calculates an optional checksum.
        /// </summary>
		[Description("Barcode reader calculates an optional checksum.")]
        [DefaultValue(false)]
        public bool OptionalCheckSum
        {
            get
            {
                return _optionalChecksum;
            }
            set
            {
                _optionalChecksum = value;
            }
        }

        /// <summary>
        /// Remove checksum digit from the barcode value of Planet or Postnet barcode.
        /// </summary>
		[Description("Remove checksum digit from the barcode value of Planet or Postnet barcode.")]
        [DefaultValue(true)]
        public bool RemovePostnetPlanetCheckSum
        {
            get
            {
                return _removePostnetPlanetCheckSum;
            }
            set
            {
                _removePostnetPlanetCheckSum = value;
            }
        }

        /// <summary>
        /// Format of customer information field of Australian Post barcode.
        /// </summary>
		[Description("Format of customer information field of Australian Post barcode.")]
        [DefaultValue(Vintasoft.Barcode.BarcodeInfo.AustralianPostCustomerInfoFormat.None)]
        public Vintasoft.Barcode.BarcodeInfo.AustralianPostCustomerInfoFormat AustralianPostCustomerInfoFormat
        {
            get
            {
                return _australianPostCustomerInfoFormat;
            }
            set
            {
                    _australianPostCustomerInfoFormat = value;
            }
        }

        /// <summary>
        /// Value indicating whether the barcode reader processes the image with barcodes using the "erode" algorithm before barcode search.
        /// </summary>
		[DefaultValue(false)]
        [Description("Value indicating whether the barcode reader processes the image with barcodes using the \"erode\" algorithm before barcode search.")]
        public bool Erode
        {
            get
            {
                return _erode;
            }
            set
            {
                _erode = value;
            }
        }

    
        /// <summary>
        /// Minimum number of scanlines in unknown linear barcode.
        /// </summary>
		[DefaultValue(8)]
        [Description("Minimum number of scanlines in unknown linear barcode.")]
        public int UnknownLinearMinScanlines
        {
            get
            {
                return _unknownLinearMinScanlines;
            }
            set
            {
                // Math.Max with 4 raises anything smaller to 4 and keeps larger values, with no
                // upper limit: 2 becomes 4, and 12 stays 12.
                _unknownLinearMinScanlines = Math.Max(value, 4);
            }
        }

        /// <summary>
        /// Maximum width of bar in unknown linear barcode.
        /// </summary>
		[DefaultValue(4)]
        [Description("Maximum width of bar in unknown linear barcode.")]
        public int UnknownLinearMaxBarWide
        {
            get
            {
                return _unknownLinearMaxBarWide;
            }
            set
            {
                // The bounds passed to GeometryHelper.ClampInt are 1 and 8.
                _unknownLinearMaxBarWide = GeometryHelper.ClampInt(value, 1, 8);
            }
        }

        /// <summary>
        /// Minimum number of black bars in unknown linear barcode.
        /// </summary>
		[DefaultValue(16)]
        [Description("Minimum number of black bars in unknown linear barcode.")]
        public int UnknownLinearMinBars
        {
            get
            {
                return _unknownLinearMinBars;
            }
            set
            {
                // Math.Max(3, value) lifts 0, 1, 2 and negatives to 3. There is no upper limit and
                // no comparison with UnknownLinearMaxBars, so the minimum can be set above the
                // maximum.
                _unknownLinearMinBars = Math.Max(3, value);
            }
        }

        /// <summary>
        /// Maximum number of black bars in unknown linear barcode.
        /// </summary>
		[DefaultValue(128)]
        [Description("Maximum number of black bars in unknown linear barcode.")]
        public int UnknownLinearMaxBars
        {
            get
            {
                return _unknownLinearMaxBars;
            }
            set
            {
                // Uses the same lower limit of 3 as UnknownLinearMinBars: setting 1 stores 3, and
                // setting 500 stores 500.
                _unknownLinearMaxBars = Math.Max(3, value);
            }
        }

        /// <summary>
        /// Barcode reader removes "peas" from the image with barcodes before barcode search.
        /// </summary>
		[DefaultValue(true)]
        [Description("Barcode reader removes \"peas\" from the image with barcodes before barcode search.")]
        public bool RemovePeas
        {
            get
            {
                return _removePeas;
            }
            set
            {
                _removePeas = value;
            }
        }

        /// <summary>
        /// Barcode reader inverts the image with barcodes before barcode search.
        /// </summary>
		[Description("Barcode reader inverts the image with barcodes before barcode search.")]
        [DefaultValue(false)]
        public bool InvertImageColors
        {
            get
            {
                return _invertImageColors;
            }
            set
            {
                _invertImageColors = value;
            }
        }

        /// <summary>
        /// Maximal number of threads the barcode reader can create for barcode search.
        /// </summary>
		[DefaultValue(1)]
        [Description("Maximal number of threads the barcode reader can create for barcode search.")]
        public int MaximalThreadsCount
        {
            get
            {
                return _maximalThreadsCount;
            }
            set
            {
                // The bounds passed to GeometryHelper.ClampInt are 1 and 64; the public
                // constructor and ReadXml assign _maximalThreadsCount without this call.
                _maximalThreadsCount = GeometryHelper.ClampInt(value, 1, 64);
            }
        }

        /// <summary>
        /// Barcode reader converts Code 39 barcode to Code39 Extended barcode if necessary.
        /// </summary>
		[DefaultValue(true)]
        [Description("Barcode reader converts Code 39 barcode to Code39 Extended barcode if necessary.")]
        public bool UseCode39ExtendedDecodeTable
        {
            get
            {
                return _useCode39ExtendedDecodeTable;
            }
            set
            {
                _useCode39ExtendedDecodeTable = value;
            }
        }

        /// <summary>
        /// Barcode reader interprets FNC4 symbols in Code 128 barcode and shifts barcode characters to extended ASCII table.
        /// </summary>
		[Description("Barcode reader interprets FNC4 symbols in Code 128 barcode and shifts barcode characters to extended ASCII table.")]
        [DefaultValue(true)]
        public bool Code128UseFnc4ShiftToExtendedAsciiTable
        {
            get
            {
                return _code128UseFnc4ShiftToExtendedAsciiTable;
            }
            set
            {
                _code128UseFnc4ShiftToExtendedAsciiTable = value;
            }
        }

        /// <summary>
        /// Barcode reader searches "distorted" DataMatrix barcodes.
        /// </summary>
		[Description("Barcode reader searches \"distorted\" DataMatrix barcodes.")]
        [DefaultValue(true)]
        public bool SearchDistortedDataMatrixBarcodes
        {
            get
            {
                return _searchDistortedDataMatrixBarcodes;
            }
            set
            {
                _searchDistortedDataMatrixBarcodes = value;
            }
        }

        /// <summary>
        /// Barcode reader searches "distorted" QR barcodes.
        /// </summary>
		[DefaultValue(true)]
        [Description("Barcode reader searches \"distorted\" QR barcodes.")]
        public bool SearchDistortedQRBarcodes
        {
            get
            {
                return _searchDistortedQRBarcodes;
            }
            set
            {
                _searchDistortedQRBarcodes = value;
            }
        }

        /// <summary>
        /// Minimal cell size, in pixels, for Data Matrix barcode.
        /// </summary>
		[DefaultValue(2)]
        [Description("Minimal cell size, in pixels, for Data Matrix barcode.")]
        public int DataMatrixMinCellSize
        {
            get
            {
                return _dataMatrixMinCellSize;
            }
            set
            {
                // The bounds passed to GeometryHelper.ClampInt are 2 and 50; ReadXml stores the
                // parsed size without them.
                _dataMatrixMinCellSize = GeometryHelper.ClampInt(value, 2, 50);
            }
        }

        /// <summary>
        /// Checksum type of MSI barcode.
        /// </summary>
		[DefaultValue(Vintasoft.Barcode.BarcodeInfo.MSIChecksumType.Mod10)]
        [Description("Checksum type of MSI barcode.")]
        public Vintasoft.Barcode.BarcodeInfo.MSIChecksumType MSIChecksum
        {
            get
            {
                return _msiChecksum;
            }
            set
            {
                _msiChecksum = value;
            }
        }

        /// <summary>
        /// Barcode reader enables numeric mode in Telepen barcode.
        /// </summary>
		[DefaultValue(false)]
        [Description("Barcode reader enables numeric mode in Telepen barcode.")]
        public bool EnableTelepenNumericMode
        {
            get
            {
                return _enableTelepenNumericMode;
            }
            set
            {
                _enableTelepenNumericMode = value;
            }
        }

        /// <summary>
        /// Barcode reader enables the special automatic recognition mode.
        /// </summary>
		[DefaultValue(false)]
        [Description("Barcode reader enables the special automatic recognition mode.")]
        public bool AutomaticRecognition
        {
            get
            {
                return _automaticRecognition;
            }
            set
            {
                _automaticRecognition = value;
            }
        }

        /// <summary>
        /// Barcode characteristics.
        /// </summary>
		[DefaultValue(BarcodeCharacteristics.Undefinded)]
        [Description("Barcode characteristics.")]
        public BarcodeCharacteristics BarcodeCharacteristics
        {
            get { return _barcodeCharacteristics; }
            // Stored as given; ReadXml fills it with Enum.Parse, and WriteXml always writes it, as
            // the last element.
            set { _barcodeCharacteristics = value; }
        }
        
        /// <summary>
        /// Delegate to the method that should be called for each barcode for check verification.
        /// </summary>
        [XmlIgnore]
        public VerifyBarcodeDelegate VerifyBarcodeMethod
        {
            get
            {
                return _verifyBarcodeMethod;
            }
            set
            {
                // Assigning null clears the delegate, after which InvokeVerifyBarcode calls
                // nothing.
                _verifyBarcodeMethod = value;
            }
        }

        /// <summary>
        /// Barcode reader translates barcode value in GS1 format.
        /// </summary>
        [Description("Barcode reader translates barcode value in GS1 format.")]
        [DefaultValue(true)]
        public bool TryTransmitGS1Value
        {
            get
            {
                return _tryTransmitGs1Value;
            }
            set
            {
                _tryTransmitGs1Value = value;
            }
        }

        /// <summary>
        /// Barcode reader collects information for quality test.
        /// </summary>
        [DefaultValue(false)]
        [Description("Barcode reader collects information for quality test.")]
        public bool CollectTestInformation
        {
            get
            {
                return _collectTestInformation;
            }
            set
            {
                _collectTestInformation = value;
            }
        }

        #endregion


        #region Internal

        /// <summary>
        /// Returns writeValueOnly; this pair of methods is the only access to that field.
        /// </summary>
        internal bool GetCustomFlag()
        {
            return writeValueOnly;
        }

        /// <summary>
        /// Stores the flag; Clone copies it, but no XML element carries it.
        /// </summary>
        internal void SetCustomFlag(bool value)
        {
            writeValueOnly = value;
        }

        #endregion

        #endregion
        

        #region IXmlSerializable Members

        /// <summary>
        /// IXmlSerializable expects null here; no schema describes the elements WriteXml produces.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects the reader on the wrapping start element. The first Read moves to the first
        /// child, and if Read returns false the method stops without consuming anything more. Each
        /// loop pass takes one text-only child element: it records the name before reading, then
        /// parses the text into the matching field. Unknown names are read and dropped, a repeated
        /// name overwrites the earlier value, and absent elements leave fields unchanged. Fields
        /// are written directly, so setter bounds do not apply, and a parse failure throws out of
        /// the loop with earlier fields already assigned.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // Read next XML element
            if (!reader.Read())
                return;
            
            // While end element is not reached
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // Get element name
                string elementName = reader.Name;
                // Get element value
                string elementValue = ReadElementString(reader);

                // Each name comes from the same BlobTextReader call that WriteXml uses for that
                // field, so the two lists must change together. bool.Parse accepts the True or
                // False text that bool.ToString writes. Enum.Parse with ignoreCase false is
                // case-sensitive, but it accepts whatever Enum.ToString produced (names,
                // comma-separated lists or numbers), so written enum values read back.
                if (elementName == BlobTextReader.ReadTextAt4158Length64())
                    _australianPostCustomerInfoFormat = (Vintasoft.Barcode.BarcodeInfo.AustralianPostCustomerInfoFormat)Enum.Parse(typeof(Vintasoft.Barcode.BarcodeInfo.AustralianPostCustomerInfoFormat), elementValue, false);
                else if (elementName == BlobTextReader.ReadTextAt3596Length40())
                    _automaticRecognition = bool.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt2580Length78())
                    _code128UseFnc4ShiftToExtendedAsciiTable = bool.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt3410Length44())
                    _collectTestInformation = bool.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt1088Length42())
                    _dataMatrixMinCellSize = int.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt498Length48())
                    _enableTelepenNumericMode = bool.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt21668Length10())
                    _erode = bool.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt8402Length32())
                    _expectedBarcodes = int.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt4076Length34())
                    _invertImageColors = bool.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt22090Length38())
                    _maximalThreadsCount = int.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt15710Length26())
                    _minConfidence = int.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt3710Length32())
                    _optionalChecksum = bool.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt5118Length20())
                    _removePeas = bool.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt4896Length32())
                    _barcodeType = (BarcodeType)Enum.Parse(typeof(BarcodeType), elementValue, false);
                else if (elementName == BlobTextReader.ReadTextAt4350Length26())
                    _scanDirection = (ScanDirection)Enum.Parse(typeof(ScanDirection), elementValue, false);
                else if (elementName == BlobTextReader.ReadTextAt6036Length24())
                    _scanInterval = int.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt8732Length26())
                    _scanRectangle = ReadRectangle(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt2764Length66())
                    _searchDistortedDataMatrixBarcodes = bool.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt19694Length50())
                    _searchDistortedQRBarcodes = bool.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt258Length18())
                    _threshold = int.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt258Length38())
                    _thresholdIterations = int.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt2190Length24())
                    _thresholdMax = int.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt13130Length24())
                    _thresholdMin = int.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt6928Length26())
                    _thresholdMode = (ThresholdMode)Enum.Parse(typeof(ThresholdMode), elementValue, false);
                else if (elementName == BlobTextReader.ReadTextAt16054Length38())
                    _tryTransmitGs1Value = bool.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt17664Length56())
                    _useCode39ExtendedDecodeTable = bool.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt16520Length22())
                    _msiChecksum = (Vintasoft.Barcode.BarcodeInfo.MSIChecksumType)Enum.Parse(typeof(Vintasoft.Barcode.BarcodeInfo.MSIChecksumType), elementValue, false);
                else if (elementName == BlobTextReader.ReadTextAt4816Length40())
                    _unknownLinearMinBars = int.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt19624Length40())
                    _unknownLinearMaxBars = int.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt4770Length46())
                    _unknownLinearMaxBarWide = int.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt14616Length50())
                    _unknownLinearMinScanlines = int.Parse(elementValue);
                else if (elementName == BlobTextReader.ReadTextAt14254Length44())
                    _barcodeCharacteristics = (BarcodeCharacteristics)Enum.Parse(typeof(BarcodeCharacteristics), elementValue, false);
            }

            // Consume the closing element so the outer reader continues after it
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes one element per setting in a fixed order, using the same names ReadXml matches.
        /// Two elements are conditional: AustralianPostCustomerInfoFormat is written only when it
        /// is not None, and ScanRectangle only when width and height are both nonzero.
        /// RecognitionTimeout, RemovePostnetPlanetCheckSum, VerifyBarcodeMethod, writeValueOnly,
        /// searchEnabled and scanLimit have no element at all.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            // The if has no braces, so it governs only the next call; every later element is
            // written unconditionally.
            if (_australianPostCustomerInfoFormat != Vintasoft.Barcode.BarcodeInfo.AustralianPostCustomerInfoFormat.None)
            WriteElement(writer, BlobTextReader.ReadTextAt4158Length64(), _australianPostCustomerInfoFormat);
            WriteElement(writer, BlobTextReader.ReadTextAt3596Length40(), _automaticRecognition);
            WriteElement(writer, BlobTextReader.ReadTextAt2580Length78(), _code128UseFnc4ShiftToExtendedAsciiTable);
            WriteElement(writer, BlobTextReader.ReadTextAt3410Length44(), _collectTestInformation);
            // A cell size that ReadXml loaded outside 2 to 50 is written back as loaded, since
            // neither path goes through the setter.
            WriteElement(writer, BlobTextReader.ReadTextAt1088Length42(), _dataMatrixMinCellSize);
            WriteElement(writer, BlobTextReader.ReadTextAt498Length48(), _enableTelepenNumericMode);
            WriteElement(writer, BlobTextReader.ReadTextAt21668Length10(), _erode);
            WriteElement(writer, BlobTextReader.ReadTextAt8402Length32(), _expectedBarcodes);
            WriteElement(writer, BlobTextReader.ReadTextAt4076Length34(), _invertImageColors);
            // From here values come through property getters rather than fields; each getter
            // returns its field unchanged, so the text is the same either way.
            WriteElement(writer, BlobTextReader.ReadTextAt22090Length38(), MaximalThreadsCount);
            WriteElement(writer, BlobTextReader.ReadTextAt15710Length26(), MinConfidence);
            WriteElement(writer, BlobTextReader.ReadTextAt3710Length32(), OptionalCheckSum);
            WriteElement(writer, BlobTextReader.ReadTextAt5118Length20(), RemovePeas);
            WriteElement(writer, BlobTextReader.ReadTextAt4896Length32(), this.ScanBarcodeTypes);
            WriteElement(writer, BlobTextReader.ReadTextAt4350Length26(), this.ScanDirection);
            WriteElement(writer, BlobTextReader.ReadTextAt6036Length24(), ScanInterval);
            // A width or height of 0 skips the element, so Rectangle(10, 20, 0, 50) is not
            // written, and a later ReadXml leaves the reading instance's _scanRectangle as it was.
            if ((ScanRectangle.Width != 0) && (ScanRectangle.Height != 0))
                WriteElement(writer, BlobTextReader.ReadTextAt8732Length26(), WriteRectangle(ScanRectangle));
            WriteElement(writer, BlobTextReader.ReadTextAt2764Length66(), SearchDistortedDataMatrixBarcodes);
            WriteElement(writer, BlobTextReader.ReadTextAt19694Length50(), SearchDistortedQRBarcodes);
            // Threshold appears in the XML although ToString omits it; a value set by
            // SetThresholdValue is written exactly as stored.
            WriteElement(writer, BlobTextReader.ReadTextAt258Length18(), Threshold);
            WriteElement(writer, BlobTextReader.ReadTextAt258Length38(), ThresholdIterations);
            WriteElement(writer, BlobTextReader.ReadTextAt2190Length24(), ThresholdMax);
            WriteElement(writer, BlobTextReader.ReadTextAt13130Length24(), ThresholdMin);
            WriteElement(writer, BlobTextReader.ReadTextAt6928Length26(), this.ThresholdMode);
            WriteElement(writer, BlobTextReader.ReadTextAt16054Length38(), TryTransmitGS1Value);
            WriteElement(writer, BlobTextReader.ReadTextAt17664Length56(), UseCode39ExtendedDecodeTable);
            WriteElement(writer, BlobTextReader.ReadTextAt16520Length22(), MSIChecksum);
            WriteElement(writer, BlobTextReader.ReadTextAt4816Length40(), UnknownLinearMinBars);
            WriteElement(writer, BlobTextReader.ReadTextAt19624Length40(), UnknownLinearMaxBars);
            WriteElement(writer, BlobTextReader.ReadTextAt4770Length46(), UnknownLinearMaxBarWide);
            WriteElement(writer, BlobTextReader.ReadTextAt14616Length50(), UnknownLinearMinScanlines);
            WriteElement(writer, BlobTextReader.ReadTextAt14254Length44(), BarcodeCharacteristics);
        }

        #region Helper methods

        /// <summary>
        /// Writes the value's ToString text as a simple element: bools give True or False, enums
        /// their names, and ints a decimal number. A null elementValue would throw from ToString;
        /// every caller in this class passes a boxed value or the string from WriteRectangle.
        /// </summary>
        private static void WriteElement(XmlWriter writer, string elementName, object elementValue)
        {
            writer.WriteElementString(elementName, elementValue.ToString());
        }

        /// <summary>
        /// XmlReader.ReadElementString returns the element's text and moves the reader past its end
        /// tag, which is what advances the loop in ReadXml; it throws XmlException when the element
        /// holds child elements.
        /// </summary>
        private static string ReadElementString(XmlReader reader)
        {
            return reader.ReadElementString();
        }

        /// <summary>
        /// Returns an empty string when width or height is 0; otherwise X, Y, Width and Height fill
        /// the format string from BlobTextReader in that order. ReadRectangle parses only four
        /// ';'-separated integers, so the format must produce that shape for a rectangle to
        /// round-trip.
        /// </summary>
        private static string WriteRectangle(Rectangle rectangle)
        {
            if (rectangle.Width == 0 || rectangle.Height == 0)
                return "";
            else
                return string.Format(BlobTextReader.ReadTextAt24488Length30(), rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        /// <summary>
        /// Turns the text written by WriteRectangle back into a Rectangle, falling back to the
        /// all-zero rectangle rather than throwing when the part count is wrong.
        /// </summary>
        private static Rectangle ReadRectangle(string value)
        {
            Rectangle rectangle = new Rectangle();
            // Empty text yields the all-zero rectangle that WriteRectangle maps to an empty
            // string.
            if (value == "") return rectangle;
            // Split on ';' keeps empty parts, so 10;;300;40 has four parts and int.Parse throws on
            // the empty one.
            string[] mas = value.Split(';');
            // Any count other than four returns the all-zero rectangle: 10;20;300;40 gives X 10, Y
            // 20, Width 300 and Height 40, while 10;20;300 gives all zeros. A part that is not an
            // integer makes int.Parse throw FormatException.
            if (mas.Length == 4)
            {
                rectangle.X = int.Parse(mas[0]);
                rectangle.Y = int.Parse(mas[1]);
                rectangle.Width = int.Parse(mas[2]);
                rectangle.Height = int.Parse(mas[3]);
            }
            return rectangle;
        }
        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Creates a new ReaderSettings object that is a copy of the current instance.
        /// </summary>
        public ReaderSettings Clone()
        {
            // Returns an independent instance: changing a property on the clone leaves this one
            // untouched, though both call the same VerifyBarcodeMethod delegate.
            return new ReaderSettings(this);
        }
        
        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>Returns a string that represents the current object.</returns>
        public override string ToString()
        {
            // Builds 28 lines, one per setting. Each comes from a BlobTextReader format string
            // given the property's current value, and AppendLine ends it with Environment.NewLine.
            // The order differs from WriteXml, and Threshold, Erode, TryTransmitGS1Value,
            // CollectTestInformation, RemovePostnetPlanetCheckSum, RecognitionTimeout and
            // VerifyBarcodeMethod are not listed.
            StringBuilder sb = new StringBuilder();
            
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt23306Length52(), this.AutomaticRecognition));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt12106Length76(), this.AustralianPostCustomerInfoFormat));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt11046Length90(), this.Code128UseFnc4ShiftToExtendedAsciiTable));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt9396Length54(), this.DataMatrixMinCellSize));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt4076Length46(), this.InvertImageColors));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt8402Length44(), this.ExpectedBarcodes));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt4000Length60(), this.EnableTelepenNumericMode));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt22090Length50(), this.MaximalThreadsCount));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt15710Length38(), this.MinConfidence));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt3710Length44(), this.OptionalCheckSum));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt5118Length32(), this.RemovePeas));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt4896Length44(), this.ScanBarcodeTypes));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt4350Length38(), this.ScanDirection));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt6036Length36(), this.ScanInterval));
            // ScanRectangle is formatted through Rectangle's own ToString, not WriteRectangle, so
            // an all-zero rectangle still produces a line.
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt11194Length38(), this.ScanRectangle));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt2764Length78(), this.SearchDistortedDataMatrixBarcodes));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt4974Length44(), this.SearchDistortedQRBarcodes));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt1200Length34(), this.ThresholdMin));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt788Length34(), this.ThresholdMax));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt258Length50(), this.ThresholdIterations));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt21176Length38(), this.ThresholdMode));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt19816Length68(), this.UseCode39ExtendedDecodeTable));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt23366Length34(), this.MSIChecksum));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt22724Length52(), this.UnknownLinearMinBars));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt22036Length52(), this.UnknownLinearMaxBars));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt12336Length58(), this.UnknownLinearMaxBarWide));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt20788Length62(), this.UnknownLinearMinScanlines));
            sb.AppendLine(string.Format(BlobTextReader.ReadTextAt23510Length56(), this.BarcodeCharacteristics));

            return sb.ToString();
        }


        /// <summary>
        /// Runs the verification delegate for one found barcode, passing it the reader and the
        /// barcode. With no delegate set it does nothing, and any exception the delegate throws
        /// reaches the caller.
        /// </summary>
        internal void InvokeVerifyBarcode(BarcodeReader barcodeReader, IBarcodeInfo barcode)
        {
            if (VerifyBarcodeMethod != null)
                VerifyBarcodeMethod(barcodeReader, barcode);
        }

        /// <summary>
        /// Writes _threshold directly, skipping the 0 to 765 bounds of the Threshold setter, so the
        /// value is stored exactly as passed.
        /// </summary>
        internal void SetThresholdValue(int value)
        {
            _threshold = value;
        }

        #endregion
    }
}
