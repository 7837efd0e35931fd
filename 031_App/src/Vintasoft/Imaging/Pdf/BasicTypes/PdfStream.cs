using App.Text;

namespace Vintasoft.Imaging.Pdf.BasicTypes
{
    /// <summary>
    /// The PDF stream object (ISO 32000-1, 7.3.8): a dictionary followed by encoded data.
    /// </summary>
    public class PdfStream : PdfDictionary
    {
        byte[] _encodedData = new byte[0];

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfStream"/> class.
        /// </summary>
        public PdfStream(PdfDocument document)
            : base(document)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfStream"/> class with entries and encoded data.
        /// </summary>
        internal PdfStream(PdfDocument document, PdfDictionary dictionary, byte[] encodedData)
            : base(document)
        {
            if (dictionary != null)
                dictionary.CopyTo(this, true, null);
            _encodedData = encodedData ?? new byte[0];
        }

        /// <summary>
        /// Gets the type of this object.
        /// </summary>
        public override PdfBasicObjectType ObjectType
        {
            get { return PdfBasicObjectType.Stream; }
        }

        /// <summary>
        /// Gets or sets the data as stored in the file (encoded by the filters of the Filter entry).
        /// </summary>
        public byte[] EncodedData
        {
            get { return _encodedData; }
            set { _encodedData = value ?? new byte[0]; }
        }

        /// <summary>
        /// Returns the data with all filters of the Filter entry undone.
        /// </summary>
        public byte[] GetDecodedData()
        {
            return PdfStreamFilters.Decode(this, _encodedData, false);
        }

        /// <summary>
        /// Returns the data with the general filters undone; an image filter (DCT, CCITT, JBIG2,
        /// JPX) and the filters after it are left for the image decoders.
        /// </summary>
        internal byte[] GetDecodedDataUpToImageFilter()
        {
            return PdfStreamFilters.Decode(this, _encodedData, true);
        }

        /// <summary>
        /// Sets the decoded data; with compress the data is Flate-encoded, else stored unfiltered.
        /// </summary>
        public void SetData(byte[] data, bool compress)
        {
            Remove("DecodeParms");
            if (compress)
            {
                this["Filter"] = new PdfName("FlateDecode");
                _encodedData = PdfStreamFilters.FlateEncode(data);
            }
            else
            {
                Remove("Filter");
                _encodedData = data ?? new byte[0];
            }
        }

        /// <summary>
        /// Sets data that is already encoded with the given filter (null: no filter).
        /// </summary>
        internal void SetEncodedData(byte[] data, string filter)
        {
            Remove("DecodeParms");
            if (filter == null)
                Remove("Filter");
            else
                this["Filter"] = new PdfName(filter);
            _encodedData = data ?? new byte[0];
        }

        internal override bool ReadFrom(PdfObjectParser parser)
        {
            return false;
        }

        internal override void Write(PdfObjectWriter writer)
        {
            byte[] data = writer.EncryptStream(_encodedData, this);
            // the Length written is the one of the data written; the entries in memory stay as they are
            PdfDictionary dictionary = new PdfDictionary(Document);
            CopyTo(dictionary, true, new string[] { "Length" });
            dictionary["Length"] = new PdfIntegerNumber(data.Length);
            dictionary.WriteEntries(writer);
            writer.WriteRaw("\nstream\n");
            writer.WriteBytes(data);
            writer.WriteRaw("\nendstream");
        }
    }
}
