using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;

using App.Text;

using Vintasoft.Imaging.ColorManagement;
using Vintasoft.Imaging.ColorManagement.Icc;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Base class for converters of PDF documents to a PDF/A standard.
    /// </summary>
    /// <remarks>
    /// The conversion runs in stages (see <see cref="GetConversionCommands"/>); each stage is one
    /// processing tree. When <see cref="PdfDocumentConverter.OutputFilename"/> or
    /// <see cref="PdfDocumentConverter.OutputStream"/> is set, the converted document is written there
    /// in the file format the standard requires.
    /// </remarks>
    public abstract class PdfAConverter : PdfDocumentConverter
    {

        #region Fields

        /// <summary>
        /// Places where an sRGB ICC profile is looked for, when the document needs an output intent.
        /// </summary>
        static readonly string[] SrgbProfileFilenames = new string[] {
            "/usr/share/color/icc/ghostscript/srgb.icc",
            "/usr/share/color/icc/colord/sRGB.icc",
            "/usr/share/color/icc/sRGB.icc",
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), @"spool\drivers\color\sRGB Color Space Profile.icm")
        };

        PdfCompression _lzwFixupCompression;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfAConverter"/> class.
        /// </summary>
        /// <param name="name">The name of converter.</param>
        /// <param name="description">The description of converter.</param>
        protected PdfAConverter(string name, string description)
            : base(name)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the compression, which replaces the LZW compression of streams
        /// (LZW compression is not allowed in PDF/A).
        /// </summary>
        [Description("The compression, which replaces the LZW compression of streams.")]
        public PdfCompression LzwFixupCompression
        {
            get
            {
                return _lzwFixupCompression;
            }
            set
            {
                _lzwFixupCompression = value;
            }
        }

        /// <summary>
        /// Gets the part of PDF/A standard (pdfaid:part).
        /// </summary>
        internal virtual int PdfAPart
        {
            get
            {
                return this is PdfA3bConverter ? 3 : 2;
            }
        }

        /// <summary>
        /// Gets the conformance level of PDF/A standard (pdfaid:conformance).
        /// </summary>
        internal virtual string PdfAConformanceLevel
        {
            get
            {
                return "B";
            }
        }

        #endregion



        #region Methods

        #region PROTECTED

        /// <summary>
        /// Returns conversion commands of the specified conversion stage (<b>null</b> if the stage does not
        /// exist); those of the stages that every PDF/A part has: stage 0 writes the
        /// metadata, adds the output intent, fixes the stream dictionaries and embeds the fonts; stage 1 packs
        /// the document in its own source when no output is set.
        /// </summary>
        protected virtual IProcessingCommandInfo[] GetConversionCommands(int stageIndex, out string stageName)
        {
            stageName = null;
            if (stageIndex == 0)
            {
                stageName = "PDF/A conversion";
                return new IProcessingCommandInfo[] {
                    new CompositeProcessingCommand<PdfDocumentCatalog>("Document metadata", CreateDocumentCatalogMetadataFixup(), CreateOutputIntentFixup()),
                    new CompositeProcessingCommand<PdfStream>("Stream dictionaries", CreateStreamDictionaryFixup()),
                    new CompositeProcessingCommand<PdfFontProcessingParams>("Fonts", CreateRemoveUnembeddableFontsFixup(), PdfFixups.NonSymbolicTrueTypeFontDoesNotUseMacRomanOrWinAnsiEncodingFixup)
                };
            }
            if (stageIndex == 1 && RequiredToFixMetadata())
            {
                stageName = "Writing of PDF/A document";
                return new IProcessingCommandInfo[] { new PdfDocumentPackCommand(GetOutputFormat(null), null) };
            }
            return null;
        }

        /// <summary>
        /// Creates the processing tree of a conversion stage.
        /// </summary>
        protected virtual ProcessingCommandTree<PdfDocument> CreateProcessingTree(string name, params IProcessingCommandInfo[] commands)
        {
            return new PdfDocumentProcessingTree(name, commands);
        }

        /// <summary>
        /// Returns the conversion stages, one processing tree a stage.
        /// </summary>
        protected override IEnumerable<IProcessingCommand<PdfDocument>> GetCommands()
        {
            List<IProcessingCommand<PdfDocument>> stages = new List<IProcessingCommand<PdfDocument>>();
            for (int stageIndex = 0; ; stageIndex++)
            {
                string stageName;
                IProcessingCommandInfo[] stageCommands = GetConversionCommands(stageIndex, out stageName);
                if (stageCommands == null)
                    break;
                if (stageIndex == 0)
                    stageCommands = AddLevelChecks(stageCommands);
                stages.Add(CreateProcessingTree(stageName, stageCommands));
            }
            return stages;
        }

        /// <summary>
        /// Returns the file format of the PDF/A part: PDF 1.4 for PDF/A-1, PDF 1.7 for PDF/A-2 and -3,
        /// PDF 2.0 for PDF/A-4; the file trailer has a document ID, no cross-reference streams are used.
        /// </summary>
        protected override PdfFormat GetOutputFormat(PdfDocument document)
        {
            string version = PdfAPart == 1 ? "1.4" : PdfAPart == 4 ? "2.0" : "1.7";
            PdfDocumentConformance conformance = PdfDocumentConformance.Undefined;
            try
            {
                conformance = (PdfDocumentConformance)Enum.Parse(typeof(PdfDocumentConformance),
                    "PdfA_" + PdfAPart.ToString(CultureInfo.InvariantCulture) + (PdfAConformanceLevel ?? "").ToLowerInvariant());
            }
            catch (ArgumentException)
            {
            }
            PdfFormat format = new PdfFormat(version, false, true, conformance);
            format.ContainsDocumentID = true;
            return format;
        }

        #endregion


        #region INTERNAL

        /// <summary>
        /// Throws exception if ICC profile cannot be used in conversion (the parts that convert
        /// ICC-based colour spaces check it).
        /// </summary>
        internal virtual void CheckIccProfileColorSpace(byte[] iccProfileData, params ColorSpaceType[] correctColorSpaces)
        {
        }

        /// <summary>
        /// Creates the command, which writes the XMP metadata with the PDF/A identification
        /// into the document catalog.
        /// </summary>
        internal IProcessingCommand<PdfDocumentCatalog> CreateDocumentCatalogMetadataFixup()
        {
            return new DocumentCatalogMetadataFixup(this);
        }

        /// <summary>
        /// Creates the command, which adds a PDF/A output intent with an sRGB profile when the
        /// document catalog has none.
        /// </summary>
        internal IProcessingCommand<PdfDocumentCatalog> CreateOutputIntentFixup()
        {
            return new OutputIntentFixup(PdfAPart == 1 ? 2u : 4u);
        }

        /// <summary>
        /// Adds a PDF/A output intent (ISO 19005-1, 6.2.2) with an sRGB profile of at most the
        /// specified ICC version, when the catalog has none.
        /// </summary>
        /// <returns><b>False</b> if no sRGB ICC profile can be found; otherwise, <b>true</b>.</returns>
        internal static bool AddSrgbOutputIntent(PdfDocument document, uint maxIccMajorVersion)
        {
            if (PdfAnalyzers.GetPdfAOutputIntentProfile(document.Catalog) != null)
                return true;
            PdfDictionary catalog = document.Catalog.GetDictionary();
            byte[] profile = FindSrgbIccProfile(maxIccMajorVersion);
            if (profile == null)
                return false;
            PdfStream profileStream = new PdfStream(document);
            profileStream["N"] = new PdfIntegerNumber(3);
            profileStream.SetData(profile, true);
            PdfDictionary outputIntent = new PdfDictionary(document);
            outputIntent["Type"] = new PdfName("OutputIntent");
            outputIntent["S"] = new PdfName("GTS_PDFA1");
            outputIntent["OutputConditionIdentifier"] = new PdfString("sRGB IEC61966-2.1");
            outputIntent["Info"] = new PdfString("sRGB IEC61966-2.1");
            outputIntent["DestOutputProfile"] = document.MakeIndirect(profileStream);
            PdfArray outputIntents = catalog.GetArray("OutputIntents");
            if (outputIntents == null)
            {
                outputIntents = new PdfArray(document);
                catalog["OutputIntents"] = outputIntents;
            }
            outputIntents.Add(document.MakeIndirect(outputIntent));
            return true;
        }

        /// <summary>
        /// Creates the command, which removes external content from stream dictionaries and
        /// replaces LZW compression by <see cref="LzwFixupCompression"/>.
        /// </summary>
        internal IProcessingCommand<PdfStream> CreateStreamDictionaryFixup()
        {
            return new StreamDictionaryFixup(this);
        }

        /// <summary>
        /// Creates the command, which embeds the programs of fonts that are not embedded.
        /// </summary>
        internal IProcessingCommand<PdfFontProcessingParams> CreateEmbedFontsFixup()
        {
            return new EmbedFontFixup("Font embedding");
        }

        /// <summary>
        /// Creates the command, which embeds the fonts that are not embedded and gives an error result
        /// for a font whose program cannot be embedded (no program can be found for it).
        /// </summary>
        internal IProcessingCommand<PdfFontProcessingParams> CreateRemoveUnembeddableFontsFixup()
        {
            return new EmbedFontFixup("Unembeddable fonts");
        }

        /// <summary>
        /// Returns the commands of stage 0 with the checks of the conformance level put before them:
        /// level A needs a logical structure (a tagged PDF) and Unicode mappings of the fonts (no ToUnicode
        /// map and not a simple font with a standard encoding is an error), level U the Unicode mappings;
        /// this converter adds neither.
        /// </summary>
        IProcessingCommandInfo[] AddLevelChecks(IProcessingCommandInfo[] commands)
        {
            List<IProcessingCommandInfo> result = new List<IProcessingCommandInfo>();
            if (PdfAConformanceLevel == "A")
                result.Add(new CompositeProcessingCommand<PdfDocumentCatalog>("Logical structure", new LogicalStructureCheck()));
            if (PdfAConformanceLevel == "A" || PdfAConformanceLevel == "U")
                result.Add(new CompositeProcessingCommand<PdfFontProcessingParams>("Unicode mapping", new UnicodeMappingCheck()));
            result.AddRange(commands);
            return result.ToArray();
        }

        /// <summary>
        /// Returns the converter, which converts documents embedded in the document.
        /// </summary>
        internal virtual PdfAConverter GetEmbeddedDocumentConverter()
        {
            return this;
        }

        /// <summary>
        /// Returns the fixup variant: the part of PDF/A standard the fixups work for.
        /// </summary>
        internal int GetFixupVariant()
        {
            return PdfAPart;
        }

        /// <summary>
        /// Returns a value indicating whether the document must be written again after the conversion
        /// to get the file structure PDF/A needs (document ID); this is so when no output is set.
        /// </summary>
        internal bool RequiredToFixMetadata()
        {
            return string.IsNullOrEmpty(OutputFilename) && OutputStream == null;
        }

        #endregion


        #region PRIVATE

        /// <summary>
        /// Returns the data of an sRGB ICC profile of at most the specified version, or <b>null</b>.
        /// </summary>
        static byte[] FindSrgbIccProfile(uint maxIccMajorVersion)
        {
            foreach (string filename in SrgbProfileFilenames)
            {
                try
                {
                    if (!File.Exists(filename))
                        continue;
                    byte[] data = File.ReadAllBytes(filename);
                    using (IccProfile iccProfile = new IccProfile(data))
                        if (iccProfile.MajorVersion <= maxIccMajorVersion && iccProfile.DeviceColorSpace == ColorSpaceType.sRGB)
                            return data;
                }
                catch (Exception ex)
                {
                    if (!(ex is IOException || ex is ArgumentException || ex is UnauthorizedAccessException))
                        throw;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the XMP metadata packet with the PDF/A identification and the values of
        /// the document information dictionary.
        /// </summary>
        string CreateXmpMetadata(PdfDocumentInformation info)
        {
            StringBuilder xmp = new StringBuilder();
            xmp.Append("<?xpacket begin=\"\uFEFF\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?>\n");
            xmp.Append("<x:xmpmeta xmlns:x=\"adobe:ns:meta/\">\n<rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\">\n");
            xmp.Append("<rdf:Description rdf:about=\"\" xmlns:pdfaid=\"http://www.aiim.org/pdfa/ns/id/\">\n");
            xmp.AppendFormat("<pdfaid:part>{0}</pdfaid:part>\n", PdfAPart);
            if (PdfAPart == 4)
                xmp.Append("<pdfaid:rev>2020</pdfaid:rev>\n");
            if (!string.IsNullOrEmpty(PdfAConformanceLevel))
                xmp.AppendFormat("<pdfaid:conformance>{0}</pdfaid:conformance>\n", PdfAConformanceLevel);
            xmp.Append("</rdf:Description>\n");
            if (info != null)
            {
                xmp.Append("<rdf:Description rdf:about=\"\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\">\n");
                AppendXmpContainer(xmp, "dc:title", "Alt", info.Title);
                AppendXmpContainer(xmp, "dc:creator", "Seq", info.Author);
                AppendXmpContainer(xmp, "dc:description", "Alt", info.Subject);
                xmp.Append("</rdf:Description>\n");
                xmp.Append("<rdf:Description rdf:about=\"\" xmlns:pdf=\"http://ns.adobe.com/pdf/1.3/\">\n");
                AppendXmpProperty(xmp, "pdf:Keywords", info.Keywords);
                AppendXmpProperty(xmp, "pdf:Producer", info.Producer);
                xmp.Append("</rdf:Description>\n");
                xmp.Append("<rdf:Description rdf:about=\"\" xmlns:xmp=\"http://ns.adobe.com/xap/1.0/\">\n");
                AppendXmpProperty(xmp, "xmp:CreatorTool", info.Creator);
                AppendXmpProperty(xmp, "xmp:CreateDate", FormatXmpDate(info.CreationDate));
                AppendXmpProperty(xmp, "xmp:ModifyDate", FormatXmpDate(info.ModifyDate));
                xmp.Append("</rdf:Description>\n");
            }
            xmp.Append("</rdf:RDF>\n</x:xmpmeta>\n<?xpacket end=\"w\"?>");
            return xmp.ToString();
        }

        static void AppendXmpProperty(StringBuilder xmp, string name, string value)
        {
            if (value != null)
                xmp.AppendFormat("<{0}>{1}</{0}>\n", name, SecurityElement.Escape(value));
        }

        static void AppendXmpContainer(StringBuilder xmp, string name, string containerType, string value)
        {
            if (value == null)
                return;
            xmp.AppendFormat("<{0}><rdf:{1}><rdf:li{2}>{3}</rdf:li></rdf:{1}></{0}>\n", name, containerType,
                containerType == "Alt" ? " xml:lang=\"x-default\"" : "", SecurityElement.Escape(value));
        }

        /// <summary>
        /// Formats a date of the document information dictionary as XMP date (local time with its offset,
        /// as the dictionary writes it).
        /// </summary>
        static string FormatXmpDate(DateTime date)
        {
            if (date == DateTime.MinValue)
                return null;
            TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(date);
            string zone = offset == TimeSpan.Zero ? "Z" :
                (offset < TimeSpan.Zero ? "-" : "+") + Math.Abs(offset.Hours).ToString("00") + ":" + Math.Abs(offset.Minutes).ToString("00");
            return date.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture) + zone;
        }

        #endregion

        #endregion



        #region Nested classes

        /// <summary>
        /// Writes the XMP metadata with the PDF/A identification into the document catalog.
        /// </summary>
        class DocumentCatalogMetadataFixup : ProcessingCommand<PdfDocumentCatalog>
        {
            PdfAConverter _converter;

            internal DocumentCatalogMetadataFixup(PdfAConverter converter)
            {
                _converter = converter;
            }

            public override string Name
            {
                get
                {
                    return "PDF/A metadata";
                }
            }

            public override bool CanModifyTarget
            {
                get
                {
                    return true;
                }
            }

            public override ProcessingResult Execute(PdfDocumentCatalog target, ProcessingState processingState)
            {
                PdfDocument document = target.Document;
                PdfDictionary catalog = target.GetDictionary();

                // metadata stream: not compressed (ISO 19005-1, 6.7.2)
                PdfStream metadata = new PdfStream(document);
                metadata["Type"] = new PdfName("Metadata");
                metadata["Subtype"] = new PdfName("XML");
                metadata.SetData(Encoding.UTF8.GetBytes(_converter.CreateXmpMetadata(document.DocumentInformation)), false);
                catalog["Metadata"] = document.MakeIndirect(metadata);

                return new ProcessingTargetChangedResult(this, target);
            }
        }

        /// <summary>
        /// Adds a PDF/A output intent with an sRGB profile when the catalog has none.
        /// </summary>
        class OutputIntentFixup : ProcessingCommand<PdfDocumentCatalog>
        {
            uint _maxIccMajorVersion;

            internal OutputIntentFixup(uint maxIccMajorVersion)
            {
                _maxIccMajorVersion = maxIccMajorVersion;
            }

            public override string Name
            {
                get
                {
                    return "PDF/A output intent";
                }
            }

            public override bool CanModifyTarget
            {
                get
                {
                    return true;
                }
            }

            public override ProcessingResult Execute(PdfDocumentCatalog target, ProcessingState processingState)
            {
                if (!AddSrgbOutputIntent(target.Document, _maxIccMajorVersion))
                    return new ProcessingErrorResult(this, target,
                        new FileNotFoundException("No sRGB ICC profile was found for the PDF/A output intent."));
                return new ProcessingTargetChangedResult(this, target);
            }
        }

        /// <summary>
        /// Gives an error result when the document is not a tagged PDF.
        /// </summary>
        class LogicalStructureCheck : ProcessingCommand<PdfDocumentCatalog>
        {
            public override string Name
            {
                get
                {
                    return "Logical structure";
                }
            }

            public override ProcessingResult Execute(PdfDocumentCatalog target, ProcessingState processingState)
            {
                PdfDictionary catalog = target.GetDictionary();
                PdfDictionary markInfo = catalog.GetDictionary("MarkInfo");
                PdfBoolean marked = markInfo == null ? null : PdfBasicObject.Extract(markInfo["Marked"]) as PdfBoolean;
                if (marked != null && marked.Value && catalog.GetDictionary("StructTreeRoot") != null)
                    return null;
                return new ProcessingErrorResult(this, target,
                    new InvalidOperationException("The document has no logical structure (it is not a tagged PDF), which the conformance level A needs."));
            }
        }

        /// <summary>
        /// Gives an error result for a font whose text cannot be mapped to Unicode.
        /// </summary>
        class UnicodeMappingCheck : ProcessingCommand<PdfFontProcessingParams>
        {
            public override string Name
            {
                get
                {
                    return "Unicode mapping of fonts";
                }
            }

            public override ProcessingResult Execute(PdfFontProcessingParams target, ProcessingState processingState)
            {
                PdfDictionary font = target.Font.GetDictionary();
                if (font.ContainsKey("ToUnicode"))
                    return null;
                string encoding = font.GetName("Encoding");
                if (font.GetName("Subtype") != "Type0" && font.GetName("Subtype") != "Type3" &&
                    (encoding == "WinAnsiEncoding" || encoding == "MacRomanEncoding" || encoding == "StandardEncoding"))
                    return null;
                return new ProcessingErrorResult(this, target,
                    new InvalidOperationException(string.Format("The text of font {0} cannot be mapped to Unicode.", target)));
            }
        }

        /// <summary>
        /// Removes the references to external stream content and replaces LZW compression.
        /// </summary>
        class StreamDictionaryFixup : ProcessingCommand<PdfStream>
        {
            PdfAConverter _converter;

            internal StreamDictionaryFixup(PdfAConverter converter)
            {
                _converter = converter;
            }

            public override string Name
            {
                get
                {
                    return "Stream dictionary fixup";
                }
            }

            public override bool CanModifyTarget
            {
                get
                {
                    return true;
                }
            }

            public override ProcessingResult Execute(PdfStream target, ProcessingState processingState)
            {
                bool changed = false;
                foreach (string key in new string[] { "F", "FFilter", "FDecodeParms" })
                    changed |= target.Remove(key);
                if (UsesLzwWithGeneralFiltersOnly(target))
                {
                    target.SetData(target.GetDecodedData(), _converter.LzwFixupCompression != PdfCompression.None);
                    changed = true;
                }
                return changed ? new ProcessingTargetChangedResult(this, target) : null;
            }

            /// <summary>
            /// Returns a value indicating whether the stream uses LZW compression and no image filter,
            /// so that its data can be decoded fully and compressed again.
            /// </summary>
            static bool UsesLzwWithGeneralFiltersOnly(PdfStream stream)
            {
                string[] filters = PdfStreamFilters.GetFilterNames(stream);
                if (Array.IndexOf(filters, "LZWDecode") < 0)
                    return false;
                foreach (string filter in filters)
                    if (PdfStreamFilters.IsImageFilter(filter))
                        return false;
                return true;
            }
        }

        /// <summary>
        /// Embeds the program of a font that is not embedded.
        /// </summary>
        class EmbedFontFixup : ProcessingCommand<PdfFontProcessingParams>
        {
            string _name;

            internal EmbedFontFixup(string name)
            {
                _name = name;
            }

            public override string Name
            {
                get
                {
                    return _name;
                }
            }

            public override bool CanModifyTarget
            {
                get
                {
                    return true;
                }
            }

            public override bool CanApplyTo(PdfFontProcessingParams target)
            {
                return !target.Font.IsFullyDefined && !(target.Font is Type3Font);
            }

            public override ProcessingResult Execute(PdfFontProcessingParams target, ProcessingState processingState)
            {
                if (!CanApplyTo(target))
                    return null;
                try
                {
                    target.Document.FontManager.EmbedFont(target.Font);
                }
                catch (Exception ex)
                {
                    return new ProcessingErrorResult(this, target, ex);
                }
                return new ProcessingTargetChangedResult(this, target);
            }
        }

        #endregion

    }
}
