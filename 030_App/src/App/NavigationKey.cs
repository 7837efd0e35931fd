namespace App
{
    /// <summary>
    /// JPEG 2000 codestream markers.
    /// </summary>
    internal enum NavigationKey : ushort
    {
        /// <summary>
        /// Start of codestream (SOC).
        /// </summary>
        Key01 = 0xFF4F,
        /// <summary>
        /// Start of tile-part (SOT).
        /// </summary>
        Key02 = 0xFF90,
        /// <summary>
        /// Start of data (SOD).
        /// </summary>
        Key03 = 0xFF93,
        /// <summary>
        /// End of codestream (EOC).
        /// </summary>
        Key04 = 0xFFD9,
        /// <summary>
        /// Image and tile size (SIZ).
        /// </summary>
        Key05 = 0xFF51,
        /// <summary>
        /// Start of packet (SOP).
        /// </summary>
        Key06 = 0xFF91,
        /// <summary>
        /// End of packet header (EPH).
        /// </summary>
        Key07 = 0xFF92,
        /// <summary>
        /// Coding style default (COD).
        /// </summary>
        Key08 = 0xFF52,
        /// <summary>
        /// Quantization default (QCD).
        /// </summary>
        Key09 = 0xFF5C,
        /// <summary>
        /// Comment (COM).
        /// </summary>
        Key10 = 0xFF64,
        /// <summary>
        /// Packet length, tile-part header (PLT).
        /// </summary>
        Key11 = 0xFF58,
        /// <summary>
        /// Coding style component (COC).
        /// </summary>
        Key12 = 0xFF53,
        /// <summary>
        /// Quantization component (QCC).
        /// </summary>
        Key13 = 0xFF5D,
        /// <summary>
        /// Tile-part lengths (TLM).
        /// </summary>
        Key14 = 0xFF55,
        /// <summary>
        /// Packed packet headers, tile-part header (PPT).
        /// </summary>
        Key15 = 0xFF61,
        /// <summary>
        /// Packed packet headers, main header (PPM).
        /// </summary>
        Key16 = 0xFF60,
        /// <summary>
        /// Region of interest (RGN).
        /// </summary>
        Key17 = 0xFF5E
    }
}
