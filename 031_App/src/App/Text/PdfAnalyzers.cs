using System;
using System.Collections.Generic;
using System.Text;

using Vintasoft.Imaging.ColorManagement;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Processing.Analyzers;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Pdf.Tree.ColorSpaces;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Processing.Analyzers;

namespace App.Text
{
    /// <summary>
    /// Creates the composite analyzers of the PDF triggers and holds the helpers the analyzers
    /// share (entry lookup, file bytes, output intents).
    /// </summary>
    internal static class PdfAnalyzers
    {

        #region Fields

        /// <summary>
        /// The standard rendering intents (PDF Reference 1.4, 4.5.4).
        /// </summary>
        internal static readonly string[] StandardRenderingIntentNames = { "RelativeColorimetric", "AbsoluteColorimetric", "Perceptual", "Saturation" };

        /// <summary>
        /// The standard blend modes (PDF Reference 1.7, table 7.2).
        /// </summary>
        internal static readonly string[] StandardBlendModeNames = { "Normal", "Compatible", "Multiply", "Screen", "Overlay", "Darken", "Lighten",
            "ColorDodge", "ColorBurn", "HardLight", "SoftLight", "Difference", "Exclusion", "Hue", "Saturation", "Color", "Luminosity" };

        /// <summary>
        /// The "OP"/"op" overprint of a gs command with OPM 1 while an ICCBased CMYK colour space is set (ISO 19005-2, 6.2.4.2).
        /// </summary>
        internal static readonly PredicateAnalyzer<PdfContentStreamCommandProcessingParams> ContentOperatorUsesOverprintControl = new OverprintAnalyzer();

        #endregion



        #region Factory methods

        internal static PredicateAnalyzer<PdfPage> CreatePageSizeComparer(ComparisonOperator comparisonOperator, float value)
        {
            return ProcessingHelper.CreateOrCondition<PdfPage>(
                ProcessingHelper.CreateValueComparer<PdfPage, float>(new PageSizeGetter(true), comparisonOperator, value),
                ProcessingHelper.CreateValueComparer<PdfPage, float>(new PageSizeGetter(false), comparisonOperator, value));
        }

        /// <summary>
        /// The annotation has the colour entry (C or IC) but the PDF/A output intent is missing or not RGB (ISO 19005-1, 6.5.3).
        /// </summary>
        internal static PredicateAnalyzer<PdfAnnotation> CreateAnnotationEntryAnalyzer(string key)
        {
            return ProcessingHelper.CreateAndCondition<PdfAnnotation>(
                new HasEntryAnalyzer<PdfAnnotation>(key),
                new AnnotationOutputIntentAnalyzer());
        }

        /// <summary>
        /// The rendering intent entry is missing or one of the standard names.
        /// </summary>
        internal static PredicateAnalyzer<T> CreateEntryAnalyzer<T>(string key)
        {
            return ProcessingHelper.CreateOrCondition<T>(
                ProcessingHelper.CreateNotCondition<T>(new HasEntryAnalyzer<T>(key)),
                ProcessingHelper.CreateValueInSetAnalyzer<T, string>(new NameEntryGetter<T>(key), StandardRenderingIntentNames));
        }

        /// <summary>
        /// True when the catalog lacks a PDF/A output intent; a device colour is then not allowed (ISO 19005-1, 6.2.3.3).
        /// </summary>
        internal static PredicateAnalyzer<PdfDocumentCatalog> CreateCatalogHasOutputIntentAnalyzer()
        {
            return ProcessingHelper.CreateNotCondition<PdfDocumentCatalog>(new PdfAOutputIntentAnalyzer());
        }

        /// <summary>
        /// True when the PDF/A output intent profile has none of the specified colour spaces.
        /// </summary>
        internal static PredicateAnalyzer<T> CreateOutputIntentColorSpaceAnalyzer<T>(Analyzer<T, PdfDocumentCatalog> catalogGetter, ColorSpaceType[] colorSpaceTypes)
        {
            return ProcessingHelper.CreateValuePredicateAnalyzer<T, PdfDocumentCatalog>(catalogGetter,
                ProcessingHelper.CreateAndCondition<PdfDocumentCatalog>(
                    new PdfAOutputIntentAnalyzer(),
                    ProcessingHelper.CreateNotCondition<PdfDocumentCatalog>(
                        ProcessingHelper.CreateValueInSetAnalyzer<PdfDocumentCatalog, ColorSpaceType>(new OutputIntentColorSpaceGetter(), colorSpaceTypes))));
        }

        internal static Analyzer<PdfDocumentCatalog, IccProfileProcessingParams> CreateOutputIntentProfileGetter()
        {
            return new OutputIntentProfileGetter();
        }

        internal static Analyzer<PdfIccProfileResource, IccProfileProcessingParams> CreateIccProfileParamsGetter()
        {
            return new IccProfileParamsGetter();
        }

        /// <summary>
        /// True when the profile has a valid ICC header: size, signature "acsp" and a known colour space.
        /// </summary>
        internal static PredicateAnalyzer<IccProfileProcessingParams> CreateIccProfileValidator()
        {
            return new IccProfileValidator(0);
        }

        /// <summary>
        /// True when the profile class is an output (prtr) or monitor (mntr) class (ISO 19005-2, 6.2.3).
        /// </summary>
        internal static PredicateAnalyzer<IccProfileProcessingParams> CreateIccProfileClassValidator()
        {
            return new IccProfileValidator(1);
        }

        /// <summary>
        /// True when the profile version is 4.x or older, as PDF 1.7 allows (ISO 19005-2, 6.2.3).
        /// </summary>
        internal static PredicateAnalyzer<IccProfileProcessingParams> CreateIccProfileVersionValidator()
        {
            return new IccProfileValidator(2);
        }

        internal static PredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams> CreateIsJpeg2000ImageAnalyzer()
        {
            return ProcessingHelper.CreateValuePredicateAnalyzer<PdfImageResourceAsImageDecoderProcessingParams, PdfImageResource>(
                new ImageResourceGetter(), new CompressionAnalyzer<PdfImageResource>(PdfCompression.Jpeg2000));
        }

        /// <summary>
        /// True when pdfaid:part of the metadata is missing or the specified part.
        /// </summary>
        internal static PredicateAnalyzer<PdfXmpMetadata> CreateXmpMetadataAnalyzer(int part)
        {
            return new XmpPartAnalyzer(part);
        }

        /// <summary>
        /// Returns the options that accept all predefined XMP schemas.
        /// </summary>
        internal static XmpVerifierOptions CreateAll()
        {
            XmpVerifierOptions options = new XmpVerifierOptions();
            foreach (string namespaceUri in XmpNamespaceConstants.PredefinedSchemas.Keys)
                options.Schemas[namespaceUri] = new HashSet<string>();
            return options;
        }

        internal static AnalyzerResultCollector<PdfTreeNodeBase, PdfColorSpace> CreateColorSpaceCollector()
        {
            return new AnalyzerResultCollector<PdfTreeNodeBase, PdfColorSpace>(null, new TargetTypeCast<PdfTreeNodeBase, PdfColorSpace>());
        }

        internal static AnalyzerResultCollector<PdfTreeNodeBase, PdfColorSpace> CreateColorSpacesInUseCollector()
        {
            return CreateColorSpaceCollector();
        }

        internal static AnalyzerResultCollector<PdfTreeNodeBase, PdfColorSpace> GetPdfColorSpacesVerificationAnalyzer()
        {
            return CreateColorSpaceCollector();
        }

        /// <summary>
        /// Collects the name trees that are kept in embedded files dictionaries.
        /// </summary>
        internal static AnalyzerResultCollector<PdfTreeNodeBase, PdfTreeNodeBase> CreateTreeNodeCollector()
        {
            return new TargetCollector<PdfTreeNodeBase>(new EmbeddedNameTreeAnalyzer());
        }

        internal static readonly AnalyzerResultCollector<PdfTreeNodeBase, PdfTreeNodeBase> DocumentNamesTreesThatAreIncludedInAnyEmbeddedFilesDictionaryAnalysis = CreateTreeNodeCollector();

        internal static IProcessingCommandInfo CreateDocumentPreprocessingCommand()
        {
            return new DocumentPreprocessingCommand();
        }

        #endregion



        #region Helpers

        /// <summary>
        /// Returns the dictionary of a tree node, a basic object or an indirect object.
        /// </summary>
        internal static PdfDictionary GetDictionary(object target)
        {
            PdfTreeNodeBase node = target as PdfTreeNodeBase;
            if (node != null)
                return node.GetDictionary();
            PdfIndirectObject indirectObject = target as PdfIndirectObject;
            if (indirectObject != null)
                return PdfBasicObject.Extract(indirectObject.Value) as PdfDictionary;
            PdfBasicObject basicObject = target as PdfBasicObject;
            return basicObject == null ? null : PdfBasicObject.Extract(basicObject) as PdfDictionary;
        }

        /// <summary>
        /// Returns the entry of the dictionary of the target with references followed (null when missing).
        /// </summary>
        internal static PdfBasicObject GetEntry(object target, string key)
        {
            PdfDictionary dictionary = GetDictionary(target);
            return dictionary == null ? null : dictionary.Get(key);
        }

        internal static int GetInt(PdfDictionary dictionary, string key)
        {
            PdfNumber number = GetEntry(dictionary, key) as PdfNumber;
            return number == null ? 0 : number.ValueAsInt;
        }

        internal static bool SameObject(PdfBasicObject first, PdfBasicObject second)
        {
            return ReferenceEquals(first, second) || ReferenceEquals(PdfBasicObject.Extract(first), PdfBasicObject.Extract(second))
                || (first is PdfIndirectReference && second is PdfIndirectReference && first.ToString() == second.ToString());
        }

        /// <summary>
        /// Returns the filter names of a stream dictionary.
        /// </summary>
        internal static string[] GetFilterNames(PdfDictionary dictionary)
        {
            return dictionary == null ? new string[0] : PdfStreamFilters.GetFilterNames(dictionary);
        }

        /// <summary>
        /// Returns the filter name of the compressions the triggers ask about (LZW, JPEG 2000).
        /// </summary>
        internal static string GetFilterName(PdfCompression compression)
        {
            return compression == PdfCompression.Lzw ? "LZWDecode" : "JPXDecode";
        }

        /// <summary>
        /// Returns the first output intent of the catalog with the subtype GTS_PDFA1.
        /// </summary>
        internal static PdfDictionary GetPdfAOutputIntent(PdfDocumentCatalog catalog)
        {
            PdfResourceEntry intent = PdfResourceLookup.FindOutputIntent(catalog, "GTS_PDFA1");
            return intent == null ? null : intent.GetDictionary();
        }

        /// <summary>
        /// Returns the bytes of the DestOutputProfile of the PDF/A output intent.
        /// </summary>
        internal static byte[] GetPdfAOutputIntentProfile(PdfDocumentCatalog catalog)
        {
            PdfDictionary intent = GetPdfAOutputIntent(catalog);
            PdfStream profile = intent == null ? null : GetEntry(intent, "DestOutputProfile") as PdfStream;
            return profile == null ? null : profile.GetDecodedData();
        }

        internal static bool IsDeviceColorSpace(string name)
        {
            return name == "DeviceGray" || name == "DeviceRGB" || name == "DeviceCMYK" || name == "Pattern";
        }

        /// <summary>
        /// Returns the device colour family the command paints in (null for other commands and colour spaces).
        /// </summary>
        internal static PdfColorSpaceFamily? GetCommandColorFamily(PdfContentStreamCommandProcessingParams command)
        {
            switch (command.OperatorName)
            {
                case "g": case "G": return PdfColorSpaceFamily.DeviceGray;
                case "rg": case "RG": return PdfColorSpaceFamily.DeviceRGB;
                case "k": case "K": return PdfColorSpaceFamily.DeviceCMYK;
                case "cs": case "CS":
                    PdfName name = command.Operands != null && command.Operands.Length > 0 ? command.Operands[0] as PdfName : null;
                    if (name == null) return null;
                    if (name.Value == "DeviceGray") return PdfColorSpaceFamily.DeviceGray;
                    if (name.Value == "DeviceRGB") return PdfColorSpaceFamily.DeviceRGB;
                    if (name.Value == "DeviceCMYK") return PdfColorSpaceFamily.DeviceCMYK;
                    return null;
                default: return null;
            }
        }

        /// <summary>
        /// Returns the resource of the category with the name from the resources of the content.
        /// </summary>
        internal static PdfBasicObject GetResource(PdfContentStreamProcessingParams content, string category, string name)
        {
            PdfDictionary resources = content == null || content.Resources == null ? null : content.Resources.GetDictionary();
            PdfDictionary categoryDictionary = resources == null ? null : GetEntry(resources, category) as PdfDictionary;
            return categoryDictionary == null ? null : GetEntry(categoryDictionary, name);
        }

        /// <summary>
        /// Returns the resource dictionary the command's first name operand selects.
        /// </summary>
        internal static PdfDictionary GetNamedResource(PdfContentStreamCommandProcessingParams command, string operatorName, string category)
        {
            if (command.OperatorName != operatorName || command.Operands == null || command.Operands.Length == 0 || !(command.Operands[0] is PdfName))
                return null;
            return GetResource(command.ContentStreamParams, category, ((PdfName)command.Operands[0]).Value) as PdfDictionary;
        }

        /// <summary>
        /// Returns the configurations (D and the Configs array) of optional content properties.
        /// </summary>
        internal static List<PdfDictionary> GetConfigurations(PdfDictionary properties)
        {
            List<PdfDictionary> configurations = new List<PdfDictionary>();
            if (properties == null)
                return configurations;
            if (GetEntry(properties, "D") is PdfDictionary)
                configurations.Add((PdfDictionary)GetEntry(properties, "D"));
            PdfArray configs = GetEntry(properties, "Configs") as PdfArray;
            for (int i = 0; configs != null && i < configs.Count; i++)
                if (PdfBasicObject.Extract(configs[i]) is PdfDictionary)
                    configurations.Add((PdfDictionary)PdfBasicObject.Extract(configs[i]));
            return configurations;
        }

        internal static void Flatten(PdfArray array, List<PdfBasicObject> items)
        {
            for (int i = 0; array != null && i < array.Count; i++)
            {
                PdfArray nested = PdfBasicObject.Extract(array[i]) as PdfArray;
                if (nested != null)
                    Flatten(nested, items);
                else
                    items.Add(array[i]);
            }
        }

        // ---- bytes of the source file ----

        internal static bool StartsWith(byte[] data, int offset, string text)
        {
            if (offset + text.Length > data.Length)
                return false;
            for (int i = 0; i < text.Length; i++)
                if (data[offset + i] != text[i])
                    return false;
            return true;
        }

        internal static int IndexOf(byte[] data, string text, int start)
        {
            if (data == null || text.Length == 0)
                return -1;
            for (int i = start; i + text.Length <= data.Length; i++)
                if (StartsWith(data, i, text))
                    return i;
            return -1;
        }

        internal static int LastIndexOf(byte[] data, string text)
        {
            if (data == null || text.Length == 0)
                return -1;
            for (int i = data.Length - text.Length; i >= 0; i--)
                if (StartsWith(data, i, text))
                    return i;
            return -1;
        }

        internal static bool IsEol(byte[] data, int offset)
        {
            return offset < data.Length && (data[offset] == '\r' || data[offset] == '\n');
        }

        internal static int SkipEol(byte[] data, int offset)
        {
            if (offset < data.Length && data[offset] == '\r')
                offset++;
            if (offset < data.Length && data[offset] == '\n')
                offset++;
            return Math.Min(offset, data.Length - 1);
        }

        internal static bool IsEolOnly(byte[] data, int offset)
        {
            for (int i = offset; i < data.Length; i++)
                if (data[i] != '\r' && data[i] != '\n')
                    return false;
            return true;
        }

        internal static int SkipLine(byte[] data, int offset)
        {
            while (offset < data.Length && data[offset] != '\r' && data[offset] != '\n')
                offset++;
            return offset < data.Length ? SkipEol(data, offset) : offset;
        }

        internal static string ReadLine(byte[] data, int offset)
        {
            int end = offset;
            while (end < data.Length && data[end] != '\r' && data[end] != '\n')
                end++;
            return Encoding.ASCII.GetString(data, offset, end - offset);
        }

        /// <summary>
        /// Returns the text of the ID entry of the trailer that begins at the offset.
        /// </summary>
        internal static string ReadIdText(byte[] data, int trailerOffset)
        {
            int id = IndexOf(data, "/ID", trailerOffset);
            int end = id < 0 ? -1 : IndexOf(data, "]", id);
            return end < 0 ? null : Encoding.ASCII.GetString(data, id, end - id);
        }

        /// <summary>
        /// Returns the separator (part 1) or the text after the generation (part 3) of the header "n g obj" of the object.
        /// </summary>
        internal static string ObjectHeaderPart(PdfIndirectObject indirectObject, int part)
        {
            byte[] data = indirectObject.Document.GetSourceBytes();
            long offset = indirectObject.Document.GetObjectOffset(indirectObject.ObjectNumber);
            if (data == null || offset < 0)
                return " ";
            int i = (int)offset;
            while (i < data.Length && char.IsDigit((char)data[i])) i++;
            int separatorStart = i;
            while (i < data.Length && (data[i] == ' ' || data[i] == '\r' || data[i] == '\n' || data[i] == '\t')) i++;
            if (part == 1)
                return Encoding.ASCII.GetString(data, separatorStart, i - separatorStart);
            while (i < data.Length && char.IsDigit((char)data[i])) i++;
            int keywordSeparatorStart = i;
            while (i < data.Length && (data[i] == ' ' || data[i] == '\r' || data[i] == '\n' || data[i] == '\t')) i++;
            return Encoding.ASCII.GetString(data, keywordSeparatorStart, i - keywordSeparatorStart);
        }

        /// <summary>
        /// Returns the file offset of the keyword in the object (the first "obj", the last "endobj" ...), or -1.
        /// </summary>
        internal static int FindInObject(PdfIndirectObject indirectObject, string keyword)
        {
            byte[] data = indirectObject.Document.GetSourceBytes();
            long offset = indirectObject.Document.GetObjectOffset(indirectObject.ObjectNumber);
            if (data == null || offset < 0 || keyword.Length == 0)
                return -1;
            int end = IndexOf(data, "endobj", (int)offset);
            if (end < 0)
                return -1;
            if (keyword == "endobj")
                return end;
            int position = -1;
            for (int i = IndexOf(data, keyword, (int)offset); i >= 0 && i < end; i = IndexOf(data, keyword, i + 1))
            {
                if (keyword == "stream" && i >= 3 && StartsWith(data, i - 3, "end"))
                    continue;
                position = i;
                if (keyword == "obj" || keyword == "stream")
                    break;
            }
            return position;
        }

        #endregion

    }
}
