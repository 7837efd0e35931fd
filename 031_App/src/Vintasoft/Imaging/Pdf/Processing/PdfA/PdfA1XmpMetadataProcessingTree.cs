using System.Collections.Generic;

using App.Text;

using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Pdf.ObjectModel;
using Vintasoft.Imaging.Pdf.Processing.Analyzers;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// A processing tree, used to verify XMP metadata for PDF/A-1 format.
    /// The PDF/A-1 is a ISO 19005-1 format.
    /// </summary>
    public class PdfA1XmpMetadataProcessingTree : PdfAXmpMetadataProcessingTree
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA1XmpMetadataProcessingTree"/> class.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        public PdfA1XmpMetadataProcessingTree(params IProcessingCommandInfo[] processingCommands)
            :this(StringTable.DecodeText0383(), processingCommands)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA1XmpMetadataProcessingTree"/> class.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        public PdfA1XmpMetadataProcessingTree(IEnumerable<IProcessingCommandInfo> processingCommands)
            : this(StringTable.DecodeText0383(), processingCommands)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA1XmpMetadataProcessingTree"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="processingCommands">The processing commands.</param>
        public PdfA1XmpMetadataProcessingTree(string name, params IProcessingCommandInfo[] processingCommands)
            : base(name, processingCommands)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA1XmpMetadataProcessingTree"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="processingCommands">The processing commands.</param>
        public PdfA1XmpMetadataProcessingTree(string name, IEnumerable<IProcessingCommandInfo> processingCommands)
            : base(name, processingCommands)
        {
        }

        /// <summary>
        /// Creates the "xmp top level property" processing command.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="commands">The commands.</param>
        /// <returns>Created "xmp top level property" processing command.</returns>
        protected override IProcessingCommand<XmpWithExtensionSchemasVerifierParams> CreateXmpTopLevelPropertyProcessingCommand(string name, params IProcessingCommand<XmpTopLevelPropertyVerifierParams>[] commands)
        {
            // The standard is fixed to PDF/A-1 here, so every top-level XMP property is checked
            // against the first-edition rules, whichever name or commands the tree was built with.
            return new PdfAXmpTopLevelPropertyProfilingCommand(name, PdfXmpMetadataStandard.Pdf_A_1, commands);
        }
    }
}
