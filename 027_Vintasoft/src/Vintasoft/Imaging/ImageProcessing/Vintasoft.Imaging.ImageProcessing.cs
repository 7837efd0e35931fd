/*
 * Declares the option enums taken by image processing commands, from binarization and quantization
 * to noise, palettes and rotate-flip. Most are plain lists numbered from 0. The flags enums among
 * them name single bits and a few combined values, so callers pass sets with bitwise OR and test
 * them with AND.
 */
namespace Vintasoft.Imaging.ImageProcessing
{
    public enum BinarizationMode : int
    {
        Threshold = 0,
        Global = 1,
        Adaptive = 2,
        Halftone = 3,
    }
    
    public enum BorderColorType : int
    {
        AutoDetect = 0,
        Black = 1,
        White = 2,
        Transparent = 3,
        Custom = 4,
    }
    
    public enum ColorQuantizationMethod : int
    {
        FastPopularity = 0,
        AdvancedPopularity = 1,
        FastMedianCut = 2,
        AdvancedMedianCut = 3,
    }
    
    /// <summary>
    /// Red, Green and Blue are bits 2, 4 and 8, and Luminosity is 1; Rgb is 14 = Red | Green | Blue
    /// and All is 15.
    /// </summary>
    [System.FlagsAttribute()]
    public enum HistogramType : int
    {
        Luminosity = 1,
        Red = 2,
        Green = 4,
        Blue = 8,
        Rgb = 14,
        All = 15,
    }
    
    public enum ImageCompareOperator : int
    {
        Difference = 0,
        AvgDifference = 1,
        MaxDifference = 2,
        MinDifference = 3,
    }
    
    /// <summary>
    /// Horizontal | Vertical gives 3, a value with no name of its own.
    /// </summary>
    [System.FlagsAttribute()]
    public enum ImageProcessingDirection : int
    {
        Horizontal = 1,
        Vertical = 2,
    }
    
    public enum ImageProcessingMode : int
    {
        Normal = 0,
        Fast = 1,
        Advanced = 2,
    }
    
    /// <summary>
    /// All is 15, the OR of the four side bits, and None (0) selects no side.
    /// </summary>
    [System.FlagsAttribute()]
    public enum ImageSide : int
    {
        None = 0,
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8,
        All = 15,
    }
    
    public enum LuminanceComputationMode : int
    {
        Standard = 0,
        Sum = 1,
        Ntsc1953 = 2,
        /// <summary>
        /// With no initializer IsoRGB takes 3, one past Ntsc1953.
        /// </summary>
        IsoRGB,
    }
    
    public enum NoiseType : int
    {
        Perlin = 0,
        NegativeExponential = 1,
        Rayleigh = 2,
        Uniform = 3,
        Gaussian = 4,
    }
    
    public enum PaletteType : int
    {
        Adaptive = 0,
        Web = 1,
    }
    
    /// <summary>
    /// RGB is 7 (R | G | B), and RGBA is 15 with A (8) added.
    /// </summary>
    [System.FlagsAttribute()]
    public enum RgbColorChannel : int
    {
        None = 0,
        R = 1,
        G = 2,
        B = 4,
        A = 8,
        RGBA = 15,
        RGB = 7,
    }
}

namespace Vintasoft.Imaging.ImageProcessing.Color
{
    public enum DesaturateMethod : int
    {
        Lightness = 0,
        Luminosity = 1,
        Average = 2,
    }
}

namespace Vintasoft.Imaging.ImageProcessing.Document
{
    public enum BorderRemovalColorType : int
    {
        Auto = 0,
        Black = 1,
        White = 2,
        DetectBorderColorForEachSide = 3,
    }
}

namespace Vintasoft.Imaging.ImageProcessing.Fft.Filtering
{
    public enum FrequencyFilterType : int
    {
        Ideal = 0,
        Butterworth = 1,
        Gaussian = 2,
    }
}

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    public enum ImageRegionType : int
    {
        Text = 0,
        Line = 1,
        Other = 2,
        Undefined = 3,
        /// <summary>
        /// Include and Picture take 4 and 5, counting on from Undefined.
        /// </summary>
        Include,
        Picture,
    }
}

namespace Vintasoft.Imaging.ImageProcessing.Transforms
{
    /// <summary>
    /// Value / 4 is the number of 90-degree turns and the low two bits are the flip, 1 for X and 2
    /// for Y; for example Rotate180FlipY = 2 * 4 + 2 = 10.
    /// </summary>
    public enum ImageRotateFlipType : int
    {
        RotateNoneFlipNone = 0,
        RotateNoneFlipX = 1,
        RotateNoneFlipY = 2,
        RotateNoneFlipXY = 3,
        Rotate90FlipNone = 4,
        Rotate90FlipX = 5,
        Rotate90FlipY = 6,
        Rotate90FlipXY = 7,
        Rotate180FlipNone = 8,
        Rotate180FlipX = 9,
        Rotate180FlipY = 10,
        Rotate180FlipXY = 11,
        Rotate270FlipNone = 12,
        Rotate270FlipX = 13,
        Rotate270FlipY = 14,
        Rotate270FlipXY = 15,
    }
}
