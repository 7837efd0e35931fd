using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Executes the commands on every annotation of a PDF page.
    /// </summary>
    public class PdfAnnotationProcessingCommandExecutor : CompositeProcessingCommand<PdfAnnotation>, IProcessingCommand<PdfPage>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfAnnotationProcessingCommandExecutor"/> class.
        /// </summary>
        public PdfAnnotationProcessingCommandExecutor(string name, IEnumerable<IProcessingCommand<PdfAnnotation>> commands)
            : base(name, commands)
        {
        }

        /// <summary>
        /// Executes the commands on every annotation of the page.
        /// </summary>
        public ProcessingResult Execute(PdfPage target, ProcessingState processingState)
        {
            PdfAnnotationList annotations = target.Annotations;
            if (annotations == null)
                return null;
            ICollection<ProcessingResult> results = null;
            foreach (PdfAnnotation annotation in new List<PdfAnnotation>(annotations))
                ExecuteCommands(annotation, ref results, processingState);
            if (results == null)
                return null;
            return CreateCompositeResult(target, results);
        }
    }
}
