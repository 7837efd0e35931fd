using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Executes the commands on every font of a PDF document.
    /// </summary>
    public class PdfFontProcessingCommandExecutor : CompositeProcessingCommand<PdfFontProcessingParams>, IProcessingCommand<PdfDocument>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFontProcessingCommandExecutor"/> class.
        /// </summary>
        public PdfFontProcessingCommandExecutor(string name, IEnumerable<IProcessingCommand<PdfFontProcessingParams>> commands)
            : base(name, commands)
        {
        }

        /// <summary>
        /// Executes the commands on every font used by the pages and annotations of the document.
        /// </summary>
        public ProcessingResult Execute(PdfDocument target, ProcessingState processingState)
        {
            ICollection<ProcessingResult> results = null;
            PdfFont[] fonts = target.GetFonts();
            processingState.ProgressController.Start(Name, fonts.Length, this);
            try
            {
                foreach (PdfFont font in fonts)
                {
                    if (!processingState.ProgressController.Next(true))
                        break;
                    ExecuteCommands(new PdfFontProcessingParams(font), ref results, processingState);
                }
            }
            finally
            {
                processingState.ProgressController.Finish();
            }
            if (results == null)
                return null;
            return CreateCompositeResult(target, results);
        }
    }
}
