using System;

using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace Vintasoft.Imaging.Pdf.Content.TextExtraction
{
    /// <summary>
    /// A symbol of a PDF font: the character code written in a content stream and the Unicode
    /// character it stands for.
    /// </summary>
    public class PdfTextSymbol
    {

        #region Fields

        PdfFont _font;

        ulong _contentSymbolCode;

        ulong _symbolCode;

        float _width;

        float _fontScale;

        bool _hasGlyph;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfTextSymbol"/> class.
        /// </summary>
        /// <param name="font">The font of the symbol.</param>
        /// <param name="contentSymbolCode">The character code of the symbol in content streams.</param>
        /// <param name="symbolCode">The Unicode code of the symbol (UTF-16 units, the first one highest).</param>
        /// <param name="width">The width of the symbol in glyph space.</param>
        /// <param name="fontScale">The scale from glyph space to text space.</param>
        /// <param name="hasGlyph">A value indicating whether the font has a glyph for the symbol.</param>
        internal PdfTextSymbol(PdfFont font, ulong contentSymbolCode, ulong symbolCode, float width, float fontScale, bool hasGlyph)
        {
            _font = font;
            _contentSymbolCode = contentSymbolCode;
            _symbolCode = symbolCode;
            _width = width;
            _fontScale = fontScale;
            _hasGlyph = hasGlyph;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the font of the symbol.
        /// </summary>
        public PdfFont Font
        {
            get
            {
                return _font;
            }
        }

        /// <summary>
        /// Gets the character code of the symbol in content streams.
        /// </summary>
        public ulong ContentSymbolCode
        {
            get
            {
                return _contentSymbolCode;
            }
        }

        /// <summary>
        /// Gets the Unicode code of the symbol.
        /// </summary>
        public ulong SymbolCode
        {
            get
            {
                return _symbolCode;
            }
        }

        /// <summary>
        /// Gets the Unicode character of the symbol (the last UTF-16 unit of its code).
        /// </summary>
        public char Symbol
        {
            get
            {
                return (char)(_symbolCode & 0xFFFF);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the font has a glyph for the symbol.
        /// </summary>
        public bool HasGlyph
        {
            get
            {
                return _hasGlyph;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the symbol code of a Unicode text: its UTF-16 units (at most four), the first one highest.
        /// </summary>
        internal static ulong ToSymbolCode(string text)
        {
            ulong result = 0;
            for (int i = Math.Max(0, text.Length - 4); i < text.Length; i++)
                result = (result << 16) | text[i];
            return result;
        }

        #endregion

    }
}
