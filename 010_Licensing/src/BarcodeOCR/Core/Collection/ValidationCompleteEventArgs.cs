/*
 * Event data carrying a single internal flag for whether information should be reloaded.
 */
using System;

namespace BarcodeOCR.Core.Collection
{
    public class ValidationCompleteEventArgs : EventArgs
    {
        internal bool ShouldReloadInformation { get; set; }
    }
}
