namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// Specifies how the colors of an overlay are blended with the colors of an image.
    /// </summary>
    public enum BlendingMode
    {
        /// <summary>Normal.</summary>
        Normal,
        /// <summary>Multiply.</summary>
        Multiply,
        /// <summary>Screen.</summary>
        Screen,
        /// <summary>Overlay.</summary>
        Overlay,
        /// <summary>Darken.</summary>
        Darken,
        /// <summary>Lighten.</summary>
        Lighten,
        /// <summary>ColorDodge.</summary>
        ColorDodge,
        /// <summary>ColorBurn.</summary>
        ColorBurn,
        /// <summary>HardLight.</summary>
        HardLight,
        /// <summary>SoftLight.</summary>
        SoftLight,
        /// <summary>Difference.</summary>
        Difference,
        /// <summary>Exclusion.</summary>
        Exclusion,
        /// <summary>Hue.</summary>
        Hue,
        /// <summary>Saturation.</summary>
        Saturation,
        /// <summary>Color.</summary>
        Color,
        /// <summary>Luminosity.</summary>
        Luminosity,
        /// <summary>Brightness.</summary>
        Brightness,
        /// <summary>Contrast.</summary>
        Contrast,
        /// <summary>Gamma.</summary>
        Gamma,
        /// <summary>Division.</summary>
        Division,
        /// <summary>Max.</summary>
        Max,
        /// <summary>Min.</summary>
        Min,
        /// <summary>Sub.</summary>
        Sub,
        /// <summary>Sum.</summary>
        Sum,
        /// <summary>No blending.</summary>
        None
    }
}
