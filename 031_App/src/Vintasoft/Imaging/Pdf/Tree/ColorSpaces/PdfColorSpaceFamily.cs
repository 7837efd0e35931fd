/*
 * Numbers color space families 0 to 11; DeviceGray is 0, so a default-initialized value of this
 * type reads as DeviceGray.
 */
namespace Vintasoft.Imaging.Pdf.Tree.ColorSpaces
{
    /// <summary>
    /// Specifies available families of color space.
    /// </summary>
    public enum PdfColorSpaceFamily : int
    {
        DeviceGray = 0,
        CalGray = 1,
        Indexed = 2,
        DeviceRGB = 3,
        CalRGB = 4,
        Pattern = 5,
        DeviceCMYK = 6,
        Lab = 7,
        Separation = 8,
        ICCBased = 9,
        DeviceN = 10,
        RuntimeManaged = 11,
    }
}
