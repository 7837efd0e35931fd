/*
 * Orders CustomBarcode objects by their BarcodeString text, ignoring case under the current
 * culture's rules.
 */
using System;
using System.Collections.Generic;

using BarcodeOCR.Contracts.Models;

namespace Licensing
{
    class BarcodeStringComparer : IComparer<CustomBarcode>
    {
        public int Compare(CustomBarcode x, CustomBarcode y)
        {
            try
            {
                // If either barcode is null, this returns -1 and reports x as smaller, whichever
                // side is null.
                if (x == null || y == null)
                {
                    return -1;
                }

                if (x.BarcodeString == null || y.BarcodeString == null)
                {
                    return -1;
                }

                return String.Compare(x.BarcodeString, y.BarcodeString, StringComparison.CurrentCultureIgnoreCase);
            }
            catch (Exception e)
            {
                // Any exception likewise yields -1.
                return -1;
            }
        }
    }
}
