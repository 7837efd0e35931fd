using System;
using System.Drawing;

using App.Strings;

using Vintasoft.Barcode.BarcodeInfo;

namespace Vintasoft.Barcode.QualityTests
{
    /// <summary>
    /// 1D barcode quality test that is based on ISO/IEC 15416 standard.
    /// </summary>
    public class ISO15416QualityTest
    {
        #region Fields

        bool invertColors;
        BarcodeInfo1D barcodeInfo;
        int scanlineCount;

        double overallSymbolGradeValue;
        ISO15416QualityGrade overallSymbolGrade = ISO15416QualityGrade.Unavailable;
        bool differentDecodedValues = false;

        ISO15416SymbolComponentQualityTest[] symbolComponentQualityTests;

        #endregion


        #region Constructors

        /// <overloads>
        /// Initializes a new instance of the <see cref="ISO15416QualityTest"/> class.
        /// </overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="ISO15416QualityTest"/> class.
        /// </summary>
        /// <param name="barcodeInfo">Information about barcode.</param>
        /// <param name="barcodeImage">Barcode image.</param>
        /// <exception cref="System.NotSupportedException">Not supported barcode type.</exception>
        public ISO15416QualityTest(BarcodeInfo1D barcodeInfo, System.Drawing.Image barcodeImage)
            : this(barcodeInfo, barcodeImage, false, int.MaxValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ISO15416QualityTest"/> class.
        /// </summary>
        /// <param name="barcodeInfo">Information about barcode.</param>
        /// <param name="barcodeImage">Barcode image.</param>
        /// <param name="scanlineCount">Barcode scanline count.</param>
        /// <exception cref="System.NotSupportedException">Not supported barcode type.</exception>
        public ISO15416QualityTest(BarcodeInfo1D barcodeInfo, System.Drawing.Image barcodeImage, int scanlineCount)
            : this(barcodeInfo, barcodeImage, false, scanlineCount)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ISO15416QualityTest"/> class.
        /// </summary>
        /// <param name="barcodeInfo">Information about barcode.</param>
        /// <param name="barcodeImage">Barcode image.</param>
        /// <param name="invertImageColors">Indicates that image colors must be inverted.</param>
        /// <exception cref="System.NotSupportedException">Not supported barcode type.</exception>
        public ISO15416QualityTest(BarcodeInfo1D barcodeInfo, System.Drawing.Image barcodeImage, bool invertImageColors)
            : this(barcodeInfo, barcodeImage, invertImageColors, int.MaxValue)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ISO15416QualityTest"/> class.
        /// </summary>
        /// <param name="barcodeInfo">Information about barcode.</param>
        /// <param name="barcodeImage">Barcode image.</param>
        /// <param name="invertImageColors">Indicates that image colors must be inverted.</param>
        /// <param name="scanlineCount">Barcode scanline count.</param>
        /// <exception cref="System.NotSupportedException">Not supported barcode type.</exception>
        public ISO15416QualityTest(BarcodeInfo1D barcodeInfo, System.Drawing.Image barcodeImage, bool invertImageColors, int scanlineCount)
        {
            // Only the barcode types listed below can be graded; any other type throws
            // NotSupportedException before any field is set.
            BarcodeType barcodeType = barcodeInfo.BarcodeType;

            // create a decoder for the barcode type
            BarcodeDecoder barcodeDecoder;
            switch (barcodeType)
            {
                case BarcodeType.Codabar:
                    barcodeDecoder = new CodabarReader();
                    break;
                case BarcodeType.Code39:
                    barcodeDecoder = new Code39Reader();
                    break;
                case BarcodeType.Code32:
                    barcodeDecoder = new Code32Scanner();
                    break;
                case BarcodeType.Code93:
                    barcodeDecoder = new Code93Reader();
                    break;
                case BarcodeType.Code128:
                    barcodeDecoder = new Code128Reader();
                    break;
                case BarcodeType.MSI:
                    barcodeDecoder = new MsiReader();
                    break;
                case BarcodeType.Code11:
                    barcodeDecoder = new Code11Reader();
                    break;
                case BarcodeType.Pharmacode:
                    barcodeDecoder = new PharmacodeReader();
                    break;
                case BarcodeType.Telepen:
                    barcodeDecoder = new TelepenReader();
                    break;
                case BarcodeType.EAN13:
                // EAN-13 and UPC-A share one decoder, which is told which of the two it is
                // reading.
                case BarcodeType.UPCA:
                    barcodeDecoder = new UpcEanReader(barcodeType);
                    break;
                case BarcodeType.EAN8:
                    barcodeDecoder = new UpcEan8Reader(barcodeType);
                    break;
                case BarcodeType.UPCE:
                    barcodeDecoder = new UpcEReader();
                    break;
                case BarcodeType.Interleaved2of5:
                    barcodeDecoder = new Interleaved2of5Reader();
                    break;
                case BarcodeType.Standard2of5:
                    barcodeDecoder = new Standard2of5Reader();
                    break;
                case BarcodeType.RSS14:
                    barcodeDecoder = new Rss14Reader();
                    break;
                case BarcodeType.RSSExpanded:
                    barcodeDecoder = new RssExpandedDecoder();
                    break;
                case BarcodeType.RSSLimited:
                    barcodeDecoder = new RssLimitedReader();
                    break;
                case BarcodeType.RSS14Stacked:
                    barcodeDecoder = new Rss14StackedDecoder();
                    break;
                case BarcodeType.RSSExpandedStacked:
                    barcodeDecoder = new RssExpandedStackedDecoder();
                    break;
                default:
                    throw new NotSupportedException();
            }

            // The fields are stored before TestBarcode runs because it reads them when building
            // the component tests.
            this.invertColors = invertImageColors;
            // barcodeInfo is already a BarcodeInfo1D, so this cast never yields null for a
            // non-null argument.
            this.barcodeInfo = barcodeInfo as BarcodeInfo1D;
            this.scanlineCount = scanlineCount;

            // create an instance of 1D barcode reader
            Vintasoft.Barcode.BarcodeReader barcodeReader1D = new Vintasoft.Barcode.BarcodeReader();
            // The decoder is bound to a new reader that is owned and disposed by this constructor,
            // so the decoder must not be used after construction.
            barcodeDecoder.Reader = barcodeReader1D;
            try
            {
                // set scanned barcode type
                barcodeDecoder.Reader.ScanBarcodeTypes = barcodeType;
                // Rectangle.Empty is passed as the region, and the image source is disposed as
                // soon as testing finishes.
                using (ImageSource barcodeImage1D = new ImageSource(barcodeImage, Rectangle.Empty, false))
                    TestBarcode(barcodeImage1D, barcodeDecoder);
            }
            finally
            {
                // The reader is always non-null here; the check only guards the dispose in the
                // finally block.
                if (barcodeReader1D != null)
                    barcodeReader1D.Dispose();
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets a numeric value of the barcode overall quality.
        /// </summary>
        /// <value>
        /// A numeric value of the barcode overall quality.
        /// </value>
        public double OverallSymbolGradeValue
        {
            get
            {
                return overallSymbolGradeValue;
            }
        }

        /// <summary>
        /// Gets the symbol quality grade.
        /// </summary>
        /// <value>
        /// The symbol quality grade.
        /// </value>
        public ISO15416QualityGrade OverallSymbolGrade
        {
            get
            {
                return overallSymbolGrade;
            }
        }

        /// <summary>
        /// Gets a <b>True</b> if barcode has different values after different barcode scans; otherwise, <b>False</b>.
        /// </summary>
        /// <value>
        /// <b>True</b> if barcode has different values after different barcode scans; otherwise, <b>False</b>.
        /// </value>
        public bool DifferentDecodedValues
        {
            get
            {
                return differentDecodedValues;
            }
        }

        /// <summary>
        /// Gets the barcode quality test results by barcode symbol components.
        /// </summary>
        /// <value>The barcode quality test results by barcode symbol components.</value>
        public ISO15416SymbolComponentQualityTest[] SymbolComponentQualityTests
        {
            get
            {
                return symbolComponentQualityTests;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs the barcode quality test that is based on ISO/IEC 15416 standarts.
        /// </summary>
        /// <param name="barcodeImage">The image that contains 1D barcode.</param>
        /// <param name="barcodeDecoder">A 1D barcode decoder.</param>
        private void TestBarcode(ImageSource barcodeImage, BarcodeDecoder barcodeDecoder)
        {
            // if barcode has symbol components
            if (barcodeInfo.SymbolComponents != null)
            {
                // create array for barcode quality tests of the barcode symbols components
                int componentCount = barcodeInfo.SymbolComponents.Length;
                // One test per symbol component; a symbol with components is graded component by
                // component.
                symbolComponentQualityTests = new ISO15416SymbolComponentQualityTest[componentCount];
                // for each barcode symbol component
                for (int i = 0; i < componentCount; i++)
                {
                    // The cast assumes every component of a 1D barcode is itself a BarcodeInfo1D
                    // and throws InvalidCastException otherwise.
                    BarcodeInfo1D componentInfo = (BarcodeInfo1D)barcodeInfo.SymbolComponents[i];

                    // create quality test for barcode symbol component
                    symbolComponentQualityTests[i] = new ISO15416SymbolComponentQualityTest(
                        barcodeImage, invertColors, barcodeDecoder, componentInfo, scanlineCount);
                }
            }
            else
            {
                // create array with one element for barcode quality test
                symbolComponentQualityTests = new ISO15416SymbolComponentQualityTest[1];
                // create barcode quality test
                symbolComponentQualityTests[0] = new ISO15416SymbolComponentQualityTest(
                    barcodeImage, invertColors, barcodeDecoder, barcodeInfo, scanlineCount);
            }

            // assurance if barcode has different values after different barcode scans
            differentDecodedValues = symbolComponentQualityTests[0].DifferentDecodedValues;
            // The flag becomes true if any component saw different decoded values across scans,
            // and stays true once set.
            for (int i = 1; i < symbolComponentQualityTests.Length; i++)
            {
                // Once one component reports different values, later components are not consulted.
                if (!differentDecodedValues)
                    differentDecodedValues = symbolComponentQualityTests[i].DifferentDecodedValues;
            }

            // get symbol overall quality grade value and grade
            overallSymbolGradeValue = symbolComponentQualityTests[0].OverallSymbolGradeValue;
            // The overall grade is the worst component grade: for component values 3.5, 2.0 and
            // 3.0 the result is 2.0 with the grade of the second component.
            overallSymbolGrade = symbolComponentQualityTests[0].OverallSymbolGrade;
            for (int i = 1; i < symbolComponentQualityTests.Length; i++)
            {
                // A strict comparison keeps the earliest component when two share the lowest
                // value.
                if (overallSymbolGradeValue > symbolComponentQualityTests[i].OverallSymbolGradeValue)
                {
                    // Value and grade are replaced together so the reported grade always belongs
                    // to the reported value.
                    overallSymbolGradeValue = symbolComponentQualityTests[i].OverallSymbolGradeValue;
                    overallSymbolGrade = symbolComponentQualityTests[i].OverallSymbolGrade;
                }
            }
        }

        #endregion
    }
}
