/*
 * Builds every trigger held by PdfTriggers once, in the static constructor, before the class is
 * first used. Most triggers pair a name from StringTable with a predicate built from
 * ProcessingHelper pieces (And, Or and Not conditions, value comparers, nested property getters,
 * set-membership checks), an extra flag and a TriggerSeverity. The triggers are grouped by the PDF
 * element they inspect: document structure, basic objects, pages, annotations, actions, the
 * catalog, XMP metadata, fonts, forms, images, content streams, color spaces, graphics state,
 * embedded files, signatures and JPEG 2000 data. The document-wide color space and tree node
 * triggers run their own processing trees, which preprocess the document and then collect nodes
 * for nested triggers. Order matters in places: the operator-name array is built before the
 * unknown-operator trigger, and the JPEG 2000 width and height triggers come before the combined
 * size trigger.
 */
using System.Collections.Generic;

using App.Text;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.ColorManagement;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Pdf.Tree.ColorSpaces;
using Vintasoft.Imaging.Pdf.Tree.DigitalSignatures;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Processing.Analyzers;

namespace Vintasoft.Imaging.Pdf.Processing.Analyzers
{
    /// <summary>
    /// Provides access to different PDF triggers.
    /// </summary>
    public static partial class PdfTriggers
    {

        #region Constructors

        /// <summary>
        /// Initializes the <see cref="PdfTriggers"/> class.
        /// </summary>
        static PdfTriggers()
        {
            // Holds the content stream operator names that unknownOperatorTrigger passes to
            // CreateValueInSetAnalyzer as its set of known names. It must be assigned first: that
            // trigger receives this reference while the constructor runs, so moving the assignment
            // below it would hand the analyzer null. Some entries, such as the one compared by
            // commandOperandNameTrigger, are also used as single operator names elsewhere in the
            // constructor.
            contentStreamOperatorNames = new string[] {
                StringTable.DecodeText5001(),
                StringTable.DecodeText5002(),
                StringTable.DecodeText194(),
                StringTable.DecodeText193(),
                StringTable.DecodeText168(),
                StringTable.DecodeText175(),
                StringTable.DecodeText169(),
                StringTable.DecodeText171(),
                StringTable.DecodeText173(),
                StringTable.DecodeText4354(),
                StringTable.DecodeText178(),
                StringTable.DecodeText180(),
                StringTable.DecodeText181(),
                StringTable.DecodeText5003(),
                StringTable.DecodeText207(),
                StringTable.DecodeText208(),
                StringTable.DecodeText188(),
                StringTable.DecodeText209(),
                StringTable.DecodeText177(),
                StringTable.DecodeText170(),
                StringTable.DecodeText172(),
                StringTable.DecodeText174(),
                StringTable.DecodeText5004(),
                StringTable.DecodeText5005(),
                StringTable.DecodeText192(),
                StringTable.DecodeText5006(),
                StringTable.DecodeText5007(),
                StringTable.DecodeText179(),
                StringTable.DecodeText5008(),
                StringTable.DecodeText5009(),
                StringTable.DecodeText176(),
                StringTable.DecodeText5010(),
                StringTable.DecodeText5011(),
                StringTable.DecodeText5012(),
                StringTable.DecodeText5013(),
                StringTable.DecodeText5014(),
                StringTable.DecodeText5015(),
                StringTable.DecodeText5016(),
                StringTable.DecodeText210(),
                StringTable.DecodeText5017(),
                StringTable.DecodeText5018(),
                StringTable.DecodeText5019(),
                StringTable.DecodeText191(),
                StringTable.DecodeText182(),
                StringTable.DecodeText183(),
                StringTable.DecodeText190(),
                StringTable.DecodeText5020(),
                StringTable.DecodeText5021(),
                StringTable.DecodeText184(),
                StringTable.DecodeText185(),
                StringTable.DecodeText1863(),
                StringTable.DecodeText187(),
                StringTable.DecodeText195(),
                StringTable.DecodeText167(),
                StringTable.DecodeText198(),
                StringTable.DecodeText204(),
                StringTable.DecodeText203(),
                StringTable.DecodeText197(),
                StringTable.DecodeText206(),
                StringTable.DecodeText205(),
                StringTable.DecodeText211(),
                StringTable.DecodeText196(),
                StringTable.DecodeText202(),
                StringTable.DecodeText200(),
                StringTable.DecodeText199(),
                StringTable.DecodeText201(),
                StringTable.DecodeText5022(),
                StringTable.DecodeText5023(),
                StringTable.DecodeText5024(),
                StringTable.DecodeText189(),
                StringTable.DecodeText5025(),
                StringTable.DecodeText5026(),
                StringTable.DecodeText212()
            };

            // document level triggers
            string colorSpacesTriggerName = StringTable.DecodeText1994();
            // Has two processing trees. The first holds only the document preprocessing command
            // from PdfAnalyzers. The second runs a collector that gathers PdfColorSpace objects
            // from the document tree. It passes the gathered sequence to a nested trigger whose
            // ColorSpaceCollectionAnalyzer judges the whole collection at once, not one color
            // space at a time.
            IProcessingCommand<PdfDocument>[] colorSpaceCommands = new IProcessingCommand<PdfDocument>[] {
                new PdfDocumentProcessingTree(
                    StringTable.DecodeText2004(),
                    new IProcessingCommandInfo[] { PdfAnalyzers.CreateDocumentPreprocessingCommand() }),
                new PdfDocumentProcessingTree(
                    StringTable.DecodeText2014(),
                    new IProcessingCommandInfo[] {
                        ProcessingHelper.CreateCollectorResultsAnalyzer<PdfDocument, PdfTreeNodeBase, PdfColorSpace>(
                            PdfAnalyzers.CreateColorSpaceCollector(),
                            new IProcessingCommand<IEnumerable<PdfColorSpace>>[] {
                                ProcessingHelper.CreateTrigger<IEnumerable<PdfColorSpace>>(
                                    new ColorSpaceCollectionAnalyzer(), true, TriggerSeverity.Critical) }) })
            };
            // This condition does not read a document property directly. It is an activation
            // predicate over colorSpaceCommands at Critical severity, so its result comes from the
            // nested color space trigger inside those trees. The trigger name was stored in a
            // local variable first, so the name string is read once and then passed here.
            documentColorSpacesTrigger = ProcessingHelper.CreateTrigger<PdfDocument>(
                colorSpacesTriggerName,
                ProcessingHelper.CreateTriggerActivationPredicate<PdfDocument>(TriggerSeverity.Critical, colorSpaceCommands),
                true, TriggerSeverity.Critical);

            // Works on PdfOptionalContentProperties rather than on the whole document, so it only
            // applies where a processing step hands it that node type. It passes false as the flag
            // argument, unlike most triggers here.
            optionalContentPropertiesTrigger = ProcessingHelper.CreateTrigger<PdfOptionalContentProperties>(
                StringTable.DecodeText2024(), new OptionalContentPropertiesAnalyzer(), false, TriggerSeverity.Critical);
            // DocumentAnalyzer is created again inside linearizationTrigger. That second use
            // builds a separate instance, so the two triggers share no analyzer state.
            documentStructureTrigger = ProcessingHelper.CreateTrigger<PdfDocument>(
                StringTable.DecodeText2034(), new DocumentAnalyzer(), false, TriggerSeverity.Critical);
            // Uses the CreateTrigger overload that takes no name string. It is one of the two
            // directly built triggers in this constructor with TriggerSeverity.Major rather than
            // Critical.
            documentStructureWarningTrigger = ProcessingHelper.CreateTrigger<PdfDocument>(
                new DocumentAnalyzerB(), true, TriggerSeverity.Major);
            // Checks the catalog for an entry whose key is read from StringTable. The trigger
            // after it does the same with a cached PdfNameConstants key, so the two differ only in
            // how the key is supplied.
            catalogEntryTrigger = ProcessingHelper.CreateTrigger<PdfDocumentCatalog>(
                StringTable.DecodeText2044(), new HasEntryAnalyzer<PdfDocumentCatalog>(StringTable.DecodeText2054()), true, TriggerSeverity.Critical);
            // Uses the same cached key, CachedPdfString287, as pageEntryTrigger. The same entry is
            // therefore checked on both the catalog and each page.
            catalogKeyTrigger = ProcessingHelper.CreateTrigger<PdfDocumentCatalog>(
                StringTable.DecodeText2064(), new HasEntryAnalyzer<PdfDocumentCatalog>(PdfNameConstants.CachedPdfString287), true, TriggerSeverity.Critical);
            // Hands the whole catalog check to CatalogEntryAnalyzer instead of testing for one key
            // with HasEntryAnalyzer.
            catalogTrigger = ProcessingHelper.CreateTrigger<PdfDocumentCatalog>(
                StringTable.DecodeText2074(), new CatalogEntryAnalyzer(), true, TriggerSeverity.Critical);
            // Uses DocumentHeaderAnalyzer with its parameterless constructor. The next trigger
            // passes it the value 7.
            documentHeaderTrigger = ProcessingHelper.CreateTrigger<PdfDocument>(
                StringTable.DecodeText2084(), new DocumentHeaderAnalyzer(), false, TriggerSeverity.Critical);
            // Shares the analyzer type with documentHeaderTrigger but is built with the argument
            // 7. The two triggers report separately even when they inspect the same header.
            documentHeaderVersionTrigger = ProcessingHelper.CreateTrigger<PdfDocument>(
                StringTable.DecodeText2094(), new DocumentHeaderAnalyzer(7), false, TriggerSeverity.Critical);
            // Applies DocumentTrailerAnalyzer to the whole document with the flag set to false.
            documentTrailerTrigger = ProcessingHelper.CreateTrigger<PdfDocument>(
                StringTable.DecodeText2104(), new DocumentTrailerAnalyzer(), false, TriggerSeverity.Critical);
            // Gives DocumentKeywordAnalyzer a StringTable entry that is also in
            // contentStreamOperatorNames. The same entry serves here as a document keyword and
            // there as an operator name.
            documentKeywordTrigger = ProcessingHelper.CreateTrigger<PdfDocument>(
                StringTable.DecodeText2114(), new DocumentKeywordAnalyzer(StringTable.DecodeText176()), false, TriggerSeverity.Critical);
            // Delegates the encryption test on the whole document to DocumentEncryptionAnalyzer.
            documentEncryptionTrigger = ProcessingHelper.CreateTrigger<PdfDocument>(
                StringTable.DecodeText2124(), new DocumentEncryptionAnalyzer(), true, TriggerSeverity.Critical);
            // Uses the same analyzer type as documentKeywordTrigger with a different keyword.
            // Unlike that trigger, it passes true as the flag.
            documentSecondKeywordTrigger = ProcessingHelper.CreateTrigger<PdfDocument>(
                StringTable.DecodeText2134(), new DocumentKeywordAnalyzer(StringTable.DecodeText2144()), true, TriggerSeverity.Critical);
            // Delegates a structural check to DocumentStructureAnalyzer, a separate class from the
            // DocumentAnalyzer used by documentStructureTrigger.
            documentStructureErrorTrigger = ProcessingHelper.CreateTrigger<PdfDocument>(
                StringTable.DecodeText2154(), new DocumentStructureAnalyzer(), true, TriggerSeverity.Critical);
            // Starts a run of three cross-reference triggers, each with its own analyzer class,
            // all taking the whole PdfDocument as input.
            crossReferenceTrigger = ProcessingHelper.CreateTrigger<PdfDocument>(
                StringTable.DecodeText2164(), new CrossReferenceAnalyzer(), true, TriggerSeverity.Critical);
            // Checks cross-reference streams, separately from the classic cross-reference check
            // just above.
            crossReferenceStreamTrigger = ProcessingHelper.CreateTrigger<PdfDocument>(
                StringTable.DecodeText2174(), new CrossReferenceStreamAnalyzer(), true, TriggerSeverity.Critical);
            // Checks cross-reference subsections with CrossReferenceSubsectionAnalyzer. The flag
            // is true, as in the two cross-reference triggers before it.
            crossReferenceSubsectionTrigger = ProcessingHelper.CreateTrigger<PdfDocument>(
                StringTable.DecodeText2184(), new CrossReferenceSubsectionAnalyzer(), true, TriggerSeverity.Critical);
            // Starts two trailer checks that pass false as the flag. TrailerIdAnalyzer is the
            // first of them.
            trailerIdTrigger = ProcessingHelper.CreateTrigger<PdfDocument>(
                StringTable.DecodeText2194(), new TrailerIdAnalyzer(), false, TriggerSeverity.Critical);
            // Pairs with trailerIdTrigger, this time using TrailerEncryptAnalyzer on the trailer.
            trailerEncryptTrigger = ProcessingHelper.CreateTrigger<PdfDocument>(
                StringTable.DecodeText2204(), new TrailerEncryptAnalyzer(), false, TriggerSeverity.Critical);

            // Holds only when all four parts of the And condition hold. The first two are the
            // document check and the linearization dictionary check, and the last is the hint
            // check. The third compares the actual file length with the length given in the
            // linearization data. For example, a file of 10000 bytes that states 10000 passes the
            // comparison, while a stated 9990 makes the whole condition false.
            linearizationTrigger = ProcessingHelper.CreateTrigger<PdfDocument>(
                StringTable.DecodeText2214(),
                ProcessingHelper.CreateAndCondition<PdfDocument>(new PredicateAnalyzer<PdfDocument>[] {
                    new DocumentAnalyzer(),
                    new LinearizationDictionaryAnalyzer(),
                    ProcessingHelper.CreateValueComparer<PdfDocument, long>(
                        new FileLengthGetter(), ComparisonOperator.Equal, new LinearizedFileLengthGetter()),
                    new LinearizationHintAnalyzer() }),
                true, TriggerSeverity.Critical);
            // Compares the indirect object count with 8388607, which is 2^23 − 1, using strict
            // Greater. A document with 8388608 objects meets the condition; one with exactly
            // 8388607 does not.
            indirectObjectCountTrigger = ProcessingHelper.CreateTrigger<PdfDocument>(
                StringTable.DecodeText2224(),
                ProcessingHelper.CreateValueComparer<PdfDocument, int>(new IndirectObjectCountGetter(), ComparisonOperator.Greater, 8388607),
                true, TriggerSeverity.Critical);

            // basic object triggers
            hexStringTrigger = ProcessingHelper.CreateTrigger<PdfString>(
                StringTable.DecodeText2234(), new PdfStringHexAnalyzer(), false, TriggerSeverity.Critical);
            // StreamFilterAnalyzer takes a PdfCompression value, here Lzw. jpeg2000StreamTrigger
            // reuses the same analyzer with Jpeg2000, while streamFilterNameTrigger matches a
            // filter by a name string instead.
            lzwStreamTrigger = ProcessingHelper.CreateTrigger<PdfStream>(
                StringTable.DecodeText2244(), new StreamFilterAnalyzer(PdfCompression.Lzw), true, TriggerSeverity.Critical);
            // Matches the stream filter by a literal name string rather than a PdfCompression
            // value. This covers a filter that the Lzw and Jpeg2000 checks do not name.
            streamFilterNameTrigger = ProcessingHelper.CreateTrigger<PdfStream>(
                StringTable.DecodeText2254(), new StreamFilterNameAnalyzer(StringTable.DecodeText2264()), true, TriggerSeverity.Critical);
            // Uses the same analyzer class as lzwStreamTrigger with PdfCompression.Jpeg2000.
            // jpeg2000ImageTrigger also tests this compression, through CompressionAnalyzer on
            // image resources.
            jpeg2000StreamTrigger = ProcessingHelper.CreateTrigger<PdfStream>(
                StringTable.DecodeText2274(), new StreamFilterAnalyzer(PdfCompression.Jpeg2000), true, TriggerSeverity.Critical);
            // Delegates the check on a stream's length to StreamLengthAnalyzer.
            streamLengthTrigger = ProcessingHelper.CreateTrigger<PdfStream>(
                StringTable.DecodeText2284(), new StreamLengthAnalyzer(), true, TriggerSeverity.Critical);
            // Holds when the name's length, from NameLengthGetter, is strictly above 127. A
            // 128-character name meets it and a 127-character name does not.
            nameLengthTrigger = ProcessingHelper.CreateTrigger<PdfName>(
                StringTable.DecodeText2294(),
                ProcessingHelper.CreateValueComparer<PdfName, int>(new NameLengthGetter(), ComparisonOperator.Greater, 127),
                true, TriggerSeverity.Critical);
            // NameCharacterAnalyzer is given a character string from StringTable to test names
            // against. The flag is false here.
            nameCharacterTrigger = ProcessingHelper.CreateTrigger<PdfName>(
                StringTable.DecodeText2304(), new NameCharacterAnalyzer(StringTable.DecodeText2314()), false, TriggerSeverity.Critical);
            // This and stringShortLengthTrigger each build their own StringLengthGetter with a
            // strict Greater test, at 65535 (2^16 − 1) and 32767 (2^15 − 1). A 40000-character
            // string meets only the lower threshold, and a 70000-character string meets both.
            stringLengthTrigger = ProcessingHelper.CreateTrigger<PdfString>(
                StringTable.DecodeText2324(),
                ProcessingHelper.CreateValueComparer<PdfString, int>(new StringLengthGetter(), ComparisonOperator.Greater, 65535),
                true, TriggerSeverity.Critical);
            // The lower of the two string length limits. Any string that meets stringLengthTrigger
            // also meets this one, because 65535 is greater than 32767.
            stringShortLengthTrigger = ProcessingHelper.CreateTrigger<PdfString>(
                StringTable.DecodeText2334(),
                ProcessingHelper.CreateValueComparer<PdfString, int>(new StringLengthGetter(), ComparisonOperator.Greater, 32767),
                true, TriggerSeverity.Critical);
            // IntegerValueGetter yields a long, so a value above int.MaxValue (2147483647) can be
            // compared without overflow. For example, 2147483648 meets the condition and
            // 2147483647 does not.
            integerTooLargeTrigger = ProcessingHelper.CreateTrigger<PdfIntegerNumber>(
                StringTable.DecodeText2344(),
                ProcessingHelper.CreateValueComparer<PdfIntegerNumber, long>(new IntegerValueGetter(), ComparisonOperator.Greater, 2147483647L),
                true, TriggerSeverity.Critical);
            // Mirrors integerTooLargeTrigger using strict Less with int.MinValue (−2147483648).
            // Because the value is read as long, −2147483649 can be represented and meets the
            // condition.
            integerTooSmallTrigger = ProcessingHelper.CreateTrigger<PdfIntegerNumber>(
                StringTable.DecodeText2354(),
                ProcessingHelper.CreateValueComparer<PdfIntegerNumber, long>(new IntegerValueGetter(), ComparisonOperator.Less, -2147483648L),
                true, TriggerSeverity.Critical);
            // Compares a real number with 32767 using strict Greater, so 32767.0 itself does not
            // meet the condition but 32767.5 does.
            realTooLargeTrigger = ProcessingHelper.CreateTrigger<PdfRealNumber>(
                StringTable.DecodeText2364(),
                ProcessingHelper.CreateValueComparer<PdfRealNumber, double>(new RealValueGetter(), ComparisonOperator.Greater, 32767d),
                true, TriggerSeverity.Critical);
            // The negative counterpart of realTooLargeTrigger. Values strictly below −32767 meet
            // the condition; −32767.0 does not.
            realTooSmallTrigger = ProcessingHelper.CreateTrigger<PdfRealNumber>(
                StringTable.DecodeText2374(),
                ProcessingHelper.CreateValueComparer<PdfRealNumber, double>(new RealValueGetter(), ComparisonOperator.Less, -32767d),
                true, TriggerSeverity.Critical);
            // Reads the real as a double, so values beyond the single-precision range can still be
            // compared. The limit 3.403e+38 sits just above float.MaxValue (about 3.4028235e+38).
            realAboveFloatRangeTrigger = ProcessingHelper.CreateTrigger<PdfRealNumber>(
                StringTable.DecodeText2384(),
                ProcessingHelper.CreateValueComparer<PdfRealNumber, double>(new RealValueGetter(), ComparisonOperator.Greater, 3.403e+38),
                true, TriggerSeverity.Critical);
            // Negative counterpart of realAboveFloatRangeTrigger. It uses strict Less with
            // −3.403e+38 on the double value.
            realBelowFloatRangeTrigger = ProcessingHelper.CreateTrigger<PdfRealNumber>(
                StringTable.DecodeText2394(),
                ProcessingHelper.CreateValueComparer<PdfRealNumber, double>(new RealValueGetter(), ComparisonOperator.Less, -3.403e+38),
                true, TriggerSeverity.Critical);
            // The And condition makes an open interval: the value must be strictly above 0 and
            // strictly below 1.52587890625e-05, which is 2^-16 or 1/65536. For example, 0.00001
            // meets it, while 0 fails the first test and 0.0001 fails the second.
            positiveRealTooCloseToZeroTrigger = ProcessingHelper.CreateTrigger<PdfRealNumber>(
                StringTable.DecodeText2404(),
                ProcessingHelper.CreateAndCondition<PdfRealNumber>(new PredicateAnalyzer<PdfRealNumber>[] {
                    ProcessingHelper.CreateValueComparer<PdfRealNumber, double>(new RealValueGetter(), ComparisonOperator.Greater, 0d),
                    ProcessingHelper.CreateValueComparer<PdfRealNumber, double>(new RealValueGetter(), ComparisonOperator.Less, 1.52587890625e-05) }),
                true, TriggerSeverity.Critical);
            // Mirror of the positive interval: strictly below 0 and strictly above −2^-16. Zero is
            // excluded by both interval triggers, so an exact 0 never meets either one.
            negativeRealTooCloseToZeroTrigger = ProcessingHelper.CreateTrigger<PdfRealNumber>(
                StringTable.DecodeText2414(),
                ProcessingHelper.CreateAndCondition<PdfRealNumber>(new PredicateAnalyzer<PdfRealNumber>[] {
                    ProcessingHelper.CreateValueComparer<PdfRealNumber, double>(new RealValueGetter(), ComparisonOperator.Less, 0d),
                    ProcessingHelper.CreateValueComparer<PdfRealNumber, double>(new RealValueGetter(), ComparisonOperator.Greater, -1.52587890625e-05) }),
                true, TriggerSeverity.Critical);
            // The interval (0, 1.175e-38) lies inside the interval checked by
            // positiveRealTooCloseToZeroTrigger, since 1.175e-38 is far below 2^-16. Any value
            // that meets this condition meets that one as well. The bound is close to the smallest
            // normal single-precision value.
            positiveRealBelowFloatPrecisionTrigger = ProcessingHelper.CreateTrigger<PdfRealNumber>(
                StringTable.DecodeText2424(),
                ProcessingHelper.CreateAndCondition<PdfRealNumber>(new PredicateAnalyzer<PdfRealNumber>[] {
                    ProcessingHelper.CreateValueComparer<PdfRealNumber, double>(new RealValueGetter(), ComparisonOperator.Greater, 0d),
                    ProcessingHelper.CreateValueComparer<PdfRealNumber, double>(new RealValueGetter(), ComparisonOperator.Less, 1.175e-38) }),
                true, TriggerSeverity.Critical);
            // Negative counterpart of positiveRealBelowFloatPrecisionTrigger. Any value meeting it
            // also meets negativeRealTooCloseToZeroTrigger.
            negativeRealBelowFloatPrecisionTrigger = ProcessingHelper.CreateTrigger<PdfRealNumber>(
                StringTable.DecodeText2434(),
                ProcessingHelper.CreateAndCondition<PdfRealNumber>(new PredicateAnalyzer<PdfRealNumber>[] {
                    ProcessingHelper.CreateValueComparer<PdfRealNumber, double>(new RealValueGetter(), ComparisonOperator.Less, 0d),
                    ProcessingHelper.CreateValueComparer<PdfRealNumber, double>(new RealValueGetter(), ComparisonOperator.Greater, -1.175e-38) }),
                true, TriggerSeverity.Critical);
            // Holds when an array has more than 8191 (2^13 − 1) elements. An array of 8192
            // elements meets it.
            arrayLengthTrigger = ProcessingHelper.CreateTrigger<PdfArray>(
                StringTable.DecodeText2444(),
                ProcessingHelper.CreateValueComparer<PdfArray, int>(new ArrayLengthGetter(), ComparisonOperator.Greater, 8191),
                true, TriggerSeverity.Critical);
            // Holds when a dictionary has more than 4095 (2^12 − 1) entries. The count comes from
            // DictionaryEntryCountGetter.
            dictionaryEntryCountTrigger = ProcessingHelper.CreateTrigger<PdfDictionary>(
                StringTable.DecodeText2454(),
                ProcessingHelper.CreateValueComparer<PdfDictionary, int>(new DictionaryEntryCountGetter(), ComparisonOperator.Greater, 4095),
                true, TriggerSeverity.Critical);
            // Starts the indirect object checks. This one delegates the object number test to
            // ObjectNumberAnalyzer.
            objectNumberTrigger = ProcessingHelper.CreateTrigger<PdfIndirectObject>(
                StringTable.DecodeText2464(), new ObjectNumberAnalyzer(), true, TriggerSeverity.Critical);
            // Checks the object keyword through ObjectKeywordAnalyzer.
            // IndirectObjectKeywordAnalyzer is a separate class, used by the two keyword spacing
            // triggers below.
            objectKeywordTrigger = ProcessingHelper.CreateTrigger<PdfIndirectObject>(
                StringTable.DecodeText2474(), new ObjectKeywordAnalyzer(), true, TriggerSeverity.Critical);
            // ObjectSpacingAnalyzer takes no arguments, and this trigger passes false as the flag.
            objectSpacingTrigger = ProcessingHelper.CreateTrigger<PdfIndirectObject>(
                StringTable.DecodeText2484(), new ObjectSpacingAnalyzer(), false, TriggerSeverity.Critical);
            // IndirectObjectKeywordAnalyzer is given a cached keyword and true. objectEolTrigger2
            // uses the same cached string with a different analyzer class.
            objectKeywordSpacingTrigger1 = ProcessingHelper.CreateTrigger<PdfIndirectObject>(
                StringTable.DecodeText2494(), new IndirectObjectKeywordAnalyzer(PdfNameConstants.CachedPdfString353, true), true, TriggerSeverity.Critical);
            // Same analyzer class and flag as objectKeywordSpacingTrigger1, applied to a different
            // cached keyword.
            objectKeywordSpacingTrigger2 = ProcessingHelper.CreateTrigger<PdfIndirectObject>(
                StringTable.DecodeText2504(), new IndirectObjectKeywordAnalyzer(PdfNameConstants.CachedPdfString241, true), true, TriggerSeverity.Critical);
            // Works on PdfStream rather than PdfIndirectObject, and delegates the stream keyword
            // check to StreamKeywordAnalyzer.
            streamKeywordTrigger = ProcessingHelper.CreateTrigger<PdfStream>(
                StringTable.DecodeText2514(), new StreamKeywordAnalyzer(), true, TriggerSeverity.Critical);
            // IndirectObjectEolAnalyzer is given one cached keyword with false. objectEolTrigger2
            // uses another keyword with true, so the two triggers test the analyzer's two
            // settings.
            objectEolTrigger1 = ProcessingHelper.CreateTrigger<PdfIndirectObject>(
                StringTable.DecodeText2524(), new IndirectObjectEolAnalyzer(PdfNameConstants.CachedPdfString352, false), true, TriggerSeverity.Critical);
            // Uses CachedPdfString353, the keyword also given to objectKeywordSpacingTrigger1.
            // Here it is combined with the end-of-line analyzer and true.
            objectEolTrigger2 = ProcessingHelper.CreateTrigger<PdfIndirectObject>(
                StringTable.DecodeText2534(), new IndirectObjectEolAnalyzer(PdfNameConstants.CachedPdfString353, true), true, TriggerSeverity.Critical);
            // An Or of three StreamHasEntryAnalyzer checks, so a stream with any one of the three
            // keys meets the condition. A stream without all three does not.
            streamExternalFileTrigger = ProcessingHelper.CreateTrigger<PdfStream>(
                StringTable.DecodeText2544(),
                ProcessingHelper.CreateOrCondition<PdfStream>(new PredicateAnalyzer<PdfStream>[] {
                    new StreamHasEntryAnalyzer(StringTable.DecodeText5005()),
                    new StreamHasEntryAnalyzer(StringTable.DecodeText2554()),
                    new StreamHasEntryAnalyzer(StringTable.DecodeText2564()) }),
                true, TriggerSeverity.Critical);

            // page triggers
            pageGroupTrigger = ProcessingHelper.CreateTrigger<PdfPage>(
                StringTable.DecodeText2574(),
                ProcessingHelper.CreateAndCondition<PdfPage>(new PredicateAnalyzer<PdfPage>[] {
                    new HasEntryAnalyzer<PdfPage>(PdfNameConstants.CachedPdfString282),
                    ProcessingHelper.CreateValueComparer<PdfPage, string>(
                        ProcessingHelper.CreateNestedPropertyGetter<PdfPage, PdfDictionary, string>(
                            new DictionaryEntryGetter<PdfPage>(PdfNameConstants.CachedPdfString282),
                            new DictionaryNameGetter(StringTable.DecodeText5021())),
                        ComparisonOperator.Equal, StringTable.DecodeText221()) }),
                true, TriggerSeverity.Critical);
            // Tests pages for the same cached key that catalogKeyTrigger tests on the catalog.
            pageEntryTrigger = ProcessingHelper.CreateTrigger<PdfPage>(
                StringTable.DecodeText2584(), new HasEntryAnalyzer<PdfPage>(PdfNameConstants.CachedPdfString287), true, TriggerSeverity.Critical);
            // The size value comes from PdfAnalyzers.CreatePageSizeComparer and is compared with
            // 14400 using strict Greater. A size of 14400 does not meet the condition, and 14401
            // does.
            pageTooLargeTrigger = ProcessingHelper.CreateTrigger<PdfPage>(
                StringTable.DecodeText2594(), PdfAnalyzers.CreatePageSizeComparer(ComparisonOperator.Greater, 14400f), true, TriggerSeverity.Critical);
            // Uses the same comparer factory with strict Less and 3. A size of 2.5 meets the
            // condition and 3 does not.
            pageTooSmallTrigger = ProcessingHelper.CreateTrigger<PdfPage>(
                StringTable.DecodeText2604(), PdfAnalyzers.CreatePageSizeComparer(ComparisonOperator.Less, 3f), true, TriggerSeverity.Critical);
            // Checks pages for a key given as a StringTable entry rather than a cached
            // PdfNameConstants string.
            pageKeyTrigger = ProcessingHelper.CreateTrigger<PdfPage>(
                StringTable.DecodeText2614(), new HasEntryAnalyzer<PdfPage>(StringTable.DecodeText1933()), true, TriggerSeverity.Critical);

            // annotation triggers
            annotationAppearanceTrigger = ProcessingHelper.CreateTrigger<PdfAnnotation>(
                StringTable.DecodeText2624(),
                ProcessingHelper.CreateAndCondition<PdfAnnotation>(new PredicateAnalyzer<PdfAnnotation>[] {
                    ProcessingHelper.CreateNotCondition<PdfAnnotation>(
                        ProcessingHelper.CreateAndCondition<PdfAnnotation>(new PredicateAnalyzer<PdfAnnotation>[] {
                            new HasEntryAnalyzer<PdfAnnotation>(PdfNameConstants.CachedPdfString216),
                            ProcessingHelper.CreateValuePredicateAnalyzer<PdfAnnotation, PdfAnnotationAppearances>(
                                new AnnotationAppearancesGetter(),
                                ProcessingHelper.CreateOrCondition<PdfAnnotationAppearances>(new PredicateAnalyzer<PdfAnnotationAppearances>[] {
                                    new HasEntryAnalyzer<PdfAnnotationAppearances>(PdfNameConstants.CachedPdfString229),
                                    new HasEntryAnalyzer<PdfAnnotationAppearances>(PdfNameConstants.CachedPdfString231),
                                    new HasEntryAnalyzer<PdfAnnotationAppearances>(PdfNameConstants.CachedPdfString230) })) })),
                    ProcessingHelper.CreateNotCondition<PdfAnnotation>(
                        ProcessingHelper.CreateOrCondition<PdfAnnotation>(new PredicateAnalyzer<PdfAnnotation>[] {
                            ProcessingHelper.CreateAndCondition<PdfAnnotation>(new PredicateAnalyzer<PdfAnnotation>[] {
                                ProcessingHelper.CreateValueComparer<PdfAnnotation, float>(
                                    new RectangleWidthGetter<PdfAnnotation>(StringTable.DecodeText2634()), ComparisonOperator.Equal, 0f),
                                ProcessingHelper.CreateValueComparer<PdfAnnotation, float>(
                                    new RectangleHeightGetter<PdfAnnotation>(StringTable.DecodeText2634()), ComparisonOperator.Equal, 0f) }),
                            ProcessingHelper.CreateValueComparer<PdfAnnotation, PdfAnnotationType>(
                                new AnnotationTypeGetter(), ComparisonOperator.Equal, PdfAnnotationType.Popup),
                            ProcessingHelper.CreateValueComparer<PdfAnnotation, PdfAnnotationType>(
                                new AnnotationTypeGetter(), ComparisonOperator.Equal, PdfAnnotationType.Link) })) }),
                true, TriggerSeverity.Critical);
            // Holds when the annotation type is one of the 16 listed values. The list has no
            // Polygon, PolyLine, Caret, FileAttachment, Watermark or Redact, so for example a
            // Caret annotation does not meet this condition. The flag is false.
            annotationTypeTrigger = ProcessingHelper.CreateTrigger<PdfAnnotation>(
                StringTable.DecodeText2644(),
                ProcessingHelper.CreateValueInSetAnalyzer<PdfAnnotation, PdfAnnotationType>(
                    new AnnotationTypeGetter(),
                    new PdfAnnotationType[] {
                        PdfAnnotationType.Text,
                        PdfAnnotationType.Link,
                        PdfAnnotationType.FreeText,
                        PdfAnnotationType.Line,
                        PdfAnnotationType.Square,
                        PdfAnnotationType.Circle,
                        PdfAnnotationType.Highlight,
                        PdfAnnotationType.Underline,
                        PdfAnnotationType.Squiggly,
                        PdfAnnotationType.StrikeOut,
                        PdfAnnotationType.Stamp,
                        PdfAnnotationType.Ink,
                        PdfAnnotationType.Popup,
                        PdfAnnotationType.Widget,
                        PdfAnnotationType.PrinterMark,
                        PdfAnnotationType.TrapNet }),
                false, TriggerSeverity.Critical);
            // The same kind of set check as annotationTypeTrigger, over 22 types. It adds Polygon,
            // PolyLine, Caret, FileAttachment, Watermark and Redact. A Caret annotation meets this
            // condition but not the 16-type one.
            annotationTypeExtendedTrigger = ProcessingHelper.CreateTrigger<PdfAnnotation>(
                StringTable.DecodeText2654(),
                ProcessingHelper.CreateValueInSetAnalyzer<PdfAnnotation, PdfAnnotationType>(
                    new AnnotationTypeGetter(),
                    new PdfAnnotationType[] {
                        PdfAnnotationType.Text,
                        PdfAnnotationType.Link,
                        PdfAnnotationType.FreeText,
                        PdfAnnotationType.Line,
                        PdfAnnotationType.Square,
                        PdfAnnotationType.Circle,
                        PdfAnnotationType.Polygon,
                        PdfAnnotationType.PolyLine,
                        PdfAnnotationType.Highlight,
                        PdfAnnotationType.Underline,
                        PdfAnnotationType.Squiggly,
                        PdfAnnotationType.StrikeOut,
                        PdfAnnotationType.Stamp,
                        PdfAnnotationType.Caret,
                        PdfAnnotationType.Ink,
                        PdfAnnotationType.Popup,
                        PdfAnnotationType.FileAttachment,
                        PdfAnnotationType.Widget,
                        PdfAnnotationType.PrinterMark,
                        PdfAnnotationType.TrapNet,
                        PdfAnnotationType.Watermark,
                        PdfAnnotationType.Redact }),
                false, TriggerSeverity.Critical);
            // NumberEntryGetter reads a numeric entry whose key comes from a StringTable segment,
            // and the condition holds when the value is not exactly 1. A value of 0.5 meets it and
            // 1.0 does not.
            annotationOpacityTrigger = ProcessingHelper.CreateTrigger<PdfAnnotation>(
                StringTable.DecodeText2664(),
                ProcessingHelper.CreateValueComparer<PdfAnnotation, float>(
                    new NumberEntryGetter<PdfAnnotation>(StringTable.ReadSegment_626_4()), ComparisonOperator.NotEqual, 1f),
                true, TriggerSeverity.Critical);
            // Checks for the entry keyed by CachedPdfString215. annotationMissingEntryTrigger and
            // annotationNotPrintedTrigger test the same key.
            annotationEntryTrigger = ProcessingHelper.CreateTrigger<PdfAnnotation>(
                StringTable.DecodeText2674(), new HasEntryAnalyzer<PdfAnnotation>(PdfNameConstants.CachedPdfString215), false, TriggerSeverity.Critical);
            // Holds only for non-Popup annotations that lack the CachedPdfString215 entry. A Text
            // annotation without it meets the condition, while a Popup without it does not,
            // because the first And part fails.
            annotationMissingEntryTrigger = ProcessingHelper.CreateTrigger<PdfAnnotation>(
                StringTable.DecodeText2684(),
                ProcessingHelper.CreateAndCondition<PdfAnnotation>(new PredicateAnalyzer<PdfAnnotation>[] {
                    ProcessingHelper.CreateValueComparer<PdfAnnotation, PdfAnnotationType>(
                        new AnnotationTypeGetter(), ComparisonOperator.NotEqual, PdfAnnotationType.Popup),
                    ProcessingHelper.CreateNotCondition<PdfAnnotation>(
                        new HasEntryAnalyzer<PdfAnnotation>(PdfNameConstants.CachedPdfString215)) }),
                true, TriggerSeverity.Critical);
            // AnnotationFlagAnalyzer is given one PdfAnnotationFlags value per trigger. This one
            // and the triggers after it each test a single flag: Hidden, Invisible, Print, NoView
            // or ToggleNoView.
            annotationHiddenTrigger = ProcessingHelper.CreateTrigger<PdfAnnotation>(
                StringTable.DecodeText2694(), new AnnotationFlagAnalyzer(PdfAnnotationFlags.Hidden), true, TriggerSeverity.Critical);
            // Uses the same flag analyzer with PdfAnnotationFlags.Invisible and true as the flag
            // argument.
            annotationInvisibleTrigger = ProcessingHelper.CreateTrigger<PdfAnnotation>(
                StringTable.DecodeText2704(), new AnnotationFlagAnalyzer(PdfAnnotationFlags.Invisible), true, TriggerSeverity.Critical);
            // Tests PdfAnnotationFlags.Print with false as the flag argument.
            // annotationNotPrintedTrigger negates the same flag test inside an And.
            annotationPrintTrigger = ProcessingHelper.CreateTrigger<PdfAnnotation>(
                StringTable.DecodeText2714(), new AnnotationFlagAnalyzer(PdfAnnotationFlags.Print), false, TriggerSeverity.Critical);
            // Holds when the annotation has the CachedPdfString215 entry and the Print flag is not
            // set. An annotation without that entry is excluded whatever its flags.
            annotationNotPrintedTrigger = ProcessingHelper.CreateTrigger<PdfAnnotation>(
                StringTable.DecodeText2723(),
                ProcessingHelper.CreateAndCondition<PdfAnnotation>(new PredicateAnalyzer<PdfAnnotation>[] {
                    new HasEntryAnalyzer<PdfAnnotation>(PdfNameConstants.CachedPdfString215),
                    ProcessingHelper.CreateNotCondition<PdfAnnotation>(
                        new AnnotationFlagAnalyzer(PdfAnnotationFlags.Print)) }),
                true, TriggerSeverity.Critical);
            // Tests the NoView flag. annotationToggleNoViewTrigger tests ToggleNoView with a
            // separate analyzer instance.
            annotationNoViewTrigger = ProcessingHelper.CreateTrigger<PdfAnnotation>(
                StringTable.DecodeText2734(), new AnnotationFlagAnalyzer(PdfAnnotationFlags.NoView), true, TriggerSeverity.Critical);
            // Last of the single-flag annotation triggers, built like annotationNoViewTrigger.
            annotationToggleNoViewTrigger = ProcessingHelper.CreateTrigger<PdfAnnotation>(
                StringTable.DecodeText2744(), new AnnotationFlagAnalyzer(PdfAnnotationFlags.ToggleNoView), true, TriggerSeverity.Critical);
            // PdfAnalyzers.CreateAnnotationEntryAnalyzer builds the analyzer from a key string.
            // The next trigger calls it again with another key, so each gets its own analyzer.
            annotationKeyTrigger1 = ProcessingHelper.CreateTrigger<PdfAnnotation>(
                StringTable.DecodeText2754(), PdfAnalyzers.CreateAnnotationEntryAnalyzer(StringTable.DecodeText4344()), true, TriggerSeverity.Critical);
            // Second call to the annotation entry factory, with a different StringTable key from
            // the trigger above.
            annotationKeyTrigger2 = ProcessingHelper.CreateTrigger<PdfAnnotation>(
                StringTable.DecodeText2764(), PdfAnalyzers.CreateAnnotationEntryAnalyzer(StringTable.DecodeText2774()), true, TriggerSeverity.Critical);
            // Delegates the test to AnnotationAnalyzer. This trigger's name is a separate
            // StringTable entry from the other annotation triggers.
            annotationColorTrigger = ProcessingHelper.CreateTrigger<PdfAnnotation>(
                StringTable.DecodeText2784(), new AnnotationAnalyzer(), true, TriggerSeverity.Critical);
            // Reads the annotation's appearances with AnnotationAppearancesGetter, then holds when
            // they lack the CachedPdfString229 entry. That is one of the three entries accepted by
            // the Or inside annotationAppearanceTrigger.
            annotationNormalAppearanceTrigger = ProcessingHelper.CreateTrigger<PdfAnnotation>(
                StringTable.DecodeText2794(),
                ProcessingHelper.CreateValueAnalyzer<PdfAnnotation, PdfAnnotationAppearances, bool>(
                    new AnnotationAppearancesGetter(),
                    ProcessingHelper.CreateNotCondition<PdfAnnotationAppearances>(
                        new HasEntryAnalyzer<PdfAnnotationAppearances>(PdfNameConstants.CachedPdfString229))),
                true, TriggerSeverity.Critical);
            // Holds when either AppearanceStateAnalyzer or AppearanceSubdictionaryAnalyzer returns
            // false, because each one is wrapped in Not before the Or.
            annotationAppearanceStateTrigger = ProcessingHelper.CreateTrigger<PdfAnnotation>(
                StringTable.DecodeText2804(),
                ProcessingHelper.CreateOrCondition<PdfAnnotation>(new PredicateAnalyzer<PdfAnnotation>[] {
                    ProcessingHelper.CreateNotCondition<PdfAnnotation>(new AppearanceStateAnalyzer()),
                    ProcessingHelper.CreateNotCondition<PdfAnnotation>(new AppearanceSubdictionaryAnalyzer()) }),
                true, TriggerSeverity.Critical);
            // Checks widget annotations for a StringTable key. formFieldEntryTrigger2 checks form
            // fields for the same key.
            widgetAnnotationTrigger = ProcessingHelper.CreateTrigger<PdfWidgetAnnotation>(
                StringTable.DecodeText2814(), new HasEntryAnalyzer<PdfWidgetAnnotation>(StringTable.DecodeText1923()), true, TriggerSeverity.Critical);

            // action triggers
            launchActionTrigger = CreateActionTrigger(PdfActionType.Launch);
            // Each action trigger here comes from this class's CreateActionTrigger helper, given
            // only a PdfActionType value. Adding another action check means adding one more call
            // with a new enum value.
            soundActionTrigger = CreateActionTrigger(PdfActionType.Sound);
            movieActionTrigger = CreateActionTrigger(PdfActionType.Movie);
            resetFormActionTrigger = CreateActionTrigger(PdfActionType.ResetForm);
            javaScriptActionTrigger = CreateActionTrigger(PdfActionType.JavaScript);
            importDataActionTrigger = CreateActionTrigger(PdfActionType.ImportData);
            hideActionTrigger = CreateActionTrigger(PdfActionType.Hide);
            setOcgStateActionTrigger = CreateActionTrigger(PdfActionType.SetOCGState);
            renditionActionTrigger = CreateActionTrigger(PdfActionType.Rendition);
            transActionTrigger = CreateActionTrigger(PdfActionType.Trans);
            goTo3DViewActionTrigger = CreateActionTrigger(PdfActionType.GoTo3DView);
            setStateActionTrigger = CreateActionTrigger(PdfActionType.SetState);
            nopActionTrigger = CreateActionTrigger(PdfActionType.NOP);
            // Holds when NamedActionGetter returns one of the four listed names. The flag argument
            // is false.
            namedActionTrigger = ProcessingHelper.CreateTrigger<PdfNamedAction>(
                StringTable.DecodeText2824(),
                ProcessingHelper.CreateValueInSetAnalyzer<PdfNamedAction, string>(
                    new NamedActionGetter(),
                    new string[] {
                        StringTable.DecodeText2834(),
                        StringTable.DecodeText2844(),
                        StringTable.DecodeText2854(),
                        StringTable.DecodeText2864() }),
                false, TriggerSeverity.Critical);

            // document catalog triggers
            catalogValueTrigger1 = ProcessingHelper.CreateTrigger<PdfDocumentCatalog>(
                StringTable.DecodeText2874(),
                ProcessingHelper.CreateValueAnalyzer<PdfDocumentCatalog, CatalogValue, bool>(
                    new CatalogValueGetter(), new HasEntryAnalyzer<CatalogValue>(PdfNameConstants.CachedPdfString122)),
                true, TriggerSeverity.Critical);
            // CatalogValueGetter turns the catalog into a CatalogValue, and HasEntryAnalyzer
            // checks it for CachedPdfString128. catalogValueTrigger1 uses the same getter with
            // CachedPdfString122.
            catalogValueTrigger2 = ProcessingHelper.CreateTrigger<PdfDocumentCatalog>(
                StringTable.DecodeText2884(),
                ProcessingHelper.CreateValueAnalyzer<PdfDocumentCatalog, CatalogValue, bool>(
                    new CatalogValueGetter(), new HasEntryAnalyzer<CatalogValue>(PdfNameConstants.CachedPdfString128)),
                true, TriggerSeverity.Critical);
            // Plain HasEntryAnalyzer check on the catalog for the CachedPdfString267 key.
            catalogSecondEntryTrigger = ProcessingHelper.CreateTrigger<PdfDocumentCatalog>(
                StringTable.DecodeText2894(), new HasEntryAnalyzer<PdfDocumentCatalog>(PdfNameConstants.CachedPdfString267), true, TriggerSeverity.Critical);
            // Same kind of catalog entry check, with the key supplied as a StringTable entry.
            catalogThirdEntryTrigger = ProcessingHelper.CreateTrigger<PdfDocumentCatalog>(
                StringTable.DecodeText2904(), new HasEntryAnalyzer<PdfDocumentCatalog>(StringTable.DecodeText1943()), true, TriggerSeverity.Critical);
            // Reads the catalog's dictionary entry under one key and holds when
            // AllowedKeysAnalyzer, built with two key names, returns false for it. The second of
            // those names is the key that catalogSubdictionaryGetter reads from the same
            // dictionary.
            catalogDictionaryKeysTrigger = ProcessingHelper.CreateTrigger<PdfDocumentCatalog>(
                StringTable.DecodeText2914(),
                ProcessingHelper.CreateValueAnalyzer<PdfDocumentCatalog, PdfDictionary, bool>(
                    new DictionaryEntryGetter<PdfDocumentCatalog>(StringTable.DecodeText0752()),
                    ProcessingHelper.CreateNotCondition<PdfDictionary>(
                        new AllowedKeysAnalyzer(new string[] { StringTable.DecodeText2924(), StringTable.DecodeText2934() }))),
                true, TriggerSeverity.Critical);
            // The name is held in a local only so that the trigger declaration after the getter
            // below can use it.
            string nestedArrayTriggerName = StringTable.DecodeText2944();
            // Chains two getters: first the catalog dictionary entry under the key used by
            // catalogDictionaryKeysTrigger, then a sub-dictionary stored in it under one of that
            // trigger's allowed keys. The resulting getter gives catalogNestedArrayTrigger its
            // starting dictionary.
            PropertyGetter<PdfDocumentCatalog, PdfDictionary> catalogSubdictionaryGetter =
                ProcessingHelper.CreateNestedPropertyGetter<PdfDocumentCatalog, PdfDictionary, PdfDictionary>(
                    new DictionaryEntryGetter<PdfDocumentCatalog>(StringTable.DecodeText0752()),
                    new DictionaryValueGetter<PdfDictionary>(StringTable.DecodeText2934()));
            // Works on the sub-dictionary from catalogSubdictionaryGetter. The three-type-argument
            // CreateOrCondition takes the array stored under one key, casts its PdfBasicObject
            // items to PdfDictionary with BasicObjectCast, and tests whether a dictionary holds
            // any of three keys.
            catalogNestedArrayTrigger = ProcessingHelper.CreateTrigger<PdfDocumentCatalog>(
                nestedArrayTriggerName,
                ProcessingHelper.CreateValueAnalyzer<PdfDocumentCatalog, PdfDictionary, bool>(
                    catalogSubdictionaryGetter,
                    ProcessingHelper.CreateOrCondition<PdfDictionary, PdfArray, PdfBasicObject>(
                        new DictionaryValueGetter<PdfArray>(StringTable.DecodeText2954()),
                        ProcessingHelper.CreateValuePredicateAnalyzer<PdfBasicObject, PdfDictionary>(
                            new BasicObjectCast<PdfDictionary>(),
                            ProcessingHelper.CreateOrCondition<PdfDictionary>(new PredicateAnalyzer<PdfDictionary>[] {
                                new DictionaryHasKeyAnalyzer(StringTable.DecodeText2964()),
                                new DictionaryHasKeyAnalyzer(StringTable.DecodeText2974()),
                                new DictionaryHasKeyAnalyzer(StringTable.DecodeText2984()) })))),
                true, TriggerSeverity.Critical);
            // Checks the catalog for the CachedPdfString340 key, with false as the flag.
            catalogFourthEntryTrigger = ProcessingHelper.CreateTrigger<PdfDocumentCatalog>(
                StringTable.DecodeText2994(), new HasEntryAnalyzer<PdfDocumentCatalog>(PdfNameConstants.CachedPdfString340), false, TriggerSeverity.Critical);
            // MetadataResourceAnalyzer is used here as the value getter, yielding a
            // PdfMetadataResource. FilteredResourceAnalyzer then decides the result for that
            // resource.
            catalogMetadataTrigger = ProcessingHelper.CreateTrigger<PdfDocumentCatalog>(
                StringTable.DecodeText3004(),
                ProcessingHelper.CreateValueAnalyzer<PdfDocumentCatalog, PdfMetadataResource, bool>(
                    new MetadataResourceAnalyzer(), new FilteredResourceAnalyzer<PdfMetadataResource>()),
                true, TriggerSeverity.Critical);
            // Delegates to CatalogStructureAnalyzer, with false as the flag.
            catalogStructureTrigger = ProcessingHelper.CreateTrigger<PdfDocumentCatalog>(
                StringTable.DecodeText3014(), new CatalogStructureAnalyzer(), false, TriggerSeverity.Critical);
            // CatalogHasResourceAnalyzer is given a resource name from StringTable.
            // catalogResourceEntryTrigger and transparencyGroupTrigger use the same name.
            catalogResourceTrigger = ProcessingHelper.CreateTrigger<PdfDocumentCatalog>(
                StringTable.DecodeText3024(), new CatalogHasResourceAnalyzer(StringTable.DecodeText0403()), false, TriggerSeverity.Critical);
            // Holds when the named resource exists and its entry, found with PdfResourceLookup,
            // fails ResourceEntryAnalyzer. If the resource is absent, the first And part is false
            // and the lookup result does not decide anything.
            catalogResourceEntryTrigger = ProcessingHelper.CreateTrigger<PdfDocumentCatalog>(
                StringTable.DecodeText3034(),
                ProcessingHelper.CreateAndCondition<PdfDocumentCatalog>(new PredicateAnalyzer<PdfDocumentCatalog>[] {
                    new CatalogHasResourceAnalyzer(StringTable.DecodeText0403()),
                    ProcessingHelper.CreateValuePredicateAnalyzer<PdfDocumentCatalog, PdfResourceEntry>(
                        new PdfResourceLookup(StringTable.DecodeText0403()),
                        ProcessingHelper.CreateNotCondition<PdfResourceEntry>(new ResourceEntryAnalyzer())) }),
                true, TriggerSeverity.Critical);
            // The three output intent triggers each call
            // PdfAnalyzers.CreateOutputIntentProfileGetter themselves, so each has its own getter
            // producing IccProfileProcessingParams. This one judges the profile with
            // IccProfileAnalyzer.
            outputIntentIccProfileTrigger = ProcessingHelper.CreateTrigger<PdfDocumentCatalog>(
                StringTable.DecodeText3044(),
                ProcessingHelper.CreateValueAnalyzer<PdfDocumentCatalog, IccProfileProcessingParams, bool>(
                    PdfAnalyzers.CreateOutputIntentProfileGetter(), new IccProfileAnalyzer()),
                true, TriggerSeverity.Critical);
            // Holds when the output intent profile fails the validator from
            // PdfAnalyzers.CreateIccProfileValidator, because the validator is wrapped in Not.
            outputIntentIccProfileInvalidTrigger = ProcessingHelper.CreateTrigger<PdfDocumentCatalog>(
                StringTable.DecodeText3054(),
                ProcessingHelper.CreateValueAnalyzer<PdfDocumentCatalog, IccProfileProcessingParams, bool>(
                    PdfAnalyzers.CreateOutputIntentProfileGetter(),
                    ProcessingHelper.CreateNotCondition<IccProfileProcessingParams>(PdfAnalyzers.CreateIccProfileValidator())),
                true, TriggerSeverity.Critical);
            // Same pattern as outputIntentIccProfileInvalidTrigger, but it negates the profile
            // class validator instead.
            outputIntentIccProfileClassTrigger = ProcessingHelper.CreateTrigger<PdfDocumentCatalog>(
                StringTable.DecodeText3064(),
                ProcessingHelper.CreateValueAnalyzer<PdfDocumentCatalog, IccProfileProcessingParams, bool>(
                    PdfAnalyzers.CreateOutputIntentProfileGetter(),
                    ProcessingHelper.CreateNotCondition<IccProfileProcessingParams>(PdfAnalyzers.CreateIccProfileClassValidator())),
                true, TriggerSeverity.Critical);
            // PdfResourceLookup finds a catalog resource by a StringTable name, and the trigger
            // checks that resource entry for another key.
            catalogResourceLookupTrigger = ProcessingHelper.CreateTrigger<PdfDocumentCatalog>(
                StringTable.DecodeText3074(),
                ProcessingHelper.CreateValueAnalyzer<PdfDocumentCatalog, PdfResourceEntry, bool>(
                    new PdfResourceLookup(StringTable.DecodeText2182()),
                    new HasEntryAnalyzer<PdfResourceEntry>(StringTable.DecodeText3084())),
                true, TriggerSeverity.Critical);
            // Checks an optional content configuration for a StringTable key. The next trigger
            // hands the same object type to OptionalContentConfigurationAnalyzer.
            optionalContentConfigurationEntryTrigger = ProcessingHelper.CreateTrigger<PdfOptionalContentConfiguration>(
                StringTable.DecodeText3094(), new HasEntryAnalyzer<PdfOptionalContentConfiguration>(StringTable.DecodeText2153()), true, TriggerSeverity.Critical);
            // Delegates the configuration check to OptionalContentConfigurationAnalyzer, with
            // false as the flag.
            optionalContentConfigurationTrigger = ProcessingHelper.CreateTrigger<PdfOptionalContentConfiguration>(
                StringTable.DecodeText3104(), new OptionalContentConfigurationAnalyzer(), false, TriggerSeverity.Critical);

            // XMP metadata triggers
            xmpMetadataStructureTrigger = ProcessingHelper.CreateTrigger<PdfXmpMetadata>(
                StringTable.DecodeText1474(), new XmpMetadataAnalyzer(), true, TriggerSeverity.Critical);
            // Checks the XMP header with its own analyzer class, separately from the structure
            // check made by XmpMetadataAnalyzer.
            xmpMetadataHeaderTrigger = ProcessingHelper.CreateTrigger<PdfXmpMetadata>(
                StringTable.DecodeText1464(), new XmpMetadataHeaderAnalyzer(), true, TriggerSeverity.Critical);
            // XmpPacketAnalyzer is built with a StringTable string. xmpPacketTrigger2 uses another
            // string, so the two triggers check different packet parts.
            xmpPacketTrigger1 = ProcessingHelper.CreateTrigger<PdfXmpMetadata>(
                StringTable.DecodeText3114(), new XmpPacketAnalyzer(StringTable.DecodeText3124()), true, TriggerSeverity.Critical);
            // Second packet check, built like xmpPacketTrigger1 but with a different string.
            xmpPacketTrigger2 = ProcessingHelper.CreateTrigger<PdfXmpMetadata>(
                StringTable.DecodeText3134(), new XmpPacketAnalyzer(StringTable.DecodeText3144()), true, TriggerSeverity.Critical);
            // XmpSchemaAnalyzer receives XmpSchemaNames.ExtensionSchema, and the flag is false.
            xmpExtensionSchemaTrigger = ProcessingHelper.CreateTrigger<PdfXmpMetadata>(
                StringTable.DecodeText3154(), new XmpSchemaAnalyzer(XmpSchemaNames.ExtensionSchema), false, TriggerSeverity.Critical);
            // Delegates the identification check to XmpIdentificationAnalyzer.
            xmpIdentificationTrigger = ProcessingHelper.CreateTrigger<PdfXmpMetadata>(
                StringTable.DecodeText3164(), new XmpIdentificationAnalyzer(), false, TriggerSeverity.Critical);
            // Checks one XMP property by name. The three value triggers after it read the same
            // property through XmpPropertyValueGetter.
            xmpPropertyTrigger1 = ProcessingHelper.CreateTrigger<PdfXmpMetadata>(
                StringTable.DecodeText3174(), new XmpPropertyAnalyzer(StringTable.DecodeText1324()), false, TriggerSeverity.Critical);
            // Holds when the property's value equals one specific string. The set triggers below
            // accept that same string among others.
            xmpPropertyValueTrigger = ProcessingHelper.CreateTrigger<PdfXmpMetadata>(
                StringTable.DecodeText3184(),
                ProcessingHelper.CreateValueComparer<PdfXmpMetadata, string>(
                    new XmpPropertyValueGetter(StringTable.DecodeText1324()), ComparisonOperator.Equal, StringTable.DecodeText5027()),
                false, TriggerSeverity.Critical);
            // Accepts either of two values for the property. xmpPropertyValueSetTrigger2 accepts
            // both of these plus a third, so any value meeting this condition also meets that one.
            xmpPropertyValueSetTrigger1 = ProcessingHelper.CreateTrigger<PdfXmpMetadata>(
                StringTable.DecodeText3194(),
                ProcessingHelper.CreateValueInSetAnalyzer<PdfXmpMetadata, string>(
                    new XmpPropertyValueGetter(StringTable.DecodeText1324()),
                    new string[] { StringTable.DecodeText5027(), StringTable.DecodeText5002() }),
                false, TriggerSeverity.Critical);
            // The widest of the three checks on that property, with three allowed values. Each of
            // the three triggers builds its own getter instance.
            xmpPropertyValueSetTrigger2 = ProcessingHelper.CreateTrigger<PdfXmpMetadata>(
                StringTable.DecodeText3204(),
                ProcessingHelper.CreateValueInSetAnalyzer<PdfXmpMetadata, string>(
                    new XmpPropertyValueGetter(StringTable.DecodeText1324()),
                    new string[] { StringTable.DecodeText5002(), StringTable.DecodeText5028(), StringTable.DecodeText5027() }),
                false, TriggerSeverity.Critical);
            // Same analyzer class as xmpPropertyTrigger1, applied to a different property name.
            xmpPropertyTrigger2 = ProcessingHelper.CreateTrigger<PdfXmpMetadata>(
                StringTable.DecodeText3214(), new XmpPropertyAnalyzer(StringTable.DecodeText1304()), false, TriggerSeverity.Critical);
            // PdfAnalyzers.CreateXmpMetadataAnalyzer is called with 1 here, then with 2 and 3 by
            // the next two triggers. The triggers differ only in that argument and their names.
            xmpMetadataTrigger1 = ProcessingHelper.CreateTrigger<PdfXmpMetadata>(
                StringTable.DecodeText3224(), PdfAnalyzers.CreateXmpMetadataAnalyzer(1), false, TriggerSeverity.Critical);
            // Second of the three numbered XMP metadata analyzers, built with argument 2.
            xmpMetadataTrigger2 = ProcessingHelper.CreateTrigger<PdfXmpMetadata>(
                StringTable.DecodeText3234(), PdfAnalyzers.CreateXmpMetadataAnalyzer(2), false, TriggerSeverity.Critical);
            // Third of the numbered XMP metadata analyzers, built with argument 3.
            xmpMetadataTrigger3 = ProcessingHelper.CreateTrigger<PdfXmpMetadata>(
                StringTable.DecodeText3244(), PdfAnalyzers.CreateXmpMetadataAnalyzer(3), false, TriggerSeverity.Critical);
            // Takes XmpWithExtensionSchemasVerifierParams rather than PdfXmpMetadata, so it only
            // applies where a processing step supplies that parameter type.
            xmpExtensionSchemasTrigger = ProcessingHelper.CreateTrigger<XmpWithExtensionSchemasVerifierParams>(
                StringTable.DecodeText1414(), new XmpExtensionSchemaAnalyzer(), true, TriggerSeverity.Critical);
            // This and xmpTopLevelPropertyNamespaceTrigger take XmpTopLevelPropertyVerifierParams.
            // One checks the property and the other its namespace.
            xmpTopLevelPropertyTrigger = ProcessingHelper.CreateTrigger<XmpTopLevelPropertyVerifierParams>(
                StringTable.DecodeText1404(), new XmpTopLevelPropertyAnalyzer(), true, TriggerSeverity.Critical);
            // Namespace check for top-level XMP properties, using the same input type as
            // xmpTopLevelPropertyTrigger.
            xmpTopLevelPropertyNamespaceTrigger = ProcessingHelper.CreateTrigger<XmpTopLevelPropertyVerifierParams>(
                StringTable.DecodeText1394(), new XmpTopLevelPropertyNamespaceAnalyzer(), true, TriggerSeverity.Critical);
            // Takes XmpPropertyValueVerifierParams and hands the value type check to
            // XmpPropertyValueAnalyzer.
            xmpPropertyValueTypeTrigger = ProcessingHelper.CreateTrigger<XmpPropertyValueVerifierParams>(
                StringTable.DecodeText1384(), new XmpPropertyValueAnalyzer(), true, TriggerSeverity.Critical);

            // document information and XMP metadata consistency triggers
            infoMetadataMismatchTrigger1 = CreateMetadataMismatchTrigger<string>(
                StringTable.DecodeText3254(),
                new DocumentInfoStringGetter(PdfNameConstants.CachedPdfString351),
                new XmpArrayItemGetter(XmpNamespaceConstants.DublinCoreNamespace, StringTable.DecodeText3264(), StringTable.DecodeText2553()));
            // CreateMetadataMismatchTrigger pairs a document information getter with an XMP getter
            // of the same value type. This pair uses a sequence item getter, while the first and
            // third pairs use array item getters with an extra item argument.
            infoMetadataMismatchTrigger2 = CreateMetadataMismatchTrigger<string>(
                StringTable.DecodeText3274(),
                new DocumentInfoStringGetter(PdfNameConstants.CachedPdfString354),
                new XmpSequenceItemGetter(XmpNamespaceConstants.DublinCoreNamespace, StringTable.DecodeText3284()));
            // Same shape as infoMetadataMismatchTrigger1, using a different information key and
            // Dublin Core property.
            infoMetadataMismatchTrigger3 = CreateMetadataMismatchTrigger<string>(
                StringTable.DecodeText3294(),
                new DocumentInfoStringGetter(PdfNameConstants.CachedPdfString355),
                new XmpArrayItemGetter(XmpNamespaceConstants.DublinCoreNamespace, StringTable.DecodeText1204(), StringTable.DecodeText2553()));
            // The same StringTable entry serves as both the trigger name and the XMP property
            // name. The XMP side is a simple property in the PDF namespace.
            infoMetadataMismatchTrigger4 = CreateMetadataMismatchTrigger<string>(
                StringTable.DecodeText3304(),
                new DocumentInfoStringGetter(PdfNameConstants.CachedPdfString356),
                new XmpSimplePropertyGetter(XmpNamespaceConstants.PdfNamespace, StringTable.DecodeText3304()));
            // Compares an information string with a simple property in the XMP basic namespace.
            infoMetadataMismatchTrigger5 = CreateMetadataMismatchTrigger<string>(
                StringTable.DecodeText3314(),
                new DocumentInfoStringGetter(PdfNameConstants.CachedPdfString357),
                new XmpSimplePropertyGetter(XmpNamespaceConstants.XmpBasicNamespace, StringTable.DecodeText3324()));
            // Like infoMetadataMismatchTrigger4, it reuses one StringTable entry for both its name
            // and the XMP property name.
            infoMetadataMismatchTrigger6 = CreateMetadataMismatchTrigger<string>(
                StringTable.DecodeText3334(),
                new DocumentInfoStringGetter(PdfNameConstants.CachedPdfString358),
                new XmpSimplePropertyGetter(XmpNamespaceConstants.PdfNamespace, StringTable.DecodeText3334()));
            // Uses InfoDateValue as the shared type, so the information date and the XMP date are
            // read into the same type before comparison.
            infoMetadataMismatchTrigger7 = CreateMetadataMismatchTrigger<InfoDateValue>(
                StringTable.DecodeText0733(),
                new DocumentInfoDateGetter(PdfNameConstants.CachedPdfString359),
                new XmpDatePropertyGetter(XmpNamespaceConstants.XmpBasicNamespace, StringTable.DecodeText3344()));
            // Second date comparison, built like infoMetadataMismatchTrigger7 with different keys.
            infoMetadataMismatchTrigger8 = CreateMetadataMismatchTrigger<InfoDateValue>(
                StringTable.DecodeText3354(),
                new DocumentInfoDateGetter(PdfNameConstants.CachedPdfString360),
                new XmpDatePropertyGetter(XmpNamespaceConstants.XmpBasicNamespace, StringTable.DecodeText3364()));

            // font triggers
            fontEmbeddingTrigger = ProcessingHelper.CreateTrigger<PdfFontProcessingParams>(
                StringTable.DecodeText3374(), new FontEmbeddingAnalyzer(), true, TriggerSeverity.Critical);
            // Font checks take two input types: PdfFontProcessingParams, as here, and PdfFont, as
            // in fontTypeTrigger. Each trigger only applies where its input type is supplied.
            fontSubsetTrigger = ProcessingHelper.CreateTrigger<PdfFontProcessingParams>(
                StringTable.DecodeText3384(), new FontSubsetAnalyzer(), true, TriggerSeverity.Critical);
            // Works directly on PdfFont, delegating to FontTypeAnalyzer.
            fontTypeTrigger = ProcessingHelper.CreateTrigger<PdfFont>(
                StringTable.DecodeText3394(), new FontTypeAnalyzer(), true, TriggerSeverity.Critical);
            // FontWidthsAnalyzer is built with false here and with true in
            // fontWidthsStrictTrigger. The same widths check therefore runs in both settings, and
            // each reports separately.
            fontWidthsTrigger = ProcessingHelper.CreateTrigger<PdfFont>(
                StringTable.DecodeText3404(), new FontWidthsAnalyzer(false), true, TriggerSeverity.Critical);
            // The true setting of the widths analyzer. It runs alongside fontWidthsTrigger, not in
            // its place.
            fontWidthsStrictTrigger = ProcessingHelper.CreateTrigger<PdfFont>(
                StringTable.DecodeText3414(), new FontWidthsAnalyzer(true), true, TriggerSeverity.Critical);
            // Glyph check on PdfFontProcessingParams, with false as the flag.
            fontGlyphTrigger = ProcessingHelper.CreateTrigger<PdfFontProcessingParams>(
                StringTable.DecodeText3424(), new FontGlyphAnalyzer(), false, TriggerSeverity.Critical);
            // FontCharSetAnalyzer with false. fontCharSetStrictTrigger passes true, mirroring the
            // widths pair.
            fontCharSetTrigger = ProcessingHelper.CreateTrigger<PdfFont>(
                StringTable.DecodeText3433(), new FontCharSetAnalyzer(false), true, TriggerSeverity.Critical);
            // The true setting of the character set analyzer.
            fontCharSetStrictTrigger = ProcessingHelper.CreateTrigger<PdfFont>(
                StringTable.DecodeText3444(), new FontCharSetAnalyzer(true), true, TriggerSeverity.Critical);
            // Delegates the font descriptor check to FontDescriptorAnalyzer.
            fontDescriptorTrigger = ProcessingHelper.CreateTrigger<PdfFont>(
                StringTable.DecodeText3454(), new FontDescriptorAnalyzer(), true, TriggerSeverity.Critical);
            // Delegates the CID set check to FontCidSetAnalyzer, with false as the flag.
            fontCidSetTrigger = ProcessingHelper.CreateTrigger<PdfFont>(
                StringTable.DecodeText3464(), new FontCidSetAnalyzer(), false, TriggerSeverity.Critical);
            // This CMap check and fontCMapEmbeddingTrigger both take PdfFontProcessingParams and
            // use separate analyzer classes.
            fontCMapTrigger = ProcessingHelper.CreateTrigger<PdfFontProcessingParams>(
                StringTable.DecodeText3474(), new FontCMapAnalyzer(), false, TriggerSeverity.Critical);
            // Embedding check for CMaps, with false as the flag.
            fontCMapEmbeddingTrigger = ProcessingHelper.CreateTrigger<PdfFontProcessingParams>(
                StringTable.DecodeText3484(), new FontCMapEmbeddingAnalyzer(), false, TriggerSeverity.Critical);
            // Delegates the CID system info check to FontCidSystemInfoAnalyzer.
            fontCidSystemInfoTrigger = ProcessingHelper.CreateTrigger<PdfFontProcessingParams>(
                StringTable.DecodeText3494(), new FontCidSystemInfoAnalyzer(), false, TriggerSeverity.Critical);
            // Delegates the font file check to FontFileAnalyzer, with true as the flag.
            fontFileTrigger = ProcessingHelper.CreateTrigger<PdfFontProcessingParams>(
                StringTable.DecodeText3504(), new FontFileAnalyzer(), true, TriggerSeverity.Critical);
            // Delegates the writing mode check to FontWModeAnalyzer.
            fontWModeTrigger = ProcessingHelper.CreateTrigger<PdfFontProcessingParams>(
                StringTable.DecodeText3514(), new FontWModeAnalyzer(), false, TriggerSeverity.Critical);
            // FontProgramAnalyzer built with true. fontProgramTrigger2 builds it with false, so
            // the analyzer's two settings report under different names.
            fontProgramTrigger1 = ProcessingHelper.CreateTrigger<PdfFontProcessingParams>(
                StringTable.DecodeText3524(), new FontProgramAnalyzer(true), true, TriggerSeverity.Critical);
            // The false setting of FontProgramAnalyzer.
            fontProgramTrigger2 = ProcessingHelper.CreateTrigger<PdfFontProcessingParams>(
                StringTable.DecodeText3534(), new FontProgramAnalyzer(false), true, TriggerSeverity.Critical);
            // Delegates the CID-to-GID map check to FontCidToGidMapAnalyzer.
            fontCidToGidMapTrigger = ProcessingHelper.CreateTrigger<PdfFontProcessingParams>(
                StringTable.DecodeText3544(), new FontCidToGidMapAnalyzer(), false, TriggerSeverity.Critical);
            // Delegates the TrueType cmap check to FontTrueTypeCMapAnalyzer.
            fontTrueTypeCMapTrigger = ProcessingHelper.CreateTrigger<PdfFontProcessingParams>(
                StringTable.DecodeText3554(), new FontTrueTypeCMapAnalyzer(), false, TriggerSeverity.Critical);
            // Delegates the font flags check to FontFlagAnalyzer.
            fontFlagTrigger = ProcessingHelper.CreateTrigger<PdfFontProcessingParams>(
                StringTable.DecodeText3564(), new FontFlagAnalyzer(), true, TriggerSeverity.Critical);
            // Delegates the encoding check to FontEncodingAnalyzer.
            fontEncodingTrigger = ProcessingHelper.CreateTrigger<PdfFontProcessingParams>(
                StringTable.DecodeText3574(), new FontEncodingAnalyzer(), true, TriggerSeverity.Critical);
            // Symbolic font check, with false as the flag.
            fontSymbolicTrigger = ProcessingHelper.CreateTrigger<PdfFontProcessingParams>(
                StringTable.DecodeText3584(), new FontSymbolicAnalyzer(), false, TriggerSeverity.Critical);
            // Delegates the differences check to FontDifferencesAnalyzer.
            fontDifferencesTrigger = ProcessingHelper.CreateTrigger<PdfFontProcessingParams>(
                StringTable.DecodeText3594(), new FontDifferencesAnalyzer(), true, TriggerSeverity.Critical);
            // Glyph name check with its own analyzer class, separate from fontGlyphTrigger.
            fontGlyphNamesTrigger = ProcessingHelper.CreateTrigger<PdfFontProcessingParams>(
                StringTable.DecodeText3604(), new FontGlyphNamesAnalyzer(), false, TriggerSeverity.Critical);
            // Delegates the check for the .notdef glyph to FontNotdefAnalyzer.
            fontNotdefTrigger = ProcessingHelper.CreateTrigger<PdfFontProcessingParams>(
                StringTable.DecodeText3614(), new FontNotdefAnalyzer(), false, TriggerSeverity.Critical);
            // Type 3 font check, the last of the font triggers.
            fontType3Trigger = ProcessingHelper.CreateTrigger<PdfFontProcessingParams>(
                StringTable.DecodeText3624(), new FontType3Analyzer(), true, TriggerSeverity.Critical);

            // interactive form triggers
            interactiveFormEntryTrigger = ProcessingHelper.CreateTrigger<PdfDocumentInteractiveForm>(
                StringTable.DecodeText3634(), new HasEntryAnalyzer<PdfDocumentInteractiveForm>(StringTable.DecodeText1953()), true, TriggerSeverity.Critical);
            // BooleanEntryGetter reads a boolean entry from the interactive form, and the
            // condition holds when it equals true. A false value does not meet it.
            interactiveFormFlagTrigger = ProcessingHelper.CreateTrigger<PdfDocumentInteractiveForm>(
                StringTable.DecodeText3644(),
                ProcessingHelper.CreateValueComparer<PdfDocumentInteractiveForm, bool>(
                    new BooleanEntryGetter<PdfDocumentInteractiveForm>(StringTable.DecodeText1963()), ComparisonOperator.Equal, true),
                true, TriggerSeverity.Critical);
            // Checks a form field for a key given as a StringTable entry. The same entry appears
            // among the XMP property values above.
            formFieldEntryTrigger1 = ProcessingHelper.CreateTrigger<PdfInteractiveFormField>(
                StringTable.DecodeText3654(), new HasEntryAnalyzer<PdfInteractiveFormField>(StringTable.DecodeText5027()), true, TriggerSeverity.Critical);
            // Uses the same key as widgetAnnotationTrigger, so widget annotations and form fields
            // are checked for one entry.
            formFieldEntryTrigger2 = ProcessingHelper.CreateTrigger<PdfInteractiveFormField>(
                StringTable.DecodeText3664(), new HasEntryAnalyzer<PdfInteractiveFormField>(StringTable.DecodeText1923()), true, TriggerSeverity.Critical);
            // Holds when FormFieldActionAnalyzer returns false or the field has the listed key.
            // Either alone is enough, because the two are joined by Or.
            formFieldActionTrigger = ProcessingHelper.CreateTrigger<PdfInteractiveFormField>(
                StringTable.DecodeText3674(),
                ProcessingHelper.CreateOrCondition<PdfInteractiveFormField>(new PredicateAnalyzer<PdfInteractiveFormField>[] {
                    ProcessingHelper.CreateNotCondition<PdfInteractiveFormField>(new FormFieldActionAnalyzer()),
                    new HasEntryAnalyzer<PdfInteractiveFormField>(StringTable.DecodeText3684()) }),
                false, TriggerSeverity.Critical);

            // image resource triggers
            jpeg2000ImageTrigger = ProcessingHelper.CreateTrigger<PdfImageResource>(
                StringTable.DecodeText3694(),
                ProcessingHelper.CreateAndCondition<PdfImageResource>(new PredicateAnalyzer<PdfImageResource>[] {
                    new ImageResourceAnalyzer(),
                    new CompressionAnalyzer<PdfImageResource>(PdfCompression.Jpeg2000) }),
                true, TriggerSeverity.Critical);
            // Starts three plain HasEntryAnalyzer checks on image resources, one cached key
            // followed by two StringTable keys.
            imageEntryTrigger1 = ProcessingHelper.CreateTrigger<PdfImageResource>(
                StringTable.DecodeText3704(), new HasEntryAnalyzer<PdfImageResource>(PdfNameConstants.CachedPdfString309), true, TriggerSeverity.Critical);
            // Image entry check keyed by a StringTable entry. formXObjectEntryTrigger1 checks form
            // XObjects for the same key.
            imageEntryTrigger2 = ProcessingHelper.CreateTrigger<PdfImageResource>(
                StringTable.DecodeText3714(), new HasEntryAnalyzer<PdfImageResource>(StringTable.DecodeText1983()), true, TriggerSeverity.Critical);
            // Third image entry check, with its own StringTable key.
            imageEntryTrigger3 = ProcessingHelper.CreateTrigger<PdfImageResource>(
                StringTable.DecodeText3724(), new HasEntryAnalyzer<PdfImageResource>(StringTable.DecodeText1993()), true, TriggerSeverity.Critical);
            // Holds only when the entry exists and its boolean value is not false. A missing entry
            // or an explicit false does not meet the condition; true does.
            imageFlagTrigger = ProcessingHelper.CreateTrigger<PdfImageResource>(
                StringTable.DecodeText3734(),
                ProcessingHelper.CreateAndCondition<PdfImageResource>(new PredicateAnalyzer<PdfImageResource>[] {
                    new HasEntryAnalyzer<PdfImageResource>(StringTable.DecodeText2003()),
                    ProcessingHelper.CreateValueComparer<PdfImageResource, bool>(
                        new BooleanEntryGetter<PdfImageResource>(StringTable.DecodeText2003()), ComparisonOperator.NotEqual, false) }),
                true, TriggerSeverity.Critical);
            // Negates the analyzer from PdfAnalyzers.CreateEntryAnalyzer for one key. The
            // condition holds when that analyzer returns false for the image.
            imageEntryValueTrigger = ProcessingHelper.CreateTrigger<PdfImageResource>(
                StringTable.DecodeText3744(),
                ProcessingHelper.CreateNotCondition<PdfImageResource>(
                    PdfAnalyzers.CreateEntryAnalyzer<PdfImageResource>(StringTable.DecodeText2013())),
                true, TriggerSeverity.Critical);

            // form XObject triggers
            formXObjectGroupTrigger = ProcessingHelper.CreateTrigger<PdfFormXObjectResource>(
                StringTable.DecodeText3754(),
                ProcessingHelper.CreateAndCondition<PdfFormXObjectResource>(new PredicateAnalyzer<PdfFormXObjectResource>[] {
                    new HasEntryAnalyzer<PdfFormXObjectResource>(PdfNameConstants.CachedPdfString346),
                    ProcessingHelper.CreateValueComparer<PdfFormXObjectResource, string>(
                        ProcessingHelper.CreateNestedPropertyGetter<PdfFormXObjectResource, PdfDictionary, string>(
                            new DictionaryEntryGetter<PdfFormXObjectResource>(PdfNameConstants.CachedPdfString346),
                            new DictionaryNameGetter(StringTable.DecodeText5021())),
                        ComparisonOperator.Equal, StringTable.DecodeText221()) }),
                true, TriggerSeverity.Critical);
            // The three form XObject entry triggers share a pattern: ContentStreamResourceGetter
            // gets a resource, TargetTypeCast narrows it to PdfFormXObjectResource, and
            // HasEntryAnalyzer tests one key. Only the key differs between them.
            formXObjectEntryTrigger1 = ProcessingHelper.CreateTrigger<PdfContentStreamResourcesProcessingParams>(
                StringTable.DecodeText3764(),
                ProcessingHelper.CreateValueAnalyzer<PdfContentStreamResourcesProcessingParams, PdfFormXObjectResource, bool>(
                    ProcessingHelper.CreateAnalyzerValueTypeCast<PdfContentStreamResourcesProcessingParams, PdfTreeNodeBase, PdfFormXObjectResource>(
                        new ContentStreamResourceGetter(), new TargetTypeCast<PdfTreeNodeBase, PdfFormXObjectResource>()),
                    new HasEntryAnalyzer<PdfFormXObjectResource>(StringTable.DecodeText1993())),
                true, TriggerSeverity.Critical);
            // Same cast-then-check pattern as formXObjectEntryTrigger1, with a different key.
            formXObjectEntryTrigger2 = ProcessingHelper.CreateTrigger<PdfContentStreamResourcesProcessingParams>(
                StringTable.DecodeText3774(),
                ProcessingHelper.CreateValueAnalyzer<PdfContentStreamResourcesProcessingParams, PdfFormXObjectResource, bool>(
                    ProcessingHelper.CreateAnalyzerValueTypeCast<PdfContentStreamResourcesProcessingParams, PdfTreeNodeBase, PdfFormXObjectResource>(
                        new ContentStreamResourceGetter(), new TargetTypeCast<PdfTreeNodeBase, PdfFormXObjectResource>()),
                    new HasEntryAnalyzer<PdfFormXObjectResource>(StringTable.DecodeText2023())),
                true, TriggerSeverity.Critical);
            // The key tested here is the same StringTable entry that formXObjectNameTrigger and
            // resourceNameTrigger use as a compared value.
            formXObjectEntryTrigger3 = ProcessingHelper.CreateTrigger<PdfContentStreamResourcesProcessingParams>(
                StringTable.DecodeText3784(),
                ProcessingHelper.CreateValueAnalyzer<PdfContentStreamResourcesProcessingParams, PdfFormXObjectResource, bool>(
                    ProcessingHelper.CreateAnalyzerValueTypeCast<PdfContentStreamResourcesProcessingParams, PdfTreeNodeBase, PdfFormXObjectResource>(
                        new ContentStreamResourceGetter(), new TargetTypeCast<PdfTreeNodeBase, PdfFormXObjectResource>()),
                    new HasEntryAnalyzer<PdfFormXObjectResource>(StringTable.DecodeText160())),
                true, TriggerSeverity.Critical);
            // Reads a name entry from the form XObject and holds when it equals a fixed string.
            formXObjectNameTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamResourcesProcessingParams>(
                StringTable.DecodeText3794(),
                ProcessingHelper.CreateValueAnalyzer<PdfContentStreamResourcesProcessingParams, PdfFormXObjectResource, bool>(
                    ProcessingHelper.CreateAnalyzerValueTypeCast<PdfContentStreamResourcesProcessingParams, PdfTreeNodeBase, PdfFormXObjectResource>(
                        new ContentStreamResourceGetter(), new TargetTypeCast<PdfTreeNodeBase, PdfFormXObjectResource>()),
                    ProcessingHelper.CreateValueComparer<PdfFormXObjectResource, string>(
                        new NameEntryGetter<PdfFormXObjectResource>(StringTable.DecodeText2053()), ComparisonOperator.Equal, StringTable.DecodeText160())),
                true, TriggerSeverity.Critical);
            // Casts to the general PdfResource type rather than to form XObjects, so any resource
            // the getter returns can be tested. It compares a name entry, under a key also used by
            // embeddedFileTypeTrigger, with a fixed string.
            resourceNameTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamResourcesProcessingParams>(
                StringTable.DecodeText3804(),
                ProcessingHelper.CreateValueAnalyzer<PdfContentStreamResourcesProcessingParams, PdfResource, bool>(
                    ProcessingHelper.CreateAnalyzerValueTypeCast<PdfContentStreamResourcesProcessingParams, PdfTreeNodeBase, PdfResource>(
                        new ContentStreamResourceGetter(), new TargetTypeCast<PdfTreeNodeBase, PdfResource>()),
                    ProcessingHelper.CreateValueComparer<PdfResource, string>(
                        new NameEntryGetter<PdfResource>(StringTable.DecodeText2033()), ComparisonOperator.Equal, StringTable.DecodeText160())),
                true, TriggerSeverity.Critical);

            // content stream triggers
            commandTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamCommandProcessingParams>(
                StringTable.DecodeText3814(),
                ProcessingHelper.CreateAndCondition<PdfContentStreamCommandProcessingParams>(new PredicateAnalyzer<PdfContentStreamCommandProcessingParams>[] {
                    new ContentStreamCommandAnalyzer(),
                    ProcessingHelper.CreateValueComparer<PdfContentStreamCommandProcessingParams, int>(
                        new CommandDepthGetter(), ComparisonOperator.Equal, 1) }),
                true, TriggerSeverity.Critical);
            // Passes PdfAnalyzers.ContentOperatorUsesOverprintControl directly as the analyzer
            // instead of composing one here.
            overprintControlTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamCommandProcessingParams>(
                StringTable.DecodeText3824(), PdfAnalyzers.ContentOperatorUsesOverprintControl, true, TriggerSeverity.Critical);
            // Reads the ContentStreamBuffer from the processing parameters and compares its
            // graphics state nesting with 28 using strict Greater. A depth of 29 meets the
            // condition and 28 does not.
            graphicsStateNestingTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamProcessingParams>(
                StringTable.DecodeText3834(),
                ProcessingHelper.CreateValueAnalyzer<PdfContentStreamProcessingParams, ContentStreamBuffer, bool>(
                    new ContentStreamBufferGetter(),
                    ProcessingHelper.CreateValueComparer<ContentStreamBuffer, int>(
                        new GraphicsStateNestingGetter(), ComparisonOperator.Greater, 28)),
                true, TriggerSeverity.Critical);
            // Holds when the operator name is not in contentStreamOperatorNames, or when
            // OperatorSyntaxAnalyzer returns true. A known operator can still meet the condition
            // through the syntax check.
            unknownOperatorTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamCommandProcessingParams>(
                StringTable.DecodeText3844(),
                ProcessingHelper.CreateOrCondition<PdfContentStreamCommandProcessingParams>(new PredicateAnalyzer<PdfContentStreamCommandProcessingParams>[] {
                    ProcessingHelper.CreateNotCondition<PdfContentStreamCommandProcessingParams>(
                        ProcessingHelper.CreateValueInSetAnalyzer<PdfContentStreamCommandProcessingParams, string>(
                            new OperatorNameGetter(), contentStreamOperatorNames)),
                    new OperatorSyntaxAnalyzer() }),
                true, TriggerSeverity.Critical);
            // Delegates the operand check on a single content stream command to
            // CommandOperandAnalyzer.
            commandOperandTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamCommandProcessingParams>(
                StringTable.DecodeText3854(), new CommandOperandAnalyzer(), true, TriggerSeverity.Critical);
            // Delegates the color check on a command to CommandColorAnalyzer.
            commandColorTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamCommandProcessingParams>(
                StringTable.DecodeText3864(), new CommandColorAnalyzer(), true, TriggerSeverity.Critical);
            // Applies only to commands whose operator equals one entry from
            // contentStreamOperatorNames. For such a command, it holds if the operand count is not
            // 1, the first operand is not a Name, or that name is not in
            // PdfAnalyzers.StandardRenderingIntentNames. A single Name operand from that list
            // fails all three branches.
            commandOperandNameTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamCommandProcessingParams>(
                StringTable.DecodeText3874(),
                ProcessingHelper.CreateAndCondition<PdfContentStreamCommandProcessingParams>(new PredicateAnalyzer<PdfContentStreamCommandProcessingParams>[] {
                    ProcessingHelper.CreateValueComparer<PdfContentStreamCommandProcessingParams, string>(
                        new OperatorNameGetter(), ComparisonOperator.Equal, StringTable.DecodeText190()),
                    ProcessingHelper.CreateOrCondition<PdfContentStreamCommandProcessingParams>(new PredicateAnalyzer<PdfContentStreamCommandProcessingParams>[] {
                        ProcessingHelper.CreateValueComparer<PdfContentStreamCommandProcessingParams, int>(
                            new OperandCountGetter(), ComparisonOperator.NotEqual, 1),
                        ProcessingHelper.CreateValueComparer<PdfContentStreamCommandProcessingParams, PdfBasicObjectType>(
                            ProcessingHelper.CreateNestedPropertyGetter<PdfContentStreamCommandProcessingParams, PdfBasicObject, PdfBasicObjectType>(
                                new OperandGetter(0), new BasicObjectTypeGetter()),
                            ComparisonOperator.NotEqual, PdfBasicObjectType.Name),
                        ProcessingHelper.CreateNotCondition<PdfContentStreamCommandProcessingParams>(
                            ProcessingHelper.CreateValueInSetAnalyzer<PdfContentStreamCommandProcessingParams, string>(
                                ProcessingHelper.CreateValueAnalyzer<PdfContentStreamCommandProcessingParams, PdfName, string>(
                                    ProcessingHelper.CreateAnalyzerValueTypeCast<PdfContentStreamCommandProcessingParams, PdfBasicObject, PdfName>(
                                        new OperandGetter(0), new TargetTypeCast<PdfBasicObject, PdfName>()),
                                    new NameValueGetter()),
                                PdfAnalyzers.StandardRenderingIntentNames)) }) }),
                true, TriggerSeverity.Critical);
            // An Or of four And pairs. The first pairs DeviceColorCommandAnalyzer with the catalog
            // output intent check. The others pair a DeviceRGB, DeviceCMYK or DeviceGray color
            // space family with an output intent color space check. The DeviceGray branch passes
            // three ColorSpaceType values, while the RGB and CMYK branches pass one each.
            deviceColorTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamCommandProcessingParams>(
                StringTable.DecodeText3884(),
                ProcessingHelper.CreateOrCondition<PdfContentStreamCommandProcessingParams>(new PredicateAnalyzer<PdfContentStreamCommandProcessingParams>[] {
                    ProcessingHelper.CreateAndCondition<PdfContentStreamCommandProcessingParams>(new PredicateAnalyzer<PdfContentStreamCommandProcessingParams>[] {
                        new DeviceColorCommandAnalyzer(),
                        ProcessingHelper.CreateValuePredicateAnalyzer<PdfContentStreamCommandProcessingParams, PdfDocumentCatalog>(
                            new DocumentCatalogGetter(), PdfAnalyzers.CreateCatalogHasOutputIntentAnalyzer()) }),
                    ProcessingHelper.CreateAndCondition<PdfContentStreamCommandProcessingParams>(new PredicateAnalyzer<PdfContentStreamCommandProcessingParams>[] {
                        new ColorSpaceFamilyAnalyzer(PdfColorSpaceFamily.DeviceRGB),
                        PdfAnalyzers.CreateOutputIntentColorSpaceAnalyzer<PdfContentStreamCommandProcessingParams>(
                            new DocumentCatalogGetter(), new ColorSpaceType[] { ColorSpaceType.RGB }) }),
                    ProcessingHelper.CreateAndCondition<PdfContentStreamCommandProcessingParams>(new PredicateAnalyzer<PdfContentStreamCommandProcessingParams>[] {
                        new ColorSpaceFamilyAnalyzer(PdfColorSpaceFamily.DeviceCMYK),
                        PdfAnalyzers.CreateOutputIntentColorSpaceAnalyzer<PdfContentStreamCommandProcessingParams>(
                            new DocumentCatalogGetter(), new ColorSpaceType[] { ColorSpaceType.CMYK }) }),
                    ProcessingHelper.CreateAndCondition<PdfContentStreamCommandProcessingParams>(new PredicateAnalyzer<PdfContentStreamCommandProcessingParams>[] {
                        new ColorSpaceFamilyAnalyzer(PdfColorSpaceFamily.DeviceGray),
                        PdfAnalyzers.CreateOutputIntentColorSpaceAnalyzer<PdfContentStreamCommandProcessingParams>(
                            new DocumentCatalogGetter(), new ColorSpaceType[] { ColorSpaceType.Gray, ColorSpaceType.RGB, ColorSpaceType.CMYK }) }) }),
                true, TriggerSeverity.Critical);
            // Both content stream limit triggers come from CreateContentStreamTrigger and differ
            // only in their argument, 8 here and 32 below.
            contentStreamLimitTrigger1 = CreateContentStreamTrigger(8);
            // The second call to CreateContentStreamTrigger, with 32.
            contentStreamLimitTrigger2 = CreateContentStreamTrigger(32);

            // color space triggers
            iccBasedColorSpaceTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamResourcesProcessingParams>(
                StringTable.DecodeText3894(),
                ProcessingHelper.CreateValueAnalyzer<PdfContentStreamResourcesProcessingParams, PdfIccBasedColorSpace, bool>(
                    new IccBasedColorSpaceGetter(),
                    ProcessingHelper.CreateValueAnalyzer<PdfIccBasedColorSpace, PdfIccProfileResource, bool>(
                        new IccProfileResourceGetter(),
                        ProcessingHelper.CreateCachedAnalyzer<PdfIccProfileResource, bool>(
                            ProcessingHelper.CreateValueAnalyzer<PdfIccProfileResource, IccProfileProcessingParams, bool>(
                                ProcessingHelper.CreateCachedAnalyzer<PdfIccProfileResource, IccProfileProcessingParams>(
                                    PdfAnalyzers.CreateIccProfileParamsGetter(), ProcessingResultCachingMethod.ByReference),
                                ProcessingHelper.CreateNotCondition<IccProfileProcessingParams>(PdfAnalyzers.CreateIccProfileValidator()))))),
                true, TriggerSeverity.Critical);
            // Built like iccBasedColorSpaceTrigger, but it negates the version validator instead
            // of the general one. Its CreateCachedAnalyzer wrappers come from separate calls, so
            // they are distinct from that trigger's wrappers. Caching happens at two levels: the
            // profile parameters ByReference, then the boolean result for each
            // PdfIccProfileResource.
            iccBasedColorSpaceVersionTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamResourcesProcessingParams>(
                StringTable.DecodeText3904(),
                ProcessingHelper.CreateValueAnalyzer<PdfContentStreamResourcesProcessingParams, PdfIccBasedColorSpace, bool>(
                    new IccBasedColorSpaceGetter(),
                    ProcessingHelper.CreateValueAnalyzer<PdfIccBasedColorSpace, PdfIccProfileResource, bool>(
                        new IccProfileResourceGetter(),
                        ProcessingHelper.CreateCachedAnalyzer<PdfIccProfileResource, bool>(
                            ProcessingHelper.CreateValueAnalyzer<PdfIccProfileResource, IccProfileProcessingParams, bool>(
                                ProcessingHelper.CreateCachedAnalyzer<PdfIccProfileResource, IccProfileProcessingParams>(
                                    PdfAnalyzers.CreateIccProfileParamsGetter(), ProcessingResultCachingMethod.ByReference),
                                ProcessingHelper.CreateNotCondition<IccProfileProcessingParams>(PdfAnalyzers.CreateIccProfileVersionValidator()))))),
                true, TriggerSeverity.Critical);
            // Casts the content stream resource to PdfDeviceNColorSpace and hands it to
            // DeviceNColorSpaceAnalyzer.
            deviceNColorSpaceTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamResourcesProcessingParams>(
                StringTable.DecodeText3914(),
                ProcessingHelper.CreateValueAnalyzer<PdfContentStreamResourcesProcessingParams, PdfDeviceNColorSpace, bool>(
                    ProcessingHelper.CreateAnalyzerValueTypeCast<PdfContentStreamResourcesProcessingParams, PdfTreeNodeBase, PdfDeviceNColorSpace>(
                        new ContentStreamResourceGetter(), new TargetTypeCast<PdfTreeNodeBase, PdfDeviceNColorSpace>()),
                    new DeviceNColorSpaceAnalyzer()),
                true, TriggerSeverity.Critical);

            // graphics state triggers
            graphicsStateNameTrigger = ProcessingHelper.CreateTrigger<PdfGraphicsStateParameters>(
                StringTable.DecodeText3924(),
                ProcessingHelper.CreateAndCondition<PdfGraphicsStateParameters>(new PredicateAnalyzer<PdfGraphicsStateParameters>[] {
                    new HasEntryAnalyzer<PdfGraphicsStateParameters>(PdfNameConstants.CachedPdfString115),
                    ProcessingHelper.CreateOrCondition<PdfGraphicsStateParameters>(new PredicateAnalyzer<PdfGraphicsStateParameters>[] {
                        ProcessingHelper.CreateNotCondition<PdfGraphicsStateParameters>(
                            new EntryTypeAnalyzer<PdfGraphicsStateParameters, PdfName>(PdfNameConstants.CachedPdfString115)),
                        ProcessingHelper.CreateValueComparer<PdfGraphicsStateParameters, string>(
                            new NameEntryGetter<PdfGraphicsStateParameters>(PdfNameConstants.CachedPdfString115),
                            ComparisonOperator.NotEqual, StringTable.DecodeText312()) }) }),
                true, TriggerSeverity.Critical);
            // Holds when the entry keyed by CachedPdfString117 exists and its number is strictly
            // below 1. A value of 0.5 meets it, while 1.0 or a missing entry does not.
            graphicsStateAlphaTrigger1 = ProcessingHelper.CreateTrigger<PdfGraphicsStateParameters>(
                StringTable.DecodeText3934(),
                ProcessingHelper.CreateAndCondition<PdfGraphicsStateParameters>(new PredicateAnalyzer<PdfGraphicsStateParameters>[] {
                    new HasEntryAnalyzer<PdfGraphicsStateParameters>(PdfNameConstants.CachedPdfString117),
                    ProcessingHelper.CreateValueComparer<PdfGraphicsStateParameters, float>(
                        new NumberEntryGetter<PdfGraphicsStateParameters>(PdfNameConstants.CachedPdfString117), ComparisonOperator.Less, 1f) }),
                true, TriggerSeverity.Critical);
            // Same test as graphicsStateAlphaTrigger1, applied to the CachedPdfString116 entry.
            graphicsStateAlphaTrigger2 = ProcessingHelper.CreateTrigger<PdfGraphicsStateParameters>(
                StringTable.DecodeText4324(),
                ProcessingHelper.CreateAndCondition<PdfGraphicsStateParameters>(new PredicateAnalyzer<PdfGraphicsStateParameters>[] {
                    new HasEntryAnalyzer<PdfGraphicsStateParameters>(PdfNameConstants.CachedPdfString116),
                    ProcessingHelper.CreateValueComparer<PdfGraphicsStateParameters, float>(
                        new NumberEntryGetter<PdfGraphicsStateParameters>(PdfNameConstants.CachedPdfString116), ComparisonOperator.Less, 1f) }),
                true, TriggerSeverity.Critical);
            // Holds when the blend mode entry exists and its name is neither of the two listed
            // strings. graphicsStateBlendModeSetTrigger tests the same key against the
            // PdfAnalyzers standard list.
            graphicsStateBlendModeTrigger = ProcessingHelper.CreateTrigger<PdfGraphicsStateParameters>(
                StringTable.DecodeText3944(),
                ProcessingHelper.CreateAndCondition<PdfGraphicsStateParameters>(new PredicateAnalyzer<PdfGraphicsStateParameters>[] {
                    new HasEntryAnalyzer<PdfGraphicsStateParameters>(PdfNameConstants.CachedPdfString114),
                    ProcessingHelper.CreateNotCondition<PdfGraphicsStateParameters>(
                        ProcessingHelper.CreateValueInSetAnalyzer<PdfGraphicsStateParameters, string>(
                            new NameEntryGetter<PdfGraphicsStateParameters>(PdfNameConstants.CachedPdfString114),
                            new string[] { StringTable.DecodeText1013(), StringTable.DecodeText1353() })) }),
                true, TriggerSeverity.Critical);
            // Casts the resource to graphics state parameters and holds when the entry analyzer
            // from PdfAnalyzers.CreateEntryAnalyzer returns false for its key.
            graphicsStateEntryTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamResourcesProcessingParams>(
                StringTable.DecodeText3954(),
                ProcessingHelper.CreateValueAnalyzer<PdfContentStreamResourcesProcessingParams, PdfGraphicsStateParameters, bool>(
                    ProcessingHelper.CreateAnalyzerValueTypeCast<PdfContentStreamResourcesProcessingParams, PdfTreeNodeBase, PdfGraphicsStateParameters>(
                        new ContentStreamResourceGetter(), new TargetTypeCast<PdfTreeNodeBase, PdfGraphicsStateParameters>()),
                    ProcessingHelper.CreateNotCondition<PdfGraphicsStateParameters>(
                        PdfAnalyzers.CreateEntryAnalyzer<PdfGraphicsStateParameters>(StringTable.DecodeText2063()))),
                true, TriggerSeverity.Critical);
            // Differs from graphicsStateBlendModeTrigger in both input and list. It starts from
            // content stream resources and accepts any name in
            // PdfAnalyzers.StandardBlendModeNames.
            graphicsStateBlendModeSetTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamResourcesProcessingParams>(
                StringTable.DecodeText3964(),
                ProcessingHelper.CreateValueAnalyzer<PdfContentStreamResourcesProcessingParams, PdfGraphicsStateParameters, bool>(
                    ProcessingHelper.CreateAnalyzerValueTypeCast<PdfContentStreamResourcesProcessingParams, PdfTreeNodeBase, PdfGraphicsStateParameters>(
                        new ContentStreamResourceGetter(), new TargetTypeCast<PdfTreeNodeBase, PdfGraphicsStateParameters>()),
                    ProcessingHelper.CreateAndCondition<PdfGraphicsStateParameters>(new PredicateAnalyzer<PdfGraphicsStateParameters>[] {
                        new HasEntryAnalyzer<PdfGraphicsStateParameters>(PdfNameConstants.CachedPdfString114),
                        ProcessingHelper.CreateNotCondition<PdfGraphicsStateParameters>(
                            ProcessingHelper.CreateValueInSetAnalyzer<PdfGraphicsStateParameters, string>(
                                new NameEntryGetter<PdfGraphicsStateParameters>(PdfNameConstants.CachedPdfString114),
                                PdfAnalyzers.StandardBlendModeNames)) })),
                true, TriggerSeverity.Critical);
            // Holds if the first listed key exists. Otherwise it holds if the second key exists
            // and its value is not a Name, or is a Name other than one fixed string. That fixed
            // name under the second key does not meet this branch, while any other value does.
            graphicsStateSoftMaskTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamResourcesProcessingParams>(
                StringTable.DecodeText3974(),
                ProcessingHelper.CreateValueAnalyzer<PdfContentStreamResourcesProcessingParams, PdfGraphicsStateParameters, bool>(
                    ProcessingHelper.CreateAnalyzerValueTypeCast<PdfContentStreamResourcesProcessingParams, PdfTreeNodeBase, PdfGraphicsStateParameters>(
                        new ContentStreamResourceGetter(), new TargetTypeCast<PdfTreeNodeBase, PdfGraphicsStateParameters>()),
                    ProcessingHelper.CreateOrCondition<PdfGraphicsStateParameters>(new PredicateAnalyzer<PdfGraphicsStateParameters>[] {
                        new HasEntryAnalyzer<PdfGraphicsStateParameters>(StringTable.DecodeText2073()),
                        ProcessingHelper.CreateAndCondition<PdfGraphicsStateParameters>(new PredicateAnalyzer<PdfGraphicsStateParameters>[] {
                            new HasEntryAnalyzer<PdfGraphicsStateParameters>(StringTable.DecodeText2083()),
                            ProcessingHelper.CreateValuePredicateAnalyzer<PdfGraphicsStateParameters, PdfBasicObject>(
                                ProcessingHelper.CreateNestedPropertyGetter<PdfGraphicsStateParameters, PdfDictionary, PdfBasicObject>(
                                    new DictionaryGetter<PdfGraphicsStateParameters, PdfDictionary>(),
                                    new DictionaryValueGetter<PdfBasicObject>(StringTable.DecodeText2083())),
                                ProcessingHelper.CreateOrCondition<PdfBasicObject>(new PredicateAnalyzer<PdfBasicObject>[] {
                                    ProcessingHelper.CreateValueComparer<PdfBasicObject, PdfBasicObjectType>(
                                        new BasicObjectTypeGetter(), ComparisonOperator.NotEqual, PdfBasicObjectType.Name),
                                    ProcessingHelper.CreateValueComparer<PdfBasicObject, string>(
                                        ProcessingHelper.CreateValueAnalyzer<PdfBasicObject, PdfName, string>(
                                            new TargetTypeCast<PdfBasicObject, PdfName>(), new NameValueGetter()),
                                        ComparisonOperator.NotEqual, StringTable.DecodeText1843()) })) }) })),
                true, TriggerSeverity.Critical);
            // Cast-then-check pattern testing graphics state parameters for one StringTable key.
            graphicsStateSecondEntryTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamResourcesProcessingParams>(
                StringTable.DecodeText3984(),
                ProcessingHelper.CreateValueAnalyzer<PdfContentStreamResourcesProcessingParams, PdfGraphicsStateParameters, bool>(
                    ProcessingHelper.CreateAnalyzerValueTypeCast<PdfContentStreamResourcesProcessingParams, PdfTreeNodeBase, PdfGraphicsStateParameters>(
                        new ContentStreamResourceGetter(), new TargetTypeCast<PdfTreeNodeBase, PdfGraphicsStateParameters>()),
                    new HasEntryAnalyzer<PdfGraphicsStateParameters>(StringTable.DecodeText2173())),
                true, TriggerSeverity.Critical);
            // Requires the CachedPdfString110 entry to be a dictionary, then holds when its
            // integer under one key is neither 1 nor 5. A value of 3 meets the condition; 1 or 5
            // do not.
            graphicsStateGroupTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamResourcesProcessingParams>(
                StringTable.DecodeText3994(),
                ProcessingHelper.CreateValueAnalyzer<PdfContentStreamResourcesProcessingParams, PdfGraphicsStateParameters, bool>(
                    ProcessingHelper.CreateAnalyzerValueTypeCast<PdfContentStreamResourcesProcessingParams, PdfTreeNodeBase, PdfGraphicsStateParameters>(
                        new ContentStreamResourceGetter(), new TargetTypeCast<PdfTreeNodeBase, PdfGraphicsStateParameters>()),
                    ProcessingHelper.CreateAndCondition<PdfGraphicsStateParameters>(new PredicateAnalyzer<PdfGraphicsStateParameters>[] {
                        new EntryTypeAnalyzer<PdfGraphicsStateParameters, PdfDictionary>(PdfNameConstants.CachedPdfString110),
                        ProcessingHelper.CreateValuePredicateAnalyzer<PdfGraphicsStateParameters, PdfDictionary>(
                            new DictionaryEntryGetter<PdfGraphicsStateParameters>(PdfNameConstants.CachedPdfString110),
                            ProcessingHelper.CreateNotCondition<PdfDictionary>(
                                ProcessingHelper.CreateValueInSetAnalyzer<PdfDictionary, int>(
                                    new DictionaryIntegerGetter(StringTable.DecodeText4004()), new int[] { 1, 5 }))) })),
                true, TriggerSeverity.Critical);
            // Shares the dictionary type requirement of graphicsStateGroupTrigger, but only tests
            // whether that dictionary contains a certain key.
            graphicsStateGroupEntryTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamResourcesProcessingParams>(
                StringTable.DecodeText4014(),
                ProcessingHelper.CreateValueAnalyzer<PdfContentStreamResourcesProcessingParams, PdfGraphicsStateParameters, bool>(
                    ProcessingHelper.CreateAnalyzerValueTypeCast<PdfContentStreamResourcesProcessingParams, PdfTreeNodeBase, PdfGraphicsStateParameters>(
                        new ContentStreamResourceGetter(), new TargetTypeCast<PdfTreeNodeBase, PdfGraphicsStateParameters>()),
                    ProcessingHelper.CreateAndCondition<PdfGraphicsStateParameters>(new PredicateAnalyzer<PdfGraphicsStateParameters>[] {
                        new EntryTypeAnalyzer<PdfGraphicsStateParameters, PdfDictionary>(PdfNameConstants.CachedPdfString110),
                        ProcessingHelper.CreateValuePredicateAnalyzer<PdfGraphicsStateParameters, PdfDictionary>(
                            new DictionaryEntryGetter<PdfGraphicsStateParameters>(PdfNameConstants.CachedPdfString110),
                            new DictionaryHasKeyAnalyzer(StringTable.DecodeText4024())) })),
                true, TriggerSeverity.Critical);
            // Delegates to ContentStreamResourceAnalyzer, with false as the flag.
            contentStreamResourceTrigger = ProcessingHelper.CreateTrigger<PdfContentStreamResourcesProcessingParams>(
                StringTable.DecodeText4034(), new ContentStreamResourceAnalyzer(), false, TriggerSeverity.Critical);

            // embedded file triggers
            embeddedFileTrigger = ProcessingHelper.CreateTrigger<PdfEmbeddedFile>(
                StringTable.DecodeText4044(), new EmbeddedFileAnalyzer(), false, TriggerSeverity.Critical);
            // Checks a file specification for the CachedPdfString368 entry. The triggers that
            // follow use the same entry as their first And condition.
            fileSpecificationEntryTrigger = ProcessingHelper.CreateTrigger<PdfEmbeddedFileSpecification>(
                StringTable.DecodeText4054(), new HasEntryAnalyzer<PdfEmbeddedFileSpecification>(PdfNameConstants.CachedPdfString368), true, TriggerSeverity.Critical);
            // Holds when the CachedPdfString368 entry exists and at least one of the
            // CachedPdfString369 and CachedPdfString370 entries is missing. With both present it
            // does not hold.
            fileSpecificationNameTrigger = ProcessingHelper.CreateTrigger<PdfEmbeddedFileSpecification>(
                StringTable.DecodeText4064(),
                ProcessingHelper.CreateAndCondition<PdfEmbeddedFileSpecification>(new PredicateAnalyzer<PdfEmbeddedFileSpecification>[] {
                    new HasEntryAnalyzer<PdfEmbeddedFileSpecification>(PdfNameConstants.CachedPdfString368),
                    ProcessingHelper.CreateOrCondition<PdfEmbeddedFileSpecification>(new PredicateAnalyzer<PdfEmbeddedFileSpecification>[] {
                        ProcessingHelper.CreateNotCondition<PdfEmbeddedFileSpecification>(
                            new HasEntryAnalyzer<PdfEmbeddedFileSpecification>(PdfNameConstants.CachedPdfString369)),
                        ProcessingHelper.CreateNotCondition<PdfEmbeddedFileSpecification>(
                            new HasEntryAnalyzer<PdfEmbeddedFileSpecification>(PdfNameConstants.CachedPdfString370)) }) }),
                true, TriggerSeverity.Critical);
            // Holds when the file specification lacks one StringTable key.
            fileSpecificationTypeTrigger = ProcessingHelper.CreateTrigger<PdfEmbeddedFileSpecification>(
                StringTable.DecodeText4074(),
                ProcessingHelper.CreateNotCondition<PdfEmbeddedFileSpecification>(
                    new HasEntryAnalyzer<PdfEmbeddedFileSpecification>(StringTable.DecodeText2193())),
                true, TriggerSeverity.Critical);
            // Holds when the embedded file lacks the key that resourceNameTrigger reads as a name
            // entry.
            embeddedFileTypeTrigger = ProcessingHelper.CreateTrigger<PdfEmbeddedFile>(
                StringTable.DecodeText4084(),
                ProcessingHelper.CreateNotCondition<PdfEmbeddedFile>(
                    new HasEntryAnalyzer<PdfEmbeddedFile>(StringTable.DecodeText2033())),
                true, TriggerSeverity.Critical);
            // Holds when the CachedPdfString368 entry exists but CachedPdfString374 is missing. It
            // is the only embedded file trigger built with TriggerSeverity.Major.
            fileSpecificationRelationshipTrigger = ProcessingHelper.CreateTrigger<PdfEmbeddedFileSpecification>(
                StringTable.DecodeText4094(),
                ProcessingHelper.CreateAndCondition<PdfEmbeddedFileSpecification>(new PredicateAnalyzer<PdfEmbeddedFileSpecification>[] {
                    new HasEntryAnalyzer<PdfEmbeddedFileSpecification>(PdfNameConstants.CachedPdfString368),
                    ProcessingHelper.CreateNotCondition<PdfEmbeddedFileSpecification>(
                        new HasEntryAnalyzer<PdfEmbeddedFileSpecification>(PdfNameConstants.CachedPdfString374)) }),
                true, TriggerSeverity.Major);

            // digital signature triggers
            signatureReferenceTrigger = ProcessingHelper.CreateTrigger<PdfSignatureInformation>(
                StringTable.DecodeText4104(), new SignatureReferenceAnalyzer(), true, TriggerSeverity.Critical);
            // Delegates the signature filter check to SignatureFilterAnalyzer, with false as the
            // flag.
            signatureFilterTrigger = ProcessingHelper.CreateTrigger<PdfSignatureInformation>(
                StringTable.DecodeText4114(), new SignatureFilterAnalyzer(), false, TriggerSeverity.Critical);
            // Delegates the sub-filter check to SignatureSubFilterAnalyzer, also with false as the
            // flag.
            signatureSubFilterTrigger = ProcessingHelper.CreateTrigger<PdfSignatureInformation>(
                StringTable.DecodeText4124(), new SignatureSubFilterAnalyzer(), false, TriggerSeverity.Critical);
            // Delegates the signature contents check to SignatureContentsAnalyzer.
            signatureContentsTrigger = ProcessingHelper.CreateTrigger<PdfSignatureInformation>(
                StringTable.DecodeText4134(), new SignatureContentsAnalyzer(), true, TriggerSeverity.Critical);

            // JPEG 2000 image triggers
            jpeg2000MetadataTrigger = ProcessingHelper.CreateTrigger<PdfImageResourceAsImageDecoderProcessingParams>(
                StringTable.DecodeText4144(),
                ProcessingHelper.CreateAndCondition<PdfImageResourceAsImageDecoderProcessingParams>(new PredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams>[] {
                    PdfAnalyzers.CreateIsJpeg2000ImageAnalyzer(),
                    ProcessingHelper.CreateValuePredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams, DecoderBase>(
                        new DecoderBaseGetter(),
                        ProcessingHelper.CreateValueAnalyzer<DecoderBase, PageMetadata, bool>(
                            new PageMetadataGetter(0),
                            ProcessingHelper.CreateNotCondition<PageMetadata>(
                                ProcessingHelper.CreateValueInSetAnalyzer<PageMetadata, string>(
                                    new PageMetadataStringGetter(),
                                    new string[] { StringTable.DecodeText4154(), StringTable.DecodeText4164() })))) }),
                true, TriggerSeverity.Critical);
            // For JPEG 2000 images, compares the width in the decoder's page 0 metadata with an
            // integer entry of the image resource. For example, 1000 against 999 meets the
            // condition, and equal widths do not.
            jpeg2000WidthTrigger = ProcessingHelper.CreateTrigger<PdfImageResourceAsImageDecoderProcessingParams>(
                StringTable.DecodeText4174(),
                ProcessingHelper.CreateAndCondition<PdfImageResourceAsImageDecoderProcessingParams>(new PredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams>[] {
                    PdfAnalyzers.CreateIsJpeg2000ImageAnalyzer(),
                    ProcessingHelper.CreateValueComparer<PdfImageResourceAsImageDecoderProcessingParams, int>(
                        ProcessingHelper.CreateNestedPropertyGetter<PdfImageResourceAsImageDecoderProcessingParams, DecoderBase, int>(
                            new DecoderBaseGetter(),
                            ProcessingHelper.CreateNestedPropertyGetter<DecoderBase, PageMetadata, int>(
                                new PageMetadataGetter(0), new ImageWidthGetter())),
                        ComparisonOperator.NotEqual,
                        ProcessingHelper.CreateNestedPropertyGetter<PdfImageResourceAsImageDecoderProcessingParams, PdfImageResource, int>(
                            new ImageResourceGetter(), new IntegerEntryGetter<PdfImageResource>(StringTable.DecodeText0594()))) }),
                true, TriggerSeverity.Critical);
            // Same comparison as jpeg2000WidthTrigger, using ImageHeightGetter and the image
            // resource's height key.
            jpeg2000HeightTrigger = ProcessingHelper.CreateTrigger<PdfImageResourceAsImageDecoderProcessingParams>(
                StringTable.DecodeText4184(),
                ProcessingHelper.CreateAndCondition<PdfImageResourceAsImageDecoderProcessingParams>(new PredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams>[] {
                    PdfAnalyzers.CreateIsJpeg2000ImageAnalyzer(),
                    ProcessingHelper.CreateValueComparer<PdfImageResourceAsImageDecoderProcessingParams, int>(
                        ProcessingHelper.CreateNestedPropertyGetter<PdfImageResourceAsImageDecoderProcessingParams, DecoderBase, int>(
                            new DecoderBaseGetter(),
                            ProcessingHelper.CreateNestedPropertyGetter<DecoderBase, PageMetadata, int>(
                                new PageMetadataGetter(0), new ImageHeightGetter())),
                        ComparisonOperator.NotEqual,
                        ProcessingHelper.CreateNestedPropertyGetter<PdfImageResourceAsImageDecoderProcessingParams, PdfImageResource, int>(
                            new ImageResourceGetter(), new IntegerEntryGetter<PdfImageResource>(StringTable.DecodeText0602()))) }),
                true, TriggerSeverity.Critical);
            // The two members read here are read while the constructor is still running. If they
            // return fields set in this constructor, those fields must already be assigned above,
            // as the width and height triggers are. The condition is an activation predicate over
            // those two commands at Critical severity.
            jpeg2000SizeTrigger = ProcessingHelper.CreateTrigger<PdfImageResourceAsImageDecoderProcessingParams>(
                StringTable.DecodeText4194(),
                ProcessingHelper.CreateTriggerActivationPredicate<PdfImageResourceAsImageDecoderProcessingParams>(
                    TriggerSeverity.Critical,
                    new IProcessingCommand<PdfImageResourceAsImageDecoderProcessingParams>[] {
                        Jpeg2000ImageResourceWidthDoesNotMatchCorrespondingWidthInJpeg2000Data,
                        Jpeg2000ImageResourceHeightDoesNotMatchCorrespondingHeightInJpeg2000Data }),
                true, TriggerSeverity.Critical);
            // Does not call CreateIsJpeg2000ImageAnalyzer. Instead it requires Jpeg2000
            // compression and one key on the image resource itself. It then holds when the
            // decoder's component count differs from the component count of the image's color
            // space, for example 3 against 4.
            jpeg2000ComponentCountTrigger = ProcessingHelper.CreateTrigger<PdfImageResourceAsImageDecoderProcessingParams>(
                StringTable.DecodeText4204(),
                ProcessingHelper.CreateAndCondition<PdfImageResourceAsImageDecoderProcessingParams>(new PredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams>[] {
                    ProcessingHelper.CreateValuePredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams, PdfImageResource>(
                        new ImageResourceGetter(),
                        ProcessingHelper.CreateAndCondition<PdfImageResource>(new PredicateAnalyzer<PdfImageResource>[] {
                            new CompressionAnalyzer<PdfImageResource>(PdfCompression.Jpeg2000),
                            new HasEntryAnalyzer<PdfImageResource>(StringTable.DecodeText4214()) })),
                    ProcessingHelper.CreateValueComparer<PdfImageResourceAsImageDecoderProcessingParams, int>(
                        ProcessingHelper.CreateNestedPropertyGetter<PdfImageResourceAsImageDecoderProcessingParams, DecoderBase, int>(
                            new DecoderBaseGetter(),
                            ProcessingHelper.CreateNestedPropertyGetter<DecoderBase, PageMetadata, int>(
                                new PageMetadataGetter(0), new ComponentCountGetter())),
                        ComparisonOperator.NotEqual,
                        ProcessingHelper.CreateNestedPropertyGetter<PdfImageResourceAsImageDecoderProcessingParams, PdfImageResource, int>(
                            new ImageResourceGetter(),
                            ProcessingHelper.CreateNestedPropertyGetter<PdfImageResource, PdfColorSpace, int>(
                                new ImageColorSpaceGetter(), new ColorSpaceComponentCountGetter<PdfColorSpace>()))) }),
                true, TriggerSeverity.Critical);
            // Holds for JPEG 2000 images whose decoder component count is not 1, 3 or 4. A count
            // of 2 meets it.
            jpeg2000ComponentCountSetTrigger = ProcessingHelper.CreateTrigger<PdfImageResourceAsImageDecoderProcessingParams>(
                StringTable.DecodeText4224(),
                ProcessingHelper.CreateAndCondition<PdfImageResourceAsImageDecoderProcessingParams>(new PredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams>[] {
                    PdfAnalyzers.CreateIsJpeg2000ImageAnalyzer(),
                    ProcessingHelper.CreateNotCondition<PdfImageResourceAsImageDecoderProcessingParams>(
                        ProcessingHelper.CreateValueInSetAnalyzer<PdfImageResourceAsImageDecoderProcessingParams, int>(
                            ProcessingHelper.CreateNestedPropertyGetter<PdfImageResourceAsImageDecoderProcessingParams, DecoderBase, int>(
                                new DecoderBaseGetter(),
                                ProcessingHelper.CreateNestedPropertyGetter<DecoderBase, PageMetadata, int>(
                                    new PageMetadataGetter(0), new ComponentCountGetter())),
                            new int[] { 1, 3, 4 })) }),
                true, TriggerSeverity.Critical);
            // Holds when PageMetadataAnalyzer returns false for the decoder's page 0 metadata of a
            // JPEG 2000 image.
            jpeg2000ColorSpecificationTrigger = ProcessingHelper.CreateTrigger<PdfImageResourceAsImageDecoderProcessingParams>(
                StringTable.DecodeText4234(),
                ProcessingHelper.CreateAndCondition<PdfImageResourceAsImageDecoderProcessingParams>(new PredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams>[] {
                    PdfAnalyzers.CreateIsJpeg2000ImageAnalyzer(),
                    ProcessingHelper.CreateValuePredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams, DecoderBase>(
                        new DecoderBaseGetter(),
                        ProcessingHelper.CreateValueAnalyzer<DecoderBase, PageMetadata, bool>(
                            new PageMetadataGetter(0),
                            ProcessingHelper.CreateNotCondition<PageMetadata>(new PageMetadataAnalyzer()))) }),
                true, TriggerSeverity.Critical);
            // Follows page 0 metadata to its JPEG 2000 color space specification, then to an ICC
            // profile. It holds when that profile fails the version validator.
            jpeg2000IccProfileTrigger = ProcessingHelper.CreateTrigger<PdfImageResourceAsImageDecoderProcessingParams>(
                StringTable.DecodeText4244(),
                ProcessingHelper.CreateAndCondition<PdfImageResourceAsImageDecoderProcessingParams>(new PredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams>[] {
                    PdfAnalyzers.CreateIsJpeg2000ImageAnalyzer(),
                    ProcessingHelper.CreateValuePredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams, PageMetadata>(
                        ProcessingHelper.CreateNestedPropertyGetter<PdfImageResourceAsImageDecoderProcessingParams, DecoderBase, PageMetadata>(
                            new DecoderBaseGetter(), new PageMetadataGetter(0)),
                        ProcessingHelper.CreateValueAnalyzer<PageMetadata, IJpeg2000ColorSpaceSpecification, bool>(
                            new Jpeg2000ColorSpaceGetter(),
                            ProcessingHelper.CreateValueAnalyzer<IJpeg2000ColorSpaceSpecification, IccProfileProcessingParams, bool>(
                                new Jpeg2000IccProfileGetter(),
                                ProcessingHelper.CreateNotCondition<IccProfileProcessingParams>(PdfAnalyzers.CreateIccProfileVersionValidator())))) }),
                true, TriggerSeverity.Critical);
            // Holds when the JPEG 2000 color space type is not 1, 2 or 3.
            jpeg2000ColorSpaceTypeTrigger = ProcessingHelper.CreateTrigger<PdfImageResourceAsImageDecoderProcessingParams>(
                StringTable.DecodeText4334(),
                ProcessingHelper.CreateAndCondition<PdfImageResourceAsImageDecoderProcessingParams>(new PredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams>[] {
                    PdfAnalyzers.CreateIsJpeg2000ImageAnalyzer(),
                    ProcessingHelper.CreateValuePredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams, PageMetadata>(
                        ProcessingHelper.CreateNestedPropertyGetter<PdfImageResourceAsImageDecoderProcessingParams, DecoderBase, PageMetadata>(
                            new DecoderBaseGetter(), new PageMetadataGetter(0)),
                        ProcessingHelper.CreateValueAnalyzer<PageMetadata, IJpeg2000ColorSpaceSpecification, bool>(
                            new Jpeg2000ColorSpaceGetter(),
                            ProcessingHelper.CreateNotCondition<IJpeg2000ColorSpaceSpecification>(
                                ProcessingHelper.CreateValueInSetAnalyzer<IJpeg2000ColorSpaceSpecification, int>(
                                    new Jpeg2000ColorSpaceTypeGetter(), new int[] { 1, 2, 3 })))) }),
                true, TriggerSeverity.Critical);
            // Reads the same color space type as jpeg2000ColorSpaceTypeTrigger and holds when it
            // equals 19. That value is outside {1, 2, 3}, so such an image meets this condition
            // and the set check as well.
            jpeg2000ColorSpaceValueTrigger = ProcessingHelper.CreateTrigger<PdfImageResourceAsImageDecoderProcessingParams>(
                StringTable.DecodeText4254(),
                ProcessingHelper.CreateAndCondition<PdfImageResourceAsImageDecoderProcessingParams>(new PredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams>[] {
                    PdfAnalyzers.CreateIsJpeg2000ImageAnalyzer(),
                    ProcessingHelper.CreateValuePredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams, PageMetadata>(
                        ProcessingHelper.CreateNestedPropertyGetter<PdfImageResourceAsImageDecoderProcessingParams, DecoderBase, PageMetadata>(
                            new DecoderBaseGetter(), new PageMetadataGetter(0)),
                        ProcessingHelper.CreateValueAnalyzer<PageMetadata, IJpeg2000ColorSpaceSpecification, bool>(
                            new Jpeg2000ColorSpaceGetter(),
                            ProcessingHelper.CreateValueComparer<IJpeg2000ColorSpaceSpecification, int>(
                                new Jpeg2000ColorSpaceTypeGetter(), ComparisonOperator.Equal, 19))) }),
                true, TriggerSeverity.Critical);
            // Holds when the bit depth from page 0 metadata is strictly above 38.
            jpeg2000BitDepthTrigger = ProcessingHelper.CreateTrigger<PdfImageResourceAsImageDecoderProcessingParams>(
                StringTable.DecodeText4264(),
                ProcessingHelper.CreateAndCondition<PdfImageResourceAsImageDecoderProcessingParams>(new PredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams>[] {
                    PdfAnalyzers.CreateIsJpeg2000ImageAnalyzer(),
                    ProcessingHelper.CreateValueComparer<PdfImageResourceAsImageDecoderProcessingParams, int>(
                        ProcessingHelper.CreateNestedPropertyGetter<PdfImageResourceAsImageDecoderProcessingParams, DecoderBase, int>(
                            new DecoderBaseGetter(),
                            ProcessingHelper.CreateNestedPropertyGetter<DecoderBase, PageMetadata, int>(
                                new PageMetadataGetter(0), new BitDepthGetter())),
                        ComparisonOperator.Greater, 38) }),
                true, TriggerSeverity.Critical);
            // Hands page 0 metadata of a JPEG 2000 image to BitDepthConsistencyAnalyzer.
            jpeg2000BitDepthConsistencyTrigger = ProcessingHelper.CreateTrigger<PdfImageResourceAsImageDecoderProcessingParams>(
                StringTable.DecodeText4274(),
                ProcessingHelper.CreateAndCondition<PdfImageResourceAsImageDecoderProcessingParams>(new PredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams>[] {
                    PdfAnalyzers.CreateIsJpeg2000ImageAnalyzer(),
                    ProcessingHelper.CreateValuePredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams, DecoderBase>(
                        new DecoderBaseGetter(),
                        ProcessingHelper.CreateValueAnalyzer<DecoderBase, PageMetadata, bool>(
                            new PageMetadataGetter(0), new BitDepthConsistencyAnalyzer())) }),
                true, TriggerSeverity.Critical);

            // transparency group trigger
            transparencyGroupTrigger = ProcessingHelper.CreateTrigger<PdfTreeNodeBase>(
                StringTable.DecodeText4284(),
                ProcessingHelper.CreateAndCondition<PdfTreeNodeBase>(new PredicateAnalyzer<PdfTreeNodeBase>[] {
                    ProcessingHelper.CreateValuePredicateAnalyzer<PdfTreeNodeBase, PdfTransparencyGroupAttributes>(
                        new TransparencyGroupGetter(),
                        new TransparencyGroupColorSpaceAnalyzer(StringTable.DecodeText0403())),
                    ProcessingHelper.CreateTriggerActivationPredicate<PdfTreeNodeBase>(
                        TriggerSeverity.Critical,
                        new IProcessingCommand<PdfTreeNodeBase>[] {
                            new PdfContentStreamCommand(
                                StringTable.DecodeText2243(),
                                new IProcessingCommand<PdfContentStreamProcessingParams>[] {
                                    ProcessingHelper.CreateTrigger<PdfContentStreamProcessingParams>(
                                        new ColorSpaceResourceAnalyzer(StringTable.DecodeText0403()), false, TriggerSeverity.Critical) }) }) }),
                true, TriggerSeverity.Critical);

            // document tree nodes trigger
            string treeNodesTriggerName = StringTable.DecodeText4294();
            // Has the same two-tree layout as colorSpaceCommands: preprocessing first, then a
            // collector. Here the collector gathers PdfTreeNodeBase nodes and feeds them to the
            // trigger made by CreateTreeNodeTrigger.
            IProcessingCommand<PdfDocument>[] treeNodeCommands = new IProcessingCommand<PdfDocument>[] {
                new PdfDocumentProcessingTree(
                    StringTable.DecodeText4304(),
                    new IProcessingCommandInfo[] { PdfAnalyzers.CreateDocumentPreprocessingCommand() }),
                new PdfDocumentProcessingTree(
                    StringTable.DecodeText4314(),
                    new IProcessingCommandInfo[] {
                        ProcessingHelper.CreateCollectorResultsAnalyzer<PdfDocument, PdfTreeNodeBase, PdfTreeNodeBase>(
                            PdfAnalyzers.CreateTreeNodeCollector(),
                            new IProcessingCommand<IEnumerable<PdfTreeNodeBase>>[] { CreateTreeNodeTrigger() }) })
            };
            // Like documentColorSpacesTrigger, its condition is an activation predicate over the
            // tree node commands at Critical severity. It is the last assignment, so every trigger
            // above is already assigned when it is built.
            documentTreeNodesTrigger = ProcessingHelper.CreateTrigger<PdfDocument>(
                treeNodesTriggerName,
                ProcessingHelper.CreateTriggerActivationPredicate<PdfDocument>(TriggerSeverity.Critical, treeNodeCommands),
                true, TriggerSeverity.Critical);
        }

        #endregion
        
    }
}
