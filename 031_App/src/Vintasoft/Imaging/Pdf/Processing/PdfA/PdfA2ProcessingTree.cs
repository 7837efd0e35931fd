using System.Collections.Generic;

using App.Text;

using Vintasoft.Imaging.Pdf.ObjectModel;
using Vintasoft.Imaging.Pdf.Processing.Analyzers;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Represents a processing command tree for creating a PDF/A-2 document: the document tree and
    /// the tree of the XMP metadata of the document catalog (PDF/A-2 rules).
    /// </summary>
    public class PdfA2ProcessingTree : PdfDocumentProcessingTree
    {
        /// <summary>
        /// Embedded XMP metadata processing tree.
        /// </summary>
        PdfAXmpMetadataProcessingTree _xmpMetadataProcessingTree = new PdfA2XmpMetadataProcessingTree();

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA2ProcessingTree"/> class.
        /// </summary>
        /// <param name="name">The name of PDF processing.</param>
        /// <param name="processingCommands">The PDF processing commands.</param>
        public PdfA2ProcessingTree(string name, params IProcessingCommandInfo[] processingCommands)
            : base(name, processingCommands)
        {
        }

        /// <summary>
        /// Returns a value indicating whether this tree or its XMP metadata tree supports the command.
        /// </summary>
        public override bool GetIsProcessingCommandSupported(IProcessingCommandInfo processingCommand)
        {
            return base.GetIsProcessingCommandSupported(processingCommand) ||
                _xmpMetadataProcessingTree.GetIsProcessingCommandSupported(processingCommand);
        }

        /// <summary>
        /// Returns the document catalog processing commands, with the XMP metadata commands.
        /// </summary>
        protected override List<IProcessingCommand<PdfDocumentCatalog>> GetPdfDocumentCatalogProcessingCommands(IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            List<IProcessingCommand<PdfDocumentCatalog>> commands = base.GetPdfDocumentCatalogProcessingCommands(processingCommands);
            List<IProcessingCommand<PdfXmpMetadata>> metadataCommands = _xmpMetadataProcessingTree.BuildProcessingTree(processingCommands);
            if (metadataCommands.Count > 0)
            {
                commands.Add(ProcessingHelper.CreateValueProcessing<PdfDocumentCatalog, PdfMetadataResource>(
                    "XMP metadata",
                    new MetadataResourceAnalyzer(),
                    ProcessingHelper.CreateValueProcessing<PdfMetadataResource, PdfXmpMetadata>(
                        new XmpMetadataAnalyzer(PdfAnalyzers.CreateAll()),
                        new CompositeProcessingCommand<PdfXmpMetadata>(metadataCommands))));
            }
            return commands;
        }

        /// <summary>
        /// The XMP metadata tree of PDF/A-2.
        /// </summary>
        class PdfA2XmpMetadataProcessingTree : PdfAXmpMetadataProcessingTree
        {
            internal PdfA2XmpMetadataProcessingTree()
                : base("PDF/A-2 XMP metadata", new IProcessingCommandInfo[0])
            {
            }

            protected override IProcessingCommand<XmpWithExtensionSchemasVerifierParams> CreateXmpTopLevelPropertyProcessingCommand(
                string name, params IProcessingCommand<XmpTopLevelPropertyVerifierParams>[] commands)
            {
                return new PdfAXmpTopLevelPropertyProfilingCommand(name, PdfXmpMetadataStandard.Pdf_A_2, commands);
            }
        }
    }
}
