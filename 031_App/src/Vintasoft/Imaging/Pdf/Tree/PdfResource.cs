using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Base class of the resources held by streams (images, forms, ICC profiles, font programs ...).
    /// </summary>
    public class PdfResource : PdfTreeNodeBase
    {
        /// <summary>
        /// Initializes a resource of a stream object (an indirect reference, or a direct stream).
        /// </summary>
        public PdfResource(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Initializes a new resource with data: Zip compresses the data with Flate; Jpeg, Jpeg2000,
        /// Jbig2 and CcittFax take data already encoded so and name its filter; others store the data as given.
        /// </summary>
        public PdfResource(PdfDocument document, byte[] data, PdfCompression compression)
            : base(document, document.CreateIndirectObject(new PdfStream(document)).Reference)
        {
            switch (compression)
            {
                case PdfCompression.Zip:
                    StreamObject.SetData(data, true);
                    break;
                case PdfCompression.Jpeg:
                    StreamObject.SetEncodedData(data, "DCTDecode");
                    break;
                case PdfCompression.Jpeg2000:
                    StreamObject.SetEncodedData(data, "JPXDecode");
                    break;
                case PdfCompression.Jbig2:
                    StreamObject.SetEncodedData(data, "JBIG2Decode");
                    break;
                case PdfCompression.CcittFax:
                    StreamObject.SetEncodedData(data, "CCITTFaxDecode");
                    break;
                default:
                    StreamObject.SetData(data, false);
                    break;
            }
        }

        /// <summary>
        /// Gets the stream of this resource.
        /// </summary>
        internal PdfStream StreamObject
        {
            get { return GetObject() as PdfStream; }
        }

        /// <summary>
        /// Gets the object number of the indirect object of this resource (0 when it is direct).
        /// </summary>
        public int ObjectNumber
        {
            get { return IndirectReference == null ? 0 : IndirectReference.ObjectNumber; }
        }

        /// <summary>
        /// Gets the type of this resource.
        /// </summary>
        public virtual PdfResourceType ResourceType
        {
            get { return PdfResourceType.Stream; }
        }

        /// <summary>
        /// Gets the compression of the data (the first filter).
        /// </summary>
        public PdfCompression Compression
        {
            get
            {
                PdfStream stream = StreamObject;
                string[] filters = stream == null ? new string[0] : PdfStreamFilters.GetFilterNames(stream);
                if (filters.Length == 0)
                    return PdfCompression.None;
                switch (filters[0])
                {
                    case "FlateDecode": case "Fl": return PdfCompression.Zip;
                    case "LZWDecode": case "LZW": return PdfCompression.Lzw;
                    case "DCTDecode": case "DCT": return PdfCompression.Jpeg;
                    case "JPXDecode": return PdfCompression.Jpeg2000;
                    case "JBIG2Decode": return PdfCompression.Jbig2;
                    case "CCITTFaxDecode": case "CCF": return PdfCompression.CcittFax;
                    case "ASCII85Decode": case "A85": return PdfCompression.Ascii85;
                    case "ASCIIHexDecode": case "AHx": return PdfCompression.AsciiHex;
                    case "RunLengthDecode": case "RL": return PdfCompression.RunLength;
                    case "Crypt": return PdfCompression.Crypt;
                }
                return PdfCompression.Undefined;
            }
        }

        /// <summary>
        /// Returns the decoded data.
        /// </summary>
        internal override byte[] GetBytes()
        {
            PdfStream stream = StreamObject;
            return stream == null ? new byte[0] : stream.GetDecodedData();
        }

        /// <summary>
        /// Returns the stream object of this resource.
        /// </summary>
        internal PdfBasicObject GetPdfObject()
        {
            return GetObject();
        }

        /// <summary>
        /// Returns the name of this resource (its object number).
        /// </summary>
        internal override string GetResourceName()
        {
            return ObjectNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
