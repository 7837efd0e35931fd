using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Fonts
{
    /// <summary>
    /// A font resource of a PDF document (ISO 32000-1, 9.5): the font dictionary, its character codes,
    /// widths (in glyph space, 1/1000 of the font size) and the Unicode text of its codes.
    /// </summary>
    public partial class PdfFont : PdfTreeNodeBase
    {
        #region Fields

        ToUnicodeCMap _toUnicode;

        bool _toUnicodeRead;

        App.Text.FontProgramData _trueTypeProgram;

        bool _trueTypeProgramRead;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a font of a font dictionary (direct, or an indirect reference).
        /// </summary>
        internal PdfFont(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Initializes a new font of the specified type, held by a new indirect object.
        /// </summary>
        internal PdfFont(PdfDocument document, PdfFontType fontType)
            : base(document, null, "Font", CreateFontDictionary(document, fontType))
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the type of this font (the Subtype entry).
        /// </summary>
        public PdfFontType FontType
        {
            get { return GetFontTypeOfSubtype(GetDictionary().GetName("Subtype")); }
        }

        /// <summary>
        /// Gets the name of this font (the BaseFont entry).
        /// </summary>
        public virtual string FontName
        {
            get { return GetDictionary().GetName("BaseFont"); }
        }

        /// <summary>
        /// Gets a value indicating whether the font program of this font is in the document.
        /// </summary>
        public virtual bool IsFullyDefined
        {
            get { return FontProgramResource != null; }
        }

        /// <summary>
        /// Gets the font descriptor (null when the font has none).
        /// </summary>
        internal App.Text.FontObject FontDescriptor
        {
            get { return FontObject; }
        }

        /// <summary>
        /// Gets the stream of the embedded font program (FontFile, FontFile2 or FontFile3 of the descriptor), or null.
        /// </summary>
        internal virtual PdfResource FontProgramResource
        {
            get
            {
                PdfDictionary descriptor = FontDescriptor == null ? null : FontDescriptor.GetDictionary();
                if (descriptor == null)
                    return null;
                foreach (string key in new string[] { "FontFile", "FontFile2", "FontFile3" })
                    if (descriptor.Get(key) is PdfStream)
                        return new PdfResource(Document, descriptor[key]);
                return null;
            }
        }

        /// <summary>
        /// Gets the ToUnicode CMap of this font (null when the font has none).
        /// </summary>
        internal ToUnicodeCMap ToUnicode
        {
            get
            {
                if (!_toUnicodeRead)
                {
                    _toUnicodeRead = true;
                    PdfStream stream = GetDictionary().Get("ToUnicode") as PdfStream;
                    if (stream != null)
                    {
                        try
                        {
                            _toUnicode = ToUnicodeCMap.Parse(stream.GetDecodedData());
                            _toUnicode.SetSource(stream, GetDictionary()["ToUnicode"] as PdfIndirectReference);
                        }
                        catch (Exception exception)
                        {
                            Document.AddProcessingError("The ToUnicode CMap of a font cannot be read: " + exception.Message, exception);
                        }
                    }
                }
                return _toUnicode;
            }
            set
            {
                _toUnicode = value;
                _toUnicodeRead = true;
                if (value == null)
                {
                    GetDictionary().Remove("ToUnicode");
                }
                else
                {
                    if (value.CodeSpaceLength == 0)
                        value.AddCodeSpace(0, GetCodeLength(0) == 2 ? 0xFFFFu : 0xFFu, GetCodeLength(0));
                    PdfStream stream = new PdfStream(Document);
                    stream.SetData(value.ToBytes(), true);
                    GetDictionary()["ToUnicode"] = Document.CreateIndirectObject(stream).Reference;
                    value.SetSource(stream, GetDictionary()["ToUnicode"] as PdfIndirectReference);
                }
            }
        }

        /// <summary>
        /// Gets the ascent of the font in glyph space (1/1000 of the font size).
        /// </summary>
        internal virtual float Ascent
        {
            get { return GetDescriptorValue("Ascent", 750); }
        }

        /// <summary>
        /// Gets the descent of the font in glyph space (negative, 1/1000 of the font size).
        /// </summary>
        internal virtual float Descent
        {
            get { return GetDescriptorValue("Descent", -250); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the font type named by a Subtype value.
        /// </summary>
        internal static PdfFontType GetFontTypeOfSubtype(string subtype)
        {
            switch (subtype)
            {
                case "Type0": return PdfFontType.Type0;
                case "Type1": return PdfFontType.Type1;
                case "MMType1": return PdfFontType.MMType1;
                case "Type3": return PdfFontType.Type3;
                case "TrueType": return PdfFontType.TrueType;
                case "CIDFontType0": return PdfFontType.CIDFontType0;
                case "CIDFontType2": return PdfFontType.CIDFontType2;
                default: return PdfFontType.Undefined;
            }
        }

        /// <summary>
        /// Returns the font of a font dictionary (direct, or an indirect reference), made once per indirect object.
        /// </summary>
        internal static PdfFont Create(PdfDocument document, PdfBasicObject basicObject)
        {
            lock (document.SyncRoot)
            {
                PdfIndirectReference reference = basicObject as PdfIndirectReference;
                PdfTreeNodeBase node;
                if (reference != null && document.TryGetTreeNode(reference, out node) && node is PdfFont)
                    return (PdfFont)node;
                PdfDictionary dictionary = PdfBasicObject.Extract(basicObject) as PdfDictionary;
                if (dictionary == null)
                    return null;
                switch (GetFontTypeOfSubtype(dictionary.GetName("Subtype")))
                {
                    case PdfFontType.Type1:
                        return new App.Text.Type1Font(document, basicObject);
                    case PdfFontType.MMType1:
                        return new App.Text.MultipleMasterType1Font(document, basicObject);
                    case PdfFontType.TrueType:
                        return new App.Text.TrueTypeFont(document, basicObject);
                    case PdfFontType.Type3:
                        return new App.Text.Type3Font(document, basicObject);
                    case PdfFontType.Type0:
                        return new Type0Font(document, basicObject);
                    case PdfFontType.CIDFontType0:
                    case PdfFontType.CIDFontType2:
                        return new CidFont(document, basicObject);
                    default:
                        return new PdfFont(document, basicObject);
                }
            }
        }

        /// <summary>
        /// Reads one character code from a string of a text-showing operator and returns the number
        /// of its bytes (one byte in a simple font).
        /// </summary>
        internal virtual int ReadCode(byte[] data, int offset, out uint code)
        {
            code = data[offset];
            return 1;
        }

        /// <summary>
        /// Returns the Unicode text of a character code (empty when it is not known).
        /// </summary>
        internal virtual string GetUnicode(uint code)
        {
            ToUnicodeCMap toUnicode = ToUnicode;
            string text;
            if (toUnicode != null && toUnicode.TryGetUnicode(code, out text))
                return text;
            return string.Empty;
        }

        /// <summary>
        /// Returns the horizontal advance of a character code in glyph space (1/1000 of the font size).
        /// </summary>
        internal virtual float GetWidth(uint code)
        {
            return 0;
        }

        /// <summary>
        /// Returns the embedded TrueType font program (FontFile2 of the descriptor), or null.
        /// </summary>
        internal App.Text.FontProgramData GetTrueTypeProgram()
        {
            if (!_trueTypeProgramRead)
            {
                _trueTypeProgramRead = true;
                PdfDictionary descriptor = FontDescriptor == null ? null : FontDescriptor.GetDictionary();
                PdfStream fontFile = descriptor == null ? null : descriptor.Get("FontFile2") as PdfStream;
                if (fontFile != null)
                {
                    try
                    {
                        _trueTypeProgram = new App.Text.FontProgramData(fontFile.GetDecodedData());
                    }
                    catch (Exception exception)
                    {
                        Document.AddProcessingError("The TrueType font program of the font " + FontName + " cannot be read: " + exception.Message, exception);
                    }
                }
            }
            return _trueTypeProgram;
        }

        /// <summary>
        /// Returns the glyph index of a character code in the embedded TrueType font program (0: none).
        /// </summary>
        internal virtual int GetGlyphIndex(uint code)
        {
            return 0;
        }

        /// <summary>
        /// Returns the character code that shows a Unicode character, or false when the font has none.
        /// </summary>
        internal virtual bool TryGetCode(char c, out uint code)
        {
            ToUnicodeCMap toUnicode = ToUnicode;
            if (toUnicode != null && toUnicode.TryGetCode(c.ToString(), out code))
                return true;
            code = 0;
            return false;
        }

        /// <summary>
        /// Returns the number of bytes of a character code of this font in a string.
        /// </summary>
        internal virtual int GetCodeLength(uint code)
        {
            return 1;
        }

        /// <summary>
        /// Converts text to the bytes of a string for a text-showing operator; a character the
        /// font cannot show becomes code 0.
        /// </summary>
        internal byte[] EncodeText(string text)
        {
            List<byte> result = new List<byte>(text.Length * 2);
            foreach (char c in text)
            {
                uint code;
                if (!TryGetCode(c, out code))
                    code = 0;
                for (int i = GetCodeLength(code) - 1; i >= 0; i--)
                    result.Add((byte)(code >> (8 * i)));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Returns the width of text in user units for the font size (no character or word spacing).
        /// </summary>
        internal float MeasureText(string text, float fontSize)
        {
            float width = 0;
            foreach (char c in text)
            {
                uint code;
                width += GetWidth(TryGetCode(c, out code) ? code : 0);
            }
            return width * fontSize / 1000f;
        }

        /// <summary>
        /// Returns a number of the font descriptor, or the default value.
        /// </summary>
        internal float GetDescriptorValue(string key, float defaultValue)
        {
            PdfDictionary descriptor = FontDescriptor == null ? null : FontDescriptor.GetDictionary();
            return descriptor == null ? defaultValue : descriptor.GetFloat(key, defaultValue);
        }

        /// <summary>
        /// Returns a new font dictionary of the specified type.
        /// </summary>
        static PdfDictionary CreateFontDictionary(PdfDocument document, PdfFontType fontType)
        {
            PdfDictionary dictionary = new PdfDictionary(document);
            dictionary["Subtype"] = new PdfName(fontType.ToString());
            return dictionary;
        }

        #endregion
    }
}
