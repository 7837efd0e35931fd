using System;
using System.IO;
using System.Text;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Processing.Analyzers;
using Vintasoft.Imaging.Pdf.Processing.PdfA;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Processing.Analyzers;

namespace App.Text
{
    /// <summary>
    /// The fixups of the PDF/A converters: each runs its command when its trigger fires, and
    /// the command removes or changes what the trigger found (ISO 19005-2 and 19005-3).
    /// </summary>
    internal static class PdfFixups
    {

        #region Fixups

        /// <summary>
        /// Only the hexadecimal form is dropped; the bytes of the string stay the same.
        /// </summary>
        internal static readonly ConditionalCommand<PdfString> HexadecimalStringIsInvalidFixup = Fixup(PdfTriggers.HexadecimalStringIsInvalid, s => { s.IsHexadecimal = false; return true; });
        internal static readonly ConditionalCommand<PdfDocumentCatalog> DocumentCatalogPermissionsHasKeysOtherThanUR3AndDocMDPFixup = Fixup(PdfTriggers.DocumentCatalogPermissionsHasKeysOtherThanUR3AndDocMDP, c => KeepOnly(PdfAnalyzers.GetEntry(c, "Perms") as PdfDictionary, "UR3", "DocMDP"));
        /// <summary>
        /// Out-of-range integers are clamped to the 32-bit limits, and real numbers to plus or
        /// minus 3.403e+38.
        /// </summary>
        internal static readonly ConditionalCommand<PdfIntegerNumber> IntegerNumberTooHighFixup = Fixup(PdfTriggers.IntegerNumberTooHigh, n => { n.Value = int.MaxValue; return true; });
        internal static readonly ConditionalCommand<PdfIntegerNumber> IntegerNumberTooLowFixup = Fixup(PdfTriggers.IntegerNumberTooLow, n => { n.Value = int.MinValue; return true; });
        internal static readonly ConditionalCommand<PdfRealNumber> RealNumberGreaterThan3d403e38Fixup = Fixup(PdfTriggers.RealNumberGreaterThan3d403e38, n => { n.Value = 3.403e+38; return true; });
        internal static readonly ConditionalCommand<PdfRealNumber> RealNumberLessThanMinus3d403e38Fixup = Fixup(PdfTriggers.RealNumberLessThanMinus3d403e38, n => { n.Value = -3.403e+38; return true; });
        /// <summary>
        /// Values too close to zero become 0. The same applies to the negative case below.
        /// </summary>
        internal static readonly ConditionalCommand<PdfRealNumber> RealNumberCloserToZeroThan1d175eM38PositiveFixup = Fixup(PdfTriggers.RealNumberCloserToZeroThan1d175eM38Positive, n => { n.Value = 0; return true; });
        internal static readonly ConditionalCommand<PdfRealNumber> RealNumberCloserToZeroThan1d175eM38NegativeFixup = Fixup(PdfTriggers.RealNumberCloserToZeroThan1d175eM38Negative, n => { n.Value = 0; return true; });
        /// <summary>
        /// Only operator names that contain characters no operator can have are removed. Other
        /// unknown operators are left, and the fixup then reports no change.
        /// </summary>
        internal static readonly ConditionalCommand<PdfContentStreamCommandProcessingParams> ContentStreamOperatorIsNotDefinedInPdfReferenceFixup = Fixup(PdfTriggers.ContentStreamOperatorIsNotDefinedInPdfReference, c => IsMalformedOperator(c.OperatorName) && RemoveCommand(c));
        internal static readonly ConditionalCommand<PdfContentStreamCommandProcessingParams> ContentStreamOperatorRiHasInvalidRenderingIntentFixup = Fixup(PdfTriggers.ContentStreamOperatorRiHasInvalidRenderingIntent, RemoveCommand);
        internal static readonly ConditionalCommand<PdfContentStreamResourcesProcessingParams> ContentStreamResourceIsNotAssociatedWithResourcesOfContentTreeNodeFixup = Fixup(PdfTriggers.ContentStreamResourceIsNotAssociatedWithResourcesOfContentTreeNode, AddResource);
        internal static readonly ConditionalCommand<PdfDocumentCatalog> PdfXOutputIntentContainsDestOutputProfileRefKeyFixup = Fixup(PdfTriggers.PdfXOutputIntentContainsDestOutputProfileRefKey, c => RemoveFromOutputIntents(c, "DestOutputProfileRef"));
        /// <summary>
        /// The TrueAnalyzer runs this for every content stream. TR and TR2 are removed from every
        /// graphics state in its resources, not only from the states the content selects.
        /// </summary>
        internal static readonly ConditionalCommand<PdfContentStreamProcessingParams> ContentStreamOperatorUsesTransferFunctionFixup = new ConditionalCommand<PdfContentStreamProcessingParams>(
            PdfTriggers.ContentStreamOperatorUsesTransferFunction.Name, new TrueAnalyzer<PdfContentStreamProcessingParams>(), new FixupCommand<PdfContentStreamProcessingParams>(p => RemoveFromGraphicsStates(p.Resources, "TR", "TR2")), null);
        internal static readonly ConditionalCommand<PdfContentStreamResourcesProcessingParams> GraphicsStateParametersContainHtpKeyFixup = Fixup(PdfTriggers.GraphicsStateParametersContainHtpKey, p => Remove(p.Resource, "HTP"));
        internal static readonly ConditionalCommand<PdfContentStreamResourcesProcessingParams> GraphicsStateParametersRenderingIntentIsInvalidFixup = Fixup(PdfTriggers.GraphicsStateParametersRenderingIntentIsInvalid, p => Remove(p.Resource, "RI"));
        internal static readonly ConditionalCommand<PdfImageResource> ImageResourceHasAlternatesPropertyFixup = Fixup(PdfTriggers.ImageResourceHasAlternatesProperty, i => Remove(i, "Alternates"));
        internal static readonly ConditionalCommand<PdfImageResource> ImageResourceHasOpiPropertyFixup = Fixup(PdfTriggers.ImageResourceHasOpiProperty, i => Remove(i, "OPI"));
        internal static readonly ConditionalCommand<PdfImageResource> ImageInterpolationUsedFixup = Fixup(PdfTriggers.ImageInterpolationUsed, i => Remove(i, "Interpolate"));
        internal static readonly ConditionalCommand<PdfImageResource> ImageRenderingIntentIsInvalidFixup = Fixup(PdfTriggers.ImageRenderingIntentIsInvalid, i => Remove(i, "Intent"));
        /// <summary>
        /// Returns false: nothing is changed, and the problem stays reported as not fixed.
        /// </summary>
        internal static readonly ConditionalCommand<PdfImageResource> InlineImageUsesJpeg2000CompressionFixup = Fixup(PdfTriggers.InlineImageUsesJpeg2000Compression, i => false);
        internal static readonly ConditionalCommand<PdfImageResourceAsImageDecoderProcessingParams> Jpeg2000ImageResourceSizeDoesNotMatchCorrespondingSizeInJpeg2000DataFixup = ProcessingHelper.CreateFixup<PdfImageResourceAsImageDecoderProcessingParams>(PdfTriggers.Jpeg2000ImageResourceSizeDoesNotMatchCorrespondingSizeInJpeg2000Data, new PdfImageResourceSizeCommand());
        internal static readonly ConditionalCommand<PdfContentStreamResourcesProcessingParams> FormXObjectHasOpiPropertyFixup = Fixup(PdfTriggers.FormXObjectHasOpiProperty, p => Remove(p.Resource, "OPI"));
        internal static readonly ConditionalCommand<PdfContentStreamResourcesProcessingParams> FormXObjectHasSubtype2PropertyWithValuePSFixup = Fixup(PdfTriggers.FormXObjectHasSubtype2PropertyWithValuePS, p => Remove(p.Resource, "Subtype2"));
        internal static readonly ConditionalCommand<PdfContentStreamResourcesProcessingParams> FormXObjectHasPSPropertyFixup = Fixup(PdfTriggers.FormXObjectHasPSProperty, p => Remove(p.Resource, "PS"));
        internal static readonly ConditionalCommand<PdfContentStreamResourcesProcessingParams> FormXObjectHasRefPropertyFixup = Fixup(PdfTriggers.FormXObjectHasRefProperty, p => Remove(p.Resource, "Ref"));
        /// <summary>
        /// Removes only the name from the resources of the content; the stream object itself is not
        /// touched.
        /// </summary>
        internal static readonly ConditionalCommand<PdfContentStreamResourcesProcessingParams> FormXObjectHasSubtypePropertyWithValuePSFixup = Fixup(PdfTriggers.FormXObjectHasSubtypePropertyWithValuePS, p => RemoveResource(p));
        internal static readonly ConditionalCommand<PdfContentStreamResourcesProcessingParams> GraphicsStateParametersBlendingModeIsNotSpecifiedInPdf17Fixup = Fixup(PdfTriggers.GraphicsStateParametersBlendingModeIsNotSpecifiedInPdf17, p => Set(p.Resource, "BM", new PdfName("Normal")));
        internal static readonly ConditionalCommand<PdfFontProcessingParams> Type2CidFontCidToGidMapIsMissingFixup = Fixup(PdfTriggers.Type2CidFontCidToGidMapIsMissing, f => Set(FontDictionaryReader.Descendant(f.Font), "CIDToGIDMap", new PdfName("Identity")));
        /// <summary>
        /// Returns false: the missing glyphs are not added here.
        /// </summary>
        internal static readonly ConditionalCommand<PdfFontProcessingParams> EmbeddedFontDoesNotContainAllNeededGlyphsFixup = Fixup(PdfTriggers.EmbeddedFontDoesNotContainAllNeededGlyphs, f => false);
        internal static readonly ConditionalCommand<PdfFontProcessingParams> Type1FontCharSetIsWrongFixup = Fixup(PdfTriggers.Type1FontCharSetIsWrong, f => Remove(FontDictionaryReader.Descriptor(f.Font), "CharSet"));
        internal static readonly ConditionalCommand<PdfFontProcessingParams> CidFontCidSetIsWrongFixup = Fixup(PdfTriggers.CidFontCidSetIsWrong, f => Remove(FontDictionaryReader.Descriptor(f.Font), "CIDSet"));
        /// <summary>
        /// Returns false: the widths are not changed here.
        /// </summary>
        internal static readonly ConditionalCommand<PdfFontProcessingParams> FontWidthInfoMismatchFixup = Fixup(PdfTriggers.FontWidthInfoMismatch, f => false);
        internal static readonly ConditionalCommand<PdfFontProcessingParams> SymbolicTrueTypeFontHasEncodingFixup = Fixup(PdfTriggers.SymbolicTrueTypeFontHasEncoding, f => Remove(f.Font, "Encoding"));
        internal static readonly ConditionalCommand<PdfFontProcessingParams> NonSymbolicTrueTypeFontDoesNotUseMacRomanOrWinAnsiEncodingFixup = Fixup(PdfTriggers.NonSymbolicTrueTypeFontDoesNotUseMacRomanOrWinAnsiEncoding, f => Set(f.Font, "Encoding", new PdfName("WinAnsiEncoding")));
        internal static readonly ConditionalCommand<PdfAnnotation> AnnotationTypeNotPermittedInPdfA2Fixup = Fixup(PdfTriggers.AnnotationTypeNotPermittedInPdfA2, RemoveAnnotation);
        /// <summary>
        /// SetFlags always reports a change, even when the Print bit was already set.
        /// </summary>
        internal static readonly ConditionalCommand<PdfAnnotation> AnnotationIsNotPopupAndFlagsEntryIsMissingFixup = Fixup(PdfTriggers.AnnotationIsNotPopupAndFlagsEntryIsMissing, a => SetFlags(a, PdfAnnotationFlags.Print, 0));
        internal static readonly ConditionalCommand<PdfAnnotation> AnnotationHasFlagsAndPrintFlagIsNotSetFixup = Fixup(PdfTriggers.AnnotationHasFlagsAndPrintFlagIsNotSet, a => SetFlags(a, PdfAnnotationFlags.Print, 0));
        internal static readonly ConditionalCommand<PdfAnnotation> AnnotationHiddenFlagIsSetFixup = Fixup(PdfTriggers.AnnotationHiddenFlagIsSet, a => SetFlags(a, 0, PdfAnnotationFlags.Hidden));
        internal static readonly ConditionalCommand<PdfAnnotation> AnnotationInvisibleFlagIsSetFixup = Fixup(PdfTriggers.AnnotationInvisibleFlagIsSet, a => SetFlags(a, 0, PdfAnnotationFlags.Invisible));
        internal static readonly ConditionalCommand<PdfAnnotation> AnnotationToggleNoViewFlagIsSetFixup = Fixup(PdfTriggers.AnnotationToggleNoViewFlagIsSet, a => SetFlags(a, 0, PdfAnnotationFlags.ToggleNoView));
        internal static readonly ConditionalCommand<PdfAnnotation> AnnotationNoViewFlagIsSetFixup = Fixup(PdfTriggers.AnnotationNoViewFlagIsSet, a => SetFlags(a, 0, PdfAnnotationFlags.NoView));
        /// <summary>
        /// Removes the rollover (R) and down (D) appearances and keeps the normal one.
        /// </summary>
        internal static readonly ConditionalCommand<PdfAnnotation> AnnotationAppearanceContainsNotNormalStatesFixup = Fixup(PdfTriggers.AnnotationAppearanceContainsNotNormalStates, a => Remove(PdfAnalyzers.GetEntry(a, "AP"), "R", "D"));
        internal static readonly ConditionalCommand<PdfAnnotation> AnnotationAppearanceNormalStateIsMissingFixup = Fixup(PdfTriggers.AnnotationAppearanceNormalStateIsMissing, SetAppearance);
        internal static readonly ConditionalCommand<PdfAnnotation> AnnotationAppearanceNormalStateIsInvalidFixup = Fixup(PdfTriggers.AnnotationAppearanceNormalStateIsInvalid, SetAppearance);
        internal static readonly ConditionalCommand<PdfAnnotation> AnnotationShallHaveAppearanceButAppearanceIsMissingFixup = Fixup(PdfTriggers.AnnotationShallHaveAppearanceButAppearanceIsMissing, SetAppearance);
        internal static readonly ConditionalCommand<PdfInteractiveFormField> FormFieldHasActivationActionFixup = Fixup(PdfTriggers.FormFieldHasActivationAction, f => Remove(f, "A"));
        internal static readonly ConditionalCommand<PdfInteractiveFormField> FormFieldHasAdditionalActionsFixup = Fixup(PdfTriggers.FormFieldHasAdditionalActions, f => Remove(f, "AA"));
        internal static readonly ConditionalCommand<PdfDocumentInteractiveForm> NeedAppearancesFlagIsTrueFixup = Fixup(PdfTriggers.NeedAppearancesFlagIsTrue, f => Remove(f, "NeedAppearances"));
        internal static readonly ConditionalCommand<PdfDocumentInteractiveForm> DocumentInteractiveFormHasXFAKeyFixup = Fixup(PdfTriggers.DocumentInteractiveFormHasXFAKey, f => Remove(f, "XFA"));
        internal static readonly ConditionalCommand<PdfDocumentCatalog> DocumentCatalogHasNeedsRenderingKeyFixup = Fixup(PdfTriggers.DocumentCatalogHasNeedsRenderingKey, c => Remove(c, "NeedsRendering"));
        internal static readonly ConditionalCommand<PdfAction> ActionTypeIsLaunchFixup = Fixup(PdfTriggers.ActionTypeIsLaunch, RemoveAction);
        internal static readonly ConditionalCommand<PdfAction> ActionTypeIsSoundFixup = Fixup(PdfTriggers.ActionTypeIsSound, RemoveAction);
        internal static readonly ConditionalCommand<PdfAction> ActionTypeIsMovieFixup = Fixup(PdfTriggers.ActionTypeIsMovie, RemoveAction);
        internal static readonly ConditionalCommand<PdfAction> ActionTypeIsResetFormFixup = Fixup(PdfTriggers.ActionTypeIsResetForm, RemoveAction);
        internal static readonly ConditionalCommand<PdfAction> ActionTypeIsImportDataFixup = Fixup(PdfTriggers.ActionTypeIsImportData, RemoveAction);
        internal static readonly ConditionalCommand<PdfAction> ActionTypeIsHideFixup = Fixup(PdfTriggers.ActionTypeIsHide, RemoveAction);
        internal static readonly ConditionalCommand<PdfAction> ActionTypeIsSetOCGStateFixup = Fixup(PdfTriggers.ActionTypeIsSetOCGState, RemoveAction);
        internal static readonly ConditionalCommand<PdfAction> ActionTypeIsRenditionFixup = Fixup(PdfTriggers.ActionTypeIsRendition, RemoveAction);
        internal static readonly ConditionalCommand<PdfAction> ActionTypeIsTransFixup = Fixup(PdfTriggers.ActionTypeIsTrans, RemoveAction);
        internal static readonly ConditionalCommand<PdfAction> ActionTypeIsGoTo3DViewFixup = Fixup(PdfTriggers.ActionTypeIsGoTo3DView, RemoveAction);
        internal static readonly ConditionalCommand<PdfAction> ActionTypeIsJavaScriptFixup = Fixup(PdfTriggers.ActionTypeIsJavaScript, RemoveAction);
        internal static readonly ConditionalCommand<PdfAction> ActionTypeIsSetStateFixup = Fixup(PdfTriggers.ActionTypeIsSetState, RemoveAction);
        internal static readonly ConditionalCommand<PdfAction> ActionTypeIsNOPFixup = Fixup(PdfTriggers.ActionTypeIsNOP, RemoveAction);
        internal static readonly ConditionalCommand<PdfNamedAction> NamedActionHasNonstandardNameFixup = Fixup(PdfTriggers.NamedActionHasNonstandardName, a => RemoveAction(a));
        internal static readonly ConditionalCommand<PdfDocumentCatalog> DocumentHasDocumentLevelJavaScriptsFixup = Fixup(PdfTriggers.DocumentHasDocumentLevelJavaScripts, c => Remove(PdfAnalyzers.GetEntry(c, "Names"), "JavaScript"));
        internal static readonly ConditionalCommand<PdfWidgetAnnotation> WidgetAnnotationHasAdditionalActionsFixup = Fixup(PdfTriggers.WidgetAnnotationHasAdditionalActions, w => Remove(w, "AA"));
        internal static readonly ConditionalCommand<PdfDocumentCatalog> DocumentCatalogHasAdditionalActionsFixup = Fixup(PdfTriggers.DocumentCatalogHasAdditionalActions, c => Remove(c, "AA"));
        internal static readonly ConditionalCommand<PdfPage> PageHasAdditionalActionsFixup = Fixup(PdfTriggers.PageHasAdditionalActions, p => Remove(p, "AA"));
        internal static readonly ConditionalCommand<PdfOptionalContentProperties> OptionalContentPropertiesHaveNotUniqueConfigurationNamesFixup = Fixup(PdfTriggers.OptionalContentPropertiesHaveNotUniqueConfigurationNames, NameConfigurations);
        internal static readonly ConditionalCommand<PdfOptionalContentConfiguration> OptionalContentConfigurationOrderDoesNotContainAllOCGsOfDocumentFixup = Fixup(PdfTriggers.OptionalContentConfigurationOrderDoesNotContainAllOCGsOfDocument, CompleteOrder);
        internal static readonly ConditionalCommand<PdfOptionalContentConfiguration> OptionalContentConfigurationContainsUsageApplicationDictionariesFixup = Fixup(PdfTriggers.OptionalContentConfigurationContainsUsageApplicationDictionaries, c => Remove(c, "AS"));
        internal static readonly ConditionalCommand<PdfDocumentCatalog> DocumentHasAlternatePresentationsFixup = Fixup(PdfTriggers.DocumentHasAlternatePresentations, c => Remove(PdfAnalyzers.GetEntry(c, "Names"), "AlternatePresentations"));
        internal static readonly ConditionalCommand<PdfPage> PageHasPresStepsEntryFixup = Fixup(PdfTriggers.PageHasPresStepsEntry, p => Remove(p, "PresSteps"));
        internal static readonly ConditionalCommand<PdfDocumentCatalog> DocumentHasRequirementsFixup = Fixup(PdfTriggers.DocumentHasRequirements, c => Remove(c, "Requirements"));
        internal static readonly ConditionalCommand<PdfEmbeddedFileSpecification> FileSpecificationDictionaryContainsEfAndNotContainsFAndUfEntryFixup = Fixup(PdfTriggers.FileSpecificationDictionaryContainsEfAndNotContainsFAndUfEntry, CompleteFileNames);
        /// <summary>
        /// This command has no trigger and checks the key itself: it writes AFRelationship only
        /// when the key is absent, and reports no change otherwise.
        /// </summary>
        internal static readonly IProcessingCommand<PdfEmbeddedFileSpecification> FileSpecificationDictionaryAFRelationshipEntryIsMissingFixup = new FixupCommand<PdfEmbeddedFileSpecification>(
            s => !s.GetDictionary().ContainsKey("AFRelationship") && Set(s, "AFRelationship", new PdfName("Unspecified")));
        /// <summary>
        /// Writes Subtype only when the key is absent, and reports no change otherwise.
        /// </summary>
        internal static readonly IProcessingCommand<PdfEmbeddedFile> FileSpecificationDictionaryMimeTypeEntryIsMissingFixup = new FixupCommand<PdfEmbeddedFile>(
            f => !f.GetDictionary().ContainsKey("Subtype") && Set(f, "Subtype", new PdfName("application/octet-stream")));

        internal static readonly ConditionalCommand<PdfDocument> DocumentMetadataDoesNotConformToPdfA2bFixup = CreateDocumentMetadataFixup(2, () => new PdfA2bConverter());
        internal static readonly ConditionalCommand<PdfDocument> DocumentMetadataDoesNotConformToPdfA3bFixup = CreateDocumentMetadataFixup(3, () => new PdfA3bConverter());
        /// <summary>
        /// Runs only for metadata that FilteredResourceAnalyzer reports. It is reported under the
        /// name of the DocumentMetadataUsesStreamFilter trigger.
        /// </summary>
        internal static readonly ConditionalCommand<PdfMetadataResource> MetadataDoesNotConformToPdfA2bFixup = new ConditionalCommand<PdfMetadataResource>(
            PdfTriggers.DocumentMetadataUsesStreamFilter.Name, new FilteredResourceAnalyzer<PdfMetadataResource>(), new FixupCommand<PdfMetadataResource>(DecodeStream), null);
        /// <summary>
        /// Both parts share the same command instance.
        /// </summary>
        internal static readonly ConditionalCommand<PdfMetadataResource> MetadataDoesNotConformToPdfA3bFixup = MetadataDoesNotConformToPdfA2bFixup;

        #endregion



        #region Factory methods

        /// <summary>
        /// Writes the XMP metadata of the converter (with pdfaid:part) into the catalog when the catalog
        /// metadata is missing or names another part (ISO 19005-2, 6.6.4).
        /// </summary>
        static ConditionalCommand<PdfDocument> CreateDocumentMetadataFixup(int part, Func<PdfAConverter> createConverter)
        {
            // A new converter is created on each run. The fixup counts as a change when the
            // converter's catalog metadata fixup returns a result.
            return new ConditionalCommand<PdfDocument>(PdfTriggers.DocumentMetadataIsMissing.Name, new MetadataPartAnalyzer(part),
                new FixupCommand<PdfDocument>(d => createConverter().CreateDocumentCatalogMetadataFixup().Execute(d.Catalog, new ProcessingState()) != null), null);
        }

        /// <summary>
        /// Adds the sRGB PDF/A output intent when a content command paints in a device colour the document has no output intent for.
        /// </summary>
        internal static IProcessingCommand<PdfContentStreamCommandProcessingParams> CreateContentStreamOperatorFixup(PdfAConverter converter, int variant)
        {
            // The output intent is added to the document of the page or form that holds the
            // command.
            return Fixup(PdfTriggers.ContentStreamCommandUsesColorSpaceIncompatibleWithOutputIntent,
                p => PdfAConverter.AddSrgbOutputIntent(p.ContentStreamParams.TreeNode.Document, 4));
        }

        /// <summary>
        /// Adds the sRGB PDF/A output intent for transparency groups without a blending colour space.
        /// </summary>
        internal static IProcessingCommand<PdfTreeNodeBase> CreateTransparencyGroupFixup(PdfAConverter converter, int variant)
        {
            return Fixup(PdfTriggers.TransparencyGroupAttributesColorSpaceIncompatibleWithPdfAOutputIntent,
                n => PdfAConverter.AddSrgbOutputIntent(n.Document, 4));
        }

        /// <summary>
        /// Converts an embedded file that is no PDF document into one with the command.
        /// </summary>
        internal static IProcessingCommand<PdfEmbeddedFile> CreateEmbeddedFileIsNotPdfDocumentFixup(ConvertEmbeddedFileToPdfDocument converter)
        {
            return ProcessingHelper.CreateFixup<PdfEmbeddedFile>(PdfTriggers.EmbeddedFileIsNotPdfDocument, converter);
        }

        /// <summary>
        /// Converts an embedded PDF document with the converter and stores the result in place of its data.
        /// </summary>
        internal static IProcessingCommand<PdfEmbeddedFile> CreateEmbeddedPdfDocumentDoesNotConformToPdfA1bFixup(PdfDocumentConverter converter)
        {
            return Fixup(PdfTriggers.EmbeddedPdfDocumentDoesNotConformToPdfA1b, f =>
            {
                MemoryStream output = new MemoryStream();
                using (PdfDocument embedded = new PdfDocument(new MemoryStream(f.Data)))
                using (ProcessingState state = new ProcessingState())
                {
                    // The converter writes to output. The data of the embedded file is replaced
                    // only when the conversion succeeds; when it fails, the data is left
                    // unchanged.
                    converter.OutputStream = output;
                    if (!converter.Convert(embedded, state).IsSuccessful)
                        return false;
                }
                ((PdfStream)f.GetDictionary()).SetData(output.ToArray(), true);
                return true;
            });
        }

        #endregion



        #region Commands

        static ConditionalCommand<T> Fixup<T>(Trigger<T> trigger, Func<T, bool> fix)
        {
            // Wraps fix so that it runs when the trigger fires.
            return ProcessingHelper.CreateFixup<T>(trigger, new FixupCommand<T>(fix));
        }

        /// <summary>
        /// Changes its target with a function that returns whether it changed anything.
        /// </summary>
        class FixupCommand<T> : ProcessingCommand<T>
        {
            Func<T, bool> fix;
            internal FixupCommand(Func<T, bool> fix) { this.fix = fix; }
            public override string Name { get { return GetType().Name; } }
            public override bool CanModifyTarget { get { return true; } }
            public override ProcessingResult Execute(T target, ProcessingState processingState)
            {
                // A null result means nothing changed. ProcessingTargetChangedResult is returned
                // only when fix returns true.
                return fix(target) ? new ProcessingTargetChangedResult(this, target) : null;
            }
        }

        /// <summary>
        /// True when the catalog has no metadata or its pdfaid:part is not the specified part.
        /// </summary>
        class MetadataPartAnalyzer : PdfPredicate<PdfDocument>
        {
            int part;
            internal MetadataPartAnalyzer(int part) { this.part = part; }
            protected override bool Analyze(PdfDocument target)
            {
                // A catalog without a Metadata stream is reported, so the fixup writes one.
                if (!(PdfAnalyzers.GetEntry(target.Catalog, "Metadata") is PdfStream))
                    return true;
                PdfXmpMetadata metadata = new PdfXmpMetadata(new PdfMetadataResource(target, target.Catalog.GetDictionary().Get("Metadata")));
                XmpPropertyDefinition property = metadata.GetProperty(XmpNamespaceConstants.PdfAIdentificationNamespace, "part");
                // The part is compared as invariant-culture text, so part 2 needs pdfaid:part to
                // be "2".
                return property == null || property.GetText() != part.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        static bool DecodeStream(PdfMetadataResource resource)
        {
            PdfStream stream = resource.GetDictionary() as PdfStream;
            if (stream == null)
                return false;
            // Stores the decoded bytes and then drops Filter and DecodeParms, so the stream is no
            // longer marked as filtered. If the entries stayed, a reader would decode the already
            // decoded data a second time.
            stream.SetData(stream.GetDecodedData(), false);
            stream.Remove("Filter");
            stream.Remove("DecodeParms");
            return true;
        }

        class TrueAnalyzer<T> : PdfPredicate<T>
        {
            protected override bool Analyze(T target) { return true; }
        }

        static bool Remove(object target, params string[] keys)
        {
            PdfDictionary dictionary = PdfAnalyzers.GetDictionary(target);
            bool removed = false;
            foreach (string key in keys)
                removed |= dictionary != null && dictionary.Remove(key);
            return removed;
        }

        static bool Set(object target, string key, PdfBasicObject value)
        {
            PdfDictionary dictionary = PdfAnalyzers.GetDictionary(target);
            if (dictionary == null)
                return false;
            // Any existing value of the key is overwritten.
            dictionary[key] = value;
            return true;
        }

        static bool KeepOnly(PdfDictionary dictionary, params string[] keys)
        {
            bool removed = false;
            // Only the listed keys are kept. The result is true when any other key was removed.
            foreach (string key in dictionary.Keys)
                if (Array.IndexOf(keys, key) < 0)
                    removed |= dictionary.Remove(key);
            return removed;
        }

        static bool SetFlags(PdfAnnotation annotation, PdfAnnotationFlags set, PdfAnnotationFlags clear)
        {
            PdfDictionary dictionary = annotation.GetDictionary();
            // Sets the bits of set and then clears those of clear. For example, an F of 6 with
            // clear 2 gives (6 | 0) & ~2 = 4.
            int flags = (PdfAnalyzers.GetInt(dictionary, "F") | (int)set) & ~(int)clear;
            dictionary["F"] = new PdfIntegerNumber(flags);
            return true;
        }

        static bool RemoveFromOutputIntents(PdfDocumentCatalog catalog, string key)
        {
            PdfArray intents = PdfAnalyzers.GetEntry(catalog, "OutputIntents") as PdfArray;
            bool removed = false;
            // The key is removed from every output intent in the array.
            for (int i = 0; i < intents.Count; i++)
                removed |= Remove(intents[i], key);
            return removed;
        }

        static bool RemoveFromGraphicsStates(PdfResources resources, params string[] keys)
        {
            PdfDictionary states = resources == null ? null : PdfAnalyzers.GetEntry(resources, "ExtGState") as PdfDictionary;
            bool removed = false;
            // An entry that is not a dictionary gives false from Remove and is skipped.
            foreach (string name in states == null ? new string[0] : states.Keys)
                removed |= Remove(PdfAnalyzers.GetEntry(states, name), keys);
            return removed;
        }

        /// <summary>
        /// Removes the command from the content of its page or form.
        /// </summary>
        static bool RemoveCommand(PdfContentStreamCommandProcessingParams command)
        {
            PdfTreeNodeBase owner = command.ContentStreamParams.TreeNode;
            // A page is handled only when its Contents resolves to a single stream; for a form,
            // the node's own object is the stream. Any other case gives null and false.
            PdfStream stream = PdfBasicObject.Extract(owner is PdfPage ? owner.GetDictionary().Get("Contents") : owner.BasicObject) as PdfStream;
            byte[] content = stream == null ? null : stream.GetDecodedData();
            if (content == null || command.OperatorName == null)
                return false;
            string text = Encoding.GetEncoding(28591).GetString(content);
            // Finds the first whole-token occurrence of the operator name in the stream, which is
            // the one that is removed.
            int index = FindOperator(text, command.OperatorName);
            if (index < 0)
                return false;
            // Removal starts at the start of the line that holds the operator, so the operands on
            // that line go too. For "q\n/P ri\nQ" and "ri", the operator is at 5, the line starts
            // at 2, and the text becomes "q\n\nQ".
            int start = text.LastIndexOfAny(new char[] { '\n', '\r' }, Math.Max(0, index - 1)) + 1;
            text = text.Substring(0, start) + text.Substring(index + command.OperatorName.Length);
            // Encoded back with the same code page, so every byte outside the removed span is kept
            // as it was.
            stream.SetData(Encoding.GetEncoding(28591).GetBytes(text), true);
            return true;
        }

        /// <summary>
        /// Gets whether the name cannot be an operator: operators are regular tokens of letters, digits and * ' ".
        /// </summary>
        static bool IsMalformedOperator(string name)
        {
            // A missing or empty name gives false, so nothing is removed for it.
            if (string.IsNullOrEmpty(name))
                return false;
            foreach (char c in name)
                if (!char.IsLetterOrDigit(c) && c != '*' && c != '\'' && c != '"')
                    return true;
            return false;
        }

        static int FindOperator(string text, string name)
        {
            // A match counts only when whitespace or the start or end of the text lies on both
            // sides. For "re", the text "/Fre 1" does not match because 'F' comes before it. Other
            // delimiters such as ']' or '/' do not count as a boundary.
            for (int i = text.IndexOf(name, StringComparison.Ordinal); i >= 0; i = text.IndexOf(name, i + 1, StringComparison.Ordinal))
                if ((i == 0 || char.IsWhiteSpace(text[i - 1])) && (i + name.Length == text.Length || char.IsWhiteSpace(text[i + name.Length])))
                    return i;
            return -1;
        }

        /// <summary>
        /// Adds a resource that the content uses to the resources of its page or form.
        /// </summary>
        static bool AddResource(PdfContentStreamResourcesProcessingParams resource)
        {
            // Creates the resources and the category when they are missing, and overwrites any
            // entry of the same name.
            resource.ContentStreamParams.TreeNode.GetOrCreateResources().GetCategory(resource.ResourceCategory, true)[resource.ResourceName] = resource.Resource.BasicObject;
            return true;
        }

        static bool RemoveResource(PdfContentStreamResourcesProcessingParams resource)
        {
            PdfResources resources = resource.ContentStreamParams.Resources;
            PdfDictionary category = resources == null ? null : PdfAnalyzers.GetEntry(resources, resource.ResourceCategory) as PdfDictionary;
            // False when the content has no resources, there is no such category, or the name is
            // absent.
            return category != null && category.Remove(resource.ResourceName);
        }

        /// <summary>
        /// Writes the appearance of the annotation with its appearance generator (false when it has none).
        /// </summary>
        static bool SetAppearance(PdfAnnotation annotation)
        {
            PdfAnnotationAppearanceGenerator generator = annotation.AppearanceGenerator;
            // False when the annotation has no generator or the generator cannot set its
            // appearance.
            if (generator == null || !generator.CanSetAppearance(annotation))
                return false;
            generator.SetAppearance(annotation);
            return true;
        }

        /// <summary>
        /// Removes the annotation from the Annots array of its page.
        /// </summary>
        static bool RemoveAnnotation(PdfAnnotation annotation)
        {
            // Only the first occurrence found in a page's Annots array is removed. The result is
            // false when no page lists the annotation.
            foreach (PdfPage page in annotation.Document.Pages)
            {
                PdfArray annotations = PdfAnalyzers.GetEntry(page, "Annots") as PdfArray;
                for (int i = 0; annotations != null && i < annotations.Count; i++)
                    if (PdfAnalyzers.SameObject(annotations[i], annotation.BasicObject))
                    {
                        annotations.RemoveAt(i);
                        return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// Removes the action from the dictionary that refers to it (A, OpenAction or an AA entry).
        /// </summary>
        static bool RemoveAction(PdfAction action)
        {
            PdfDictionary owner = action.Parent == null ? null : action.Parent.GetDictionary();
            if (owner == null)
                return false;
            foreach (string key in owner.Keys)
            {
                if (PdfAnalyzers.SameObject(owner[key], action.BasicObject))
                    return owner.Remove(key);
                PdfDictionary additionalActions = PdfBasicObject.Extract(owner[key]) as PdfDictionary;
                if (key == "AA" && additionalActions != null)
                    foreach (string trigger in additionalActions.Keys)
                        if (PdfAnalyzers.SameObject(additionalActions[trigger], action.BasicObject))
                            return additionalActions.Remove(trigger);
            }
            return false;
        }

        /// <summary>
        /// Gives each optional content configuration a unique Name.
        /// </summary>
        static bool NameConfigurations(PdfOptionalContentProperties properties)
        {
            int index = 0;
            foreach (PdfDictionary configuration in PdfAnalyzers.GetConfigurations(properties.GetDictionary()))
                configuration["Name"] = new PdfString("Configuration " + (++index).ToString(System.Globalization.CultureInfo.InvariantCulture));
            return index > 0;
        }

        /// <summary>
        /// Appends the optional content groups missing from the Order array.
        /// </summary>
        static bool CompleteOrder(PdfOptionalContentConfiguration configuration)
        {
            PdfDictionary properties = PdfAnalyzers.GetEntry(configuration.Document.Catalog, "OCProperties") as PdfDictionary;
            PdfArray groups = properties == null ? null : PdfAnalyzers.GetEntry(properties, "OCGs") as PdfArray;
            PdfArray order = PdfAnalyzers.GetEntry(configuration, "Order") as PdfArray;
            if (groups == null)
                return false;
            if (order == null)
            {
                order = new PdfArray(configuration.Document);
                configuration.GetDictionary()["Order"] = order;
            }
            System.Collections.Generic.List<PdfBasicObject> items = new System.Collections.Generic.List<PdfBasicObject>();
            // Order can hold nested arrays, so it is flattened before the groups are compared.
            PdfAnalyzers.Flatten(order, items);
            for (int i = 0; i < groups.Count; i++)
                if (!items.Exists(item => PdfAnalyzers.SameObject(item, groups[i])))
                    order.Add(groups[i]);
            return true;
        }

        /// <summary>
        /// Writes the missing F or UF entry of a file specification from the other one.
        /// </summary>
        static bool CompleteFileNames(PdfEmbeddedFileSpecification specification)
        {
            PdfDictionary dictionary = specification.GetDictionary();
            // UF is preferred as the source. The same object is stored under whichever key is
            // missing, and an existing entry is never replaced.
            PdfBasicObject name = dictionary.Get("UF") ?? dictionary.Get("F");
            if (name == null)
                return false;
            if (!dictionary.ContainsKey("F"))
                dictionary["F"] = name;
            if (!dictionary.ContainsKey("UF"))
                dictionary["UF"] = name;
            return true;
        }

        #endregion

    }
}
