// Stand-in for DTKBarReader.Barcode of the DTK Barcode Reader SDK: one recognised barcode as the reader
// returns it. Holds the members that BarcodeOCR.Contracts (GenericBarcode) and BarcodeOCR.Core read; the reader
// of this assembly fills them.
namespace DTKBarReader
{
    public class Barcode
    {
        public string BarcodeString { get; internal set; }
        public byte[] BarcodeData { get; internal set; }
        public string TypeString { get; internal set; }
        public int Left { get; internal set; }
        public int Top { get; internal set; }
        public int Right { get; internal set; }
        public int Bottom { get; internal set; }
        public float Angle { get; internal set; }
        public int Checksum { get; internal set; }
        public int Page { get; internal set; }
    }
}
