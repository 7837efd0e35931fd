/*
 * Builds the single-stage command list that a PDF/A-1b check runs over a PDF document, and
 * supplies the XMP metadata commands, the two PDF/A identification triggers and the processing
 * tree that the base verifier uses. Each command is a CompositeProcessingCommand bound to one
 * target type, such as the document, the catalog, a stream, a font, an annotation or XMP metadata,
 * and it groups the triggers that apply to that target. ConvertTarget lets a command written for a
 * broad target, such as PdfBasicObject or PdfTreeNodeBase, reach triggers written for a narrower
 * type. GetVerificationCommands calls GetVerificationCommandInfos partway through, and that method
 * in turn calls the two virtual trigger getters. A subclass built through the protected
 * constructor can therefore change the part and conformance checks without rebuilding the rest of
 * the list.
 */
using System.Collections.Generic;

using App.Text;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf.Processing.Analyzers;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Processing.Analyzers;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.ColorSpaces;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Provides the verification of input PDF document conformance to the PDF-A-1b standard.
    /// </summary>
    public class PdfA1bVerifier : PdfAVerifier
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PdfA1bVerifier class.
        /// </summary>
        public PdfA1bVerifier()
            : base(StringTable.DecodeText0363(), StringTable.DecodeDescriptionText())
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfA1bVerifier class.
        /// </summary>
        protected PdfA1bVerifier(string name, string description)
            : base(name, description)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Backing field for ConformanceLevel; as an int field it holds 0 until a value is
        /// assigned.
        /// </summary>
        int conformanceLevel;
        /// <summary>
        /// Gets or sets the conformance level of PDF-A standard,
        /// which is supported by PDF-A verifier.
        /// </summary>
        internal int ConformanceLevel
        {
            // Returns the stored value as is, with no computation and no fallback.
            get
            {
                // Reads the field directly, so the result is 0 if the setter was never called.
                return conformanceLevel;
            }
            // Stores any int without a range check; negative or out-of-range levels are kept as
            // given.
            set
            {
                // Overwrites the previous level; nothing else in this class is updated when the
                // value changes.
                conformanceLevel = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets the verification commands of the specified verification stage.
        /// </summary>
        /// <param name="stageIndex">The 0-based stage index.</param>
        /// <param name="stageName">The stage name.</param>
        /// <returns>If this method return null,
        /// then no more verification stages exists.</returns>
        protected override IProcessingCommandInfo[] GetVerificationCommands(int stageIndex,
            out string stageName)
        {
            // The out parameter is assigned before the index test because C# requires an out
            // argument to be set on every return path, including the early null return below. Any
            // stage index therefore receives the same string-table name, even one past the last
            // stage.
            stageName = StringTable.DecodeText1944();
            // This verifier has exactly one stage, so only index 0 yields commands. For example,
            // stageIndex 0 builds the full list, while 1, 2 or a negative index returns null at
            // once, which the summary above defines as the end of the stages.
            if (stageIndex != 0)
                return null;

            // Collects every command of the single stage in a fixed order: file syntax and limits,
            // graphics, fonts, transparency, annotations and actions, catalog metadata, the XMP
            // commands, and then the interactive-form commands. Several entries reuse one
            // string-table name across different target types, such as the limit checks on basic
            // objects, content-stream parameters, tree nodes and the document, so a name alone
            // does not identify one command.
            List<IProcessingCommandInfo> commandInfos = new List<IProcessingCommandInfo>();

            // ====================================
            //                FILE SYNTAX
            // ====================================
            commandInfos.AddRange(new IProcessingCommandInfo[]
            {
            new CompositeProcessingCommand<PdfDocument>(StringTable.DecodeText1834(),
                    PdfTriggers.FileHeaderDoesNotOccurAtOffset0,
                    PdfTriggers.FileHeaderNotFollowedByFourBinaryChars),
            new CompositeProcessingCommand<PdfDocument>(StringTable.DecodeText1844(),
                    PdfTriggers.FileTrailerIDEntryIsMissing,
                    PdfTriggers.FileTrailerContainsEncryptEntry,
                    PdfTriggers.FileHasDataAfterLastEofMarker,
                    PdfTriggers.XrefMainTrailerIdAndLinearizationInfoTrailerIdIsMismatch),
            new CompositeProcessingCommand<PdfDocument>(StringTable.DecodeText1854(),
                    PdfTriggers.FileUsesCrossReferenceStreams,
                    PdfTriggers.FileUsesCompressedObjectStreams,
                    PdfTriggers.XrefTableSubsectionHeaderIsInvalid,
                    PdfTriggers.XrefTableHeaderIsInvalid),
            new CompositeProcessingCommand<PdfString>(StringTable.DecodeText3383(),
                    PdfTriggers.HexadecimalStringIsInvalid),
            new CompositeProcessingCommand<PdfStream>(StringTable.DecodeText3393(),
                    PdfTriggers.StreamKeywordNotFollowedCRLFOrLF,
                    PdfTriggers.StreamEndstreamKeywordNotPrecededEol.ConvertTarget<PdfStream>(),
                    PdfTriggers.StreamLengthPropertyIsInvalid,
                    PdfTriggers.StreamRefersToExternalContent),
            new CompositeProcessingCommand<PdfIndirectObject>(StringTable.DecodeText1954(),
                    PdfTriggers.IndirectObjectNumberAndGenerationUsesImproperSeparator,
                    PdfTriggers.IndirectObjectGenerationAndObjKeywordUsesImproperSeparator,
                    PdfTriggers.IndirectObjectNumberNotPrecededEol,
                    PdfTriggers.IndirectObjectEndobjKeywordNotPrecededEol,
                    PdfTriggers.IndirectObjectObjKeywordNotFollowedEol,
                    PdfTriggers.IndirectObjectEndobjKeywordNotFollowedEol),
            new CompositeProcessingCommand<PdfStream>(StringTable.DecodeText375(),
                    PdfTriggers.StreamUsesLzwCompression,
                    PdfTriggers.StreamUsesJpeg2000Compression),
            new CompositeProcessingCommand<PdfDocumentCatalog>(StringTable.DecodeText0014(),
                    PdfTriggers.DocumentCatalogHasEmbeddedFiles),
            new CompositeProcessingCommand<PdfEmbeddedFileSpecification>(StringTable.DecodeText0014(),
                    PdfTriggers.FileSpecificationDictionaryContainsEfEntry),
            new CompositeProcessingCommand<PdfBasicObject>(StringTable.DecodeText0264(),
                    CompositeProcessingCommand<PdfBasicObject>.ConvertTarget<PdfIntegerNumber>(StringTable.DecodeText0273(),
                        PdfTriggers.IntegerNumberTooHigh,
                        PdfTriggers.IntegerNumberTooLow),
                    CompositeProcessingCommand<PdfBasicObject>.ConvertTarget<PdfRealNumber>(StringTable.DecodeText0284(),
                        PdfTriggers.RealNumberGreaterThan32767,
                        PdfTriggers.RealNumberLessThanMinus32767,
                        PdfTriggers.RealNumberTooSmallPositive,
                        PdfTriggers.RealNumberTooSmallNegative),
                    CompositeProcessingCommand<PdfBasicObject>.ConvertTarget<PdfName>(StringTable.DecodeText0294(),
                        PdfTriggers.NameObjectLengthGreaterThan127),
                    CompositeProcessingCommand<PdfBasicObject>.ConvertTarget<PdfArray>(StringTable.DecodeText0304(),
                        PdfTriggers.ArrayElementCountGreaterThan8191),
                    CompositeProcessingCommand<PdfBasicObject>.ConvertTarget<PdfDictionary>(StringTable.DecodeText0314(),
                        PdfTriggers.DictionaryItemCountGreaterThan4095),
                    CompositeProcessingCommand<PdfBasicObject>.ConvertTarget<PdfString>(StringTable.DecodeText0324(),
                        PdfTriggers.StringObjectLengthGreaterThan65535)),
            new CompositeProcessingCommand<PdfContentStreamProcessingParams>(StringTable.DecodeText0264(),
                    PdfTriggers.DepthOfSaveGraphicsStateOperatorsGreaterThan28),
            new CompositeProcessingCommand<PdfTreeNodeBase>(StringTable.DecodeText0264(),
                    PdfTriggers.DeviceNColorSpaceComponentCountGreaterThan8.ConvertTarget<PdfTreeNodeBase>(),
                    PdfTriggers.CidFontUsesCidGreaterThan65535.ConvertTarget<PdfTreeNodeBase>()),
            new CompositeProcessingCommand<PdfDocument>(StringTable.DecodeText0264(),
                    PdfTriggers.IndirectObjectCountGreaterThan8388607),
            CompositeProcessingCommand<PdfDocument>.ConvertTarget<PdfDocumentCatalog>(StringTable.DecodeText0024(),
                    new PdfDocumentCatalogAnalyzer(),
                    PdfTriggers.DocumentCatalogHasOCProperties),
            new CompositeProcessingCommand<PdfDocumentCatalog>(StringTable.DecodeText0094(),
                    PdfTriggers.OutputIntentsUseDifferentDestinationProfiles,
                    PdfTriggers.PdfAOutputIntentDestProfileIsMissing,
                    PdfTriggers.PdfAOutputIntentDestProfileIsCorrupt,
                    PdfTriggers.PdfAOutputIntentDestProfileIsNotSupportedInPdf14),
                    });

            // =============================================
            //                GRAPHICS
            // =============================================
            commandInfos.AddRange(new IProcessingCommandInfo[]
            {
            new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(StringTable.DecodeText0114(),
                    PdfTriggers.IccColorSpaceProfileInContentDoesNotConformToPdf14),
            new CompositeProcessingCommand<PdfContentStreamCommandProcessingParams>(StringTable.DecodeText0124(),
                    PdfTriggers.ContentStreamCommandUsesColorSpaceIncompatibleWithOutputIntent),
            new CompositeProcessingCommand<PdfImageResource>(StringTable.DecodeText0104(),
                    PdfTriggers.ImageResourceHasAlternatesProperty,
                    PdfTriggers.ImageResourceHasOpiProperty,
                    PdfTriggers.ImageInterpolationUsed,
                    PdfTriggers.ImageRenderingIntentIsInvalid),
            new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(StringTable.DecodeText0134(),
                    PdfTriggers.FormXObjectHasOpiProperty,
                    PdfTriggers.FormXObjectHasSubtype2PropertyWithValuePS,
                    PdfTriggers.FormXObjectHasPSProperty),
            new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(StringTable.DecodeText0144(),
                    PdfTriggers.FormXObjectHasRefProperty),
            new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(StringTable.DecodeText0154(),
                    PdfTriggers.FormXObjectHasSubtypePropertyWithValuePS),
            new CompositeProcessingCommand<PdfContentStreamCommandProcessingParams>(StringTable.DecodeText0164(),
                    PdfTriggers.ContentStreamOperatorUsesTransferFunction),
            new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(StringTable.DecodeText0164(),
                    PdfTriggers.GraphicsStateParametersContainTransferFunction,
                    PdfTriggers.GraphicsStateParametersRenderingIntentIsInvalid),
            new CompositeProcessingCommand<PdfContentStreamCommandProcessingParams>(StringTable.DecodeText0174(),
                    PdfTriggers.ContentStreamOperatorIsNotDefinedInPdfReference,
                    PdfTriggers.ContentStreamNamedResourceIsMissing,
                    PdfTriggers.ContentStreamOperatorRiHasInvalidRenderingIntent),
            new CompositeProcessingCommand<PdfFontProcessingParams>(StringTable.DecodeText0184(),
                    PdfTriggers.PdfFontIsBad,
                    PdfTriggers.FontTypeIsOpenType),
            new CompositeProcessingCommand<PdfFontProcessingParams>(StringTable.DecodeText0194(),
                    PdfTriggers.CompositeFontCidAndCMapIncompatible.
                        ConvertTarget<PdfFontProcessingParams>(new PdfFontAnalyzer()),
                    PdfTriggers.Type2CidFontCidToGidMapIsMissing,
                    PdfTriggers.CompositeFontCustomCMapIsNotEmbedded.
                        ConvertTarget<PdfFontProcessingParams>(new PdfFontAnalyzer()),
                    PdfTriggers.FontWModeValuesAreInconsistent.
                        ConvertTarget<PdfFontProcessingParams>(new PdfFontAnalyzer())),
            new CompositeProcessingCommand<PdfFontProcessingParams>(StringTable.DecodeText0204(),
                    PdfTriggers.FontProgramOfVisibleFontIsNotEmbedded),
            new CompositeProcessingCommand<PdfFontProcessingParams>(StringTable.DecodeText0214(),
                    PdfTriggers.EmbeddedFontDoesNotContainAllNeededGlyphs,
                    PdfTriggers.Type1FontCharSetMissing,
                    PdfTriggers.Type1FontCharSetIsWrong,
                    PdfTriggers.CidFontCidSetIsMissing,
                    PdfTriggers.CidFontCidSetIsIncomplete),
            new CompositeProcessingCommand<PdfFontProcessingParams>(StringTable.DecodeText0224(),
                    PdfTriggers.FontWidthInfoMismatch),
            new CompositeProcessingCommand<PdfFontProcessingParams>(StringTable.DecodeText0234(),
                    PdfTriggers.NonSymbolicTrueTypeFontDoesNotUseMacRomanOrWinAnsiEncoding,
                    PdfTriggers.NonSymbolicTrueTypeFontHasEncodingDifferences,
                    PdfTriggers.SymbolicTrueTypeFontHasEncoding,
                    PdfTriggers.SymbolicTrueTypeFontDoesNotHaveExactlyOneEncodingTable),
            new CompositeProcessingCommand<PdfGraphicsStateParameters>(StringTable.DecodeText0244(),
                    PdfTriggers.GraphicsStateParametersHaveSoftMask,
                    PdfTriggers.GraphicsStateParametersHaveNotNormalBlendingMode,
                    PdfTriggers.GraphicsStateParametersHaveNonStrokingAlphaConstant,
                    PdfTriggers.GraphicsStateParametersHaveStrokingAlphaConstant),
            // transparency
            new CompositeProcessingCommand<PdfTreeNodeBase>(StringTable.DecodeText0244(),
                    PdfTriggers.ImageResourceHasSMaskProperty.ConvertTarget<PdfTreeNodeBase>(),
                    PdfTriggers.FormXObjectHasTransparencyGroup.ConvertTarget<PdfTreeNodeBase>(),
                    PdfTriggers.PageHasTransparencyGroup.ConvertTarget<PdfTreeNodeBase>()),
            // annotations
            new CompositeProcessingCommand<PdfAnnotation>(StringTable.DecodeText0034(),
                    PdfTriggers.AnnotationTypeNotPermittedInPdfA1),
            new CompositeProcessingCommand<PdfAnnotation>(StringTable.DecodeText0044(),
                    PdfTriggers.AnnotationUsesTransparency,
                    PdfTriggers.AnnotationContainsCAKeyWithValueOtherThan1,
                    PdfTriggers.AnnotationFlagsEntryIsMissing,
                    PdfTriggers.AnnotationPrintFlagIsNotSet,
                    PdfTriggers.AnnotationHiddenFlagIsSet,
                    PdfTriggers.AnnotationInvisibleFlagIsSet,
                    PdfTriggers.AnnotationNoViewFlagIsSet,
                    PdfTriggers.AnnotationAppearanceContainsNotNormalStates,
                    PdfTriggers.AnnotationAppearanceNormalStateIsMissing,
                    PdfTriggers.AnnotationAppearanceNormalStateIsInvalid,
                    PdfTriggers.AnnotationHasCEntryButPdfAOutputIntentProfileIsMissingOrNotRgb,
                    PdfTriggers.AnnotationHasICEntryButPdfAOutputIntentProfileIsMissingOrNotRgb),
            new CompositeProcessingCommand<PdfAction>(StringTable.DecodeText0053(),
                    PdfTriggers.ActionTypeIsLaunch,
                    PdfTriggers.ActionTypeIsSound,
                    PdfTriggers.ActionTypeIsMovie,
                    PdfTriggers.ActionTypeIsResetForm,
                    PdfTriggers.ActionTypeIsJavaScript,
                    PdfTriggers.ActionTypeIsImportData,
                    PdfTriggers.ActionTypeIsHide,
                    PdfTriggers.ActionTypeIsSetState,
                    PdfTriggers.ActionTypeIsNOP,
                    PdfTriggers.NamedActionHasNonstandardName.ConvertTarget<PdfAction>()),
            new CompositeProcessingCommand<PdfDocumentCatalog>(StringTable.DecodeText0053(),
                    PdfTriggers.DocumentHasDocumentLevelJavaScripts),
            new CompositeProcessingCommand<PdfDocumentCatalog>(StringTable.DecodeText0064(),
                    PdfTriggers.DocumentCatalogHasAdditionalActions)});

            // =============================================
            //                METADATA
            // =============================================
            commandInfos.Add(new CompositeProcessingCommand<PdfDocumentCatalog>(StringTable.DecodeText1894(),
                    PdfTriggers.DocumentMetadataIsMissing,
                    PdfTriggers.DocumentMetadataUsesStreamFilter));
            // Appends the XMP metadata commands right after the catalog-level check for missing or
            // filtered metadata. Because GetVerificationCommandInfos is an override that itself
            // calls the overridable part and conformance getters, a subclass that changes those
            // methods changes this part of the stage without touching the rest of the list.
            commandInfos.AddRange(GetVerificationCommandInfos());

            // =============================================
            //                ACROFORM
            // =============================================
            commandInfos.AddRange(new IProcessingCommandInfo[]
            {
            new CompositeProcessingCommand<PdfDocumentInteractiveForm>(StringTable.DecodeText0084(),
                    PdfTriggers.NeedAppearancesFlagIsTrue),
            new CompositeProcessingCommand<PdfInteractiveFormField>(StringTable.DecodeText0084(),
                    PdfTriggers.FormFieldHasActivationAction, 
                    PdfTriggers.FormFieldHasAdditionalActions,
                    PdfTriggers.FormFieldDoesNotHaveAppearanceDictionary)});

            // Copies the accumulated list into a new array. Each call to this method builds new
            // command objects, including new PdfFontAnalyzer and PdfDocumentCatalogAnalyzer
            // instances, so two stage requests do not share analyzer objects. The PdfTriggers
            // members, however, are the same references each time.
            return commandInfos.ToArray();
        }


        /// <summary>
        /// Returns the trigger which verifies the [PDF/A]-1 conformance in the metadata stream.
        /// </summary>
        protected override Trigger<PdfXmpMetadata> GetPdfAIdentificationSchemaConformanceTrigger()
        {
            // GetVerificationCommandInfos places this trigger last in the identification-schema
            // command, right after the check for a missing conformance property. The value check
            // therefore follows the presence check. Overriding this method in a derived verifier
            // changes which conformance values the check accepts while leaving the rest of the
            // metadata commands unchanged.
            return PdfTriggers.XmpMetadataPdfAIdentificationSchemaConformanceIsNotAOrB;
        }

        /// <summary>
        /// Returns the trigger which verifies the [PDF/A]-1-x schema part number,
        /// defined in the metadata stream.
        /// </summary>
        protected override Trigger<PdfXmpMetadata> GetPdfAIdentificationSchemaPartTrigger()
        {
            // GetVerificationCommandInfos inserts this trigger right after the check for a missing
            // part property, so a missing part and a wrong part number are reported by separate
            // triggers within the same command. A derived verifier can replace it to require a
            // different part number.
            return PdfTriggers.XmpMetadataPdfAIdentificationSchemaPartIsNot1;
        }

        /// <summary>
        /// Creates the PDF document processing tree, which includes all specific analyzers.
        /// </summary>
        /// <param name="name">The name of the PDF document processing tree.</param>
        /// <param name="commands">The PDF document processing commands.</param>
        protected override ProcessingCommandTree<PdfDocument> CreateProcessingTree(string name, params IProcessingCommandInfo[] commands)
        {
            // The base verifier receives a PdfA1ProcessingTree, not a generic tree. The name and
            // command array are passed through unchanged, so the commands built in
            // GetVerificationCommands run inside this tree type; a subclass that needs other
            // analyzers overrides this method.
            return new PdfA1ProcessingTree(name, commands);
        }

        /// <summary>
        /// Returns the commands, which verify the XMP metadata of PDF document.
        /// </summary>
        internal override IProcessingCommandInfo[] GetVerificationCommandInfos()
        {
            // Most entries wrap their triggers in a CompositeProcessingCommand.
            // XmpPropertyValueDoesNotMatchDefinition is the one exception: it is placed in the
            // array directly, which works because it is itself an IProcessingCommandInfo. Two
            // commands target verifier parameter types, extension schemas and top-level
            // properties, rather than PdfXmpMetadata itself. The last command checks in order:
            // that a PDF/A entry exists, its prefix, whether the part property is present, the
            // part value, whether the conformance property is present, and the conformance value.
            return new IProcessingCommandInfo[]
            {
            new CompositeProcessingCommand<PdfXmpMetadata>(StringTable.DecodeText1894(),
                    PdfTriggers.XmpMetadataIsBad,
                    PdfTriggers.MetadataDoesNotConformToXmp),
            new CompositeProcessingCommand<PdfXmpMetadata>(StringTable.DecodeText1904(),
                    PdfTriggers.TitleMismatchBetweenXmpAndDocumentInfo,
                    PdfTriggers.AuthorMismatchBetweenXmpAndDocumentInfo,
                    PdfTriggers.SubjectMismatchBetweenXmpAndDocumentInfo,
                    PdfTriggers.KeywordsMismatchBetweenXmpAndDocumentInfo,
                    PdfTriggers.CreatorMismatchBetweenXmpAndDocumentInfo,
                    PdfTriggers.ProducerMismatchBetweenXmpAndDocumentInfo,
                    PdfTriggers.CreationDateMismatchBetweenXmpAndDocumentInfo,
                    PdfTriggers.ModificationDateMismatchBetweenXmpAndDocumentInfo),
            new CompositeProcessingCommand<PdfXmpMetadata>(StringTable.DecodeText1914(),
                    PdfTriggers.XmpMetadataHeaderHasBytesAttribute,
                    PdfTriggers.XmpMetadataHeaderHasEncodingAttribute),
            new CompositeProcessingCommand<XmpWithExtensionSchemasVerifierParams>(StringTable.DecodeText1924(),
                    PdfTriggers.XmpMetadataExtensionSchemaDescriptionIsNotValid),
            new CompositeProcessingCommand<XmpTopLevelPropertyVerifierParams>(StringTable.DecodeText1894(),
                    PdfTriggers.XmpMetadataSchemaIsNotDefined,
                    PdfTriggers.XmpPropertyIsNotDefinedInSchema),
            PdfTriggers.XmpPropertyValueDoesNotMatchDefinition,
            new CompositeProcessingCommand<PdfXmpMetadata>(StringTable.DecodeText1934(),
                    PdfTriggers.XmpMetadataDoesNotHavePdfAEntry,
                    PdfTriggers.XmpMetadataPdfAIdentificationSchemaPrefixIsWrong,
                    PdfTriggers.XmpMetadataPdfAIdentificationSchemaHasNoPartProperty,
                    GetPdfAIdentificationSchemaPartTrigger(),
                    PdfTriggers.XmpMetadataPdfAIdentificationSchemaHasNoConformanceProperty,
                    GetPdfAIdentificationSchemaConformanceTrigger())};
        }

        #endregion

    }
}
