using System.Globalization;

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// The format of a PDF file: version, cross-reference form, binary marker, conformance.
    /// </summary>
    public class PdfFormat
    {
        string _version;

        bool _compressedCrossReferenceTable;

        bool _binaryFormat;

        PdfDocumentConformance _conformance;

        bool _containsDocumentID;

        /// <summary>
        /// PDF 1.4 with a cross-reference table.
        /// </summary>
        public static readonly PdfFormat Pdf_14 = new PdfFormat("1.4", false, true);

        /// <summary>
        /// PDF 1.5 with a cross-reference stream.
        /// </summary>
        public static readonly PdfFormat Pdf_15 = new PdfFormat("1.5", true, true);

        /// <summary>
        /// PDF 1.6 with a cross-reference stream.
        /// </summary>
        public static readonly PdfFormat Pdf_16 = new PdfFormat("1.6", true, true);

        /// <summary>
        /// PDF 1.7 with a cross-reference stream.
        /// </summary>
        public static readonly PdfFormat Pdf_17 = new PdfFormat("1.7", true, true);

        /// <summary>
        /// PDF 1.4 for PDF/A-1b (a cross-reference table, the document ID written).
        /// </summary>
        public static readonly PdfFormat Pdf_A = new PdfFormat("1.4", false, true, PdfDocumentConformance.PdfA_1b);

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFormat"/> class.
        /// </summary>
        /// <param name="version">The version, "1.0" to "2.0".</param>
        /// <param name="compressedCrossReferenceTable">Whether cross-reference streams are written.</param>
        /// <param name="binaryFormat">Whether the binary marker comment follows the header.</param>
        public PdfFormat(string version, bool compressedCrossReferenceTable, bool binaryFormat)
            : this(version, compressedCrossReferenceTable, binaryFormat, PdfDocumentConformance.Undefined)
        {
        }

        internal PdfFormat(string version, bool compressedCrossReferenceTable, bool binaryFormat, PdfDocumentConformance conformance)
        {
            _version = string.IsNullOrEmpty(version) ? "1.4" : version;
            _compressedCrossReferenceTable = compressedCrossReferenceTable;
            _binaryFormat = binaryFormat;
            _conformance = conformance;
            _containsDocumentID = conformance != PdfDocumentConformance.Undefined;
        }

        internal PdfFormat(int minorVersionNumber, bool compressedCrossReferenceTable, bool binaryFormat, PdfDocumentConformance conformance)
            : this("1." + minorVersionNumber.ToString(CultureInfo.InvariantCulture), compressedCrossReferenceTable, binaryFormat, conformance)
        {
        }

        /// <summary>
        /// Gets the version ("1.4" ...).
        /// </summary>
        public string Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Gets the minor version number.
        /// </summary>
        public int MinorVersionNumber
        {
            get
            {
                int dot = _version.IndexOf('.');
                int minor;
                if (dot >= 0 && int.TryParse(_version.Substring(dot + 1), NumberStyles.None, CultureInfo.InvariantCulture, out minor))
                    return minor;
                return 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether cross-reference streams are written.
        /// </summary>
        public bool CompressedCrossReferenceTable
        {
            get { return _compressedCrossReferenceTable; }
        }

        /// <summary>
        /// Gets a value indicating whether the binary marker comment follows the header.
        /// </summary>
        public bool BinaryFormat
        {
            get { return _binaryFormat; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the trailer holds the document ID.
        /// </summary>
        public bool ContainsDocumentID
        {
            get { return _containsDocumentID; }
            set { _containsDocumentID = value; }
        }

        /// <summary>
        /// Returns the PDF/A conformance this format is written for.
        /// </summary>
        public PdfDocumentConformance GetPdfAConformance()
        {
            return _conformance;
        }

        /// <summary>
        /// Determines whether two formats are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            PdfFormat other = obj as PdfFormat;
            return (object)other != null && other._version == _version && other._compressedCrossReferenceTable == _compressedCrossReferenceTable &&
                other._binaryFormat == _binaryFormat && other._conformance == _conformance;
        }

        /// <summary>
        /// Returns a hash code for this format.
        /// </summary>
        public override int GetHashCode()
        {
            return _version.GetHashCode() ^ (_compressedCrossReferenceTable ? 1 : 0) ^ (_binaryFormat ? 2 : 0);
        }

        /// <summary>
        /// Determines whether two formats are equal.
        /// </summary>
        public static bool operator ==(PdfFormat a, PdfFormat b)
        {
            if ((object)a == null)
                return (object)b == null;
            return a.Equals(b);
        }

        /// <summary>
        /// Determines whether two formats differ.
        /// </summary>
        public static bool operator !=(PdfFormat a, PdfFormat b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Returns the version text.
        /// </summary>
        public override string ToString()
        {
            return "PDF-" + _version;
        }
    }
}
