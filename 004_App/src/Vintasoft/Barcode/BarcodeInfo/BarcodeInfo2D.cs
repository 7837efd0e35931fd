namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Information about a found 2D barcode.
    /// </summary>
    public class BarcodeInfo2D : IBarcodeInfo
    {
        internal BarcodeType barcodeType;
        internal string value;
        internal ValueItemBase[] valueItems;
        internal Region region;

        /// <summary>
        /// Leaves every field at its default: type None, and value, items and region null.
        /// </summary>
        internal BarcodeInfo2D()
        {
        }

        internal BarcodeInfo2D(BarcodeType barcodeType, string value, ValueItemBase[] valueItems, Region region)
        {
            this.barcodeType = barcodeType;
            this.value = value;
            this.valueItems = valueItems;
            this.region = region;
        }

        public BarcodeType BarcodeType
        {
            get { return barcodeType; }
        }

        public virtual string Value
        {
            get { return value; }
        }

        /// <summary>
        /// Returns the stored array itself, so a caller's changes to it show here.
        /// </summary>
        public ValueItemBase[] ValueItems
        {
            get { return valueItems; }
        }

        public Region Region
        {
            get { return region; }
        }

        /// <summary>
        /// ReadingQuality and Confidence stay 0 until set internally.
        /// </summary>
        public double ReadingQuality { get; internal set; }

        public double Confidence { get; internal set; }
    }
}
