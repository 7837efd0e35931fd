/*
 * Option enums for page orientation, scaling mode and print engine used by the print server.
 */
using System.Drawing.Printing;

#pragma warning disable CS1591

namespace PrintServer.Core
{
    public enum PaperOrientation { auto, portrait, landscape}

    public enum PrintMode { fit, actual , scale, shrink }
    
    // engines
    public enum PrintEngine { DirectPrinting,  PrintAsImage , AdvancedPrinting };
}
