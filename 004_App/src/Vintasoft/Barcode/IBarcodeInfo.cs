using Vintasoft.Barcode.BarcodeInfo;

namespace Vintasoft.Barcode
{
    /// <summary>
    /// Information about a barcode found in an image.
    /// </summary>
    public interface IBarcodeInfo
    {
        /// <summary>
        /// Gets the barcode type.
        /// </summary>
        BarcodeType BarcodeType { get; }

        /// <summary>
        /// Gets the barcode value.
        /// </summary>
        string Value { get; }

        /// <summary>
        /// Gets the value items of the barcode value.
        /// </summary>
        ValueItemBase[] ValueItems { get; }

        /// <summary>
        /// Gets the region of the barcode in the image.
        /// </summary>
        Region Region { get; }

        /// <summary>
        /// Gets the reading quality, from 0 to 1.
        /// </summary>
        double ReadingQuality { get; }

        /// <summary>
        /// Gets the confidence of the read, in percents.
        /// </summary>
        double Confidence { get; }
    }
}
