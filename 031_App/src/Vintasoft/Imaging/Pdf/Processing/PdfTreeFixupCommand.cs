using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Executes fixup commands on every tree node of a collection.
    /// </summary>
    public class PdfTreeFixupCommand : CompositeProcessingCommand<PdfFixupTarget>, IProcessingCommand<IEnumerable<PdfTreeNodeBase>>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfTreeFixupCommand"/> class.
        /// </summary>
        public PdfTreeFixupCommand(string name, IProcessingCommand<PdfFixupTarget>[] commands)
            : base(name, commands)
        {
        }

        /// <summary>
        /// Executes the fixup commands on every tree node.
        /// </summary>
        public ProcessingResult Execute(IEnumerable<PdfTreeNodeBase> target, ProcessingState processingState)
        {
            ICollection<ProcessingResult> results = null;
            foreach (PdfTreeNodeBase node in target)
                ExecuteCommands(new PdfFixupTarget(node), ref results, processingState);
            if (results == null)
                return null;
            return CreateCompositeResult(target, results);
        }
    }
}
