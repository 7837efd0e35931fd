/*
 * Names color spaces in a byte-backed enum, where some extra names share the value of an existing
 * member, and declares an interface that exposes a source and a destination white point as XYZ
 * colors; the Icc namespace adds the ICC profile classes and the four rendering intents.
 */
namespace Vintasoft.Imaging.ColorManagement
{
    /// <summary>
    /// Because an alias equals its target, a switch cannot have case labels for both sRGB and RGB,
    /// and parsing either name gives 2.
    /// </summary>
    public enum ColorSpaceType : byte
    {
        Unsupported = 0,
        Gray = 1,
        sRGB = 2,
        CMYK = 3,
        CMY = 4,
        CIELab = 5,
        CIEXYZ = 6,
        CIEYxy = 7,
        CIELUV = 8,
        PCSLab = 9,
        PCSXYZ = 10,
        YCbCrK = 11,
        YCbCr = 12,
        HSV = 13,
        HLS = 14,
        /// <summary>Other name of <see cref="sRGB"/>.</summary>
        RGB = sRGB,
        /// <summary>Other name of <see cref="sRGB"/>.</summary>
        Rgb = sRGB,
        /// <summary>Other name of <see cref="PCSXYZ"/>.</summary>
        PcsXYZ = PCSXYZ,
        /// <summary>Other name of <see cref="Unsupported"/>.</summary>
        Unknown = Unsupported,
        /// <summary>Other name of <see cref="Unsupported"/>.</summary>
        Undefined = Unsupported,
    }

    public interface IColorTransformWithWhitePoint
    {
        Vintasoft.Imaging.ImageColors.XyzColor SourceWhitePoint { get; }
        Vintasoft.Imaging.ImageColors.XyzColor DestWhitePoint { get; }
    }
}

namespace Vintasoft.Imaging.ColorManagement.Icc
{
    /// <summary>
    /// Values are fixed and not in sequence, so match them by exact value, not by range or order.
    /// </summary>
    public enum IccProfileClass : int
    {
        InputDevice = 1935896178,
        DisplayDevice = 1835955314,
        OutputDevice = 1886549106,
        DeviceLink = 1818848875,
        ColorSpace = 1936744803,
        Abstract = 1633842036,
        NamedColor = 1852662636,
    }

    public enum RenderingIntent : int
    {
        Perceptual = 0,
        MediaRelativeColorimetric = 1,
        Saturation = 2,
        IccAbsoluteColorimetric = 3,
    }
}
