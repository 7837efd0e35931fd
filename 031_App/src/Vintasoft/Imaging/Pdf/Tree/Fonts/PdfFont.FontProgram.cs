using System;
using System.Collections.Generic;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Fonts
{
    public partial class PdfFont
    {
        /// <summary>
        /// The font descriptor of this font, once read.
        /// </summary>
        internal FontObject _fontObject;

        /// <summary>
        /// Gets or sets the font descriptor (FontDescriptor) of this font.
        /// </summary>
        internal virtual FontObject FontObject
        {
            get
            {
                if (_fontObject == null)
                {
                    PdfBasicObject descriptor = GetDictionary()["FontDescriptor"];
                    if (descriptor != null && PdfBasicObject.Extract(descriptor) is PdfDictionary)
                        _fontObject = this is CidFont ? new EmbeddedFontFile(Document, descriptor, this) : new FontObject(Document, descriptor, this);
                }
                return _fontObject;
            }
            set
            {
                _fontObject = value;
                if (value == null)
                    GetDictionary().Remove("FontDescriptor");
                else
                    GetDictionary()["FontDescriptor"] = value.MakeIndirect();
                ResetCachedData();
            }
        }

        /// <summary>
        /// Gets or sets the kind of the font program, as the font program loader found it.
        /// </summary>
        internal FontFlagKind FontProgramType { get; set; }

        /// <summary>
        /// Gets the standard font this font names (NotStandard for any other).
        /// </summary>
        internal virtual PdfStandardFontType StandardFontType
        {
            get { return PdfStandardFontType.NotStandard; }
        }

        /// <summary>
        /// Gets the size in bytes of the embedded font program (0: none).
        /// </summary>
        internal int FontProgramSize
        {
            get
            {
                PdfResource program = FontProgramResource;
                return program == null ? 0 : program.GetBytes().Length;
            }
        }

        /// <summary>
        /// Returns a text that names the font in messages.
        /// </summary>
        internal string GetFontDescription()
        {
            return string.Format("{0} ({1})", FontName, FontType);
        }

        /// <summary>
        /// Returns the width of a character code in glyph space (1/1000 of the font size).
        /// </summary>
        internal float GetGlyphWidth(uint code)
        {
            return GetWidth(code);
        }

        /// <summary>
        /// Returns a copy of this font in a document: its dictionary with the objects it refers to.
        /// </summary>
        internal PdfFont CreateCopy(PdfDocument document)
        {
            PdfDictionary copy = GetDictionary().CreateCopy(document);
            return Create(document, document.CreateIndirectObject(copy).Reference);
        }

        /// <summary>
        /// Forgets what was read from the font dictionary and its font program.
        /// </summary>
        internal virtual void ResetCachedData()
        {
            _trueTypeProgram = null;
            _trueTypeProgramRead = false;
            _cffProgram = null;
            _cffProgramRead = false;
        }

        CffCidFontProgram _cffProgram;

        bool _cffProgramRead;

        /// <summary>
        /// Returns the embedded CFF font program (FontFile3 of the descriptor), or null.
        /// </summary>
        internal CffCidFontProgram GetCffProgram()
        {
            if (!_cffProgramRead)
            {
                _cffProgramRead = true;
                FontObject descriptor = FontObject;
                FontProgramSettings fontFile = descriptor == null ? null : descriptor.FontFile3;
                if (fontFile != null)
                {
                    try
                    {
                        _cffProgram = new CffCidFontProgram(fontFile.GetBytes());
                    }
                    catch (Exception exception)
                    {
                        Document.AddProcessingError("The CFF font program of the font " + FontName + " cannot be read: " + exception.Message, exception);
                    }
                }
            }
            return _cffProgram;
        }

        /// <summary>
        /// Returns the glyph index of a code in the embedded CFF font program: by the glyph name of the
        /// Differences of a simple font, by the CID of a Type0 font with an Identity CMap (0: none).
        /// </summary>
        internal int GetCffGlyphIndex(uint code)
        {
            CffCidFontProgram program = GetCffProgram();
            if (program == null)
                return 0;
            if (this is Type0Font || this is CidFont)
                return program.GetGlyphIndex(code);
            string glyphName;
            return FontEncoding.ReadGlyphNames(GetDictionary().GetDictionary("Encoding")).TryGetValue(code, out glyphName) ? program.GetGlyphIndex(glyphName) : 0;
        }

        /// <summary>
        /// Removes from the embedded font program the glyphs that no listed character code uses: the glyph
        /// indices stay, the outlines of the other glyphs become empty. TrueType and CFF programs only.
        /// </summary>
        /// <returns>Whether the font program changed.</returns>
        internal bool RemoveUnusedSymbols(ulong[] symbolCodes)
        {
            FontObject descriptor = FontObject;
            string key = descriptor == null ? null : descriptor.GetProgramKey();
            if (key == null)
                return false;
            if (key == "FontFile")
                throw new NotSupportedException("Type 1 font programs are not packed.");
            FontProgramSettings program = key == "FontFile2" ? descriptor.FontFile2 : descriptor.FontFile3;
            byte[] data = program.GetBytes();
            Dictionary<int, bool> used = new Dictionary<int, bool>();
            used[0] = true;
            foreach (ulong code in symbolCodes)
                used[GetGlyphIndex((uint)code)] = true;
            byte[] packed;
            if (key == "FontFile2")
            {
                FontProgramData trueType = new FontProgramData(data);
                trueType.Subset(KeptGlyphs(trueType.GetGlyphCount(), used));
                packed = this is Type0Font ? trueType.GetBytes(false) : trueType.GetBytesWithCharacterMap();
            }
            else
            {
                CffCidFontProgram cff = new CffCidFontProgram(data);
                // the subset keeps no encoding of the program's own
                if (!(this is Type0Font) && cff.HasCustomEncoding())
                    throw new NotSupportedException("CFF font programs with an encoding of their own are not packed.");
                packed = cff.CreateSubset(KeptGlyphs(cff.GetGlyphCount(), used));
            }
            if (packed.Length >= data.Length)
                return false;
            PdfResource packedProgram = new PdfResource(Document, packed, program.Compression == PdfCompression.Undefined ? PdfCompression.Zip : program.Compression);
            if (key == "FontFile2")
                packedProgram.StreamObject["Length1"] = new PdfIntegerNumber(packed.Length);
            else
                packedProgram.StreamObject["Subtype"] = program.StreamObject["Subtype"];
            descriptor.GetDictionary()[key] = packedProgram.MakeIndirect();
            ResetCachedData();
            return true;
        }

        static List<int> KeptGlyphs(int glyphCount, Dictionary<int, bool> used)
        {
            List<int> glyphIds = new List<int>(glyphCount);
            for (int i = 0; i < glyphCount; i++)
                glyphIds.Add(used.ContainsKey(i) ? i : -1);
            return glyphIds;
        }

        /// <summary>
        /// Embeds a font program into this font: a TrueType program of the font programs controller (the
        /// system fonts) for a font with no program; the widths of the font stay as they are.
        /// </summary>
        internal void EmbedFontProgram(bool embedFullyDefinedFont, FontProgramsControllerBase fontProgramsController)
        {
            if (IsFullyDefined && !embedFullyDefinedFont)
                return;
            if (fontProgramsController == null)
                fontProgramsController = Document.FontProgramsController;
            Type0Font type0 = this as Type0Font;
            PdfFont target = type0 != null ? type0.GetDescendantFont() : this;
            string baseFontName = PdfFontManager.RemoveSubsetPrefix(target.GetDictionary().GetName("BaseFont") ?? string.Empty);
            System.IO.Stream stream = type0 != null
                ? fontProgramsController.GetCIDFontProgram(type0, baseFontName)
                : fontProgramsController.GetTrueTypeFontProgram(this, baseFontName);
            if (stream == null)
                throw new FontProgramException(string.Format("A font program for the font {0} is not found.", baseFontName));
            byte[] data;
            using (stream)
            {
                System.IO.MemoryStream memory = new System.IO.MemoryStream();
                stream.CopyTo(memory);
                data = memory.ToArray();
            }
            if (FontCollectionHelper.IsFontCollection(data))
                data = FontCollectionHelper.GetFontBytesFromCollection(data, baseFontName, fontProgramsController.GetFontNameVariations(baseFontName));
            FontProgramData program = new FontProgramData(data);

            // the widths the text was laid out with are kept
            if (type0 == null && FontType != PdfFontType.Type3)
            {
                PdfDictionary dictionary = GetDictionary();
                if (dictionary.GetArray("Widths") == null)
                {
                    PdfArray widths = new PdfArray(Document);
                    for (uint code = 0; code <= 255; code++)
                        widths.Add(PdfArray.CreateNumber(GetWidth(code)));
                    dictionary["FirstChar"] = new PdfIntegerNumber(0);
                    dictionary["LastChar"] = new PdfIntegerNumber(255);
                    dictionary["Widths"] = widths;
                }
                if (!dictionary.ContainsKey("Encoding") && StandardFontType == PdfStandardFontType.NotStandard)
                    dictionary["Encoding"] = new PdfName("WinAnsiEncoding");
                dictionary["Subtype"] = new PdfName("TrueType");
            }
            else if (type0 != null)
            {
                target.GetDictionary()["Subtype"] = new PdfName("CIDFontType2");
            }

            FontObject descriptor = target.FontObject;
            if (descriptor == null)
            {
                bool symbolic = StandardFontType == PdfStandardFontType.Symbol || StandardFontType == PdfStandardFontType.ZapfDingbats;
                PdfDictionary dictionary = PdfFontFactory.CreateDescriptor(Document, program, baseFontName, symbolic || type0 != null);
                descriptor = target is CidFont ? new EmbeddedFontFile(Document, dictionary, target) : new FontObject(Document, dictionary, target);
                descriptor.Register();
                target.FontObject = descriptor;
            }
            descriptor.GetDictionary().Remove("FontFile");
            descriptor.GetDictionary().Remove("FontFile3");
            PdfResource fontFile = new PdfResource(Document, data, PdfCompression.Zip);
            fontFile.StreamObject["Length1"] = new PdfIntegerNumber(data.Length);
            descriptor.GetDictionary()["FontFile2"] = fontFile.MakeIndirect();
            target.ResetCachedData();
            ResetCachedData();
        }

        /// <summary>
        /// Sets the Subtype of the embedded font program stream.
        /// </summary>
        internal void SetFontProgramSubtype(string subtype)
        {
            FontObject descriptor = FontObject;
            string key = descriptor == null ? null : descriptor.GetProgramKey();
            if (key != null)
                ((PdfStream)descriptor.GetDictionary().Get(key))["Subtype"] = new PdfName(subtype);
        }

        /// <summary>
        /// Sets the kind of the embedded font program: the program moves to the key of the kind
        /// (FontFile2, FontFile, FontFile3) and the font type follows it (ISO 32000-1, 9.9, table 126).
        /// </summary>
        internal void SetFontProgramKind(FontFlagKind kind)
        {
            FontObject descriptor = FontObject;
            string key = descriptor == null ? null : descriptor.GetProgramKey();
            if (key == null)
                return;
            string newKey = kind == FontFlagKind.TrueType ? "FontFile2" : kind == FontFlagKind.Type1 ? "FontFile" : "FontFile3";
            if (newKey != key)
            {
                descriptor.GetDictionary()[newKey] = descriptor.GetDictionary()[key];
                descriptor.GetDictionary().Remove(key);
            }
            Type0Font type0 = this as Type0Font;
            PdfFont font = type0 != null ? type0.GetDescendantFont() : this;
            if (font is CidFont)
                font.GetDictionary()["Subtype"] = new PdfName(kind == FontFlagKind.TrueType ? "CIDFontType2" : "CIDFontType0");
            else if (font.FontType == PdfFontType.TrueType || font.FontType == PdfFontType.Type1)
                font.GetDictionary()["Subtype"] = new PdfName(kind == FontFlagKind.TrueType ? "TrueType" : "Type1");
            FontProgramType = kind;
            font.ResetCachedData();
            ResetCachedData();
        }
    }
}
