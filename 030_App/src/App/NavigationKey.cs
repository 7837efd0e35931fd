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
        StartOfCodestream = 0xFF4F,
        /// <summary>
        /// Start of tile-part (SOT).
        /// </summary>
        StartOfTilePart = 0xFF90,
        /// <summary>
        /// Start of data (SOD).
        /// </summary>
        StartOfData = 0xFF93,
        /// <summary>
        /// End of codestream (EOC).
        /// </summary>
        EndOfCodestream = 0xFFD9,
        /// <summary>
        /// Image and tile size (SIZ).
        /// </summary>
        ImageAndTileSize = 0xFF51,
        /// <summary>
        /// Start of packet (SOP).
        /// </summary>
        StartOfPacket = 0xFF91,
        /// <summary>
        /// End of packet header (EPH).
        /// </summary>
        EndOfPacketHeader = 0xFF92,
        /// <summary>
        /// Coding style default (COD).
        /// </summary>
        CodingStyleDefault = 0xFF52,
        /// <summary>
        /// Quantization default (QCD).
        /// </summary>
        QuantizationDefault = 0xFF5C,
        /// <summary>
        /// Comment (COM).
        /// </summary>
        Comment = 0xFF64,
        /// <summary>
        /// Packet length, tile-part header (PLT).
        /// </summary>
        PacketLengthTilePart = 0xFF58,
        /// <summary>
        /// Coding style component (COC).
        /// </summary>
        CodingStyleComponent = 0xFF53,
        /// <summary>
        /// Quantization component (QCC).
        /// </summary>
        QuantizationComponent = 0xFF5D,
        /// <summary>
        /// Tile-part lengths (TLM).
        /// </summary>
        TilePartLengths = 0xFF55,
        /// <summary>
        /// Packed packet headers, tile-part header (PPT).
        /// </summary>
        PackedPacketHeadersTilePart = 0xFF61,
        /// <summary>
        /// Packed packet headers, main header (PPM).
        /// </summary>
        PackedPacketHeadersMain = 0xFF60,
        /// <summary>
        /// Region of interest (RGN).
        /// </summary>
        RegionOfInterest = 0xFF5E
    }
}
