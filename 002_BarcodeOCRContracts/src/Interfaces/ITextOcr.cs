/*
 * Declares a disposable contract that takes string-keyed settings and runs text recognition on an
 * Aspose PDF document.
 */
using System;
using System.Collections.Generic;
using Aspose.Pdf;
using BarcodeOCR.Contracts.Models;

namespace BarcodeOCR.Contracts.Interfaces
{
    /// <summary>
    /// Contract to OCR pdfs  
    /// </summary>
    public interface ITextOcr:IDisposable
    {
        /// <summary>
        /// Because the document is passed by ref, an implementation may hand back a different
        /// Document object to the caller.
        /// </summary>
        bool TextOcrDocument(ref Document outputDocument, QueueData qd, Dictionary<string, string> instanceParameters);
        bool Initialize(Dictionary<string, string> instanceParameters);
    }
}
