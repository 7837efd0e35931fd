namespace Vintasoft.Twain
{
    /// <summary>
    /// Barcode types.
    /// </summary>
    /// <remarks>
    /// Decoding capability may vary for different implementations. In T. 2.0 a new BarCode list was defined: BCM-MXT.
    /// </remarks>
    public enum BarcodeType
        : int
    {
        /// <summary>
        /// Code 39.
        /// </summary>
        Code39 = 0,

        /// <summary>
        /// Interleaved 2 of 5.
        /// </summary>
        Interleaved2of5 = 1,

        /// <summary>
        /// Non-Interleaved 2 of 5.
        /// </summary>
        NonInterleaved2of5 = 2,

        /// <summary>
        /// Code 93.
        /// </summary>
        Code93 = 3,

        /// <summary>
        /// Code 128.
        /// </summary>
        Code128 = 4,

        /// <summary>
        /// UCC EAN 128.
        /// </summary>
        UCC128 = 5,

        /// <summary>
        /// Codabar (also called NW 7).
        /// </summary>
        Codabar = 6,

        /// <summary>
        /// UPC-A.
        /// </summary>
        UpcA = 7,

        /// <summary>
        /// UPC-E. 
        /// </summary>
        UpcE = 8,

        /// <summary>
        /// EAN 8. 
        /// </summary>
        Ean8 = 9,

        /// <summary>
        /// EAN 13. 
        /// </summary>
        Ean13 = 10,

        /// <summary>
        /// Postnet.
        /// </summary>
        Postnet = 11,

        /// <summary>
        /// PDF 417.
        /// </summary>
        Pdf417 = 12,

        /// <summary>
        /// Industrial 2 of 5.
        /// </summary>
        Industrial2of5 = 13,

        /// <summary>
        /// Matrix 2 of 5.
        /// </summary>
        Matrix2of5 = 14,

        /// <summary>
        /// Data Logic 2 of 5.
        /// </summary>
        DataLogic2of5 = 15,

        /// <summary>
        /// IATA 2 of 5.
        /// </summary>
        IATA2of5 = 16,

        /// <summary>
        /// US Postal Alpha+Numeric.
        /// </summary>
        FullAscii3of9 = 17,

        /// <summary>
        /// NW7 With start/stop. 
        /// </summary>
        CodabarWithStartStop = 18,

        /// <summary>
        /// MAXICODE (mode 2 or 3). 
        /// </summary>
        MaxiCode = 19,
    }
}
