/*
 * Plain mutable holder for five integer barcode layout dimensions; it sets and checks none of
 * them.
 */
namespace App.Strings
{
    internal class BarcodeGeometry
    {
        internal int Rows;
        internal int Columns;
        internal int ModuleWidth;
        internal int ModuleHeight;
        internal int QuietZone;

        public BarcodeGeometry()
        {
        }
    }
}
