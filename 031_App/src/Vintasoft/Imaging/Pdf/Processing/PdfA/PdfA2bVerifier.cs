using System;
using System.Collections.Generic;

using App.Text;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Processing.Analyzers;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Pdf.Tree.ColorSpaces;
using Vintasoft.Imaging.Pdf.Tree.DigitalSignatures;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Processing.Analyzers;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Verifies that PDF document conforms to ISO 19005-2 Level B standard (PDF/A-2b).
    /// </summary>
    public class PdfA2bVerifier : PdfAVerifier
    {
        #region Fields

        /// <summary>
        /// This field is the backing store for CurrentStage. Nothing else in this class reads or
        /// writes it.
        /// </summary>
        int _pdfAPart;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA2bVerifier"/> class.
        /// </summary>
        public PdfA2bVerifier()
            : base(StringTable.DecodeText2133(),
                StringTable.DecodeIccProfileText())
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA2bVerifier"/> class.
        /// </summary>
        /// <param name="profile1">ICC profile 1.</param>
        /// <param name="profile2">ICC profile 2.</param>
        protected PdfA2bVerifier(string profile1, string profile2)
            : base(profile1, profile2)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether trigger processes progress of command execution.
        /// </summary>
        protected override bool HasProgress
        {
            // This verifier does not report progress while the commands run.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the current stage.
        /// </summary>
        internal int CurrentStage
        {
            // Reads the stored stage value. This class never sets it itself, so its meaning
            // depends on the callers.
            get
            {
                return _pdfAPart;
            }
            // The value is stored as given, without any range check.
            set
            {
                _pdfAPart = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns commands for verification files that conforms PDF/A standard.
        /// </summary>
        /// <param name="stageIndex">Index of stage of verification.</param>
        /// <param name="stageName">Name of verification stage.</param>
        /// <returns>
        /// The verification commands info.
        /// </returns>
        protected override IProcessingCommandInfo[] GetVerificationCommands(int stageIndex, out string stageName)
        {
            // The stage index is zero-based but is shown one-based in the stage name, so stage 0
            // is reported as stage 1.
            stageName = string.Format(StringTable.DecodeText1824(), stageIndex + 1);
            // Only indices 0 and 1 produce commands. Any other index falls through to the null
            // return, so this verifier defines exactly two stages.
            if (stageIndex == 0)
            {
                // A list is used instead of a single array because the stage 0 commands come from
                // several sources: fixed checks, the metadata presence check, the virtual metadata
                // checks, the virtual embedded-file checks, and the optional-content checks.
                List<IProcessingCommandInfo> commands = new List<IProcessingCommandInfo>();

                // These are the fixed per-object checks. Each composite command groups triggers
                // that share one target type and one message. Triggers written for a narrower type
                // are cast to their own ProcessingCommand type and passed through ConvertTarget so
                // they can sit in a composite with a wider target. For example, the integer, real,
                // string and name limit triggers all run under PdfBasicObject.
                commands.AddRange(new IProcessingCommandInfo[]
                {
                    // XRef001 '%<FileHeader>' does not occur at offset 0 or version is greater than 1.7
                    new CompositeProcessingCommand<PdfDocument>(StringTable.DecodeText1834(),
                        PdfTriggers.FileHeaderDoesNotOccurAtOffset0OrVersionGreaterThan17,
                        PdfTriggers.FileHeaderNotFollowedByFourBinaryChars),

                    // XRef002 The file does not contain a file trailer that includes the ID key
                    new CompositeProcessingCommand<PdfDocument>(StringTable.DecodeText1844(),
                        PdfTriggers.FileTrailerIDEntryIsMissing,
                        PdfTriggers.FileTrailerIDEntryIsInvalid,
                        PdfTriggers.FileHasDataAfterLastEofMarker,
                        PdfTriggers.FileTrailerContainsEncryptEntry),

                    // XRef003 The file does not start with a valid xref table.
                    new CompositeProcessingCommand<PdfDocument>(StringTable.DecodeText1854(),
                        PdfTriggers.XrefTableHeaderIsInvalid),

                    // StrObj001 A hexadecimal string is invalid.
                    new CompositeProcessingCommand<PdfString>(StringTable.DecodeText3383(),
                        PdfTriggers.HexadecimalStringIsInvalid),

                    // StrObj006 - A lexical error in stream dictionary.
                    new CompositeProcessingCommand<PdfStream>(StringTable.DecodeText3393(),
                        PdfTriggers.StreamKeywordNotFollowedCRLFOrLF,
                        PdfTriggers.StreamEndstreamKeywordNotPrecededEol.ConvertTarget<PdfStream>(),
                        PdfTriggers.StreamLengthPropertyIsInvalid,
                        PdfTriggers.StreamRefersToExternalContent,
                        PdfTriggers.StreamUsesLzwCompression,
                        PdfTriggers.StreamUsesUnsupportedCompressionInPdfA2b),

                    // NamObj002 - A name is a malformed UTF-8 sequence.
                    new CompositeProcessingCommand<PdfName>(StringTable.DecodeText3403(),
                        PdfTriggers.NameIsInvalidUTF8CharacterSequence),

                    // NamObj003 - IndirectObject header or footer error
                    new CompositeProcessingCommand<PdfIndirectObject>(StringTable.DecodeText1864(),
                        PdfTriggers.IndirectObjectNumberAndGenerationUsesImproperSeparator,
                        PdfTriggers.IndirectObjectGenerationAndObjKeywordUsesImproperSeparator,
                        PdfTriggers.IndirectObjectNumberNotPrecededEol,
                        PdfTriggers.IndirectObjectEndobjKeywordNotPrecededEol,
                        PdfTriggers.IndirectObjectObjKeywordNotFollowedEol,
                        PdfTriggers.IndirectObjectEndobjKeywordNotFollowedEol),

                    // Using '{0}@Permissions' key in '{1}', according to Table 174 of ISO 32000-1.
                    new CompositeProcessingCommand<PdfDocumentCatalog>(StringTable.DecodeText3413(),
                        PdfTriggers.DocumentCatalogPermissionsHasKeysOtherThanUR3AndDocMDP,
                        PdfTriggers.DocumentCatalogPermissionsHasDocMDPThatContainsUnallowedKeys),

                    // Lim001 - An object exceeds a limit.
                    new CompositeProcessingCommand<PdfBasicObject>(StringTable.DecodeText3423(),
                        PdfTriggers.IntegerNumberTooHigh.ConvertTarget<PdfBasicObject>(),
                        PdfTriggers.IntegerNumberTooLow.ConvertTarget<PdfBasicObject>(),
                        PdfTriggers.RealNumberGreaterThan3d403e38.ConvertTarget<PdfBasicObject>(),
                        PdfTriggers.RealNumberLessThanMinus3d403e38.ConvertTarget<PdfBasicObject>(),
                        PdfTriggers.RealNumberCloserToZeroThan1d175eM38Positive.ConvertTarget<PdfBasicObject>(),
                        PdfTriggers.RealNumberCloserToZeroThan1d175eM38Negative.ConvertTarget<PdfBasicObject>(),
                        PdfTriggers.StringObjectLengthGreaterThan32767.ConvertTarget<PdfBasicObject>(),
                        PdfTriggers.NameObjectLengthGreaterThan127.ConvertTarget<PdfBasicObject>()),

                    // Lim003 - Invalid /MediaBox object.
                    new CompositeProcessingCommand<PdfPage>(StringTable.DecodeText3423(),
                        PdfTriggers.PageBoundariesSizeGreaterThan14400,
                        PdfTriggers.PageBoundariesSizeLessThan3),

                    // Lim005 - Too high level of nesting of 'q' operators in a content stream dictionary.
                    new CompositeProcessingCommand<PdfContentStreamProcessingParams>(StringTable.DecodeText3423(),
                        PdfTriggers.DepthOfSaveGraphicsStateOperatorsGreaterThan28),

                    // Lim010 - An object exceeds a limit.
                    new CompositeProcessingCommand<PdfTreeNodeBase>(StringTable.DecodeText3423(),
                        PdfTriggers.DeviceNColorSpaceComponentCountGreaterThan32.ConvertTarget<PdfTreeNodeBase>(),
                        PdfTriggers.CidFontUsesCidGreaterThan65535.ConvertTarget<PdfTreeNodeBase>()),

                    // Lim012 - Too large value of indirect object number.
                    new CompositeProcessingCommand<PdfDocument>(StringTable.DecodeText3423(),
                        PdfTriggers.IndirectObjectCountGreaterThan8388607),

                    // Operate001 - Content stream operator is not defined by PDF reference.
                    new CompositeProcessingCommand<PdfContentStreamCommandProcessingParams>(StringTable.DecodeText3434(),
                        PdfTriggers.ContentStreamOperatorIsNotDefinedInPdfReference,
                        PdfTriggers.ContentStreamNamedResourceIsMissing,
                        PdfTriggers.ContentStreamOperatorRiHasInvalidRenderingIntent),

                    // Operate002 - content stream resource is not associated with ResourceDictionary
                    new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(StringTable.DecodeText3434(),
                        PdfTriggers.ContentStreamResourceIsNotAssociatedWithResourcesOfContentTreeNode),

                    // XmpReq001 - Invalid output intents in catalog
                    new CompositeProcessingCommand<PdfDocumentCatalog>(StringTable.DecodeText3443(),
                        PdfTriggers.PdfAOutputIntentDestProfileIsMissing,
                        PdfTriggers.PdfAOutputIntentDestProfileIsCorrupt,
                        PdfTriggers.PdfXOutputIntentContainsDestOutputProfileRefKey,
                        PdfTriggers.OutputIntentsUseDifferentDestinationProfiles,
                        PdfTriggers.PdfAOutputIntentDestProfileIsNotSupportedInPdfA2),

                    // 6.2.2-t3-pass-AlternateInUseAsDeviceColourSpace
                    new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(StringTable.DecodeText3453(),
                        PdfTriggers.IccColorSpaceProfileInContentIsNotSupportsInPdf17),

                    // 6.2.3.3-t04-fail-e - fill/stroke color space operators allowed with OPM
                    new CompositeProcessingCommand<PdfContentStreamCommandProcessingParams>(StringTable.DecodeText3453(),
                        PdfTriggers.OverprintModeIs1WhenIccBasedCmykColorSpaceAndOverprintControlUsed),

                    // 6.2.3.3 - Color space used in content stream must be compatible with output intent
                    new CompositeProcessingCommand<PdfContentStreamCommandProcessingParams>(StringTable.DecodeText3463(),
                        PdfTriggers.ContentStreamCommandUsesColorSpaceIncompatibleWithOutputIntent),

                    // 6.2.4.4 - Tint transform/color space usage check / SpecCase: Change component name in DeviceN
                    new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(StringTable.DecodeText3473(),
                        PdfTriggers.SpotColorIsUsedInDeviceNColorSpaceButNotDefinedInColorants),

                    // 6.2.5 - Color space array is only of allowed form
                    new CompositeProcessingCommand<PdfTreeNodeBase>(StringTable.DecodeText3473(),
                        PdfAnalyzers.GetPdfColorSpacesVerificationAnalyzer()),

                    // 6.2.6 - Check all possible graphics state parameters dictionary keys
                    new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(StringTable.DecodeText3483(),
                        PdfTriggers.GraphicsStateParametersContainHtpKey,
                        PdfTriggers.GraphicsStateParametersContainTransferFunction,
                        PdfTriggers.GraphicsStateParametersHalftoneTypeNotIs1Or5,
                        PdfTriggers.GraphicsStateParametersHalftoneContainsHalftoneNameKey,
                        PdfTriggers.GraphicsStateParametersRenderingIntentIsInvalid),

                    // 6.2.7 - Check all possible image keys
                    new CompositeProcessingCommand<PdfImageResource>(StringTable.DecodeText3493(),
                        PdfTriggers.ImageResourceHasAlternatesProperty,
                        PdfTriggers.ImageResourceHasOpiProperty,
                        PdfTriggers.ImageInterpolationUsed,
                        PdfTriggers.ImageRenderingIntentIsInvalid),

                    // 6.2.7 - Check that image does not use JPEG2000 compression
                    new CompositeProcessingCommand<PdfImageResource>(StringTable.DecodeText3503(),
                        PdfTriggers.InlineImageUsesJpeg2000Compression),

                    // 6.2.9 - Check embedded JPEG2000 image
                    new CompositeProcessingCommand<PdfImageResourceAsImageDecoderProcessingParams>(StringTable.DecodeText3503(),
                        PdfTriggers.Jpeg2000ImageResourceIsNotJPXBaseline,
                        PdfTriggers.Jpeg2000ImageResourceWidthDoesNotMatchCorrespondingWidthInJpeg2000Data,
                        PdfTriggers.Jpeg2000ImageResourceHeightDoesNotMatchCorrespondingHeightInJpeg2000Data,
                        PdfTriggers.Jpeg2000ImageResourceColorComponentCountDoesNotMatchColorComponentCountInJpeg2000Data,
                        PdfTriggers.Jpeg2000ImageResourceColorComponentCountInJpeg2000DataIsNot1Or3Or4,
                        PdfTriggers.Jpeg2000DataHasSeveralColorSpaceSpecificationWithApproxFieldValue1,
                        PdfTriggers.Jpeg2000DataSpecifiedColorSpaceSpecificationUsesIccProfileAndIccProfileDoesNotConformToPdf17,
                        PdfTriggers.Jpeg2000DataPreferredColorSpaceSpecificationMethodEntryIsNot1Or2Or3,
                        PdfTriggers.Jpeg2000DataEnumeratedColorSpace19Used,
                        PdfTriggers.Jpeg2000DataBitsPerChannelGreaterThan38,
                        PdfTriggers.Jpeg2000DataHasDifferentBitDepthOfColorChannels),

                    // 6.2.9-t8 SpecCase - Form XObject dictionary with OPI key
                    new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(StringTable.DecodeText3513(),
                        PdfTriggers.FormXObjectHasOpiProperty,
                        PdfTriggers.FormXObjectHasSubtype2PropertyWithValuePS,
                        PdfTriggers.FormXObjectHasPSProperty),

                    // 6.2.9-t9 SpecCase - Form XObject dictionary with Ref key
                    new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(StringTable.DecodeText3523(),
                        PdfTriggers.FormXObjectHasRefProperty),

                    // 6.2.9-t10 ISO Spec -Form XObject dictionaries referring to external files not permitted
                    new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(StringTable.DecodeText3533(),
                        PdfTriggers.FormXObjectHasSubtypePropertyWithValuePS),

                    // 6.2.10 - Check group attributes for transparency in a page object
                    new CompositeProcessingCommand<PdfPage>(StringTable.DecodeText3543(),
                        PdfTriggers.PageUsesTransparencyAndPdfAOutputIntentIsNotSpecified),

                    // 6.2.10 - Check group attributes for transparency
                    new CompositeProcessingCommand<PdfTreeNodeBase>(StringTable.DecodeText3543(),
                        PdfTriggers.TransparencyGroupAttributesColorSpaceIncompatibleWithPdfAOutputIntent),

                    // BlendMode Non-Compatible (fail b)
                    new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(StringTable.DecodeText3543(),
                        PdfTriggers.GraphicsStateParametersBlendingModeIsNotSpecifiedInPdf17),

                    // Check that fonts are valid
                    new CompositeProcessingCommand<PdfFontProcessingParams>(StringTable.DecodeText3553(),
                        PdfTriggers.PdfFontIsBad),

                    // 6.3.5 - Check that all the referenced CMaps that are not embedded are predefined and consistent with data stored in the font
                    new CompositeProcessingCommand<PdfFontProcessingParams>(StringTable.DecodeText3563(),
                        PdfTriggers.CompositeFontCidAndCMapHasDifferentRegistryOrOrderingOrIncompatibleSupplement.ConvertTarget<PdfFontProcessingParams>(new PdfFontAnalyzer()),
                        PdfTriggers.Type2CidFontCidToGidMapIsMissing,
                        PdfTriggers.CompositeFontCMapIsUndefined.ConvertTarget<PdfFontProcessingParams>(new PdfFontAnalyzer()),
                        PdfTriggers.FontWModeValuesAreInconsistent.ConvertTarget<PdfFontProcessingParams>(new PdfFontAnalyzer()),
                        PdfTriggers.CompositeFontCMapUsesNotPredefinedCMap.ConvertTarget<PdfFontProcessingParams>(new PdfFontAnalyzer())),

                    // Check that font programs are embedded and contain all needed glyphs
                    new CompositeProcessingCommand<PdfFontProcessingParams>(StringTable.DecodeText3573(),
                        PdfTriggers.FontProgramOfVisibleFontIsNotEmbedded,
                        PdfTriggers.EmbeddedFontDoesNotContainAllNeededGlyphs,
                        PdfTriggers.Type1FontCharSetIsWrong,
                        PdfTriggers.CidFontCidSetIsWrong),

                    // 6.3.6.3 - Check that the glyph widths in the font and in the PDF font dictionary match
                    new CompositeProcessingCommand<PdfFontProcessingParams>(StringTable.DecodeText3583(),
                        PdfTriggers.FontWidthInfoMismatch),

                    // 6.3.2.3 - Check that font dictionaries encodings are supported
                    new CompositeProcessingCommand<PdfFontProcessingParams>(StringTable.DecodeText3593(),
                        PdfTriggers.NonSymbolicTrueTypeFontDoesNotUseMacRomanOrWinAnsiEncoding,
                        PdfTriggers.NonSymbolicTrueTypeFontHasDifferencesWithNamesOutOfAdobeGlyphList,
                        PdfTriggers.NonSymbolicTrueTypeFontWithDifferencesDoesNotHaveMsUnicodeCmap,
                        PdfTriggers.SymbolicTrueTypeFontHasEncoding,
                        PdfTriggers.SymbolicTrueTypeFontDoesNotHaveExactlyOneEncodingTableAndNoMsSymbol),

                    // 6.3.7 - Check Notdef glyph
                    new CompositeProcessingCommand<PdfFontProcessingParams>(StringTable.DecodeText3603(),
                        PdfTriggers.EmbeddedFontUsesNotdefGlyph),

                    // 6.4 - Check that annotations for forbidden types.
                    new CompositeProcessingCommand<PdfAnnotation>(StringTable.DecodeText3613(),
                        PdfTriggers.AnnotationTypeNotPermittedInPdfA2),

                    // 6.5 - Check annotation flags
                    new CompositeProcessingCommand<PdfAnnotation>(StringTable.DecodeText3623(),
                        PdfTriggers.AnnotationIsNotPopupAndFlagsEntryIsMissing,
                        PdfTriggers.AnnotationHasFlagsAndPrintFlagIsNotSet,
                        PdfTriggers.AnnotationHiddenFlagIsSet,
                        PdfTriggers.AnnotationInvisibleFlagIsSet,
                        PdfTriggers.AnnotationToggleNoViewFlagIsSet,
                        PdfTriggers.AnnotationNoViewFlagIsSet),

                    // 6.5.2-t04-fail-d AppearanceCase - Widget annotation appearance not normal
                    new CompositeProcessingCommand<PdfAnnotation>(StringTable.DecodeText3633(),
                        PdfTriggers.AnnotationShallHaveAppearanceButAppearanceIsMissing,
                        PdfTriggers.AnnotationAppearanceContainsNotNormalStates,
                        PdfTriggers.AnnotationAppearanceNormalStateIsMissing,
                        PdfTriggers.AnnotationAppearanceNormalStateIsInvalid),

                    // 6.6.1-t1 FormCase - Form field with value event from AA and event from A
                    new CompositeProcessingCommand<PdfInteractiveFormField>(StringTable.DecodeText3643(),
                        PdfTriggers.FormFieldHasActivationAction,
                        PdfTriggers.FormFieldHasAdditionalActions),

                    // 6.6.2 - Check ACroForm NeedAppearances flag
                    new CompositeProcessingCommand<PdfDocumentInteractiveForm>(StringTable.DecodeText3643(),
                        PdfTriggers.NeedAppearancesFlagIsTrue),

                    // 6.7.2-Fail-a-XfaKey  - Forbid dynamic XML-Forms in PDF/A-2 - XFA Key present
                    new CompositeProcessingCommand<PdfDocumentInteractiveForm>(StringTable.DecodeText3653(),
                        PdfTriggers.DocumentInteractiveFormHasXFAKey),

                    // Document catalog must not contain NeedsRendering key
                    new CompositeProcessingCommand<PdfDocumentCatalog>(StringTable.DecodeText3653(),
                        PdfTriggers.DocumentCatalogHasNeedsRenderingKey),

                    // Check digital signatures
                    new CompositeProcessingCommand<PdfSignatureInformation>(StringTable.DecodeText3663(),
                        PdfTriggers.DigitalSignaturePKCS7BinaryDataObjectIsInvalid,
                        PdfTriggers.DigitalSignatureDoesNotCoverWholeDocument,
                        PdfTriggers.DigitalSignatureIsNotValid),

                    // Check that actions of forbidden types are not used
                    new CompositeProcessingCommand<PdfAction>(StringTable.DecodeText3673(),
                        PdfTriggers.ActionTypeIsLaunch,
                        PdfTriggers.ActionTypeIsSound,
                        PdfTriggers.ActionTypeIsMovie,
                        PdfTriggers.ActionTypeIsResetForm,
                        PdfTriggers.ActionTypeIsImportData,
                        PdfTriggers.ActionTypeIsHide,
                        PdfTriggers.ActionTypeIsSetOCGState,
                        PdfTriggers.ActionTypeIsRendition,
                        PdfTriggers.ActionTypeIsTrans,
                        PdfTriggers.ActionTypeIsGoTo3DView,
                        PdfTriggers.ActionTypeIsJavaScript,
                        PdfTriggers.ActionTypeIsSetState,
                        PdfTriggers.ActionTypeIsNOP,
                        PdfTriggers.NamedActionHasNonstandardName.ConvertTarget<PdfAction>()),

                    // Document-level JavaScripts are not allowed
                    new CompositeProcessingCommand<PdfDocumentCatalog>(StringTable.DecodeText3673(),
                        PdfTriggers.DocumentHasDocumentLevelJavaScripts),

                    // Additional actions of widget annotations are not allowed
                    new CompositeProcessingCommand<PdfWidgetAnnotation>(StringTable.DecodeText3683(),
                        PdfTriggers.WidgetAnnotationHasAdditionalActions),

                    // Additional actions of document catalog are not allowed
                    new CompositeProcessingCommand<PdfDocumentCatalog>(StringTable.DecodeText3683(),
                        PdfTriggers.DocumentCatalogHasAdditionalActions),

                    // Additional actions of pages are not allowed
                    new CompositeProcessingCommand<PdfPage>(StringTable.DecodeText3683(),
                        PdfTriggers.PageHasAdditionalActions),
                }
                );

                // Document metadata must be present
                commands.Add(new CompositeProcessingCommand<PdfDocumentCatalog>(StringTable.DecodeText1784(),
                    PdfTriggers.DocumentMetadataIsMissing));

                // This call is virtual, so derived verifiers can replace the metadata checks. The
                // list it returns reads the part and conformance triggers through the virtual
                // getters below. The metadata presence check added just above is not part of that
                // list and therefore always runs.
                commands.AddRange(GetVerificationCommandInfos());
                // The embedded-file checks are also virtual, which lets a derived verifier apply a
                // different rule to attached files without rebuilding the rest of stage 0.
                commands.AddRange(GetEmbeddedFilesVerificationCommands());

                // The optional-content, alternate-presentation and requirements checks come after
                // the virtual groups, so they stay in stage 0 whatever the overrides return.
                commands.AddRange(new IProcessingCommandInfo[]
                {
                    // OCGConfig003 - Verify that names of OCG configuration parameters is unique.
                    new CompositeProcessingCommand<PdfOptionalContentProperties>(StringTable.DecodeText3693(),
                        PdfTriggers.OptionalContentPropertiesHaveNotUniqueConfigurationNames),

                    // OCGConfig001 - Verify that there is an element in the Organisation Order array for all the optional content groups of the document.
                    // OCGConfig002 - Verify that no optional content configuration dictionaries contain the AS key or event type.
                    new CompositeProcessingCommand<PdfOptionalContentConfiguration>(StringTable.DecodeText3693(),
                        PdfTriggers.OptionalContentConfigurationOrderDoesNotContainAllOCGsOfDocument,
                        PdfTriggers.OptionalContentConfigurationContainsUsageApplicationDictionaries),

                    // 6.15-t01-fail-addprop_w_ncontent - Forbid adding PresSteps with normal content
                    new CompositeProcessingCommand<PdfDocumentCatalog>(StringTable.DecodeText3703(),
                        PdfTriggers.DocumentHasAlternatePresentations),

                    // 6.15-t01-fail-addprop_w_ncontent - page PresSteps
                    new CompositeProcessingCommand<PdfPage>(StringTable.DecodeText3703(),
                        PdfTriggers.PageHasPresStepsEntry),

                    // 6.16-t01 - Document contains requirements
                    new CompositeProcessingCommand<PdfDocumentCatalog>(StringTable.DecodeText3713(),
                        PdfTriggers.DocumentHasRequirements),
                }
                );
                // The commands are returned in the order they were added above.
                return commands.ToArray();
            }
            else if (stageIndex == 1)
            {
                // Stage 1 checks the document as a whole. It collects every colour space found by
                // the colour-space analyzer and passes the whole collection to one trigger, so the
                // rule is checked across all colour spaces together rather than one object at a
                // time as in stage 0. The trigger is created with severity Error.
                return new IProcessingCommandInfo[]
                {
                    // 6.2.4.4 - Check color spaces used in document
                    new CompositeProcessingCommand<PdfDocument>(StringTable.DecodeText3473(),
                        ProcessingHelper.CreateCollectorResultsAnalyzer<PdfDocument, PdfTreeNodeBase, PdfColorSpace>(PdfAnalyzers.GetPdfColorSpacesVerificationAnalyzer(),
                            new IProcessingCommand<IEnumerable<PdfColorSpace>>[]
                            {
                                ProcessingHelper.CreateTrigger<IEnumerable<PdfColorSpace>>(new ColorSpaceCollectionAnalyzer(),
                                    true, TriggerSeverity.Error)
                            })
                    ),
                };
            }
            // A null return means no commands are defined for this index. This is the case for
            // every index other than 0 and 1.
            return null;
        }

        /// <summary>
        /// Returns command for verification embedded files in PDF document that conforms PDF/A standard.
        /// </summary>
        /// <returns>The verification commands info.</returns>
        protected virtual IProcessingCommandInfo[] GetEmbeddedFilesVerificationCommands()
        {
            // The embedded-file checks fall into two groups. The first checks the attached file
            // itself: it must be a PDF document, and that document is checked for PDF/A-1b
            // conformance. The second checks the file specification that holds an EF entry: it
            // must have the F and UF entries and a Desc entry.
            return new IProcessingCommandInfo[]
            {
                // 6.8-t01-fail-e - EmbedFileNotPDF/A-1
                new CompositeProcessingCommand<PdfEmbeddedFile>(StringTable.DecodeText3313(),
                    PdfTriggers.EmbeddedFileIsNotPdfDocument,
                    PdfTriggers.EmbeddedPdfDocumentDoesNotConformToPdfA1b),

                // 6.8-t01-fail-e3 - EFNotReferenced - /F, /UF keys missed
                // 6.8-t13-fail-e SpecCase - Embedded file specification dictionary which has no Desc entry
                new CompositeProcessingCommand<PdfEmbeddedFileSpecification>(StringTable.DecodeText3313(),
                    PdfTriggers.FileSpecificationDictionaryContainsEfAndNotContainsFAndUfEntry,
                    PdfTriggers.FileSpecificationDictionaryContainsEfAndNotContainsDescEntry)
            };
        }
        /// <summary>
        /// Every verification tree built by this verifier is a PdfA2ProcessingTree, whatever
        /// commands it is given.
        /// </summary>
        protected override ProcessingCommandTree<PdfDocument> CreateProcessingTree(string name, params IProcessingCommandInfo[] commands)
        {
            // The name and commands are passed on unchanged.
            return new PdfA2ProcessingTree(name, commands);
        }
        /// <summary>
        /// This is a virtual hook that GetVerificationCommandInfos uses to check the conformance
        /// value in the identification schema. A derived verifier can return a different trigger
        /// here without duplicating the metadata command list.
        /// </summary>
        protected override Trigger<PdfXmpMetadata> GetPdfAIdentificationSchemaConformanceTrigger()
        {
            // Accepts the B, U or A conformance values, as the trigger name states.
            return PdfTriggers.XmpMetadataPdfAIdentificationSchemaConformanceIsNotBUOrA;
        }
        /// <summary>
        /// This is a virtual hook for the part-number check in the identification schema. It is
        /// read inside GetVerificationCommandInfos, so an override changes that one check only.
        /// </summary>
        protected override Trigger<PdfXmpMetadata> GetPdfAIdentificationSchemaPartTrigger()
        {
            // Requires part 2.
            return PdfTriggers.XmpMetadataPdfAIdentificationSchemaPartIsNot2;
        }

        /// <summary>
        /// Builds the XMP metadata checks used in stage 0. This includes a bare trigger for
        /// property values, which needs no composite wrapper. The identification schema group first
        /// requires the entry, its prefix and the part and conformance properties, and then checks
        /// their values through the virtual getters.
        /// </summary>
        internal override IProcessingCommandInfo[] GetVerificationCommandInfos()
        {
            // A new array is built on each call, so the stage 0 list never shares instances with
            // earlier calls.
            return new IProcessingCommandInfo[]
            {
                #region Metadata

                // XmpMeta003 - Invalid XMP metadata.
                new CompositeProcessingCommand<PdfXmpMetadata>(StringTable.DecodeText1784(),
                    PdfTriggers.XmpMetadataIsBad,
                    PdfTriggers.MetadataDoesNotConformToXmp,
                    PdfTriggers.XmpMetadataHeaderHasBytesAttribute,
                    PdfTriggers.XmpMetadataHeaderHasEncodingAttribute),

                // Some XMP schemas are not defined in extension schema container.
                // Some XMP properties are not defined in their schemas.
                new CompositeProcessingCommand<XmpTopLevelPropertyVerifierParams>(StringTable.DecodeText1794(),
                    PdfTriggers.XmpMetadataSchemaIsNotDefined,
                    PdfTriggers.XmpPropertyIsNotDefinedInSchema),

                // Wrong type or value of XMP property.
                PdfTriggers.XmpPropertyValueDoesNotMatchDefinition,

                // Extension schema description is wrong.
                new CompositeProcessingCommand<XmpWithExtensionSchemasVerifierParams>(StringTable.DecodeText1804(),
                    PdfTriggers.XmpMetadataExtensionSchemaDescriptionIsNotValid),

                // PDF/A-2 identification schema is not valid in PDF/A-2b document.
                new CompositeProcessingCommand<PdfXmpMetadata>(StringTable.DecodeText1814(),
                    PdfTriggers.XmpMetadataDoesNotHavePdfAEntry,
                    PdfTriggers.XmpMetadataPdfAIdentificationSchemaPrefixIsWrong,
                    PdfTriggers.XmpMetadataPdfAIdentificationSchemaHasNoPartProperty,
                    GetPdfAIdentificationSchemaPartTrigger(),
                    PdfTriggers.XmpMetadataPdfAIdentificationSchemaHasNoConformanceProperty,
                    GetPdfAIdentificationSchemaConformanceTrigger()),
                #endregion
            };
        }
        #endregion
    }
}
