using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// The content stream commands run on the content of one page or form (the transparency group trigger uses this).
    /// </summary>
    public partial class PdfContentStreamCommand : IProcessingCommand<PdfTreeNodeBase>
    {
        public ProcessingResult Execute(PdfTreeNodeBase target, ProcessingState processingState)
        {
            PdfPage page = target as PdfPage;
            byte[] content = page != null ? page.GetContentData() : target.GetBytes();
            if (content == null)
                return null;
            ICollection<ProcessingResult> results = null;
            ExecuteCommands(new PdfContentStreamProcessingParams(target, target.GetResources(), content), ref results, processingState);
            return results == null ? null : CreateCompositeResult(target, results);
        }
    }
}
