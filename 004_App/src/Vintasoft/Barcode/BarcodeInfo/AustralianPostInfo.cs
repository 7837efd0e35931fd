namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Contains information about an Australian Post barcode.
    /// </summary>
    public class AustralianPostInfo : BarcodeInfo1D
    {
        #region Fields

        /// <summary>
        /// Filled by the decoder. Fields the decoder never reached stay empty.
        /// </summary>
        internal string _header = "";
        internal string _deliveryPointID = "";
        internal string _customerInfo = "";

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AustralianPostInfo"/> class.
        /// </summary>
        internal AustralianPostInfo()
        {
            // update barcode type
            me(BarcodeType.AustralianPost);
        }
        #endregion



        #region Properties

        /// <summary>
        /// Gets format control code.
        /// </summary>
        /// <value>The format control code.</value>
        public string FormatControlCode
        {
            get { return _header; }
        }
        /// <summary>
        /// Gets the delivery point ID.
        /// </summary>
        /// <value>The delivery point ID.</value>
        public string DeliveryPointID
        {
            get { return _deliveryPointID; }
        }
        /// <summary>
        /// Gets the customer information.
        /// </summary>
        /// <value>The customer information.</value>
        public string CustomerInformation
        {
            get { return _customerInfo; }
        }

        /// <summary>
        /// Gets barcode value.
        /// </summary>
        public override string Value
        {
            get
            {
                // The value is built on first read and cached. Fields changed after that are not
                // reflected.
                if (afv == null)
                {
                    afv = FormatControlCode + DeliveryPointID + CustomerInformation;
                }
                return afv;
            }
        }
        #endregion
    }
}
