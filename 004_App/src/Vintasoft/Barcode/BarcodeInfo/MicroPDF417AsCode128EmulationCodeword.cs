using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// The MicroPDF417 codewords 903 to 915 that emulate Code 128; the value is the codeword.
    /// </summary>
    public enum MicroPDF417AsCode128EmulationCodeword
    {
        Codeword903 = 903,
        Codeword904 = 904,
        Codeword905 = 905,
        Codeword906 = 906,
        Codeword907 = 907,
        Codeword908 = 908,
        Codeword909 = 909,
        Codeword910 = 910,
        Codeword911 = 911,
        Codeword912 = 912,
        Codeword914 = 914,
        Codeword915 = 915,
    }
}
