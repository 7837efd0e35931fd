using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// Makes Type0 fonts of subset font programs: glyph i of the program is CID i and code i (ISO 32000-1, 9.7).
    /// </summary>
    internal static class CidFontFactory
    {
        /// <summary>
        /// Creates a Type0 font with a CIDFontType2 descendant of a TrueType program.
        /// </summary>
        internal static PdfFont CreateFont(PdfDocument document, FontObject sourceDescriptor, string fontName, byte[] fontProgram,
            PdfCompression compression, int glyphCount, int symbolCodeSize, Dictionary<uint, ulong> toUnicodeMap,
            Dictionary<int, float> widths, Dictionary<int, float[]> verticalMetrics,
            bool additionalFlag, int firstAdditionalValue, int secondAdditionalValue)
        {
            PdfResource fontFile = new PdfResource(document, fontProgram, compression);
            // Length1 is the size of the program before the stream filter, so it is taken from the
            // raw bytes and not from the stored stream.
            fontFile.StreamObject["Length1"] = new PdfIntegerNumber(fontProgram.Length);
            PdfFont font = CreateFont(document, sourceDescriptor, fontName, "CIDFontType2", "FontFile2", fontFile, symbolCodeSize, widths, verticalMetrics);
            if (toUnicodeMap != null)
                font.ToUnicode = new ToUnicodeCMap(document, toUnicodeMap);
            return font;
        }

        /// <summary>
        /// Creates a Type0 font with a CIDFontType0 descendant of a CFF program.
        /// </summary>
        internal static PdfFont CreateFont(PdfDocument document, FontObject sourceDescriptor, string fontName, byte[] fontProgram,
            PdfCompression compression, int glyphCount, int symbolCodeSize, Dictionary<int, float> widths, Dictionary<int, float[]> verticalMetrics)
        {
            PdfResource fontFile = new PdfResource(document, fontProgram, compression);
            // CIDFontType0C marks a FontFile3 stream that holds a bare CFF CIDFont program.
            fontFile.StreamObject["Subtype"] = new PdfName("CIDFontType0C");
            return CreateFont(document, sourceDescriptor, fontName, "CIDFontType0", "FontFile3", fontFile, symbolCodeSize, widths, verticalMetrics);
        }

        static PdfFont CreateFont(PdfDocument document, FontObject sourceDescriptor, string fontName, string subtype, string fontFileKey,
            PdfResource fontFile, int symbolCodeSize, Dictionary<int, float> widths, Dictionary<int, float[]> verticalMetrics)
        {
            // The source descriptor is copied so that it stays unchanged. Its font file and CIDSet
            // entries describe the source program, not this subset, so they are removed before the
            // new program is set.
            PdfDictionary descriptor = sourceDescriptor != null ? sourceDescriptor.GetDictionary().CreateCopy(document) : new PdfDictionary(document);
            descriptor.Remove("FontFile");
            descriptor.Remove("FontFile2");
            descriptor.Remove("FontFile3");
            descriptor.Remove("CIDSet");
            descriptor["Type"] = new PdfName("FontDescriptor");
            descriptor["FontName"] = new PdfName(fontName);
            descriptor[fontFileKey] = fontFile.MakeIndirect();

            CidFont descendant = new CidFont(document, PdfFontType.CIDFontType2);
            PdfDictionary dictionary = descendant.GetDictionary();
            // The descendant is created as CIDFontType2 and its Subtype is then overwritten, so
            // one path serves both the TrueType and the CFF descendant.
            dictionary["Subtype"] = new PdfName(subtype);
            dictionary["BaseFont"] = new PdfName(fontName);
            dictionary["CIDSystemInfo"] = CreateIdentitySystemInfo(document);
            dictionary["FontDescriptor"] = document.CreateIndirectObject(descriptor).Reference;
            // Identity maps CID i to glyph i. The map is written only for the TrueType descendant.
            if (subtype == "CIDFontType2")
                dictionary["CIDToGIDMap"] = new PdfName("Identity");
            if (widths != null)
                descendant.SetWidths(widths);
            if (verticalMetrics != null)
            {
                PdfArray w2 = new PdfArray(document);
                List<int> cids = new List<int>(verticalMetrics.Keys);
                // Entries are written in ascending CID order, because dictionary order is not
                // defined. For example, {7: [-1000, 500, 880]} is written as W2 [7 [-1000 500
                // 880]].
                cids.Sort();
                foreach (int cid in cids)
                {
                    w2.Add(new PdfIntegerNumber(cid));
                    w2.Add(PdfArray.GetPdfArray(verticalMetrics[cid]));
                }
                dictionary["W2"] = w2;
            }

            Type0Font font = new Type0Font(document, fontName, descendant);
            if (verticalMetrics != null)
                font.GetDictionary()["Encoding"] = new PdfName("Identity-V");
            // A one-byte code size replaces the Identity-V name with an embedded CMap, which
            // carries the vertical writing mode itself.
            if (symbolCodeSize == 1)
                font.GetDictionary()["Encoding"] = CreateOneByteCMap(document, verticalMetrics != null);
            return font;
        }

        /// <summary>
        /// Returns an embedded CMap of one-byte codes that are their CIDs (9.7.5.3).
        /// </summary>
        static PdfBasicObject CreateOneByteCMap(PdfDocument document, bool vertical)
        {
            string name = vertical ? "OneByteIdentity-V" : "OneByteIdentity-H";
            string text = "/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n" +
                "/CIDSystemInfo << /Registry (Adobe) /Ordering (Identity) /Supplement 0 >> def\n" +
                "/CMapName /" + name + " def\n/CMapType 1 def\n" + (vertical ? "/WMode 1 def\n" : string.Empty) +
                "1 begincodespacerange\n<00> <FF>\nendcodespacerange\n1 begincidrange\n<00> <FF> 0\nendcidrange\n" +
                "endcmap\nCMapName currentdict /CMap defineresource pop\nend\nend\n";
            PdfStream stream = new PdfStream(document);
            stream.SetData(System.Text.Encoding.ASCII.GetBytes(text), true);
            // The stream dictionary repeats the CMap name, system info and writing mode that are
            // given in the CMap program text.
            stream["Type"] = new PdfName("CMap");
            stream["CMapName"] = new PdfName(name);
            stream["CIDSystemInfo"] = CreateIdentitySystemInfo(document);
            if (vertical)
                stream["WMode"] = new PdfIntegerNumber(1);
            return document.CreateIndirectObject(stream).Reference;
        }

        /// <summary>
        /// Returns the CIDSystemInfo of the Adobe-Identity-0 character collection (9.7.3).
        /// </summary>
        internal static PdfDictionary CreateIdentitySystemInfo(PdfDocument document)
        {
            // A new dictionary is made on each call, because it is stored directly in every
            // dictionary that uses it.
            PdfDictionary systemInfo = new PdfDictionary(document);
            systemInfo["Registry"] = new PdfString("Adobe");
            systemInfo["Ordering"] = new PdfString("Identity");
            systemInfo["Supplement"] = new PdfIntegerNumber(0);
            return systemInfo;
        }
    }
}
