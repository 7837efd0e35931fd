using System;
using System.Drawing;

using Vintasoft.Imaging.ColorManagement;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Processing.Analyzers;

namespace App.Text
{
    // Output intents, ICC profiles, page sizes and the collectors of the PDF triggers.

    /// <summary>The width (or height) of the MediaBox of a page.</summary>
    internal class PageSizeGetter : PdfGetter<PdfPage, float>
    {
        bool width;
        internal PageSizeGetter(bool width) { this.width = width; }
        public override bool TryGetPropertyValue(PdfPage target, out float value)
        {
            RectangleF box = target.MediaBox;
            value = Math.Abs(width ? box.Width : box.Height);
            return true;
        }
    }

    /// <summary>The PDF/A output intent is missing or its profile is not RGB.</summary>
    internal class AnnotationOutputIntentAnalyzer : PdfPredicate<PdfAnnotation>
    {
        protected override bool Analyze(PdfAnnotation target)
        {
            byte[] profile = PdfAnalyzers.GetPdfAOutputIntentProfile(target.Document.Catalog);
            return profile == null || new IccProfileProcessingParams(profile).ColorSpace != ColorSpaceType.RGB;
        }
    }

    /// <summary>The colour space of the PDF/A output intent profile.</summary>
    internal class OutputIntentColorSpaceGetter : PdfGetter<PdfDocumentCatalog, ColorSpaceType>
    {
        public override bool TryGetPropertyValue(PdfDocumentCatalog target, out ColorSpaceType value)
        {
            byte[] profile = PdfAnalyzers.GetPdfAOutputIntentProfile(target);
            value = profile == null ? ColorSpaceType.Unknown : new IccProfileProcessingParams(profile).ColorSpace;
            return profile != null;
        }
    }

    internal class OutputIntentProfileGetter : PdfGetter<PdfDocumentCatalog, IccProfileProcessingParams>
    {
        public override bool TryGetPropertyValue(PdfDocumentCatalog target, out IccProfileProcessingParams value)
        {
            byte[] profile = PdfAnalyzers.GetPdfAOutputIntentProfile(target);
            value = profile == null ? null : new IccProfileProcessingParams(profile);
            return value != null;
        }
    }

    internal class IccProfileParamsGetter : PdfGetter<PdfIccProfileResource, IccProfileProcessingParams>
    {
        public override bool TryGetPropertyValue(PdfIccProfileResource target, out IccProfileProcessingParams value)
        {
            PdfStream stream = target.GetDictionary() as PdfStream;
            byte[] data = stream == null ? null : stream.GetDecodedData();
            value = data == null ? null : new IccProfileProcessingParams(data);
            return value != null;
        }
    }

    /// <summary>Checks an ICC profile: its header (0), its class (1) or its version (2).</summary>
    internal class IccProfileValidator : PdfPredicate<IccProfileProcessingParams>
    {
        int check;
        internal IccProfileValidator(int check) { this.check = check; }
        protected override bool Analyze(IccProfileProcessingParams target)
        {
            switch (check)
            {
                case 0: return target.IsValid;
                case 1: return target.ProfileClass == "prtr" || target.ProfileClass == "mntr";
                default: return target.MajorVersion <= 4;
            }
        }
    }

    /// <summary>A "gs" command turns on overprint (OP or op true) with OPM 1 (ISO 19005-2, 6.2.4.2).</summary>
    internal class OverprintAnalyzer : PdfPredicate<PdfContentStreamCommandProcessingParams>
    {
        protected override bool Analyze(PdfContentStreamCommandProcessingParams target)
        {
            PdfDictionary state = PdfAnalyzers.GetNamedResource(target, "gs", "ExtGState");
            if (state == null || PdfAnalyzers.GetInt(state, "OPM") != 1)
                return false;
            PdfBoolean op = PdfAnalyzers.GetEntry(state, "OP") as PdfBoolean, opFill = PdfAnalyzers.GetEntry(state, "op") as PdfBoolean;
            return (op != null && op.Value) || (opFill != null && opFill.Value);
        }
    }

    /// <summary>A tree node is a name tree kept in an embedded files dictionary (its parent is an embedded file specification).</summary>
    internal class EmbeddedNameTreeAnalyzer : PdfPredicate<PdfTreeNodeBase>
    {
        protected override bool Analyze(PdfTreeNodeBase target)
        {
            PdfDictionary dictionary = target.GetDictionary();
            return dictionary != null && (dictionary.ContainsKey("Names") || dictionary.ContainsKey("Kids")) && target.Parent is PdfEmbeddedFileSpecification;
        }
    }

    /// <summary>Prepares a document for the collectors: loads its catalog and pages so their tree nodes exist.</summary>
    internal class DocumentPreprocessingCommand : ProcessingCommand<PdfDocument>
    {
        public override string Name { get { return GetType().Name; } }
        public override bool CanModifyTarget { get { return false; } }
        public override ProcessingResult Execute(PdfDocument target, ProcessingState processingState)
        {
            int count = target.Pages.Count;
            return null;
        }
    }
}
