using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// The font descriptor of a font (ISO 32000-1, 9.8): metrics, flags and the embedded font program.
    /// </summary>
    internal class FontObject : PdfTreeNodeBase
    {
        PdfFont _font;

        internal FontObject(PdfDocument document, PdfBasicObject basicObject, PdfFont font)
            : base(document, basicObject)
        {
            _font = font;
        }

        /// <summary>Gets the Type 1 font program (FontFile).</summary>
        internal FontProgramSettings FontFile
        {
            get { return GetFontFile("FontFile"); }
        }

        /// <summary>Gets the TrueType font program (FontFile2).</summary>
        internal FontProgramSettings FontFile2
        {
            get { return GetFontFile("FontFile2"); }
        }

        /// <summary>Gets the font program of the Subtype of its stream (FontFile3).</summary>
        internal FontProgramSettings FontFile3
        {
            get { return GetFontFile("FontFile3"); }
        }

        /// <summary>Gets the spacing between lines of text (Leading).</summary>
        internal float Leading
        {
            get { return GetDictionary().GetFloat("Leading", 0); }
        }

        /// <summary>Gets or sets the font flags (Flags).</summary>
        internal FontFlags Flags
        {
            get { return (FontFlags)GetDictionary().GetInt("Flags"); }
            set { GetDictionary()["Flags"] = new PdfIntegerNumber((int)value); }
        }

        /// <summary>Gets the number of the indirect object of the descriptor (-1: direct).</summary>
        internal int ObjectNumber
        {
            get { return IndirectReference == null ? -1 : IndirectReference.ObjectNumber; }
        }

        internal bool IsIndirectObject
        {
            get { return IndirectReference != null; }
        }

        /// <summary>Makes the descriptor an indirect object of its document.</summary>
        internal void Register()
        {
            MakeIndirect();
        }

        /// <summary>Returns a copy of the descriptor (an indirect object) that shares its font program stream.</summary>
        internal FontObject Clone()
        {
            FontObject copy = this is EmbeddedFontFile
                ? new EmbeddedFontFile(Document, GetDictionary().CreateCopy(Document), _font)
                : new FontObject(Document, GetDictionary().CreateCopy(Document), _font);
            copy.Register();
            return copy;
        }

        /// <summary>Returns whether the descriptor holds an embedded font program.</summary>
        internal bool HasEmbeddedProgram()
        {
            return GetProgramKey() != null;
        }

        /// <summary>Returns the PostScript name of the font (FontName).</summary>
        internal string GetFontName()
        {
            return GetDictionary().GetName("FontName");
        }

        /// <summary>Returns the key of the embedded font program (null: none).</summary>
        internal string GetProgramKey()
        {
            foreach (string key in new string[] { "FontFile", "FontFile2", "FontFile3" })
                if (GetDictionary().Get(key) is PdfStream)
                    return key;
            return null;
        }

        /// <summary>Replaces the data of the embedded font program (a new stream under the same key).</summary>
        internal void SetFontProgram(byte[] data, PdfCompression compression)
        {
            string key = GetProgramKey() ?? "FontFile2";
            GetDictionary()[key] = new PdfResource(Document, data, compression).MakeIndirect();
        }

        FontProgramSettings GetFontFile(string key)
        {
            return GetDictionary().Get(key) is PdfStream ? new FontProgramSettings(Document, GetDictionary()[key]) : null;
        }
    }
}
