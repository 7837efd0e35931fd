using System.Collections.Generic;

using App.Text;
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
    /// The other half of PdfTriggers: the fields its static constructor sets, the properties its
    /// callers read (each returns the field of the same check), and its factory methods.
    /// </summary>
    public static partial class PdfTriggers
    {

        #region Fields

        // Fields set by the static constructor in PdfTriggers.cs.
        static string[] contentStreamOperatorNames;
        /// <summary>
        /// These fields are assigned once by the static constructor and only read afterwards. The
        /// property with the matching check returns each one as it stands.
        /// </summary>
        static Trigger<PdfDocument> documentColorSpacesTrigger;
        static Trigger<PdfOptionalContentProperties> optionalContentPropertiesTrigger;
        static Trigger<PdfDocument> documentStructureTrigger;
        static Trigger<PdfDocument> documentStructureWarningTrigger;
        static Trigger<PdfDocumentCatalog> catalogEntryTrigger;
        static Trigger<PdfDocumentCatalog> catalogKeyTrigger;
        static Trigger<PdfDocumentCatalog> catalogTrigger;
        static Trigger<PdfDocument> documentHeaderTrigger;
        static Trigger<PdfDocument> documentHeaderVersionTrigger;
        static Trigger<PdfDocument> documentTrailerTrigger;
        static Trigger<PdfDocument> documentKeywordTrigger;
        static Trigger<PdfDocument> documentEncryptionTrigger;
        static Trigger<PdfDocument> documentSecondKeywordTrigger;
        static Trigger<PdfDocument> documentStructureErrorTrigger;
        static Trigger<PdfDocument> crossReferenceTrigger;
        static Trigger<PdfDocument> crossReferenceStreamTrigger;
        static Trigger<PdfDocument> crossReferenceSubsectionTrigger;
        static Trigger<PdfDocument> trailerIdTrigger;
        static Trigger<PdfDocument> trailerEncryptTrigger;
        static Trigger<PdfDocument> linearizationTrigger;
        static Trigger<PdfDocument> indirectObjectCountTrigger;
        static Trigger<PdfString> hexStringTrigger;
        static Trigger<PdfStream> lzwStreamTrigger;
        static Trigger<PdfStream> streamFilterNameTrigger;
        static Trigger<PdfStream> jpeg2000StreamTrigger;
        static Trigger<PdfStream> streamLengthTrigger;
        static Trigger<PdfName> nameLengthTrigger;
        static Trigger<PdfName> nameCharacterTrigger;
        static Trigger<PdfString> stringLengthTrigger;
        static Trigger<PdfString> stringShortLengthTrigger;
        static Trigger<PdfIntegerNumber> integerTooLargeTrigger;
        static Trigger<PdfIntegerNumber> integerTooSmallTrigger;
        static Trigger<PdfRealNumber> realTooLargeTrigger;
        static Trigger<PdfRealNumber> realTooSmallTrigger;
        static Trigger<PdfRealNumber> realAboveFloatRangeTrigger;
        static Trigger<PdfRealNumber> realBelowFloatRangeTrigger;
        static Trigger<PdfRealNumber> positiveRealTooCloseToZeroTrigger;
        static Trigger<PdfRealNumber> negativeRealTooCloseToZeroTrigger;
        static Trigger<PdfRealNumber> positiveRealBelowFloatPrecisionTrigger;
        static Trigger<PdfRealNumber> negativeRealBelowFloatPrecisionTrigger;
        static Trigger<PdfArray> arrayLengthTrigger;
        static Trigger<PdfDictionary> dictionaryEntryCountTrigger;
        static Trigger<PdfIndirectObject> objectNumberTrigger;
        static Trigger<PdfIndirectObject> objectKeywordTrigger;
        static Trigger<PdfIndirectObject> objectSpacingTrigger;
        static Trigger<PdfIndirectObject> objectKeywordSpacingTrigger1;
        static Trigger<PdfIndirectObject> objectKeywordSpacingTrigger2;
        static Trigger<PdfStream> streamKeywordTrigger;
        static Trigger<PdfIndirectObject> objectEolTrigger1;
        static Trigger<PdfIndirectObject> objectEolTrigger2;
        static Trigger<PdfStream> streamExternalFileTrigger;
        static Trigger<PdfPage> pageGroupTrigger;
        static Trigger<PdfPage> pageEntryTrigger;
        static Trigger<PdfPage> pageTooLargeTrigger;
        static Trigger<PdfPage> pageTooSmallTrigger;
        static Trigger<PdfPage> pageKeyTrigger;
        static Trigger<PdfAnnotation> annotationAppearanceTrigger;
        static Trigger<PdfAnnotation> annotationTypeTrigger;
        static Trigger<PdfAnnotation> annotationTypeExtendedTrigger;
        static Trigger<PdfAnnotation> annotationOpacityTrigger;
        static Trigger<PdfAnnotation> annotationEntryTrigger;
        static Trigger<PdfAnnotation> annotationMissingEntryTrigger;
        static Trigger<PdfAnnotation> annotationHiddenTrigger;
        static Trigger<PdfAnnotation> annotationInvisibleTrigger;
        static Trigger<PdfAnnotation> annotationPrintTrigger;
        static Trigger<PdfAnnotation> annotationNotPrintedTrigger;
        static Trigger<PdfAnnotation> annotationNoViewTrigger;
        static Trigger<PdfAnnotation> annotationToggleNoViewTrigger;
        static Trigger<PdfAnnotation> annotationKeyTrigger1;
        static Trigger<PdfAnnotation> annotationKeyTrigger2;
        static Trigger<PdfAnnotation> annotationColorTrigger;
        static Trigger<PdfAnnotation> annotationNormalAppearanceTrigger;
        static Trigger<PdfAnnotation> annotationAppearanceStateTrigger;
        static Trigger<PdfWidgetAnnotation> widgetAnnotationTrigger;
        static Trigger<PdfAction> launchActionTrigger;
        static Trigger<PdfAction> soundActionTrigger;
        static Trigger<PdfAction> movieActionTrigger;
        static Trigger<PdfAction> resetFormActionTrigger;
        static Trigger<PdfAction> javaScriptActionTrigger;
        static Trigger<PdfAction> importDataActionTrigger;
        static Trigger<PdfAction> hideActionTrigger;
        static Trigger<PdfAction> setOcgStateActionTrigger;
        static Trigger<PdfAction> renditionActionTrigger;
        static Trigger<PdfAction> transActionTrigger;
        static Trigger<PdfAction> goTo3DViewActionTrigger;
        static Trigger<PdfAction> setStateActionTrigger;
        static Trigger<PdfAction> nopActionTrigger;
        static Trigger<PdfNamedAction> namedActionTrigger;
        static Trigger<PdfDocumentCatalog> catalogValueTrigger1;
        static Trigger<PdfDocumentCatalog> catalogValueTrigger2;
        static Trigger<PdfDocumentCatalog> catalogSecondEntryTrigger;
        static Trigger<PdfDocumentCatalog> catalogThirdEntryTrigger;
        static Trigger<PdfDocumentCatalog> catalogDictionaryKeysTrigger;
        static Trigger<PdfDocumentCatalog> catalogNestedArrayTrigger;
        static Trigger<PdfDocumentCatalog> catalogFourthEntryTrigger;
        static Trigger<PdfDocumentCatalog> catalogMetadataTrigger;
        static Trigger<PdfDocumentCatalog> catalogStructureTrigger;
        static Trigger<PdfDocumentCatalog> catalogResourceTrigger;
        static Trigger<PdfDocumentCatalog> catalogResourceEntryTrigger;
        static Trigger<PdfDocumentCatalog> outputIntentIccProfileTrigger;
        static Trigger<PdfDocumentCatalog> outputIntentIccProfileInvalidTrigger;
        static Trigger<PdfDocumentCatalog> outputIntentIccProfileClassTrigger;
        static Trigger<PdfDocumentCatalog> catalogResourceLookupTrigger;
        static Trigger<PdfOptionalContentConfiguration> optionalContentConfigurationEntryTrigger;
        static Trigger<PdfOptionalContentConfiguration> optionalContentConfigurationTrigger;
        static Trigger<PdfXmpMetadata> xmpMetadataStructureTrigger;
        static Trigger<PdfXmpMetadata> xmpMetadataHeaderTrigger;
        static Trigger<PdfXmpMetadata> xmpPacketTrigger1;
        static Trigger<PdfXmpMetadata> xmpPacketTrigger2;
        static Trigger<PdfXmpMetadata> xmpExtensionSchemaTrigger;
        static Trigger<PdfXmpMetadata> xmpIdentificationTrigger;
        static Trigger<PdfXmpMetadata> xmpPropertyTrigger1;
        static Trigger<PdfXmpMetadata> xmpPropertyValueTrigger;
        static Trigger<PdfXmpMetadata> xmpPropertyValueSetTrigger1;
        static Trigger<PdfXmpMetadata> xmpPropertyValueSetTrigger2;
        static Trigger<PdfXmpMetadata> xmpPropertyTrigger2;
        static Trigger<PdfXmpMetadata> xmpMetadataTrigger1;
        static Trigger<PdfXmpMetadata> xmpMetadataTrigger2;
        static Trigger<PdfXmpMetadata> xmpMetadataTrigger3;
        /// <summary>
        /// These four take verifier parameter objects rather than PdfXmpMetadata, so their
        /// analyzers are given those parameters and not the metadata node.
        /// </summary>
        static Trigger<XmpWithExtensionSchemasVerifierParams> xmpExtensionSchemasTrigger;
        static Trigger<XmpTopLevelPropertyVerifierParams> xmpTopLevelPropertyTrigger;
        static Trigger<XmpTopLevelPropertyVerifierParams> xmpTopLevelPropertyNamespaceTrigger;
        static Trigger<XmpPropertyValueVerifierParams> xmpPropertyValueTypeTrigger;
        /// <summary>
        /// The eight mismatch checks share the PdfXmpMetadata type. Each property below returns the
        /// field of one document information entry.
        /// </summary>
        static Trigger<PdfXmpMetadata> infoMetadataMismatchTrigger1;
        static Trigger<PdfXmpMetadata> infoMetadataMismatchTrigger2;
        static Trigger<PdfXmpMetadata> infoMetadataMismatchTrigger3;
        static Trigger<PdfXmpMetadata> infoMetadataMismatchTrigger4;
        static Trigger<PdfXmpMetadata> infoMetadataMismatchTrigger5;
        static Trigger<PdfXmpMetadata> infoMetadataMismatchTrigger6;
        static Trigger<PdfXmpMetadata> infoMetadataMismatchTrigger7;
        static Trigger<PdfXmpMetadata> infoMetadataMismatchTrigger8;
        static Trigger<PdfFontProcessingParams> fontEmbeddingTrigger;
        static Trigger<PdfFontProcessingParams> fontSubsetTrigger;
        static Trigger<PdfFont> fontTypeTrigger;
        static Trigger<PdfFont> fontWidthsTrigger;
        static Trigger<PdfFont> fontWidthsStrictTrigger;
        static Trigger<PdfFontProcessingParams> fontGlyphTrigger;
        static Trigger<PdfFont> fontCharSetTrigger;
        static Trigger<PdfFont> fontCharSetStrictTrigger;
        static Trigger<PdfFont> fontDescriptorTrigger;
        static Trigger<PdfFont> fontCidSetTrigger;
        static Trigger<PdfFontProcessingParams> fontCMapTrigger;
        static Trigger<PdfFontProcessingParams> fontCMapEmbeddingTrigger;
        static Trigger<PdfFontProcessingParams> fontCidSystemInfoTrigger;
        static Trigger<PdfFontProcessingParams> fontFileTrigger;
        static Trigger<PdfFontProcessingParams> fontWModeTrigger;
        static Trigger<PdfFontProcessingParams> fontProgramTrigger1;
        static Trigger<PdfFontProcessingParams> fontProgramTrigger2;
        static Trigger<PdfFontProcessingParams> fontCidToGidMapTrigger;
        static Trigger<PdfFontProcessingParams> fontTrueTypeCMapTrigger;
        static Trigger<PdfFontProcessingParams> fontFlagTrigger;
        static Trigger<PdfFontProcessingParams> fontEncodingTrigger;
        static Trigger<PdfFontProcessingParams> fontSymbolicTrigger;
        static Trigger<PdfFontProcessingParams> fontDifferencesTrigger;
        static Trigger<PdfFontProcessingParams> fontGlyphNamesTrigger;
        static Trigger<PdfFontProcessingParams> fontNotdefTrigger;
        static Trigger<PdfFontProcessingParams> fontType3Trigger;
        static Trigger<PdfDocumentInteractiveForm> interactiveFormEntryTrigger;
        static Trigger<PdfDocumentInteractiveForm> interactiveFormFlagTrigger;
        static Trigger<PdfInteractiveFormField> formFieldEntryTrigger1;
        static Trigger<PdfInteractiveFormField> formFieldEntryTrigger2;
        static Trigger<PdfInteractiveFormField> formFieldActionTrigger;
        static Trigger<PdfImageResource> jpeg2000ImageTrigger;
        static Trigger<PdfImageResource> imageEntryTrigger1;
        static Trigger<PdfImageResource> imageEntryTrigger2;
        static Trigger<PdfImageResource> imageEntryTrigger3;
        static Trigger<PdfImageResource> imageFlagTrigger;
        static Trigger<PdfImageResource> imageEntryValueTrigger;
        static Trigger<PdfFormXObjectResource> formXObjectGroupTrigger;
        static Trigger<PdfContentStreamResourcesProcessingParams> formXObjectEntryTrigger1;
        static Trigger<PdfContentStreamResourcesProcessingParams> formXObjectEntryTrigger2;
        static Trigger<PdfContentStreamResourcesProcessingParams> formXObjectEntryTrigger3;
        static Trigger<PdfContentStreamResourcesProcessingParams> formXObjectNameTrigger;
        static Trigger<PdfContentStreamResourcesProcessingParams> resourceNameTrigger;
        static Trigger<PdfContentStreamCommandProcessingParams> commandTrigger;
        static Trigger<PdfContentStreamCommandProcessingParams> overprintControlTrigger;
        static Trigger<PdfContentStreamProcessingParams> graphicsStateNestingTrigger;
        static Trigger<PdfContentStreamCommandProcessingParams> unknownOperatorTrigger;
        static Trigger<PdfContentStreamCommandProcessingParams> commandOperandTrigger;
        static Trigger<PdfContentStreamCommandProcessingParams> commandColorTrigger;
        static Trigger<PdfContentStreamCommandProcessingParams> commandOperandNameTrigger;
        static Trigger<PdfContentStreamCommandProcessingParams> deviceColorTrigger;
        /// <summary>
        /// Same generic type as the triggers built by CreateContentStreamTrigger.
        /// </summary>
        static Trigger<PdfDeviceNColorSpace> contentStreamLimitTrigger1;
        static Trigger<PdfDeviceNColorSpace> contentStreamLimitTrigger2;
        static Trigger<PdfContentStreamResourcesProcessingParams> iccBasedColorSpaceTrigger;
        static Trigger<PdfContentStreamResourcesProcessingParams> iccBasedColorSpaceVersionTrigger;
        static Trigger<PdfContentStreamResourcesProcessingParams> deviceNColorSpaceTrigger;
        static Trigger<PdfGraphicsStateParameters> graphicsStateNameTrigger;
        static Trigger<PdfGraphicsStateParameters> graphicsStateAlphaTrigger1;
        static Trigger<PdfGraphicsStateParameters> graphicsStateAlphaTrigger2;
        static Trigger<PdfGraphicsStateParameters> graphicsStateBlendModeTrigger;
        static Trigger<PdfContentStreamResourcesProcessingParams> graphicsStateEntryTrigger;
        static Trigger<PdfContentStreamResourcesProcessingParams> graphicsStateBlendModeSetTrigger;
        static Trigger<PdfContentStreamResourcesProcessingParams> graphicsStateSoftMaskTrigger;
        static Trigger<PdfContentStreamResourcesProcessingParams> graphicsStateSecondEntryTrigger;
        static Trigger<PdfContentStreamResourcesProcessingParams> graphicsStateGroupTrigger;
        static Trigger<PdfContentStreamResourcesProcessingParams> graphicsStateGroupEntryTrigger;
        static Trigger<PdfContentStreamResourcesProcessingParams> contentStreamResourceTrigger;
        static Trigger<PdfEmbeddedFile> embeddedFileTrigger;
        static Trigger<PdfEmbeddedFileSpecification> fileSpecificationEntryTrigger;
        static Trigger<PdfEmbeddedFileSpecification> fileSpecificationNameTrigger;
        static Trigger<PdfEmbeddedFileSpecification> fileSpecificationTypeTrigger;
        static Trigger<PdfEmbeddedFile> embeddedFileTypeTrigger;
        static Trigger<PdfEmbeddedFileSpecification> fileSpecificationRelationshipTrigger;
        static Trigger<PdfSignatureInformation> signatureReferenceTrigger;
        static Trigger<PdfSignatureInformation> signatureFilterTrigger;
        static Trigger<PdfSignatureInformation> signatureSubFilterTrigger;
        static Trigger<PdfSignatureInformation> signatureContentsTrigger;
        static Trigger<PdfImageResourceAsImageDecoderProcessingParams> jpeg2000MetadataTrigger;
        static Trigger<PdfImageResourceAsImageDecoderProcessingParams> jpeg2000WidthTrigger;
        static Trigger<PdfImageResourceAsImageDecoderProcessingParams> jpeg2000HeightTrigger;
        static Trigger<PdfImageResourceAsImageDecoderProcessingParams> jpeg2000SizeTrigger;
        static Trigger<PdfImageResourceAsImageDecoderProcessingParams> jpeg2000ComponentCountTrigger;
        static Trigger<PdfImageResourceAsImageDecoderProcessingParams> jpeg2000ComponentCountSetTrigger;
        static Trigger<PdfImageResourceAsImageDecoderProcessingParams> jpeg2000ColorSpecificationTrigger;
        static Trigger<PdfImageResourceAsImageDecoderProcessingParams> jpeg2000IccProfileTrigger;
        static Trigger<PdfImageResourceAsImageDecoderProcessingParams> jpeg2000ColorSpaceTypeTrigger;
        static Trigger<PdfImageResourceAsImageDecoderProcessingParams> jpeg2000ColorSpaceValueTrigger;
        static Trigger<PdfImageResourceAsImageDecoderProcessingParams> jpeg2000BitDepthTrigger;
        static Trigger<PdfImageResourceAsImageDecoderProcessingParams> jpeg2000BitDepthConsistencyTrigger;
        static Trigger<PdfTreeNodeBase> transparencyGroupTrigger;
        static Trigger<PdfDocument> documentTreeNodesTrigger;

        // Triggers that no field of the static constructor holds.
        static Trigger<IEnumerable<PdfTreeNodeBase>> nameTreesTrigger;
        /// <summary>
        /// Static field initializers run before the static constructor body, so these three
        /// triggers exist before it starts. Their order relative to initializers in the other part
        /// of this partial class is not defined by the language. So none of them may read another
        /// static field of PdfTriggers. Being readonly, they cannot be replaced after type
        /// initialization.
        /// </summary>
        static readonly Trigger<PdfDocument> objectStreamsTrigger = ProcessingHelper.CreateTrigger<PdfDocument>(
            StringTable.DecodeText2134(), new ObjectStreamAnalyzer(), true, TriggerSeverity.Critical);
        /// <summary>
        /// Has its own analyzer instance, not shared with any other trigger.
        /// </summary>
        static readonly Trigger<PdfPage> pageTransparencyTrigger = ProcessingHelper.CreateTrigger<PdfPage>(
            StringTable.DecodeText2574(), new PageTransparencyAnalyzer(), true, TriggerSeverity.Critical);
        /// <summary>
        /// Like the two above, critical severity is fixed here and not by the static constructor.
        /// </summary>
        static readonly Trigger<PdfAnnotation> annotationStatesTrigger = ProcessingHelper.CreateTrigger<PdfAnnotation>(
            StringTable.DecodeText2804(), new AnnotationStatesAnalyzer(), true, TriggerSeverity.Critical);

        #endregion



        #region Properties

        /// <summary>
        /// Any of these properties first runs the static constructor, so the fields it assigns are
        /// set before they are returned. Each property returns the stored reference, so every
        /// caller shares one trigger instance for the life of the process.
        /// </summary>
        public static Trigger<PdfOptionalContentProperties> OptionalContentPropertiesHaveNotUniqueConfigurationNames { get { return optionalContentPropertiesTrigger; } }
        public static Trigger<PdfDocument> DocumentSourceIsMissing { get { return documentStructureTrigger; } }
        public static Trigger<PdfDocument> DocumentIsChanged { get { return documentStructureWarningTrigger; } }
        public static Trigger<PdfDocumentCatalog> DocumentCatalogHasOCProperties { get { return catalogEntryTrigger; } }
        public static Trigger<PdfDocumentCatalog> DocumentCatalogHasAdditionalActions { get { return catalogKeyTrigger; } }
        public static Trigger<PdfDocumentCatalog> DocumentHasAlternatePresentations { get { return catalogTrigger; } }
        public static Trigger<PdfDocument> FileHeaderDoesNotOccurAtOffset0 { get { return documentHeaderTrigger; } }
        public static Trigger<PdfDocument> FileHeaderDoesNotOccurAtOffset0OrVersionGreaterThan17 { get { return documentHeaderVersionTrigger; } }
        public static Trigger<PdfDocument> FileHeaderNotFollowedByFourBinaryChars { get { return documentTrailerTrigger; } }
        public static Trigger<PdfDocument> FileHasDataAfterLastEofMarker { get { return documentKeywordTrigger; } }
        public static Trigger<PdfDocument> FileTrailerContainsEncryptEntry { get { return documentEncryptionTrigger; } }
        /// <summary>
        /// Returns a readonly field set by its own initializer, not by the static constructor.
        /// </summary>
        public static Trigger<PdfDocument> FileUsesCompressedObjectStreams { get { return objectStreamsTrigger; } }
        public static Trigger<PdfDocument> XrefTableCorrupt { get { return documentStructureErrorTrigger; } }
        public static Trigger<PdfDocument> XrefTableHeaderIsInvalid { get { return crossReferenceTrigger; } }
        public static Trigger<PdfDocument> FileUsesCrossReferenceStreams { get { return crossReferenceStreamTrigger; } }
        public static Trigger<PdfDocument> XrefTableSubsectionHeaderIsInvalid { get { return crossReferenceSubsectionTrigger; } }
        public static Trigger<PdfDocument> FileTrailerIDEntryIsMissing { get { return trailerIdTrigger; } }
        public static Trigger<PdfDocument> FileTrailerIDEntryIsInvalid { get { return trailerEncryptTrigger; } }
        public static Trigger<PdfDocument> XrefMainTrailerIdAndLinearizationInfoTrailerIdIsMismatch { get { return linearizationTrigger; } }
        public static Trigger<PdfDocument> IndirectObjectCountGreaterThan8388607 { get { return indirectObjectCountTrigger; } }
        public static Trigger<PdfString> HexadecimalStringIsInvalid { get { return hexStringTrigger; } }
        public static Trigger<PdfStream> StreamUsesLzwCompression { get { return lzwStreamTrigger; } }
        public static Trigger<PdfStream> StreamUsesUnsupportedCompressionInPdfA2b { get { return streamFilterNameTrigger; } }
        public static Trigger<PdfStream> StreamUsesJpeg2000Compression { get { return jpeg2000StreamTrigger; } }
        public static Trigger<PdfStream> StreamLengthPropertyIsInvalid { get { return streamLengthTrigger; } }
        public static Trigger<PdfName> NameObjectLengthGreaterThan127 { get { return nameLengthTrigger; } }
        public static Trigger<PdfName> NameIsInvalidUTF8CharacterSequence { get { return nameCharacterTrigger; } }
        public static Trigger<PdfString> StringObjectLengthGreaterThan65535 { get { return stringLengthTrigger; } }
        public static Trigger<PdfString> StringObjectLengthGreaterThan32767 { get { return stringShortLengthTrigger; } }
        public static Trigger<PdfIntegerNumber> IntegerNumberTooHigh { get { return integerTooLargeTrigger; } }
        public static Trigger<PdfIntegerNumber> IntegerNumberTooLow { get { return integerTooSmallTrigger; } }
        public static Trigger<PdfRealNumber> RealNumberGreaterThan32767 { get { return realTooLargeTrigger; } }
        public static Trigger<PdfRealNumber> RealNumberLessThanMinus32767 { get { return realTooSmallTrigger; } }
        public static Trigger<PdfRealNumber> RealNumberGreaterThan3d403e38 { get { return realAboveFloatRangeTrigger; } }
        public static Trigger<PdfRealNumber> RealNumberLessThanMinus3d403e38 { get { return realBelowFloatRangeTrigger; } }
        public static Trigger<PdfRealNumber> RealNumberTooSmallPositive { get { return positiveRealTooCloseToZeroTrigger; } }
        public static Trigger<PdfRealNumber> RealNumberTooSmallNegative { get { return negativeRealTooCloseToZeroTrigger; } }
        public static Trigger<PdfRealNumber> RealNumberCloserToZeroThan1d175eM38Positive { get { return positiveRealBelowFloatPrecisionTrigger; } }
        public static Trigger<PdfRealNumber> RealNumberCloserToZeroThan1d175eM38Negative { get { return negativeRealBelowFloatPrecisionTrigger; } }
        public static Trigger<PdfArray> ArrayElementCountGreaterThan8191 { get { return arrayLengthTrigger; } }
        public static Trigger<PdfDictionary> DictionaryItemCountGreaterThan4095 { get { return dictionaryEntryCountTrigger; } }
        public static Trigger<PdfIndirectObject> IndirectObjectNumberAndGenerationUsesImproperSeparator { get { return objectNumberTrigger; } }
        public static Trigger<PdfIndirectObject> IndirectObjectGenerationAndObjKeywordUsesImproperSeparator { get { return objectKeywordTrigger; } }
        public static Trigger<PdfIndirectObject> IndirectObjectNumberNotPrecededEol { get { return objectSpacingTrigger; } }
        public static Trigger<PdfIndirectObject> IndirectObjectEndobjKeywordNotPrecededEol { get { return objectKeywordSpacingTrigger1; } }
        public static Trigger<PdfIndirectObject> StreamEndstreamKeywordNotPrecededEol { get { return objectKeywordSpacingTrigger2; } }
        public static Trigger<PdfStream> StreamKeywordNotFollowedCRLFOrLF { get { return streamKeywordTrigger; } }
        public static Trigger<PdfIndirectObject> IndirectObjectObjKeywordNotFollowedEol { get { return objectEolTrigger1; } }
        public static Trigger<PdfIndirectObject> IndirectObjectEndobjKeywordNotFollowedEol { get { return objectEolTrigger2; } }
        public static Trigger<PdfStream> StreamRefersToExternalContent { get { return streamExternalFileTrigger; } }
        public static Trigger<PdfPage> PageHasTransparencyGroup { get { return pageGroupTrigger; } }
        public static Trigger<PdfPage> PageHasAdditionalActions { get { return pageEntryTrigger; } }
        public static Trigger<PdfPage> PageBoundariesSizeGreaterThan14400 { get { return pageTooLargeTrigger; } }
        public static Trigger<PdfPage> PageBoundariesSizeLessThan3 { get { return pageTooSmallTrigger; } }
        public static Trigger<PdfPage> PageHasPresStepsEntry { get { return pageKeyTrigger; } }
        public static Trigger<PdfAnnotation> AnnotationShallHaveAppearanceButAppearanceIsMissing { get { return annotationAppearanceTrigger; } }
        public static Trigger<PdfAnnotation> AnnotationTypeNotPermittedInPdfA1 { get { return annotationTypeTrigger; } }
        public static Trigger<PdfAnnotation> AnnotationTypeNotPermittedInPdfA2 { get { return annotationTypeExtendedTrigger; } }
        public static Trigger<PdfAnnotation> AnnotationContainsCAKeyWithValueOtherThan1 { get { return annotationOpacityTrigger; } }
        public static Trigger<PdfAnnotation> AnnotationFlagsEntryIsMissing { get { return annotationEntryTrigger; } }
        public static Trigger<PdfAnnotation> AnnotationIsNotPopupAndFlagsEntryIsMissing { get { return annotationMissingEntryTrigger; } }
        public static Trigger<PdfAnnotation> AnnotationHiddenFlagIsSet { get { return annotationHiddenTrigger; } }
        public static Trigger<PdfAnnotation> AnnotationInvisibleFlagIsSet { get { return annotationInvisibleTrigger; } }
        public static Trigger<PdfAnnotation> AnnotationPrintFlagIsNotSet { get { return annotationPrintTrigger; } }
        public static Trigger<PdfAnnotation> AnnotationHasFlagsAndPrintFlagIsNotSet { get { return annotationNotPrintedTrigger; } }
        public static Trigger<PdfAnnotation> AnnotationNoViewFlagIsSet { get { return annotationNoViewTrigger; } }
        public static Trigger<PdfAnnotation> AnnotationToggleNoViewFlagIsSet { get { return annotationToggleNoViewTrigger; } }
        public static Trigger<PdfAnnotation> AnnotationHasCEntryButPdfAOutputIntentProfileIsMissingOrNotRgb { get { return annotationKeyTrigger1; } }
        public static Trigger<PdfAnnotation> AnnotationHasICEntryButPdfAOutputIntentProfileIsMissingOrNotRgb { get { return annotationKeyTrigger2; } }
        public static Trigger<PdfAnnotation> AnnotationUsesTransparency { get { return annotationColorTrigger; } }
        public static Trigger<PdfAnnotation> AnnotationAppearanceNormalStateIsMissing { get { return annotationNormalAppearanceTrigger; } }
        public static Trigger<PdfAnnotation> AnnotationAppearanceNormalStateIsInvalid { get { return annotationAppearanceStateTrigger; } }
        public static Trigger<PdfWidgetAnnotation> WidgetAnnotationHasAdditionalActions { get { return widgetAnnotationTrigger; } }
        public static Trigger<PdfAction> ActionTypeIsLaunch { get { return launchActionTrigger; } }
        public static Trigger<PdfAction> ActionTypeIsSound { get { return soundActionTrigger; } }
        public static Trigger<PdfAction> ActionTypeIsMovie { get { return movieActionTrigger; } }
        public static Trigger<PdfAction> ActionTypeIsResetForm { get { return resetFormActionTrigger; } }
        public static Trigger<PdfAction> ActionTypeIsJavaScript { get { return javaScriptActionTrigger; } }
        public static Trigger<PdfAction> ActionTypeIsImportData { get { return importDataActionTrigger; } }
        public static Trigger<PdfAction> ActionTypeIsHide { get { return hideActionTrigger; } }
        public static Trigger<PdfAction> ActionTypeIsSetOCGState { get { return setOcgStateActionTrigger; } }
        public static Trigger<PdfAction> ActionTypeIsRendition { get { return renditionActionTrigger; } }
        public static Trigger<PdfAction> ActionTypeIsTrans { get { return transActionTrigger; } }
        public static Trigger<PdfAction> ActionTypeIsGoTo3DView { get { return goTo3DViewActionTrigger; } }
        public static Trigger<PdfAction> ActionTypeIsSetState { get { return setStateActionTrigger; } }
        public static Trigger<PdfAction> ActionTypeIsNOP { get { return nopActionTrigger; } }
        public static Trigger<PdfNamedAction> NamedActionHasNonstandardName { get { return namedActionTrigger; } }
        public static Trigger<PdfDocumentCatalog> DocumentHasDocumentLevelJavaScripts { get { return catalogValueTrigger1; } }
        public static Trigger<PdfDocumentCatalog> DocumentCatalogHasEmbeddedFiles { get { return catalogValueTrigger2; } }
        public static Trigger<PdfDocumentCatalog> DocumentCatalogHasNeedsRenderingKey { get { return catalogSecondEntryTrigger; } }
        public static Trigger<PdfDocumentCatalog> DocumentHasRequirements { get { return catalogThirdEntryTrigger; } }
        public static Trigger<PdfDocumentCatalog> DocumentCatalogPermissionsHasKeysOtherThanUR3AndDocMDP { get { return catalogDictionaryKeysTrigger; } }
        public static Trigger<PdfDocumentCatalog> DocumentCatalogPermissionsHasDocMDPThatContainsUnallowedKeys { get { return catalogNestedArrayTrigger; } }
        public static Trigger<PdfDocumentCatalog> DocumentMetadataIsMissing { get { return catalogStructureTrigger; } }
        public static Trigger<PdfDocumentCatalog> DocumentMetadataUsesStreamFilter { get { return catalogMetadataTrigger; } }
        public static Trigger<PdfDocumentCatalog> OutputIntentsUseDifferentDestinationProfiles { get { return catalogResourceEntryTrigger; } }
        public static Trigger<PdfDocumentCatalog> PdfAOutputIntentDestProfileIsMissing { get { return catalogResourceTrigger; } }
        public static Trigger<PdfDocumentCatalog> PdfAOutputIntentDestProfileIsNotSupportedInPdf14 { get { return outputIntentIccProfileTrigger; } }
        public static Trigger<PdfDocumentCatalog> PdfAOutputIntentDestProfileIsCorrupt { get { return outputIntentIccProfileInvalidTrigger; } }
        public static Trigger<PdfDocumentCatalog> PdfAOutputIntentDestProfileIsNotSupportedInPdfA2 { get { return outputIntentIccProfileClassTrigger; } }
        public static Trigger<PdfDocumentCatalog> PdfXOutputIntentContainsDestOutputProfileRefKey { get { return catalogResourceLookupTrigger; } }
        public static Trigger<PdfOptionalContentConfiguration> OptionalContentConfigurationContainsUsageApplicationDictionaries { get { return optionalContentConfigurationEntryTrigger; } }
        public static Trigger<PdfOptionalContentConfiguration> OptionalContentConfigurationOrderDoesNotContainAllOCGsOfDocument { get { return optionalContentConfigurationTrigger; } }
        public static Trigger<PdfXmpMetadata> XmpMetadataIsBad { get { return xmpMetadataStructureTrigger; } }
        public static Trigger<PdfXmpMetadata> MetadataDoesNotConformToXmp { get { return xmpMetadataHeaderTrigger; } }
        public static Trigger<PdfXmpMetadata> XmpMetadataHeaderHasBytesAttribute { get { return xmpPacketTrigger1; } }
        public static Trigger<PdfXmpMetadata> XmpMetadataHeaderHasEncodingAttribute { get { return xmpPacketTrigger2; } }
        public static Trigger<PdfXmpMetadata> XmpMetadataPdfAIdentificationSchemaPrefixIsWrong { get { return xmpExtensionSchemaTrigger; } }
        public static Trigger<PdfXmpMetadata> XmpMetadataDoesNotHavePdfAEntry { get { return xmpIdentificationTrigger; } }
        public static Trigger<PdfXmpMetadata> XmpMetadataPdfAIdentificationSchemaHasNoConformanceProperty { get { return xmpPropertyTrigger1; } }
        public static Trigger<PdfXmpMetadata> XmpMetadataPdfAIdentificationSchemaConformanceIsNotA { get { return xmpPropertyValueTrigger; } }
        public static Trigger<PdfXmpMetadata> XmpMetadataPdfAIdentificationSchemaConformanceIsNotAOrB { get { return xmpPropertyValueSetTrigger1; } }
        public static Trigger<PdfXmpMetadata> XmpMetadataPdfAIdentificationSchemaConformanceIsNotBUOrA { get { return xmpPropertyValueSetTrigger2; } }
        public static Trigger<PdfXmpMetadata> XmpMetadataPdfAIdentificationSchemaHasNoPartProperty { get { return xmpPropertyTrigger2; } }
        public static Trigger<PdfXmpMetadata> XmpMetadataPdfAIdentificationSchemaPartIsNot1 { get { return xmpMetadataTrigger1; } }
        public static Trigger<PdfXmpMetadata> XmpMetadataPdfAIdentificationSchemaPartIsNot2 { get { return xmpMetadataTrigger2; } }
        public static Trigger<PdfXmpMetadata> XmpMetadataPdfAIdentificationSchemaPartIsNot3 { get { return xmpMetadataTrigger3; } }
        public static Trigger<XmpWithExtensionSchemasVerifierParams> XmpMetadataExtensionSchemaDescriptionIsNotValid { get { return xmpExtensionSchemasTrigger; } }
        public static Trigger<XmpTopLevelPropertyVerifierParams> XmpMetadataSchemaIsNotDefined { get { return xmpTopLevelPropertyTrigger; } }
        public static Trigger<XmpTopLevelPropertyVerifierParams> XmpPropertyIsNotDefinedInSchema { get { return xmpTopLevelPropertyNamespaceTrigger; } }
        public static Trigger<XmpPropertyValueVerifierParams> XmpPropertyValueDoesNotMatchDefinition { get { return xmpPropertyValueTypeTrigger; } }
        public static Trigger<PdfXmpMetadata> TitleMismatchBetweenXmpAndDocumentInfo { get { return infoMetadataMismatchTrigger1; } }
        public static Trigger<PdfXmpMetadata> AuthorMismatchBetweenXmpAndDocumentInfo { get { return infoMetadataMismatchTrigger2; } }
        public static Trigger<PdfXmpMetadata> SubjectMismatchBetweenXmpAndDocumentInfo { get { return infoMetadataMismatchTrigger3; } }
        public static Trigger<PdfXmpMetadata> KeywordsMismatchBetweenXmpAndDocumentInfo { get { return infoMetadataMismatchTrigger4; } }
        public static Trigger<PdfXmpMetadata> CreatorMismatchBetweenXmpAndDocumentInfo { get { return infoMetadataMismatchTrigger5; } }
        public static Trigger<PdfXmpMetadata> ProducerMismatchBetweenXmpAndDocumentInfo { get { return infoMetadataMismatchTrigger6; } }
        public static Trigger<PdfXmpMetadata> CreationDateMismatchBetweenXmpAndDocumentInfo { get { return infoMetadataMismatchTrigger7; } }
        public static Trigger<PdfXmpMetadata> ModificationDateMismatchBetweenXmpAndDocumentInfo { get { return infoMetadataMismatchTrigger8; } }
        public static Trigger<PdfFontProcessingParams> FontProgramOfVisibleFontIsNotEmbedded { get { return fontEmbeddingTrigger; } }
        public static Trigger<PdfFontProcessingParams> EmbeddedFontDoesNotContainAllNeededGlyphs { get { return fontSubsetTrigger; } }
        public static Trigger<PdfFont> CompositeFontCMapIsUndefined { get { return fontTypeTrigger; } }
        public static Trigger<PdfFont> CompositeFontCidAndCMapIncompatible { get { return fontWidthsTrigger; } }
        public static Trigger<PdfFont> CompositeFontCidAndCMapHasDifferentRegistryOrOrderingOrIncompatibleSupplement { get { return fontWidthsStrictTrigger; } }
        public static Trigger<PdfFontProcessingParams> FontWidthInfoMismatch { get { return fontGlyphTrigger; } }
        public static Trigger<PdfFont> CompositeFontCustomCMapIsNotEmbedded { get { return fontCharSetTrigger; } }
        public static Trigger<PdfFont> CompositeFontCMapUsesNotPredefinedCMap { get { return fontCharSetStrictTrigger; } }
        public static Trigger<PdfFont> CidFontUsesCidGreaterThan65535 { get { return fontDescriptorTrigger; } }
        public static Trigger<PdfFont> FontWModeValuesAreInconsistent { get { return fontCidSetTrigger; } }
        public static Trigger<PdfFontProcessingParams> Type1FontCharSetMissing { get { return fontCMapTrigger; } }
        public static Trigger<PdfFontProcessingParams> Type1FontCharSetIsWrong { get { return fontCMapEmbeddingTrigger; } }
        public static Trigger<PdfFontProcessingParams> CidFontCidSetIsMissing { get { return fontCidSystemInfoTrigger; } }
        public static Trigger<PdfFontProcessingParams> FontTypeIsOpenType { get { return fontFileTrigger; } }
        public static Trigger<PdfFontProcessingParams> PdfFontIsBad { get { return fontWModeTrigger; } }
        public static Trigger<PdfFontProcessingParams> CidFontCidSetIsIncomplete { get { return fontProgramTrigger1; } }
        public static Trigger<PdfFontProcessingParams> CidFontCidSetIsWrong { get { return fontProgramTrigger2; } }
        public static Trigger<PdfFontProcessingParams> Type2CidFontCidToGidMapIsMissing { get { return fontCidToGidMapTrigger; } }
        public static Trigger<PdfFontProcessingParams> SymbolicTrueTypeFontDoesNotHaveExactlyOneEncodingTable { get { return fontTrueTypeCMapTrigger; } }
        public static Trigger<PdfFontProcessingParams> NonSymbolicTrueTypeFontHasEncodingDifferences { get { return fontFlagTrigger; } }
        public static Trigger<PdfFontProcessingParams> NonSymbolicTrueTypeFontHasDifferencesWithNamesOutOfAdobeGlyphList { get { return fontEncodingTrigger; } }
        public static Trigger<PdfFontProcessingParams> NonSymbolicTrueTypeFontDoesNotUseMacRomanOrWinAnsiEncoding { get { return fontSymbolicTrigger; } }
        public static Trigger<PdfFontProcessingParams> SymbolicTrueTypeFontHasEncoding { get { return fontDifferencesTrigger; } }
        public static Trigger<PdfFontProcessingParams> NonSymbolicTrueTypeFontWithDifferencesDoesNotHaveMsUnicodeCmap { get { return fontGlyphNamesTrigger; } }
        public static Trigger<PdfFontProcessingParams> EmbeddedFontUsesNotdefGlyph { get { return fontNotdefTrigger; } }
        public static Trigger<PdfFontProcessingParams> SymbolicTrueTypeFontDoesNotHaveExactlyOneEncodingTableAndNoMsSymbol { get { return fontType3Trigger; } }
        public static Trigger<PdfDocumentInteractiveForm> DocumentInteractiveFormHasXFAKey { get { return interactiveFormEntryTrigger; } }
        public static Trigger<PdfDocumentInteractiveForm> NeedAppearancesFlagIsTrue { get { return interactiveFormFlagTrigger; } }
        public static Trigger<PdfInteractiveFormField> FormFieldHasActivationAction { get { return formFieldEntryTrigger1; } }
        public static Trigger<PdfInteractiveFormField> FormFieldHasAdditionalActions { get { return formFieldEntryTrigger2; } }
        public static Trigger<PdfInteractiveFormField> FormFieldDoesNotHaveAppearanceDictionary { get { return formFieldActionTrigger; } }
        public static Trigger<PdfImageResource> InlineImageUsesJpeg2000Compression { get { return jpeg2000ImageTrigger; } }
        public static Trigger<PdfImageResource> ImageResourceHasAlternatesProperty { get { return imageEntryTrigger1; } }
        public static Trigger<PdfImageResource> ImageResourceHasSMaskProperty { get { return imageEntryTrigger2; } }
        public static Trigger<PdfImageResource> ImageResourceHasOpiProperty { get { return imageEntryTrigger3; } }
        public static Trigger<PdfImageResource> ImageInterpolationUsed { get { return imageFlagTrigger; } }
        public static Trigger<PdfImageResource> ImageRenderingIntentIsInvalid { get { return imageEntryValueTrigger; } }
        public static Trigger<PdfFormXObjectResource> FormXObjectHasTransparencyGroup { get { return formXObjectGroupTrigger; } }
        public static Trigger<PdfContentStreamResourcesProcessingParams> FormXObjectHasOpiProperty { get { return formXObjectEntryTrigger1; } }
        public static Trigger<PdfContentStreamResourcesProcessingParams> FormXObjectHasRefProperty { get { return formXObjectEntryTrigger2; } }
        public static Trigger<PdfContentStreamResourcesProcessingParams> FormXObjectHasPSProperty { get { return formXObjectEntryTrigger3; } }
        public static Trigger<PdfContentStreamResourcesProcessingParams> FormXObjectHasSubtype2PropertyWithValuePS { get { return formXObjectNameTrigger; } }
        public static Trigger<PdfContentStreamResourcesProcessingParams> FormXObjectHasSubtypePropertyWithValuePS { get { return resourceNameTrigger; } }
        public static Trigger<PdfContentStreamCommandProcessingParams> ContentStreamOperatorUsesTransferFunction { get { return commandTrigger; } }
        public static Trigger<PdfContentStreamCommandProcessingParams> OverprintModeIs1WhenIccBasedCmykColorSpaceAndOverprintControlUsed { get { return overprintControlTrigger; } }
        public static Trigger<PdfContentStreamProcessingParams> DepthOfSaveGraphicsStateOperatorsGreaterThan28 { get { return graphicsStateNestingTrigger; } }
        public static Trigger<PdfContentStreamCommandProcessingParams> ContentStreamOperatorIsNotDefinedInPdfReference { get { return unknownOperatorTrigger; } }
        public static Trigger<PdfContentStreamCommandProcessingParams> ContentStreamNamedResourceIsMissing { get { return commandOperandTrigger; } }
        public static Trigger<PdfContentStreamCommandProcessingParams> ContentStreamOperatorRiHasInvalidRenderingIntent { get { return commandOperandNameTrigger; } }
        public static Trigger<PdfContentStreamCommandProcessingParams> ContentStreamCommandUsesColorSpaceIncompatibleWithOutputIntent { get { return deviceColorTrigger; } }
        public static Trigger<PdfDeviceNColorSpace> DeviceNColorSpaceComponentCountGreaterThan8 { get { return contentStreamLimitTrigger1; } }
        public static Trigger<PdfDeviceNColorSpace> DeviceNColorSpaceComponentCountGreaterThan32 { get { return contentStreamLimitTrigger2; } }
        public static Trigger<PdfContentStreamResourcesProcessingParams> IccColorSpaceProfileInContentDoesNotConformToPdf14 { get { return iccBasedColorSpaceTrigger; } }
        public static Trigger<PdfContentStreamResourcesProcessingParams> IccColorSpaceProfileInContentIsNotSupportsInPdf17 { get { return iccBasedColorSpaceVersionTrigger; } }
        public static Trigger<PdfContentStreamResourcesProcessingParams> SpotColorIsUsedInDeviceNColorSpaceButNotDefinedInColorants { get { return deviceNColorSpaceTrigger; } }
        public static Trigger<PdfGraphicsStateParameters> GraphicsStateParametersHaveSoftMask { get { return graphicsStateNameTrigger; } }
        public static Trigger<PdfGraphicsStateParameters> GraphicsStateParametersHaveNonStrokingAlphaConstant { get { return graphicsStateAlphaTrigger1; } }
        public static Trigger<PdfGraphicsStateParameters> GraphicsStateParametersHaveStrokingAlphaConstant { get { return graphicsStateAlphaTrigger2; } }
        public static Trigger<PdfGraphicsStateParameters> GraphicsStateParametersHaveNotNormalBlendingMode { get { return graphicsStateBlendModeTrigger; } }
        public static Trigger<PdfContentStreamResourcesProcessingParams> GraphicsStateParametersRenderingIntentIsInvalid { get { return graphicsStateEntryTrigger; } }
        public static Trigger<PdfContentStreamResourcesProcessingParams> GraphicsStateParametersBlendingModeIsNotSpecifiedInPdf17 { get { return graphicsStateBlendModeSetTrigger; } }
        public static Trigger<PdfContentStreamResourcesProcessingParams> GraphicsStateParametersContainTransferFunction { get { return graphicsStateSoftMaskTrigger; } }
        public static Trigger<PdfContentStreamResourcesProcessingParams> GraphicsStateParametersContainHtpKey { get { return graphicsStateSecondEntryTrigger; } }
        public static Trigger<PdfContentStreamResourcesProcessingParams> GraphicsStateParametersHalftoneTypeNotIs1Or5 { get { return graphicsStateGroupTrigger; } }
        public static Trigger<PdfContentStreamResourcesProcessingParams> GraphicsStateParametersHalftoneContainsHalftoneNameKey { get { return graphicsStateGroupEntryTrigger; } }
        public static Trigger<PdfContentStreamResourcesProcessingParams> ContentStreamResourceIsNotAssociatedWithResourcesOfContentTreeNode { get { return contentStreamResourceTrigger; } }
        public static Trigger<PdfEmbeddedFile> EmbeddedPdfDocumentDoesNotConformToPdfA1b { get { return embeddedFileTrigger; } }
        public static Trigger<PdfEmbeddedFileSpecification> FileSpecificationDictionaryContainsEfEntry { get { return fileSpecificationEntryTrigger; } }
        public static Trigger<PdfEmbeddedFileSpecification> FileSpecificationDictionaryContainsEfAndNotContainsFAndUfEntry { get { return fileSpecificationNameTrigger; } }
        public static Trigger<PdfEmbeddedFile> EmbeddedFileIsNotPdfDocument { get { return embeddedFileTypeTrigger; } }
        public static Trigger<PdfEmbeddedFileSpecification> FileSpecificationDictionaryContainsEfAndNotContainsDescEntry { get { return fileSpecificationRelationshipTrigger; } }
        public static Trigger<PdfSignatureInformation> DocumentHasDigitalSignature { get { return signatureReferenceTrigger; } }
        public static Trigger<PdfSignatureInformation> DigitalSignatureDoesNotCoverWholeDocument { get { return signatureFilterTrigger; } }
        public static Trigger<PdfSignatureInformation> DigitalSignatureIsNotValid { get { return signatureSubFilterTrigger; } }
        public static Trigger<PdfSignatureInformation> DigitalSignaturePKCS7BinaryDataObjectIsInvalid { get { return signatureContentsTrigger; } }
        public static Trigger<PdfImageResourceAsImageDecoderProcessingParams> Jpeg2000ImageResourceIsNotJPXBaseline { get { return jpeg2000MetadataTrigger; } }
        public static Trigger<PdfImageResourceAsImageDecoderProcessingParams> Jpeg2000ImageResourceWidthDoesNotMatchCorrespondingWidthInJpeg2000Data { get { return jpeg2000WidthTrigger; } }
        public static Trigger<PdfImageResourceAsImageDecoderProcessingParams> Jpeg2000ImageResourceHeightDoesNotMatchCorrespondingHeightInJpeg2000Data { get { return jpeg2000HeightTrigger; } }
        public static Trigger<PdfImageResourceAsImageDecoderProcessingParams> Jpeg2000ImageResourceColorComponentCountDoesNotMatchColorComponentCountInJpeg2000Data { get { return jpeg2000ComponentCountTrigger; } }
        public static Trigger<PdfImageResourceAsImageDecoderProcessingParams> Jpeg2000ImageResourceColorComponentCountInJpeg2000DataIsNot1Or3Or4 { get { return jpeg2000ComponentCountSetTrigger; } }
        public static Trigger<PdfImageResourceAsImageDecoderProcessingParams> Jpeg2000DataHasSeveralColorSpaceSpecificationWithApproxFieldValue1 { get { return jpeg2000ColorSpecificationTrigger; } }
        public static Trigger<PdfImageResourceAsImageDecoderProcessingParams> Jpeg2000DataSpecifiedColorSpaceSpecificationUsesIccProfileAndIccProfileDoesNotConformToPdf17 { get { return jpeg2000IccProfileTrigger; } }
        public static Trigger<PdfImageResourceAsImageDecoderProcessingParams> Jpeg2000DataPreferredColorSpaceSpecificationMethodEntryIsNot1Or2Or3 { get { return jpeg2000ColorSpaceTypeTrigger; } }
        public static Trigger<PdfImageResourceAsImageDecoderProcessingParams> Jpeg2000DataEnumeratedColorSpace19Used { get { return jpeg2000ColorSpaceValueTrigger; } }
        public static Trigger<PdfImageResourceAsImageDecoderProcessingParams> Jpeg2000DataBitsPerChannelGreaterThan38 { get { return jpeg2000BitDepthTrigger; } }
        public static Trigger<PdfImageResourceAsImageDecoderProcessingParams> Jpeg2000DataHasDifferentBitDepthOfColorChannels { get { return jpeg2000BitDepthConsistencyTrigger; } }
        public static Trigger<PdfTreeNodeBase> TransparencyGroupAttributesColorSpaceIncompatibleWithPdfAOutputIntent { get { return transparencyGroupTrigger; } }
        /// <summary>
        /// Internal, unlike its neighbours, so only this assembly can read this trigger.
        /// </summary>
        internal static Trigger<PdfImageResourceAsImageDecoderProcessingParams> Jpeg2000ImageResourceSizeDoesNotMatchCorrespondingSizeInJpeg2000Data { get { return jpeg2000SizeTrigger; } }
        /// <summary>
        /// Both this property and the next return readonly fields set by their initializers, each
        /// with its own analyzer instance.
        /// </summary>
        public static Trigger<PdfPage> PageUsesTransparencyAndPdfAOutputIntentIsNotSpecified { get { return pageTransparencyTrigger; } }
        public static Trigger<PdfAnnotation> AnnotationAppearanceContainsNotNormalStates { get { return annotationStatesTrigger; } }
        /// <summary>
        /// Unlike the other properties, this one does not return a field set during type
        /// initialization. The first read builds the trigger through CreateTreeNodeTrigger.
        /// </summary>
        public static Trigger<IEnumerable<PdfTreeNodeBase>> NameTreesContainNamesObjectsTrigger { get { return CreateTreeNodeTrigger(); } }

        #endregion



        #region Methods

        /// <summary>
        /// Creates the trigger that fires on an action of the specified type.
        /// </summary>
        static Trigger<PdfAction> CreateActionTrigger(PdfActionType actionType)
        {
            // The trigger name is the enum member's text. For a value that is not a defined
            // member, ToString gives its number instead. The Equal comparison fires only for
            // exactly this action type. Each call builds a new trigger, so two calls with the same
            // type give two distinct instances.
            return ProcessingHelper.CreateTrigger<PdfAction>(actionType.ToString(),
                ProcessingHelper.CreateValueComparer<PdfAction, PdfActionType>(new ActionTypeGetter(), ComparisonOperator.Equal, actionType),
                true, TriggerSeverity.Critical);
        }

        /// <summary>
        /// Creates the trigger that fires when a document information entry has no equal value
        /// in the XMP metadata of the document.
        /// </summary>
        static Trigger<PdfXmpMetadata> CreateMetadataMismatchTrigger<T>(string name,
            Analyzer<PdfXmpMetadata, T> infoGetter, Analyzer<PdfXmpMetadata, T> xmpGetter)
        {
            // Both getters read from the same metadata object, and their results must share the
            // type T so the analyzer can compare them. Each call builds a new trigger and a new
            // analyzer.
            return ProcessingHelper.CreateTrigger<PdfXmpMetadata>(name,
                new MetadataMismatchAnalyzer<T>(infoGetter, xmpGetter), true, TriggerSeverity.Critical);
        }

        /// <summary>
        /// Creates the trigger that fires when a DeviceN colour space has more colour components
        /// than the specified limit.
        /// </summary>
        static Trigger<PdfDeviceNColorSpace> CreateContentStreamTrigger(int maxComponentCount)
        {
            // The comparison is strictly greater. With a limit of 8, a colour space with 8
            // components does not fire and one with 9 does. Every trigger from this method gets
            // the same name whatever the limit, so triggers that differ only by limit share a
            // name.
            return ProcessingHelper.CreateTrigger<PdfDeviceNColorSpace>(StringTable.DecodeText3914(),
                ProcessingHelper.CreateValueComparer<PdfDeviceNColorSpace, int>(
                    new ColorSpaceComponentCountGetter<PdfDeviceNColorSpace>(), ComparisonOperator.Greater, maxComponentCount),
                true, TriggerSeverity.Critical);
        }

        /// <summary>
        /// Returns the trigger that fires when the collected tree nodes hold a name tree
        /// which is kept in an embedded files dictionary.
        /// </summary>
        static Trigger<IEnumerable<PdfTreeNodeBase>> CreateTreeNodeTrigger()
        {
            // Built on first request and stored, so later reads return the same instance. Without
            // the stored field, each read of NameTreesContainNamesObjectsTrigger would hand out a
            // different trigger object.
            if (nameTreesTrigger == null)
                nameTreesTrigger = ProcessingHelper.CreateTrigger<IEnumerable<PdfTreeNodeBase>>(StringTable.DecodeText4294(),
                    new AnyTreeNodeAnalyzer(), true, TriggerSeverity.Critical);
            // Returns the stored trigger whether it was just built or built on an earlier call.
            return nameTreesTrigger;
        }

        #endregion

    }
}
