/*
 * Carries one read request into BceReader; type and direction strings must match enum names
 * exactly, or Enum.Parse throws and the read aborts.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;
using Vintasoft.Barcode;

namespace BceLib
{
    public class ReadSettings
    {
        public string DocumentPath = "";
        public string DocumentType = "auto";
        public List<string> SearchBcTypes = new List<string> { };
        public List<string> SearchBcDirections = new List<string> { };
        public bool SearchDistortedDataMatrixBarcodes;
        public bool SearchDistortedQRBarcodes;
        /// <summary>
        /// Empty means all pages; image frames count from 0, PDF pages from 1.
        /// </summary>
        public List<int> Pages = new List<int> { };
        public int MinConfidence = 1;
        /// <summary>
        /// -1 leaves the reader's default.
        /// </summary>
        public int ExpectedBarcodes = -1;
    }
}
