/*
 * Carries one file path as a settable property, with no validation.
 */
using System;

namespace BarcodeOCR.Core.Output
{
    public class FileQueueEntry
    {
        public FileQueueEntry()
        {

        }

        public String FilePath { get; set; }
    }
}
