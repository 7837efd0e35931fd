using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.Processing.Analyzers;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Base class for processing trees, used to verify XMP metadata for a PDF/A format: the commands
    /// on the metadata, on the metadata with its extension schemas and on its top-level properties.
    /// </summary>
    public abstract class PdfAXmpMetadataProcessingTree : ProcessingCommandTree<PdfXmpMetadata>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfAXmpMetadataProcessingTree"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="processingCommands">The processing commands.</param>
        protected PdfAXmpMetadataProcessingTree(string name, IEnumerable<IProcessingCommandInfo> processingCommands)
            : base(name, processingCommands)
        {
        }

        /// <summary>
        /// Builds the commands for XMP metadata.
        /// </summary>
        public override List<IProcessingCommand<PdfXmpMetadata>> BuildProcessingTree(IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            List<IProcessingCommand<PdfXmpMetadata>> result = GetCommands<PdfXmpMetadata>(processingCommands);
            List<IProcessingCommand<XmpWithExtensionSchemasVerifierParams>> schemaCommands =
                GetCommands<XmpWithExtensionSchemasVerifierParams>(processingCommands);
            List<IProcessingCommand<XmpTopLevelPropertyVerifierParams>> propertyCommands =
                GetCommands<XmpTopLevelPropertyVerifierParams>(processingCommands);
            if (propertyCommands.Count > 0)
                schemaCommands.Add(CreateXmpTopLevelPropertyProcessingCommand(Name, propertyCommands.ToArray()));
            if (schemaCommands.Count > 0)
                result.Add(ProcessingHelper.CreateValueProcessing(Name, new XmpWithExtensionSchemasAnalyzer(),
                    new CompositeProcessingCommand<XmpWithExtensionSchemasVerifierParams>(schemaCommands)));
            return result;
        }

        /// <summary>
        /// Returns a value indicating whether this tree supports the specified processing command.
        /// </summary>
        public override bool GetIsProcessingCommandSupported(IProcessingCommandInfo processingCommand)
        {
            return base.GetIsProcessingCommandSupported(processingCommand) ||
                processingCommand is IProcessingCommand<XmpWithExtensionSchemasVerifierParams> ||
                processingCommand is IProcessingCommand<XmpTopLevelPropertyVerifierParams>;
        }

        /// <summary>
        /// Creates the command, which executes the commands on each top-level XMP property.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="commands">The commands.</param>
        protected abstract IProcessingCommand<XmpWithExtensionSchemasVerifierParams> CreateXmpTopLevelPropertyProcessingCommand(
            string name, params IProcessingCommand<XmpTopLevelPropertyVerifierParams>[] commands);
    }
}
