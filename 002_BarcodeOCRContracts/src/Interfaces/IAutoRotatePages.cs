using System;
using System.Collections.Generic;
using Aspose.Pdf;
using BarcodeOCR.Contracts.Models;

namespace BarcodeOCR.Contracts.Interfaces
{
    /// <summary>
    /// Takes a pdf document and looks at each page and tries to auto-rotate them based on OCR or Barcodes
    /// </summary>
    public interface IAutoRotatePages:IDisposable
    {
        /// <summary>
        /// The document is passed by ref, so an implementation may replace it and the caller then
        /// holds the new instance; the bool reports success.
        /// </summary>
        bool AutoRotatePages(ref Document outputDocument, QueueData qd, Dictionary<string, string> instanceParameters);
        bool Initialize(Dictionary<string, string> instanceParameters);
    }
}
