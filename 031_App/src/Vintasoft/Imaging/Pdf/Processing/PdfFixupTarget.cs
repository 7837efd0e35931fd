using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// A tree node that a fixup changes.
    /// </summary>
    public class PdfFixupTarget
    {
        PdfTreeNodeBase _node;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFixupTarget"/> class.
        /// </summary>
        /// <param name="node">The tree node.</param>
        public PdfFixupTarget(PdfTreeNodeBase node)
        {
            _node = node;
        }

        /// <summary>
        /// Gets the tree node.
        /// </summary>
        public PdfTreeNodeBase Node
        {
            get
            {
                return _node;
            }
        }
    }
}
