using System.Drawing;

using Vintasoft.Barcode.BarcodeInfo;

namespace Vintasoft.Barcode.QualityTests
{
    /// <summary>
    /// Barcode quality test that is based on ISO/IEC 15415 standard.
    /// </summary>
    public class ISO15415QualityTest
    {
        #region Fields

        /// <summary>
        /// Every field keeps its initial value because the constructor does no measurement; grades
        /// report Unavailable and the measured values report float.MinValue.
        /// </summary>
        float maxReflectance;
        float minReflectance;
        ISO15415QualityGrade scanGrade = ISO15415QualityGrade.Unavailable;

        ISO15415QualityGrade decodeGrade = ISO15415QualityGrade.Unavailable;

        /// <summary>
        /// float.MinValue marks a value that was never measured, since no real measurement takes
        /// that value.
        /// </summary>
        float symbolContrast = float.MinValue;
        ISO15415QualityGrade symbolContrastGrade = ISO15415QualityGrade.Unavailable;

        ISO15415QualityGrade modulationGrade = ISO15415QualityGrade.Unavailable;

        ISO15415QualityGrade reflectanceMarginGrade = ISO15415QualityGrade.Unavailable;

        ISO15415QualityGrade fixedPatternDamageGrade = ISO15415QualityGrade.Unavailable;

        float axialNonuniformity = float.MinValue;
        ISO15415QualityGrade axialNonuniformityGrade = ISO15415QualityGrade.Unavailable;

        float gridNonuniformity = float.MinValue;
        ISO15415QualityGrade gridNonuniformityGrade = ISO15415QualityGrade.Unavailable;

        float unusedErrorCorrection = float.MinValue;
        ISO15415QualityGrade unusedErrorCorrectionGrade = ISO15415QualityGrade.Unavailable;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ISO15415QualityTest"/> class.
        /// </summary>
        /// <param name="barcodeInfo">Information about barcode.</param>
        /// <param name="barcodeImage">Barcode image.</param>
        /// <exception cref="System.NotSupportedException">Not supported barcode type.</exception>
        public ISO15415QualityTest(BarcodeInfo2D barcodeInfo, System.Drawing.Image barcodeImage)
        {
            // throw an exception if the product package does not support this test
            BarcodeGlobalSettings.ThrowUnsupportedPackage();
        }

        #endregion
        
        #region Properties

        /// <summary>
        /// Gets the scan grade for the barcode scanning quality test.
        /// </summary>
        /// <value>
        /// The scan grade for the barcode scanning quality test.
        /// </value>
        public ISO15415QualityGrade ScanGrade
        {
            get
            {
                return scanGrade;
            }
        }
        /// <summary>
        /// Gets the decode grade for the barcode scanning quality test.
        /// </summary>
        /// <value>
        /// The decode grade for the barcode scanning quality test.
        /// </value>
        public ISO15415QualityGrade DecodeGrade
        {
            get
            {
                return decodeGrade;
            }
        }

        /// <summary>
        /// Gets the maximum reflectance value of the barcode image.
        /// </summary>
        /// <value>
        /// The maximum reflectance value of the barcode image.
        /// </value>
        public float MaxReflectance
        {
            get
            {
                return this.maxReflectance;
            }
        }

        /// <summary>
        /// Gets the minimum reflectance value of the barcode image.
        /// </summary>
        /// <value>
        /// The minimum reflectance value of the barcode image.
        /// </value>
        public float MinReflectance
        {
            get
            {
                return this.minReflectance;
            }
        }


        /// <summary>
        /// Gets the symbol contrast value of the barcode image.
        /// </summary>
        /// <value>
        /// The symbol contrast value of the barcode image.
        /// </value>
        public float SymbolContrast
        {
            get
            {
                return symbolContrast;
            }
        }

        /// <summary>
        /// Gets the symbol contrast grade of the barcode image.
        /// </summary>
        /// <value>
        /// The symbol contrast grade of the barcode image.
        /// </value>
        public ISO15415QualityGrade SymbolContrastGrade
        {
            get
            {
                return symbolContrastGrade;
            }
        }

        /// <summary>
        /// Gets the modulation grade of the barcode image.
        /// </summary>
        /// <value>
        /// The modulation grade of the barcode image.
        /// </value>
        public ISO15415QualityGrade ModulationGrade
        {
            get
            {
                return modulationGrade;
            }
        }


        /// <summary>
        /// Gets the reflectance margin grade of the barcode image.
        /// </summary>
        /// <value>
        /// The reflectance margin grade of the barcode image.
        /// </value>
        public ISO15415QualityGrade ReflectanceMarginGrade
        {
            get
            {
                return reflectanceMarginGrade;
            }
        }

        /// <summary>
        /// Gets the fixed pattern damage grade of the barcode image.
        /// </summary>
        /// <value>
        /// The fixed pattern damage grade of the barcode image.
        /// </value>
        public ISO15415QualityGrade FixedPatternDamageGrade
        {
            get
            {
                return fixedPatternDamageGrade;
            }
        }


        /// <summary>
        /// Gets the axial nonuniformity value of the barcode image.
        /// </summary>
        /// <value>
        /// The axial nonuniformity value of the barcode image.
        /// </value>
        public float AxialNonuniformity
        {
            get
            {
                return axialNonuniformity;
            }
        }

        /// <summary>
        /// Gets the axial nonuniformity grade of the barcode image.
        /// </summary>
        /// <value>
        /// The axial nonuniformity grade of the barcode image.
        /// </value>
        public ISO15415QualityGrade AxialNonuniformityGrade
        {
            get
            {
                return axialNonuniformityGrade;
            }
        }

        /// <summary>
        /// Gets the grid nonuniformity value of the barcode image.
        /// </summary>
        /// <value>
        /// The grid nonuniformity value of the barcode image.
        /// </value>
        public float GridNonuniformity
        {
            get
            {
                return gridNonuniformity;
            }
        }

        /// <summary>
        /// Gets the grid nonuniformity grade of the barcode image.
        /// </summary>
        /// <value>
        /// The grid nonuniformity grade of the barcode image.
        /// </value>
        public ISO15415QualityGrade GridNonuniformityGrade
        {
            get
            {
                return gridNonuniformityGrade;
            }
        }


        /// <summary>
        /// Gets the unused error correction value of the barcode image.
        /// </summary>
        /// <value>
        /// The unused error correction value of the barcode image.
        /// </value>
        public float UnusedErrorCorrection
        {
            get
            {
                return unusedErrorCorrection;
            }
        }

        /// <summary>
        /// Gets the unused error correction grade of the barcode image.
        /// </summary>
        /// <value>
        /// The unused error correction grade of the barcode image.
        /// </value>
        public ISO15415QualityGrade UnusedErrorCorrectionGrade
        {
            get
            {
                return unusedErrorCorrectionGrade;
            }
        }

        #endregion

    }
}
