namespace Vintasoft.Barcode.BarcodeInfo {
    /// <summary>
    /// Represents information about the MaxiCode barcode.
    /// </summary>
    /// <remarks>
    /// MaxiCode was created by United Parcel Service for parcel tracking and sorting.
    /// High speed close to machine readable is the primary benefit of the MaxiCode symbology.
    /// In Mode 2 and 3 the primary message provides enhanced level of data to identify ship to and fro addresses.
    /// </remarks>
    public class MaxiCodeInfo : BarcodeInfo2D {
        #region Fields

        /// <summary>
        /// Mode4 is kept unless assigned internally.
        /// </summary>
        internal MaxiCodeEncodingMode encodingMode = MaxiCodeEncodingMode.Mode4;

        #endregion
        #region Properties

        #region EncodingMode

        /// <summary>
        /// Gets the encoding mode.
        /// </summary>
        /// <value>
        /// The encoding mode.
        /// </value>       
        public MaxiCodeEncodingMode EncodingMode
        {
            get
            {
                return encodingMode;
            }
        }
        #endregion

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MaxiCodeInfo"/> class.
        /// </summary>
        internal MaxiCodeInfo()
        {
            // Only the barcode type is set here; the mode keeps its default.
            me(Vintasoft.Barcode.BarcodeType.MaxiCode);
        }

        #endregion
    }
}
