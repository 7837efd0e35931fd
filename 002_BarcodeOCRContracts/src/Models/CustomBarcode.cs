/*
 * Holds barcode recognition results. CustomBarcode keeps the type, page and text of one hit, plus
 * an optional GenericBarcode. GenericBarcode copies the text, edges, raw data, type, angle and
 * checksum out of a DTKBarReader Barcode into a plain class with settable properties. The
 * parameterless constructors leave every property at its default.
 */
using System;
using DTKBarReader;

namespace BarcodeOCR.Contracts.Models
{
    /// <summary>
    /// A class to save the results of the barcode recognition.
    /// </summary>
    public class CustomBarcode
    {
        public CustomBarcode()
        {
        }

        public string Type { get; set; }
        public int Page { get; set; }
        public string BarcodeString { get; set; }

        public GenericBarcode SourceInformation { get; set; }
    }

    public class GenericBarcode
    {
        public GenericBarcode(Barcode bc)
        {
            this.BarcodeString = bc.BarcodeString;
            this.Top = bc.Top;
            this.Left = bc.Left;
            this.Right = bc.Right;
            this.Bottom = bc.Bottom;
            this.BarcodeData = bc.BarcodeData;
            this.TypeString = bc.TypeString;
            this.Angle = bc.Angle;
            // The checksum is kept as its ToString text, so it compares as a string rather than as
            // the reader's own type.
            this.Checksum = bc.Checksum.ToString();
        }

        public GenericBarcode()
        {
        }
        public string BarcodeString { get; set; }
        public int Left { get; set; }
        public byte[] BarcodeData { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }
        public string TypeString { get; set; }
        public string Checksum { get; set; }
        public float Angle { get; set; }
    }
}
