/*
 * Converts a PDF document to PDF/A-2b in numbered stages: stage 0 fixes the document catalog
 * metadata, stage 1 runs a long ordered list of triggers and fixups grouped by the kind of PDF
 * object they visit, stage 2 collects the color spaces in use and processes them, and stage 3
 * repacks the document only when RequiredToFixMetadata reports that metadata must be fixed.
 * GetConversionCommands supplies each stage's commands by index and returns null past the last
 * stage. GetProgressStepsWeight supplies one weight per stage, so the two methods must agree on
 * the stage count. Embedded files are handled by one shared wrapper around a PdfA1bConverter,
 * which the embedded-file properties read and write. CheckIccProfileColorSpace rejects ICC
 * profiles whose version or device color space does not fit the conversion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using App.Text;

using Vintasoft.Imaging.ColorManagement;
using Vintasoft.Imaging.ColorManagement.Icc;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Security;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Pdf.Tree.ColorSpaces;
using Vintasoft.Imaging.Pdf.Tree.DigitalSignatures;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Processing.Analyzers;
using Vintasoft.Imaging.TypeConverters;

using Vintasoft.Imaging.Pdf.Processing.Analyzers;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Converter of PDF documents to the PDF/A-2b standard.
    /// </summary>
    public class PdfA2bConverter : PdfAConverter
    {

        #region Fields

        /// <summary>
        /// Single wrapper that holds the PdfA1bConverter used for embedded files. The EmbeddedFile*
        /// properties and GetEmbeddedFilesConversionCommands all use this same instance, so a
        /// compression setting changed through a property is seen by the embedded-file fixups built
        /// from it.
        /// </summary>
        ConvertEmbeddedFileToPdfDocument embeddedFileConverter = new ConvertEmbeddedFileToPdfDocument(new PdfA1bConverter());

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA2bConverter"/> class.
        /// </summary>
        public PdfA2bConverter()
            : base(StringTable.DecodeText2133(), StringTable.DecodeConformanceLevelPart())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA2bConverter"/> class.
        /// </summary>
        /// <param name="conformanceLevel">PDF/A conformance level.</param>
        /// <param name="conformanceLevelPart">PDF/A conformance level part.</param>
        protected PdfA2bConverter(string conformanceLevel, string conformanceLevelPart)
            : base(conformanceLevel, conformanceLevelPart)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the converter of embedded files.
        /// </summary>
        /// <value>The converter which is wused for converting of embedded files to the PDF/A-1b standard.</value>
        [TypeConverter(typeof(SimpleTypeConverter<PdfA1bConverter>))]
        [Description("The PDF/A-1b converter that is used for converting of embedded files to the PDF/A-1b standard.")]
        public PdfA1bConverter EmbeddedFileConverter
        {
            get
            {
                // The wrapper was constructed with a PdfA1bConverter, and this cast relies on its
                // Converter still returning an object of that type.
                return (PdfA1bConverter)embeddedFileConverter.Converter;
            }
        }

        /// <summary>
        /// Gets or sets the image compression that is used for converting of embedded files to the PDF/A-1b standard.
        /// </summary>
        [DefaultValue(PdfCompression.Auto)]
        [Description("The image compression that is used for converting of embedded files to the PDF/A-1b standard.")]
        public PdfCompression EmbeddedFileImageCompression
        {
            get
            {
                // Reads the setting straight from the shared wrapper, so the converter itself
                // keeps no separate copy that could drift out of step.
                return embeddedFileConverter.ImageCompression;
            }
            set
            {
                // Writes into the shared wrapper, so the new value affects every embedded-file
                // fixup that receives this wrapper.
                embeddedFileConverter.ImageCompression = value;
            }
        }

        /// <summary>
        /// Gets or sets the image compression settings that is used for converting of embedded files to the PDF/A-1b standard.
        /// </summary>
        /// <value>The image compression settings. The default value is <see langword="null"/>.</value>
        [Description("The image compression settings that is used for converting of embedded files to the PDF/A-1b standard.")]
        public PdfCompressionSettings EmbeddedFileImageCompressionSettings
        {
            get
            {
                // Delegates to the wrapper like EmbeddedFileImageCompression, keeping both
                // settings in one place.
                return embeddedFileConverter.ImageCompressionSettings;
            }
            set
            {
                // Stored on the shared wrapper and used when embedded files are converted to
                // PDF/A-1b.
                embeddedFileConverter.ImageCompressionSettings = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns conversion commands for each stage of conversion.
        /// </summary>
        /// <param name="stageIndex">The index of conversion stage.</param>
        /// <param name="stageName">The name of conversion stage.</param>
        /// <returns>
        /// The processing commands for each stage of conversion,
        /// or <see langword="null"/> if conversion stage does not exist.
        /// </returns>
        protected override IProcessingCommandInfo[] GetConversionCommands(int stageIndex, out string stageName)
        {
            // The out parameter must be assigned on every path, so it starts as null. Any index
            // that matches no branch leaves both the name and the returned commands null.
            stageName = null;

            // if stage for the document metadata fixing is active
            if (stageIndex == 0)
            {
                // Stage 0 holds one composite command over the document catalog, built from the
                // catalog metadata fixup, so metadata is fixed before the large stage 1 list runs.
                stageName = StringTable.DecodeText3353();
                // create processing command which fixes the document catalog metadata if needed
                return new IProcessingCommandInfo[]
                {
                    ProcessingHelper.CreateCompositeProcessing<PdfDocumentCatalog>(
                        StringTable.DecodeText3363(),
                        CreateDocumentCatalogMetadataFixup())
                };
            }
            else if (stageIndex == 1)
            {
                stageName = StringTable.DecodeText3373();
                // Stage 1 is built in four parts in a fixed order: this fixed list, the commands
                // from the virtual GetMetadataConversionCommands, the commands from the virtual
                // GetEmbeddedFilesConversionCommands, and a trailing list for optional content and
                // document-level entries. A subclass that overrides either virtual method changes
                // only its middle part.
                var commands = new List<IProcessingCommandInfo>();

                // Each CompositeProcessingCommand names a target type and lists triggers and
                // fixups for objects of that type. Several adjacent commands share one name string
                // while targeting different types, such as PdfBasicObject, PdfPage,
                // PdfContentStreamProcessingParams, PdfTreeNodeBase and PdfDocument. ConvertTarget
                // is applied where an item is placed in a command whose target type is broader,
                // for example the integer and real number fixups inside the PdfBasicObject
                // command, and the font triggers that take a new PdfFontAnalyzer. The content
                // stream operator fixup and the transparency group fixup both receive
                // GetEmbeddedDocumentConverter() and GetFixupVariant() from the base class.
                commands.AddRange(new IProcessingCommandInfo[]
                {
                    new CompositeProcessingCommand<PdfString>(
                        StringTable.DecodeText3383(),
                        PdfFixups.HexadecimalStringIsInvalidFixup),

                    new CompositeProcessingCommand<PdfStream>(
                        StringTable.DecodeText3393(),
                        PdfTriggers.StreamRefersToExternalContent,
                        CreateStreamDictionaryFixup(),
                        PdfTriggers.StreamUsesUnsupportedCompressionInPdfA2b),

                    new CompositeProcessingCommand<PdfName>(
                        StringTable.DecodeText3403(),
                        PdfTriggers.NameIsInvalidUTF8CharacterSequence),

                    new CompositeProcessingCommand<PdfDocumentCatalog>(
                        StringTable.DecodeText3413(),
                        PdfFixups.DocumentCatalogPermissionsHasKeysOtherThanUR3AndDocMDPFixup),

                    new CompositeProcessingCommand<PdfBasicObject>(
                        StringTable.DecodeText3423(),
                        PdfFixups.IntegerNumberTooHighFixup.ConvertTarget<PdfBasicObject>(),
                        PdfFixups.IntegerNumberTooLowFixup.ConvertTarget<PdfBasicObject>(),
                        PdfFixups.RealNumberGreaterThan3d403e38Fixup.ConvertTarget<PdfBasicObject>(),
                        PdfFixups.RealNumberLessThanMinus3d403e38Fixup.ConvertTarget<PdfBasicObject>(),
                        PdfFixups.RealNumberCloserToZeroThan1d175eM38PositiveFixup.ConvertTarget<PdfBasicObject>(),
                        PdfFixups.RealNumberCloserToZeroThan1d175eM38NegativeFixup.ConvertTarget<PdfBasicObject>(),
                        PdfTriggers.StringObjectLengthGreaterThan32767.ConvertTarget<PdfBasicObject>(),
                        PdfTriggers.NameObjectLengthGreaterThan127.ConvertTarget<PdfBasicObject>()),

                    new CompositeProcessingCommand<PdfPage>(
                        StringTable.DecodeText3423(),
                        PdfTriggers.PageBoundariesSizeGreaterThan14400,
                        PdfTriggers.PageBoundariesSizeLessThan3),

                    new CompositeProcessingCommand<PdfContentStreamProcessingParams>(
                        StringTable.DecodeText3423(),
                        PdfTriggers.DepthOfSaveGraphicsStateOperatorsGreaterThan28),

                    new CompositeProcessingCommand<PdfTreeNodeBase>(
                        StringTable.DecodeText3423(),
                        PdfTriggers.DeviceNColorSpaceComponentCountGreaterThan32.ConvertTarget<PdfTreeNodeBase>(),
                        PdfTriggers.CidFontUsesCidGreaterThan65535.ConvertTarget<PdfTreeNodeBase>()),

                    new CompositeProcessingCommand<PdfDocument>(
                        StringTable.DecodeText3423(),
                        PdfTriggers.IndirectObjectCountGreaterThan8388607),

                    new CompositeProcessingCommand<PdfContentStreamCommandProcessingParams>(
                        StringTable.DecodeText3434(),
                        PdfFixups.ContentStreamOperatorIsNotDefinedInPdfReferenceFixup,
                        PdfTriggers.ContentStreamNamedResourceIsMissing,
                        PdfFixups.ContentStreamOperatorRiHasInvalidRenderingIntentFixup),

                    new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(
                        StringTable.DecodeText3434(),
                        PdfFixups.ContentStreamResourceIsNotAssociatedWithResourcesOfContentTreeNodeFixup),

                    new CompositeProcessingCommand<PdfDocumentCatalog>(
                        StringTable.DecodeText3443(),
                        PdfTriggers.PdfAOutputIntentDestProfileIsMissing,
                        PdfTriggers.PdfAOutputIntentDestProfileIsCorrupt,
                        PdfFixups.PdfXOutputIntentContainsDestOutputProfileRefKeyFixup,
                        PdfTriggers.OutputIntentsUseDifferentDestinationProfiles,
                        PdfTriggers.PdfAOutputIntentDestProfileIsNotSupportedInPdfA2),

                    new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(
                        StringTable.DecodeText3453(),
                        PdfTriggers.IccColorSpaceProfileInContentIsNotSupportsInPdf17),

                    new CompositeProcessingCommand<PdfContentStreamCommandProcessingParams>(
                        StringTable.DecodeText3453(),
                        PdfTriggers.OverprintModeIs1WhenIccBasedCmykColorSpaceAndOverprintControlUsed),

                    new CompositeProcessingCommand<PdfContentStreamCommandProcessingParams>(
                        StringTable.DecodeText3463(),
                        PdfFixups.CreateContentStreamOperatorFixup(GetEmbeddedDocumentConverter(), GetFixupVariant())),

                    new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(
                        StringTable.DecodeText3473(),
                        PdfTriggers.SpotColorIsUsedInDeviceNColorSpaceButNotDefinedInColorants),

                    new CompositeProcessingCommand<PdfTreeNodeBase>(
                        StringTable.DecodeText3473(),
                        PdfAnalyzers.CreateColorSpacesInUseCollector()),

                    new CompositeProcessingCommand<PdfContentStreamProcessingParams>(
                        StringTable.DecodeText3483(),
                        PdfFixups.ContentStreamOperatorUsesTransferFunctionFixup),

                    new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(
                        StringTable.DecodeText3483(),

                        PdfFixups.GraphicsStateParametersContainHtpKeyFixup,
                        PdfTriggers.GraphicsStateParametersHalftoneTypeNotIs1Or5,
                        PdfTriggers.GraphicsStateParametersHalftoneContainsHalftoneNameKey,
                        PdfFixups.GraphicsStateParametersRenderingIntentIsInvalidFixup),

                    new CompositeProcessingCommand<PdfImageResource>(
                        StringTable.DecodeText3493(),
                        PdfFixups.ImageResourceHasAlternatesPropertyFixup,
                        PdfFixups.ImageResourceHasOpiPropertyFixup,
                        PdfFixups.ImageInterpolationUsedFixup,
                        PdfFixups.ImageRenderingIntentIsInvalidFixup),

                    new CompositeProcessingCommand<PdfImageResource>(
                        StringTable.DecodeText3503(),
                        PdfFixups.InlineImageUsesJpeg2000CompressionFixup),

                    new CompositeProcessingCommand<PdfImageResourceAsImageDecoderProcessingParams>(
                        StringTable.DecodeText3503(),
                        PdfTriggers.Jpeg2000ImageResourceIsNotJPXBaseline,
                        PdfFixups.Jpeg2000ImageResourceSizeDoesNotMatchCorrespondingSizeInJpeg2000DataFixup,
                        PdfTriggers.Jpeg2000ImageResourceColorComponentCountDoesNotMatchColorComponentCountInJpeg2000Data,
                        PdfTriggers.Jpeg2000ImageResourceColorComponentCountInJpeg2000DataIsNot1Or3Or4,
                        PdfTriggers.Jpeg2000DataHasSeveralColorSpaceSpecificationWithApproxFieldValue1,
                        PdfTriggers.Jpeg2000DataSpecifiedColorSpaceSpecificationUsesIccProfileAndIccProfileDoesNotConformToPdf17,
                        PdfTriggers.Jpeg2000DataPreferredColorSpaceSpecificationMethodEntryIsNot1Or2Or3,
                        PdfTriggers.Jpeg2000DataEnumeratedColorSpace19Used,
                        PdfTriggers.Jpeg2000DataBitsPerChannelGreaterThan38,
                        PdfTriggers.Jpeg2000DataHasDifferentBitDepthOfColorChannels),

                    new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(
                        StringTable.DecodeText3513(),
                        PdfFixups.FormXObjectHasOpiPropertyFixup,
                        PdfFixups.FormXObjectHasSubtype2PropertyWithValuePSFixup,
                        PdfFixups.FormXObjectHasPSPropertyFixup),

                    new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(
                        StringTable.DecodeText3523(),
                        PdfFixups.FormXObjectHasRefPropertyFixup),

                    new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(
                        StringTable.DecodeText3533(),
                        PdfFixups.FormXObjectHasSubtypePropertyWithValuePSFixup),

                    new CompositeProcessingCommand<PdfPage>(
                        StringTable.DecodeText3543(),
                        PdfTriggers.PageUsesTransparencyAndPdfAOutputIntentIsNotSpecified),

                    new CompositeProcessingCommand<PdfTreeNodeBase>(
                        StringTable.DecodeText3543(),
                        PdfFixups.CreateTransparencyGroupFixup(GetEmbeddedDocumentConverter(), GetFixupVariant())),

                    new CompositeProcessingCommand<PdfContentStreamResourcesProcessingParams>(
                        StringTable.DecodeText3543(),
                        PdfFixups.GraphicsStateParametersBlendingModeIsNotSpecifiedInPdf17Fixup),

                    new CompositeProcessingCommand<PdfFontProcessingParams>(
                        StringTable.DecodeText3553(),
                        CreateRemoveUnembeddableFontsFixup()),

                    new CompositeProcessingCommand<PdfFontProcessingParams>(
                        StringTable.DecodeText3563(),
                        PdfTriggers.CompositeFontCidAndCMapHasDifferentRegistryOrOrderingOrIncompatibleSupplement.ConvertTarget<PdfFontProcessingParams>(new PdfFontAnalyzer()),
                        PdfFixups.Type2CidFontCidToGidMapIsMissingFixup,
                        PdfTriggers.CompositeFontCMapIsUndefined.ConvertTarget<PdfFontProcessingParams>(new PdfFontAnalyzer()),
                        PdfTriggers.FontWModeValuesAreInconsistent.ConvertTarget<PdfFontProcessingParams>(new PdfFontAnalyzer()),
                        PdfTriggers.CompositeFontCMapUsesNotPredefinedCMap.ConvertTarget<PdfFontProcessingParams>(new PdfFontAnalyzer())),

                    new CompositeProcessingCommand<PdfFontProcessingParams>(
                        StringTable.DecodeText3573(),

                        CreateEmbedFontsFixup(),
                        PdfFixups.EmbeddedFontDoesNotContainAllNeededGlyphsFixup,
                        PdfFixups.Type1FontCharSetIsWrongFixup,
                        PdfFixups.CidFontCidSetIsWrongFixup),

                    new CompositeProcessingCommand<PdfFontProcessingParams>(
                        StringTable.DecodeText3583(),
                        PdfFixups.FontWidthInfoMismatchFixup),

                    new CompositeProcessingCommand<PdfFontProcessingParams>(
                        StringTable.DecodeText3593(),

                        PdfFixups.SymbolicTrueTypeFontHasEncodingFixup,
                        PdfFixups.NonSymbolicTrueTypeFontDoesNotUseMacRomanOrWinAnsiEncodingFixup,
                        PdfTriggers.NonSymbolicTrueTypeFontHasDifferencesWithNamesOutOfAdobeGlyphList,
                        PdfTriggers.NonSymbolicTrueTypeFontWithDifferencesDoesNotHaveMsUnicodeCmap,
                        PdfTriggers.SymbolicTrueTypeFontDoesNotHaveExactlyOneEncodingTableAndNoMsSymbol),

                    new CompositeProcessingCommand<PdfFontProcessingParams>(
                        StringTable.DecodeText3603(),
                        PdfTriggers.EmbeddedFontUsesNotdefGlyph),

                    new CompositeProcessingCommand<PdfAnnotation>(
                        StringTable.DecodeText3613(),
                        PdfFixups.AnnotationTypeNotPermittedInPdfA2Fixup),

                    new CompositeProcessingCommand<PdfAnnotation>(
                        StringTable.DecodeText3623(),

                        PdfFixups.AnnotationIsNotPopupAndFlagsEntryIsMissingFixup,
                        PdfFixups.AnnotationHasFlagsAndPrintFlagIsNotSetFixup,
                        PdfFixups.AnnotationHiddenFlagIsSetFixup,
                        PdfFixups.AnnotationInvisibleFlagIsSetFixup,
                        PdfFixups.AnnotationToggleNoViewFlagIsSetFixup,
                        PdfFixups.AnnotationNoViewFlagIsSetFixup),

                    new CompositeProcessingCommand<PdfAnnotation>(
                        StringTable.DecodeText3633(),

                        PdfFixups.AnnotationAppearanceContainsNotNormalStatesFixup,
                        PdfFixups.AnnotationAppearanceNormalStateIsMissingFixup,
                        PdfFixups.AnnotationAppearanceNormalStateIsInvalidFixup,
                        PdfFixups.AnnotationShallHaveAppearanceButAppearanceIsMissingFixup),

                    new CompositeProcessingCommand<PdfInteractiveFormField>(
                        StringTable.DecodeText3643(),

                        PdfFixups.FormFieldHasActivationActionFixup,
                        PdfFixups.FormFieldHasAdditionalActionsFixup),

                    new CompositeProcessingCommand<PdfDocumentInteractiveForm>(
                        StringTable.DecodeText3643(),
                        PdfFixups.NeedAppearancesFlagIsTrueFixup),

                    new CompositeProcessingCommand<PdfDocumentInteractiveForm>(
                        StringTable.DecodeText3653(),
                        PdfFixups.DocumentInteractiveFormHasXFAKeyFixup),

                    new CompositeProcessingCommand<PdfDocumentCatalog>(
                        StringTable.DecodeText3653(),
                        PdfFixups.DocumentCatalogHasNeedsRenderingKeyFixup),

                    new CompositeProcessingCommand<PdfSignatureInformation>(
                        StringTable.DecodeText3663(),
                        PdfTriggers.DocumentHasDigitalSignature),

                    new CompositeProcessingCommand<PdfAction>(
                        StringTable.DecodeText3673(),

                        PdfFixups.ActionTypeIsLaunchFixup,
                        PdfFixups.ActionTypeIsSoundFixup,
                        PdfFixups.ActionTypeIsMovieFixup,
                        PdfFixups.ActionTypeIsResetFormFixup,
                        PdfFixups.ActionTypeIsImportDataFixup,
                        PdfFixups.ActionTypeIsHideFixup,
                        PdfFixups.ActionTypeIsSetOCGStateFixup,
                        PdfFixups.ActionTypeIsRenditionFixup,
                        PdfFixups.ActionTypeIsTransFixup,
                        PdfFixups.ActionTypeIsGoTo3DViewFixup,
                        PdfFixups.ActionTypeIsJavaScriptFixup,
                        PdfFixups.ActionTypeIsSetStateFixup,
                        PdfFixups.ActionTypeIsNOPFixup,
                        PdfFixups.NamedActionHasNonstandardNameFixup.ConvertTarget<PdfAction>()),

                    new CompositeProcessingCommand<PdfDocumentCatalog>(
                        StringTable.DecodeText3673(),
                        PdfFixups.DocumentHasDocumentLevelJavaScriptsFixup),

                    new CompositeProcessingCommand<PdfWidgetAnnotation>(
                        StringTable.DecodeText3683(),
                        PdfFixups.WidgetAnnotationHasAdditionalActionsFixup),

                    new CompositeProcessingCommand<PdfDocumentCatalog>(
                        StringTable.DecodeText3683(),
                        PdfFixups.DocumentCatalogHasAdditionalActionsFixup),

                    new CompositeProcessingCommand<PdfPage>(
                        StringTable.DecodeText3683(),
                        PdfFixups.PageHasAdditionalActionsFixup)
                });

                // Metadata commands are placed after the annotation, form and action commands and
                // before the optional content commands. A subclass can change them by overriding
                // GetMetadataConversionCommands.
                commands.AddRange(GetMetadataConversionCommands());
                // Embedded-file commands follow the metadata commands. Their fixups use the shared
                // embeddedFileConverter field, so they pick up the EmbeddedFile* property
                // settings.
                commands.AddRange(GetEmbeddedFilesConversionCommands());

                // Trailing part of stage 1: optional content properties and configurations,
                // alternate presentations, page PresSteps and document requirements, added after
                // the overridable commands.
                commands.AddRange(new IProcessingCommandInfo[]
                {
                    new CompositeProcessingCommand<PdfOptionalContentProperties>(
                        StringTable.DecodeText3693(),
                        PdfFixups.OptionalContentPropertiesHaveNotUniqueConfigurationNamesFixup),

                    new CompositeProcessingCommand<PdfOptionalContentConfiguration>(
                        StringTable.DecodeText3693(),
                        PdfFixups.OptionalContentConfigurationOrderDoesNotContainAllOCGsOfDocumentFixup,
                        PdfFixups.OptionalContentConfigurationContainsUsageApplicationDictionariesFixup),

                    new CompositeProcessingCommand<PdfDocumentCatalog>(
                        StringTable.DecodeText3703(),
                        PdfFixups.DocumentHasAlternatePresentationsFixup),

                    new CompositeProcessingCommand<PdfPage>(
                        StringTable.DecodeText3703(),
                        PdfFixups.PageHasPresStepsEntryFixup),

                    new CompositeProcessingCommand<PdfDocumentCatalog>(
                        StringTable.DecodeText3713(),
                        PdfFixups.DocumentHasRequirementsFixup)
                });
                // Copies the assembled list into the array shape that the method signature
                // requires.
                return commands.ToArray();
            }
            else if (stageIndex == 2)
            {
                // Stage 2 runs one command over the whole document. A collector gathers the
                // PdfColorSpace objects in use across tree nodes and passes the collected set to a
                // conditional command: ColorSpaceCollectionAnalyzer decides, based on that set,
                // whether ColorSpaceProcessingCommand runs. Because this has index 2, when stages
                // run in index order the collector sees the color spaces as left by stage 1.
                stageName = StringTable.DecodeText3723();

                return new IProcessingCommandInfo[]
                {
                    new CompositeProcessingCommand<PdfDocument>(
                        StringTable.DecodeText3473(),
                        ProcessingHelper.CreateCollectorResultsAnalyzer<PdfDocument, PdfTreeNodeBase, PdfColorSpace>(
                            PdfAnalyzers.CreateColorSpacesInUseCollector(),
                            new IProcessingCommand<IEnumerable<PdfColorSpace>>[]
                            {
                                ProcessingHelper.CreateConditionalCommand<IEnumerable<PdfColorSpace>>(new ColorSpaceCollectionAnalyzer(), new ColorSpaceProcessingCommand())
                            }))
                };
            }
            // if stage for the embedded XMP metadata fixing is active
            else if (stageIndex == 3 && RequiredToFixMetadata())
            {
                // Stage 3 exists only when RequiredToFixMetadata returns true. When it returns
                // false, index 3 falls through to the final null, which matches the three-entry
                // weight array in GetProgressStepsWeight.
                stageName = StringTable.DecodeText373();

                // The format is built from a string-table value and two true flags, and is used
                // here only to repack the document.
                var formatForMetadataOnly =
                    new PdfFormat(
                        StringTable.DecodeText0212(),
                        true,
                        true);
                // Sets the document ID flag on the format so that the repacked output carries a
                // document ID.
                formatForMetadataOnly.ContainsDocumentID = true;

                // The single command in this stage is a PdfDocumentPackCommand that uses the
                // prepared format, with null passed as its second argument.
                return new IProcessingCommandInfo[]
                {
                    new PdfDocumentPackCommand(formatForMetadataOnly, null)
                };
            }

            // Reached for every index above 3, for negative indices, and for index 3 when no
            // metadata fix is required. The null result marks that the stage does not exist.
            return null;
        }

        /// <summary>
        /// Returns conversion commands for metadata.
        /// </summary>
        /// <value>Commands for fixing of document and embedded files metadata.</value>
        protected virtual IProcessingCommandInfo[] GetMetadataConversionCommands()
        {
            // Two commands share one name: one fixes metadata at the PdfDocument level, and one
            // fixes each PdfMetadataResource, so metadata attached to other objects is checked as
            // well. They are inserted into the middle of stage 1.
            return
                new IProcessingCommandInfo[]
                {
                    new CompositeProcessingCommand<PdfDocument>(
                        StringTable.DecodeText3323(),
                        PdfFixups.DocumentMetadataDoesNotConformToPdfA2bFixup),

                    new CompositeProcessingCommand<PdfMetadataResource>(
                        StringTable.DecodeText3323(),
                        PdfFixups.MetadataDoesNotConformToPdfA2bFixup)
                };
        }

        /// <summary>
        /// Returns conversion commands for embedded files.
        /// </summary>
        /// <value>Commands for embedded files conversion.</value>
        protected virtual IProcessingCommandInfo[] GetEmbeddedFilesConversionCommands()
        {
            // The first command visits each PdfEmbeddedFile. The non-PDF fixup receives the
            // wrapper field itself, while the PDF/A-1b conformance fixup receives the
            // PdfA1bConverter exposed by EmbeddedFileConverter, and both come from the same shared
            // wrapper. The second command visits file specification dictionaries that have an EF
            // entry but lack the F and UF entries.
            return
                new IProcessingCommandInfo[]
                {
                    new CompositeProcessingCommand<PdfEmbeddedFile>(
                        StringTable.DecodeText3313(),
                        PdfFixups.CreateEmbeddedFileIsNotPdfDocumentFixup(embeddedFileConverter),
                        PdfFixups.CreateEmbeddedPdfDocumentDoesNotConformToPdfA1bFixup(EmbeddedFileConverter)),

                    new CompositeProcessingCommand<PdfEmbeddedFileSpecification>(
                        StringTable.DecodeText3313(),
                        PdfFixups.FileSpecificationDictionaryContainsEfAndNotContainsFAndUfEntryFixup)
                };
        }

        /// <summary>
        /// Creates an instance of the <see cref="PdfA2ProcessingTree"/> class.
        /// </summary>
        /// <param name="commands">Commands.</param>
        /// <returns>
        /// An instance of the <see cref="PdfA2ProcessingTree"/> class.
        /// </returns>
        protected override ProcessingCommandTree<PdfDocument> CreateProcessingTree(string name, params IProcessingCommandInfo[] commands)
        {
            // Overrides the tree factory so that the base class assembles the conversion commands
            // into a PdfA2ProcessingTree, using the name and commands it passes in.
            return new PdfA2ProcessingTree(name, commands);
        }

        /// <summary>
        /// Gets the progress steps weight.
        /// </summary>
        /// <returns>
        /// The progress steps weight.
        /// </returns>
        protected override float[] GetProgressStepsWeight()
        {
            // There is one weight per stage that GetConversionCommands returns commands for, in
            // stage order. With the metadata stage the weights sum to 0.1 + 3 + 0.1 + 0.8 = 4.0,
            // so stage 1 accounts for 3/4 of the progress. Without it the sum is 0.1 + 2.8 + 0.1 =
            // 3.0, and stage 1 accounts for about 93%.
            if (RequiredToFixMetadata())
            {
                return
                    new float[]
                    {
                            0.1f, // find XMP metadata
                            3, // for PDF documentions which must be converted to PDF/A standard
                            0.1f, // find used color spaces
                            0.8f, // for PDF documentions which must be metadata must be fixed
                    };
            }

            // Three weights, matching the case where index 3 returns null because no metadata fix
            // is required.
            return
                new float[]
                {
                        0.1f, // find XMP metadata
                        2.8f, // for PDF documentions which must be converted to PDF/A standard
                        0.1f, // find used color spaces
                };
        }


        #region Protected methods

        /// <summary>
        /// Throws exception if ICC profile cannot be used in conversion.
        /// </summary>
        /// <param name="iccProfileData">The ICC profile data.</param>
        /// <param name="correctColorSpaces">The device color spaces that can be used with specified ICC profile.</param>
        internal override void CheckIccProfileColorSpace(byte[] iccProfileData, params ColorSpaceType[] correctColorSpaces)
        {
            // The using block disposes the parsed profile after the checks, including when one of
            // the ArgumentExceptions below is thrown.
            using (IccProfile iccProfile = new IccProfile(iccProfileData))
            {
                // Only the major version is compared: a profile with major version 4 passes, while
                // 5 throws an ArgumentException whose message is formatted with that version.
                if (iccProfile.MajorVersion > 4)
                    throw new ArgumentException(string.Format(StringTable.DecodeText3333(), iccProfile.MajorVersion));

                // Linear search of the allowed device color spaces for the profile's own device
                // color space. If the params array is empty, nothing can match and the method
                // throws.
                bool correctColorSpaceIsUsed = false;
                foreach (ColorSpaceType correctColorSpace in correctColorSpaces)
                {
                    if (correctColorSpace == iccProfile.DeviceColorSpace)
                    {
                        correctColorSpaceIsUsed = true;
                        // Stops at the first match, so listing a color space more than once in the
                        // allowed list has no effect on the result.
                        break;
                    }
                }

                // Thrown when the profile's device color space is not in the allowed list, with
                // that color space formatted into the message. A profile that passes both checks
                // returns normally.
                if (!correctColorSpaceIsUsed)
                    throw new ArgumentException(string.Format(StringTable.DecodeText3343(), iccProfile.DeviceColorSpace));
            }
        }

        #endregion

        #endregion
    }
}
