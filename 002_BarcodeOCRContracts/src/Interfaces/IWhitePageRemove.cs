using System;
using System.Collections.Generic;
using Aspose.Pdf;
using BarcodeOCR.Contracts.Models;

namespace BarcodeOCR.Contracts.Interfaces
{
    /// <summary>
    /// Should check a document for blank pages and remove them
    /// </summary>
    public interface IWhitePageRemove:IDisposable
    {
        /// <summary>
        /// Should remove blank pages from the pdf document
        /// </summary>
        bool RemovePages(ref Aspose.Pdf.Document outputDocument, QueueData qd, Dictionary<string, string> instanceParameters);

        /// <summary>
        /// Sets the plugin up from its named settings before use; the same dictionary is also
        /// passed to each RemovePages call, and the bool reports success.
        /// </summary>
        bool Initialize(Dictionary<string, string> instanceParameters);
    }
}
