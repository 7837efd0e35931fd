using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Vintasoft.Imaging.Pdf.Tree.Fonts
{
    /// <summary>
    /// Font resource of type 0 (composite font).
    /// </summary>
    public class FontType0 : PdfFont
    {
        #region Fields

        /// <summary>
        /// CIDFontType0 or CIDFontType2 font stored inside this type 0 font.
        /// </summary>
        CidFontBase descendant;
        /// <summary>
        /// Embedded CMap stream of the Encoding key in font dictionary.
        /// </summary>
        PdfResource encodingCMap;
        /// <summary>
        /// Value of the ToUnicode key in font dictionary.
        /// </summary>
        ToUnicodeMap toUnicodeMap;

        /// <summary>
        /// Length of the single code in glyph strings.
        /// </summary>
        int codeSpaceLength = -1;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FontType0"/> class.
        /// </summary>
        /// <param name="doc">The container-document.</param>
        /// <param name="dictionary">The entries of the resource-dictionary.</param>
        internal FontType0(PdfDocument doc, PdfBasicObject dictionary)
            : base(doc, dictionary)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FontType0"/> class.
        /// </summary>
        /// <param name="doc">The document that will be container for font.</param>
        /// <param name="info">Font to save.</param>
        /// <param name="programData">Byte array with font program data.</param>
        /// <param name="compression">Font program compression.</param>
        internal FontType0(PdfDocument doc, FontInfo info, byte[] programData, PdfCompression compression)
            : base(doc, PdfFontType.Type0)
        {
            codeSpaceLength = -1;
            // The CMap name falls back in order: the encoding, then PostScript name plus the "-"
            // postfix, then the default font name.
            string cmapName = info.Encoding;
            if (cmapName == null && info.PostScriptName != null)
            {
                cmapName = info.PostScriptName;
                if (info.PostScriptNamePostfix != null)
                    cmapName += "-" + info.PostScriptNamePostfix;
            }
            if (cmapName == null)
                cmapName = PdfConsts.DefaultFontName;


            BaseFont = cmapName;
            // The descendant is built before Encoding and ToUnicode are set. Encoding is always
            // Identity-H, so codes are two bytes.
            Descendant = CidFontBase.DecodeFromFontInfo(doc, cmapName, info, programData, compression);
            Encoding = CMap.IdentityHorizontal;

            Dictionary<uint, ulong> toUnicode = info.ToUnicode;
            // ToUnicode is written only when the font supplies mappings. With an empty map the
            // entry is left out.
            if (toUnicode.Count > 0)
                ToUnicode = new ToUnicodeMap(doc, toUnicode);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the font.
        /// <para>Font name defines by instance of CIDFontType2 or CIDFontType0.</para>
        /// </summary>
        public override string FontName
        {
            get
            {
                return Descendant.FontName;
            }
        }


        /// <summary>
        /// Gets a value indicating whether this resource is fully defined.
        /// </summary>
        public override bool IsFullyDefined
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the type of descendant font.
        /// </summary>
        public PdfFontType DescendantFontType
        {
            get
            {
                return Descendant.FontType;
            }
        }

        /// <summary>
        /// Gets or sets the base font name in this resource.
        /// </summary>
        internal string BaseFont
        {
            get
            {
                return Dictionary.GetPdfString(PdfName.BaseFont);
            }
            set
            {
                Dictionary.SetPdfString(PdfName.BaseFont, value);
            }
        }

        /// <summary>
        /// Gets or sets the CIDFontType0 or CIDFontType2 descendant font of this font.
        /// </summary>
        internal CidFontBase Descendant
        {
            get
            {
                // The descendant is created lazily from the first DescendantFonts entry and then
                // cached.
                if (descendant == null && DescendantFonts != null)
                    descendant = (CidFontBase)PdfCommonProcessing.ConstructTreeBaseNode(Document, DescendantFonts.GetDictionary(0));
                return descendant;
            }
            set
            {
                // DescendantFonts is always rebuilt as a one-element array. The cached descendant
                // field is not updated here.
                PdfArray font = new PdfArray();
                font.Add(value.GetPdfObject());
                DescendantFonts = font;
            }
        }

        /// <summary>
        /// Gets or sets the name of the CMap for this font.
        /// </summary>
        internal string Encoding
        {
            get
            {
                // Encoding can be a name or an embedded stream. This property returns only the
                // name form, and EncodingCMap covers the stream form.
                if (Dictionary.Contains(PdfName.Encoding) &&
                    Dictionary.GetEntry(PdfName.Encoding) is PdfNameElement)
                    return Dictionary.GetPdfString(PdfName.Encoding);
                return null;
            }
            set
            {
                Dictionary.SetPdfString(PdfName.Encoding, value);
            }
        }

        /// <summary>
        /// Gets the length of the single code in glyph strings.
        /// </summary>
        internal int CodeSpaceLength
        {
            get
            {
                // The field starts at -1 and is only set by parsing an embedded CMap. Until then
                // the length is worked out again on every read.
                if (codeSpaceLength <= 0)
                {
                    int length = 0;

                    if (ToUnicode != null)
                        length = ToUnicode.CodeSpaceLength;

                    // A ToUnicode range of one byte or less does not settle the width. Identity
                    // encodings always use two-byte codes.
                    if (length <= 1)
                    {
                        if (Encoding != null)
                        {
                            string encodingName = Encoding;
                            if (encodingName == CMap.IdentityHorizontal ||
                                encodingName == CMap.IdentityVertical)
                                length = 2;
                        }
                    }

                    // GetToUnicode writes codeSpaceLength as a side effect when it parses an
                    // embedded CMap, so the parsed length replaces any length found above. The map
                    // itself is only needed for that side effect and is cleared.
                    Dictionary<uint, ulong> reverseMap = GetToUnicode();
                    if (reverseMap != null)
                    {
                        if (length != codeSpaceLength)
                            length = codeSpaceLength;
                        reverseMap.Clear();
                    }
                    // A zero length would make EncodeText and DecodeText divide the data into
                    // empty codes, so one-byte codes are used and the problem is reported.
                    if (length == 0)
                    {
                        Document.AddException(PdfResources.GetString("PdfFont_InvalidCMapInFontEncodingDictionary"), PdfResources.GetString("FontType0_UsedValueIs1"));
                        return 1;
                    }
                    return length;
                }
                return codeSpaceLength;
            }
        }

        /// <summary>
        /// Gets or sets an embedded CMap stream (containing the mapping from character
        /// codes to CIDs) for this font.
        /// </summary>
        /// <value>
        /// An embedded CMap stream, or <strong>null</strong>
        /// if CMap stream is not embedded.
        /// </value>
        internal PdfResource EncodingCMap
        {
            get
            {
                // The stream is wrapped once and cached, but only when Encoding holds a stream
                // rather than a name.
                if (encodingCMap == null &&
                    Dictionary.Contains(PdfName.Encoding) &&
                    Dictionary.GetEntry(PdfName.Encoding) is PdfStreamElement)
                {
                    encodingCMap = new PdfResource(
                        Document, (PdfStreamElement)Dictionary.GetEntry(PdfName.Encoding));
                }
                return encodingCMap;
            }
            set
            {
                encodingCMap = value;
                // Setting null removes the Encoding entry along with clearing the cache.
                Dictionary.SetEntry(PdfName.Encoding,
                    value == null ? null : value.GetPdfObject());
            }
        }

        /// <summary>
        /// Gets or sets the ToUnicode map for this font.
        /// </summary>
        internal override ToUnicodeMap ToUnicodeCMap
        {
            get
            {
                if (toUnicodeMap == null)
                {
                    if (Dictionary.Contains(PdfName.ToUnicode))
                    {
                        // A ToUnicode given as a name is never mapped. Identity-H is accepted
                        // without a report, and any other name is reported. Null is returned in
                        // both cases and nothing is cached.
                        if (Dictionary.GetEntry(PdfName.ToUnicode) is PdfNameElement)
                        {
                            string cmapName = Dictionary.GetPdfString(PdfName.ToUnicode);
                            if (cmapName != CMap.IdentityHorizontal)
                                Document.AddException(PdfResources.GetString("PdfFont_InvalidCMapInFontEncodingDictionary"), PdfResources.GetString("PdfConformanceExceptionIncompatibleFeature") + cmapName);
                            return null;
                        }
                        toUnicodeMap = new ToUnicodeMap(Document, (PdfStreamElement)Dictionary.GetEntry(PdfName.ToUnicode));
                    }
                    else if (Descendant.SystemInfo != null)
                    {
                        // Without ToUnicode, a predefined map is looked up from the descendant's
                        // Registry-Ordering pair.
                        string name = string.Format("{0}-{1}", Descendant.SystemInfo.Registry, Descendant.SystemInfo.Ordering);
                        toUnicodeMap = ToUnicodeMap.GetPredefined(name);
                        if (toUnicodeMap == null)
                        {
                            // Having no predefined map for the Adobe-Identity pair is not
                            // reported.
                            if (Descendant.SystemInfo.Registry != PdfConsts.Adobe ||
                                Descendant.SystemInfo.Ordering != PdfConsts.Identity)
                                Document.AddException(PdfResources.GetString("PdfFont_InvalidCMapInFontEncodingDictionary"), string.Format(PdfResources.GetString("FontType0_CannotCreateInternalMapping"), name));
                        }
                    }
                }
                return toUnicodeMap;
            }
            set
            {
                toUnicodeMap = value;
                // Setting null removes the ToUnicode entry from the dictionary.
                Dictionary.SetEntry(PdfName.ToUnicode,
                    value == null ? null : value.GetPdfObject());
            }
        }

        /// <summary>
        /// Gets the bounding box of this font.
        /// </summary>
        internal override RectangleF BBox
        {
            get
            {
                return Descendant.BBox;
            }
        }

        /// <summary>
        /// Gets or sets the array with descendant font of this font.
        /// </summary>
        private PdfArray DescendantFonts
        {
            get
            {
                return Dictionary.GetArray(PdfName.DescendantFonts);
            }
            set
            {
                Dictionary.SetEntry(PdfName.DescendantFonts, value);
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets the width of the unicode symbol in PDF units.
        /// </summary>
        /// <param name="c">
        /// A unicode value of the symbol to be measured.
        /// </param>
        /// <returns>
        /// The width of the unicode symbol in PDF units.
        /// </returns>
        internal override float GetWidth(uint c)
        {
            return Descendant.GetWidth(c);
        }

        /// <summary>
        /// Returns a new instance of this type.
        /// </summary>
        /// <param name="doc">The container document.</param>
        /// <param name="dictionary">The dictionary with resource entries.</param>
        /// <returns>New instance of this type.</returns>
        internal override PdfTreeNodeBase NewInstance(
            PdfDocument doc, PdfBasicObject dictionary)
        {
            // The dictionary is cast to PdfStreamElement, so a dictionary of any other type fails
            // here.
            return new FontType0(doc, (PdfStreamElement)dictionary);
        }

        /// <summary>
        /// Convers unicode text to bytes.
        /// </summary>
        /// <param name="ustr">Text.</param>
        /// <returns>
        /// Glyph codes of the text.
        /// </returns>
        internal override PdfByteString EncodeText(ulong[] ustr)
        {
            int len = CodeSpaceLength;

            if (len > 1)
            {
                // Every code takes exactly len bytes. For example, 3 codes with len 2 give 6
                // bytes.
                byte[] buf = new byte[len * (ustr.Length)];

                for (int i = 0; i < ustr.Length; i++)
                {
                    // Each value is written into len bytes starting at i * len.
                    PdfBitConverter.Bytes(ustr[i], buf, i * len, len);
                }

                return new PdfByteString(buf);
            }
            else
            {
                // Codes of one byte or less are encoded the same way as in simple fonts.
                return base.EncodeText(ustr);
            }
        }

        /// <summary>
        /// Converts glyph codes to unicode text.
        /// </summary>
        /// <param name="cstr">Glyph codes.</param>
        /// <returns>
        /// Unicode text.
        /// </returns>
        internal override ulong[] DecodeText(PdfByteString cstr)
        {
            int len = CodeSpaceLength;

            ulong[] result;

            if (len > 1)
            {
                byte[] charBytes = cstr.GetBytes();

                byte[] buf = new byte[len];
                // Trailing bytes that do not fill a whole code are dropped. For example, 5 bytes
                // with len 2 give 2 codes.
                result = new ulong[charBytes.Length / len];


                for (int i = 0; i < result.Length; i++)
                {
                    // Each code is copied into a buffer of exactly len bytes, so ToUInt64 reads
                    // one code at a time.
                    Array.Copy(charBytes, i * len, buf, 0, len);
                    result[i] = PdfBitConverter.ToUInt64(buf);
                }
            }
            else
            {
                string str = cstr.GetString();
                result = new ulong[str.Length];
                for (int i = 0; i < str.Length; i++)
                {
                    // With one-byte codes, each character of the string is taken as its own code.
                    result[i] = str[i];
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the map from CIDs to GIDs (glyph index) in descendant CIDFontType2.
        /// </summary>
        /// <returns>
        /// The map from CIDs to GIDs (glyph index).
        /// </returns>
        internal Dictionary<uint, uint> GetCidToGidMap()
        {
            Dictionary<uint, ulong> toUnicode = GetToUnicode();
            Dictionary<uint, uint> result;
            // Without a CIDToGIDMap in the descendant, the embedded CMap map is used as CID to
            // GID. Its ulong values are truncated to uint.
            if (Descendant.GetCIDToGIDMap() == null)
            {
                if (toUnicode == null)
                {
                    result = null;
                }
                else
                {
                    result = new Dictionary<uint, uint>();
                    foreach (uint key in toUnicode.Keys)
                    {
                        result[key] = (uint)toUnicode[key];
                    }
                }
            }
            else
            {
                result = Descendant.BuildCidToGidMap();
            }
            return result;
        }

        /// <summary>
        /// Gets the map parsed from the embedded CMap stream of this font.
        /// </summary>
        internal Dictionary<uint, ulong> GetToUnicode()
        {
            Dictionary<uint, ulong> toUnicode = null;

            if (Encoding != null)
            {
                string encodingName = Encoding;
                // Only Identity-H and Identity-V named encodings are handled. Other names are
                // reported and produce no map.
                if (encodingName != CMap.IdentityHorizontal &&
                    encodingName != CMap.IdentityVertical)
                {
                    Document.AddException(PdfResources.GetString("PdfFont_InvalidCMapInFontEncodingDictionary"), new NotSupportedException(PdfResources.GetString("FontType0_NonIdentityCMapEncodings") + Encoding));
                }
            }
            else if (EncodingCMap != null && EncodingCMap.StreamElement != null)
            {
                // The decoded stream is cast to MemoryStream, so the cast fails if it returns any
                // other stream type.
                using (Stream embeddedCMap =
                    (MemoryStream)EncodingCMap.StreamElement.GetDecodedStream())
                {
                    if (embeddedCMap == null)
                        Document.AddException(PdfResources.GetString("PdfFont_InvalidCMapInFontEncodingDictionary"), new NotSupportedException(PdfResources.GetString("FontType0_NonIdentityCMapEncodings") + Encoding));
                    else
                        toUnicode = PdfCMapParser.ParseToUnicodeCMap(embeddedCMap, out codeSpaceLength);
                }
            }
            return toUnicode;
        }

        #endregion

    }
}
