namespace Vintasoft.Imaging.ColorManagement.Icc
{
    /// <summary>
    /// Specifies the color space signatures of an ICC profile header.
    /// </summary>
    public enum MagicNumber : int
    {
        CIEXyz = 0x58595A20,
        CIELab = 0x4C616220,
        Luv = 0x4C757620,
        YCbCr = 0x59436272,
        Yxy = 0x59787920,
        RGB = 0x52474220,
        Gray = 0x47524159,
        HSV = 0x48535620,
        HLS = 0x484C5320,
        CMYK = 0x434D594B,
        CMY = 0x434D5920,
    }
}
