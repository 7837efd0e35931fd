/*
 * Orders CustomBarcode objects by their Page number through int.CompareTo.
 */
using System;
using System.Collections.Generic;

using BarcodeOCR.Contracts.Models;

namespace Licensing
{
    class PageComparer : IComparer<CustomBarcode>
    {
        public int Compare(CustomBarcode x, CustomBarcode y)
        {
            // Implements ascending order
            try
            {
                // If either argument is null, this returns -1 and places x first, whichever
                // argument is null.
                if (x == null || y == null)
                {
                    return -1;
                }

                return x.Page.CompareTo(y.Page);
            }
            catch (Exception e)
            {
                // Exceptions also yield -1.
                return -1;
            }
        }
    }

}
