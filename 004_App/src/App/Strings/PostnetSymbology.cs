/*
 * Supplies the Postnet variant of the shared postal decoder. A static constructor builds the
 * pattern-to-digit table and its inverse once, and each instance hands both to the base class for
 * DecodeBars.
 */
using System.Collections.Generic;
using Vintasoft.Barcode.BarcodeInfo;

namespace App.Strings
{
    internal class PostnetSymbology : PostalSymbologyBase
    {
        static Dictionary<int, int> postnetCodes;
        static Dictionary<int, int> postnetReverseCodes;

        internal PostnetSymbology()
        {
            CodeTable = postnetCodes;
            ReverseCodeTable = postnetReverseCodes;
        }

        static PostnetSymbology()
        {
            // Each key, read as digits, has exactly two 1s among five positions and is the
            // complement of the Planet key for the same digit; leading zeros drop, so 00011
            // appears as 11.
            postnetCodes = new Dictionary<int, int>(10);
            postnetCodes.Add(11, 1);
            postnetCodes.Add(101, 2);
            postnetCodes.Add(110, 3);
            postnetCodes.Add(1001, 4);
            postnetCodes.Add(1010, 5);
            postnetCodes.Add(1100, 6);
            postnetCodes.Add(10001, 7);
            postnetCodes.Add(10010, 8);
            postnetCodes.Add(10100, 9);
            postnetCodes.Add(11000, 0);

            postnetReverseCodes = SystemHelper.Invert(postnetCodes);
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override
        Vintasoft.Barcode.BarcodeType GetBarcodeType()
        {
            return Vintasoft.Barcode.BarcodeType.Postnet;
        }
    }
}
