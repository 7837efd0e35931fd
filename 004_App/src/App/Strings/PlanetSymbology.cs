/*
 * Supplies the Planet variant of the shared postal decoder. A static constructor builds the
 * pattern-to-digit table and its inverse once. Each instance then points the base class tables at
 * these shared dictionaries for DecodeBars.
 */
using System.Collections.Generic;
using Vintasoft.Barcode.BarcodeInfo;

namespace App.Strings
{
    internal class PlanetSymbology : PostalSymbologyBase
    {
        static Dictionary<int, int> planetCodes;
        static Dictionary<int, int> planetReverseCodes;

        internal PlanetSymbology()
        {
            CodeTable = planetCodes;
            ReverseCodeTable = planetReverseCodes;
        }

        static PlanetSymbology()
        {
            // Each key, read as digits, has exactly three 1s among five positions; leading zeros
            // drop, so 01110 appears as 1110.
            planetCodes = new Dictionary<int, int>(10);
            planetCodes.Add(11100, 1);
            planetCodes.Add(11010, 2);
            planetCodes.Add(11001, 3);
            planetCodes.Add(10110, 4);
            planetCodes.Add(10101, 5);
            planetCodes.Add(10011, 6);
            planetCodes.Add(1110, 7);
            planetCodes.Add(1101, 8);
            planetCodes.Add(1011, 9);
            planetCodes.Add(111, 0);

            planetReverseCodes = SystemHelper.Invert(planetCodes);
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override
        Vintasoft.Barcode.BarcodeType GetBarcodeType()
        {
            return Vintasoft.Barcode.BarcodeType.Planet;
        }
    }
}
