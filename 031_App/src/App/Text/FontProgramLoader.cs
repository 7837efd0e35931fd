using System;
using System.IO;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// Contains utility methods, which are used to get font program of font.
    /// </summary>
    class FontProgramLoader
    {
        /// <summary>
        /// Returns font program of font.
        /// </summary>
        /// <param name="pdfFont">The font.</param>
        /// <returns>
        /// Font program or <b>null</b> if failed to parse font.
        /// </returns>
        /// <exception cref="NullReferenceException">
        /// <em>pdfFont</em> is <b>null</b>.
        /// </exception>
        internal static FontProgramBase ExtractFontProgram(PdfFont pdfFont)
        {
            FontProgramSettings fontFile;

            // Robust parsing is on and an embedded font is required. A failure to find one throws
            // inside the try block, which triggers the system font fallback for simple fonts.
            return ExtractFontProgramWithSource(pdfFont, true, true, out fontFile);
        }

        /// <summary>
        /// Returns font program of font.
        /// </summary>
        /// <param name="pdfFont">The font.</param>
        /// <param name="robustParsingEnabled">
        /// Indicates whether the robust parsing of font programs is enabled.</param>
        /// <param name="embeddedFontRequired">
        /// Indicates whether an exception should be thrown if
        /// embedded font program is not found.
        /// </param>
        /// <returns>
        /// Font program or <b>null</b> if failed to parse font and 
        /// <paramref name="embeddedFontRequired"/> is <b>false</b>.
        /// </returns>
        /// <exception cref="NullReferenceException">
        /// <em>pdfFont</em> is <b>null</b>.
        /// </exception>
        internal static FontProgramBase ExtractFontProgramWithOptions(PdfFont pdfFont, bool robustParsingEnabled, bool embeddedFontRequired)
        {
            FontProgramSettings fontFile;

            return ExtractFontProgramWithSource(pdfFont, robustParsingEnabled, embeddedFontRequired, out fontFile);
        }

        /// <summary>
        /// Returns font program of font.
        /// </summary>
        /// <param name="pdfFont">The font.</param>
        /// <param name="robustParsingEnabled">
        /// <b>True</b> - robust parsing of font programs is enabled;<br />
        /// <b>False</b> - robust parsing of font programs is disabled.
        /// </param>
        /// <param name="embeddedFontRequired">
        /// <b>True</b> - exception should be thrown if embedded 
        /// font program is not found;<br />
        /// <b>False</b> - exception should not be thrown if embedded
        /// font program is not found.
        /// </param>
        /// <param name="descendantFont">The embedded font file, which contains the font program.</param>
        /// <returns>
        /// Font program or <b>null</b> if failed to parse font and 
        /// <paramref name="embeddedFontRequired"/> is <b>false</b>.
        /// </returns>
        /// <exception cref="NullReferenceException">
        /// <em>pdfFont</em> is <b>null</b>.
        /// </exception>
        /// <exception cref="Exception">
        /// <em>embeddedFontRequired</em> is <b>true</b> and
        /// font descriptor of composite font is not found.
        /// </exception>
        internal static FontProgramBase ExtractFontProgramWithSource(PdfFont pdfFont, bool robustParsingEnabled, bool embeddedFontRequired, out FontProgramSettings descendantFont)
        {
            // The method has three stages: try the embedded program, then on any exception report
            // it and, for simple fonts with robust parsing, retry from the system font controller.
            // Unknown font types fall through to a not-supported report.
            byte[] fDataBytes;
            try
            {
                switch (pdfFont.FontType)
                {
                    case PdfFontType.Type0:
                        {
                            Type0Font type0Font = (Type0Font)pdfFont;
                            CidFont descFont = type0Font.GetDescendantFont();

                            // A composite font whose descendant has no descriptor cannot hold an
                            // embedded program. It throws only when an embedded font is required,
                            // otherwise it returns null.
                            if (descFont.FontDescriptor == null)
                            {
                                if (embeddedFontRequired)
                                    throw new Exception(StringTable.GetEncodedText110() + descFont.GetBaseFontName() + StringTable.GetNotFoundSuffixText());
                                descendantFont = null;
                                return null;
                            }
                            FontProgram fp = LoadFontProgram(descFont, type0Font, robustParsingEnabled, out descendantFont, out fDataBytes);

                            if (fp == null)
                            {
                                if (embeddedFontRequired)
                                    throw new FontProgramException(StringTable.GetFontProgramNotFoundText() + descFont.GetBaseFontName() + StringTable.GetNotFoundSuffixText(), true);
                                return null;
                            }
                            else
                            {
                                // set type of font program
                                type0Font.FontProgramType = GetFontProgramType(fp);
                            }
                            return new CompositeFontResult(type0Font, fp);
                        }
                    case PdfFontType.Type1:
                    case PdfFontType.MMType1:
                    case PdfFontType.TrueType:
                        {
                            SimpleFont simpleFont = (SimpleFont)pdfFont;

                            if (pdfFont.FontType == PdfFontType.MMType1)
                            {
                                // An MMType1 font that is not fully defined and whose name
                                // contains the checked text is reported as unsupported. Loading
                                // still continues.
                                if (!pdfFont.IsFullyDefined && simpleFont.GetBaseFontName().Contains(StringTable.GetEncodedText111()))
                                {
                                    pdfFont.Document.OnProcessingErrorDetected(
                                        StringTable.DecodeText155() + pdfFont.FontType.ToString(),
                                        new NotSupportedException(StringTable.GetEncodedText112()));
                                }
                            }

                            FontProgram fp = LoadFontProgram(pdfFont, null, robustParsingEnabled, out descendantFont, out fDataBytes);

                            if (fp == null)
                            {
                                if (embeddedFontRequired)
                                    throw new FontProgramException(StringTable.GetFontProgramNotFoundText() + simpleFont.GetBaseFontName() + StringTable.GetNotFoundSuffixText(), true);
                                return null;
                            }
                            else
                            {
                                // set type of font program
                                simpleFont.FontProgramType = GetFontProgramType(fp);
                            }

                            // Only TrueType data is wrapped into a FontDescriptor, with leading 0
                            // when the font has no descriptor. Other program kinds need the font
                            // descriptor, or they fail or return null.
                            if (fp is FontProgramData)
                            {
                                float leading = 0;
                                if (simpleFont.FontDescriptor != null)
                                    leading = (float)simpleFont.FontDescriptor.Leading;

                                FontDescriptor fontProg = new FontDescriptor(simpleFont, (FontProgramData)fp,
                                    simpleFont.FirstChar,
                                    simpleFont.LastChar,
                                    leading);

                                // The parsed program is passed to the document's error handler.
                                // Fonts without a document skip this step.
                                if (simpleFont.Document != null)
                                    simpleFont.Document.OnProcessingErrorDetected(fontProg.GetFontProgram());

                                return fontProg;
                            }
                            else
                            {
                                if (simpleFont.FontDescriptor == null)
                                {
                                    if (embeddedFontRequired)
                                        throw new NamedItem(StringTable.GetEncodedText110() + simpleFont.GetBaseFontName() + StringTable.GetNotFoundSuffixText());
                                    return null;
                                }
                                return new SimpleFontResult(simpleFont, fp);
                            }
                        }
                    case PdfFontType.Type3:
                        descendantFont = null;
                        return new Type3FontProgram((Type3Font)pdfFont);
                }
            }
            catch (Exception ex)
            {
                // This reporting dereferences Document without a check, so a font without a
                // document throws from inside the catch block.
                pdfFont.Document.OnProcessingErrorDetected(
                    StringTable.DecodeText2933() + pdfFont.FontType.ToString(),
                    new FontProgramException(ex.Message));

                // The fallback applies only to simple fonts and only when robust parsing is on.
                // Any failure during the fallback is swallowed, and the method returns null.
                if (robustParsingEnabled && pdfFont is SimpleFont)
                {
                    try
                    {
                        SimpleFont simpleFont = (SimpleFont)pdfFont;
                        FontProgramsControllerBase fontProgramsController = null;
                        if (simpleFont.Document != null)
                            fontProgramsController = simpleFont.Document.FontProgramsController;

                        // try to get TrueType font program bytes from font programs controller
                        byte[] fontDataBytes = LoadTrueTypeBytes(simpleFont, fontProgramsController);

                        if (fontDataBytes == null)
                            throw new NamedGroup(StringTable.GetEncodedText113() + simpleFont.GetBaseFontName() +
                                StringTable.GetEncodedText105(), true);

                        FontProgramData fontProgCustFont;

                        if (FontCollectionHelper.IsFontCollection(fontDataBytes))
                        {
                            // Name variations help find the right member of a collection, because
                            // the collection member name may differ from the PDF BaseFont name.
                            string[] alternativeFontNames = fontProgramsController.GetFontNameVariations(simpleFont.GetBaseFontName());
                            fontProgCustFont = FontCollectionHelper.GetFontFromCollection(fontDataBytes, simpleFont.GetBaseFontName(), alternativeFontNames);
                        }
                        else
                            fontProgCustFont = new FontProgramData(fontDataBytes);

                        float leading = 0;
                        if (simpleFont.FontDescriptor != null)
                            leading = (float)simpleFont.FontDescriptor.Leading;

                        FontDescriptor fontprogram = new FontDescriptor(simpleFont, fontProgCustFont,
                            simpleFont.FirstChar,
                            simpleFont.LastChar,
                            leading);

                        // A warning is recorded that a substitute font program was used in place
                        // of the embedded one.
                        simpleFont.Document.OnProcessingErrorDetected(StringTable.DecodeText2933() + pdfFont.FontType.ToString(),
                            string.Format(StringTable.GetEncodedText114(), simpleFont.FontName));

                        descendantFont = null;
                        return fontprogram;
                    }
                    catch
                    {
                    }
                }
                descendantFont = null;
                return null;
            }

            // unknown font type
            pdfFont.Document.OnProcessingErrorDetected(StringTable.DecodeText155(),
                new NotSupportedException(string.Format(StringTable.GetEncodedText115(), pdfFont.FontType)));
            descendantFont = null;
            return null;
        }

        /// <summary>
        /// Returns TrueType font program, contained in FontProgramsController
        /// for specified font.
        /// </summary>
        /// <param name="pdfFont">The <see cref="SimpleFont"/> object for 
        /// which TrueType font program must be returned.</param>
        /// <param name="fontProgramsController">The <see cref="FontProgramsControllerBase"/> object.</param>
        /// <returns>TrueType font program, contained in FontProgramsController.</returns>
        internal static byte[] LoadTrueTypeBytes(SimpleFont pdfFont, FontProgramsControllerBase fontProgramsController)
        {
            Stream fontSteam = null;
            if (fontProgramsController != null)
            {
                string baseFontName = pdfFont.GetBaseFontName();
                // get font name without subset prefix
                string standardPdfFontName = PdfFontManager.RemoveSubsetPrefix(baseFontName);
                // get TrueType Font Program with same name as pdfFont
                fontSteam = fontProgramsController.GetTrueTypeFontProgram(
                    pdfFont, standardPdfFontName);
            }

            // Null means no controller was given or no matching font was found. Callers turn that
            // into their own exception or fallback.
            if (fontSteam == null)
                return null;

            // copy stream in array of bytes
            byte[] srcBytes = ReadStreamBytes(fontSteam);
            return srcBytes;
        }

        /// <summary>
        /// Returns font program of font.
        /// </summary>
        /// <param name="pdfFont">The font.</param>
        /// <param name="type0Font">The <see cref="Type0Font">Type0 font</see>,
        /// which contains descendant font;
        /// <b>null</b> - font is not composite font.</param>
        /// <param name="throwException">
        /// <b>True</b> - font program should be searched also outside the document
        /// if embedded font program is not found;<br />
        /// <b>False</b> - only embedded font program should be used.
        /// </param>
        /// <param name="descendantFont">The embedded font file, which contains the font program.</param>
        /// <param name="fDataBytes">
        /// The array that is filled by bytes of font program;
        /// <b>null</b> - font program is not found.
        /// </param>
        /// <returns>
        /// Font program or <b>null</b> if font program is not found.
        /// </returns>
        private static FontProgram LoadFontProgram(PdfFont pdfFont, Type0Font type0Font, bool throwException, out FontProgramSettings descendantFont, out byte[] fDataBytes)
        {
            FontObject fontDescriptor = pdfFont.FontDescriptor;
            FontProgram result;
            bool isOtfFontProgram = false;
            GetFontFile(fontDescriptor, out descendantFont, out isOtfFontProgram);

            // An embedded file exists, so it is parsed first. Controller bytes are tried
            // afterwards only for CID fonts, and only when the flag allows searching outside the
            // document.
            if (descendantFont != null)
            {
                fDataBytes = descendantFont.GetBytes();
                result = CreateFontProgram(fDataBytes, isOtfFontProgram, descendantFont.Length1,
                    descendantFont.Length2, descendantFont.Length3, pdfFont);

                if (result == null)
                {
                    if (throwException)
                    {
                        if (pdfFont is CidFont)
                        {
                            CidFont cidFont = (CidFont)pdfFont;
                            fDataBytes = LoadCidFontProgramBytes(cidFont, type0Font);
                            // The Length values of the embedded file are reused for the controller
                            // bytes.
                            result = CreateFontProgram(fDataBytes, isOtfFontProgram, descendantFont.Length1,
                                descendantFont.Length2, descendantFont.Length3, pdfFont);
                        }
                    }
                }
            }
            else
            {
                // With no embedded file, the flag decides whether the system font controller is
                // consulted. Otherwise the method returns null with null bytes.
                if (throwException)
                {
                    // try to get font program from font controller

                    string fName;
                    fDataBytes = GetFontDataFromController(pdfFont, type0Font, out fName);
                    if (FontCollectionHelper.IsFontCollection(fDataBytes))
                    {
                        FontProgramsControllerBase controller = null;
                        if (pdfFont.Document != null)
                            controller = pdfFont.Document.FontProgramsController;
                        // The controller is dereferenced without a null check. For a font with no
                        // document this throws, and ExtractFontProgramWithSource catches it.
                        string[] alternativeFontNames = controller.GetFontNameVariations(fName);
                        result = FontCollectionHelper.GetFontFromCollection(fDataBytes, fName, alternativeFontNames);
                    }
                    else
                        result = new FontProgramData(fDataBytes);
                }
                else
                {
                    fDataBytes = null;
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the embedded font file of font descriptor.
        /// </summary>
        /// <param name="fontDescriptor">The font descriptor.</param>
        /// <param name="fontFile">The embedded font file; <b>null</b> - font file is not found.</param>
        /// <param name="isOtfFontProgram">
        /// Indicates whether font file can contain CFF font program.
        /// </param>
        private static void GetFontFile(FontObject fontDescriptor, out FontProgramSettings fontFile, out bool isOtfFontProgram)
        {
            fontFile = null;
            isOtfFontProgram = false;
            if (fontDescriptor != null)
            {
                // The slots are checked in this order: FontFile first, then FontFile3, then
                // FontFile2 only when FontFile3 is absent. The first slot present wins.
                if (fontDescriptor.FontFile != null)
                {
                    fontFile = fontDescriptor.FontFile;
                    return;
                }
                if (fontDescriptor.FontFile3 != null)
                {
                    fontFile = fontDescriptor.FontFile3;
                    // FontFile3 is marked as possibly CFF only when its subtype differs from the
                    // compared name. A matching subtype still returns the file, but with the flag
                    // left false.
                    if (fontDescriptor.FontFile3.GetSubtypeName() != StringTable.GetFontFile3SubtypeText())
                    {
                        isOtfFontProgram = true;
                        return;
                    }
                }
                else if (fontDescriptor.FontFile2 != null)
                {
                    fontFile = fontDescriptor.FontFile2;
                }
            }
        }

        /// <summary>
        /// Returns CID font program, contained in FontProgramsController for specified font.
        /// </summary>
        /// <param name="cidFont">The CID font.</param>
        /// <param name="type0Font">The Type0 font, which contains the CID font.</param>
        /// <returns>CID font program, contained in FontProgramsController.</returns>
        private static byte[] LoadCidFontProgramBytes(CidFont cidFont, Type0Font type0Font)
        {
            // Document is dereferenced without a check. A missing stream throws, because this path
            // runs only as the last resort for CID fonts.
            FontProgramsControllerBase controller = cidFont.Document.FontProgramsController;
            Stream fontStream = null;
            if (controller != null)
                fontStream = controller.GetCIDFontProgram(type0Font, cidFont.GetBaseFontName());

            if (fontStream == null)
                throw new Exception(string.Format(StringTable.GetEncodedText108(), cidFont.GetBaseFontName()));

            // copy stream in array of bytes
            byte[] fontData = ReadStreamBytes(fontStream);

            // write warning that font is not embedded into PDF
            cidFont.Document.OnProcessingErrorDetected(
                StringTable.GetEncodedText109(),
                string.Format(StringTable.GetEncodedText107(), cidFont.GetBaseFontName()));
            return fontData;
        }

        /// <summary>
        /// Returns a font data, which is extracted from font programs controller.
        /// </summary>
        /// <param name="pdfFont">The font.</param>
        /// <param name="type0Font">The <see cref="Type0Font">Type0 font</see>,
        /// which contains descendant font;
        /// <b>null</b> - font is not composite font.</param>
        /// <param name="fontName">The base name of font.</param>
        /// <returns>The font data, which is extracted from font programs controller.</returns>
        private static byte[] GetFontDataFromController(PdfFont pdfFont, Type0Font type0Font, out string fontName)
        {
            // array with bytes of font program
            byte[] resDataBytes = null;
            // font program from font controller
            Stream fileStreamWithFontFromController = null;

            FontProgramsControllerBase fontProgController = null;
            if (pdfFont.Document != null)
                fontProgController = pdfFont.Document.FontProgramsController;

            CidFont pdfCidFont = null;
            SimpleFont pdfSimpleGlyfFont = null;

            if (pdfFont is CidFont)
            {
                pdfCidFont = (CidFont)pdfFont;

                // try to get font program from FontProgramsController
                if (fontProgController != null)
                    fileStreamWithFontFromController = fontProgController.GetTrueTypeFontProgram(
                        type0Font, pdfCidFont.GetBaseFontName());

                // A CID font with no system replacement throws. The warning about a non-embedded
                // font is raised only after the stream is found.
                if (fileStreamWithFontFromController == null)
                    throw new NamedGroup(StringTable.GetEncodedText104() + pdfCidFont.GetBaseFontName() + StringTable.GetEncodedText105(), true);

                // write warning that font not embedded into PDF
                pdfFont.Document.OnProcessingErrorDetected(
                    StringTable.GetEncodedText106(),
                    string.Format(StringTable.GetEncodedText107(), pdfCidFont.GetBaseFontName()));

                // copy stream in array of bytes
                resDataBytes = ReadStreamBytes(fileStreamWithFontFromController);

                fontName = pdfCidFont.GetBaseFontName();
            }
            else if (pdfFont is SimpleFont)
            {
                pdfSimpleGlyfFont = (SimpleFont)pdfFont;

                // get font data from font programs controller
                resDataBytes = LoadTrueTypeBytes(pdfSimpleGlyfFont, fontProgController);

                if (resDataBytes == null)
                    throw new NamedGroup(StringTable.GetFontProgramNotFoundText() + 
                        pdfSimpleGlyfFont.GetBaseFontName() + StringTable.GetNotFoundSuffixText(), true);

                fontName = pdfSimpleGlyfFont.GetBaseFontName();
            }
            else
                throw new NotSupportedException();
            return resDataBytes;
        }

        /// <summary>
        /// Constructs font program, using specified data.
        /// </summary>
        /// <param name="fontProgramBytes">The font program bytes.</param>
        /// <param name="cffOtfIndicator">Indicates whether font program can be CFF font program.</param>
        /// <param name="length1">The first length of font file.</param>
        /// <param name="length2">The second length of font file.</param>
        /// <param name="length3">The third length of font file.</param>
        /// <param name="parentPdfFont">The <see cref="PdfFont"/>, that contains font program.</param>
        /// <returns>Font program, constructed from specified bytes.</returns>
        private static FontProgram CreateFontProgram(byte[] fontProgramBytes, bool cffOtfIndicator,
            int length1, int length2, int length3, PdfFont parentPdfFont)
        {
            FontProgram result = null;

            bool trueTypeIndicator = false;
            bool cffIndicator = false;

            // Checks the four leading signature bytes to pick the parser. Indexes 0 to 3 are read
            // before any length check, so a program shorter than four bytes throws
            // IndexOutOfRangeException rather than returning null.
            if ((fontProgramBytes[0] == 79 && fontProgramBytes[1] == 84) &&
                (fontProgramBytes[2] == 84 && fontProgramBytes[3] == 79))
            {
                // OpenType font program
                trueTypeIndicator = true;
            }
            else if ((fontProgramBytes[0] == 0 && fontProgramBytes[1] == 1) &&
                     (fontProgramBytes[2] == 0 && fontProgramBytes[3] == 0))
            {
                // TrueType font program
                trueTypeIndicator = true;
            }
            else if ((fontProgramBytes[0] == 116 && fontProgramBytes[1] == 114) &&
                     (fontProgramBytes[2] == 117 && fontProgramBytes[3] == 101))
            {
                // TrueType font program
                trueTypeIndicator = true;
            }
            else if ((fontProgramBytes[0] == 37 && fontProgramBytes[1] == 33) ||
                     ((fontProgramBytes[0] == 128 && fontProgramBytes[1] == 1) &&
                      (fontProgramBytes[6] == 37 && fontProgramBytes[7] == 33)))
            {
                // PostScript font program
                if (!(parentPdfFont is SimpleFont) &&
                    !(parentPdfFont is CidFont))
                {
                    throw new NamedItem(StringTable.GetPostScriptNotSupportedText() + parentPdfFont.FontType.ToString());
                }

                result = new CffFontData(fontProgramBytes, length1, length2, length3);
            }
            else if (cffOtfIndicator &&
                (fontProgramBytes[0] == 1 && fontProgramBytes[1] == 0) &&
                (fontProgramBytes[2] == 4 && fontProgramBytes[3] > 0 &&
                fontProgramBytes[3] <= 4))
            {
                // CFF font program 
                cffIndicator = true;
            }
            else
            {
                // Unrecognized bytes yield null, so the caller can fall back to the font programs
                // controller.
                return null;
            }

            if (trueTypeIndicator)
            {
                string fontName = null;

                if (parentPdfFont is SimpleFont)
                    fontName = ((SimpleFont)parentPdfFont).GetBaseFontName();
                else if (parentPdfFont is CidFont)
                    fontName = ((CidFont)parentPdfFont).GetBaseFontName();

                FontProgramsControllerBase controller = null;
                if (parentPdfFont.Document != null)
                    controller = parentPdfFont.Document.FontProgramsController;

                // A font collection holds several fonts. The one matching the font name, or one of
                // the controller's name variations, is selected.
                if (FontCollectionHelper.IsFontCollection(fontProgramBytes))
                {
                    // The controller can be null here when the font has no document, and it is
                    // dereferenced without a check.
                    string[] alternativeFontNames = 
                        controller.GetFontNameVariations(fontName);

                    result = FontCollectionHelper.GetFontFromCollection(fontProgramBytes, fontName,
                        alternativeFontNames);
                }
                else
                    result = new FontProgramData(fontProgramBytes);
            }
            else if (cffIndicator)
            {
                // The CFF branch builds a CffCidFontProgram, which GetFontProgramType reports as
                // FontFlagKind.CFF.
                result = new CffCidFontProgram(fontProgramBytes);
            }

            return result;
        }

        /// <summary>
        /// Converts <see cref="System.IO.Stream"/> to array of bytes.
        /// </summary>
        /// <param name="stream"><see cref="System.IO.Stream">Stream</see>, that should be converted to bytes.</param>
        /// <returns>Array of bytes.</returns>
        private static byte[] ReadStreamBytes(Stream stream)
        {
            // The stream is rewound first because the controller may return it already positioned.
            // The stream is closed here, so callers must not reuse it.
            stream.Position = 0;
            byte[] fontData = new byte[stream.Length];
            // A single Read call is assumed to fill the whole buffer. A stream that returns fewer
            // bytes leaves the tail zeroed.
            stream.Read(fontData, 0, fontData.Length);
            stream.Close();
            stream.Dispose();
            return fontData;
        }

        /// <summary>
        /// Returns <see cref="FontFlagKind"/> that specifies type of font program.
        /// </summary>
        /// <param name="fp">The <see cref="FontProgram"/>, which is analysed.</param>
        /// <returns>
        /// <see cref="FontFlagKind"/> that specifies type of font program.
        /// </returns>
        private static FontFlagKind GetFontProgramType(FontProgram fp)
        {
            if (fp == null)
                throw new ArgumentNullException();

            // The order of the type tests matters only if these types share a hierarchy. Each font
            // program class maps to exactly one kind, and any other class throws.
            if (fp is FontProgramData)
                return FontFlagKind.TrueType;
            else if (fp is CffFontData)
                return FontFlagKind.Type1;
            else if (fp is CffCidFontProgram)
                return FontFlagKind.CFF;
            else
                throw new NotSupportedException();
        }
    }
}
