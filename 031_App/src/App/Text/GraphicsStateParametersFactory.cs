using System.Linq;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace App.Text
{
    class GraphicsStateParametersFactory : TreeNodeFactory
    {
        /// <summary>
        /// Returns an object created from PDF dictionary.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="dictionary">PDF dictionary.</param>
        /// <param name="parent">Node's parent.</param>
        /// <returns>An object created from PDF dictionary.</returns>
        internal override PdfTreeNodeBase CreateNode(PdfDocument document, PdfBasicObject dictionary, PdfTreeNodeBase parent)
        {
            // Unlike DestinationNodeFactory, this passes the parent on to the new node.
            return new PdfGraphicsStateParameters(document, dictionary, parent);
        }
    }
}
