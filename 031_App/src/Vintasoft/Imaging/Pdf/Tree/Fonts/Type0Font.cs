using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Fonts
{
    /// <summary>
    /// A Type0 (composite) font (ISO 32000-1, 9.7): multi-byte codes mapped to CIDs by a CMap
    /// (Identity-H/V: the two-byte code is the CID), glyphs and widths in its descendant CIDFont.
    /// </summary>
    public partial class Type0Font : PdfFont
    {
        #region Fields

        CidFont _descendant;

        ToUnicodeCMap _encodingCMap;

        bool _encodingCMapRead;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a Type0 font of a font dictionary.
        /// </summary>
        internal Type0Font(PdfDocument document, PdfBasicObject value)
            : base(document, value)
        {
        }

        /// <summary>
        /// Initializes a new Type0 font with the Identity-H encoding and its descendant font.
        /// </summary>
        internal Type0Font(PdfDocument document, string baseFont, CidFont descendant)
            : base(document, PdfFontType.Type0)
        {
            PdfDictionary dictionary = GetDictionary();
            dictionary["BaseFont"] = new PdfName(baseFont);
            dictionary["Encoding"] = new PdfName("Identity-H");
            dictionary["DescendantFonts"] = new PdfArray(Document, descendant.MakeIndirect());
            _descendant = descendant;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether the font program of the descendant font is in the document.
        /// </summary>
        public override bool IsFullyDefined
        {
            get { return GetDescendantFont() != null && GetDescendantFont().IsFullyDefined; }
        }

        /// <summary>
        /// Gets the font descriptor of the descendant font.
        /// </summary>
        internal override App.Text.FontObject FontObject
        {
            get { return GetDescendantFont() == null ? null : GetDescendantFont().FontObject; }
            set { GetDescendantFont().FontObject = value; }
        }

        /// <summary>
        /// Gets the embedded CMap of the Encoding entry (null when it names a predefined CMap).
        /// </summary>
        ToUnicodeCMap EncodingCMap
        {
            get
            {
                if (!_encodingCMapRead)
                {
                    _encodingCMapRead = true;
                    PdfStream stream = GetDictionary().Get("Encoding") as PdfStream;
                    if (stream != null)
                        _encodingCMap = ToUnicodeCMap.Parse(stream.GetDecodedData());
                }
                return _encodingCMap;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the descendant CIDFont (the first of DescendantFonts).
        /// </summary>
        internal CidFont GetDescendantFont()
        {
            if (_descendant == null)
            {
                PdfArray descendants = GetDictionary().GetArray("DescendantFonts");
                if (descendants != null && descendants.Count > 0)
                    _descendant = Create(Document, descendants[0]) as CidFont;
            }
            return _descendant;
        }

        /// <summary>
        /// Reads a code: by the code space of an embedded CMap, else two bytes (Identity-H/V).
        /// </summary>
        internal override int ReadCode(byte[] data, int offset, out uint code)
        {
            ToUnicodeCMap cmap = EncodingCMap;
            if (cmap != null && cmap.CodeSpaceLength > 0)
                return cmap.ReadCode(data, offset, 2, out code);
            if (offset + 1 >= data.Length)
            {
                code = data[offset];
                return 1;
            }
            code = (uint)((data[offset] << 8) | data[offset + 1]);
            return 2;
        }

        /// <summary>
        /// Returns the number of bytes of a code (two for the Identity encodings).
        /// </summary>
        internal override int GetCodeLength(uint code)
        {
            ToUnicodeCMap cmap = EncodingCMap;
            return cmap != null && cmap.CodeSpaceLength > 0 ? cmap.CodeSpaceLength : 2;
        }

        /// <summary>
        /// Returns the glyph index of a code (its CID's glyph in the descendant font).
        /// </summary>
        internal override int GetGlyphIndex(uint code)
        {
            CidFont descendant = GetDescendantFont();
            return descendant == null ? 0 : descendant.GetGlyphIndex(code);
        }

        /// <summary>
        /// Returns the width of a code (its CID's width in the descendant font).
        /// </summary>
        internal override float GetWidth(uint code)
        {
            CidFont descendant = GetDescendantFont();
            return descendant == null ? 0 : descendant.GetWidth(code);
        }

        #endregion
    }
}
