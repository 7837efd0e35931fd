/*
 * Lists the member names of the library's BarcodeType and ScanDirection enums. These are the exact
 * strings BceReader passes to Enum.Parse, so they show callers what ReadSettings may hold.
 */
using System;
using System.Collections.Generic;

using Vintasoft.Barcode;

namespace BceLib
{
    public class BceOptions
    {
        public static List<string> KnownBarcodeTypes()
        {
            List<string> types = new List<string> { };
            foreach (object bt in Enum.GetValues(typeof(BarcodeType)))
            {
                types.Add(bt.ToString());
            }
            return types;
        }
        public static List<string> ScanDirections()
        {
            List<string> directions = new List<string> { };
            foreach (ScanDirection bt in Enum.GetValues(typeof(ScanDirection)))
            {
                directions.Add(bt.ToString());
            }
            return directions;
        }
    }
}
