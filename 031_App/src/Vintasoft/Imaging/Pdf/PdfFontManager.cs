/*
 * Manages the fonts of one PdfDocument: it caches standard fonts, creates fonts from TrueType
 * data, copies, embeds, subsets, packs and converts font programs, and swaps fonts when text
 * symbols are replaced. Packing runs in phases. First, fonts whose program may be shared through
 * annotations, interactive-form defaults or another font are excluded. Then pages that draw a
 * remaining candidate are walked to gather the symbol codes used per font, and each candidate is
 * trimmed to those codes. Subsetting extracts the source font program, dispatches on its kind to a
 * per-format builder, and names the result with a random six-letter tag not yet used in the
 * document. Static state holds lazily built lookup tables for installed system fonts and standard
 * font names, plus one random generator shared by all managers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf.Content.TextExtraction;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging.Pdf.BasicTypes;
using App.Text;

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// Provides methods for working with PDF fonts.
    /// </summary>
    public class PdfFontManager
    {
        #region Static fields

        /// <summary>
        /// Contains the names and paths to TrueType font files.
        /// </summary>
        static Dictionary<string, string> SystemTrueTypeFonts = null;

        /// <summary>
        /// Contains the names of standard PDF fonts.
        /// </summary>
        static Dictionary<string, PdfStandardFontType> StandardFontTypes = null;

        #endregion



        #region Fields

        /// <summary>
        /// Standard PDF fonts.
        /// </summary>
        Dictionary<PdfStandardFontType, PdfFont> standardFonts =
            new Dictionary<PdfStandardFontType, PdfFont>();

        /// <summary>
        /// Owning document; fonts are created, copied and subset into it, and the single-font
        /// packing and embedding entry points reject any font whose Document differs from it.
        /// </summary>
        PdfDocument document;

        /// <summary>
        /// Shared by every manager instance and seeded once from the tick count; GenerateRandomTag
        /// locks on it for each character because a Random instance is not meant for concurrent
        /// use.
        /// </summary>
        static Random random = new Random(Environment.TickCount);

        /// <summary>
        /// Held only through GetNextFontIndex and SetNextFontIndex; nothing else in this class
        /// advances or resets it.
        /// </summary>
        int nextFontIndex;

        #endregion



        #region Static constructor

        /// <summary>
        /// Creates a static instance of class.
        /// </summary>
        static PdfFontManager()
        {
            // Registers default texts for the progress-action keys that PackAllFonts,
            // RemoveUnusedFontCharactersForFont and ReplaceTextSymbols look up later, so each key
            // here must stay identical to the string passed to GetString or GetFormattedString
            // there.
            ImagingEnvironment.ResourceManager.SetString("PdfFontManager.RemovingRedundantFontDataProgressActionName", StringTable.ΐҰ(), false);
            ImagingEnvironment.ResourceManager.SetString("PdfFontManager.RemovingUnusedFontCharactersFinalizationActionName", StringTable.ΐұ(), false);
            ImagingEnvironment.ResourceManager.SetString("PdfFontManager.GettingInformationAboutUsedFontsProgressActionName", StringTable.ΐҲ(), false);
            ImagingEnvironment.ResourceManager.SetString("PdfFontManager.RemovingUnusedFontCharactersProgressActionName", StringTable.DecodeText0422(), false);
            ImagingEnvironment.ResourceManager.SetString("PdfFontManager.RemovingUnusedFontCharactersForFontProgressActionName", StringTable.ΐҳ(), false);
            // These four keys come from the same string-table members that
            // RemoveUnusedFontCharactersForFont passes to GetFormattedString for its start,
            // no-change, size-change and failure messages, so each pair must stay in sync.
            ImagingEnvironment.ResourceManager.SetString(StringTable.ΐр(), StringTable.ΐҸ(), false);
            ImagingEnvironment.ResourceManager.SetString(StringTable.ΐу(), StringTable.ΐҹ(), false);
            ImagingEnvironment.ResourceManager.SetString(StringTable.ΐт(), StringTable.ΐҺ(), false);
            ImagingEnvironment.ResourceManager.SetString(StringTable.ΐс(), StringTable.ΐһ(), false);
            ImagingEnvironment.ResourceManager.SetString("PdfFontManager.ReplacingFontSymbolsProgressActionName", StringTable.DecodeText0452(), false);
        }

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFontManager"/> class.
        /// </summary>
        /// <param name="document">The PDF document, which is the owner of this manager.</param>
        internal PdfFontManager(PdfDocument document)
        {
            // No work happens at construction; the standard-font cache starts empty and the font
            // index starts at zero.
            this.document = document;
        }

        #endregion


        #region Methods

        #region PUBLIC

        #region Static methods

        /// <summary>
        /// Returns the TrueType font names which are installed in system.
        /// </summary>
        /// <returns>
        /// An array of names of TrueType fonts which are installed in system.
        /// </returns>
        public static string[] GetSystemTrueTypeFontNames()
        {
            // The installed-font table is built on first use and kept for the life of the process;
            // once assigned it is never rebuilt, even if it came back empty or partial.
            if (SystemTrueTypeFonts == null)
                SystemTrueTypeFonts = GetSystemTrueTypeFonts();

            // A fresh array is returned on each call, so callers can modify it without touching
            // the cached table; the order follows dictionary enumeration.
            string[] result = new string[SystemTrueTypeFonts.Count];
            SystemTrueTypeFonts.Keys.CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// Returns a file name of TrueType font which is installed in system.
        /// </summary>
        /// <param name="trueTypeFontName">The font name.</param>
        /// <returns>
        /// A file name of TrueType font which is installed in system.
        /// </returns>
        public static string GetSystemTrueTypeFontFileName(string trueTypeFontName)
        {
            if (SystemTrueTypeFonts == null)
                SystemTrueTypeFonts = GetSystemTrueTypeFonts();

            // Uses the dictionary indexer, so an unknown or differently cased name throws
            // KeyNotFoundException instead of returning null; valid names are those from
            // GetSystemTrueTypeFontNames.
            return SystemTrueTypeFonts[trueTypeFontName];
        }

        #endregion


        /// <summary>
        /// Returns an instance of standard PDF font.
        /// She standard PDF font is a data storage used for PDF text drawing
        /// without file embedding (its not embedded to PDF document).
        /// </summary>
        /// <param name="standardFontType">Type of the standard PDF font.</param>
        /// <returns>
        /// An instance of PDF font.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">PDF font type has wrong value.</exception>
        public PdfFont GetStandardFont(PdfStandardFontType standardFontType)
        {
            // Enum.IsDefined rejects numeric casts outside the enum, and NotStandard is rejected
            // separately because it is a defined value that names no font.
            if (!Enum.IsDefined(typeof(PdfStandardFontType), standardFontType) ||
                standardFontType == PdfStandardFontType.NotStandard)
                throw new ArgumentOutOfRangeException(StringTable.ΐү());

            // The lock makes the check-then-add atomic, so concurrent callers asking for the same
            // type receive the one instance this manager holds for it until ClearFontCache empties
            // the cache.
            lock (standardFonts)
            {
                if (standardFonts.ContainsKey(standardFontType))
                    return standardFonts[standardFontType];

                // Created only on a cache miss; ClearFontCache is the only path here that forces a
                // new instance for a type already seen.
                PdfFont font = new StandardPdfFont(document, standardFontType);
                standardFonts[standardFontType] = font;
                return font;
            }
        }

        /// <summary>
        /// Creates a simple font from the TrueType font (*.ttf file).
        /// </summary>
        /// <param name="filename">The TrueType font file.</param>
        /// <returns>
        /// T he TrueType font.
        /// </returns>
        public PdfFont CreateSimpleFontFromTrueTypeFont(string filename)
        {
            // The file stream is disposed as soon as the stream overload returns, so font creation
            // must read everything it needs within that call.
            using (Stream stream = File.OpenRead(filename))
            {
                return CreateSimpleFontFromTrueTypeFont(stream);
            }
        }

        /// <summary>
        /// Creates a simple font from the TrueType font.
        /// </summary>
        /// <param name="stream">The stream which contains a TrueType font.</param>
        /// <returns>
        /// T he TrueType font.
        /// </returns>
        public PdfFont CreateSimpleFontFromTrueTypeFont(Stream stream)
        {
            // Defaults the embedded font program to Zip compression; use the three-argument
            // overload to pick another filter.
            return CreateSimpleFontFromTrueTypeFont(stream, PdfCompression.Zip);
        }

        /// <summary>
        /// Creates a simple font from the TrueType font.
        /// </summary>
        /// <param name="stream">The stream which contains a TrueType font.</param>
        /// <param name="fontProgramCompression">The compression filter to be applied to the font program.</param>
        /// <returns>
        /// The TrueType font.
        /// </returns>
        public PdfFont CreateSimpleFontFromTrueTypeFont(Stream stream, PdfCompression fontProgramCompression)
        {
            // Asks the factory for the TrueType font type, which yields a simple font; the CID
            // variant passes CIDFontType2 for the same data to get a composite font.
            return PdfFontFactory.CreateFont(document, stream, PdfFontType.TrueType, fontProgramCompression);
        }

        /// <summary>
        /// Creates a composite CID font from the TrueType font (*.ttf file).
        /// </summary>
        /// <param name="filename">The TrueType font file.</param>
        /// <returns>
        /// The TrueType font.
        /// </returns>
        public PdfFont CreateCIDFontFromTrueTypeFont(string filename)
        {
            // As with the simple-font overload, the stream is closed once creation returns.
            using (Stream stream = File.OpenRead(filename))
            {
                return CreateCIDFontFromTrueTypeFont(stream);
            }
        }

        /// <summary>
        /// Creates a composite CID font from the TrueType font.
        /// </summary>
        /// <param name="stream">The stream which contains a TrueType font.</param>
        /// <returns>
        /// The TrueType font.
        /// </returns>
        public PdfFont CreateCIDFontFromTrueTypeFont(Stream stream)
        {
            // Zip is the default filter here as well.
            return CreateCIDFontFromTrueTypeFont(stream, PdfCompression.Zip);
        }

        /// <summary>
        /// Creates a composite CID font from the TrueType font.
        /// </summary>
        /// <param name="stream">The stream which contains a TrueType font.</param>
        /// <param name="fontProgramCompression">The compression filter to be applied to the font program.</param>
        /// <returns>
        /// The TrueType font.
        /// </returns>
        public PdfFont CreateCIDFontFromTrueTypeFont(Stream stream, PdfCompression fontProgramCompression)
        {
            // Same factory call as the simple-font path, but CIDFontType2 selects a composite
            // CID-keyed font built from the TrueType data.
            return PdfFontFactory.CreateFont(document, stream, PdfFontType.CIDFontType2, fontProgramCompression);
        }

        /// <summary>
        /// Creates a copy of the font.
        /// </summary>
        /// <param name="sourceFont">A source font.</param>
        /// <returns>
        /// A copy of the font.
        /// </returns>
        public PdfFont CreateFontCopy(PdfFont sourceFont)
        {
            // The copy targets this manager's document, whatever document the source font belongs
            // to.
            return sourceFont.CreateCopy(document);
        }

        /// <summary>
        /// Packs the PDF font: removes from the font, all data related to the 
        /// font symbols which not exist in specified symbols array.
        /// </summary>
        /// <param name="font">The font whose data will be packed.</param>
        /// <param name="symbols">An array of font symbols which are used in
        /// condensed document. Font data related to this symbols will not be removed.</param>
        public void PackFont(PdfFont font, PdfTextSymbol[] symbols)
        {
            if (font == null)
                throw new ArgumentNullException(StringTable.Ώә());
            if (symbols == null)
                throw new ArgumentNullException(StringTable.ΐќ());

            // Symbols are reduced to distinct ContentSymbolCode values first, e.g. codes 65, 66,
            // 65 become {65, 66}. No progress controller is passed, so a NotSupportedException
            // raised by the font is swallowed without any report.
            ulong[] symbolCodes = GetSymbolCodes(symbols);
            RemoveUnusedFontCharactersForFont(font, symbolCodes, null);
        }
        
        /// <summary>
        /// Packs the PDF font: removes from the font, all data related to the 
        /// font symbols which not exist in specified symbols code array.
        /// </summary>
        /// <param name="font">The font whose data will be packed.</param>
        /// <param name="symbolCodes">An array of font symbols codes which are used in
        /// condensed document. Font data related to this symbols will not be removed.</param>
        [CLSCompliant(false)]
        public void PackFont(PdfFont font, ulong[] symbolCodes)
        {
            if (font == null)
                throw new ArgumentNullException(StringTable.Ώә());
            if (symbolCodes == null)
                throw new ArgumentNullException(StringTable.ΐң());
            // A ToUnicode map is required because it is the only source used here to translate
            // symbol codes into glyph IDs.
            if (font.ToUnicode == null)
                throw new NotSupportedException(StringTable.ΐҮ());

            // get dictionary with encoding
            Dictionary<ulong, uint> encoding = font.ToUnicode.ToGIDDictionary();

            // A null GID dictionary means the map cannot translate codes, and this is reported as
            // unsupported instead of packing with no glyphs kept.
            if (encoding == null)
                throw new NotSupportedException();

            // Builds a list of distinct GIDs in first-seen order; a code absent from the map
            // leaves gid at TryGetValue's default of 0, so GID 0 joins the list in that case.
            List<ulong> gids = new List<ulong>();
            for (int i = 0; i < symbolCodes.Length; i++)
            {
                ulong symbolCode = symbolCodes[i];

                // get GID
                uint gid;
                encoding.TryGetValue(symbolCode, out gid);

                if (!gids.Contains(gid))
                    gids.Add(gid);
            }

            // The GIDs, not the original symbol codes, are what gets passed on as the codes to
            // keep.
            RemoveUnusedFontCharactersForFont(font, gids.ToArray(), null);

            // clear a list
            gids.Clear();
        }

        /// <summary>
        /// Removes from the font program, a font data which is redundant
        /// (font data which is not used in PDF document).
        /// </summary>
        /// <param name="font">The PDF font.</param>
        /// <returns>
        /// <b>True</b> - the font data was removed successfully;
        /// <b>False</b> - nothing was removed from PDF font.
        /// </returns>
        public bool PackFont(PdfFont font)
        {
            // if target font is not defined
            if (font == null)
                throw new ArgumentNullException(StringTable.Ώә());
            // Fonts from another document are refused, since every lookup below scans only this
            // manager's document.
            if (font.Document != document)
                throw new InvalidOperationException(StringTable.ΐҗ());


            // Font types outside IsFontUsingCCF's list, and fonts that are not fully defined,
            // return false before any page is scanned.
            if (!IsFontUsingCCF(font))
                return false;

            // if target font is not fully defined
            if (!font.IsFullyDefined)
                return false;


            // get font program resource of target font
            PdfResource fontProgram = font.FontProgramResource;


            // declare font program stream collections
            List<int> fontProgramNumbersOfAnnotations;
            // When the font has a program resource, its object number is matched first against
            // programs of annotation fonts, then against interactive-form default fonts, and any
            // match returns false and leaves the shared program untouched; a font without a
            // program resource skips both checks.
            List<int> fontProgramNumbersOfInteractiveForm;


            if (fontProgram != null)
            {
                // get list of font program streams of document annotations
                fontProgramNumbersOfAnnotations = GetFontProgramNumbersOfAnnotations();
                // if font program is used in document annotations
                if (fontProgramNumbersOfAnnotations.Contains(fontProgram.ObjectNumber))
                    return false;


                // get list of font program streams of interactive form
                fontProgramNumbersOfInteractiveForm = GetFontProgramNumbersOfInteractiveForm();
                // if font program is used in document interactive form
                if (fontProgramNumbersOfInteractiveForm.Contains(fontProgram.ObjectNumber))
                    return false;
            }
 
            // get fonts
            PdfFont[] pdfFonts = document.GetFonts();

            // if font program is used in document fonts
            if (fontProgram != null && IsFontProgramUsed(font, fontProgram.ObjectNumber, pdfFonts))
                return false;


            // fill fonts hash: font -> used symbol codes
            Dictionary<PdfFont, Dictionary<ulong, bool>> pdfPages = new Dictionary<PdfFont, Dictionary<ulong, bool>>();
            // Every other document font is seeded with a null code set while the target gets no
            // entry, so the target is the only document font without an entry before the walk.
            foreach (PdfFont pdfFont in pdfFonts)
            {
                if (pdfFont != font)
                    pdfPages[pdfFont] = null;
            }


            // for each page
            foreach (PdfPage page in document.Pages)
            {
                // get fonts of target page
                Dictionary<PdfFont, bool> pageFonts = GetPageFonts(page);

                // if target page contains target font
                if (pageFonts.ContainsKey(font))
                    // extract symbol codes from target page
                    ExtractPdfCharacters(page, pdfPages);

                // clear list of fonts
                pageFonts.Clear();
            }

            // get encoding
            Dictionary<ulong, Boolean> encoding;
            // Codes are used only when the walk left a non-null set under the target; if no page
            // uses the font, no page is walked and the method returns false without changes.
            if (pdfPages.TryGetValue(font, out encoding) && encoding != null)
            {
                // copy symbol codes to array
                ulong[] symbolCodes = new ulong[encoding.Count];
                encoding.Keys.CopyTo(symbolCodes, 0);

                // remove unused font characters
                return RemoveUnusedFontCharactersForFont(font, symbolCodes, null);
            }
            else
                return false;
        }

        /// <summary>
        /// Packs all fonts contained in the PDF document: removes from the font,
        /// all data related to the font symbols which not contained in documents.
        /// </summary>
        /// <returns>
        /// </returns>
        public bool PackAllFonts()
        {
            // Runs the full packing pass without progress reporting or cancellation.
            return PackAllFonts(null);
        }

        /// <summary>
        /// Packs all fonts contained in the PDF document: removes from the font,
        /// all data related to the font symbols which not contained in documents.
        /// </summary>
        /// <param name="progressController">Action progress controller.</param>
        /// <returns>
        /// <b>True</b> - one or more font was changed;
        /// <b>False</b> - fonts was not changed.
        /// </returns>
        public bool PackAllFonts(IActionProgressController progressController)
        {
            // The top-level action spans 3 units, and each branch below advances exactly that
            // total: 1 + 0.2 + 0.3 + 1.5 when fonts are packed, 1 + 0.2 + 1.8 when no font
            // qualifies, or 1 + 2.0 when the document has no fonts.
            if (progressController != null)
            {
                progressController.Start(ImagingEnvironment.ResourceManager.GetString("PdfFontManager.RemovingRedundantFontDataProgressActionName"), 3, this);
                // A false return from Next is treated as cancellation, and the method returns
                // false before anything is changed.
                if (!progressController.Next(1, true))
                    return false;
            }


            // get PDF document fonts
            PdfFont[] pdfFonts = document.GetFonts(progressController);
            // GetFonts receives the controller too, so cancellation during font collection also
            // ends the pass with false.
            if (progressController != null && progressController.IsCanceled)
                return false;


            // Size totals of the programs actually processed, used only in the final progress
            // message; both stay 0 when no font reaches the removal phase.
            int initialFontSize = 0;
            int finalFontSize = 0;

            bool result = false;
            // Stays null until the first eligible font is found; if it is still null after the
            // loop, nothing qualifies and the two trimming phases are skipped.
            Dictionary<PdfFont, bool> checkedPdfFonts = null;


            if (pdfFonts.Length > 0)
            {
                if (progressController != null)
                {
                    progressController.Next(0.2, false);
                    progressController.Start(ImagingEnvironment.ResourceManager.GetString("PdfFontManager.GettingInformationAboutUsedFontsProgressActionName"), pdfFonts.Length, this);
                }
                try
                {
                    // Both object-number lists are built lazily, at most once per call, and only
                    // when a candidate with a program resource reaches that check, since each
                    // build scans every page or the form.
                    List<int> fontProgramNumbers = null;
                    List<int> interactiveFormFontProgramNumbers = null;
                    // for each font
                    foreach (PdfFont pdfFont in pdfFonts)
                    {
                        // Returning from inside try still runs the finally, so the nested progress
                        // action is closed on cancellation too.
                        if (progressController != null && !progressController.Next(true))
                            return false;

                        // if font can contains font program
                        if (IsFontUsingCCF(pdfFont) && pdfFont.IsFullyDefined)
                        {
                            bool fontCanBeProcessed = false;
                            
                            PdfResource fontProgramResource = pdfFont.FontProgramResource;
                            // Eligibility mirrors PackFont(PdfFont): a font with no program
                            // resource qualifies directly; otherwise its program must not appear
                            // among annotation fonts, interactive-form defaults, or any other
                            // document font.
                            if (fontProgramResource == null)
                                fontCanBeProcessed = true;
                            else
                            {
                                if (fontProgramNumbers == null)
                                    fontProgramNumbers = GetFontProgramNumbersOfAnnotations();
                                if (!fontProgramNumbers.Contains(fontProgramResource.ObjectNumber))
                                {
                                    if (interactiveFormFontProgramNumbers == null)
                                        interactiveFormFontProgramNumbers = GetFontProgramNumbersOfInteractiveForm();
                                    if (!interactiveFormFontProgramNumbers.Contains(fontProgramResource.ObjectNumber))
                                    {
                                        if (!IsFontProgramUsed(pdfFont, fontProgramResource.ObjectNumber, pdfFonts))
                                            fontCanBeProcessed = true;
                                    }
                                }
                            }

                            if (fontCanBeProcessed)
                            {
                                if (checkedPdfFonts == null)
                                    checkedPdfFonts = new Dictionary<PdfFont, bool>();
                                // Used as a set of fonts waiting to be packed; the bool values are
                                // never read.
                                checkedPdfFonts.Add(pdfFont, true);
                            }
                        }
                    }
                }
                finally
                {
                    if (progressController != null)
                        progressController.Finish();
                }


                if (checkedPdfFonts != null)
                {
                    // Maps each font to the symbol codes gathered for it; non-candidate fonts are
                    // seeded with null below, so candidates are the only fonts without an entry
                    // before the pages are walked.
                    Dictionary<PdfFont, Dictionary<ulong, bool>> pdfPages = new Dictionary<PdfFont, Dictionary<ulong, bool>>();

                    if (progressController != null)
                    {
                        progressController.Next(0.3, false);
                        progressController.Start(ImagingEnvironment.ResourceManager.GetString("PdfFontManager.RemovingUnusedFontCharactersProgressActionName"), document.Pages.Count, this);
                    }

                    try
                    {
                        // fill fonts hash: font -> used symbol codes
                        foreach (PdfFont pdfFont in pdfFonts)
                        {
                            if (!checkedPdfFonts.ContainsKey(pdfFont))
                                pdfPages[pdfFont] = null;
                        }

                        // for each page
                        foreach (PdfPage page in document.Pages)
                        {
                            // The return value of Next is ignored here, so once this phase starts
                            // it runs through every page; cancellation is honoured only while
                            // fonts are being selected.
                            if (progressController != null)
                                progressController.Next(false);

                            // get fonts of each page
                            Dictionary<PdfFont, bool> pageFonts = GetPageFonts(page);

                            // check if at least one page font can contain font program and wait to be packed
                            bool pageContainsFont = false;
                            // A page is walked only if it draws at least one candidate font, and
                            // the first match ends the search; pages using only excluded fonts are
                            // skipped.
                            foreach (PdfFont font in pageFonts.Keys)
                            {
                                if (checkedPdfFonts.ContainsKey(font))
                                {
                                    // font can contains font program and wait to be packed
                                    pageContainsFont = true;
                                    break;
                                }
                            }

                            // if target page contains font which can contains font program
                            if (pageContainsFont)
                                ExtractPdfCharacters(page, pdfPages);
                        }
                    }
                    finally
                    {
                        if (progressController != null)
                            progressController.Finish();
                    }


                    // The 1.5 units cover the per-font removal phase; each font then opens its own
                    // nested action inside RemoveUnusedFontCharactersForFont.
                    if (progressController != null)
                    {
                        progressController.Next(1.5, false);
                        progressController.Start(ImagingEnvironment.ResourceManager.GetString("PdfFontManager.RemovingUnusedFontCharactersForFontProgressActionName"), checkedPdfFonts.Count, this);
                    }

                    try
                    {
                        // remove unused font characters for each font
                        foreach (PdfFont pdfFont in checkedPdfFonts.Keys)
                        {
                            if (progressController != null)
                                progressController.Next(false);

                            // get encoding
                            Dictionary<ulong, Boolean> encoding;
                            // Candidates with no gathered codes, such as fonts on no walked page,
                            // are skipped and left out of the size totals.
                            if (pdfPages.TryGetValue(pdfFont, out encoding) && encoding != null)
                            {
                                // copy symbol codes to array
                                ulong[] symbolCodes = new ulong[encoding.Count];
                                encoding.Keys.CopyTo(symbolCodes, 0);

                                // Sizes are read before and after trimming, so the final message
                                // can report, for example, a total of 120000 shrinking to 45000
                                // across all trimmed programs.
                                initialFontSize += pdfFont.FontProgramSize;

                                // remove unused font characters
                                result |= RemoveUnusedFontCharactersForFont(pdfFont, symbolCodes, progressController);

                                finalFontSize += pdfFont.FontProgramSize;
                            }
                        }
                    }
                    finally
                    {
                        if (progressController != null)
                            progressController.Finish();
                    }
                }
                else
                {
                    // No candidate fonts: the remaining 1.8 units are consumed at once.
                    if (progressController != null)
                        progressController.Next(1.8, false);
                }
            }
            else
            {
                // No fonts at all: the remaining 2.0 units are consumed at once.
                if (progressController != null)
                    progressController.Next(2.0, false);
            }

            if (progressController != null)
            {
                // The formatted message with both totals is used only when they differ; otherwise
                // the plain Finish closes the action, whatever the result is.
                if (initialFontSize != finalFontSize)
                    progressController.Finish(ImagingEnvironment.ResourceManager.GetFormattedString("PdfFontManager.RemovingUnusedFontCharactersFinalizationActionName", initialFontSize, finalFontSize));
                else
                    progressController.Finish();
            }
            // True when any candidate font reported a change; results are OR-ed, so a later font
            // that changes nothing does not clear an earlier success.
            return result;
        }

        /// <summary>
        /// Embeds the PDF font.
        /// </summary>
        /// <param name="font">The PDF font.</param>
        public void EmbedFont(PdfFont font)
        {
            if (font == null)
                throw new ArgumentNullException();
            // Foreign fonts are refused; the embed then skips fully defined fonts and gets no
            // document-font list, which is fetched only if the sharing check needs it.
            if (font.Document != document)
                throw new InvalidOperationException(StringTable.ΐҗ());

            EmbedFontProgram(font, null);
        }

        /// <summary>
        /// Embeds all fonts contained in the PDF document.
        /// </summary>
        public void EmbedAllFonts()
        {
            // The font list is fetched once and passed to every embed call, so the sharing check
            // for each font does not fetch it again.
            PdfFont[] pdfFonts = document.GetFonts();
            // embed fonts
            EmbedEachFont(pdfFonts);
        }

        /// <summary>
        /// Replaces symbols of font with specified symbols of another font.
        /// </summary>
        /// <param name="replaceMap">Dictionary with replaceable symbols as keys
        /// and replacements as values.</param>
        /// <param name="nodes">Array of nodes where replacement will be performed (specify <b>null</b> to replace in whole page).</param>
        public void ReplaceTextSymbols(Dictionary<PdfTextSymbol, PdfTextSymbol[]> replaceMap, params PdfTreeNodeBase[] nodes)
        {
            // Forwards without a progress controller; a call that passes no nodes produces an
            // empty params array, not null.
            ReplaceTextSymbols(replaceMap, null, nodes);
        }

        /// <summary>
        /// Replaces symbols of font with specified symbols of another font.
        /// </summary>
        /// <param name="replaceMap">Dictionary with replaceable symbols as keys and 
        /// replacements as values.</param>
        /// <param name="progressController">Action progress controller.</param>
        /// <param name="nodes">Array of nodes where replacement will be performed (specify <b>null</b> to replace in whole page).</param>
        public void ReplaceTextSymbols(Dictionary<PdfTextSymbol, PdfTextSymbol[]> replaceMap, 
            IActionProgressController progressController, params PdfTreeNodeBase[] nodes)
        {
            // The action spans 100 units: 30 before work starts, 69 after resources are mapped and
            // 1 after symbols are replaced, which add up to 100.
            if (progressController != null)
            {
                progressController.Start(ImagingEnvironment.ResourceManager.GetString("PdfFontManager.ReplacingFontSymbolsProgressActionName"), 100, this);
                if (!progressController.Next(30, true))
                    return;
            }


            // Derives one replacement font per source font from the symbol map. For example,
            // mapping symbols of font A to symbols of font B works, but if any symbol of A is also
            // mapped to a symbol of font C an ArgumentException is thrown. Keys whose replacement
            // array is empty add nothing.
            Dictionary<PdfFont, PdfFont> replaceFontMap = new Dictionary<PdfFont, PdfFont>();
            foreach (PdfTextSymbol symbol in replaceMap.Keys)
            {
                PdfTextSymbol[] symbols = replaceMap[symbol];

                for (int i = 0; i < symbols.Length; i++)
                {
                    if (!replaceFontMap.ContainsKey(symbol.Font))
                        replaceFontMap[symbol.Font] = symbols[i].Font;
                    else
                    {
                        // if different fonts is defined as replacement
                        if (replaceFontMap[symbol.Font] != symbols[i].Font)
                            throw new ArgumentException(StringTable.ΐҖ());
                    }
                }
            }


            // Only an explicit null reaches this whole-document fallback, which uses the page
            // list; an empty array is passed through as it is.
            if (nodes == null)
                nodes = document.Pages.ToArray();
            Dictionary<PdfTreeNodeBase, List<PdfResource>> resourceSet = TreeNodeResourceMapper.GetNodeResources(nodes);


            if (progressController != null)
                progressController.Next(69d, false);


            // Starts from the requested nodes and appends every form XObject found as a mapped
            // node or among a node's resources, each once, so nested forms are handed to the
            // replacer along with the requested nodes.
            List<PdfTreeNodeBase> parentNodes = new List<PdfTreeNodeBase>();
            parentNodes.AddRange(nodes);


            foreach (PdfTreeNodeBase node in resourceSet.Keys)
            {
                if (node is PdfFormXObjectResource)
                {
                    if (!parentNodes.Contains(node))
                        parentNodes.Add(node);
                }


                foreach (PdfResource resource in resourceSet[node])
                {
                    if (resource is PdfFormXObjectResource)
                    {
                        if (!parentNodes.Contains(resource))
                            parentNodes.Add(resource);
                    }
                }
            }


            // The replacer returns the affected nodes; only those are flushed or reset and have
            // their font resources swapped below.
            PdfTreeNodeBase[] affectedNodes = PageContentReplacer.ReplaceSymbols(replaceMap, parentNodes.ToArray());

            if (progressController != null)
                progressController.Next(1d, false);


            foreach (PdfTreeNodeBase node in affectedNodes)
            {
                // Pages are flushed first and then have their loaded flags reset; form XObjects
                // are only reset.
                if (node is PdfPage)
                {
                    PdfPage page = (PdfPage)node;
                    // flush the content
                    page.Flush();

                    // reset loaded flags
                    page.ResetLoadedFlag(true);
                }
                else if (node is PdfFormXObjectResource)
                {
                    // reset loaded flags
                    ((PdfFormXObjectResource)node).ResetLoadedFlag(true);
                }

                // For each source font with a different replacement, every resource name that
                // points at the source font is redirected to the replacement. Names are copied to
                // an array first so entries can be reassigned while looping, and fonts mapped to
                // themselves are left alone.
                PdfResources resources = node.GetResources();
                foreach (PdfFont replaceableFont in replaceFontMap.Keys)
                {
                    PdfFont replacementFont = replaceFontMap[replaceableFont];
                    if (replaceableFont != replacementFont)
                    {
                        string[] keys = new string[resources.Fonts.Count];
                        resources.Fonts.Keys.CopyTo(keys, 0);
                        foreach (string key in keys)
                        {
                            if (resources.Fonts[key] == replaceableFont)
                            {
                                resources.Fonts[key] = replacementFont;
                            }
                        }
                    }
                }
            }

            if (progressController != null)
                progressController.Finish();
        }

        /// <summary>
        /// Creates a PDF font from a source PDF font. The new font is a font subset
        /// of source font and contains only those symbols that are used in specified symbols array.
        /// </summary>
        /// <param name="sourceFont">PDF font.</param>
        /// <param name="symbols">Array of font symbols which new font must contain.</param>
        /// <param name="symbolCodeSize">Size (in bytes) of font symbol code (1 or 2). This property is valid
        /// only for composite fonts. For simple fonts always equal to 1.</param>
        /// <param name="addEncoding">Indicates whether 'Encoding' entry should be 
        /// added to font 'Encoding' resource dictionary. Only for simple fonts.</param>
        /// <param name="newSymbols">Array of updated font symbols (new symbol codes are set).</param>
        /// <returns>
        /// A PDF font, which is a subset of specified font.
        /// </returns>
        public PdfFont CreateFontSubset(PdfFont sourceFont, PdfTextSymbol[] symbols,
            int symbolCodeSize, bool addEncoding, out PdfTextSymbol[] newSymbols)
        {
            // Checks run in this order: null font, null array, empty array, a source font that is
            // not fully defined, then any non-null symbol from another font. Null elements are
            // allowed and become empty slots in the subset.
            if (sourceFont == null)
                throw new ArgumentNullException(StringTable.ΐџ());
            if (symbols == null)
                throw new ArgumentNullException(StringTable.ΐќ());

            if (symbols.Length == 0)
                throw new InvalidOperationException(StringTable.ΐҐ());

            if (!sourceFont.IsFullyDefined)
                throw new InvalidOperationException(StringTable.ΐґ());

            for (int i = 0; i < symbols.Length; i++)
            {
                if (symbols[i] != null && symbols[i].Font != sourceFont)
                    throw new ArgumentException(StringTable.ΐҒ());
            }

            // A null list makes subset naming fetch the document's fonts when it first needs them.
            List<PdfFont> processedFonts = null;
            return CreateFontSubsetInternal(sourceFont, symbols, symbolCodeSize, addEncoding, out newSymbols, ref processedFonts);
        }

        /// <summary>
        /// Converts a TrueType font program of font to CFF font program.
        /// </summary>
        /// <param name="pdfFont">The font.</param>
        /// <param name="scaleCharOutlineToDefaultCoordinateSpace">A value indicating whether the char outline should be scaled to default coordinate space (unit per EM 1.0).</param>
        /// <returns>
        /// <b>True</b> if font program was converted successfully;
        /// otherwise, <b>false</b>.
        /// </returns>
        public bool ConvertTrueTypeFontProgramToCffFontProgram(PdfFont pdfFont, bool scaleCharOutlineToDefaultCoordinateSpace)
        {
            // get font program
            FontProgramBase fontProgram = FontProgramLoader.ExtractFontProgram(pdfFont);

            // if font program is TrueType
            if (fontProgram is FontDescriptor && pdfFont.StandardFontType == PdfStandardFontType.NotStandard)
            {
                // Only a TrueType program (FontDescriptor) of a non-standard font is converted;
                // standard fonts and other program kinds return false without changes.
                ConvertFontProgramToCff(pdfFont, fontProgram, scaleCharOutlineToDefaultCoordinateSpace);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts a Type1 font program of font to CFF font program.
        /// </summary>
        /// <param name="pdfFont">The font.</param>
        /// <param name="scaleCharOutlineToDefaultCoordinateSpace">A value indicating whether the char outline should be scaled to default coordinate space (unit per EM 1.0).</param>
        /// <returns>
        /// <b>True</b> if font program was converted successfully;
        /// otherwise, <b>false</b>.
        /// </returns>
        public bool ConvertType1FontProgramToCffFontProgram(PdfFont pdfFont, bool scaleCharOutlineToDefaultCoordinateSpace)
        {
            // get font program
            FontProgramBase fontProgram = FontProgramLoader.ExtractFontProgram(pdfFont);

            // if font program is Type1
            if (fontProgram is SimpleFontResult && pdfFont.StandardFontType == PdfStandardFontType.NotStandard)
            {
                // if font program is a CFF font program
                if (((SimpleFontResult)fontProgram).GetFontProgram() is CffFontData)
                    ConvertFontProgramToCff(pdfFont, fontProgram, scaleCharOutlineToDefaultCoordinateSpace);
                return true;
            }
            return false;
        }

        #endregion

        #region INTERNAL

        internal int GetNextFontIndex()
        {
            return nextFontIndex;
        }

        internal void SetNextFontIndex(int value)
        {
            nextFontIndex = value;
        }

        /// <summary>
        /// Clearing the cache makes GetStandardFont build new instances; it only empties this
        /// dictionary.
        /// </summary>
        internal void ClearFontCache()
        {
            standardFonts.Clear();
        }

        /// <summary>
        /// A fresh null list means the document's fonts are fetched on every call; the subset
        /// builders share one list through the ref overload instead.
        /// </summary>
        internal string GetSubsetFontName(PdfFont font)
        {
            List<PdfFont> documentFonts = null;
            return GetSubsetFontName(font, ref documentFonts);
        }

        /// <summary>
        /// Passing the whole array lets each embed check for shared font objects without fetching
        /// the document fonts again.
        /// </summary>
        internal void EmbedEachFont(PdfFont[] fonts)
        {
            for (int i = 0; i < fonts.Length; i++)
            {
                EmbedFontProgram(fonts[i], fonts);
            }
        }

        internal void EmbedFontProgramWithOptions(PdfFont font, PdfFont[] documentFonts, bool embedFullyDefinedFont, FontProgramsControllerBase fontProgramsController)
        {
            // Type 3 fonts return at once, with no call to the font or the font cache.
            if (font is Type3Font)
                return;
            if (!embedFullyDefinedFont && font.IsFullyDefined)
                return;

            // A negative ObjectNumber skips the sharing check, so only font objects with an object
            // number of 0 or more can be replaced by a copy before embedding.
            FontObject fontObject = font.FontObject;
            if (fontObject != null && fontObject.ObjectNumber >= 0)
            {
                if (documentFonts == null)
                    documentFonts = document.GetFonts();

                // With a single document font there is nothing to share with, so the scan is
                // skipped.
                if (documentFonts.Length > 1)
                {
                    // check if font object is shared with another font
                    bool isShared = false;
                    // Sharing means another font whose FontObject has the same object number; the
                    // first match ends the scan.
                    foreach (PdfFont documentFont in documentFonts)
                    {
                        if (documentFont != font && documentFont.FontObject != null &&
                            documentFont.FontObject.ObjectNumber == fontObject.ObjectNumber)
                        {
                            isShared = true;
                            break;
                        }
                    }

                    // if font object is shared, use a copy of font object
                    if (isShared)
                    {
                        // The copy is created in the font object's own document, registered, and
                        // attached in place of the shared object, so embedding below changes only
                        // this font's copy while the other font keeps the original. An
                        // EmbeddedFontFile copy is attached to the Type0 font's descendant font
                        // rather than to the font itself.
                        PdfDocument fontDocument = fontObject.Document;
                        FontObject fontObjectCopy;
                        if (fontObject is EmbeddedFontFile)
                        {
                            fontObjectCopy = new EmbeddedFontFile(fontDocument, fontObject.GetDictionary().CreateCopy(fontDocument), font);
                            fontObjectCopy.Register();
                            ((Type0Font)font).GetDescendantFont().FontObject = fontObjectCopy;
                        }
                        else
                        {
                            fontObjectCopy = new FontObject(fontDocument, fontObject.GetDictionary().CreateCopy(fontDocument), font);
                            fontObjectCopy.Register();
                            font.FontObject = fontObjectCopy;
                        }
                    }
                }
            }

            // After embedding, the font's entry in its own document's font cache is reset.
            font.EmbedFontProgram(embedFullyDefinedFont, fontProgramsController);
            font.Document.GetFontCache().ResetFont(font);
        }

        internal PdfFont CreateFontSubsetInternal(PdfFont sourceFont, PdfTextSymbol[] symbols,
            int symbolCodeSize, bool addEncoding, out PdfTextSymbol[] newSymbols, ref List<PdfFont> documentFonts)
        {
            // The public CreateFontSubset does not check symbolCodeSize, so this is where a size
            // other than 1 or 2 is rejected.
            if (symbolCodeSize < 1 || symbolCodeSize > 2)
                throw new ArgumentOutOfRangeException(StringTable.ΐћ());

            // The * operator binds tighter than <<, so the limit is 1 << 8 = 256 symbols for
            // 1-byte codes and 1 << 16 = 65536 for 2-byte codes.
            int maxSymbolCount = 1 << symbolCodeSize * 8;
            if (symbols.Length > maxSymbolCount)
                throw new ArgumentOutOfRangeException(StringTable.ΐќ());

            PdfFont subsetFont;
            float fontScale;
            FontProgramSettings fontProgramSettings;
            // The extracted program is disposed when this block ends, so the font scale is read
            // inside it. Each builder receives the source program's compression setting for the
            // subset program.
            using (FontProgramBase fontProgram = FontProgramLoader.ExtractFontProgramWithSource(sourceFont, false, false, out fontProgramSettings))
            {
                if (fontProgram == null)
                    throw new Exception(string.Format(StringTable.ΐў(), sourceFont.FontName));

                // Dispatches on the program kind: a FontDescriptor goes to the TrueType CID
                // builder, a composite result goes through its descendant program, a simple result
                // must hold CFF data or a CFF CID program, and a Type3 program is rebuilt from its
                // char procs. Any other kind throws.
                if (fontProgram is FontDescriptor)
                {
                    subsetFont = CreateTrueTypeFontSubset(((FontDescriptor)fontProgram).GetFontProgramData(), fontProgram.GetGlyphsByCode(),
                        sourceFont, symbols, symbolCodeSize, fontProgramSettings.Compression, null, ref documentFonts);
                }
                else if (fontProgram is CompositeFontResult)
                {
                    subsetFont = CreateCompositeFontSubset((CompositeFontResult)fontProgram, (Type0Font)sourceFont,
                        symbols, symbolCodeSize, fontProgramSettings.Compression, ref documentFonts);
                }
                else if (fontProgram is SimpleFontResult)
                {
                    FontProgram simpleFontProgram = ((SimpleFontResult)fontProgram).GetFontProgram();
                    if (simpleFontProgram is CffFontData)
                        subsetFont = CreateCffFontSubset((CffFontData)simpleFontProgram, fontProgram.GetGlyphsByCode(),
                            sourceFont, symbols, symbolCodeSize, fontProgramSettings.Compression, ref documentFonts);
                    else if (simpleFontProgram is CffCidFontProgram)
                        subsetFont = CreateSimpleCffCidFontSubset((CffCidFontProgram)simpleFontProgram, fontProgram.GetGlyphsByCode(),
                            sourceFont, symbols, symbolCodeSize, fontProgramSettings.Compression, ref documentFonts);
                    else
                        throw new Exception();
                }
                else if (fontProgram is Type3FontProgram)
                {
                    subsetFont = CreateType3FontSubset((Type3FontProgram)fontProgram, (Type3Font)sourceFont, symbols);
                }
                else
                {
                    throw new Exception();
                }

                fontScale = fontProgram.GetFontMatrixScale();
            }

            // Position i in symbols becomes code i in the subset, e.g. [A (code 65), null, B (code
            // 66)] yields new codes 0, 1 and 2. Null positions get a placeholder symbol with no
            // glyph.
            newSymbols = new PdfTextSymbol[symbols.Length];
            // With addEncoding, each new symbol keeps the original SymbolCode and a ToUnicode CMap
            // maps the new code back to it; for the example above the map is {0 to 65, 2 to 66},
            // with no entry for the null slot. Without it, i is used in both code positions and no
            // ToUnicode map is set here.
            if (addEncoding)
            {
                Dictionary<uint, ulong> toUnicodeMap = new Dictionary<uint, ulong>();
                for (int i = 0; i < symbols.Length; i++)
                {
                    if (symbols[i] == null)
                    {
                        newSymbols[i] = new PdfTextSymbol(subsetFont, (ulong)i, (ulong)i, 0f, fontScale, false);
                    }
                    else
                    {
                        ulong symbolCode = symbols[i].SymbolCode;
                        newSymbols[i] = new PdfTextSymbol(subsetFont, (ulong)i, symbolCode, 0f, fontScale, symbols[i].HasGlyph);
                        toUnicodeMap.Add((uint)i, symbolCode);
                    }
                }
                subsetFont.ToUnicode = new ToUnicodeCMap(subsetFont.Document, toUnicodeMap);
            }
            else
            {
                for (int i = 0; i < symbols.Length; i++)
                {
                    if (symbols[i] == null)
                        newSymbols[i] = new PdfTextSymbol(subsetFont, (ulong)i, (ulong)i, 0f, fontScale, false);
                    else
                        newSymbols[i] = new PdfTextSymbol(subsetFont, (ulong)i, (ulong)i, 0f, fontScale, symbols[i].HasGlyph);
                }
            }
            return subsetFont;
        }

        internal PdfFont CreateCidFontFromProgram(FontProgramData fontProgramData, PdfFont sourceFont, int symbolCodeSize,
            PdfCompression compression, Dictionary<uint, ulong> toUnicodeMap, List<int> glyphIds, List<float> glyphWidths,
            Dictionary<int, float> widths, Dictionary<int, float[]> verticalMetrics, string fontName,
            bool additionalFlag, int firstAdditionalValue, int secondAdditionalValue)
        {
            // The glyph table is subset in place with the given glyph IDs and widths before the
            // bytes are read. The glyph count passed to the factory is glyphIds.Count, which
            // includes the -1 placeholders.
            FontProgramDescriptor fontProgramDescriptor = fontProgramData.GetGlyphTable();
            fontProgramDescriptor.Subset(glyphIds, glyphWidths);
            byte[] fontProgramBytes = fontProgramData.GetBytes(false);
            return CidFontFactory.CreateFont(sourceFont.Document, sourceFont.FontObject, fontName, fontProgramBytes, compression,
                glyphIds.Count, symbolCodeSize, toUnicodeMap, widths, verticalMetrics,
                additionalFlag, firstAdditionalValue, secondAdditionalValue);
        }

        internal PdfFont FindFontByName(string fontName)
        {
            // Only standard font names resolve; any other name, including an installed system
            // font, returns null.
            PdfStandardFontType standardFontType = GetStandardFontType(fontName);
            if (standardFontType != PdfStandardFontType.NotStandard)
                return GetStandardFont(standardFontType);
            return null;
        }

        internal static bool IsSubsetFontName(string fontName)
        {
            // A subset name is a six-character tag followed by '+', e.g. "ABCDEF+Sans": its length
            // of 11 exceeds 7 and index 6 is '+'. A bare "ABCDEF+" of length 7 is not treated as a
            // subset name.
            return fontName.Length > 7 && fontName[6] == '+';
        }

        internal static string RemoveSubsetPrefix(string fontName)
        {
            // Drops the 7 characters of the tag and the plus sign, e.g. "ABCDEF+Sans" becomes
            // "Sans"; other names are returned unchanged.
            if (IsSubsetFontName(fontName))
                fontName = fontName.Substring(7);
            return fontName;
        }

        #endregion

        #region PRIVATE

        private string GetSubsetFontName(PdfFont font, ref List<PdfFont> documentFonts)
        {
            // The tag prefix is stripped first, so subsetting a font that is already a subset
            // replaces its tag instead of stacking a second one.
            string baseFontName = GetBaseFontName(font);
            return BuildSubsetFontName(baseFontName, ref documentFonts);
        }

        private string GetBaseFontName(PdfFont font)
        {
            string baseFontName;
            // Only SimpleFont and CidFont supply a base name here; any other font class throws
            // NotSupportedException, and the composite builders pass the descendant CidFont
            // instead of the Type0 font.
            if (font is SimpleFont)
                baseFontName = ((SimpleFont)font).GetBaseFontName();
            else if (font is CidFont)
                baseFontName = ((CidFont)font).GetBaseFontName();
            else
                throw new NotSupportedException();
            return RemoveSubsetPrefix(baseFontName);
        }

        private string BuildSubsetFontName(string fontName, ref List<PdfFont> documentFonts)
        {
            // The list is filled once per ref chain and reused for later names in the same
            // operation; fonts created in between are not added to it.
            if (documentFonts == null)
            {
                documentFonts = new List<PdfFont>();
                documentFonts.AddRange(document.GetFonts());
            }
            string subsetTag = GenerateUniqueSubsetTag(documentFonts);
            // The format string comes from the string table and combines the new tag with the base
            // name.
            return string.Format(StringTable.ΐѓ(), subsetTag, fontName);
        }

        private static PdfStandardFontType GetStandardFontType(string fontName)
        {
            // A null name is not standard; the lookup below is exact and case-sensitive, using the
            // default comparer.
            if (fontName == null)
                return PdfStandardFontType.NotStandard;

            if (StandardFontTypes == null)
            {
                // Built into a local and published only when complete, so the static field never
                // points at a partly filled table. Fifteen names map to fourteen font types,
                // because two different names both map to ZapfDingbats.
                Dictionary<string, PdfStandardFontType> standardFontTypes = new Dictionary<string, PdfStandardFontType>(15);
                standardFontTypes[StringTable.ΐф()] = PdfStandardFontType.Courier;
                standardFontTypes[StringTable.ΐч()] = PdfStandardFontType.CourierOblique;
                standardFontTypes[StringTable.ΐц()] = PdfStandardFontType.CourierBold;
                standardFontTypes[StringTable.GetEncodedText055()] = PdfStandardFontType.CourierBoldOblique;
                standardFontTypes[StringTable.ΐш()] = PdfStandardFontType.Helvetica;
                standardFontTypes[StringTable.ΐщ()] = PdfStandardFontType.HelveticaOblique;
                standardFontTypes[StringTable.ΐъ()] = PdfStandardFontType.HelveticaBold;
                standardFontTypes[StringTable.ΐы()] = PdfStandardFontType.HelveticaBoldOblique;
                standardFontTypes[StringTable.ΐь()] = PdfStandardFontType.TimesRoman;
                standardFontTypes[StringTable.ΐэ()] = PdfStandardFontType.TimesItalic;
                standardFontTypes[StringTable.ΐю()] = PdfStandardFontType.TimesBold;
                standardFontTypes[StringTable.ΐя()] = PdfStandardFontType.TimesBoldItalic;
                standardFontTypes[StringTable.ΐё()] = PdfStandardFontType.Symbol;
                standardFontTypes[StringTable.ΐђ()] = PdfStandardFontType.ZapfDingbats;
                standardFontTypes[StringTable.DecodeText0203()] = PdfStandardFontType.ZapfDingbats;
                StandardFontTypes = standardFontTypes;
            }

            PdfStandardFontType standardFontType;
            if (StandardFontTypes.TryGetValue(fontName, out standardFontType))
                return standardFontType;
            return PdfStandardFontType.NotStandard;
        }

        private static Dictionary<string, string> GetSystemTrueTypeFonts()
        {
            Dictionary<string, string> fonts = new Dictionary<string, string>();
            // Any exception while reading the registry is swallowed, so the method returns
            // whatever entries were added before it, possibly none.
            try
            {
                string fontsKeyName;
                // Only the two Windows platform IDs have a key name; every other platform returns
                // an empty table.
                switch (Environment.OSVersion.Platform)
                {
                    case PlatformID.Win32NT:
                        fontsKeyName = StringTable.DecodeText152();
                        break;
                    case PlatformID.Win32Windows:
                        fontsKeyName = StringTable.DecodeText153();
                        break;
                    default:
                        return fonts;
                }

                RegistryKey fontsKey = Registry.LocalMachine.OpenSubKey(fontsKeyName);
                string[] valueNames = fontsKey.GetValueNames();
                // Relative file names are resolved against the parent of
                // Environment.SystemDirectory combined with a directory name from the string
                // table.
                string fontsDirectory = Path.Combine(Path.GetDirectoryName(Environment.SystemDirectory), StringTable.DecodeText155());
                for (int i = 0; i < valueNames.Length; i++)
                {
                    string fontName = valueNames[i];
                    // Registry value names are cut at a marker substring. The index must be above
                    // 0, so a name that starts with the marker or lacks it is skipped. A space
                    // just before the marker is dropped too, e.g. a marker at index 9 preceded by
                    // a space keeps the first 8 characters.
                    int index = fontName.IndexOf(StringTable.DecodeText156());
                    if (index > 0)
                    {
                        if (fontName[index - 1] == ' ')
                            index--;
                        fontName = fontName.Substring(0, index);

                        string fontFileName = (string)fontsKey.GetValue(valueNames[i]);
                        if (!Path.IsPathRooted(fontFileName))
                            fontFileName = Path.Combine(fontsDirectory, fontFileName);

                        // Files whose lower-cased extension equals the string-table value are
                        // excluded; all others are kept.
                        if (Path.GetExtension(fontFileName).ToLowerInvariant() != StringTable.DecodeText157())
                        {
                            // The first file registered under a name wins; later duplicates are
                            // ignored.
                            if (!fonts.ContainsKey(fontName))
                                fonts.Add(fontName, fontFileName);

                            // A name containing the separator string is also registered part by
                            // part, each part pointing at the same file unless that part is
                            // already present; empty parts are dropped by RemoveEmptyEntries.
                            if (fontName.Contains(StringTable.DecodeText158()))
                            {
                                string[] fontNameParts = fontName.Split(new string[] { StringTable.DecodeText158() }, StringSplitOptions.RemoveEmptyEntries);
                                for (int j = 0; j < fontNameParts.Length; j++)
                                {
                                    if (!fonts.ContainsKey(fontNameParts[j]))
                                        fonts.Add(fontNameParts[j], fontFileName);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return fonts;
        }

        private bool IsFontUsingCCF(PdfFont font)
        {
            // Lists the font types that packing will touch; every other FontType returns false, so
            // PackFont and PackAllFonts leave those fonts alone.
            switch (font.FontType)
            {
                case PdfFontType.Type0:
                case PdfFontType.Type1:
                case PdfFontType.MMType1:
                case PdfFontType.Type3:
                case PdfFontType.TrueType:
                    return true;
                default:
                    return false;
            }
        }

        private string GenerateUniqueSubsetTag(List<PdfFont> fonts)
        {
            // Collects the tags already used by names shaped like subset names, then draws random
            // tags until one is unused.
            Dictionary<string, PdfFont> usedTags = new Dictionary<string, PdfFont>();
            if (fonts.Count > 0)
            {
                foreach (PdfFont font in fonts)
                {
                    string fontName = font.FontName;
                    if (fontName.Length > 7 && fontName[6] == '+')
                    {
                        string tag = fontName.Substring(0, 6);
                        if (!usedTags.ContainsKey(tag))
                            usedTags.Add(tag, font);
                    }
                }
            }

            string subsetTag = null;
            do
            {
                // With 26^6 = 308,915,776 possible tags, the loop almost always ends on the first
                // draw.
                subsetTag = GenerateRandomTag();
            }
            while (usedTags.ContainsKey(subsetTag));
            usedTags.Clear();
            return subsetTag;
        }

        private string GenerateRandomTag()
        {
            char[] tag = new char[6];
            for (int i = 0; i < 6; i++)
            {
                lock (random)
                {
                    // 'A' + Next(26) yields 'A' through 'Z', since Next(26) returns 0 to 25.
                    tag[i] = (char)('A' + random.Next(26));
                }
            }
            return new string(tag);
        }

        private Dictionary<PdfFont, bool> GetPageFonts(PdfPage page)
        {
            Dictionary<PdfFont, bool> pageFonts = new Dictionary<PdfFont, bool>();
            // The collector is given the page itself, while GetFontProgramNumbersOfAnnotations
            // passes page.Annotations. The dictionary removes duplicate fonts, and its bool values
            // are never read.
            AnnotationFontCollector fontCollector = new AnnotationFontCollector(page);
            PdfFont[] fonts = fontCollector.GetFonts();
            foreach (PdfFont font in fonts)
            {
                if (!pageFonts.ContainsKey(font))
                    pageFonts.Add(font, true);
            }
            return pageFonts;
        }

        private bool IsFontProgramUsed(PdfFont font, int fontProgramObjectNumber, PdfFont[] fonts)
        {
            foreach (PdfFont otherFont in fonts)
            {
                // Compares the program object numbers of every font except the given one; a match
                // makes the callers skip packing for that font.
                if (otherFont != font)
                {
                    PdfResource fontProgramResource = otherFont.FontProgramResource;
                    if (fontProgramResource != null && fontProgramResource.ObjectNumber == fontProgramObjectNumber)
                        return true;
                }
            }
            return false;
        }

        private List<int> GetFontProgramNumbersOfAnnotations()
        {
            List<int> fontProgramNumbers = new List<int>();
            // Scans the annotations on every page and returns distinct program object numbers;
            // fonts without a program resource add nothing.
            foreach (PdfPage page in document.Pages)
            {
                AnnotationFontCollector fontCollector = new AnnotationFontCollector(page.Annotations);
                PdfFont[] fonts = fontCollector.GetFonts();
                foreach (PdfFont font in fonts)
                {
                    PdfResource fontProgramResource = font.FontProgramResource;
                    if (fontProgramResource != null && !fontProgramNumbers.Contains(fontProgramResource.ObjectNumber))
                        fontProgramNumbers.Add(fontProgramResource.ObjectNumber);
                }
            }
            return fontProgramNumbers;
        }

        private List<int> GetFontProgramNumbersOfInteractiveForm()
        {
            List<int> fontProgramNumbers = new List<int>();
            // Only the form's default resources are checked; a document without an interactive
            // form, or without default fonts, yields an empty list.
            if (document.InteractiveForm != null)
            {
                PdfResources resources = document.InteractiveForm.GetDefaultResources();
                if (resources != null && resources.Fonts != null && resources.Fonts.Count > 0)
                {
                    foreach (PdfFont font in resources.Fonts.Values)
                    {
                        PdfResource fontProgramResource = font.FontProgramResource;
                        if (fontProgramResource != null && !fontProgramNumbers.Contains(fontProgramResource.ObjectNumber))
                            fontProgramNumbers.Add(fontProgramResource.ObjectNumber);
                    }
                }
            }
            return fontProgramNumbers;
        }

        private bool RemoveUnusedFontCharactersForFont(PdfFont font, ulong[] symbolCodes, IActionProgressController progressController)
        {
            // Opens a one-step nested action named with the font's description; the message keys
            // are the ones registered in the static constructor.
            if (progressController != null)
            {
                progressController.Start(ImagingEnvironment.ResourceManager.GetFormattedString(StringTable.ΐр(), font.GetFontDescription()), 1, font);
                progressController.Next(false);
            }

            ToUnicodeCMap toUnicode = font.ToUnicode;
            Exception exception = null;
            bool result = false;
            // The starting size counts the font program plus the ToUnicode stream length when the
            // map is a stream, so the report covers both being trimmed.
            int initialSize = font.FontProgramSize;
            if (toUnicode != null && toUnicode.IsStream())
                initialSize += toUnicode.Length;

            try
            {
                // Only NotSupportedException is caught and kept for the progress message; any
                // other exception propagates after the finally has reported. Without a controller
                // the caught exception is dropped and the method returns false.
                try
                {
                    if (font.RemoveUnusedSymbols(symbolCodes))
                    {
                        // The font's entry in the document font cache is reset, and result becomes
                        // true only on this path.
                        font.Document.GetFontCache().ResetFont(font);
                        result = true;
                    }
                }
                catch (NotSupportedException ex)
                {
                    exception = ex;
                }

                // ToUnicode trimming runs even when glyph removal failed or changed nothing, but
                // only when the map is a stream not shared, by object number, with another
                // document font.
                if (toUnicode != null && toUnicode.IsStream())
                {
                    PdfFont[] fonts = document.GetFonts();
                    // check if ToUnicode map is not shared with another font
                    bool canRemoveCodes = true;
                    if (fonts.Length > 1)
                    {
                        for (int i = 0; i < fonts.Length; i++)
                        {
                            PdfFont otherFont = fonts[i];
                            if (otherFont != font && otherFont.ToUnicode != null &&
                                otherFont.ToUnicode.ObjectNumber == toUnicode.ObjectNumber)
                            {
                                canRemoveCodes = false;
                                break;
                            }
                        }
                    }

                    if (canRemoveCodes)
                        font.ToUnicode.RemoveCodes(symbolCodes);
                }
            }
            finally
            {
                if (progressController != null)
                {
                    // There are three outcomes: a failure message with the exception type and
                    // text, a size message when something changed, or a no-change message.
                    if (exception != null)
                    {
                        progressController.Finish(ImagingEnvironment.ResourceManager.GetFormattedString(StringTable.ΐс(),
                            font.GetFontDescription(),
                            string.Format(StringTable.DecodeText0382(), exception.GetType().Name, exception.Message)));
                    }
                    else
                    {
                        int finalSize = font.FontProgramSize;
                        if (toUnicode != null && toUnicode.IsStream())
                            finalSize += toUnicode.Length;

                        // The size message is used when the font reported a removal or the
                        // combined size moved, e.g. from 52000 to 18000; otherwise the no-change
                        // message is shown.
                        if (result || finalSize != initialSize)
                            progressController.Finish(ImagingEnvironment.ResourceManager.GetFormattedString(StringTable.ΐт(),
                                font.GetFontDescription(), initialSize, finalSize));
                        else
                            progressController.Finish(ImagingEnvironment.ResourceManager.GetFormattedString(StringTable.ΐу(),
                                font.GetFontDescription()));
                    }
                }
            }
            return result;
        }

        private void EmbedFontProgram(PdfFont font, PdfFont[] documentFonts)
        {
            // Fully defined fonts are skipped, and no font-programs controller is used.
            EmbedFontProgramWithOptions(font, documentFonts, false, null);
        }

        private PdfFont CreateTrueTypeFontSubset(FontProgramData fontProgramData, Dictionary<ulong, PathItem> glyphs,
            PdfFont sourceFont, PdfTextSymbol[] symbols, int symbolCodeSize, PdfCompression compression,
            Dictionary<ulong, float[]> symbolVerticalMetrics, ref List<PdfFont> documentFonts)
        {
            // Slot i in glyphIds corresponds to symbols[i]. A null symbol, or a code without a
            // glyph, gets glyph ID -1, and only non-null symbols receive a width entry. For
            // example, [code 65 with glyph 36, null] gives glyphIds [36, -1] and widths {0: width
            // of code 65}.
            List<int> glyphIds = new List<int>();
            Dictionary<int, float> widths = new Dictionary<int, float>();
            Dictionary<int, float[]> verticalMetrics = null;
            if (symbolVerticalMetrics != null)
                verticalMetrics = new Dictionary<int, float[]>();

            for (int i = 0; i < symbols.Length; i++)
            {
                PdfTextSymbol symbol = symbols[i];
                if (symbol == null)
                {
                    glyphIds.Add(-1);
                }
                else
                {
                    ulong symbolCode = symbol.ContentSymbolCode;
                    PathItem glyph;
                    if (glyphs.TryGetValue(symbolCode, out glyph))
                        glyphIds.Add((int)glyph.GetId());
                    else
                        glyphIds.Add(-1);

                    // Widths come from the source font's metrics for the content code, not from
                    // the glyph outline.
                    float width = sourceFont.GetGlyphWidth((uint)symbolCode);
                    widths.Add(i, width);
                    // Vertical metrics exist only for vertical composite fonts; the indexer
                    // expects an entry for each content code, which GetVerticalMetrics supplies
                    // for every code in the code-to-CID map.
                    if (symbolVerticalMetrics != null)
                        verticalMetrics.Add(i, symbolVerticalMetrics[symbolCode]);
                }
            }

            string fontName = GetSubsetFontName(sourceFont, ref documentFonts);
            // No ToUnicode map, glyph-width list or extra flag values are passed; the CID font
            // gets its widths keyed by position instead.
            return CreateCidFontFromProgram(fontProgramData, sourceFont, symbolCodeSize, compression, null,
                glyphIds, null, widths, verticalMetrics, fontName, false, -1, -1);
        }

        private PdfFont CreateCompositeFontSubset(CompositeFontResult fontProgram, Type0Font sourceFont,
            PdfTextSymbol[] symbols, int symbolCodeSize, PdfCompression compression, ref List<PdfFont> documentFonts)
        {
            FontProgram descendantFontProgram = fontProgram.GetFontProgram();
            // Null unless the source font is vertical.
            Dictionary<ulong, float[]> verticalMetrics = GetVerticalMetrics(sourceFont);

            // A TrueType descendant reuses the TrueType builder, and a CFF CID descendant uses the
            // CID CFF builder; both receive the descendant font, which supplies widths and the
            // base name. A plain CFF descendant, or any other program kind, throws
            // NotSupportedException.
            if (descendantFontProgram is FontProgramData)
                return CreateTrueTypeFontSubset((FontProgramData)descendantFontProgram, fontProgram.GetGlyphsByCode(),
                    sourceFont.GetDescendantFont(), symbols, symbolCodeSize, compression, verticalMetrics, ref documentFonts);

            if (descendantFontProgram is CffCidFontProgram)
                return CreateCidCffFontSubset((CffCidFontProgram)descendantFontProgram, fontProgram.GetGlyphsByCode(),
                    (int)fontProgram.GetNotDefGlyph().GetId(),
                    sourceFont.GetDescendantFont(), symbols, symbolCodeSize, compression, verticalMetrics, ref documentFonts);

            if (descendantFontProgram is CffFontData)
                throw new NotSupportedException(StringTable.ΐо());

            throw new NotSupportedException(StringTable.ΐп());
        }

        private PdfFont CreateCffFontSubset(CffFontData fontProgram, Dictionary<ulong, PathItem> glyphs,
            PdfFont sourceFont, PdfTextSymbol[] symbols, int symbolCodeSize, PdfCompression compression, ref List<PdfFont> documentFonts)
        {
            // Codes run from 0 to count - 1, so firstChar is 0 and lastChar is count - 1; for
            // example, 3 symbols give a range of 0 to 2, and widths are indexed by position.
            int symbolCount = symbols.Length;
            int firstChar = 0;
            int lastChar = symbolCount - firstChar - 1;
            float[] widths = new float[symbolCount];
            List<int> glyphIds = new List<int>();
            Dictionary<uint, string> glyphNames = new Dictionary<uint, string>();

            for (int i = 0; i < symbols.Length; i++)
            {
                PdfTextSymbol symbol = symbols[i];
                float width;
                if (symbol == null)
                {
                    glyphIds.Add(-1);
                    width = 0f;
                }
                else
                {
                    ulong symbolCode = symbol.ContentSymbolCode;
                    PathItem glyph;
                    if (glyphs.TryGetValue(symbolCode, out glyph))
                    {
                        // This builder records the content code as the glyph entry and stores that
                        // glyph's name under the code; the width comes from the glyph itself
                        // rather than from the source font's width table.
                        glyphIds.Add((int)symbolCode);
                        glyphNames[(uint)symbolCode] = glyph.GetName();
                        width = glyph.GetWidth();
                    }
                    else
                    {
                        glyphIds.Add(-1);
                        width = 0f;
                    }
                }
                widths[i - firstChar] = width;
            }

            Dictionary<string, bool> accentComponents;
            List<string> accentComponentNames;
            // Accent components are searched among all glyphs of the source program, keyed by the
            // selected glyph names, and both results are handed to CreateSubset along with the
            // glyph list.
            SimpleFontResult.FindAccentComponents(fontProgram.GetGlyphTable().GetGlyphs(), glyphNames,
                out accentComponents, out accentComponentNames);

            int firstSubsetValue, secondSubsetValue, thirdSubsetValue;
            // CreateSubset also returns three values, which are forwarded unchanged to the font
            // factory.
            byte[] fontProgramBytes = fontProgram.CreateSubset(glyphIds, glyphNames, accentComponents, accentComponentNames,
                out firstSubsetValue, out secondSubsetValue, out thirdSubsetValue);

            string fontName = GetSubsetFontName(sourceFont, ref documentFonts);
            return TextFontFactory.CreateFont(sourceFont.Document, fontName, firstChar, lastChar, widths,
                sourceFont.FontObject, fontProgramBytes, compression, firstSubsetValue, secondSubsetValue, thirdSubsetValue);
        }

        private PdfFont CreateSimpleCffCidFontSubset(CffCidFontProgram fontProgram, Dictionary<ulong, PathItem> glyphs,
            PdfFont sourceFont, PdfTextSymbol[] symbols, int symbolCodeSize, PdfCompression compression, ref List<PdfFont> documentFonts)
        {
            List<int> glyphIds = new List<int>();
            Dictionary<uint, string> glyphNames = new Dictionary<uint, string>();
            int symbolCount = symbols.Length;
            int firstChar = 0;
            int lastChar = symbolCount - firstChar - 1;
            float[] widths = new float[symbolCount];

            for (int i = 0; i < symbolCount; i++)
            {
                PdfTextSymbol symbol = symbols[i];
                float width;
                if (symbol == null)
                {
                    glyphIds.Add(-1);
                    width = 0f;
                }
                else
                {
                    ulong symbolCode = symbol.ContentSymbolCode;
                    PathItem glyph;
                    if (glyphs.TryGetValue(symbolCode, out glyph))
                    {
                        // Unlike CreateCffFontSubset, this path records the glyph's own ID.
                        glyphIds.Add((int)glyph.GetId());
                        glyphNames[(uint)symbolCode] = glyph.GetName();
                        width = glyph.GetWidth();
                    }
                    else
                    {
                        glyphIds.Add(-1);
                        width = 0f;
                    }
                }
                widths[i - firstChar] = width;
            }

            Dictionary<string, bool> accentComponents;
            List<string> accentComponentNames;
            SimpleFontResult.FindAccentComponents(fontProgram.GetGlyphTable().GetGlyphs(), glyphNames,
                out accentComponents, out accentComponentNames);

            Dictionary<int, bool> accentComponentGlyphIds = new Dictionary<int, bool>();
            // Accent component names are turned into glyph IDs through a name table built from
            // every glyph; if two glyphs share a name, the last one read wins. The IDs are flagged
            // in accentComponentGlyphIds and also appended to glyphIds after the per-symbol
            // entries, so they sit at positions past lastChar.
            if (accentComponents.Count > 0)
            {
                Dictionary<string, int> glyphIdsByName = new Dictionary<string, int>();
                foreach (PathItem glyph in fontProgram.GetGlyphTable().GetGlyphs())
                    glyphIdsByName[glyph.GetName()] = (int)glyph.GetId();

                foreach (string componentName in accentComponents.Keys)
                    accentComponentGlyphIds[glyphIdsByName[componentName]] = true;

                foreach (string componentName in accentComponentNames)
                {
                    int glyphId = glyphIdsByName[componentName];
                    glyphIds.Add(glyphId);
                }
            }

            byte[] fontProgramBytes = fontProgram.CreateSubset(glyphIds, accentComponentGlyphIds);
            string fontName = GetSubsetFontName(sourceFont, ref documentFonts);
            return TextFontFactory.CreateFont(sourceFont.Document, fontName, firstChar, lastChar, widths,
                sourceFont.FontObject, fontProgramBytes, compression);
        }

        private PdfFont CreateCidCffFontSubset(CffCidFontProgram fontProgram, Dictionary<ulong, PathItem> glyphs, int notDefGlyphId,
            PdfFont sourceFont, PdfTextSymbol[] symbols, int symbolCodeSize, PdfCompression compression,
            Dictionary<ulong, float[]> symbolVerticalMetrics, ref List<PdfFont> documentFonts)
        {
            // Same slot layout as CreateTrueTypeFontSubset, except that a code without a glyph
            // maps to the not-def glyph ID passed in instead of -1; null symbols still get -1.
            List<int> glyphIds = new List<int>();
            Dictionary<int, float> widths = new Dictionary<int, float>();
            Dictionary<int, float[]> verticalMetrics = null;
            if (symbolVerticalMetrics != null)
                verticalMetrics = new Dictionary<int, float[]>();

            for (int i = 0; i < symbols.Length; i++)
            {
                PdfTextSymbol symbol = symbols[i];
                if (symbol == null)
                {
                    glyphIds.Add(-1);
                }
                else
                {
                    ulong symbolCode = symbol.ContentSymbolCode;
                    PathItem glyph;
                    if (glyphs.TryGetValue(symbolCode, out glyph))
                        glyphIds.Add((int)glyph.GetId());
                    else
                        glyphIds.Add(notDefGlyphId);

                    float width = sourceFont.GetGlyphWidth((uint)symbolCode);
                    widths.Add(i, width);
                    if (symbolVerticalMetrics != null)
                        verticalMetrics.Add(i, symbolVerticalMetrics[symbolCode]);
                }
            }

            string fontName = GetSubsetFontName(sourceFont, ref documentFonts);
            byte[] fontProgramBytes = fontProgram.CreateSubset(glyphIds);
            // The glyph count passed on is symbols.Length, which matches glyphIds because one
            // entry is added per symbol.
            return CidFontFactory.CreateFont(sourceFont.Document, sourceFont.FontObject, fontName, fontProgramBytes, compression,
                symbols.Length, symbolCodeSize, widths, verticalMetrics);
        }

        private PdfFont CreateType3FontSubset(Type3FontProgram fontProgram, Type3Font sourceFont, PdfTextSymbol[] symbols)
        {
            // Builds a new Type 3 font in which code i draws the char proc of symbols[i]. Each
            // glyph gets a name generated from a string-table format and index i, and code i maps
            // to that name in the new encoding.
            Dictionary<uint, string> sourceGlyphNames = sourceFont.GetGlyphNames();
            PdfDocument fontDocument = sourceFont.Document;
            Type3Font subsetFont = new Type3Font(fontDocument);
            int symbolCount = symbols.Length;
            int firstChar = 0;
            int lastChar = symbolCount - firstChar - 1;
            float[] widths = new float[symbolCount];
            PdfNamedDictionary<PdfResource> sourceCharProcs = sourceFont.GetCharProcs();
            PdfNamedDictionary<PdfResource> charProcs = subsetFont.GetCharProcs();
            float[] sourceWidths = sourceFont.GetWidths();
            int sourceFirstChar = sourceFont.GetFirstChar();
            Dictionary<uint, string> glyphNames = new Dictionary<uint, string>();

            for (int i = 0; i < symbols.Length; i++)
            {
                PdfTextSymbol symbol = symbols[i];
                string glyphName = string.Format(StringTable.Δ(), i);
                glyphNames[(uint)i] = glyphName;
                float width;
                if (symbol == null)
                {
                    width = 0f;
                }
                else
                {
                    ulong symbolCode = symbol.ContentSymbolCode;
                    string sourceGlyphName = sourceGlyphNames[(uint)symbolCode];
                    PdfResource charProc;
                    // The char proc bytes are copied into a new resource with the same
                    // compression, so the subset does not reference the source's char proc
                    // objects. A glyph name without a char proc still gets its width.
                    if (sourceCharProcs.TryGetValue(sourceGlyphName, out charProc))
                    {
                        byte[] charProcBytes = charProc.GetBytes();
                        charProcs[glyphName] = new PdfResource(fontDocument, charProcBytes, charProc.Compression);
                    }
                    // Source widths are indexed from the source's first char; for example,
                    // FirstChar 32 and code 65 read sourceWidths[33].
                    width = sourceWidths[(int)symbolCode - sourceFirstChar];
                }
                widths[i] = width;
            }

            subsetFont.Encoding = FontEncoding.Create(fontDocument, glyphNames);
            // When the source has a resource dictionary, a copy of it is made in the subset's
            // document.
            if (sourceFont.GetFontResources() != null)
                subsetFont.SetResources(new PdfResources(fontDocument, sourceFont.GetFontResources().GetDictionary().CreateCopy(fontDocument)));
            subsetFont.SetFirstChar(firstChar);
            subsetFont.SetLastChar(lastChar);
            subsetFont.SetWidths(widths);

            PdfDictionary sourceDictionary = sourceFont.GetDictionary();
            PdfDictionary subsetDictionary = subsetFont.GetDictionary();
            // Remaining source dictionary entries are copied over, except the two named keys in
            // the exclusion list.
            sourceDictionary.CopyTo(subsetDictionary, false,
                new string[] { PdfNameConstants.CachedPdfString167, PdfNameConstants.CachedPdfString146 });
            return subsetFont;
        }

        private static Dictionary<ulong, float[]> GetVerticalMetrics(Type0Font font)
        {
            Dictionary<ulong, float[]> result = null;
            // Horizontal fonts return null, which leaves vertical metrics out of the CID builders.
            if (font.IsVertical)
            {
                CidFont descendantFont = font.GetDescendantFont();
                Dictionary<int, float[]> verticalMetrics = descendantFont.GetVerticalMetrics();
                if (verticalMetrics == null)
                    verticalMetrics = new Dictionary<int, float[]>();

                result = new Dictionary<ulong, float[]>();
                Dictionary<uint, ulong> codeToCidMap = font.GetCodeToCidMap();
                // Without a code-to-CID map, an identity map over all 65536 two-byte codes is
                // assumed, so code 300 uses CID 300.
                if (codeToCidMap == null)
                {
                    codeToCidMap = new Dictionary<uint, ulong>(65536);
                    for (uint code = 0; code < 65536; code++)
                        codeToCidMap[code] = code;
                }

                Dictionary<int, float> widths = descendantFont.GetWidths();
                float defaultWidth = descendantFont.GetDefaultWidth();
                float[] defaultVerticalMetrics = descendantFont.GetDefaultVerticalMetrics();
                foreach (KeyValuePair<uint, ulong> pair in codeToCidMap)
                {
                    float[] metrics;
                    // A CID with explicit vertical metrics uses them as they are. Otherwise a
                    // triple is derived as [default[1], width / 2, default[0]], e.g. width 1000
                    // and defaults [880, -1000] give [-1000, 500, 880]. The width falls back to
                    // the default width when the CID is missing from the width table or there is
                    // no table.
                    if (!verticalMetrics.TryGetValue((int)pair.Value, out metrics))
                    {
                        float width;
                        if (widths == null || !widths.TryGetValue((int)pair.Value, out width))
                            width = defaultWidth;

                        metrics = new float[3];
                        metrics[0] = defaultVerticalMetrics[1];
                        metrics[1] = width / 2f;
                        metrics[2] = defaultVerticalMetrics[0];
                    }
                    result[pair.Key] = metrics;
                }
            }
            return result;
        }

        private static void ExtractPdfCharacters(PdfPage page, Dictionary<PdfFont, Dictionary<ulong, bool>> fontSymbols)
        {
            // The walker adds codes to fontSymbols and reports the fonts it found on the page; the
            // page's font resources are then updated with those fonts, and the local collections
            // are cleared afterwards.
            Dictionary<PdfTreeNodeBase, PdfResources> processedResources = new Dictionary<PdfTreeNodeBase, PdfResources>();
            List<PdfFont> collectedFonts;
            PageFontResourceWalker.CollectFontSymbols(page, fontSymbols, processedResources, out collectedFonts);
            UpdatePageFontResources(page, collectedFonts);
            processedResources.Clear();
            collectedFonts.Clear();
        }

        private static void UpdatePageFontResources(PdfPage page, List<PdfFont> fonts)
        {
            PdfResources resources = page.GetResources();
            if (resources != null)
            {
                // Runs only when the page has resources: the loaded flag is reset and the
                // resources are fetched again, and the update goes to that second reference rather
                // than the first.
                page.ResetLoadedFlag(true);
                resources = page.GetResources();
                resources.UpdateFonts(fonts);
            }
        }

        private static ulong[] GetSymbolCodes(PdfTextSymbol[] symbols)
        {
            List<ulong> symbolCodes = new List<ulong>();
            for (int i = 0; i < symbols.Length; i++)
            {
                // Keeps distinct codes in first-seen order.
                ulong symbolCode = symbols[i].ContentSymbolCode;
                if (!symbolCodes.Contains(symbolCode))
                    symbolCodes.Add(symbolCode);
            }
            return symbolCodes.ToArray();
        }

        private void ConvertFontProgramToCff(PdfFont font, FontProgramBase fontProgram, bool scaleCharOutlineToDefaultCoordinateSpace)
        {
            // Converts, compacts and serializes the program, then swaps it into the font object
            // with Zip compression and marks the font's program kind as CFF.
            EmptySegment converter = new EmptySegment();
            CffCidFontProgram cffFontProgram = converter.Convert(font, fontProgram, scaleCharOutlineToDefaultCoordinateSpace);
            cffFontProgram.Compact();

            byte[] fontProgramBytes = null;
            using (MemoryStream stream = new MemoryStream())
            {
                FontStreamWriter writer = new FontStreamWriter(stream);
                TextShowOperator glyphTable = cffFontProgram.GetGlyphTable();
                glyphTable.Write(writer);
                fontProgramBytes = stream.ToArray();
            }

            // An indirect font object is cloned first, so the new program is written to this
            // font's own object rather than to one that other objects may reference.
            if (font.FontObject.IsIndirectObject)
                font.FontObject = font.FontObject.Clone();
            font.FontObject.SetFontProgram(fontProgramBytes, PdfCompression.Zip);
            font.SetFontProgramSubtype(StringTable.ReadSegment_3710_10());
            font.SetFontProgramKind(FontFlagKind.CFF);

            CompositeFont compositeFont = font as CompositeFont;
            // For a composite font that has an encoding and is flagged nonsymbolic, the glyph
            // names are compared with the standard encoding. If any code is missing there or names
            // a different glyph (e.g. code 65 not named A), the font object is flagged symbolic
            // and its nonsymbolic flag is cleared. The encoding is removed in both cases.
            if (compositeFont != null && compositeFont.Encoding != null &&
                (font.FontObject.Flags & FontFlags.Nonsymbolic) != 0)
            {
                // check whether glyph names correspond to the standard encoding
                Dictionary<uint, string> glyphNames = fontProgram.GetGlyphNames();
                bool isStandardEncoding = true;
                string standardGlyphName;
                foreach (uint code in glyphNames.Keys)
                {
                    if (!GlyphCodeTables.GetStandardEncoding().TryGetValue(code, out standardGlyphName))
                    {
                        isStandardEncoding = false;
                        break;
                    }
                    if (glyphNames[code] != standardGlyphName)
                    {
                        isStandardEncoding = false;
                        break;
                    }
                }

                if (!isStandardEncoding)
                {
                    FontObject fontObject = font.FontObject;
                    fontObject.Flags = fontObject.Flags | FontFlags.Symbolic;
                    if ((font.FontObject.Flags & FontFlags.Nonsymbolic) != 0)
                    {
                        FontObject symbolicFontObject = font.FontObject;
                        symbolicFontObject.Flags = symbolicFontObject.Flags & ~FontFlags.Nonsymbolic;
                    }
                }
                compositeFont.Encoding = null;
            }
        }

        #endregion

        #endregion
    }
}
