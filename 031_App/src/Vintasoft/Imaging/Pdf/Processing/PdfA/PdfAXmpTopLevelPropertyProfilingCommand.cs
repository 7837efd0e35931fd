using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.ObjectModel;
using Vintasoft.Imaging.Pdf.Processing.Analyzers;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Executes the commands on each top-level property of XMP metadata, checked by the rules of
    /// a PDF/A standard.
    /// </summary>
    public class PdfAXmpTopLevelPropertyProfilingCommand : CompositeProcessingCommand<XmpTopLevelPropertyVerifierParams>,
        IProcessingCommand<XmpWithExtensionSchemasVerifierParams>
    {
        PdfXmpMetadataStandard _standard;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfAXmpTopLevelPropertyProfilingCommand"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="standard">The standard of XMP metadata.</param>
        /// <param name="commands">The commands.</param>
        public PdfAXmpTopLevelPropertyProfilingCommand(string name, PdfXmpMetadataStandard standard,
            params IProcessingCommand<XmpTopLevelPropertyVerifierParams>[] commands)
            : base(name, commands)
        {
            _standard = standard;
        }

        /// <summary>
        /// Executes the commands on each top-level property.
        /// </summary>
        public ProcessingResult Execute(XmpWithExtensionSchemasVerifierParams target, ProcessingState processingState)
        {
            ICollection<ProcessingResult> results = null;
            foreach (XmpTopLevelPropertyVerifierParams property in target.GetTopLevelProperties(_standard))
                ExecuteCommands(property, ref results, processingState);
            if (results == null)
                return null;
            return CreateCompositeResult(target, results);
        }
    }
}
