using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Fonts
{
    /// <summary>
    /// A simple font (Type1, MMType1, TrueType, Type3; ISO 32000-1, 9.6): one-byte codes, an encoding
    /// and a Widths array from FirstChar to LastChar.
    /// </summary>
    public partial class SimpleFont : PdfFont
    {
        #region Fields

        SimpleFontEncoding _encoding;

        float[] _widths;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a simple font of a font dictionary.
        /// </summary>
        internal SimpleFont(PdfDocument document, PdfBasicObject value)
            : base(document, value)
        {
        }

        /// <summary>
        /// Initializes a new simple font of the specified type.
        /// </summary>
        internal SimpleFont(PdfDocument document, PdfFontType fontType)
            : base(document, fontType)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the first character code of the Widths array.
        /// </summary>
        internal int FirstChar
        {
            get { return GetDictionary().GetInt("FirstChar"); }
        }

        /// <summary>
        /// Gets the standard font this font names (NotStandard for any other).
        /// </summary>
        internal override PdfStandardFontType StandardFontType
        {
            get { return StandardFontMetrics.GetFontType(GetBaseFontName()); }
        }

        /// <summary>
        /// Gets the encoding of this font.
        /// </summary>
        internal SimpleFontEncoding Encoding
        {
            get
            {
                if (_encoding == null)
                {
                    PdfDictionary dictionary = GetDictionary();
                    string baseEncoding = dictionary.GetName("Encoding");
                    PdfArray differences = null;
                    PdfDictionary encoding = dictionary.GetDictionary("Encoding");
                    if (encoding != null)
                    {
                        baseEncoding = encoding.GetName("BaseEncoding");
                        differences = encoding.GetArray("Differences");
                    }
                    bool symbolic = StandardFontMetrics.IsSymbolic(StandardFontType) ||
                        (((int)GetDescriptorValue("Flags", 32)) & 4) != 0;
                    _encoding = new SimpleFontEncoding(baseEncoding, symbolic, differences);
                }
                return _encoding;
            }
        }

        /// <summary>
        /// Gets the ascent of the font in glyph space.
        /// </summary>
        internal override float Ascent
        {
            get
            {
                float ascent, descent;
                StandardFontMetrics.GetVerticalMetrics(StandardFontType, out ascent, out descent);
                return GetDescriptorValue("Ascent", ascent);
            }
        }

        /// <summary>
        /// Gets the descent of the font in glyph space.
        /// </summary>
        internal override float Descent
        {
            get
            {
                float ascent, descent;
                StandardFontMetrics.GetVerticalMetrics(StandardFontType, out ascent, out descent);
                return GetDescriptorValue("Descent", descent);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the BaseFont name of this font.
        /// </summary>
        internal string GetBaseFontName()
        {
            return GetDictionary().GetName("BaseFont");
        }

        /// <summary>
        /// Returns the Unicode text of a code: the ToUnicode CMap first, then the encoding.
        /// </summary>
        internal override string GetUnicode(uint code)
        {
            string text = base.GetUnicode(code);
            return text.Length > 0 ? text : Encoding.GetUnicode(code);
        }

        /// <summary>
        /// Returns the code of a Unicode character through the encoding.
        /// </summary>
        internal override bool TryGetCode(char c, out uint code)
        {
            return Encoding.TryGetCode(c, out code) || base.TryGetCode(c, out code);
        }

        /// <summary>
        /// Returns the glyph index of a code in the embedded TrueType program: by the Unicode character of the
        /// code, else (symbolic fonts) by the code in the range F000-F0FF or the code itself.
        /// </summary>
        internal override int GetGlyphIndex(uint code)
        {
            App.Text.FontProgramData program = GetTrueTypeProgram();
            if (program == null)
                return 0;
            string text = Encoding.GetUnicode(code);
            uint glyph = text.Length == 0 ? 0 : program.GetGlyphIndex(text[0]);
            if (glyph == 0)
                glyph = program.GetGlyphIndex(0xF000 + code);
            if (glyph == 0)
                glyph = program.GetGlyphIndex(code);
            return (int)glyph;
        }

        /// <summary>
        /// Returns the width of a code: Widths, else MissingWidth, else the metrics of a standard font.
        /// </summary>
        internal override float GetWidth(uint code)
        {
            if (_widths == null)
            {
                PdfArray widths = GetDictionary().GetArray("Widths");
                _widths = widths == null ? new float[0] : widths.GetFloats();
                // Type 3 widths are in the glyph space of the FontMatrix (9.6.5)
                PdfArray fontMatrix = GetDictionary().GetArray("FontMatrix");
                if (FontType == PdfFontType.Type3 && fontMatrix != null && fontMatrix.Count == 6)
                    for (int i = 0; i < _widths.Length; i++)
                        _widths[i] *= fontMatrix.GetFloat(0) * 1000f;
            }
            int index = (int)code - FirstChar;
            if (index >= 0 && index < _widths.Length)
                return _widths[index];
            PdfStandardFontType standardType = StandardFontType;
            if (_widths.Length == 0 && standardType != PdfStandardFontType.NotStandard)
                return StandardFontMetrics.GetWidth(standardType,
                    StandardFontMetrics.IsSymbolic(standardType) ? ((char)code).ToString() : Encoding.GetUnicode(code));
            return GetDescriptorValue("MissingWidth", 0);
        }

        #endregion
    }
}
