namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Pharmacode barcode info.
    /// </summary>
    /// <seealso cref="Vintasoft.Barcode.BarcodeInfo.BarcodeInfo1D" />
    public class PharmacodeInfo : BarcodeInfo1D
    {
        /// <summary>
        /// Null until SetReverseReadValue is called.
        /// </summary>
        string _reverseReadValue;

        internal PharmacodeInfo()
        {
        }

        /// <summary>
        /// Value, received by mirroring barcode horizontally.
        /// This property is used for double-directed recognition of barcode.
        /// </summary>
        public string ReverseReadValue
        {
            get
            {
                return _reverseReadValue;
            }
        }

        /// <summary>
        /// Set reverse read value.
        /// </summary>
        /// <param name="value">The value.</param>
        internal void SetReverseReadValue(string value)
        {
            _reverseReadValue = value;
        }
    }
}
