namespace Vintasoft.Imaging.Pdf.Tree.ColorSpaces
{
    public partial class PdfColorSpace
    {
        /// <summary>
        /// Gets the DeviceGray colour space.
        /// </summary>
        internal static PdfColorSpace DeviceGray
        {
            get { return GetDeviceGray(); }
        }

        /// <summary>
        /// Gets the DeviceRGB colour space.
        /// </summary>
        internal static PdfColorSpace DeviceRgb
        {
            get { return GetDeviceRgb(); }
        }

        /// <summary>
        /// Gets the DeviceCMYK colour space.
        /// </summary>
        internal static PdfColorSpace DeviceCmyk
        {
            get { return GetDeviceCmyk(); }
        }

        /// <summary>
        /// Returns the device colour space of a colour space type (null for other types).
        /// </summary>
        internal static PdfColorSpace GetColorSpace(ColorManagement.ColorSpaceType colorSpace)
        {
            return GetDeviceColorSpace(colorSpace);
        }

        /// <summary>
        /// Returns the ICC profile an ICC-based colour space references, or null.
        /// </summary>
        internal static PdfIccProfileResource GetReferencedIccProfile(PdfColorSpace colorSpace)
        {
            return GetIccProfile(colorSpace);
        }
    }
}
