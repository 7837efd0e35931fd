/*
 * Pairs a GenericBarcode with an integer page number and a type string.
 */
using System;

using BarcodeOCR.Contracts.Models;

namespace Licensing
{
    class PageBarcode
    {
        internal GenericBarcode Barcode { get; set; }
        internal int Page { get; set; }
        internal string Type { get; set; }
    }
}
