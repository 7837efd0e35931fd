using System;
using System.Windows.Forms;
using System.Drawing.Printing;
using Microsoft.Win32;
using qPrint;

using System.Xml; //Used to create the XML docs where profiles are saved.


namespace eDocAutoPrint
{
    /// <summary>
    /// One printer entry of a profile's XML; copies defaults to 1.
    /// </summary>
    public class PrinterXMLNode
    {        
        public bool usePrinterSettings;
        public Byte[] devMode;
        public int copies = 1;
    }
}
