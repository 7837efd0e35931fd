namespace ColorConversion
{
    /// <summary>
    /// The table through which the color transforms read their descriptions. The texts are
    /// hidden; these members carry none (they return an empty string).
    /// </summary>
    internal static class ColorManagementResources
    {
        internal static string AltPcsToDeviceCompositeTransformDescription { get { return string.Empty; } }
        internal static string AltRgbToPcsCompositeTransformDescription { get { return string.Empty; } }
        internal static string CmykToRgbColorTransformDescription { get { return string.Empty; } }
        internal static string GrayXyzConverterTransformDescription { get { return string.Empty; } }
        internal static string LabToXyzColorTransformDescription { get { return string.Empty; } }
        internal static string PcsToDeviceCompositeTransformDescription { get { return string.Empty; } }
        internal static string PcsToRgbCompositeTransformDescription { get { return string.Empty; } }
        internal static string RgbToPcsCompositeTransformDescription { get { return string.Empty; } }
        internal static string XyzGrayConverterTransformDescription { get { return string.Empty; } }
        internal static string XyzToLabColorTransformDescription { get { return string.Empty; } }
    }
}

namespace VintasoftResourcesColorManagement
{
    /// <summary>
    /// The table through which the color management reads its texts. The texts are hidden;
    /// these members carry none (they return an empty string).
    /// </summary>
    internal static class Resources
    {
        internal static string CompositeColorTransformDescription { get { return string.Empty; } }
        internal static string CreateColorTransformWithEmptyChain { get { return string.Empty; } }
        internal static string CreateColorTransformWithIncorrectColorChannelCount { get { return string.Empty; } }
        internal static string CreateColorTransformWithIncorrectColorChannelOrder { get { return string.Empty; } }
        internal static string CreateColorTransformWithIncorrectColorSpace { get { return string.Empty; } }
    }
}

namespace Vintasoft.Imaging.ColorManagement
{
    /// <summary>
    /// The table through which the composite color transforms read their texts. The texts are
    /// hidden; these members carry none (they return an empty string).
    /// </summary>
    internal static class CompositeColorTransformResources
    {
        internal static string TransformsLengthIsInvalid { get { return string.Empty; } }
    }
}
