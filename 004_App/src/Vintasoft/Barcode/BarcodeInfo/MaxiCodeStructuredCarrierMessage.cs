using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Represents a MaxiCode structured carrier message.
    /// </summary>
    public sealed class MaxiCodeStructuredCarrierMessage : TextValueItem
    {

        #region Fields

        /// <summary>
        /// The MaxiCode group separator.
        /// </summary>
        internal const char GroupSeparator = (char)0x1D;

        /// <summary>
        /// Postal code.
        /// </summary>
        private string _postalCode;

        /// <summary>
        /// ISO country code.
        /// </summary>
        private int _isoCountryCode;

        /// <summary>
        /// Class of service.
        /// </summary>
        private int _classOfService;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MaxiCodeStructuredCarrierMessage"/> class.
        /// </summary>
        /// <param name="postalCode">Postal code.</param>
        /// <param name="isoCountryCode">ISO country code.</param>
        /// <param name="classOfService">Class of service.</param>
        public MaxiCodeStructuredCarrierMessage(string postalCode, int isoCountryCode, int classOfService) :
            base(GetStructuredMessageString(postalCode, isoCountryCode, classOfService))
        {
            _postalCode = postalCode;

            // The range checks run after the base has already been built from the message string.
            // An out-of-range value therefore throws only after formatting.
            if (isoCountryCode < 0 || isoCountryCode > 999)
                throw new ArgumentOutOfRangeException(App.Strings.BlobTextReader.ReadText298());

            _isoCountryCode = isoCountryCode;

            if (classOfService < 0 || classOfService > 999)
                throw new ArgumentOutOfRangeException(App.Strings.BlobTextReader.ReadText299());

            _classOfService = classOfService;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the postal code.
        /// </summary>
        public string PostalCode
        {
            get
            {
                return _postalCode;
            }
        }

        /// <summary>
        /// Gets the ISO country code.
        /// </summary>
        public int CountryCode
        {
            get
            {
                return _isoCountryCode;
            }
        }

        /// <summary>
        /// Gets the class of service.
        /// </summary>
        public int ClassOfService
        {
            get
            {
                return _classOfService;
            }
        }

        #endregion



        /// <summary>
        /// Gets the structured message.
        /// </summary>
        /// <param name="postalCode">The postal code.</param>
        /// <param name="isoCountryCode">The ISO country code.</param>
        /// <param name="classOfService">The class of service.</param>
        /// <returns>
        /// The structured message.
        /// </returns>
        private static string GetStructuredMessageString(string postalCode, int isoCountryCode, int classOfService)
        {
            // Each of the three fields ends with a group separator. Numbers are padded to 3
            // digits, so postal code "123", country 1 and class 12 give "123<GS>001<GS>012<GS>". A
            // null postal code adds nothing.
            return postalCode + GroupSeparator +
                isoCountryCode.ToString().PadLeft(3, '0') + GroupSeparator +
                classOfService.ToString().PadLeft(3, '0') + GroupSeparator;
        }
    }
}
