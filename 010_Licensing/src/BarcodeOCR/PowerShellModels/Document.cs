using System;
using System.Collections.Generic;

namespace BarcodeOCR.PowerShellModels
{
    /// <summary>
    /// One output document as it is handed to the PowerShell scripts.
    /// </summary>
    public class Document
    {
        public string SourceFilePath { get; set; }
        public string BackupFilePath { get; set; }
        public string DestinationFilePath { get; set; }
        public string ConfigurationFilePath { get; set; }
        public string ConfigurationGuid { get; set; }
        public string ConfigurationName { get; set; }
        public string Subfolder { get; set; }
        public string UsedBarcode { get; set; }
        public string ErrorReason { get; set; }
        public bool Result { get; set; }
        public DateTime ProcessingStartTime { get; set; }
        public int NumberOfPages { get; set; }
        public int NumberOfRemovedPages { get; set; }
        public int StartPage { get; set; }
        public int EndPage { get; set; }
        public List<Page> Pages { get; set; } = new List<Page>();
    }

    /// <summary>
    /// One page of a document with the barcodes and text recognised on it.
    /// </summary>
    public class Page
    {
        public int Number { get; set; }
        public string RecognizedText { get; set; }
        public List<Barcode> Barcodes { get; set; } = new List<Barcode>();
    }

    /// <summary>
    /// A barcode on a page, with its position.
    /// </summary>
    public class Barcode
    {
        public string Text { get; set; }
        public string Type { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
    }

    /// <summary>
    /// A detected barcode handed to the post-detection script, which returns the ones to keep.
    /// </summary>
    public class DetectedBarcode
    {
        public int Page { get; set; }
        public string BarcodeText { get; set; }
        public string Type { get; set; }
    }
}
