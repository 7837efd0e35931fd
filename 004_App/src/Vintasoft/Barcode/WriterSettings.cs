using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Vintasoft.Barcode.BarcodeInfo;
using App.Strings;

namespace Vintasoft.Barcode
{
    /// <summary>
    /// Settings for barcode writer.
    /// </summary>
    [TypeConverter( typeof( WriterSettingsConverter ) )]
    public sealed class WriterSettings : IXmlSerializable, System.ComponentModel.ISupportInitialize
    {
        /// <summary>
        /// DefaultMargin is a constant and does not feed the Padding default of 1.
        /// </summary>
        internal const int DefaultMargin = 12;

        // Barcode value
        string _value = "";
        // Printable value
        string _printableValue = "";
        int _widthOverride;
        string _headerText;
        string _trailerText;
        string _footerText;
        // Width in pixels
        int _widthPixels;

        // True if execution of property changed event is hold on
        bool _initializing;
        // True if property changed
        bool _changedDuringInit;

        // Color
        Color _foreColor = System.Drawing.Color.Black;
        // Background color
        Color _backColor = System.Drawing.Color.White;

        // Pixel format of barcode image
        BarcodeImagePixelFormat _pixelFormat = BarcodeImagePixelFormat.Indexed1;
        // Minimal width
        int _minWidth = 3;

        // Resolution in dpi (Default value = 96dpi)
        double _resolution = 96;
        // Padding
        int _padding = 1;

        // Bars ratio
        double _barsRatio = 2;

        // Adjustment of bar width
        double _barsWidthAdjustment;

        /// <summary>
        /// Encoding mode for Code128-barcode
        /// </summary>
        Code128EncodingMode _code128EncodingMode = Code128EncodingMode.Undefined;

        /// <summary>
        /// EAN Subtype
        /// </summary>
        EANSubtype _eanSubtype;

        /// <summary>
        /// PDF417 Barcode row height
        /// </summary>
        int _pdf417RowHeight = 4;

        /// <summary>
        /// Barcode height in pixels
        /// </summary>
        int _height = 100;

        BarcodeType _barcode;

        // Symbol type for DataMatrix barcode
        DataMatrixSymbolType _dataMatrixSymbol;
        // Encoding mode for DataMatrix barcode
        DataMatrixEncodingMode _dataMatrixEncodingMode;

        // Version of QR symbol
        QRSymbolVersion _qrSymbol = QRSymbolVersion.Undefined;

        // Error correction level of QR symbol
        QRErrorCorrectionLevel _qrErrorCorrectionLevel = QRErrorCorrectionLevel.M;

        // Encoding mode of QR symbol
        QREncodingMode _qrEncodingMode = QREncodingMode.Undefined;

        // The number of rows of PDF417 symbol
        int _pdf417Rows = -1;
        // The number of columns of PDF417 symbol
        int _pdf417Columns = -1;

        // Error correction level of PDF417 symbol
        PDF417ErrorCorrectionLevel _pdf417ErrorCorrectionLevel = PDF417ErrorCorrectionLevel.Undefined;

        // Encoding mode of PDF417 symbol
        PDF417EncodingMode _pdf417EncodingMode = PDF417EncodingMode.Undefined;

        /// <summary>
        /// Number of MicroPDF417-code columns
        /// </summary>
        int _microPdf417Columns;

        /// <summary>
        /// Encoding mode of MicroPDF417 symbol
        /// </summary>
        PDF417EncodingMode _microPdf417EncodingMode = PDF417EncodingMode.Undefined;

        /// <summary>
        /// Symbol type of Micro PDF417 symbol
        /// </summary>
        MicroPDF417SymbolType _microPdf417Symbol;

        /// <summary>
        /// Row height of MicroPDF417 symbol
        /// </summary>
        int _microPdf417RowHeight = 2;

        /// <summary>
        /// Optional checksum
        /// </summary>
        bool _optionalCheckSum;

        /// <summary>
        /// Use extended encode table of Code39 barcode
        /// </summary>
        bool _useCode39ExtendedEncodeTable = true;

        /// <summary>
        /// Font of barcode text
        /// </summary>
        Font _valueFont;

        /// <summary>
        /// Padding of barcode value
        /// </summary>
        int _valueGap;

        /// <summary>
        /// Show barcode value
        /// </summary>
        bool _valueVisible = true;

        /// <summary>
        /// Show barcode value for two-dimensional barcodes
        /// </summary>
        bool _value2DVisible;

        /// <summary>
        /// Add space between letters to fit the text in the barcode image
        /// </summary>
        bool _valueAutoLetterSpacing = true;

        /// <summary>
        /// 0.5 - 1.7, multiplier of Australia post barcode symbols
        /// </summary>
        double _postBarcodesADMultiplier = 1;


        // Format of Australian Post Customer Information
        AustralianPostCustomerInfoFormat _australianPostCustomerInfoFormat;

        /// <summary>
        /// True if RSS-14 is stacked
        /// </summary>
        bool _rss14StackedOmnidirectional;

        /// <summary>
        /// Vertical Data Characters Per Row for RSS Expanded Stacked
        /// </summary>
        int _rssExpandedStackedSegmentPerRow = 4;

        /// <summary>
        /// True if RSS-Code contains sequences
        /// </summary>
        bool _rssLinkageFlag;

        /// <summary>
        /// Resolution of MaxiCode in dpi (Default value = 300dpi)
        /// </summary>
        double _maxiCodeResolution = 300;

        /// <summary>
        /// The encoding mode of MaxiCode symbol
        /// </summary>
        MaxiCodeEncodingMode _maxiCodeEncodingMode = MaxiCodeEncodingMode.Mode4;

        /// <summary>
        /// Symbol type of Aztec symbol
        /// </summary>
        AztecSymbolType _aztecSymbol;
        /// <summary>
        /// Error correction percent of Aztec symbol
        /// </summary>
        double _aztecErrorCorrectionDataPercent = 25;

        /// <summary>
        /// Number of Aztec symbol data layers
        /// </summary>
        int _aztecDataLayers;

        /// <summary>
        /// Encoding mode of Aztec symbol
        /// </summary>
        AztecEncodingMode _aztecEncodingMode = AztecEncodingMode.Undefined;

        /// <summary>
        /// Checksum for MSI barcode
        /// </summary>
        MSIChecksumType _msiChecksum = MSIChecksumType.Mod10;


        // True if do not execute event handler
        bool _eventsSuppressed;

        // Property changed
        EventHandler _changed;

        /// <summary>
        /// Determines whether Telepen barcode is encoded in numeric mode.
        /// </summary>
        bool _enableTelepenNumericMode;

        /// <summary>
        /// whether need to replace special symbols
        /// </summary>
        bool _processSpecialSymbols = true;

        /// <summary>
        /// Writer settings.
        /// </summary>
        public WriterSettings()
        {
        }

        // ctor, used by Clone
        private WriterSettings(WriterSettings settings)
        {
        }

        /// <summary>
        /// Barcode value
        /// </summary>
        public string Value
        {
            // Only _value is returned; the setter stores nothing and raises no Changed event, so
            // Value stays the empty string.
            get
            {
                return _value;
            }
            set
            {
            }
        }

        /// <summary>
        /// Priting value.
        /// </summary>
        public string PrintableValue
        {
            get
            {
                return _printableValue;
            }
            set
            {
                // Null becomes an empty string, so PrintableValue never returns null.
                if (value == null)
                    _printableValue = "";
                else
                    _printableValue = value;

                OnChanged();
            }
        }

        /// <summary>
        /// Value items of barcode
        /// </summary>
        [Browsable(false)]
        public ValueItemBase[] ValueItems
        {
            get
            {
                return _valueItems;
            }
            set
            {
                _valueItems = value;
                OnChanged();
            }
        }
        ValueItemBase[] _valueItems;

        /// <summary>
        /// Barcode type
        /// </summary>
        public BarcodeType Barcode
        {
            get
            {
                return _barcode;
            }
            set
            {
                // Changed is raised only when the type really changes; this also affects where
                // Resolution reads and writes.
                if (_barcode != value)
                {
                    _barcode = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Foreground color
        /// </summary>
        public Color ForeColor
        {
            get
            {
                return _foreColor;
            }
            set
            {
                _foreColor = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Background color
        /// </summary>
        public Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                _backColor = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Pixel format of barcode image.
        /// </summary>
        public BarcodeImagePixelFormat PixelFormat
        {
            get
            {
                return _pixelFormat;
            }
            set
            {
                _pixelFormat = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Minimal width of barcode in pixels.
        /// It is used to create auto-width barcodes.
        /// </summary>
        public int MinWidth
        {
            get
            {
                return _minWidth;
            }
            set
            {
                if (value != _minWidth)
                {
                    // The new value is compared before clamping, so a value outside 2..1024 that
                    // clamps to the current width still raises Changed. Setting it clears the
                    // fixed pixel width to -1, and SetWidthPixels in turn sets this to -1.
                    _minWidth = GeometryHelper.ClampInt(value, 2, 1024);
                    _widthPixels = -1;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Resolution in dpi (Default value = 96dpi)
        /// </summary>
        public double Resolution
        {
            get
            {
                // MaxiCode has its own resolution (300 dpi by default); every other type shares
                // _resolution (96 dpi), and ToPixels uses whichever applies.
                if (_barcode == BarcodeType.MaxiCode)
                {
                    return _maxiCodeResolution;
                }
                else
                {
                    //default value = 96dpi
                    return _resolution;
                }
            }
            set
            {
                if (_barcode == BarcodeType.MaxiCode)
                {
                    // For MaxiCode this goes through MaxiCodeResolution, which clamps to 200..9600
                    // dpi; other types store the value with no clamp.
                    MaxiCodeResolution = value;
                }
                else
                {
                    _resolution = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Padding of bars in narrow bar units.
        /// </summary>
        public int Padding
        {
            get
            {
                return _padding;
            }
            set
            {
                // Lowest value is 1; values below are raised to 1.
                _padding = GeometryHelper.ClampInt(value, 1, int.MaxValue);
                OnChanged();
            }
        }

        /// <summary>
        /// Bars width ratio
        /// </summary>
        public double BarsRatio
        {
            get
            {
                return _barsRatio;
            }
            set
            {
                // The ratio is clamped to 1.5..3, so 4 is stored as 3.
                _barsRatio = GeometryHelper.ClampDouble(value, 1.5, 3);
                OnChanged();
            }
        }

        /// <summary>
        /// Adjustment of bar width
        /// </summary>
        public double BarsWidthAdjustment
        {
            get
            {
                return _barsWidthAdjustment;
            }
            set
            {
                // Clamped to -0.3..0.3.
                _barsWidthAdjustment = GeometryHelper.ClampDouble(value, -0.3, 0.3);
                OnChanged();
            }
        }

        /// <summary>
        /// Encoding mode for Code128-barcode
        /// </summary>
        public Code128EncodingMode Code128EncodingMode
        {
            get
            {
                return _code128EncodingMode;
            }
            set
            {
                _code128EncodingMode = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Subtype of EAN barcode
        /// </summary>
        public EANSubtype EANSubtype
        {
            get
            {
                return _eanSubtype;
            }
            set
            {
                _eanSubtype = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Row height for PDF417 barcode
        /// </summary>
        public int PDF417RowHeight
        {
            get
            {
                return _pdf417RowHeight;
            }
            set
            {
                // PDF417 rows are clamped to a height of 2..64.
                _pdf417RowHeight = GeometryHelper.ClampInt(value, 2, 64);
                OnChanged();
            }
        }

        /// <summary>
        /// Barcode Height
        /// </summary>
        public int Height
        {
            get
            {
                return _height;
            }
            set
            {
                // Clamped to 3..4096 first, then compared, so a value that clamps to the current
                // height raises no Changed event.
                value = GeometryHelper.ClampInt(value, 3, 4096);
                if (_height != value)
                {
                    _height = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Symbol type of DataMatrix barcode
        /// </summary>
        public DataMatrixSymbolType DataMatrixSymbol
        {
            get
            {
                return _dataMatrixSymbol;
            }
            set
            {
                _dataMatrixSymbol = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Encoding mode for DataMatrix barcode
        /// </summary>
        public DataMatrixEncodingMode DataMatrixEncodingMode
        {
            get
            {
                return _dataMatrixEncodingMode;
            }
            set
            {
                _dataMatrixEncodingMode = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Version of QR symbol
        /// </summary>
        public QRSymbolVersion QRSymbol
        {
            get
            {
                return _qrSymbol;
            }
            set
            {
                _qrSymbol = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Level of correction for QR-symbol
        /// </summary>
        public QRErrorCorrectionLevel QRErrorCorrectionLevel
        {
            get
            {
                return _qrErrorCorrectionLevel;
            }
            set
            {
                _qrErrorCorrectionLevel = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Encoding mode for QR-barcode
        /// </summary>
        public QREncodingMode QREncodingMode
        {
            get
            {
                return _qrEncodingMode;
            }
            set
            {
                _qrEncodingMode = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Number of PDF417-code rows
        /// </summary>
        public int PDF417Rows
        {
            get
            {
                return _pdf417Rows;
            }
            // The setter discards the value and raises no event, so the row count always stays -1.
            set { }
        }

        /// <summary>
        /// Number of PDF417-code columns
        /// </summary>
        public int PDF417Columns
        {
            get
            {
                return _pdf417Columns;
            }
            // Raises Changed but stores nothing, so the column count stays -1.
            set
            {
                OnChanged();
            }
        }

        /// <summary>
        /// Level of correction for PDF417-code
        /// </summary>
        public PDF417ErrorCorrectionLevel PDF417ErrorCorrectionLevel
        {
            get
            {
                return _pdf417ErrorCorrectionLevel;
            }
            set
            {
                _pdf417ErrorCorrectionLevel = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Encoding mode for PDF417-barcode
        /// </summary>
        public PDF417EncodingMode PDF417EncodingMode
        {
            get
            {
                return _pdf417EncodingMode;
            }
            set
            {
                _pdf417EncodingMode = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Number of MicroPDF417-code columns
        /// </summary>
        public int MicroPDF417Columns
        {
            get
            {
                return _microPdf417Columns;
            }
            // Raises Changed but stores nothing, so the column count stays 0.
            set
            {
                OnChanged();
            }
        }

        /// <summary>
        /// Encoding mode for MicroPDF417-barcode
        /// </summary>
        public PDF417EncodingMode MicroPDF417EncodingMode
        {
            get
            {
                return _microPdf417EncodingMode;
            }
            set
            {
                _microPdf417EncodingMode = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Symbol type of Micro PDF417 symbol
        /// </summary>
        public MicroPDF417SymbolType MicroPDF417Symbol
        {
            get
            {
                return _microPdf417Symbol;
            }
            set
            {
                _microPdf417Symbol = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Row height for Micro PDF417 barcode
        /// </summary>
        public int MicroPDF417RowHeight
        {
            get
            {
                return _microPdf417RowHeight;
            }
            set
            {
                _microPdf417RowHeight = GeometryHelper.ClampInt(value, 2, 64);
                OnChanged();
            }
        }

        /// <summary>
        /// Check sum state
        /// </summary>
        public bool OptionalCheckSum
        {
            get
            {
                return _optionalCheckSum;
            }
            set
            {
                _optionalCheckSum = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Determines whether the Code39 barcode will be encoded using ANSI character set, otherwise base Code39 character set.
        /// </summary>
        public bool UseCode39ExtendedEncodeTable
        {
            get
            {
                return _useCode39ExtendedEncodeTable;
            }
            set
            {
                _useCode39ExtendedEncodeTable = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets the font of barcode value text.
        /// </summary>
        /// <value>Font of barcode text</value>
        public Font ValueFont
        {
            get
            {
                return _valueFont;
            }
            set
            {
                _valueFont = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Padding of barcode value
        /// </summary>
        public int ValueGap
        {
            get
            {
                return _valueGap;
            }
            set
            {
                // Clamped to ±Height using the height at the time of the call; changing Height
                // later does not clamp the gap again.
                _valueGap = GeometryHelper.ClampInt(value, -Height, Height);
                OnChanged();
            }
        }

        /// <summary>
        /// Show barcode value
        /// </summary>
        public bool ValueVisible
        {
            get
            {
                return _valueVisible;
            }
            set
            {
                _valueVisible = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Show value for two-diemensional barcodes
        /// </summary>
        public bool Value2DVisible
        {
            get
            {
                return _value2DVisible;
            }
            set
            {
                _value2DVisible = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Add space to fit the text in the barcode image
        /// </summary>
        public bool ValueAutoLetterSpacing
        {
            get
            {
                return _valueAutoLetterSpacing;
            }
            set
            {
                _valueAutoLetterSpacing = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Determines whether Telepen barcode is encoded in numeric mode.
        /// </summary>
        public bool EnableTelepenNumericMode
        {
            get
            {
                return _enableTelepenNumericMode;
            }
            set
            {
                _enableTelepenNumericMode = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Australian Post barcode symbols multiplier
        /// </summary>
        public double PostBarcodesADMultiplier
        {
            get
            {
                return _postBarcodesADMultiplier;
            }
            set
            {
                _postBarcodesADMultiplier = GeometryHelper.ClampDouble(value, 0.5, 1.7);
                OnChanged();
            }
        }

        /// <summary>
        /// Format of Australian Post Customer Information
        /// </summary>
        public AustralianPostCustomerInfoFormat AustralianPostCustomerInfoFormat
        {
            get
            {
                return _australianPostCustomerInfoFormat;
            }
            set
            {
                _australianPostCustomerInfoFormat = value;
                OnChanged();
            }
        }

        /// <summary>
        /// True if RSS-14 is stacked.
        /// Stacked Omnidirectional Barcode.
        /// </summary>
        public bool RSS14StackedOmnidirectional
        {
            get
            {
                return _rss14StackedOmnidirectional;
            }
            set
            {
                _rss14StackedOmnidirectional = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Vertical Data Characters Per Row for RSS Expanded Stacked
        /// </summary>
        public int RSSExpandedStackedSegmentPerRow
        {
            get
            {
                return _rssExpandedStackedSegmentPerRow;
            }
            set
            {
                // if value is not even number
                if (!GeometryHelper.IsEven(value))
                    value += 1;

                _rssExpandedStackedSegmentPerRow = GeometryHelper.ClampInt(value, 2, 20);
                OnChanged();
            }
        }

        /// <summary>
        /// True if RSS-Code contains sequences
        /// </summary>
        public bool RSSLinkageFlag
        {
            get
            {
                return _rssLinkageFlag;
            }
            set
            {
                _rssLinkageFlag = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Resolution of MaxiCode in dpi (Default value = 300dpi)
        /// </summary>
        public double MaxiCodeResolution
        {
            get
            {
                return _maxiCodeResolution;
            }
            set
            {
                // Clamped to 200..9600 dpi.
                _maxiCodeResolution = Math.Min(Math.Max(200, value), 9600);
                OnChanged();
            }
        }

        /// <summary>
        /// The encoding mode of MaxiCode symbol.
        /// </summary>
        public MaxiCodeEncodingMode MaxiCodeEncodingMode
        {
            get
            {
                return _maxiCodeEncodingMode;
            }
            set
            {
                _maxiCodeEncodingMode = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Symbol type of Aztec symbol
        /// </summary>
        public AztecSymbolType AztecSymbol
        {
            get
            {
                return _aztecSymbol;
            }
            set
            {
                _aztecSymbol = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Minimum percentage of Error Correction
        /// </summary>
        public double AztecErrorCorrectionDataPercent
        {
            get
            {
                return _aztecErrorCorrectionDataPercent;
            }
            set
            {
                // Clamped to 0..99 percent.
                _aztecErrorCorrectionDataPercent = GeometryHelper.ClampDouble(value, 0.0, 99.0);
                OnChanged();
            }
        }

        /// <summary>
        /// Number of data layers of Aztec symbol.
        /// </summary>
        public int AztecDataLayers
        {
            get
            {
                return _aztecDataLayers;
            }
            set
            {
                // Clamped to 0..32 layers.
                _aztecDataLayers = GeometryHelper.ClampInt(value, 0, 32);
                OnChanged();
            }
        }

        /// <summary>
        /// Encoding mode of Aztec symbol
        /// </summary>
        public AztecEncodingMode AztecEncodingMode
        {
            get
            {
                return _aztecEncodingMode;
            }
            set
            {
                _aztecEncodingMode = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Checksum for MSI barcode
        /// </summary>
        public MSIChecksumType MSIChecksum
        {
            get
            {
                return _msiChecksum;
            }
            set
            {
                _msiChecksum = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to replace ASCII symbols 146, 147, 148, and 255 with corresponding special symbols or not.
        /// </summary>
        /// <value>If <b>true</b> then ASCII symbols 146, 147, 148, and 255 will be automatically replaced with corresponding special symbols.</value>
        public bool ProcessSpecialSymbols
        {
            get
            {
                return _processSpecialSymbols;
            }
            set
            {
                _processSpecialSymbols = value;
                OnChanged();
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        internal int GetWidthOverride()
        {
            return _widthOverride;
        }

        internal void SetWidthOverride(int value)
        {
            _widthOverride = value;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        internal string GetHeaderText()
        {
            return _headerText;
        }

        internal void SetHeaderText(string value)
        {
            _headerText = value;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        internal string GetTrailerText()
        {
            return _trailerText;
        }

        internal void SetTrailerText(string value)
        {
            _trailerText = value;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        internal string GetFooterText()
        {
            return _footerText;
        }

        internal void SetFooterText(string value)
        {
            _footerText = value;
        }

        /// <summary>
        /// Width in pixels
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        internal int GetWidthPixels()
        {
            return _widthPixels;
        }

        // set width of the barcode in pixels
        internal void SetWidthPixels(int value)
        {
            _widthPixels = value;
            // A fixed pixel width and automatic width exclude each other: -1 turns autosize off,
            // and setting MinWidth clears this value to -1.
            _minWidth = -1; //cancel autosize
        }

        /// <summary>
        /// Do not execute event handler
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        internal bool GetEventsSuppressed()
        {
            return _eventsSuppressed;
        }

        /// <summary>
        /// Do not execute event handler
        /// </summary>
        internal void SetEventsSuppressed(bool value)
        {
            _eventsSuppressed = value;
        }

        /// <summary>
        /// Barcode settings changed
        /// </summary>
        public event EventHandler Changed
        {
            add { _changed += value; }
            remove { _changed -= value; }
        }

        /// <summary>
        /// This method is reserved and should not be used.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public XmlSchema GetSchema()
        {
            // Returns null, as IXmlSerializable implementations normally do.
            return null;
        }

        /// <summary>
        /// XML-deserialization
        /// </summary>
        /// <param name="reader">Parameter reserved</param>
        public void ReadXml(XmlReader reader)
        {
        }

        /// <summary>
        /// XML-serialization
        /// </summary>
        /// <param name="writer">Parameter reserved</param>
        public void WriteXml(XmlWriter writer)
        {
        }

        /// <summary>
        /// Set min width in millimeters, inches or centimeters.
        /// </summary>
        /// <param name="value">Minimal width</param>
        /// <param name="units">Unit of measurement: Millimeters, Inches or Centimeters</param>
        public void SetMinWidth(double value, UnitOfMeasure units)
        {
            // Goes through the MinWidth setter, so the result is clamped to 2..1024 pixels.
            MinWidth = ToPixels(value, units);
        }

        /// <summary>
        /// Set width in millimeters, inches or centimeters.
        /// </summary>
        /// <param name="value">Width.</param>
        /// <param name="units">Unit of measurement: Millimeters, Inches or Centimeters</param>
        public void SetWidth(double value, UnitOfMeasure units)
        {
            // The setter raises no Changed event.
            SetWidthPixels(ToPixels(value, units));
        }

        /// <summary>
        /// Set height in millimeters, inches or centimeters.
        /// </summary>
        /// <param name="value">Height.</param>
        /// <param name="units">Unit of measurement: Millimeters, Inches or Centimeters</param>
        public void SetHeight(double value, UnitOfMeasure units)
        {
            Height = ToPixels(value, units);
        }

        /// <summary>
        /// Clone settings
        /// </summary>
        public WriterSettings Clone()
        {
            // The copying constructor takes no values from the source, so the clone has default
            // settings.
            return new WriterSettings(this);
        }

        /// <summary>
        /// BeginInit-method in ISupportInitialize-interface
        /// </summary>
        public void BeginInit()
        {
            _initializing = true;
        }

        /// <summary>
        /// EndInit-method in ISupportInitialize-interface
        /// </summary>
        public void EndInit()
        {
            _initializing = false;
            // Changes made between BeginInit and EndInit are raised once as a single Changed event
            // here.
            if (_changedDuringInit) OnChanged();
        }

        private int ToPixels(double value, UnitOfMeasure units)
        {
            // Units other than inches, centimetres and millimetres are treated as pixels and only
            // rounded.
            UnitOfMeasure units2 = units;
            switch (units2)
            {
                case UnitOfMeasure.Inches:
                    value *= this.Resolution;
                    break;
                case UnitOfMeasure.Centimeters:
                    value = value * Resolution / 2.54f;
                    break;
                case UnitOfMeasure.Millimeters:
                    // Uses the resolution for the current barcode type, e.g. 25.4 mm at 96 dpi
                    // gives 96 pixels.
                    value = value * Resolution / 25.4f;
                    break;
            }
            return GeometryHelper.RoundToInt(value);
        }

        void OnChanged()
        {
            // While initialising, the change is only recorded; otherwise the flag is cleared and
            // the event is raised unless suppressed.
            if (_initializing) _changedDuringInit = true;
            else
            {
                _changedDuringInit = false;
                if (!_eventsSuppressed && _changed != null) _changed(this, EventArgs.Empty);
            }
        }
    }
}
