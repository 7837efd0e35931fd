namespace Vintasoft.Imaging.Codecs.ImageFiles.Jpeg
{
    /// <summary>
    /// Specifies the markers of JPEG application segments (APP0..APP15).
    /// </summary>
    public enum ApplicationMarkerCode : ushort
    {
        /// <summary>APP0.</summary>
        App0 = 0xFFE0,
        /// <summary>APP1.</summary>
        App1 = 0xFFE1,
        /// <summary>APP2.</summary>
        App2 = 0xFFE2,
        /// <summary>APP3.</summary>
        App3 = 0xFFE3,
        /// <summary>APP4.</summary>
        App4 = 0xFFE4,
        /// <summary>APP5.</summary>
        App5 = 0xFFE5,
        /// <summary>APP6.</summary>
        App6 = 0xFFE6,
        /// <summary>APP7.</summary>
        App7 = 0xFFE7,
        /// <summary>APP8.</summary>
        App8 = 0xFFE8,
        /// <summary>APP9.</summary>
        App9 = 0xFFE9,
        /// <summary>APP10.</summary>
        App10 = 0xFFEA,
        /// <summary>APP11.</summary>
        App11 = 0xFFEB,
        /// <summary>APP12.</summary>
        App12 = 0xFFEC,
        /// <summary>APP13.</summary>
        App13 = 0xFFED,
        /// <summary>APP14.</summary>
        App14 = 0xFFEE,
        /// <summary>APP15.</summary>
        App15 = 0xFFEF
    }
}
