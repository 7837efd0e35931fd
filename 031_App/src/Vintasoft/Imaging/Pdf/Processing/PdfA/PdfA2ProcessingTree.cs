using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Represents a processing command tree for creating a PDF/A-2 document: the tree of
    /// <see cref="PdfA1ProcessingTree"/> (the top-level XMP properties are checked against the
    /// same schemas, which PDF/A-1 and PDF/A-2 both accept).
    /// </summary>
    public class PdfA2ProcessingTree : PdfA1ProcessingTree
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA2ProcessingTree"/> class.
        /// </summary>
        /// <param name="name">The name of PDF processing.</param>
        /// <param name="processingCommands">The PDF processing commands.</param>
        public PdfA2ProcessingTree(string name, params IProcessingCommandInfo[] processingCommands)
            : base(name, processingCommands)
        {
        }
    }
}
