using System.Collections.Generic;

using App.Text;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Processing.Analyzers;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Processing.Analyzers;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
	/// Represents a processing command tree for creating a PDF/A-1 document.
    /// </summary>
    public class PdfA1ProcessingTree : PdfDocumentProcessingTree
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA1ProcessingTree"/> class.
        /// </summary>
        /// <param name="processingCommands">The PDF processing commands.</param>
        public PdfA1ProcessingTree(params IProcessingCommandInfo[] processingCommands)
            : this(@"PDF/A-1 Processing", processingCommands)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA1ProcessingTree"/> class.
        /// </summary>
        /// <param name="processingCommands">The PDF processing commands.</param>
        public PdfA1ProcessingTree(IEnumerable<IProcessingCommandInfo> processingCommands)
            : this(@"PDF/A-1 Processing", processingCommands)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA1ProcessingTree"/> class.
        /// </summary>
        /// <param name="name">The name of PDF processing.</param>
        /// <param name="processingCommands">The PDF processing commands.</param>
        public PdfA1ProcessingTree(string name, params IProcessingCommandInfo[] processingCommands)
            : base(name, processingCommands)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA1ProcessingTree"/> class.
        /// </summary>
        /// <param name="name">The name of PDF processing.</param>
        /// <param name="processingCommands">The PDF processing commands.</param>
        public PdfA1ProcessingTree(string name, IEnumerable<IProcessingCommandInfo> processingCommands)
            : base(name, processingCommands)
        {
        }

        #endregion



        #region Fields

        /// <summary>
        /// Embedded XMP metadata processing tree.
        /// </summary>
        PdfAXmpMetadataProcessingTree mpdfxmlprocessingtree =
            new PdfA1XmpMetadataProcessingTree();

        #endregion



        #region Methods

        /// <summary>
        /// Returns information that indicates does the specified processing command support by this tree.
        /// </summary>
        /// <param name="processingCommand">The processing command.</param>
        /// <returns>
        /// <b>True</b> if command supported; otherwise, <b>false</b>.
        /// </returns>
        public override bool GetIsProcessingCommandSupported(IProcessingCommandInfo processingCommand)
        {
            // A command is supported if either the catalog tree or the embedded metadata tree
            // accepts it.
            if (base.GetIsProcessingCommandSupported(processingCommand))
                return true;

            if (mpdfxmlprocessingtree.GetIsProcessingCommandSupported(processingCommand))
                return true;

            return false;
        }

        /// <summary>
        /// Returns the document catalog processing commands from the specified commands.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        /// <returns>
		/// Processing commands which must be applied for document catalog.
        /// </returns>
        protected override List<IProcessingCommand<PdfDocumentCatalog>> GetPdfDocumentCatalogProcessingCommands(IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            List<IProcessingCommand<PdfDocumentCatalog>> commands =
                base.GetPdfDocumentCatalogProcessingCommands(processingCommands);

            // Builds the metadata commands from the same command list as the catalog, so a command
            // can affect both trees.
            List<IProcessingCommand<PdfXmpMetadata>> metadataCommands =
                mpdfxmlprocessingtree.BuildProcessingTree(processingCommands);
            // No metadata step is added when no metadata command applies, so the metadata resource
            // is left alone.
            if (metadataCommands.Count > 0)
            {
                // Nests two value processings: catalog to metadata resource, then resource to XMP
                // metadata. All metadata commands run inside that chain as one composite command.
                commands.Add(ProcessingHelper.CreateValueProcessing<PdfDocumentCatalog, PdfMetadataResource>(
                    StringTable.DecodeText0373(),
                    new MetadataResourceAnalyzer(),
                    ProcessingHelper.CreateValueProcessing<PdfMetadataResource, PdfXmpMetadata>(
                        new XmpMetadataAnalyzer(PdfAnalyzers.CreateAll()),
                        new CompositeProcessingCommand<PdfXmpMetadata>(metadataCommands)
                    )));
            }

            return commands;
        }

        #endregion

    }
}
