using System.Collections.Generic;
using System.Reflection;

using App.Text;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Processing.Analyzers;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Converts PDF document to PDF/A-3b format.
    /// </summary>
    /// <remarks>
    /// PDF/A standards:<br />
    /// https://en.wikipedia.org/wiki/PDF/A<br />
    /// ISO 19005-3:2012. Document management -- Electronic document file format for long-term preservation -- Use of ISO 32000-1 (PDF/A-3)<br />
    /// ISO 24517-2:2009. Document management — Engineering document format using PDF — Part 2: Use of ISO 32000-1 (PDF/E-2)<br />
    /// ISO 16684-1:2012. Graphic technology -- Extensible metadata platform (XMP) specification -- Part 1: Data model, serialization and core propertie 
    /// </remarks>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PdfA3bConverter : PdfA2bConverter
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA3bConverter"/> class.
        /// </summary>
        public PdfA3bConverter()
            : base(StringTable.DecodeText2143(), StringTable.DecodeConverterDescription()) { }


        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA3bConverter"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        protected PdfA3bConverter(string name, string description)
            : base(name, description) { }

        #endregion




        #region Methods

        /// <summary>
        /// Returns the commands which will be used for conversion.
        /// </summary>
        /// <param name="stageIndex">The index of the conversion stages.</param>
        /// <param name="stageName">The name of the stage.</param>
        /// <returns>
        /// Commands which will be used for conversion.
        /// </returns>
        protected override IProcessingCommandInfo[] GetConversionCommands(int stageIndex, out string stageName)
        {
            // Only stage 2 is extended here; every other stage uses the PDF/A-2b commands
            // unchanged.
            if (stageIndex == 2)
            {
                List<IProcessingCommandInfo> commands = new List<IProcessingCommandInfo>();
                // The base commands for stage 2 are added first, so the name tree fix-up below
                // runs after them, and stageName is the value the base class sets.
                commands.AddRange(base.GetConversionCommands(stageIndex, out stageName));

                // fix name trees which are included in embedded files dictionaries
                commands.Add(new CompositeProcessingCommand<PdfDocument>(StringTable.DecodeText3313(),
                    new IProcessingCommand<PdfDocument>[] {
                        ProcessingHelper.CreateCollectorResultsAnalyzer<PdfDocument, PdfTreeNodeBase, PdfTreeNodeBase>(
                            PdfAnalyzers.DocumentNamesTreesThatAreIncludedInAnyEmbeddedFilesDictionaryAnalysis,
                            new IProcessingCommand<IEnumerable<PdfTreeNodeBase>>[] {
                                ProcessingHelper.CreateFixup<IEnumerable<PdfTreeNodeBase>>(
                                    PdfTriggers.NameTreesContainNamesObjectsTrigger,
                                    new PdfTreeFixupCommand(StringTable.DecodeText2233(),
                                        new IProcessingCommand<PdfFixupTarget>[] { new PdfTargetResetCommand() }))
                            })
                    }));

                // Returns a fresh array, so the caller can change it without touching this list.
                return commands.ToArray();
            }
            // Any stage index other than 2 goes straight to the base class, which decides the
            // stage name and commands.
            return base.GetConversionCommands(stageIndex, out stageName);
        }

        /// <summary>
        /// Returns the commands which will be used for PDF document metadata conversion.
        /// </summary>
        /// <returns>
        /// Commands which will be used for PDF document metadata conversion.
        /// </returns>
        protected override IProcessingCommandInfo[] GetMetadataConversionCommands()
        {
            // Replaces the PDF/A-2b metadata commands rather than adding to them: the
            // document-level fix-up is listed first, then the fix-up for metadata resources.
            return new IProcessingCommandInfo[] {
                new CompositeProcessingCommand<PdfDocument>(StringTable.DecodeText3323(), PdfFixups.DocumentMetadataDoesNotConformToPdfA3bFixup),
                new CompositeProcessingCommand<PdfMetadataResource>(StringTable.DecodeText3323(), PdfFixups.MetadataDoesNotConformToPdfA3bFixup)
            };
        }

        /// <summary>
        /// Returns the commands which will be used for PDF document embedded files conversion.
        /// </summary>
        /// <returns>
        /// Commands which will be used for PDF document embedded files conversion.
        /// </returns>
        protected override IProcessingCommandInfo[] GetEmbeddedFilesConversionCommands()
        {
            // Replaces the base embedded file commands. The MIME type fix-up runs on embedded
            // files, while the relationship and F/UF entry fix-ups run on file specification
            // dictionaries.
            return new IProcessingCommandInfo[] {
                new CompositeProcessingCommand<PdfEmbeddedFile>(StringTable.DecodeText3313(), PdfFixups.FileSpecificationDictionaryMimeTypeEntryIsMissingFixup),
                new CompositeProcessingCommand<PdfEmbeddedFileSpecification>(StringTable.DecodeText3313(),
                        PdfFixups.FileSpecificationDictionaryAFRelationshipEntryIsMissingFixup,
                        PdfFixups.FileSpecificationDictionaryContainsEfAndNotContainsFAndUfEntryFixup),
                new CompositeProcessingCommand<PdfTreeNodeBase>(StringTable.DecodeText3313(), PdfAnalyzers.DocumentNamesTreesThatAreIncludedInAnyEmbeddedFilesDictionaryAnalysis)
            };
        }

        #endregion

    }
}
